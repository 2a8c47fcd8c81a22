namespace Ixnenor.MazeMilitia.Gameplaycode
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// HUD ring that fills while the local player's weapon reloads and hides when the reload is
    /// done or the player dies.
    /// </summary>
    public class ReloadingIndicatorUI : MonoBehaviour
    {
        public Image reloadFillImage;

        private PlayerUiManager _playerUiManager;
        private float _reloadTime;
        private float _elapsedTime;
        private bool _isReloading;

        public void Initialize(PlayerUiManager playerUiManager)
        {
            _playerUiManager = playerUiManager;
            StopReloading();
        }

        /// <summary>
        /// Starts the fill from empty; a reload started while one is showing starts over. A time
        /// of zero or less completes at once.
        /// </summary>
        public void StartReloading(float reloadTime)
        {
            _reloadTime = reloadTime;
            _elapsedTime = 0f;
            _isReloading = true;
            SetFill(0f);
            gameObject.SetActive(true);
            if (_reloadTime <= 0f)
            {
                CompleteReloading();
            }
        }

        public void OnLocalPlayerDied()
        {
            StopReloading();
        }

        private void Update()
        {
            if (!_isReloading)
            {
                return;
            }

            _elapsedTime += Time.deltaTime;
            SetFill(_elapsedTime / _reloadTime);
            if (_elapsedTime >= _reloadTime)
            {
                CompleteReloading();
            }
        }

        private void CompleteReloading()
        {
            StopReloading();
            if (_playerUiManager != null)
            {
                _playerUiManager.ReloadCompleted();
            }
        }

        private void StopReloading()
        {
            _isReloading = false;
            SetFill(0f);
            gameObject.SetActive(false);
        }

        private void SetFill(float amount)
        {
            if (reloadFillImage != null)
            {
                reloadFillImage.fillAmount = amount;
            }
        }
    }
}
