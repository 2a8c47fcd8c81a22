/*
 * Drives a third-person machine gun: each frame it reads input flags set from outside, then
 * reloads, throws grenades, fires and updates the visible rounds in the magazine, and finally
 * clears those flags. Firing and reloading are gated both by local flags (isreloading, canfire,
 * canreload, retract) and by the state of layer 1 of the third-person Animator, so a new shot or
 * reload cannot start while the trooperFire or trooperReload state is playing. Reloads and grenade
 * throws run as MEC coroutines that lock the weapon and then unlock it after a timed delay.
 * SetReferences must supply the Animation and the other transforms before Start runs, because
 * Start and onstart use them without null checks.
 */
using System.Collections.Generic;
using MovementEffects;
using PathologicalGames;
using UnityEngine;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Weapon component that plays a legacy Animation on the gun model and drives animator triggers
    /// on the character. It passes its damage, range and spread to a raycastfire.
    /// </summary>
    public class machinegunThirdPerson : MonobehaviorBase, IWeaponFunctions
    {
        public float speed = 1;

        public string fireSound;
        public string readySound;
        public string reloadSound;
        public string reload2Sound;

        /// <summary>
        /// Eight visible rounds. Update hides them from bullet8 downward as currentammo falls below
        /// 8, and shows all eight again once it is 8 or more.
        /// </summary>
        public Transform bullet1;
        public Transform bullet2;
        public Transform bullet3;
        public Transform bullet4;
        public Transform bullet5;
        public Transform bullet6;
        public Transform bullet7;
        public Transform bullet8;
        /// <summary>
        /// The next visible round to hide on a shot. It is null while eight or more rounds are
        /// loaded.
        /// </summary>
        Transform nextbullet;
        public int projectilecount = 1;

        /// <summary>
        /// Current spread. Update sets it to spreadAim or spreadNormal and pushes it to weaponfirer
        /// every frame.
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
        public AnimationClip reload2Anim;
        public AnimationClip reloadAnim;

        public GameObject shell;
        public Transform shellPos;
        public float shellejectdelay;

        public int ammo = 200;
        public int currentammo = 20;
        public int clipSize = 20;

        public Transform muzzle;

        public Camera weaponcamera;

        public Transform recoilCamera;
        public float runXrotation = 20;
        public float runYrotation;
        private bool canaim = true;
        private bool canfire = true;
        private bool canreload = true;
        /// <summary>
        /// Input flags are one-frame latches: Update acts on them and then resets all four to false
        /// at its end. Callers must therefore set them again each frame to hold a button.
        /// </summary>
        public bool FireInput { get; set; }
        public bool ReloadInput { get; set; }

        public bool ThrowGrenadeInput { get; set; }
        public bool AimInput { get; set; }

        /// <summary>
        /// Set for 0.5 s by setThrowGrenade. While it is set, Update disables both fire and aim.
        /// </summary>
        bool retract;
        private bool isreloading;

        public throwgrenade grenadethrower;
        public raycastfire weaponfirer;
        public playercontroller playercontrol;
        public weaponselector inventory;

        private Animation myanimation;

        public ThirdPersonAnimationController thirdPersonAnimationController;
        /// <summary>
        /// Full-path hashes, compared against the fullPathHash of animator layer 1 in fire and
        /// reload.
        /// </summary>
        private int trooperFireHash = Animator.StringToHash("ChestLayer.trooperFire");
        private int trooperReloadHash = Animator.StringToHash("ChestLayer.trooperReload");

        public Transform gunClipTransform;
        public Transform defaultGunClipTransform;

        public float fireAnimationStateSpeed = 1;
        public float reloadAnimationStateSpeed = 1;

        /// <summary>
        /// Subtracted from the speed sent to the animator. For example, fireAnimationStateSpeed 1 ×
        /// fireAnimSpeed 1.1 − 0.1 gives an animator speed of 1.0.
        /// </summary>
        public float thirdPersonAnimationSpeedCompensator = 0.1f;

        /// <summary>
        /// Delays for the Invoke calls made after a reload trigger. One swaps in the hand-held
        /// clip; the other restores the default clip.
        /// </summary>
        public float gunClipPositionSetTimeAfterReload;
        public float gunClipPositionResetTimeAfterReload;

        public bool isGunFireReloadAnimationsPlayable = true;

        private AnimatorStateInfo _currentAnimtionStateInfo;

        public machinegunThirdPerson()
        {
            runposition = Vector3.zero;
        }

        private void Awake()
        {
            // WeaponCommonProperties must be on the same object. All four pose positions start at
            // the current local position, so aim, run and retract do not move the gun.
            var commonProperties = GetComponent<WeaponCommonProperties>();
            commonProperties.SetAmmoCount(currentammo, ammo);
            commonProperties.Damage = damage;
            commonProperties.RegisterWeaponFunctions(this);
            normalposition = myTransform.localPosition;
            aimposition = normalposition;
            retractPos = normalposition;
            runposition = normalposition;
        }

        private void OnDestroy()
        {
            // Removes the ammo-update handler so the event no longer calls into this destroyed
            // component.
            if (GetComponent<WeaponCommonProperties>() != null)
            {
                GetComponent<WeaponCommonProperties>().ammoCountUpdated -= UpdateAmmoCount;
            }
        }

        /// <summary>
        /// Overwrites both counts directly. Update then redraws the bullets from the new
        /// currentammo on the next frame.
        /// </summary>
        public void UpdateAmmoCount(int currentAmmo, int totalAmmo)
        {
            currentammo = currentAmmo;
            ammo = totalAmmo;
        }

        private void SetRuntimeAnimatorController()
        {
            if (thirdPersonAnimationController != null)
            {
                thirdPersonAnimationController.SetDefaultRuntimeAnimatorController();
            }
        }

        private void OnEnable()
        {
            SetRuntimeAnimatorController();
            // defaultGunClipTransform is required here, while gunClipTransform is optional.
            defaultGunClipTransform.gameObject.SetActive(true);
            if (gunClipTransform != null)
            {
                gunClipTransform.gameObject.SetActive(false);
            }

            // Plays the fire clip and samples its final frame, so the gun shows a settled pose as
            // soon as it is enabled.
            if (myanimation != null)
            {
                myanimation.Play(fireAnim.name);
                myanimation[fireAnim.name].normalizedTime = 1;
                myanimation.Sample();
            }
        }

        private void OnDisable()
        {
            defaultGunClipTransform.gameObject.SetActive(false);
            if (gunClipTransform != null)
            {
                gunClipTransform.gameObject.SetActive(false);
            }

            if (thirdPersonAnimationController != null)
            {
                // Restores both animator speed parameters to 1, so other weapons do not inherit
                // this gun's fire or reload speeds.
                thirdPersonAnimationController.SetFloat(Constants.ReloadAnimationSpeedId, 1);
                thirdPersonAnimationController.SetFloat(Constants.FireAnimationSpeedId, 1);
            }
        }

        private void Start()
        {
            if (gunClipTransform != null)
            {
                // The resting clip position is recorded here so ResetGunClipPosition can restore
                // it after each reload.
                gunclipStartingLocalPosition = gunClipTransform.localPosition;
            }

            startingLocalRotation = myTransform.localEulerAngles;
            // myanimation is set only by SetReferences, which must have run before this point.
            myanimation.Stop();
            onstart();
        }

        void Update()
        {
            // Copies without local authority skip all input handling. Remote copies are driven
            // only through direct calls to fire or reload.
            if (!HasAuthorityToUse)
            {
                return;
            }

            // A manual reload is skipped when the clip is already full or no reserve ammo remains.
            if (ReloadInput && currentammo != clipSize && ammo > 0)
            {
                reload();
            }

            weaponfirer.Inaccuracy = inaccuracy;
            //if player presses grenade and holds grenade
            if (ThrowGrenadeInput && inventory.grenade > 0 && Time.timeSinceLevelLoad > inventory.lastGrenade + 1)
            {
                // Stamping lastGrenade first limits throws to one per second of level time.
                inventory.lastGrenade = Time.timeSinceLevelLoad;
                ThrowGrenade();
            }

            // While retracted, aim is left disabled until setThrowGrenade sets canaim back to
            // true.
            if (retract)
            {
                canfire = false;
                canaim = false;
            }
            else
            {
                canfire = true;
                if (AimInput && canaim)
                {
                    inaccuracy = spreadAim;
                }
                else
                {
                    inaccuracy = spreadNormal;
                }
            }

            // Hides the rounds that were already spent. For example, with currentammo 3, bullets 5
            // through 8 are hidden and bullet4 becomes nextbullet, which fire hides on the next
            // shot. When currentammo is 0 or less, all eight are hidden.
            if (currentammo < 8)
            {
                if (currentammo == 6)
                {
                    bullet8.gameObject.SetActive(false);
                    nextbullet = bullet7;
                }
                else if (currentammo == 5)
                {
                    bullet7.gameObject.SetActive(false);
                    bullet8.gameObject.SetActive(false);
                    nextbullet = bullet6;

                }
                else if (currentammo == 4)
                {
                    nextbullet = bullet5;
                    bullet8.gameObject.SetActive(false);
                    bullet7.gameObject.SetActive(false);
                    bullet6.gameObject.SetActive(false);
                }
                else if (currentammo == 3)
                {
                    nextbullet = bullet4;
                    bullet8.gameObject.SetActive(false);
                    bullet7.gameObject.SetActive(false);
                    bullet6.gameObject.SetActive(false);
                    bullet5.gameObject.SetActive(false);
                }
                else if (currentammo == 2)
                {
                    nextbullet = bullet3;
                    bullet8.gameObject.SetActive(false);
                    bullet7.gameObject.SetActive(false);
                    bullet6.gameObject.SetActive(false);
                    bullet5.gameObject.SetActive(false);
                    bullet4.gameObject.SetActive(false);
                }
                else if (currentammo == 1)
                {
                    nextbullet = bullet2;
                    bullet8.gameObject.SetActive(false);
                    bullet7.gameObject.SetActive(false);
                    bullet6.gameObject.SetActive(false);
                    bullet5.gameObject.SetActive(false);
                    bullet4.gameObject.SetActive(false);
                    bullet3.gameObject.SetActive(false);
                }
                else if (currentammo == 0 || currentammo <= 0)
                {
                    nextbullet = bullet1;
                    bullet8.gameObject.SetActive(false);
                    bullet7.gameObject.SetActive(false);
                    bullet6.gameObject.SetActive(false);
                    bullet5.gameObject.SetActive(false);
                    bullet4.gameObject.SetActive(false);
                    bullet3.gameObject.SetActive(false);
                    bullet2.gameObject.SetActive(false);
                    bullet1.gameObject.SetActive(false);
                    // With an empty clip and no reserve, firing and reloading are both disabled
                    // and held fire plays the dry-fire sound. With reserve left, a reload starts
                    // automatically.
                    if (ammo <= 0)
                    {
                        canfire = false;
                        canreload = false;
                        if (FireInput)
                        {
                            AudioManager.Instance.PlaySFXIfNotPlaying("dryfire", myTransform);
                        }
                    }
                    else
                    {
                        canreload = true;
                        reload();
                    }
                }
            }
            else
            {
                // At eight or more rounds, every visible round is shown again.
                bullet8.gameObject.SetActive(true);
                bullet7.gameObject.SetActive(true);
                bullet6.gameObject.SetActive(true);
                bullet5.gameObject.SetActive(true);
                bullet4.gameObject.SetActive(true);
                bullet3.gameObject.SetActive(true);
                bullet2.gameObject.SetActive(true);
                bullet1.gameObject.SetActive(true);
                nextbullet = null;
            }


            // When firing is blocked, for example during a reload or a throw, the aim display is
            // hidden.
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

            // Clearing the flags here makes each input act for a single frame only.
            FireInput = false;
            ReloadInput = false;
            ThrowGrenadeInput = false;
            AimInput = false;
        }

        public void doRetract()
        {

        }

        void onstart()
        {
            // Pushes the current stats to the firer. Later changes from UpdateDamage reach
            // weaponfirer only on the next onstart, for example via doNormal.
            weaponfirer.Inaccuracy = inaccuracy;
            weaponfirer.damage = damage;
            weaponfirer.Range = range;
            weaponfirer.force = force;
            weaponfirer.projectilecount = projectilecount;
            inventory.InitCurrentWeaponAmmo(ammo);

            inventory.ShowAim(false);
            myanimation.Stop();
            // If the gun was disabled mid-reload, the reload is requested again instead of playing
            // the ready sound.
            if (isreloading)
            {
                reload();
            }
            else
            {
                AudioManager.Instance.PlaySFX(readySound, myTransform);
                canaim = true;
                canfire = true;
            }
        }

        #region guncontrol

        // 0.按住开火
        public void fire()
        {
            // && binds tighter than ||, so a shot is allowed when layer 1 is in neither the fire
            // nor the reload state, or whenever this copy lacks authority.
            _currentAnimtionStateInfo = thirdPersonAnimationController.animator.GetCurrentAnimatorStateInfo(1);
            if (_currentAnimtionStateInfo.fullPathHash != trooperFireHash && _currentAnimtionStateInfo.fullPathHash != trooperReloadHash || !HasAuthorityToUse)
            {
                // The round is hidden as soon as the shot is allowed. The else branch below shows
                // it again when the animator blocks the shot.
                if (nextbullet != null)
                {
                    nextbullet.gameObject.SetActive(false);
                }


                float shootVibRandom = Random.Range(-0.05f, 0.05f);

                // An empty clip on the local copy turns the fire request into a reload, and no
                // round is fired.
                if (currentammo <= 0 && HasAuthorityToUse)
                {
                    reload();
                    return;
                }

                flashthemuzzleMethod();
                weaponfirer.fire();
                AudioManager.Instance.PlaySFX(fireSound, myTransform);
                  
                // The legacy clip runs at the combined speed, while the animator gets that same
                // speed minus the compensator.
                myanimation[fireAnim.name].speed = fireAnimationStateSpeed * (fireAnimSpeed);
                myanimation.Play(fireAnim.name);

                if (thirdPersonAnimationController != null)
                {
                    thirdPersonAnimationController.SetFloat(Constants.FireAnimationSpeedId, (fireAnimationStateSpeed * (fireAnimSpeed)) - thirdPersonAnimationSpeedCompensator);
                    thirdPersonAnimationController.SetTrigger("Fire");
                }

                // The clip count drops only after the shot and its effects. The inventory is kept
                // in step so the HUD matches.
                currentammo--;
                inventory.CurrentAmmo = currentammo;
                ejectshellMethod();
            }
            else
            {
                if (nextbullet != null)
                {
                    nextbullet.gameObject.SetActive(true);
                }
            }
        }

        public void reload()
        {
            // Uses the same precedence as fire: the local copy needs a neutral layer 1, canreload
            // set and no reload already running, while copies without authority always pass.
            _currentAnimtionStateInfo = thirdPersonAnimationController.animator.GetCurrentAnimatorStateInfo(1);
            if (_currentAnimtionStateInfo.fullPathHash != trooperFireHash && _currentAnimtionStateInfo.fullPathHash != trooperReloadHash &&
                canreload && !isreloading || !HasAuthorityToUse)
            {
                inventory.ReloadWeapon();
                // The reloadAnim path is used when more than 6 rounds remain or the clip is empty,
                // and at least 6 are in reserve. Any other case uses reload2Anim.
                if ((currentammo > 6 || currentammo <= 0) && ammo >= 6)
                {
                    // The lock time stretches as reload speed drops. For example, a 2 s clip at
                    // speed 0.8 gives 2 × (1 + 0.2) = 2.4 s, while speed 1 leaves it at 2 s.
                    // CancelWithDestroy stops the coroutine if the object is destroyed.
                    Timing.RunCoroutine(setreload(myanimation[reloadAnim.name].length * ( 1 + (1 - reloadAnimationStateSpeed))).CancelWithDestroy(gameObject));
                    AudioManager.Instance.PlaySFX(reloadSound, myTransform);
                    myanimation.Play(reloadAnim.name);

                    if (thirdPersonAnimationController != null)
                    {
                        thirdPersonAnimationController.SetFloat(Constants.ReloadAnimationSpeedId, reloadAnimationStateSpeed - thirdPersonAnimationSpeedCompensator);
                        thirdPersonAnimationController.SetTrigger("Reload");

                        // These clip swaps are scheduled only when the character animator exists,
                        // because only the character shows the hand-held clip.
                        Invoke("SetGunClipPosition", gunClipPositionSetTimeAfterReload);
                        Invoke("ResetGunClipPosition", gunClipPositionResetTimeAfterReload);
                    }
                }
                else
                {
                    Timing.RunCoroutine(setreload(myanimation[reload2Anim.name].length * ( 1 + (1 - reloadAnimationStateSpeed))).CancelWithDestroy(gameObject));
                    AudioManager.Instance.PlaySFX(reload2Sound, myTransform);
                    myanimation[reload2Anim.name].speed = 1 * (reloadAnimationStateSpeed);
                    myanimation.Play(reload2Anim.name);

                    if (thirdPersonAnimationController != null)
                    {
                        thirdPersonAnimationController.SetFloat(Constants.ReloadAnimationSpeedId, reloadAnimationStateSpeed - thirdPersonAnimationSpeedCompensator);
                        thirdPersonAnimationController.SetTrigger("Reload");

                        Invoke("SetGunClipPosition", gunClipPositionSetTimeAfterReload);
                        Invoke("ResetGunClipPosition", gunClipPositionResetTimeAfterReload);
                    }
                }
            }
        }

        /// <summary>
        /// Hides the default clip and moves the hand-held clip to its reload pose.
        /// </summary>
        private void SetGunClipPosition()
        {
            defaultGunClipTransform.gameObject.SetActive(false);
            if (gunClipTransform != null)
            {
                gunClipTransform.gameObject.SetActive(true);
                gunClipTransform.localPosition = reloadLocalPositionOfGunClip;
            }
        }

        /// <summary>
        /// Puts the clip back at the local position recorded in Start.
        /// </summary>
        private void ResetGunClipPosition()
        {
            defaultGunClipTransform.gameObject.SetActive(true);
            if (gunClipTransform != null)
            {
                gunClipTransform.gameObject.SetActive(false);
                gunClipTransform.localPosition = gunclipStartingLocalPosition;
            }
        }

        /// <summary>
        /// Re-applies stats and readiness by running onstart again.
        /// </summary>
        public void doNormal()
        {
            onstart();
        }
        #endregion
        #region particlefx

        /// <summary>
        /// 2.弹壳弹出
        /// </summary>
        private IEnumerator<float> ejectshell(float waitTime)
        {
            // After the delay, it spawns a casing from the "Bullet" pool and pushes it with fixed
            // relative force and spin.
            yield return Timing.WaitForSeconds(waitTime);

            var shellIns = PoolManager.Pools["Bullet"].Spawn(shell, shellPos.transform.position, shellPos.transform.rotation).gameObject;
            shellIns.GetComponent<Rigidbody>().AddRelativeForce(30, 80, 0);
            shellIns.GetComponent<Rigidbody>().AddRelativeTorque(500, 20, 800);
        }

        void ejectshellMethod()
        {
            if (HasAuthorityToUse)
            {
                // Only the local copy spawns casings. The spawn happens at once, with no added
                // force.
                PoolManager.Pools["Bullet"].Spawn(shell, shellPos.transform.position, shellPos.transform.rotation);
            }
        }

        private IEnumerator<float> setreload(float waitTime)
        {
            // Locks climbing, weapon switching and aim for the whole reload. oldammo is captured
            // now, and firing is blocked while isreloading is set.
            playercontrol.canclimb = false;//动作锁定
            inventory.CanSwitch = false;
            int oldammo = currentammo;
            isreloading = true;
            canaim = false;
            yield return Timing.WaitForSeconds(waitTime * .35f);
            // Since min equals value, the clamp only caps at the reserve, giving min(clipSize −
            // oldammo, ammo). For example, clip 20, 5 loaded and 10 in reserve gives 10, so the
            // clip reaches 15 and the reserve 0.
            var addition = Mathf.Clamp(clipSize - oldammo, clipSize - oldammo, ammo);
            currentammo += addition;
            inventory.CurrentAmmo = currentammo;
            ammo -= addition;
            inventory.UpdateCurrentWeaponAmmo(ammo);
            // The remaining 65% of the wait lets the animation finish before everything is
            // unlocked.
            yield return Timing.WaitForSeconds(waitTime * .65f);
            isreloading = false;
            canaim = true;
            inventory.CanSwitch = true;
            playercontrol.canclimb = true;//动作解锁
        }

        private IEnumerator<float> flashthemuzzle()
        {
            // A random roll around z makes each flash look different.
            _tempMuzzleRotation.z = Random.Range(0f, 360f);
            muzzle.transform.localEulerAngles = _tempMuzzleRotation;
            muzzle.gameObject.SetActive(true);
            yield return Timing.WaitForSeconds(.05f);
            muzzle.gameObject.SetActive(false);
        }

        private void flashthemuzzleMethod()
        {
            // Turns the muzzle on with a random roll. No delay follows in this method.
            _tempMuzzleRotation.z = Random.Range(0f, 360f);
            muzzle.transform.localEulerAngles = _tempMuzzleRotation;
            muzzle.gameObject.SetActive(true);
            
        }


        #endregion
        #region grenade
        IEnumerator<float> setThrowGrenade()
        {
            // Retract blocks fire and aim in Update for the 0.5 s the throw takes.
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
        #endregion
        #region getammo
        void pickAmmo(int inventoryAmmo)
        {
            // Replaces the reserve with the inventory's count rather than adding to it.
            ammo = inventoryAmmo;
            inventory.UpdateCurrentWeaponAmmo(ammo);
        }
        #endregion

        public void ThrowGrenade()
        {
            // The inventory's grenade count is updated before the throw animation coroutine
            // starts.
            inventory.ThrowGrenade();
            Timing.RunCoroutine(setThrowGrenade().CancelWithDestroy(gameObject));
        }


        public bool HasAuthorityToUse { get; set; }
        /// <summary>
        /// Only the local player's copy should receive true here. Otherwise Update ignores all
        /// input.
        /// </summary>
        public void SetPlayerAuthorityStatus(bool isLocal)
        {
            HasAuthorityToUse = isLocal;
        }

        public void InitializePlayerAuthority()
        {
            HasAuthorityToUse = true;
        }

        /// <summary>
        /// Updates the local field only. weaponfirer keeps its old damage until onstart runs again.
        /// </summary>
        public void UpdateDamage(float damageReceived)
        {
            damage = damageReceived;
        }

        /// <summary>
        /// This takes effect at once for the full-clip check in Update and for the fill amount in
        /// setreload.
        /// </summary>
        public void UpdateClipSize(int clipSizeReceived)
        {
            clipSize = clipSizeReceived;
        }

        public void SetReferences(List<Component> references)
        {
            // Expects a fixed layout: index 0 is the Animation, 1 the default clip, 2–9 bullets
            // 1–8, and the last element the magazine.
            myanimation = (Animation)references[0];
            defaultGunClipTransform = (Transform)references[1];
            // The magazine is re-parented under gunClipTransform while keeping its local values,
            // then snapped to zero position and identity rotation.
            var mag = references[references.Count - 1].gameObject;
            mag.transform.SetParent(gunClipTransform, false);
            mag.transform.localPosition = Constants.vector3Zero;
            mag.transform.localRotation = Constants.quaternionIdentity;
            bullet1 = (Transform)references[2];
            bullet2 = (Transform)references[3];
            bullet3 = (Transform)references[4];
            bullet4 = (Transform)references[5];
            bullet5 = (Transform)references[6];
            bullet6 = (Transform)references[7];
            bullet7 = (Transform)references[8];
            bullet8 = (Transform)references[9];
        }
    }
}
