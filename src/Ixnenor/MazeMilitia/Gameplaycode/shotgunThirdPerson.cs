/*
 * Runs a pump-action weapon for one player. Outside code sets four input flags; Update reads them
 * each frame to choose reload, grenade throw, aim spread or a shot, then clears them. Shots and
 * reloads run as Timing coroutines that play legacy Animation clips on the first-person model and
 * send matching triggers to a third-person Animator. The flags isreloading, retract, canfire,
 * canaim and canreload are shared between Update and those coroutines. Ammo lives in currentammo
 * (clip) and ammo (reserve) and is copied into the inventory. SetReferences must supply the
 * Animation before Start, which stops it unguarded.
 */
using System.Collections.Generic;
using MovementEffects;
using PathologicalGames;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode {
    public class shotgunThirdPerson : MonobehaviorBase, IWeaponFunctions {

        #region MazeMilitia

        public float speed = 1;
        private bool canaim = true;
        private bool canfire = true;
        private bool canreload = true;
        public string fireSound;
        public string pumpSound;
        public string readySound;
        public string reloadonceSound;
        public string reloadlastSound;

        /// <summary>
        /// Pellets per shot, copied into the raycast firer by onstart.
        /// </summary>
        public int projectilecount = 1;
        /// <summary>
        /// Spread applied this frame. Update sets it to spreadAim or spreadNormal and pushes it to
        /// weaponfirer every frame.
        /// </summary>
        private float inaccuracy = 2.0e-2f;
        public float spreadNormal = 8.0e-2f;
        public float spreadAim = 2.0e-2f;
        public float force = 500f;
        public float damage = 50f;
        public float range;
        public float smoothdamping = 2f;
        public float recoil = 5f;
        public AnimationClip fireAnim;
        public AnimationClip toreloadAnim;
        public AnimationClip reloadonceAnim;
        public AnimationClip reloadlastAnim;
        public AnimationClip readyAnim;
        public AnimationClip pumpAnim;
        public AnimationClip hideAnim;
        public GameObject shell;
        public Transform shellPos;
        public float shellejectdelay;
        /// <summary>
        /// Reserve ammo outside the clip. currentammo counts shells in the clip, capped by clipSize
        /// during reload.
        /// </summary>
        public int ammo = 200;
        public int currentammo = 20;
        public int clipSize = 20;
        public Transform muzzle;
        public Camera weaponcamera;
        public Transform recoilCamera;
        public float runXrotation = 20f;
        public float runYrotation;
        /// <summary>
        /// Used with pumpingTime to estimate reloadTime in reload().
        /// </summary>
        public float perBulletReloadTime = 0.875f;
        public float pumpingTime = 1.2f;
        /// <summary>
        /// Set only while a grenade throw runs; Update then blocks firing and aiming.
        /// </summary>
        private bool retract;
        /// <summary>
        /// True for the whole setreload coroutine. It blocks firing in Update and stops reload()
        /// from starting a second coroutine.
        /// </summary>
        private bool isreloading;
        public throwgrenade grenadethrower;
        public raycastfire weaponfirer;
        public playercontroller playercontrol;
        public weaponselector inventory;
        private Animation myanimation;

        public ThirdPersonAnimationController thirdPersonAnimationController;
        public RuntimeAnimatorController defaultRuntimeAnimatorController;
        public RuntimeAnimatorController shotgunRuntimeAnimatorController;
        /// <summary>
        /// Full-path hash of a state on Animator layer 1. Locally, fire and reload only proceed
        /// while that layer is in this state.
        /// </summary>
        private readonly int trooperAimHash = Animator.StringToHash("ChestLayer.trooperAim");
        /// <summary>
        /// Base speeds for fire and reload clips. The third-person copies subtract
        /// thirdPersonAnimationSpeedCompensator.
        /// </summary>
        public float fireAnimationStateSpeed;
        public float reloadAnimationStateSpeed;
        public float reloadSpeed = 3f;
        public float thirdPersonAnimationSpeedCompensator;

        private AnimatorStateInfo _currentAnimatorStateInfo;
        /// <summary>
        /// Marks a throw in progress so OnDisable keeps the shotgun controller on the third-person
        /// Animator.
        /// </summary>
        private bool _isGrenadeThrowing;


        /// <summary>
        /// One-frame latches. Update clears all four at its end, so a held input must be set again
        /// every frame.
        /// </summary>
        public bool FireInput { get; set; }
        public bool ReloadInput { get; set; }
        public bool ThrowGrenadeInput { get; set; }
        public bool AimInput { get; set; }

        /// <summary>
        /// Publishes the starting ammo and damage to WeaponCommonProperties and registers this as
        /// its weapon functions. All four pose positions start at the current local position.
        /// </summary>
        private void Awake() {
            var c = GetComponent<WeaponCommonProperties>();
            c.SetAmmoCount(currentammo, ammo);
            c.Damage = damage;
            c.RegisterWeaponFunctions(this);
            normalposition = myTransform.localPosition;
            aimposition = normalposition;
            retractPos = normalposition;
            runposition = normalposition;
        }

        /// <summary>
        /// Detaches UpdateAmmoCount from ammoCountUpdated so the component no longer calls into
        /// this destroyed weapon.
        /// </summary>
        private void OnDestroy() {
            if (GetComponent<WeaponCommonProperties>() != null) {
                GetComponent<WeaponCommonProperties>().ammoCountUpdated -= UpdateAmmoCount;
            }
        }

        public void UpdateAmmoCount(int currentAmmo, int totalAmmo) {
            currentammo = currentAmmo;
            ammo = totalAmmo;
        }

        /// <summary>
        /// Saves the Animator's override controller so OnDisable can put it back after the shotgun
        /// controller is swapped in.
        /// </summary>
        private void GetDefaultRunTimeAnimatorController() {
            defaultRuntimeAnimatorController = thirdPersonAnimationController.overrideController;
        }

        private void OnEnable() {
            // myanimation is null until SetReferences runs. When set, the fire clip is sampled at
            // its end so the model rests in that final pose.
            if (myanimation != null) {
                myanimation.Play(fireAnim.name);
                myanimation[fireAnim.name].normalizedTime = 1f;
                myanimation.Sample();
            }
            
            #region Third Person Animation
            if (_isGrenadeThrowing) {
                _isGrenadeThrowing = false;
            }

            // The controller swap waits 0.05 s and is cancelled if the object is destroyed first.
            this.InvokeActionCancelOnDestroy(ChangeAnimation, 0.05f);
            #endregion
        }
        
        #region Third Person Animation
        
        private void ChangeAnimation() {
            
            if (thirdPersonAnimationController != null) {
                var isEqual = thirdPersonAnimationController.animator.runtimeAnimatorController ==
                              shotgunRuntimeAnimatorController;
                
                // Swaps only when the shotgun controller is not already active, so the saved
                // default is not replaced on repeated enables.
                if (!isEqual) {
                    GetDefaultRunTimeAnimatorController();
                    thirdPersonAnimationController.SetRuntimeAnimatorController(shotgunRuntimeAnimatorController);
                }
            }
        }
        #endregion

        private void OnDisable() {
            #region Third Person Animation
            // During a grenade throw the default controller is not restored, so the throw
            // animation is not cut off.
            if (thirdPersonAnimationController != null && !_isGrenadeThrowing) {
                thirdPersonAnimationController.SetRuntimeAnimatorController(defaultRuntimeAnimatorController);
            }
            #endregion
        }

        private void Start() {
            startingLocalRotation = myTransform.localEulerAngles;
            myanimation.Stop();
            inaccuracy = spreadNormal;
            onstart();
        }

        private void Update() {
            if (!HasAuthorityToUse) {
                return;
            }

            // Manual reload is accepted only when the clip is short and the reserve holds at least
            // one shell.
            if (ReloadInput && currentammo != clipSize && ammo > 0) {
                reload();
            }

            weaponfirer.Inaccuracy = inaccuracy;

            // Needs a grenade and at least 1 s since the last throw. The timestamp is written
            // before throwing, so the next frame already sees the cooldown.
            if (ThrowGrenadeInput && inventory.grenade > 0 && Time.timeSinceLevelLoad > inventory.lastGrenade + 1f) {
                inventory.lastGrenade = Time.timeSinceLevelLoad;
                ThrowGrenade();
            }

            if (retract) {
                canfire = false;
                canaim = false;
            } else {
                canfire = true;
                // canaim is false during a reload, so a reload forces normal spread even while aim
                // input is held.
                if (AimInput && canaim) {
                    inaccuracy = spreadAim;
                } else {
                    inaccuracy = spreadNormal;
                }
            }

            // On an empty clip with an empty reserve, firing and reloading are disabled and only a
            // dry-fire sound plays. Otherwise reload() is called every frame, and it ignores
            // repeats while isreloading is set.
            if (currentammo == 0 || currentammo <= 0) {
                
                if (ammo <= 0) {
                    canfire = false;
                    canreload = false;

                    if (FireInput) {
                        AudioManager.Instance.PlaySFX("dryfire", myTransform);
                    }
                } else {
                    canreload = true ;
                    reload();
                }

                
            }

            // A shot starts only when not reloading and not in a grenade throw. In any other case
            // the aim display is hidden.
            if (!isreloading && canfire) {
                if (FireInput) {
                    fire();
                }
            } else {
                inventory.ShowAim(false);
            }

            FireInput = false;
            ReloadInput = false;
            ThrowGrenadeInput = false;
            AimInput = false;
        }

        public void doRetract() { }

        /// <summary>
        /// Copies this weapon's stats into the shared raycast firer and the inventory. It runs from
        /// Start and from doNormal, so changes made by UpdateDamage reach the firer only on the
        /// next call.
        /// </summary>
        private void onstart() {
            weaponfirer.Inaccuracy = inaccuracy;
            weaponfirer.damage = damage;
            weaponfirer.Range = range;
            weaponfirer.force = force;
            weaponfirer.projectilecount = projectilecount;
            inventory.InitCurrentWeaponAmmo(ammo);
            inventory.ShowAim(false);
            myanimation.Stop();
            if (isreloading) {
                reload();
            } else {
                AudioManager.Instance.PlaySFX(readySound, myTransform);
                canaim = true;
                canfire = true;
            }
        }

        public void fire() {
            // Only the owning player turns an empty clip into a reload here. Remote copies go
            // straight on.
            if (currentammo <= 0 && HasAuthorityToUse) {
                reload();
                return;
            }
            
            //Force First Person Effects To not play
            _currentAnimatorStateInfo = thirdPersonAnimationController.animator.GetCurrentAnimatorStateInfo(1);
            var compareHash = _currentAnimatorStateInfo.fullPathHash == trooperAimHash;

            // The owner fires only while layer 1 is in the aim state. Remote copies skip the check
            // so they mirror shots as they arrive.
            if (compareHash || !HasAuthorityToUse) {
                
                var randomDelayBetweenShots = Random.Range(-5.0e-2f, -1.0e-2f);
                
                Timing.RunCoroutine((setfire()).CancelWithDestroy(gameObject));
            }
        }

        public void reload() {
            //Force First Person Effects To not play
            _currentAnimatorStateInfo = thirdPersonAnimationController.animator.GetCurrentAnimatorStateInfo(1);
            var compareHash = _currentAnimatorStateInfo.fullPathHash == trooperAimHash;

            if (compareHash || !HasAuthorityToUse) {
                // Example: clipSize 20, currentammo 15, ammo 200 gives 5 × 0.875 + 1.2 = 5.575 s.
                // When the reserve is below clipSize, the whole reserve count is used: ammo 3
                // gives 3 × 0.875 + 1.2 = 3.825 s.
                if (canreload && !isreloading) {
                
                    GetComponent<WeaponCommonProperties>().reloadTime =
                        (ammo >= clipSize ? clipSize - currentammo : ammo) * perBulletReloadTime + pumpingTime;
                    inventory.ReloadWeapon();
                    Timing.RunCoroutine((setreload()).CancelWithDestroy(gameObject));        
                }
            }
            
        }

        public void doNormal() {
            onstart();
        }

        /// <summary>
        /// Spawns a spent shell from the "Bullet" pool after the delay. Only the owner spawns it.
        /// </summary>
        private IEnumerator<float> ejectshell(float waitTime) {
            yield return Timing.WaitForSeconds(waitTime);
            if (HasAuthorityToUse) {
                PoolManager.Pools["Bullet"].Spawn(shell, shellPos.transform.position, shellPos.transform.rotation);
            }
        }

        /// <summary>
        /// Loads one shell per pass until the clip is full or the reserve is empty, then pumps.
        /// Weapon switching and climbing stay locked until the final lines.
        /// </summary>
        private IEnumerator<float> setreload() {
            isreloading = true;
            canaim = false;
            inventory.CanSwitch = false;
            playercontrol.canclimb = false;
            myanimation[toreloadAnim.name].speed = reloadAnimationStateSpeed * reloadSpeed;
            myanimation.Play(toreloadAnim.name);
            
            #region Third Person Animation
            if (thirdPersonAnimationController != null) {
                thirdPersonAnimationController.SetFloat(
                    Constants.ReloadAnimationSpeedId,
                    reloadAnimationStateSpeed * reloadSpeed - thirdPersonAnimationSpeedCompensator
                );
                thirdPersonAnimationController.SetTrigger("Reload");
            }
            #endregion
            
            // Example: clip length 1 s, reloadAnimationStateSpeed 0.5, reloadSpeed 3 gives 1 × 1.5
            // / 3 = 0.5 s. With speed 1 it is 1/3 s.
            yield return Timing.WaitForSeconds(myanimation[toreloadAnim.name].length *
                                               (1 + (1 - reloadAnimationStateSpeed)) / reloadSpeed);

            // The loop rechecks both counts each pass, so it stops early once the reserve runs
            // out.
            while (currentammo != clipSize && ammo >= 1) { //reload mecanim
                myanimation[reloadonceAnim.name].speed = reloadAnimationStateSpeed * reloadSpeed;
                myanimation.Play(reloadonceAnim.name); //reload code
                
                #region Third Person Animation
                if (thirdPersonAnimationController != null) {
                    thirdPersonAnimationController.SetTrigger("ReloadOnce");
                }
                #endregion
                
                // Here the speed term is divided before adding 1. Example: length 1, speed 0.5,
                // reloadSpeed 3 gives (1 + 0.5/3) × 0.4 ≈ 0.467 s per shell.
                yield return Timing.WaitForSeconds(myanimation[reloadonceAnim.name].length *
                    (1 + (1 - reloadAnimationStateSpeed) / reloadSpeed) * 0.4f);
                AudioManager.Instance.PlaySFX(reloadonceSound, myTransform);
                // Moves one shell from reserve to clip and pushes both counts to the inventory, so
                // the display rises shell by shell.
                ammo -= 1;
                currentammo += 1;
                inventory.CurrentAmmo = currentammo;
                inventory.UpdateCurrentWeaponAmmo(ammo);
            }

            AudioManager.Instance.PlaySFX(reloadlastSound, myTransform); //pump mecanim
            myanimation[pumpAnim.name].speed = fireAnimationStateSpeed;
            myanimation.Play(pumpAnim.name);
            
            #region Third Person Animation
            if (thirdPersonAnimationController != null) {
                thirdPersonAnimationController.SetTrigger("ReloadEnd");
            }
            #endregion

            // The wait stretches as fireAnimationStateSpeed drops below 1. Example: length 1,
            // speed 0.8 gives 1.2 s.
            yield return Timing.WaitForSeconds(myanimation[pumpAnim.name].length * (1 + (1 - fireAnimationStateSpeed)));
            Timing.RunCoroutine(ejectshell(shellejectdelay).CancelWithDestroy(this.gameObject));
            
            playercontrol.canclimb = true;
            isreloading = false;
            canaim = true;
            inventory.CanSwitch = true;
        }

        /// <summary>
        /// With more than one shell, the shot is followed by a pump, a shell ejection and the pump
        /// sound. The last shell skips the pump and ejection and only waits out the fire clip.
        /// </summary>
        private IEnumerator<float> setfire() {
            if (currentammo > 1) {
                flashthemuzzleMethod();
                weaponfirer.fire();
                AudioManager.Instance.PlaySFX(fireSound, myTransform);
                myanimation[fireAnim.name].speed = fireAnimationStateSpeed * 0.6f;
                myanimation.Play(fireAnim.name);
                
                #region Third Person Animation
                if (thirdPersonAnimationController != null) {
                    thirdPersonAnimationController.SetFloat(Constants.FireAnimationSpeedId, fireAnimationStateSpeed - thirdPersonAnimationSpeedCompensator);
                    thirdPersonAnimationController.SetTrigger("Fire");
                }
                #endregion
                
                currentammo -= 1;
                inventory.CurrentAmmo = currentammo;
                myanimation.Play(pumpAnim.name);
                
                // The shell appears halfway through the pump, scaled by speed. Example: pump
                // length 1, speed 0.8 gives 0.5 × 1.2 = 0.6 s.
                Timing.RunCoroutine((ejectshell(myanimation[pumpAnim.name].length * 0.5f * (1 + (1 - fireAnimationStateSpeed))).CancelWithDestroy(this.gameObject)));
                
                yield return Timing.WaitForSeconds(myanimation[pumpAnim.name].length);
                AudioManager.Instance.PlaySFX(pumpSound, myTransform);

            } else if (currentammo <= 1) {
                // Only reached with one shell or fewer. The owner reloads on an empty clip, while
                // a remote copy still plays the shot.
                if (currentammo <= 0 && HasAuthorityToUse) {
                    reload();
                    yield break;
                }
                
                flashthemuzzleMethod();
                weaponfirer.fire();
                AudioManager.Instance.PlaySFX(fireSound, myTransform);
                myanimation[fireAnim.name].speed = fireAnimationStateSpeed * 0.6f;
                myanimation.Play(fireAnim.name);
                
                #region Third Person Animation
                if (thirdPersonAnimationController != null) {
                    thirdPersonAnimationController.SetFloat(Constants.FireAnimationSpeedId, fireAnimationStateSpeed - thirdPersonAnimationSpeedCompensator);
                    thirdPersonAnimationController.SetTrigger("Fire");
                }
                #endregion
                
                currentammo -= 1;
                inventory.CurrentAmmo = currentammo;
                yield return Timing.WaitForSeconds(myanimation[fireAnim.name].length *
                                                   (1 + (1 - fireAnimationStateSpeed)));
            }
        }

        private IEnumerator<float> flashthemuzzle() {
            muzzle.transform.localEulerAngles = new Vector3(0f, 0f, Random.Range(0f, 360f));
            muzzle.gameObject.SetActive(true);
            yield return Timing.WaitForSeconds(0.05f);
            muzzle.gameObject.SetActive(false);
        }
        
        
        
        /// <summary>
        /// Reused for every flash so no new vector is built per shot. Only z changes.
        /// </summary>
        private Vector3 _tempMuzzleRotation = Constants.vector3Zero;

        //flash
        private void flashthemuzzleMethod() {
            _tempMuzzleRotation.z = Random.Range(0f, 360f);
            muzzle.transform.localEulerAngles = _tempMuzzleRotation;
            muzzle.gameObject.SetActive(true);
        }

        /// <summary>
        /// retract holds for 0.5 s. During that time Update blocks firing and aiming while the
        /// grenade thrower object is active.
        /// </summary>
        private IEnumerator<float> setThrowGrenade() {
            retract = true;
            grenadethrower.gameObject.SetActive(true);

            #region Third Person Animation
            _isGrenadeThrowing = true;
            if (thirdPersonAnimationController != null) {
                thirdPersonAnimationController.SetTrigger("GT");
            }
            #endregion
            
            grenadethrower.throwstuff();
            yield return Timing.WaitForSeconds(0.5f);
            retract = false;
            canaim = true;
            
            
            _isGrenadeThrowing = false;
            grenadethrower.gameObject.SetActive(false);
        }

        private void pickAmmo(int inventoryAmmo) {
            ammo = inventoryAmmo;
            inventory.UpdateCurrentWeaponAmmo(ammo);
        }

        /// <summary>
        /// The inventory is told about the throw first, and then the throw coroutine starts.
        /// </summary>
        public void ThrowGrenade() {
            inventory.ThrowGrenade();
            Timing.RunCoroutine((setThrowGrenade()).CancelWithDestroy(this.gameObject));
        }

        #endregion

        #region IWeapon Funcitons

        /// <summary>
        /// False stops Update entirely. It also lets fire and reload skip the Animator check and
        /// stops shell spawning.
        /// </summary>
        public bool HasAuthorityToUse { get; set; }

        public void SetPlayerAuthorityStatus(bool isLocal) {
            HasAuthorityToUse = isLocal;
        }

        public void InitializePlayerAuthority() {
            HasAuthorityToUse = true;
        }

        public void UpdateDamage(float damageReceived) {
            damage = damageReceived;
        }

        /// <summary>
        /// Takes effect at once: Update's reload checks and the reload loop both read clipSize.
        /// </summary>
        public void UpdateClipSize(int clipSizeReceived) {
            clipSize = clipSizeReceived;
        }


        /// <summary>
        /// The first entry must be the weapon's Animation. Any other component type makes the cast
        /// throw.
        /// </summary>
        public void SetReferences(List<Component> references) {
            myanimation = (Animation) references[0];

        }

        #endregion
    }
}
