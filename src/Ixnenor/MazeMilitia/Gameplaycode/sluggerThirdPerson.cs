/*
 * Runs a third-person projectile weapon from input flags that other code sets. Each frame, and
 * only while HasAuthorityToUse is true, Update handles reloads, grenade throws, spread and firing,
 * then clears the flags. fire and reload play a legacy Animation clip and mirror it on the
 * third-person Animator through triggers and speed floats. Ammo is synced with
 * WeaponCommonProperties and the weapon selector, and a coroutine moves rounds into the clip
 * halfway through a reload. SetReferences must supply the Animation component before Start, which
 * uses it at once.
 */
using System.Collections;
using System.Collections.Generic;
using MovementEffects;
using PathologicalGames;
using UnityEngine;
using Ixnenor.MazeMilitia.Gameplaycode.iOS;

namespace Ixnenor.MazeMilitia.Gameplaycode
{

	/// <summary>
	/// Registers itself with WeaponCommonProperties in Awake as its IWeaponFunctionsExtended
	/// implementation.
	/// </summary>
	public class sluggerThirdPerson : MonobehaviorBase, IWeaponFunctionsExtended
	{

        /// <summary>
        /// When false, Update returns at once and shells are not spawned. The Animator-state guards
        /// in fire and reload also do not apply, so a direct call on a non-local copy still plays
        /// its effects.
        /// </summary>
        public bool HasAuthorityToUse { get; set; }

        public float speed = 1;
		public string fireSound;
		public string readySound;
		public string reloadSound;
		public Transform projectile;
		public Transform projectilePos;
		public GameObject shell;
		public Transform shellPos;
		public float shellejectdelay;
		public float smoothdamping = 2;
		public float recoil = 5;
		public AnimationClip fireAnim;
		public float fireAnimSpeed = 1.1f;
		public AnimationClip reloadAnim;
		public AnimationClip readyAnim;
		public AnimationClip hideAnim;
		public int ammo = 200;
		public int currentammo = 20;
		public int clipSize = 20;
		/// <summary>
		/// projectileCount and range are pushed to the raycast firer in onstart, not every frame.
		/// </summary>
		public int projectileCount = 12;
		public float inaccuracy = 0.02f;
		public float spreadAim = 0.02f;
		public float spreadNormal = 0.03f;
		public float range;
		public Transform muzzle;
		public Camera weaponcamera;
		public Transform recoilCamera;
		public float runXrotation = 20;
		public float runYrotation;

		bool canaim = true;
		bool canfire = true;
		bool canreload = true;
		bool retract = false;
		bool isreloading = false;
		public throwgrenade grenadethrower;
		
		public float damage;
		public raycastfire _weaponFirer;
		Animation myanimation;
		public weaponselector inventory;
		public playercontroller playercontrol;

		/* HOT FIXES */
		public ThirdPersonAnimationController thirdPersonAnimationController;
		/// <summary>
		/// These are full-path hashes of chest-layer states; fire and reload compare Animator layer
		/// 1's current state against them.
		/// </summary>
		int trooperFireHash = Animator.StringToHash("ChestLayer.trooperFire");
		int trooperReloadHash = Animator.StringToHash("ChestLayer.trooperReload");
		public float fireAnimationStateSpeed = 1f;
		public float reloadAnimationStateSpeed = 1f;
		/// <summary>
		/// This is subtracted from the legacy clip speed before it goes to the Animator. For
		/// example, 1 × 1.1 − 0.1 sends a fire speed of 1.0.
		/// </summary>
		public float thirdPersonAnimationSpeedCompensator = 0.1f;
		private AnimatorStateInfo _currentAnimtionStateInfo;
		public Transform gunClipTransform = null;
		public Transform defaultGunClipTransform = null;
		public float gunClipPositionSetTimeAfterReload = 0f;
		public float gunClipPositionResetTimeAfterReload;
		/* END*/

		void Awake()
		{
			// Seeds the shared ammo counts from the inspector values and subscribes so later count
			// changes flow back through UpdateAmmoCount.
			var weaponCommonProperties = GetComponent<WeaponCommonProperties>();
			weaponCommonProperties.SetAmmoCount(currentammo, ammo);
			weaponCommonProperties.ammoCountUpdated += UpdateAmmoCount;
			weaponCommonProperties.Damage = damage;
			 weaponCommonProperties.RegisterWeaponFunctions(this, false);
			// The aim, retract and run poses all start equal to the initial local position, so
			// none of them moves the weapon.
			normalposition = myTransform.localPosition;
			aimposition = normalposition;
			retractPos = normalposition;
			runposition = normalposition;
		}

		void OnDestroy()
		{
			if (GetComponent<WeaponCommonProperties>() != null)
			{
				// Unsubscribing stops WeaponCommonProperties from calling into this destroyed
				// component.
				GetComponent<WeaponCommonProperties>().ammoCountUpdated -= UpdateAmmoCount;
			}
		}

		/// <summary>
		/// Overwrites both counts as given, with no range checks.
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

			/* HOT FIXES */
			SetRuntimeAnimatorController();
			// Shows the default clip model and hides the separate reload clip, undoing any swap
			// left from an interrupted reload.
			defaultGunClipTransform.gameObject.SetActive(true);

			if (gunClipTransform != null)
			{
				gunClipTransform.gameObject.SetActive(false);
			}
			/* End */

			if (myanimation != null)
			{
				// Jumping to normalized time 1 and sampling poses the model at the fire clip's
				// last frame without visibly playing it.
				myanimation.Play(fireAnim.name);
				myanimation[fireAnim.name].normalizedTime = 1;
				myanimation.Sample();

			}
		}

		void OnDisable()
		{
			/* HOT FIXES */
			defaultGunClipTransform.gameObject.SetActive(false);
			if (gunClipTransform != null)
			{
				gunClipTransform.gameObject.SetActive(false);
			}

			if (thirdPersonAnimationController != null)
			{
				// Resets both Animator speed floats so another weapon does not inherit this one's
				// adjusted speeds.
				thirdPersonAnimationController.SetFloat(Constants.FireAnimationSpeedId, 1f);
				thirdPersonAnimationController.SetFloat(Constants.ReloadAnimationSpeedId, 1f);
			}
			/* END */
		}


		void Start()
		{
			/* HOT FIXES */
			if(gunClipTransform != null)
			{
				// ResetGunClipPosition returns the reload clip to this cached position.
				gunclipStartingLocalPosition = gunClipTransform.localPosition;
			}
			/* END */
			startingLocalRotaion = myTransform.localEulerAngles;
			// myanimation is only assigned in SetReferences, so that call must happen before
			// Start.
			myanimation.Stop();
			onstart();
		}

		void Update()
		{
            //Ignore nonauthorized objects
		    if (!HasAuthorityToUse)
		        return;

            // A manual reload needs a clip that is not full and some reserve ammo. With clipSize
            // 20, currentammo 20 is ignored.
            if (ReloadInput && currentammo != clipSize && ammo > 0)
			{
				reload();
			}

			// This copies last frame's spread, because the new value for this frame is chosen
			// further down.
			_weaponFirer.inaccuracy = inaccuracy;
			// The one-second gate on the inventory's lastGrenade allows at most one throw per
			// second. A throw at 10.0 blocks further throws until after 11.0.
			if (ThrowGrenadeInput && inventory.grenade > 0 && Time.timeSinceLevelLoad > inventory.lastGrenade + 1.0f)
			{
				inventory.lastGrenade = Time.timeSinceLevelLoad;
				ThrowGrenade ();
			}

			// retract is held true for the grenade coroutine's half second, which blocks firing
			// and aiming.
			if (retract)
			{
				canfire = false;
				canaim = false;
			}
			else
			{
				canfire = true;
				if(AimInput && canaim)
				{
					inaccuracy = spreadAim;
				}
				else
				{
					inaccuracy = spreadNormal;
				}
			}


			// An empty clip with no reserve disables fire and reload and plays a dry-fire click on
			// trigger. Otherwise it starts an automatic reload.
			if (currentammo == 0 || currentammo <= 0)
			{
				if (ammo <= 0)
				{
					canfire = false;
					canreload = false;
					if (FireInput)
					{
					// play empty click
					AudioManager.Instance.PlaySFX ("dryfire",myTransform,100);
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
                // The crosshair is hidden while reloading or when firing is blocked.
                inventory.ShowAim(false);
            }

            // Every input is treated as a one-frame flag. Setting FireInput once yields at most
            // one shot.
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
			_weaponFirer.Range=range;
			_weaponFirer.projectilecount=projectileCount;
			inventory.InitCurrentWeaponAmmo(ammo);
			inventory.ShowAim(false);
			myanimation.Stop ();

			// A weapon brought back mid-reload calls reload instead of playing the ready sound.
			if(isreloading){
				reload();
			}
			else{
				//play "action ready" sound
				AudioManager.Instance.PlaySFX (readySound, myTransform, 100);

				canaim = true;
				canfire = true;
			}
		}

		void FireProjectile()
		{
			var rocketInstance = PathologicalGames.PoolManager.Pools["Bullet"]
				.Spawn(projectile, projectilePos.transform.position, projectilePos.transform.rotation).GetComponent<rocket>();
			
			rocketInstance.owner = myTransform.root.gameObject;
			WeaponCommonProperties weaponCommonProperties= GetComponent<WeaponCommonProperties>();
			rocketInstance.sourceWeaponId=weaponCommonProperties.weaponId;
			rocketInstance.damage = weaponCommonProperties.Damage;
		}

		public void fire()
		{
			/* HOT FIXES */
			_currentAnimtionStateInfo = thirdPersonAnimationController.animator.GetCurrentAnimatorStateInfo(1);

			// Authorized shots are refused while layer 1 is still in the fire or reload state,
			// which limits the fire rate to the Animator.
			if ((_currentAnimtionStateInfo.fullPathHash == trooperFireHash || _currentAnimtionStateInfo.fullPathHash == trooperReloadHash) && HasAuthorityToUse)
				return;
			/* END */


			if (currentammo <= 0 && HasAuthorityToUse)
			{
				reload();
				return;
			}

			float newrand = Random.Range( -0.05f, -0.01f );

			_weaponFirer.fire();
			flashthemuzzleMethod();
			ejectshellMethod();

			AudioManager.Instance.PlaySFX (fireSound, myTransform, 100);

		AudioManager.Instance.PlaySFX ("slugImpact",myTransform,100);


			// The legacy clip runs at the product of both speed settings. The Animator gets the
			// same value minus the compensator.
			myanimation[fireAnim.name].speed = fireAnimationStateSpeed * fireAnimSpeed;
			myanimation.Play(fireAnim.name);

			/* HOT FIXES */
			if(thirdPersonAnimationController != null)
			{
				thirdPersonAnimationController.SetFloat(Constants.FireAnimationSpeedId, fireAnimationStateSpeed * fireAnimSpeed - thirdPersonAnimationSpeedCompensator);
				thirdPersonAnimationController.SetTrigger("Fire");
			}

			// The count drops locally, then the inventory copy is updated to match.
			currentammo -= 1;
			inventory.CurrentAmmo = currentammo;
			/* END */
		}



		public void reload()
		{
			/* HOT FIXES */
			_currentAnimtionStateInfo = thirdPersonAnimationController.animator.GetCurrentAnimatorStateInfo(1);
			if ((_currentAnimtionStateInfo.fullPathHash == trooperFireHash || _currentAnimtionStateInfo.fullPathHash == trooperReloadHash) && HasAuthorityToUse)
				return;

			/* END */

			if (canreload && !isreloading)
			{
				inventory.ReloadWeapon();
				// The reload lasts longer as reloadAnimationStateSpeed drops. A 2-second clip at
				// speed 0.8 gives 2 × 1.2 = 2.4 seconds, cancelled if the object is destroyed.
				Timing.RunCoroutine(setreload(myanimation[reloadAnim.name].length*(1+(1-reloadAnimationStateSpeed))).CancelWithDestroy(gameObject));

				AudioManager.Instance.PlaySFX (reloadSound, myTransform, 100);
				myanimation[reloadAnim.name].speed = reloadAnimationStateSpeed;
				myanimation.Play(reloadAnim.name);

				/* HOT FIXES */
				if (thirdPersonAnimationController != null)
				{
					thirdPersonAnimationController.SetFloat(Constants.ReloadAnimationSpeedId, reloadAnimationStateSpeed - thirdPersonAnimationSpeedCompensator);
					thirdPersonAnimationController.SetTrigger("Reload");

					// Both Invoke delays are measured from reload start, so the set time should be
					// shorter than the reset time.
					Invoke("SetGunClipPosition", gunClipPositionSetTimeAfterReload);
					Invoke("ResetGunClipPosition", gunClipPositionResetTimeAfterReload);
				}
				/* END */
			}
		}
		/* HOT FIXES */
		void SetGunClipPosition()
		{
			// Swaps the visible clip from the default model to the separate reload clip at its
			// reload position.
			defaultGunClipTransform.gameObject.SetActive(false);
			if(gunClipTransform != null)
			{
				gunClipTransform.gameObject.SetActive(true);
				gunClipTransform.localPosition = reloadLocalPositionOfGunClip;
			}
		}

		void ResetGunClipPosition()
		{
			defaultGunClipTransform.gameObject.SetActive(true);
			if (gunClipTransform != null)
			{
				gunClipTransform.gameObject.SetActive(false);
				gunClipTransform.localPosition = gunclipStartingLocalPosition;
			}
		}

		public void doNormal()
		{
			onstart();
		}

		IEnumerator<float> setreload(float waitTime)
		{
			// Climbing and weapon switching stay locked for the whole reload.
			playercontrol.canclimb = false;
			inventory.CanSwitch = false;
			
			int oldammo = currentammo;
			isreloading = true;
			canaim = false;

			yield return Timing.WaitForSeconds(waitTime*0.5f);

			// The shortfall is capped by the reserve. For clipSize 20, oldammo 5 and ammo 10, the
			// value 15 exceeds 10, so 10 rounds move, giving 15 in the clip and 0 left.
			int addition = Mathf.Clamp(clipSize - oldammo, clipSize - oldammo, ammo);
			currentammo += addition;
			inventory.CurrentAmmo = currentammo;
			ammo -= addition;
			inventory.UpdateCurrentWeaponAmmo(ammo);
			
			yield return Timing.WaitForSeconds(waitTime * 0.5f);

			// Second half done; the lock flags clear in the reverse of the order they were set.
			isreloading = false;
			canaim = true;

			inventory.CanSwitch = true;
			playercontrol.canclimb = true;
		}

		IEnumerator<float> ejectshell(float waitTime){
			yield return Timing.WaitForSeconds(waitTime);	

			GameObject shelly = 
				PathologicalGames.PoolManager.Pools["Bullet"].Spawn(shell, shellPos.transform.position, shellPos.transform.rotation).gameObject;
			shelly.GetComponent<Rigidbody>().AddRelativeForce(20,80,0);
			shelly.GetComponent<Rigidbody>().AddRelativeTorque(35,45,0);
		}

		IEnumerator<float> deactivateShell(float waitTime)
		{
			yield return Timing.WaitForSeconds(waitTime);
			
		}

		void ejectshellMethod()
		{
			if (HasAuthorityToUse)
			{
				// Only the authorized instance spawns a shell from the pool, and no force is
				// applied to it here.
				PathologicalGames.PoolManager.Pools["Bullet"].Spawn(shell, shellPos.transform.position,
																	shellPos.transform.rotation);
			}
		}

		void flashthemuzzleMethod()
		{
			// A random roll about z varies each muzzle flash's look.
			_tempMuzzleRotation.z = Random.Range(0f, 360f);
			muzzle.transform.localEulerAngles = _tempMuzzleRotation;

			muzzle.gameObject.SetActive(true);
		}

		Vector3 _tempMuzzleRotation = Constants.vector3Zero;

		IEnumerator<float> flashthemuzzle(){
			muzzle.transform.localEulerAngles = new Vector3 (0, 0, Random.Range(0f,360f));

			muzzle.gameObject.SetActive(true);
			yield return Timing.WaitForSeconds(0.05f);
			muzzle.gameObject.SetActive(false);
		}

		IEnumerator<float> setThrowGrenade()
		{
			// Blocks fire and aim, shows the thrower and plays the throw trigger. After 0.5
			// seconds it restores aiming and hides the thrower.
			retract = true;
			grenadethrower.gameObject.SetActive(true);
			
			/* HOT FIXES */
			if (thirdPersonAnimationController != null)
			{
				thirdPersonAnimationController.SetTrigger("GT");
			}
			/* END */

			grenadethrower.throwstuff();
			yield return Timing.WaitForSeconds(0.5f);
			retract = false;
			canaim = true;
			grenadethrower.gameObject.SetActive(false);

		}

		void pickAmmo(int inventoryAmmo)
		{
			ammo = inventoryAmmo;
			inventory.UpdateCurrentWeaponAmmo(ammo);
		}

		public bool FireInput { get; set; }
		public bool ReloadInput { get; set; }
		public bool ThrowGrenadeInput { get; set; }
		public bool AimInput { get; set; }

		/// <summary>
		/// Networked setup passes whether this copy is local. Only a local copy reads input in
		/// Update.
		/// </summary>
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
			this.damage = damageReceived;
		}

		public void UpdateClipSize(int clipSizeReceived)
		{
			this.clipSize = clipSizeReceived;
		}


        public void SetReferences(List<Component> references)
        {
            // The list order is fixed: index 0 is the Animation, index 1 the default clip. The
            // last element is reparented under gunClipTransform with a zeroed local pose.
            myanimation = (Animation)references[0];
            defaultGunClipTransform = (Transform)references[1];
            var model = references[references.Count - 1].gameObject;
            model.transform.SetParent(gunClipTransform, false);
            model.transform.localPosition = Constants.vector3Zero;
            model.transform.localRotation = Constants.quaternionIdentity;
        }

        public void fire(Vector3 position, Quaternion rotation)
		{
			// Moves the projectile spawn point to the given pose, then takes the normal fire path,
			// including its guards.
			projectilePos.position = position;
			projectilePos.rotation = rotation;
			fire();
		}

		public void ThrowGrenade()
		{
			// Calls the inventory's ThrowGrenade first, then starts the throw coroutine, which is
			// cancelled if this object is destroyed.
			inventory.ThrowGrenade();
			Timing.RunCoroutine(setThrowGrenade().CancelWithDestroy(gameObject));
		}
	}
}
