using System;
using System.Collections.Generic;
using MovementEffects;
using UnityEngine;
using UnityEngine.UI;

namespace torrelio.ui.mazemilitia
{
    /// <summary>
    /// Shown while the local player is dead, together with the respawn screen. Once the dead
    /// camera effect has played, a respawnable player sees a countdown of respawnTime seconds, at
    /// the end of which the panel closes and the completion action respawns the player. A player
    /// who may not respawn sees no countdown; the panel stays until it is closed.
    /// </summary>
    public class RespawningUIPanel : MonoBehaviour
    {
        public Text respawnCountDownText;
        public float respawnTime = 5f;

        private Action _onComplete;
        private bool _isRespawnable;
        private bool _isDeadCameraEffectCompleted;
        private bool _isCountDownRunning;
        private CoroutineHandle _countDownHandle;

        /// <summary>
        /// Opens the panel and the respawn screen. The countdown starts at once if the dead camera
        /// effect is already over, otherwise when it ends. enable false closes the panel.
        /// </summary>
        public void EnableInUi(bool enable, bool respawnable, Action onComplete)
        {
            if (!enable)
            {
                DisableInUi();
                return;
            }

            StopCountDown();
            _isRespawnable = respawnable;
            _onComplete = onComplete;
            respawnCountDownText.gameObject.SetActive(false);
            gameObject.SetActive(true);
            if (MainMenuManager.Instance)
            {
                MainMenuManager.Instance.inGameRespawn.gameObject.SetActive(true);
            }

            if (_isDeadCameraEffectCompleted)
            {
                StartCountDown();
            }
        }

        public void OnDeadCameraEffectCompleted()
        {
            _isDeadCameraEffectCompleted = true;
            if (gameObject.activeSelf)
            {
                StartCountDown();
            }
        }

        /// <summary>
        /// The player leaves the match from here: the countdown stops and the player is not
        /// respawned.
        /// </summary>
        public void OnDisconnectButton()
        {
            DisableInUi();
        }

        /// <summary>
        /// Closes the panel and the respawn screen and forgets the pending respawn.
        /// </summary>
        public void DisableInUi()
        {
            StopCountDown();
            _onComplete = null;
            _isDeadCameraEffectCompleted = false;
            gameObject.SetActive(false);
            if (MainMenuManager.Instance)
            {
                MainMenuManager.Instance.inGameRespawn.gameObject.SetActive(false);
            }
        }

        private void StartCountDown()
        {
            if (!_isRespawnable || _isCountDownRunning)
            {
                return;
            }

            _isCountDownRunning = true;
            respawnCountDownText.gameObject.SetActive(true);
            _countDownHandle = Timing.RunCoroutine(RespawnCountDown());
        }

        private void StopCountDown()
        {
            if (_isCountDownRunning)
            {
                Timing.KillCoroutines(_countDownHandle);
                _isCountDownRunning = false;
            }
        }

        /// <summary>
        /// Shows the whole seconds left, e.g. 5, 4, 3, 2, 1, then respawns.
        /// </summary>
        private IEnumerator<float> RespawnCountDown()
        {
            float remaining = respawnTime;
            while (remaining > 0f)
            {
                respawnCountDownText.text = Mathf.CeilToInt(remaining).ToString();
                float step = Mathf.Min(1f, remaining);
                yield return Timing.WaitForSeconds(step);
                remaining -= step;
            }

            _isCountDownRunning = false;
            Action onComplete = _onComplete;
            DisableInUi();
            if (onComplete != null)
            {
                onComplete();
            }
        }
    }
}
