using System;
using System.Collections.Generic;
using MovementEffects;
using torrelio.ui.mazemilitia;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The local player's weapon input: fire (pressed, or raised by the laser's auto fire), aim,
    /// reload, weapon cycling and the C4 detonator. The HUD's aim, reload and detonator
    /// buttons are hooked once the in-game UI exists; the other inputs are public methods a button
    /// calls. Presses go to the weapon in hand as one-frame inputs; aiming is held until stopped.
    /// Remote players have no input trigger: PlayerManager destroys it.
    /// </summary>
    public class WeaponsInputTrigger : MonoBehaviour
    {
        #region Fields

        public PlayerManager player;

        /// <summary>
        /// Run when aiming starts, to take the aim through the weapon's camera.
        /// </summary>
        public ICommand aimWeaponCameraCommand;

        /// <summary>
        /// Raised when aiming stops.
        /// </summary>
        public Action aimerStoppedEvent;

        public Action cycleWeaponEvent;

        /// <summary>
        /// Raised by the detonator button, to blow the placed C4.
        /// </summary>
        public Action remoterFire;

        private bool _isAiming;
        private InGamePlayUi _hookedUi;

        #endregion Fields

        #region Unity Methods

        private void Awake()
        {
            if (player == null)
            {
                player = GetComponentInParent<PlayerManager>();
            }
        }

        private void Start()
        {
            Timing.RunCoroutine(HookHudButtons().CancelWithDestroy(gameObject));
        }

        private void Update()
        {
            // Aiming is an input held across frames: it is given to the weapon every frame.
            if (_isAiming)
            {
                IWeaponFunctions weaponFunctions = GetCurrentWeaponFunctions();
                if (weaponFunctions != null)
                {
                    weaponFunctions.AimInput = true;
                }
            }
        }

        private void OnDestroy()
        {
            if (_hookedUi != null)
            {
                if (_hookedUi.aimButton != null)
                {
                    _hookedUi.aimButton.onClick.RemoveListener(OnAimPressed);
                }
                if (_hookedUi.reloadButton != null)
                {
                    _hookedUi.reloadButton.onClick.RemoveListener(OnReloadPressed);
                }
                if (_hookedUi.remoterFireButton != null)
                {
                    _hookedUi.remoterFireButton.onClick.RemoveListener(OnRemoterFirePressed);
                }
                _hookedUi = null;
            }
        }

        #endregion Unity Methods

        #region Inputs

        public void OnFirePressed()
        {
            IWeaponFunctions weaponFunctions = GetUsableWeaponFunctions();
            if (weaponFunctions != null)
            {
                weaponFunctions.FireInput = true;
            }
        }

        /// <summary>
        /// Starts aiming, or stops it when already aiming.
        /// </summary>
        public void OnAimPressed()
        {
            if (_isAiming)
            {
                StopAimer();
                return;
            }

            if (GetUsableWeaponFunctions() == null)
            {
                return;
            }

            _isAiming = true;
            if (aimWeaponCameraCommand != null)
            {
                aimWeaponCameraCommand.Execute();
            }
        }

        public void OnReloadPressed()
        {
            IWeaponFunctions weaponFunctions = GetUsableWeaponFunctions();
            if (weaponFunctions != null)
            {
                weaponFunctions.ReloadInput = true;
            }
        }

        public void OnCycleWeaponPressed()
        {
            if (player != null && !player.IsAlive())
            {
                return;
            }

            if (cycleWeaponEvent != null)
            {
                cycleWeaponEvent();
            }
        }

        public void OnRemoterFirePressed()
        {
            if (remoterFire != null)
            {
                remoterFire();
            }
        }

        /// <summary>
        /// Ends aiming, if the player was aiming; the weapon is lowered from the next frame.
        /// </summary>
        public void StopAimer()
        {
            if (!_isAiming)
            {
                return;
            }

            _isAiming = false;
            if (aimerStoppedEvent != null)
            {
                aimerStoppedEvent();
            }
        }

        public void OnPlayerDied()
        {
            StopAimer();
        }

        #endregion Inputs

        #region Private Methods

        /// <summary>
        /// Waits, two frames at a time, for the in-game UI, then hooks its buttons.
        /// </summary>
        private IEnumerator<float> HookHudButtons()
        {
            while (MainMenuManager.Instance == null || MainMenuManager.Instance.inGamePlayui == null)
            {
                yield return 0f;
                yield return 0f;
            }

            _hookedUi = MainMenuManager.Instance.inGamePlayui;
            if (_hookedUi.aimButton != null)
            {
                _hookedUi.aimButton.onClick.AddListener(OnAimPressed);
            }
            if (_hookedUi.reloadButton != null)
            {
                _hookedUi.reloadButton.onClick.AddListener(OnReloadPressed);
            }
            if (_hookedUi.remoterFireButton != null)
            {
                _hookedUi.remoterFireButton.onClick.AddListener(OnRemoterFirePressed);
            }
        }

        private IWeaponFunctions GetCurrentWeaponFunctions()
        {
            if (player == null || player.weaponManager == null || player.weaponManager.currentWeapon == null)
            {
                return null;
            }
            return player.weaponManager.currentWeapon.WeaponFunctions;
        }

        /// <summary>
        /// The weapon in hand, if its player is alive to use it.
        /// </summary>
        private IWeaponFunctions GetUsableWeaponFunctions()
        {
            if (player != null && !player.IsAlive())
            {
                return null;
            }
            return GetCurrentWeaponFunctions();
        }

        #endregion Private Methods
    }
}
