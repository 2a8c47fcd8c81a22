using System;
using torrelio.ui.mazemilitia;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The player's weapons: which one is in hand, switching by name (from the weapon set, the
    /// explosives menu, a pickup or the network), ammo bought or refunded, upgrades, the laser
    /// that aims them, and what happens to them on death, respawn and round changes. The owner
    /// sends the weapon it holds and its weapon's states through the mediator; the other copies
    /// of the player receive them.
    /// </summary>
    public class WeaponManager : MonoBehaviour, IWeaponManagerParticipant
    {
        #region Fields

        public PlayerManager player;
        public weaponselector weaponselector;
        public LaserBeam laserBeam;

        /// <summary>
        /// The laser line drawn from the weapon; the laser casts along it in bullet-cam mode.
        /// </summary>
        public Transform laserLine;

        public WeaponCommonProperties currentWeapon;
        public string currentWeaponName;

        /// <summary>
        /// Run after each weapon change of the local player, as the camera may need another mode
        /// for the new weapon.
        /// </summary>
        public ICommand cameraModeResolverCommand;

        /// <summary>
        /// Raised when the laser finds a target in range and the weapon should fire by itself.
        /// </summary>
        public Action eventAutomaticFire;

        /// <summary>
        /// Raised after the weapon in hand changed.
        /// </summary>
        public Action weaponChanged;

        /// <summary>
        /// Raised when this player picks up a dropped gun: the dropping player's id and the
        /// pickup's id, so the pickup is removed.
        /// </summary>
        public Action<int, string> onYouPickedUpWeaponOf;

        private bool _isFPSView;
        private bool _isRoundOver;

        #endregion Fields

        #region IWeaponManagerParticipant

        public WeaponManagerMediator Mediator { get; set; }

        public bool IsAI
        {
            get { return player != null && player.IsAI; }
        }

        public bool IsLocalPlayer()
        {
            if (Mediator != null)
            {
                return Mediator.IsLocalPlayer();
            }
            return player != null && player.IsLocalPlayer();
        }

        public void SendCurrentWeaponName(string weaponName)
        {
            if (Mediator != null && !string.IsNullOrEmpty(weaponName))
            {
                Mediator.SendCurrentWeaponName(weaponName);
            }
        }

        /// <summary>
        /// The owner took another weapon: this copy follows at once, even mid-reload.
        /// </summary>
        public void ReceiveCurrentWeaponName(string weaponName)
        {
            if (!string.IsNullOrEmpty(weaponName))
            {
                EquipWeapon(weaponName, false);
            }
        }

        public void SendWeaponStateTrigger(string trigger)
        {
            if (Mediator != null)
            {
                Mediator.SendWeaponStateTrigger(trigger);
            }
        }

        public void ReceiveWeaponStateTrigger(string trigger)
        {
            if (currentWeapon != null && currentWeapon.stateChangeTrigger != null)
            {
                currentWeapon.stateChangeTrigger(trigger);
            }
        }

        #endregion IWeaponManagerParticipant

        #region Unity Methods

        private void Awake()
        {
            if (player == null)
            {
                player = GetComponentInParent<PlayerManager>();
            }

            Transform root = player != null ? player.transform : transform.root;
            if (weaponselector == null)
            {
                weaponselector = root.GetComponentInChildren<weaponselector>(true);
            }
            if (weaponselector != null && weaponselector.weaponManager == null)
            {
                weaponselector.weaponManager = this;
            }
            if (laserBeam == null)
            {
                laserBeam = root.GetComponentInChildren<LaserBeam>(true);
            }
            if (laserBeam != null && laserBeam.Line == null && laserLine != null)
            {
                laserBeam.Line = laserLine;
            }

            WeaponManagerMediator.CreateInstance(this);
            SetUpWeapons(root);
        }

        #endregion Unity Methods

        #region Initialization

        /// <summary>
        /// The local player is known: its weapons take input, get the upgrade levels, grenades and
        /// equipped pair the save holds, and the equipped primary gun is taken.
        /// </summary>
        public void Initialization()
        {
            WeaponCommonProperties[] weapons = Weapons;
            for (int i = 0; i < weapons.Length; i++)
            {
                if (weapons[i] == null)
                {
                    continue;
                }
                weapons[i].InitializePlayerAuthority();
                if (torrelio.ui.mazemilitia.DataManager.Instance != null)
                {
                    weapons[i].UpgradeLevel = torrelio.ui.mazemilitia.DataManager.Instance.Gamedata.upgradeLevel[weapons[i].weaponName];
                }
            }

            weaponselector.InitializeLocalGrenades();
            // A match starts from the pair the save holds now, not one read in an earlier match.
            if (torrelio.ui.mazemilitia.DataManager.Instance != null)
            {
                WeaponSetManager.Instance.Initialize();
            }
            TakeEquippedGun();
        }

        /// <summary>
        /// This copy shows another player: its weapons only act on what the owner sends, except an
        /// AI player's, which drive themselves.
        /// </summary>
        public void NotLocalPlayer()
        {
            WeaponCommonProperties[] weapons = Weapons;
            for (int i = 0; i < weapons.Length; i++)
            {
                if (weapons[i] != null)
                {
                    weapons[i].SetPlayerAuthorityStatus(IsAI);
                }
            }
        }

        /// <summary>
        /// Sends the weapon in hand again, for a player who joined later.
        /// </summary>
        public void SendCurrentWeaponName()
        {
            SendCurrentWeaponName(currentWeaponName);
        }

        #endregion Initialization

        #region Requests

        /// <summary>
        /// A weapon asked for by name. A frag grenade that is not a weapon of its own is thrown
        /// by the weapon in hand.
        /// </summary>
        public void OnWeaponRequested(string weaponName)
        {
            if (string.IsNullOrEmpty(weaponName))
            {
                return;
            }

            if (weaponName == LocalizationKey.FragGrenade && weaponselector.FindWeapon(weaponName, _isFPSView) == null)
            {
                IWeaponFunctions weaponFunctions = GetCurrentWeaponFunctions();
                if (weaponFunctions != null)
                {
                    weaponFunctions.ThrowGrenadeInput = true;
                }
                return;
            }

            weaponselector.SelectWeapon(weaponName);
        }

        /// <summary>
        /// Adds bought (or refunded) rounds to the reserve of every copy of the weapon; bought
        /// grenades go to the inventory.
        /// </summary>
        public void AmmoPurchased(string weaponName, int count)
        {
            if (weaponName == LocalizationKey.FragGrenade && weaponselector.FindWeapon(weaponName, _isFPSView) == null)
            {
                weaponselector.AddGrenades(count);
                return;
            }

            WeaponCommonProperties[] weapons = Weapons;
            for (int i = 0; i < weapons.Length; i++)
            {
                if (weapons[i] != null && weapons[i].weaponName == weaponName)
                {
                    weapons[i].SetAmmoCount(weapons[i].CurrentAmmo, weapons[i].TotalAmmo + count);
                }
            }

            if (weaponName == currentWeaponName)
            {
                weaponselector.SetAmmoTextInGamePlayUi();
            }
        }

        public void UpgradeWeapon(string weaponName, int upgradeLevel)
        {
            WeaponCommonProperties[] weapons = Weapons;
            for (int i = 0; i < weapons.Length; i++)
            {
                if (weapons[i] != null && weapons[i].weaponName == weaponName)
                {
                    weapons[i].UpgradeLevel = upgradeLevel;
                }
            }
        }

        /// <summary>
        /// Takes the dropped gun, at the upgrade level it was dropped with, and has the pickup
        /// removed.
        /// </summary>
        public void PickUpGun(WeaponForPickUp gun)
        {
            if (gun == null)
            {
                return;
            }

            string weaponName = gun.gameObject.name;
            UpgradeWeapon(weaponName, gun.upgradeLevel);
            weaponselector.SelectWeapon(weaponName);

            if (onYouPickedUpWeaponOf != null)
            {
                onYouPickedUpWeaponOf(gun.ownerId, gun.pickupId);
            }
        }

        /// <summary>
        /// The laser sees a target: the weapon fires by itself, unless the round is over.
        /// </summary>
        public void TriggerWeaponFire()
        {
            if (!_isRoundOver && eventAutomaticFire != null)
            {
                eventAutomaticFire();
            }
        }

        public void EnableLaserBeamLine(bool on)
        {
            if (laserBeam != null)
            {
                laserBeam.EnableLaser(on);
            }
        }

        public void EnableLaserBeamRaycast(bool on)
        {
            if (laserBeam != null)
            {
                laserBeam.enabled = on;
            }
        }

        /// <summary>
        /// The push the weapon with this id gives a body it kills; the player's default force for
        /// an id none of the weapons has (a grenade, C4).
        /// </summary>
        public float GetDeathImpactForceOf(int sourceId)
        {
            WeaponCommonProperties[] weapons = Weapons;
            for (int i = 0; i < weapons.Length; i++)
            {
                if (weapons[i] != null && weapons[i].weaponId == sourceId)
                {
                    return weapons[i].deathImpactForce;
                }
            }
            return player != null ? player.deathTimeForce : 200f;
        }

        #endregion Requests

        #region Player And Round Events

        /// <summary>
        /// true when the first-person body is shown. The weapon in hand changes to its copy for
        /// that view, keeping its ammo.
        /// </summary>
        public void OnPlayerViewChanged(bool isFPSView)
        {
            _isFPSView = isFPSView;
            if (currentWeapon == null)
            {
                return;
            }

            WeaponCommonProperties copy = weaponselector.FindWeapon(currentWeapon.weaponName, isFPSView);
            if (copy == null || copy == currentWeapon)
            {
                return;
            }

            WeaponCommonProperties previous = currentWeapon;
            previous.HideWeapon();
            currentWeapon = copy;
            copy.ShowWeapon();
            copy.UpgradeLevel = previous.UpgradeLevel;
            copy.SetAmmoCount(previous.CurrentAmmo, previous.TotalAmmo);
            weaponselector.SetAmmoTextInGamePlayUi();
        }

        public void OnPlayerDied()
        {
            IWeaponFunctions weaponFunctions = GetCurrentWeaponFunctions();
            if (weaponFunctions != null)
            {
                weaponFunctions.FireInput = false;
                weaponFunctions.AimInput = false;
                weaponFunctions.ReloadInput = false;
                weaponFunctions.ThrowGrenadeInput = false;
            }

            if (IsLocalPlayer())
            {
                WeaponSetManager.Instance.OnLocalPlayerDied();
            }
        }

        /// <summary>
        /// A respawned player has full ammo again, and the local one holds the primary gun.
        /// </summary>
        public void OnPlayerSpawned()
        {
            RefillAllWeapons();
            if (IsLocalPlayer())
            {
                TakeEquippedGun();
            }
        }

        public void OnGameRestart()
        {
            _isRoundOver = false;
            RefillAllWeapons();
            if (IsLocalPlayer())
            {
                TakeEquippedGun();
            }
        }

        public void OnRoundLimitReached()
        {
            _isRoundOver = true;
            IWeaponFunctions weaponFunctions = GetCurrentWeaponFunctions();
            if (weaponFunctions != null)
            {
                weaponFunctions.FireInput = false;
            }
        }

        public void OnFreezeTimePassed()
        {
            _isRoundOver = false;
            weaponselector.SetAmmoTextInGamePlayUi();
        }

        #endregion Player And Round Events

        #region Internal Methods

        /// <summary>
        /// Puts the named weapon in hand and tells everyone who needs to know. False if the player
        /// has no such weapon.
        /// </summary>
        internal bool EquipWeapon(string weaponName, bool send = true)
        {
            WeaponCommonProperties next = weaponselector.FindWeapon(weaponName, _isFPSView);
            if (next == null)
            {
                return false;
            }

            weaponselector.MarkOwned(weaponName);
            if (next != currentWeapon)
            {
                if (currentWeapon != null)
                {
                    currentWeapon.HideWeapon();
                }
                currentWeapon = next;
                next.ShowWeapon();
            }
            currentWeaponName = weaponName;

            OnWeaponChanged(send);
            return true;
        }

        /// <summary>
        /// The local player's weapon in hand lost a round: the HUD counts the shot, and a weapon
        /// with a usage limit (the pulse pistol) counts a use against the round's limit.
        /// </summary>
        internal void OnWeaponFired()
        {
            if (!IsLocalPlayer() || player == null)
            {
                return;
            }

            if (player.playerUiManager != null)
            {
                player.FireEvent();
            }

            if (currentWeapon != null && MainMenuManager.Instance &&
                (currentWeapon.usageLimit > 0 || currentWeapon.weaponName == LocalizationKey.PulsePistol))
            {
                MainMenuManager.Instance.OnNonLauncherWeaponFired(currentWeapon.weaponName);
            }
        }

        #endregion Internal Methods

        #region Private Methods

        /// <summary>
        /// Hides every weapon, lets the gun models and clips register for the show and hide
        /// events, then shows the weapon the prefab had out (or the first one), without announcing
        /// it: the player is not set up yet.
        /// </summary>
        private void SetUpWeapons(Transform root)
        {
            if (weaponselector == null)
            {
                return;
            }

            weaponselector.CollectWeapons();
            WeaponCommonProperties[] weapons = Weapons;
            WeaponCommonProperties shown = null;
            for (int i = 0; i < weapons.Length; i++)
            {
                if (weapons[i] == null)
                {
                    continue;
                }
                if (shown == null && weapons[i].gameObject.activeSelf && weapons[i].IsFPSWeapon == _isFPSView)
                {
                    shown = weapons[i];
                }
                weapons[i].HideWithoutEvents();
            }

            GunPrefabInstantiator[] gunInstantiators = root.GetComponentsInChildren<GunPrefabInstantiator>(true);
            for (int i = 0; i < gunInstantiators.Length; i++)
            {
                if (gunInstantiators[i].weaponCommonProperties != null)
                {
                    gunInstantiators[i].GunInitializationCallback();
                }
            }

            GunClipHandler[] gunClipHandlers = root.GetComponentsInChildren<GunClipHandler>(true);
            for (int i = 0; i < gunClipHandlers.Length; i++)
            {
                if (gunClipHandlers[i].weaponCommonProperties != null && gunClipHandlers[i].gunClipContainer != null)
                {
                    gunClipHandlers[i].GunInitializationEventListener();
                }
            }

            if (shown == null)
            {
                for (int i = 0; i < weapons.Length && shown == null; i++)
                {
                    if (weapons[i] != null && weapons[i].IsFPSWeapon == _isFPSView)
                    {
                        shown = weapons[i];
                    }
                }
            }

            if (shown != null)
            {
                currentWeapon = shown;
                currentWeaponName = shown.weaponName;
                weaponselector.MarkOwned(shown.weaponName);
                shown.ShowWeapon();
            }
        }

        /// <summary>
        /// Takes the primary gun of the equipped set, reading the set from the save if it was not
        /// read yet; without one the weapon in hand is kept and announced.
        /// </summary>
        private void TakeEquippedGun()
        {
            if (string.IsNullOrEmpty(WeaponSetManager.Instance.PrimaryGun) && torrelio.ui.mazemilitia.DataManager.Instance != null)
            {
                WeaponSetManager.Instance.Initialize();
            }

            string primaryGun = WeaponSetManager.Instance.PrimaryGun;
            if (string.IsNullOrEmpty(primaryGun) || !EquipWeapon(primaryGun))
            {
                if (currentWeapon != null)
                {
                    OnWeaponChanged(true);
                }
            }
        }

        private void OnWeaponChanged(bool send)
        {
            if (weaponChanged != null)
            {
                weaponChanged();
            }

            if (IsLocalPlayer())
            {
                if (cameraModeResolverCommand != null)
                {
                    cameraModeResolverCommand.Execute();
                }

                WeaponSetManager.Instance.WeaponChanged(currentWeaponName);

                if (player != null && player.playerUiManager != null && currentWeapon != null)
                {
                    player.playerUiManager.OnWeaponChanged(Mathf.Max(1, currentWeapon.ClipSize), currentWeapon.CurrentAmmo, currentWeapon.weaponType);
                }
                weaponselector.SetAmmoTextInGamePlayUi();
            }

            if (send)
            {
                SendCurrentWeaponName(currentWeaponName);
            }
        }

        private void RefillAllWeapons()
        {
            WeaponCommonProperties[] weapons = Weapons;
            for (int i = 0; i < weapons.Length; i++)
            {
                if (weapons[i] != null)
                {
                    weapons[i].ResetAmmo();
                }
            }
            weaponselector.SetAmmoTextInGamePlayUi();
        }

        /// <summary>
        /// All the player's weapon objects, both views.
        /// </summary>
        private WeaponCommonProperties[] Weapons
        {
            get
            {
                weaponselector.CollectWeapons();
                return weaponselector.weapons;
            }
        }

        private IWeaponFunctions GetCurrentWeaponFunctions()
        {
            return currentWeapon != null ? currentWeapon.WeaponFunctions : null;
        }

        #endregion Private Methods
    }
}
