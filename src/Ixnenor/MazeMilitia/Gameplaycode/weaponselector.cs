using System;
using torrelio.ui.mazemilitia;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The player's inventory, after the FPS kit's weapon selector: the weapon objects and which
    /// of them the player has, the grenades, and what the weapon in hand reports (ammo, reloads,
    /// grenade throws, state changes), passed on to the shared weapon properties, the HUD and the
    /// network. It also says when the weapon may be switched: not while it reloads.
    /// </summary>
    public class weaponselector : MonoBehaviour
    {
        #region Fields

        public PlayerManager player;
        public WeaponManager weaponManager;

        /// <summary>
        /// Every weapon object of the player, first-person and third-person copies alike. Left
        /// empty, it is filled with all the weapons found under the player.
        /// </summary>
        public WeaponCommonProperties[] weapons;

        /// <summary>
        /// Which of the weapons the player has, by the same index. A weapon handed over or picked
        /// up becomes owned; cycling only goes through owned weapons.
        /// </summary>
        public bool[] HaveWeapons;

        public int grenade = 3;
        public float lastGrenade;

        public string switchSound;

        /// <summary>
        /// Raised when switching weapons becomes allowed (true) or blocked (false).
        /// </summary>
        public Action<bool> switchWeaponAbilityChanged;

        private bool _canSwitch = true;
        private bool _weaponsCollected;
        private string _pendingWeaponName;
        private int _startingGrenades;

        #endregion Fields

        #region Properties

        /// <summary>
        /// False while the weapon reloads. A switch asked for meanwhile is made as soon as it is
        /// allowed again, and the aim comes back then.
        /// </summary>
        public bool CanSwitch
        {
            get { return _canSwitch; }
            set
            {
                if (_canSwitch == value)
                {
                    return;
                }

                _canSwitch = value;

                if (switchWeaponAbilityChanged != null)
                {
                    switchWeaponAbilityChanged(value);
                }

                if (value)
                {
                    ShowAim(true);
                    if (!string.IsNullOrEmpty(_pendingWeaponName))
                    {
                        string weaponName = _pendingWeaponName;
                        _pendingWeaponName = null;
                        SelectWeapon(weaponName);
                    }
                }
            }
        }

        /// <summary>
        /// Rounds in the clip of the weapon in hand. A lower count than before is a shot.
        /// </summary>
        public int CurrentAmmo
        {
            get
            {
                WeaponCommonProperties weapon = CurrentWeapon;
                return weapon != null ? weapon.CurrentAmmo : 0;
            }
            set
            {
                WeaponCommonProperties weapon = CurrentWeapon;
                if (weapon == null)
                {
                    return;
                }

                bool isShot = value < weapon.CurrentAmmo;
                weapon.CurrentAmmo = value;

                if (isShot && weaponManager != null)
                {
                    weaponManager.OnWeaponFired();
                }

                SetAmmoTextInGamePlayUi();
            }
        }

        private WeaponCommonProperties CurrentWeapon
        {
            get { return weaponManager != null ? weaponManager.currentWeapon : null; }
        }

        #endregion Properties

        #region Unity Methods

        private void Awake()
        {
            if (player == null)
            {
                player = GetComponentInParent<PlayerManager>();
            }
            if (weaponManager == null && player != null)
            {
                weaponManager = player.weaponManager;
            }
            if (weaponManager == null)
            {
                weaponManager = transform.root.GetComponentInChildren<WeaponManager>(true);
            }

            _startingGrenades = grenade;
            CollectWeapons();
        }

        #endregion Unity Methods

        #region Weapon Calls

        /// <summary>
        /// Shows or hides the local player's aim crosshair. It is never shown for a dead player.
        /// </summary>
        public void ShowAim(bool show)
        {
            if (!IsLocalPlayersInventory() || weaponManager.laserBeam == null)
            {
                return;
            }
            if (show && player != null && !player.IsAlive())
            {
                return;
            }

            weaponManager.laserBeam.EnableAimCrossHair(show);
        }

        /// <summary>
        /// The weapon in hand started reloading: the local player's HUD shows it for the weapon's
        /// reload time.
        /// </summary>
        public void ReloadWeapon()
        {
            WeaponCommonProperties weapon = CurrentWeapon;
            if (weapon != null && IsLocalPlayersInventory() && player.playerUiManager != null)
            {
                player.playerUiManager.StartReloading(weapon.reloadTime);
            }
        }

        /// <summary>
        /// The reserve the weapon in hand has as it becomes ready.
        /// </summary>
        public void InitCurrentWeaponAmmo(int ammo)
        {
            UpdateCurrentWeaponAmmo(ammo);
        }

        /// <summary>
        /// The reserve the weapon in hand has after a reload or a pickup.
        /// </summary>
        public void UpdateCurrentWeaponAmmo(int ammo)
        {
            WeaponCommonProperties weapon = CurrentWeapon;
            if (weapon == null)
            {
                return;
            }

            weapon.TotalAmmo = ammo;
            SetAmmoTextInGamePlayUi();
        }

        /// <summary>
        /// The weapon in hand threw a grenade. The local player's throw is counted against the
        /// grenades owned and the round's limit.
        /// </summary>
        public void ThrowGrenade()
        {
            grenade = Mathf.Max(0, grenade - 1);

            if (IsLocalPlayersInventory() && MainMenuManager.Instance)
            {
                MainMenuManager.Instance.OnNonLauncherWeaponFired(LocalizationKey.FragGrenade);
            }
        }

        /// <summary>
        /// The weapon in hand entered a state the other copies of this player must show.
        /// </summary>
        public void StateChangeTrigger(string state)
        {
            if (weaponManager != null)
            {
                weaponManager.SendWeaponStateTrigger(state);
            }
        }

        #endregion Weapon Calls

        #region Inventory

        /// <summary>
        /// Adds ammo found in the maze to the reserve of the weapon at that index.
        /// </summary>
        public void PickAmmo(int weapon, int ammo)
        {
            CollectWeapons();
            if (weapon < 0 || weapon >= weapons.Length || weapons[weapon] == null)
            {
                return;
            }

            WeaponCommonProperties pickedFor = weapons[weapon];
            pickedFor.SetAmmoCount(pickedFor.CurrentAmmo, pickedFor.TotalAmmo + ammo);

            if (pickedFor == CurrentWeapon)
            {
                SetAmmoTextInGamePlayUi();
            }
        }

        public void playSwithSound()
        {
            if (AudioManager.Instance != null)
            {
                AudioManager.Instance.PlaySFX(switchSound, transform, 100);
            }
        }

        /// <summary>
        /// Refreshes the local player's ammo text from the weapon in hand.
        /// </summary>
        public void SetAmmoTextInGamePlayUi()
        {
            if (IsLocalPlayersInventory() && MainMenuManager.Instance && MainMenuManager.Instance.inGamePlayui != null)
            {
                MainMenuManager.Instance.inGamePlayui.gunStatus.SetGunAmmoText();
            }
        }

        /// <summary>
        /// Takes the next owned weapon after the one in hand, in inventory order.
        /// </summary>
        public void OnCycleWeaponPressed()
        {
            CollectWeapons();
            WeaponCommonProperties current = CurrentWeapon;
            int currentIndex = Array.IndexOf(weapons, current);

            for (int step = 1; step <= weapons.Length; step++)
            {
                int index = (currentIndex + step + weapons.Length) % weapons.Length;
                WeaponCommonProperties candidate = weapons[index];
                if (candidate == null || !HaveWeapons[index] || candidate == current)
                {
                    continue;
                }
                if (current != null && candidate.weaponName == current.weaponName)
                {
                    continue;
                }

                SelectWeapon(candidate.weaponName);
                return;
            }
        }

        #endregion Inventory

        #region Player Events

        public void OnPlayerDied()
        {
            _pendingWeaponName = null;
            ShowAim(false);
        }

        public void OnPlayerRespawn()
        {
            _pendingWeaponName = null;
            CanSwitch = true;
            lastGrenade = 0;
            grenade = GetGrenadesOwned();
        }

        #endregion Player Events

        #region Weapon Manager Methods

        /// <summary>
        /// Switches to the named weapon now, or once switching is allowed again.
        /// </summary>
        internal void SelectWeapon(string weaponName)
        {
            if (!_canSwitch)
            {
                _pendingWeaponName = weaponName;
                return;
            }

            if (weaponManager != null && weaponManager.EquipWeapon(weaponName))
            {
                playSwithSound();
            }
        }

        /// <summary>
        /// The copy of the named weapon for the view, or its other copy when the view has none.
        /// </summary>
        internal WeaponCommonProperties FindWeapon(string weaponName, bool isFPSView)
        {
            CollectWeapons();
            WeaponCommonProperties otherView = null;
            for (int i = 0; i < weapons.Length; i++)
            {
                WeaponCommonProperties weapon = weapons[i];
                if (weapon == null || weapon.weaponName != weaponName)
                {
                    continue;
                }
                if (weapon.IsFPSWeapon == isFPSView)
                {
                    return weapon;
                }
                if (otherView == null)
                {
                    otherView = weapon;
                }
            }
            return otherView;
        }

        internal void MarkOwned(string weaponName)
        {
            CollectWeapons();
            for (int i = 0; i < weapons.Length; i++)
            {
                if (weapons[i] != null && weapons[i].weaponName == weaponName)
                {
                    HaveWeapons[i] = true;
                }
            }
        }

        /// <summary>
        /// The local player starts with the grenades the save holds; other players with the
        /// inspector's count.
        /// </summary>
        internal void InitializeLocalGrenades()
        {
            _startingGrenades = GetGrenadesOwnedFromSave(_startingGrenades);
            grenade = _startingGrenades;
        }

        internal void AddGrenades(int count)
        {
            grenade += count;
        }

        /// <summary>
        /// Fills the weapon list once, from the inspector or from the weapons under the player,
        /// and sizes HaveWeapons to it.
        /// </summary>
        internal void CollectWeapons()
        {
            if (_weaponsCollected)
            {
                return;
            }
            _weaponsCollected = true;

            if (weapons == null || weapons.Length == 0)
            {
                Transform root = player != null ? player.transform : transform.root;
                weapons = root.GetComponentsInChildren<WeaponCommonProperties>(true);
            }

            if (HaveWeapons == null || HaveWeapons.Length != weapons.Length)
            {
                bool[] haveWeapons = new bool[weapons.Length];
                if (HaveWeapons != null)
                {
                    Array.Copy(HaveWeapons, haveWeapons, Mathf.Min(HaveWeapons.Length, haveWeapons.Length));
                }
                HaveWeapons = haveWeapons;
            }
        }

        #endregion Weapon Manager Methods

        #region Private Methods

        private bool IsLocalPlayersInventory()
        {
            return player != null && weaponManager != null && weaponManager.IsLocalPlayer();
        }

        private int GetGrenadesOwned()
        {
            return IsLocalPlayersInventory() ? GetGrenadesOwnedFromSave(_startingGrenades) : _startingGrenades;
        }

        private int GetGrenadesOwnedFromSave(int fallback)
        {
            if (MainMenuManager.Instance && MainMenuManager.Instance.weaponUpgraderDictionary.ContainsKey(LocalizationKey.FragGrenade))
            {
                GunWeaponUpgrader upgrader = MainMenuManager.Instance.weaponUpgraderDictionary[LocalizationKey.FragGrenade];
                upgrader.LoadData();
                return upgrader.ammo;
            }
            return fallback;
        }

        #endregion Private Methods
    }
}
