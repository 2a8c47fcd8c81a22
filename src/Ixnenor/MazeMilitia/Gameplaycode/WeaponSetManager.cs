/*
 * Singleton that tracks the equipped primary and secondary guns and the weapon currently held in a
 * match. It never swaps weapons itself: requests go out through the weaponChangeRequest event, and
 * the resulting change comes back through WeaponChanged, which updates the gun UI and the
 * remembered weapons. The set is reset from saved game data on Initialize, on local player death
 * and on a restart after the round limit.
 */
using torrelio.ui.mazemilitia;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class WeaponSetManager
    {
        public Action<string> weaponChangeRequest;

        /// <summary>
        /// Created on first access to Instance and dropped by Destroy, so the next access builds a
        /// new manager with default state.
        /// </summary>
        private static WeaponSetManager _instance;

        public WeaponSet currentWeaponSet = new WeaponSet(); // reflect only current equipment

        private string _currentWeaponName; // reflect real current in-game gun (temporary when using throwable)
        /// <summary>
        /// The last weapon-set gun held, used to return to after a weapon outside the set.
        /// </summary>
        private string _lastEquippedGun;


        private IInGameWeaponStatus _inGameWeaponStatus = new InGameWeaponUnlockStatus();


        private WeaponSetManager()
        {
        }

        public static WeaponSetManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new WeaponSetManager();
                }

                return _instance;
            }
        }

        public string PrimaryGun
        {
            get { return currentWeaponSet.primaryGunName; }
        }

        public string SecondaryGun
        {
            get { return currentWeaponSet.secondGunName; }
        }

        private void OnWeaponChangeRequest(string weaponName)
        {
            weaponChangeRequest?.Invoke(weaponName);
        }

        private bool GetWeaponUnlockStatus(string weaponName)
        {
            return _inGameWeaponStatus.GetInGameUnlockStatusOfWeapon(weaponName);
        }

        private void SetWeaponSetToDefault()
        {
            currentWeaponSet.primaryGunName = DataManager.Instance.Gamedata.equipedPrimaryGunName;
            currentWeaponSet.secondGunName = DataManager.Instance.Gamedata.equipedSecondaryGunName;

            _currentWeaponName = PrimaryGun;
            _lastEquippedGun = PrimaryGun;
        }

       

        // This is called to reset the reference in Game restart
        public void Destroy()
        {
            _instance = null;
        }

        public void Initialize()
        {
            SetWeaponSetToDefault(); // only resets when the game is new start, otherwise this is called at game over
        }

        /// <summary>
        /// The comparison is with the weapon actually held, which may be a temporary one rather
        /// than a set gun.
        /// </summary>
        public void WeaponChangeRequest(string weaponName)
        {
            if (_currentWeaponName == weaponName) return;

            OnWeaponChangeRequest(weaponName);
        }

        // Called when switched from kills rewarded weapons
        public void SwitchWeaponFromWeaponSet()
        {
            if (currentWeaponSet.IsOfWeaponSet(_currentWeaponName)) // switch request is sent when it is on of weapon set
            {
                OnWeaponChangeRequest(currentWeaponSet.GetAlternativeWeapon(_currentWeaponName));
            }
            else if (_lastEquippedGun != null) // previously auto switched from weapon set
            {
                OnWeaponChangeRequest(_lastEquippedGun);
            }
            else
            {
                OnWeaponChangeRequest(currentWeaponSet.primaryGunName);
            }
        }

        public void WeaponPurchasedInGame(string weaponName)
        {
            currentWeaponSet.SetNewlyPurchasedWeapon(weaponName);
            OnWeaponChangeRequest(weaponName);
        }

        /// <summary>
        /// Reports only membership in the current weapon set, not saved unlock data.
        /// </summary>
        public bool IsGunUnlocked(string weaponName)
        {
            return currentWeaponSet.IsOfWeaponSet(weaponName);
        }

        /// <summary>
        /// A death restores the saved equipped pair, replacing any change made to the set during
        /// the match.
        /// </summary>
        public void OnLocalPlayerDied()
        {
            SetWeaponSetToDefault();
        }

        public void OnGameRestart(bool roundLimitReached)
        {
            // Without the round limit, the current set is kept across the restart.
            if (roundLimitReached)
            {
                SetWeaponSetToDefault();
            }
        }


        // Any weapon equipped is passed here to update the UI data
        public void WeaponChanged(string weaponName)
        {
            if (MainMenuManager.Instance)
            {
                // The images receive both the new weapon and the previous one before
                // _currentWeaponName is overwritten.
                MainMenuManager.Instance.inGamePlayui.gunStatus.SetGunImages(weaponName, _currentWeaponName);

                // Set current weapon
                _currentWeaponName = weaponName;

                // Only weapon-set guns are remembered, so after a temporary weapon
                // SwitchWeaponFromWeaponSet can return to the last set gun.
                if (currentWeaponSet.IsOfWeaponSet(weaponName))
                {
                    _lastEquippedGun = weaponName;
                }

                MainMenuManager.Instance.inGamePlayui.gunStatus.EnableCurrentGunText(
                    currentWeaponSet.IsOfWeaponSet(weaponName));
            }
        }

        /// <summary>
        /// Equips the primary gun through a change request rather than setting it directly.
        /// </summary>
        public void GiveEquipedGuns()
        {
            OnWeaponChangeRequest(PrimaryGun);
        }
    }
}
