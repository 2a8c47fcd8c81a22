using System;
using System.Collections.Generic;
using MovementEffects;
using torrelio.ui.mazemilitia;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Scene singleton of a match that holds its game mode and the rules of the match: damage passes
    /// through, a dead player respawns, and the gate opens once the freeze time has passed. In an
    /// online room the mode is the room's "gm" property; otherwise it is the one set on the component
    /// (None by default).
    /// </summary>
    public class GameModeManager : MonoBehaviour
    {
        public static GameModeManager Instance;

        public GameMode gameMode = GameMode.None;

        /// <summary>
        /// True from the start of a round's freeze time until it passes, and before the first
        /// round; nobody can open the gate meanwhile.
        /// </summary>
        private bool _isFreezeTime = true;

        #region Rules

        public bool CanPlayerOpenGate()
        {
            return !_isFreezeTime;
        }

        public float GetApplicableDamage(float damage)
        {
            return damage;
        }

        public bool IsRespawnable()
        {
            return true;
        }

        /// <summary>
        /// The local player died: the respawn screen opens, and when its countdown ends the
        /// player comes back at the next spawn point. A player who may not respawn just sees the
        /// screen until the round ends.
        /// </summary>
        public void OnLocalPlayerDied()
        {
            if (MainMenuManager.Instance == null)
            {
                return;
            }

            PlayerManager localPlayer = GameManager.Instance ? GameManager.Instance.LocalPlayer : null;
            // The player's own rules decide, so the simple rules of mode None apply too.
            bool respawnable = localPlayer != null ? localPlayer.IsRespawnable() : IsRespawnable();
            MainMenuManager.Instance.inGamePlayui.EnableRespawningUI(RespawnLocalPlayer, respawnable);
        }

        #endregion Rules

        private void RespawnLocalPlayer()
        {
            if (GameManager.Instance && GameManager.Instance.LocalPlayer != null)
            {
                GameManager.Instance.LocalPlayer.RespawnPlayer();
            }
        }

        private void OnFreezeTimeStart()
        {
            _isFreezeTime = true;
        }

        private void OnFreezeTimePassed()
        {
            _isFreezeTime = false;
        }

        /// <summary>
        /// The room's mode wins over the one set on the component. A name the game does not know
        /// keeps the component's mode.
        /// </summary>
        private void ReadGameModeOfRoom()
        {
            if (PhotonNetwork.inRoom && PhotonNetwork.room.CustomProperties.ContainsKey("gm"))
            {
                object modeName = PhotonNetwork.room.CustomProperties["gm"];
                GameMode mode;
                if (modeName != null && Enum.TryParse(modeName.ToString(), out mode) && Enum.IsDefined(typeof(GameMode), mode))
                {
                    gameMode = mode;
                }
            }
        }

        /// <summary>
        /// The GameManager may start after this, so its events are hooked once it exists.
        /// </summary>
        private IEnumerator<float> RegisterGameManagerEvents()
        {
            while (GameManager.Instance == null)
            {
                yield return 0f;
                yield return 0f;
            }
            GameManager.Instance.freezeTimeStart += OnFreezeTimeStart;
            GameManager.Instance.freezeTimePassed += OnFreezeTimePassed;
        }

        #region MonoBehaviourCallbacks

        private void Awake()
        {
            Utility.InitializeSingleton(ref Instance, this);
            ReadGameModeOfRoom();
        }

        private void Start()
        {
            Timing.RunCoroutine(RegisterGameManagerEvents().CancelWithDestroy(gameObject));
        }

        private void OnDestroy()
        {
            if (GameManager.Instance)
            {
                GameManager.Instance.freezeTimeStart -= OnFreezeTimeStart;
                GameManager.Instance.freezeTimePassed -= OnFreezeTimePassed;
            }
        }

        #endregion MonoBehaviourCallbacks
    }
}
