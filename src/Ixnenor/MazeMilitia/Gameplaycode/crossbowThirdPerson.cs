/*
 * Runs a crossbow held by a third-person character. It shares the first-person crossbow's ammo,
 * reload coroutine and grenade logic, but it has no camera zoom or pose movement, and it drives
 * both a legacy Animation clip and the character's Animator. Fire and reload are refused while the
 * Animator's layer-1 state is the trooper fire or reload state. On a copy without authority Update
 * returns at once, and reload skips all its guards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MovementEffects;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class crossbowThirdPerson : MonobehaviorBase, IWeaponFunctionsExtended
    {

        #region cashedvariables

        public float speed = 1.0f;

        public string fireSound;

        public string readySound;

        public string reloadSound;

        public int ammoToReload = 1;

        public float smoothdamping = 2.0f;

        public float recoil = 5.0f;

        public Transform arrow;

        public Transform projectile;

        public Transform projectilePos;

        public AnimationClip fireAnim;

        public float fireAnimSpeed = 1.1f;

        public AnimationClip reloadAnim;


        public int ammo = 200;

        public int currentammo = 20;

        public int clipSize = 20;

        public Camera weaponcamera;

        public Transform recoilCamera;

        public float runXrotation = 20;

        public float runYrotation;

        #endregion

        #region syncbools

        bool canaim = true;

        bool canfire = true;

        bool canreload = true;

        bool retract;

        bool isreloading;

        public bool FireInput { get; set; }

        public bool ReloadInput { get; set; }

        public bool ThrowGrenadeInput { get; set; }

        public bool AimInput { get; set; }

        #endregion

        #region scripts

        public throwgrenade grenadethrower;

        public playercontroller playercontrol;


        public weaponselector inventory;

        #endregion

        Animation myanimation;

        public ThirdPersonAnimationController thirdPersonAnimationController;

        public raycastfire _weaponFirer;

        public float damage;

        public float range;

        private WeaponCommonProperties weaponProperties;

        void Awake ()
        {
            weaponProperties = GetComponent<WeaponCommonProperties> ();
            weaponProperties.SetAmmoCount (currentammo, ammo);
            weaponProperties.Damage = damage;
            weaponProperties.RegisterWeaponFunctions (this, false);

            // Every pose target collapses to the current local position, so this weapon keeps its
            // placement.
            normalposition = myTransform.localPosition;
            aimposition = normalposition;
            retractPos = normalposition;
            runposition = normalposition;
        }

        void OnDestroy ()
        {
            if (GetComponent<WeaponCommonProperties> () != null)
            {
                GetComponent<WeaponCommonProperties> ().ammoCountUpdated -= UpdateAmmoCount;
            }
        }

        public void UpdateAmmoCount (int currentAmmo, int totalAmmo)
        {
            currentammo = currentAmmo;
            ammo = totalAmmo;
        }

        void SetRuntimeAnimatorController ()
        {
            if (thirdPersonAnimationController != null) {
                thirdPersonAnimationController.SetDefaultRuntimeAnimatorController ();
            }
        }

        void OnEnable ()
        {
            _weaponFirer.showDamage = false;
            // Resets the character Animator to its default controller each time the weapon is
            // enabled.
            SetRuntimeAnimatorController ();
            if (myanimation != null) {
                myanimation.Play (fireAnim.name);
                myanimation [fireAnim.name].normalizedTime = 1.0f;
                myanimation.Sample ();
            }

        }

        void OnDisable ()
        {
            _weaponFirer.showDamage = true;
            if (thirdPersonAnimationController != null) {
                // Fire and reload change these Animator speed parameters; both go back to 1 when
                // the weapon is disabled.
                thirdPersonAnimationController.SetFloat (Constants.ReloadAnimationSpeedId, 1.0f);
                thirdPersonAnimationController.SetFloat (Constants.FireAnimationSpeedId, 1.0f);
            }
        }

        void Start ()
        {
            startingLocalRotation = myTransform.localEulerAngles;

            myanimation.Stop ();

            onstart ();
        }

        void Update ()
        {
            if (!HasAuthorityToUse)
                return;

            if (ThrowGrenadeInput)
            {
                // Unlike the first-person version, a running reload does not block grenades; stock
                // and the one-second gap still apply.
                if (inventory.grenade > 0 && (Time.timeSinceLevelLoad > inventory.lastGrenade + 1))
                {
                    inventory.lastGrenade = Time.timeSinceLevelLoad;
                    ThrowGrenade ();
                }
            }

            // Here retract only locks firing and aiming; the weapon is not moved.
            if (retract)
            {
                canfire = false;
                canaim = false;

            } else
            {
                canfire = true;
            }

            // Same empty-clip handling as the first-person crossbow; the dry-fire sound plays on
            // every frame that has fire input.
            if (currentammo == 0 || currentammo <= 0)
            {
                if (ammo <= 0)
                {
                    canfire = false;
                    canreload = false;
                    if (FireInput)
                    {
                        AudioManager.Instance.PlaySFX ("dryfire", myTransform, 100f);
                    }
                } else
                {
                    canreload = true;
                    reload ();
                }
            }

            // This check sits outside the canfire gate, so a manual reload is also taken during a
            // grenade retract.
            if (ReloadInput && currentammo < clipSize && ammo > 0)
            {
                reload ();
            }

            if ((!isreloading) && canfire)
            {
                if (FireInput)
                {
                    fire ();
                }

            } else
            {
                // The crosshair is only ever hidden here, never shown.
                inventory.ShowAim (false);
            }



            FireInput = false;
            ReloadInput = false;
            ThrowGrenadeInput = false;
            AimInput = false;


        }

        /// <summary>
        /// Only switches the aim helper off; no hide clip is played.
        /// </summary>
        public void doRetract ()
        {
			if (aimHelper) {
				aimHelper.MaroVaroAvyo(false);
			}

            
        }


        

        /// <summary>
        /// Ready sequence with no ready clip: pushes the reserve, hides the crosshair and sets
        /// range, then resumes a pending reload or shows the arrow, plays the ready sound and
        /// unlocks aiming and firing.
        /// </summary>
        void onstart ()
        {
            inventory.InitCurrentWeaponAmmo (ammo);
            inventory.ShowAim (false);
            _weaponFirer.Range = range;
            myanimation.Stop ();

            if (isreloading)
            {
                reload ();
            } else
            {
                arrow.gameObject.SetActive (true);

                 
                AudioManager.Instance.PlaySFX (readySound, myTransform, 100f);

                canaim = true;
                canfire = true;


            }



        }
        /// <summary>
        /// Full-path hashes of the ChestLayer states that fire and reload compare against Animator
        /// layer index 1 to avoid overlapping.
        /// </summary>
        private int trooperFireHash = Animator.StringToHash ("ChestLayer.trooperFire");
        private int trooperReloadHash = Animator.StringToHash ("ChestLayer.trooperReload");

        public float fireAnimationStateSpeed = 1.0f;
        public float reloadAnimationStateSpeed = 1.0f;
        /// <summary>
        /// Subtracted only from the Animator speed parameters, never from the legacy clip speed.
        /// </summary>
        public float thirdPersonAnimationSpeedCompensator = 0.1f;
        private AnimatorStateInfo _currentAnimtionStateInfo;

        public AimHelper aimHelper;

        public float reloadSpeed = 2.5f;
        

        #region weapons

        public void fire ()
        {
            // A shot is refused while layer 1 is in the trooper fire or reload state, or when this
            // copy lacks authority.
            _currentAnimtionStateInfo = thirdPersonAnimationController.animator.GetCurrentAnimatorStateInfo (1);
            if (_currentAnimtionStateInfo.fullPathHash != trooperFireHash && _currentAnimtionStateInfo.fullPathHash != trooperReloadHash && HasAuthorityToUse)
            {
                _weaponFirer.fire ();

                arrow.gameObject.SetActive (false);

                var tranform = PathologicalGames.PoolManager.Pools ["Bullet"].Spawn (projectile, projectilePos.transform.position, projectilePos.transform.rotation) as Transform;
                var _arrowScript = tranform.GetComponent<arrow> ();
                _arrowScript.owner = myTransform.root.gameObject;
                _arrowScript.sourceWeaponId = weaponProperties.weaponId;
                _arrowScript.damage = weaponProperties.Damage;

                AudioManager.Instance.PlaySFX (fireSound, myTransform, 100f);


                // The legacy clip runs at fireAnimationStateSpeed times fireAnimSpeed, and the
                // Animator gets the same product minus the compensator, e.g. 1.0 × 1.1 − 0.1 =
                // 1.0.
                myanimation [fireAnim.name].speed = fireAnimationStateSpeed * fireAnimSpeed;

                myanimation.Play (fireAnim.name);

                if (thirdPersonAnimationController != null) {
                    thirdPersonAnimationController.SetFloat (Constants.FireAnimationSpeedId, fireAnimationStateSpeed * fireAnimSpeed - thirdPersonAnimationSpeedCompensator);
                    thirdPersonAnimationController.SetTrigger ("Fire");
                }
                currentammo--;
                inventory.CurrentAmmo = currentammo;
                // Only the copy with authority reloads automatically when the clip is empty.
                if (currentammo <= 0 && HasAuthorityToUse)
                {
                    reload ();
                }
            }
        }


        public void reload ()
        {
            _currentAnimtionStateInfo = thirdPersonAnimationController.animator.GetCurrentAnimatorStateInfo (1);
            // Because of the OR, the state, canreload and isreloading checks apply only with
            // authority; a copy without authority starts a reload on every call.
            if ((_currentAnimtionStateInfo.fullPathHash != trooperFireHash && _currentAnimtionStateInfo.fullPathHash != trooperReloadHash && canreload && !isreloading) || !HasAuthorityToUse)
            {
                
                inventory.ReloadWeapon ();


                myanimation [reloadAnim.name].speed = reloadAnimationStateSpeed * reloadSpeed;


                // Wait time is the clip length × (1 + (1 − state speed / reloadSpeed)). A 2.0 s
                // clip with state speed 1 and reloadSpeed 2.5 waits 2.0 × 1.6 = 3.2 s, while the
                // legacy clip plays at 2.5.
                Timing.RunCoroutine (MECExtensionMethods.CancelWithDestroy (setreload (myanimation [reloadAnim.name].length * (1 + (1 - (reloadAnimationStateSpeed / reloadSpeed)))), gameObject));

                AudioManager.Instance.PlaySFX (reloadSound, myTransform, 100f);

                myanimation.Play (reloadAnim.name);

                if (thirdPersonAnimationController != null)
                {
                    // The Animator reload speed is the same product minus the compensator, 2.5 −
                    // 0.1 = 2.4 in the example above.
                    thirdPersonAnimationController.SetFloat (Constants.ReloadAnimationSpeedId, (reloadAnimationStateSpeed * reloadSpeed) - thirdPersonAnimationSpeedCompensator);
                    thirdPersonAnimationController.SetTrigger ("Reload");
                }
            }

        }

        public void doNormal ()
        {
            if (aimHelper) {
				aimHelper.MaroVaroAvyo(true);
			}
            onstart ();

        }

        /// <summary>
        /// Same 60/40 split as the first-person crossbow: rounds move after 60% of waitTime and the
        /// climb, switch and aim locks lift at the end, so 3.2 s splits into 1.92 s and 1.28 s.
        /// </summary>
        IEnumerator<float> setreload (float waitTime)
        {
            playercontrol.canclimb = false;
            inventory.CanSwitch = false;

            int oldammo = currentammo;

            isreloading = true;

            canaim = false;


            yield return Timing.WaitForSeconds (waitTime * 0.6f);
            // Adds the smaller of the missing rounds and the reserve, since the clamp's lower
            // bound equals the value.
            int addition = Mathf.Clamp (clipSize - oldammo, clipSize - oldammo, ammo);
            currentammo += addition;
            inventory.CurrentAmmo = currentammo;
            ammo -= addition;
            arrow.gameObject.SetActive (true);
            inventory.UpdateCurrentWeaponAmmo (ammo);
            yield return Timing.WaitForSeconds (waitTime * 0.4f);
            isreloading = false;

            canaim = true;

            inventory.CanSwitch = true;
            playercontrol.canclimb = true;
        }

        /// <summary>
        /// Besides firing the Animator "GT" trigger, this holds retract for 0.5 s with the thrower
        /// active, as the first-person version does.
        /// </summary>
        IEnumerator<float> setThrowGrenade ()
        {
            retract = true;

            grenadethrower.gameObject.SetActive (true);

            if (thirdPersonAnimationController != null)
            {
                thirdPersonAnimationController.SetTrigger ("GT");
            }

            grenadethrower.throwstuff ();

            yield return Timing.WaitForSeconds (0.5f);

            retract = false;
            canaim = true;




            grenadethrower.gameObject.SetActive (false);


        }

        void pickAmmo (int inventoryAmmo)
        {


            ammo = inventoryAmmo;


            inventory.UpdateCurrentWeaponAmmo (ammo);


        }

        /// <summary>
        /// Moves the spawn point to the given pose before firing, so the projectile leaves from
        /// there; the Animator and authority gates in fire still apply.
        /// </summary>
        public void fire (Vector3 position, Quaternion rotation)
        {
            projectilePos.position = position;
            projectilePos.rotation = rotation;
            fire ();
        }

        public void ThrowGrenade ()
        {
            inventory.ThrowGrenade ();
            Timing.RunCoroutine (MECExtensionMethods.CancelWithDestroy (setThrowGrenade (), gameObject));
        }

        #endregion

        /// <summary>
        /// Gates Update, the automatic reload in fire and the guard bypass in reload.
        /// </summary>
        public bool HasAuthorityToUse
        {
            get;
            set;
        }

        public void SetPlayerAuthorityStatus (bool isLocal)
        {
            HasAuthorityToUse = isLocal;
        }

        public void InitializePlayerAuthority ()
        {
            HasAuthorityToUse = true;
        }

        public void UpdateDamage (float damageReceived)
        {
            damage = damageReceived;
        }

        /// <summary>
        /// Only later refills and manual reloads use the new size.
        /// </summary>
        public void UpdateClipSize (int clipSizeReceived)
        {
            clipSize = clipSizeReceived;
        }

        #region MonobehaviorBaseMethods

        /// <summary>
        /// Expects the Animation at index 0 and the arrow model Transform at index 1; projectilePos
        /// is not set here and must already be assigned.
        /// </summary>
        public void SetReferences (System.Collections.Generic.List<Component> references)
        {
            myanimation = (Animation)references [0];
            arrow = (Transform)references [1];
        }

        #endregion
    }
}
