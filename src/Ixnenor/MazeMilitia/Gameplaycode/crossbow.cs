/*
 * Drives a first-person crossbow for the local player. Update reads one-shot input flags set from
 * outside, eases the main and weapon camera fields of view and the weapon's local position between
 * normal, aim and retracted poses, then dispatches fire, reload and grenade throws. Firing spawns
 * a pooled arrow projectile and lowers the clip, while reloading runs a timed coroutine that moves
 * rounds from the reserve into the clip partway through. The flags canaim, canfire, canreload,
 * retract and isreloading are shared by Update, the coroutines and onstart, and decide which
 * actions can start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MovementEffects;
using Random = UnityEngine.Random;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class crossbow : MonobehaviorBase, IWeaponFunctions
    {

        #region cashedvariables

        public float aimFOV = 45.0f;

        public float normalFOV = 65.0f;

        public float weaponnormalFOV = 32.0f;

        public float weaponaimFOV = 20.0f;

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

        public float reloadAnimSpeed = 2.5f;

        public AnimationClip reloadAnim;

        public AnimationClip readyAnim;

        public AnimationClip hideAnim;

        public int ammo = 200;

        public int currentammo = 20;

        public int clipSize = 20;

        public Camera weaponcamera;

        public Transform recoilCamera;

        public float runXrotation = 20;

        public float runYrotation;

        #endregion

        #region privatecashedvariables

        private float nextField;

        private float weaponnextfield;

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

        public raycastfire _weaponFirer;

        public playercontroller playercontrol;


        public weaponselector inventory;

        #endregion

        Animation myanimation;

        Camera _currentMainCamera;

        public float damage;

        public float range;

        public AimHelper aimHelper;

        private WeaponCommonProperties weaponProperties;

        /// <summary>
        /// Seeds the WeaponCommonProperties on the same GameObject with this weapon's clip, reserve
        /// and damage before registering; recoilCamera must carry the Camera whose field of view
        /// Update animates.
        /// </summary>
        private void Awake ()
        {
            weaponProperties = GetComponent<WeaponCommonProperties> ();
            weaponProperties.SetAmmoCount (currentammo, ammo);
            weaponProperties.Damage = damage;
            weaponProperties.RegisterWeaponFunctions (this, true);

            _currentMainCamera = recoilCamera.GetComponent<Camera> ();
        }

        /// <summary>
        /// Detaches UpdateAmmoCount from the ammoCountUpdated event while the
        /// WeaponCommonProperties component still exists.
        /// </summary>
        void OnDestroy ()
        {
            if (GetComponent<WeaponCommonProperties> () != null)
            {
                GetComponent<WeaponCommonProperties> ().ammoCountUpdated -= UpdateAmmoCount;
            }
        }

        /// <summary>
        /// Overwrites clip and reserve with values pushed from outside; neither is clamped to
        /// clipSize.
        /// </summary>
        public void UpdateAmmoCount (int currentAmmo, int totalAmmo)
        {
            currentammo = currentAmmo;
            ammo = totalAmmo;
        }

        void OnEnable ()
        {
            // Damage display on the shared raycastfire is off while this weapon is enabled and
            // turned back on in OnDisable.
            _weaponFirer.showDamage = false;

            // Caches the current local position as the start point for the MoveTowards steps in
            // Update.
            _tempLocalPosition = myTransform.localPosition;

            // Jumps the fire clip to its last frame and samples it, so the model shows that end
            // pose at once; skipped until SetReferences has supplied myanimation.
            if (myanimation != null)
            {
                myanimation.Play (fireAnim.name);
                myanimation [fireAnim.name].normalizedTime = 1.0f;
                myanimation.Sample ();
            }
        }

        void OnDisable ()
        {
            _weaponFirer.showDamage = true;
        }

        void Start ()
        {
            // Both field-of-view targets start at the unaimed values; the weapon then runs the
            // ready sequence and snaps to its normal pose.
            nextField = normalFOV;

            weaponnextfield = weaponnormalFOV;

            myanimation.Stop ();

            onstart ();

            myTransform.localPosition = normalposition;
        }

        #region PerFrameLocals
        /// <summary>
        /// Per-frame scratch values kept as fields; each is rewritten during Update before use.
        /// </summary>
        private float _step;

        private float _newField;

        private float _newfieldweapon;

        private float _currentField;

        private float _currentFieldWeapon;

        private float _deltaTime;

        #endregion

        void Update ()
        {
            // Without authority nothing here runs, so input, zoom and ammo logic happen only on
            // the copy where HasAuthorityToUse is true.
            if (!HasAuthorityToUse)
                return;

            _deltaTime = Time.deltaTime;

            // Aim and normal moves advance speed units per second; the retract move uses
            // smoothdamping instead.
            _step = speed * _deltaTime;


            _currentField = _currentMainCamera.fieldOfView;
            _currentFieldWeapon = weaponcamera.fieldOfView;


            if ((_currentField - nextField) > 0.02f || (_currentField - nextField) < 0.02f)
            {
                // The blend factor is twice the frame time: at 60 fps (0.0167 s) each frame covers
                // about 3.3% of the gap, so 65 easing toward 45 first becomes about 64.33.
                _newField = FastImplementations.Lerp (_currentField, nextField, _deltaTime * 2);
                _currentMainCamera.fieldOfView = _newField;

            }

            if ((_currentFieldWeapon - weaponnextfield) > 0.02f || (_currentFieldWeapon - weaponnextfield) < 0.02f)
            {
                _newfieldweapon = FastImplementations.Lerp (_currentFieldWeapon, weaponnextfield, _deltaTime * 2);
                weaponcamera.fieldOfView = _newfieldweapon;
            }

            if (ThrowGrenadeInput)
            {
                // Needs grenade stock, no reload clip playing and more than one second since the
                // last throw: with lastGrenade at 10.0, a request at 10.8 is ignored and one at
                // 11.1 goes through.
                if (!myanimation.IsPlaying (reloadAnim.name) && inventory.grenade > 0 && (Time.timeSinceLevelLoad > inventory.lastGrenade + 1))
                {
                    inventory.lastGrenade = Time.timeSinceLevelLoad;
                    ThrowGrenade ();
                }
            }

            // While a grenade throw holds retract, firing and aiming are locked and the weapon
            // slides to retractPos; canaim stays false until setThrowGrenade, setreload or onstart
            // sets it again.
            if (retract)
            {
                canfire = false;
                canaim = false;

                if (!FastImplementations.Equal (_tempLocalPosition, retractPos, 0.0000001f))
                {

                    _tempLocalPosition = FastImplementations.MoveTowards (_tempLocalPosition, retractPos, smoothdamping * _deltaTime);
                    myTransform.localPosition = _tempLocalPosition;
                }
                weaponnextfield = weaponnormalFOV;
                nextField = normalFOV;

            } else
            {
                // canfire is re-enabled every frame here and may be cleared again by the ammo
                // check below in the same frame.
                canfire = true;

                wantedrotation = Constants.vector3Zero;

                if (AimInput && canaim)
                {
                    // The 1e-7 tolerance stops the position writes once the pose has been reached.
                    if (!FastImplementations.Equal (_tempLocalPosition, aimposition, 0.0000001f))
                    {

                        _tempLocalPosition = FastImplementations.MoveTowards (_tempLocalPosition, aimposition, _step);
                        myTransform.localPosition = _tempLocalPosition;

                    }

                    // These aim targets also pick the crosshair state below, which compares
                    // weaponnextfield with weaponaimFOV.
                    weaponnextfield = weaponaimFOV;
                    nextField = aimFOV;

                } else
                {
                    if (!FastImplementations.Equal (_tempLocalPosition, normalposition, 0.0000001f))
                    {

                        _tempLocalPosition = FastImplementations.MoveTowards (_tempLocalPosition, normalposition, _step);
                        myTransform.localPosition = _tempLocalPosition;

                    }
                    weaponnextfield = weaponnormalFOV;
                    nextField = normalFOV;

                }
            }

            // An empty clip with no reserve blocks firing and reloading and plays a dry-fire sound
            // on fire input; an empty clip with reserve asks for a reload every frame until
            // reload's own guards let one start.
            if (currentammo == 0 || currentammo <= 0)
            {
                if (ammo <= 0)
                {
                    canfire = false;
                    canreload = false;
                    if (FireInput)
                    {

                        AudioManager.Instance.PlaySFXIfNotPlaying ("dryfire", myTransform, 100f);
                    }
                } else
                {
                    canreload = true;
                    reload ();
                }
            }

            if ((!isreloading) && canfire)
            {
                // The crosshair is hidden while aiming and shown otherwise, and it is hidden
                // whenever a reload runs or firing is blocked.
                if (weaponnextfield == weaponaimFOV)
                {
                    inventory.ShowAim (false);
                } else
                    inventory.ShowAim (true);

                if (FireInput)
                {
                    fire ();
                }

                // A manual reload is taken only when the clip is not full and the reserve has
                // rounds; with 20 of 20 loaded the request is ignored.
                if (ReloadInput && currentammo < clipSize && ammo > 0)
                {
                    reload ();
                }

            } else
            {
                inventory.ShowAim (false);
            }




            // Inputs are one-shot and cleared every frame, so the input source must set them again
            // on each frame it wants an action.
            FireInput = false;
            ReloadInput = false;
            ThrowGrenadeInput = false;
            AimInput = false;


        }

        /// <summary>
        /// Switches the aim helper off and plays the hide clip; doNormal switches the helper back
        /// on and reruns the ready sequence.
        /// </summary>
        public void doRetract ()
        {
			if (aimHelper) {
				aimHelper.MaroVaroAvyo (false);
			}
            myanimation.Play (hideAnim.name);
        }



        /// <summary>
        /// Ready sequence: pushes the reserve to the inventory, hides the crosshair and copies
        /// range to the raycast firer. It then either resumes a pending reload or plays the ready
        /// sound and clip, shows the arrow and unlocks aiming and firing.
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


                AudioManager.Instance.PlaySFX (readySound, myTransform, 100f);
                arrow.gameObject.SetActive (true);
                myanimation.Play (readyAnim.name);
                canaim = true;
                canfire = true;


            }



        }

        #region weapons

        public void fire ()
        {
            // Any playing clip, whether ready, fire, reload or hide, blocks the shot, so each
            // clip's length acts as the fire cooldown.
            if (!myanimation.isPlaying)
            {
                _weaponFirer.fire ();

                // Hides the loaded-arrow model; setreload shows it again when rounds are added.
                arrow.gameObject.SetActive (false);

                // The projectile comes from the "Bullet" pool at projectilePos and is stamped with
                // the shooter's root object, this weapon's id and weaponProperties.Damage, which
                // UpdateDamage does not change.
                var tranform = PathologicalGames.PoolManager.Pools ["Bullet"].Spawn (projectile, projectilePos.transform.position, projectilePos.transform.rotation) as Transform;
                var _arrowScript = tranform.GetComponent<arrow> ();
                _arrowScript.owner = myTransform.root.gameObject;
                _arrowScript.sourceWeaponId = weaponProperties.weaponId;
                _arrowScript.damage = weaponProperties.Damage;

                AudioManager.Instance.PlaySFX (fireSound, myTransform, 100f);


                myanimation [fireAnim.name].speed = fireAnimSpeed;

                myanimation.Play (fireAnim.name);


                currentammo--;
                inventory.CurrentAmmo = currentammo;
                // An empty clip triggers a reload request; if a clip is still playing the request
                // is refused, and Update's empty-clip check retries every frame.
                if (currentammo <= 0)
                {
                    reload ();
                }
            }


        }


        public void reload ()
        {

            // Refuses while any clip plays, when canreload is off or while a reload already runs,
            // so the repeated calls from Update start at most one reload.
            if (!myanimation.isPlaying && canreload && !isreloading)
            {

                inventory.ReloadWeapon ();


                myanimation [reloadAnim.name].speed = reloadAnimSpeed;


                // Reload time is the clip length divided by its playback speed, so a 2.0 s clip at
                // 2.5 gives 0.8 s; the coroutine stops if this GameObject is destroyed.
                Timing.RunCoroutine (MECExtensionMethods.CancelWithDestroy (setreload (myanimation [reloadAnim.name].length / reloadAnimSpeed), gameObject));

                AudioManager.Instance.PlaySFX (reloadSound, myTransform, 100f);


                myanimation.Play (reloadAnim.name);
            }

        }

        public void doNormal ()
        {

			if (aimHelper) {
				aimHelper.MaroVaroAvyo (true);
			}
            onstart ();
        }

        /// <summary>
        /// Locks climbing, weapon switching and aiming for waitTime. After 60% of it the clip is
        /// refilled and the arrow shown, and after the other 40% the locks lift; 0.8 s splits into
        /// 0.48 s and 0.32 s.
        /// </summary>
        IEnumerator<float> setreload (float waitTime)
        {
            playercontrol.canclimb = false;
            inventory.CanSwitch = false;

            // The clip count at reload start; the refill is worked out from this value, not from
            // currentammo after the wait.
            int oldammo = currentammo;

            isreloading = true;

            canaim = false;


            yield return Timing.WaitForSeconds (waitTime * 0.6f);
            // The clamp's lower bound equals the value, so it only caps the refill at the reserve.
            // With clipSize 20, 5 loaded and 8 in reserve, it adds 8, leaving 13 loaded and 0 in
            // reserve.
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
        /// Holds retract for 0.5 s with the grenade thrower active, so Update locks firing and
        /// aiming and pulls the weapon back; afterwards the thrower is deactivated and aiming
        /// unlocked.
        /// </summary>
        IEnumerator<float> setThrowGrenade ()
        {
            retract = true;

            grenadethrower.gameObject.SetActive (true);

            grenadethrower.throwstuff ();

            yield return Timing.WaitForSeconds (0.5f);

            retract = false;
            canaim = true;




            grenadethrower.gameObject.SetActive (false);


        }

        /// <summary>
        /// Replaces the reserve count and pushes it to the inventory.
        /// </summary>
        void pickAmmo (int inventoryAmmo)
        {


            ammo = inventoryAmmo;


            inventory.UpdateCurrentWeaponAmmo (ammo);


        }

        /// <summary>
        /// The inventory handles the grenade stock, and the coroutine handles the weapon-side
        /// retract, stopping if this GameObject is destroyed.
        /// </summary>
        public void ThrowGrenade ()
        {
            inventory.ThrowGrenade ();
            Timing.RunCoroutine (MECExtensionMethods.CancelWithDestroy (setThrowGrenade (), gameObject));
        }

        #endregion

        /// <summary>
        /// Set by SetPlayerAuthorityStatus or InitializePlayerAuthority; Update returns at once
        /// while it is false.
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

        /// <summary>
        /// Changes only this field; projectiles take their damage from weaponProperties.Damage.
        /// </summary>
        public void UpdateDamage (float damageReceived)
        {
            damage = damageReceived;
        }

        /// <summary>
        /// The new size limits later manual reloads and refills, and the rounds already loaded stay
        /// as they are.
        /// </summary>
        public void UpdateClipSize (int clipSizeReceived)
        {
            clipSize = clipSizeReceived;
        }

        #region MonobehaviorBaseMethods
        /// <summary>
        /// Expects at least three entries in this order: Animation, projectile spawn Transform,
        /// arrow model Transform; any other order throws InvalidCastException on the casts.
        /// </summary>
        public void SetReferences (System.Collections.Generic.List<Component> references)
        {
            myanimation = (Animation)references [0];
            projectilePos = (Transform)references [1];
            arrow = (Transform)references [2];
        }

        #endregion
    }
}
