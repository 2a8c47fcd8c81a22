/*
 * Drives a third-person blaster from one-frame input flags that other code sets and that Update
 * clears again at its end. Only when HasAuthorityToUse is true does Update reload, throw grenades
 * and fire. Shots and reloads are gated on the Animator's layer-1 state and run as timed
 * coroutines on the Timing scheduler. Ammo lives in the clip (currentammo) and in reserve (ammo),
 * and is pushed into the weaponselector inventory after every change. SetReferences must supply
 * the legacy Animation before Start or OnEnable use it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using MovementEffects;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public partial class blasterThirdPerson : MonobehaviorBase, IWeaponFunctions
    {
        #region Fields

        public float speed = 1;
        public string fireSound;
        public string pumpSound;
        public string readySound;
        public string reloadSound;
        public int projectilecount = 1;
        /// <summary>
        /// Spread handed to the firer; Update sets it to spreadAim while aiming is allowed and
        /// requested, otherwise to spreadNormal.
        /// </summary>
        float inaccuracy = 0.02f;
        public float spreadNormal = 0.08f;
        public float spreadAim = 0.02f;
        public float force = 500;
        public float damage = 50;
        public float range;
        public float smoothdamping = 2;
        public float recoil = 5;

        public AnimationClip fireAnim;
        public float fireAnimSpeed = 1.1f;

        public AnimationClip reloadAnim;
        public AnimationClip readyAnim;
        public AnimationClip pumpAnim;
        public AnimationClip hideAnim;

        public GameObject shell;
        public Transform shellPos;
        public float shellejectdelay;

        /// <summary>
        /// Reserve ammo outside the clip; reloads draw from it.
        /// </summary>
        public int ammo = 200;
        /// <summary>
        /// Rounds in the loaded clip; each shot lowers it by one.
        /// </summary>
        public int currentammo = 20;
        public int clipSize = 20;
        public Transform muzzle;

        public Camera weaponcamera;
        public Transform recoilCamera;
        public float runXrotation = 20;
        public float runYrotation;
        bool canaim = true;
        bool canfire = true;
        bool canreload = true;
        /// <summary>
        /// While true, Update blocks both firing and aiming; setThrowGrenade sets it for the
        /// grenade throw.
        /// </summary>
        bool retract;
        bool isreloading;

        public throwgrenade grenadethrower;
        public raycastfire weaponfirer;
        public playercontroller playercontrol;

        public weaponselector inventory;

        Animation myanimation;

        #region Trooper Server code fields
        public ThirdPersonAnimationController thirdPersonAnimationController;
        /// <summary>
        /// Full-path hashes of the chest-layer fire and reload states; fire and reload start
        /// nothing while layer 1 is in either state.
        /// </summary>
        int trooperFireHash = Animator.StringToHash("ChestLayer.trooperFire");
        int trooperReloadHash = Animator.StringToHash("ChestLayer.trooperReload");
        public float fireAnimationStateSpeed = 1f;
        public float reloadAnimationStateSpeed = 1f;
        /// <summary>
        /// Subtracted from the speeds sent to the Animator, so a legacy speed of 1.1 drives the
        /// Animator at 1.0.
        /// </summary>
        public float thirdPersonAnimationSpeedCompensator = 0.1f;
        AnimatorStateInfo _currentAnimtionStateInfo;

        public Transform gunClipTransform;
        public Transform defaultGunClipTransform;

        /// <summary>
        /// Delays in seconds, passed to Invoke, after a reload starts before the loose clip is
        /// shown and then hidden again.
        /// </summary>
        public float gunClipPositionSetTimeAfterReload;
        public float gunClipPositionResetTimeAfterReload;
        #endregion
        #endregion

        #region Properties
        public bool FireInput { get; set; }

        public bool ReloadInput { get; set; }

        public bool ThrowGrenadeInput { get; set; }

        public bool AimInput { get; set; }
        #endregion

        private void Awake()
        {
            // Publishes this weapon's ammo and damage to the shared properties component and
            // registers it as the IWeaponFunctions handler.
            WeaponCommonProperties weaponCommonProperties = GetComponent<WeaponCommonProperties>();
            weaponCommonProperties.SetAmmoCount(currentammo, ammo);
            weaponCommonProperties.Damage = damage;
            weaponCommonProperties.RegisterWeaponFunctions(this);

            // All four pose positions start at the current local position.
            normalposition = myTransform.localPosition;
            aimposition = normalposition;
            retractPos = normalposition;
            runposition = normalposition;
        }

        #region Unity Methods
        private void OnDestroy()
        {
            // The null check skips the unsubscribe when no WeaponCommonProperties is attached.
            if (GetComponent<WeaponCommonProperties>() != null)
            {
                GetComponent<WeaponCommonProperties>().ammoCountUpdated -= UpdateAmmoCount;
            }
        }

        /// <summary>
        /// Overwrites both counters directly; the inventory is not told of the change here.
        /// </summary>
        public void UpdateAmmoCount(int currentAmmo, int totalAmmo)
        {
            currentammo = currentAmmo;
            ammo = totalAmmo;
        }

        void SetRuntimeAnimatorController()
        {
            if (thirdPersonAnimationController != null)
            {
                thirdPersonAnimationController.SetDefaultRuntimeAnimatorController();
            }
        }

        void OnEnable()
        {
            SetRuntimeAnimatorController();

            defaultGunClipTransform.gameObject.SetActive(true);

            if (gunClipTransform != null)
            {
                gunClipTransform.gameObject.SetActive(false);
            }

            if (myanimation != null)
            {
                // Plays the fire clip and jumps to its last frame, then samples it, so the weapon
                // is posed at the end of the shot at once. This is skipped while myanimation has
                // not been set by SetReferences.
                myanimation.Play(fireAnim.name);
                myanimation[fireAnim.name].normalizedTime = 1;
                myanimation.Sample();
            }
        }

        void OnDisable()
        {
            defaultGunClipTransform.gameObject.SetActive(false);

            if (gunClipTransform != null)
            {
                gunClipTransform.gameObject.SetActive(false);
            }

            if (thirdPersonAnimationController != null)
            {
                // Restores both Animator speed parameters to 1 so they are not left at this
                // weapon's scaled values.
                thirdPersonAnimationController.SetFloat(Constants.ReloadAnimationSpeedId, 1f);
                thirdPersonAnimationController.SetFloat(Constants.FireAnimationSpeedId, 1f);
            }
        }

        void Start()
        {
            if (gunClipTransform != null)
            {
                // Cached so that ResetGunClipPosition can return the loose clip to where it
                // started.
                gunclipStartingLocalPosition = gunClipTransform.localPosition;
            }

            startingLocalRotation = myTransform.localEulerAngles;
            myanimation.Stop();

            onstart();
        }
        #endregion

        #region UpdateMethods

        void Update()
        {
            if (!HasAuthorityToUse)
            {
                return;
            }

            // A reload request is honoured only when the clip is not full and reserve remains.
            if (ReloadInput && (currentammo != clipSize && ammo > 0))
            {
                reload();
            }

            // Allows at most one grenade per second of level time, and only while grenades remain.
            if (ThrowGrenadeInput && (inventory.grenade > 0 && Time.timeSinceLevelLoad > inventory.lastGrenade + 1))
            {
                inventory.lastGrenade = Time.timeSinceLevelLoad;
                ThrowGrenade();
            }
            if (retract)
            {
                canfire = false;
                canaim = false;
            }
            else
            {
                canfire = true;

                // canaim is not restored in this branch; setreload and setThrowGrenade set it back
                // to true when they finish.
                if (AimInput && canaim)
                {
                    inaccuracy = spreadAim;
                }
                else
                {
                    inaccuracy = spreadNormal;
                }
            }

            // With an empty clip and no reserve, firing and reloading are disabled and a fire
            // press plays a dry-fire sound; with reserve left, a reload starts on its own. This
            // check runs after canfire was set above, so it can override it.
            if (currentammo <= 0)
            {
                if (ammo <= 0)
                {
                    canfire = false;
                    canreload = false;
                    if (FireInput)
                    {
                        AudioManager.Instance.PlaySFXIfNotPlaying("dryfire", myTransform, 100);
                    }
                }
                else
                {
                    canreload = true;
                    reload();
                }
            }
        
            if (!isreloading && canfire)
            {
                if (FireInput)
                {
                    fire();
                }
            }
            else
            {
                inventory.ShowAim(false);
            }
            // Every input is a one-frame pulse: it must be set again before the next Update to
            // count again.
            FireInput = ReloadInput = ThrowGrenadeInput = AimInput = false;
        }

        public void doRetract()
        {

        }

        void onstart()
        {
            // The firer receives the current settings here, at start and in doNormal; inaccuracy is
            // also passed again on each shot.
            weaponfirer.Inaccuracy = inaccuracy;
            weaponfirer.damage = damage;
            weaponfirer.Range = range;
            weaponfirer.force = force;
            weaponfirer.projectilecount = projectilecount;
            inventory.InitCurrentWeaponAmmo(ammo);
            inventory.ShowAim(false);
            myanimation.Stop();
            // If a reload is still flagged, it goes to reload instead of the ready sound and
            // crosshair; reload starts no second coroutine while isreloading is true.
            if (isreloading)
            {
                reload();
            }
            else
            {
                AudioManager.Instance.PlaySFX(readySound, myTransform, 100);

                canaim = true;
                canfire = true;
                inventory.ShowAim(true);
            }
        }
        #endregion

        #region FireMethods

        public void fire()
        {
            _currentAnimtionStateInfo = thirdPersonAnimationController.animator.GetCurrentAnimatorStateInfo(1);

            // Firing waits until the chest layer is in neither the fire nor the reload state, so
            // clip length sets the rate of fire. Without authority the check is skipped, so remote
            // copies fire whenever they are called.
            if ((_currentAnimtionStateInfo.fullPathHash != trooperFireHash && _currentAnimtionStateInfo.fullPathHash != trooperReloadHash) || !HasAuthorityToUse)
            {
                float ammount = UnityEngine.Random.Range(-0.05f, -0.01f);
                
                // Only the authoritative copy turns a shot on an empty clip into a reload.
                if (currentammo <= 0 && HasAuthorityToUse)
                {
                    reload();
                    return;
                }

                Timing.RunCoroutine(setfire().CancelWithDestroy(gameObject));
            }
        }
        #endregion

        #region ReloadMethods
        public void reload()
        {
            _currentAnimtionStateInfo = thirdPersonAnimationController.animator.GetCurrentAnimatorStateInfo(1);

            if ((_currentAnimtionStateInfo.fullPathHash != trooperFireHash && _currentAnimtionStateInfo.fullPathHash != trooperReloadHash) || !HasAuthorityToUse)
            {
                // The inventory is told of the reload whenever the state check passes, even when
                // canreload is false or a reload is already running.
                inventory.ReloadWeapon();

                if (canreload)
                {
                    if (!isreloading)
                    {
                        // The coroutine's timing is taken from the legacy reload clip's length as
                        // stored, and reloadAnimationStateSpeed is not applied to it.
                        Timing.RunCoroutine(setreload(myanimation[reloadAnim.name].length).CancelWithDestroy(gameObject));
                        AudioManager.Instance.PlaySFX(reloadSound, myTransform, 100);
                        
                        myanimation[reloadAnim.name].speed = reloadAnimationStateSpeed;
                        myanimation.Play(reloadAnim.name);

                        if (thirdPersonAnimationController != null)
                        {
                            // With a speed of 1 and a compensator of 0.1, the Animator reload runs
                            // at 0.9.
                            thirdPersonAnimationController.SetFloat(Constants.ReloadAnimationSpeedId, reloadAnimationStateSpeed - thirdPersonAnimationSpeedCompensator);
                            thirdPersonAnimationController.SetTrigger("Reload");

                            // Invoke calls these by method name, so renaming either method
                            // silently breaks the clip swap.
                            Invoke("SetGunClipPosition", gunClipPositionSetTimeAfterReload);
                            Invoke("ResetGunClipPosition", gunClipPositionResetTimeAfterReload);
                        }
                    }
                }
            }
        }

        void SetGunClipPosition()
        {
            // The weapon's own clip is hidden, and the separate clip object is shown at the reload
            // position.
            defaultGunClipTransform.gameObject.SetActive(false);

            if (gunClipTransform != null)
            {
                gunClipTransform.gameObject.SetActive(true);
                gunClipTransform.localPosition = reloadLocalPositionOfGunClip;
            }
        }

        void ResetGunClipPosition()
        {
            // Reverses SetGunClipPosition and puts the loose clip back at the position cached in
            // Start.
            defaultGunClipTransform.gameObject.SetActive(true);

            if (gunClipTransform != null)
            {
                gunClipTransform.gameObject.SetActive(false);
                gunClipTransform.localPosition = gunclipStartingLocalPosition;
            }
        }
        #endregion

        #region Normal (Not Reloading) Method
        public void doNormal()
        {
            // Returns the weapon to its ready state by reapplying every start-up setting.
            onstart();
        }
        #endregion

        IEnumerator<float> setfire()
        {
            flashthemuzzleMethod();
            // The spread is refreshed on every shot because Update may have changed it since
            // onstart.
            weaponfirer.Inaccuracy = inaccuracy;
            weaponfirer.fire();

            AudioManager.Instance.PlaySFX(fireSound, myTransform, 100);
            
            // The legacy speed is the product of both multipliers, for example 1 × 1.1 = 1.1.
            myanimation[fireAnim.name].speed = fireAnimationStateSpeed * fireAnimSpeed;
            myanimation.Play(fireAnim.name);

            if (thirdPersonAnimationController != null)
            {
                thirdPersonAnimationController.SetFloat(Constants.FireAnimationSpeedId, fireAnimationStateSpeed * fireAnimSpeed - thirdPersonAnimationSpeedCompensator);
                thirdPersonAnimationController.SetTrigger("Fire");
            }

            // Each shot costs one round, and the inventory is synced right away.
            currentammo--;
            inventory.CurrentAmmo = currentammo;
            
            // The wait works out to 0.3 × clip length × speed product; a 1-second clip at 1.1
            // gives 0.33 s before the pump sound.
            yield return Timing.WaitForSeconds((myanimation[fireAnim.name].length * fireAnimationStateSpeed * fireAnimSpeed) - (myanimation[fireAnim.name].length * fireAnimationStateSpeed * fireAnimSpeed) * 0.7f);
            AudioManager.Instance.PlaySFX(pumpSound, myTransform, 100);

            Timing.RunCoroutine(ejectshell(shellejectdelay).CancelWithDestroy(this.gameObject));
        }

        IEnumerator<float> ejectshell(float waitTime)
        {
            yield return Timing.WaitForSeconds(waitTime);

            // Only the authoritative copy spawns shells, taking them from the "Bullet" pool.
            if (HasAuthorityToUse)
            {
                PathologicalGames.PoolManager.Pools["Bullet"].Spawn(shell, shellPos.transform.position, shellPos.transform.rotation);
            }
        }

        IEnumerator<float> deactivateShell(float waitTime)
        {
            yield return Timing.WaitForSeconds(waitTime);
        }

        IEnumerator<float> setreload(float waitTime)
        {
            // Climbing and weapon switching stay locked for the whole reload.
            playercontrol.canclimb = false;
            inventory.CanSwitch = false;
            int oldammo = currentammo;
            isreloading = true;
            canaim = false;
            // Ammo is moved at the halfway point of the reload, and the flags are cleared at the
            // end.
            yield return Timing.WaitForSeconds(waitTime * 0.5f);

            // Because the value and the minimum are equal, this equals the smaller of the space in
            // the clip and the reserve. For example, with a clip size of 20, 5 rounds left and a
            // reserve of 10, it adds 10, leaving 15 in the clip and 0 in reserve.
            int addition = Mathf.Clamp(clipSize - oldammo, clipSize - oldammo, ammo);
            currentammo += addition;
            inventory.CurrentAmmo = currentammo;
            ammo -= addition;
            inventory.UpdateCurrentWeaponAmmo(ammo);

            yield return Timing.WaitForSeconds(waitTime * 0.5f);

            isreloading = false;
            canaim = true;
            inventory.CanSwitch = true;

            playercontrol.canclimb = true;
        }

        IEnumerator<float> flashthemuzzle()
        {
            // Spins the flash to a random roll, shows it for 0.05 s, then hides it.
            muzzle.transform.localEulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(0f, 360f));
            muzzle.gameObject.SetActive(true);

            yield return Timing.WaitForSeconds(0.05f);
            muzzle.gameObject.SetActive(false);
        }

        private void flashthemuzzleMethod()
        {
            // Only the z angle is randomised, and the flash is shown but not hidden here.
            _tempMuzzleRotation.z = UnityEngine.Random.Range(0f, 360f);
            muzzle.transform.localEulerAngles = _tempMuzzleRotation;
            muzzle.gameObject.SetActive(true);
        }

        IEnumerator<float> setThrowGrenade()
        {
            // For 0.5 s, Update blocks firing and aiming while the grenade thrower is active.
            retract = true;
            grenadethrower.gameObject.SetActive(true);

            if (thirdPersonAnimationController != null)
            {
                thirdPersonAnimationController.SetTrigger("GT");
            }

            grenadethrower.throwstuff();

            yield return Timing.WaitForSeconds(0.5f);
            retract = false;
            canaim = true;
            grenadethrower.gameObject.SetActive(false);
        }

        void pickAmmo(int inventoryAmmo)
        {
            // Replaces the reserve with the inventory's count instead of adding to it.
            ammo = inventoryAmmo;
            inventory.UpdateCurrentWeaponAmmo(ammo);
        }

        public void ThrowGrenade()
        {
            // Update stamps lastGrenade before this call, and the inventory then handles its own
            // grenade count.
            inventory.ThrowGrenade();
            Timing.RunCoroutine(setThrowGrenade().CancelWithDestroy(gameObject));
        }

        #region IWeaponFunctions
        public bool HasAuthorityToUse
        {
            get;
            set;
        }

        public void SetPlayerAuthorityStatus(bool isLocal)
        {
            HasAuthorityToUse = isLocal;
        }

        public void InitializePlayerAuthority()
        {
            HasAuthorityToUse = true;
        }

        public void UpdateDamage(float damageReceived)
        {
            // The firer receives the new damage only at the next onstart or doNormal.
            damage = damageReceived;
        }

        public void UpdateClipSize(int clipSizeReceived)
        {
            // The new size is used by the full-clip check in Update and by the reload amount in
            // setreload.
            clipSize = clipSizeReceived;
        }

        public void SetReferences(System.Collections.Generic.List<Component> references)
        {
            // The list order is fixed: the legacy Animation first, then the default clip
            // transform; any other types make these casts throw.
            myanimation = (Animation)references[0];
            defaultGunClipTransform = (Transform)references[1];

            // The last component's object is moved under gunClipTransform with its local pose
            // reset to zero and identity.
            GameObject gun = references[references.Count - 1].gameObject;
            gun.transform.SetParent(gunClipTransform, false);
            gun.transform.localPosition = Constants.vector3Zero;
            gun.transform.localRotation = Constants.quaternionIdentity;
        }
        #endregion
    }
}
