using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The part of a weapon every weapon object shares, whatever its script: name, id, type, the
    /// clip and reserve counts the HUD shows, damage and upgrade level. The weapon script registers
    /// itself here in its Awake, and from then on is driven through IWeaponFunctions. The gun model
    /// is usually built by GunPrefabInstantiator on the same object, so its references may arrive
    /// before or after the weapon registers; whichever comes second hands them over.
    /// </summary>
    public class WeaponCommonProperties : MonoBehaviour
    {
        #region Fields

        public string weaponName;

        /// <summary>
        /// The catalogue id (WeaponUpgradeData.weaponId) that projectiles and damage carry as
        /// their source.
        /// </summary>
        public byte weaponId;

        public WeaponType weaponType;

        /// <summary>
        /// Seconds the reload indicator runs. Weapons that reload round by round set it before
        /// each reload from the rounds to load.
        /// </summary>
        public float reloadTime;

        /// <summary>
        /// How many times a limited weapon (remote C4, pulse pistol) may be used; 0 for an
        /// ordinary weapon.
        /// </summary>
        public int usageLimit;

        /// <summary>
        /// The push a body killed by this weapon gets when it falls as a ragdoll.
        /// </summary>
        public float deathImpactForce = 200f;

        /// <summary>
        /// Raised just before the weapon object is shown, and just before it is hidden, so the
        /// gun model and its clip can be attached to or detached from the player.
        /// </summary>
        public UnityEvent preEnableEvent = new UnityEvent();
        public UnityEvent preDisableEvent = new UnityEvent();

        /// <summary>
        /// Raised with the clip and reserve counts whenever they are set from outside the weapon
        /// (SetAmmoCount): a purchase, a pickup, a respawn.
        /// </summary>
        public Action<int, int> ammoCountUpdated;

        /// <summary>
        /// Raised with a state the owner's weapon entered ("Shield", "UnShield"), so a copy of the
        /// weapon can follow it.
        /// </summary>
        public Action<string> stateChangeTrigger;

        private IWeaponFunctions _weaponFunctions;
        private bool _isFPSWeapon;
        private List<Component> _pendingReferences;

        private float _damage;
        private int _currentAmmo;
        private int _totalAmmo;
        private int _clipSize;
        private int _upgradeLevel;

        private bool _ammoSetOnce;
        private int _startingCurrentAmmo;
        private int _startingTotalAmmo;

        // Authority given before the weapon registered, applied when it does.
        private bool _authorityGiven;
        private bool _hasAuthority;
        private bool _authorityInitialized;

        private bool _shownOnce;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Damage of one hit; setting it also sets it on the registered weapon.
        /// </summary>
        public float Damage
        {
            get { return _damage; }
            set
            {
                _damage = value;
                if (_weaponFunctions != null)
                {
                    _weaponFunctions.UpdateDamage(value);
                }
            }
        }

        /// <summary>
        /// 0 for a weapon never upgraded. A dropped gun carries its level to whoever picks it up.
        /// </summary>
        public int UpgradeLevel
        {
            get { return _upgradeLevel; }
            set { _upgradeLevel = Mathf.Max(0, value); }
        }

        /// <summary>
        /// Rounds in the clip.
        /// </summary>
        public int CurrentAmmo
        {
            get { return _currentAmmo; }
            internal set
            {
                _currentAmmo = value;
                if (value > _clipSize)
                {
                    _clipSize = value;
                }
            }
        }

        /// <summary>
        /// Rounds in reserve, outside the clip.
        /// </summary>
        public int TotalAmmo
        {
            get { return _totalAmmo; }
            internal set { _totalAmmo = value; }
        }

        /// <summary>
        /// The fullest the clip has been: the clip the weapon started with, or a full reload.
        /// </summary>
        internal int ClipSize
        {
            get { return _clipSize; }
        }

        internal IWeaponFunctions WeaponFunctions
        {
            get { return _weaponFunctions; }
        }

        /// <summary>
        /// Whether this copy of the weapon belongs to the first-person view: as the weapon
        /// registered itself, or, before that, as its gun model was built.
        /// </summary>
        internal bool IsFPSWeapon
        {
            get
            {
                if (_weaponFunctions != null)
                {
                    return _isFPSWeapon;
                }
                GunPrefabInstantiator instantiator = GetComponent<GunPrefabInstantiator>();
                return instantiator != null && instantiator.characterType == CharacterType.FPS;
            }
        }

        #endregion Properties

        #region Unity Methods

        private void Awake()
        {
            // RemoterEventRegister and the kill feed know a weapon by its object's name, so an
            // unnamed weapon takes that name.
            if (string.IsNullOrEmpty(weaponName))
            {
                weaponName = gameObject.name;
            }
        }

        private void Start()
        {
            // From here on the weapon script has run its own Start, so showing the weapon again
            // must bring it back through doNormal.
            _shownOnce = true;
        }

        #endregion Unity Methods

        #region Public Methods

        /// <summary>
        /// The first call, from the weapon's Awake, also records the counts a respawn gives back.
        /// </summary>
        public void SetAmmoCount(int currentAmmo, int totalAmmo)
        {
            if (!_ammoSetOnce)
            {
                _ammoSetOnce = true;
                _startingCurrentAmmo = currentAmmo;
                _startingTotalAmmo = totalAmmo;
            }

            CurrentAmmo = currentAmmo;
            TotalAmmo = totalAmmo;

            if (ammoCountUpdated != null)
            {
                ammoCountUpdated(currentAmmo, totalAmmo);
            }
        }

        /// <summary>
        /// isFPSWeapon is true for a weapon held in front of the first-person camera. The weapon's
        /// UpdateAmmoCount is subscribed once, even if the weapon subscribed it itself.
        /// </summary>
        public void RegisterWeaponFunctions(IWeaponFunctions weaponFunctions, bool isFPSWeapon = false)
        {
            if (weaponFunctions == null)
            {
                return;
            }

            _weaponFunctions = weaponFunctions;
            _isFPSWeapon = isFPSWeapon;

            ammoCountUpdated -= weaponFunctions.UpdateAmmoCount;
            ammoCountUpdated += weaponFunctions.UpdateAmmoCount;

            if (_authorityGiven)
            {
                ApplyAuthority();
            }

            if (_pendingReferences != null)
            {
                List<Component> references = _pendingReferences;
                _pendingReferences = null;
                weaponFunctions.SetReferences(references);
            }
        }

        /// <summary>
        /// Hands the gun model's components to the weapon, now or when it registers. The list is
        /// copied, because its owner clears it a few seconds later.
        /// </summary>
        public void SetReferencesInWeapon(List<Component> references)
        {
            if (references == null)
            {
                return;
            }

            if (_weaponFunctions != null)
            {
                _weaponFunctions.SetReferences(new List<Component>(references));
            }
            else
            {
                _pendingReferences = new List<Component>(references);
            }
        }

        #endregion Public Methods

        #region Weapon Manager Methods

        /// <summary>
        /// Full authority, as the local player gets once initialised.
        /// </summary>
        internal void InitializePlayerAuthority()
        {
            _authorityGiven = true;
            _authorityInitialized = true;
            _hasAuthority = true;
            ApplyAuthority();
        }

        /// <summary>
        /// Authority for a player that is not the local one: only an AI player drives its own
        /// weapons.
        /// </summary>
        internal void SetPlayerAuthorityStatus(bool hasAuthority)
        {
            _authorityGiven = true;
            _authorityInitialized = false;
            _hasAuthority = hasAuthority;
            ApplyAuthority();
        }

        /// <summary>
        /// Gives back the counts the weapon started with.
        /// </summary>
        internal void ResetAmmo()
        {
            if (_ammoSetOnce)
            {
                SetAmmoCount(_startingCurrentAmmo, _startingTotalAmmo);
            }
        }

        /// <summary>
        /// Shows the weapon: listeners attach the model first, then the object is activated. A
        /// weapon that has started before is brought back to its ready state; one showing for the
        /// first time does that in its own Start.
        /// </summary>
        internal void ShowWeapon()
        {
            preEnableEvent.Invoke();
            gameObject.SetActive(true);

            if (_shownOnce && _weaponFunctions != null)
            {
                _weaponFunctions.doNormal();
            }
        }

        /// <summary>
        /// Puts the weapon away, then lets listeners detach the model and hides the object.
        /// </summary>
        internal void HideWeapon()
        {
            if (_weaponFunctions != null && gameObject.activeInHierarchy && _shownOnce)
            {
                _weaponFunctions.doRetract();
            }

            preDisableEvent.Invoke();
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Hides the object without telling anyone, before the listeners are set up.
        /// </summary>
        internal void HideWithoutEvents()
        {
            gameObject.SetActive(false);
        }

        #endregion Weapon Manager Methods

        #region Private Methods

        private void ApplyAuthority()
        {
            if (_weaponFunctions == null)
            {
                return;
            }

            if (_authorityInitialized)
            {
                _weaponFunctions.InitializePlayerAuthority();
            }
            else
            {
                _weaponFunctions.SetPlayerAuthorityStatus(_hasAuthority);
            }
        }

        #endregion Private Methods
    }
}
