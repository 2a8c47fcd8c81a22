/*
 * Drives a pooled third-person revolver whose reload fills the cylinder one round at a time.
 * Update reads four one-frame input flags, works out spread and whether firing is allowed, then
 * calls fire, reload or ThrowGrenade. The setreload coroutine owns the reload timeline: opening
 * animation, a per-round loop that moves ammo from reserve to clip, then a closing animation.
 * While isreloading is true, firing is blocked. Each action drives both the first-person Animation
 * and the third-person animator. On enable the third-person animator is switched to the revolver
 * controller, and on disable the previous controller is put back. SetReferences must run before
 * Start, because Start uses myanimation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using MovementEffects;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
	public class revolverThirdPerson : MonobehaviorBase,IWeaponFunctions
	{

		/// <summary>
		/// Reserve and loaded round counts start from these values and are handed to
		/// WeaponCommonProperties in Awake.
		/// </summary>
		public float speed = 1;
  
		public string fireSound, toreloadSound, readySound, reloadonceSound, reloadlastSound;
		
		public int projectilecount = 1;
		/// <summary>
		/// Set to the loaded count when the refill starts and incremented once per round inserted.
		/// </summary>
		private int bulletactivator = 6;
		private float inaccuracy = 0.02f;
		/// <summary>
		/// Aiming swaps the spread to spreadAim, otherwise spreadNormal, and Update copies it to
		/// the firer every frame.
		/// </summary>
		public float spreadNormal = 0.08f, spreadAim = 0.02f;
		
		public float force = 500, damage = 50, range, smoothdamping = 2.0f;
		
		public float recoil = 10.0f;
		public AnimationClip fireAnim;
		public float fireAnimSpeed = 1.1f;
		public float reloadSpeed = 2f;
		public AnimationClip toreloadAnim, reloadonceAnim, reloadlastAnim, readyAnim, hideAnim;
		public GameObject shell;
		public Transform shellPos;
		public float shellejectdelay;
		
		public int ammo = 200, currentammo = 20, clipSize = 20;

		public Transform muzzle;
		public Camera weaponcamera;

		public Transform recoilCamera;

		public float runXrotation = 20.0f;
		public float runYrotation= 0.0f;
		
		/// <summary>
		/// Reload time is roughly rounds needed times perBulletReloadTime plus extraReloadTime; see
		/// reload.
		/// </summary>
		public float perBulletReloadTime = 0.6f;
		public float extraReloadTime = 2.1f;

		private bool canaim = true, canfire = true, canreload = true;

		private bool retract;
		private bool isreloading;

		public throwgrenade grenadethrower;
		public raycastfire weaponfirer;
		public playercontroller playercontrol;
		public weaponselector inventory;

		private camerarotate cameracontroller;
		private Animation myanimation;

		public ThirdPersonAnimationController thirdPersonAnimationController;

		public RuntimeAnimatorController defaultRuntimeAnimatorController;
		public RuntimeAnimatorController revolverRuntimeAnimatorController;

		/// <summary>
		/// Full-path hashes of states on animator layer 1, where fire and reload clash; checked
		/// before starting a new shot or reload.
		/// </summary>
		private int trooperFireHash = Animator.StringToHash("ChestLayer.trooperFire");
		private int trooperReloadHash = Animator.StringToHash("ChestLayer.trooperReload");
		private int trooperReloadStartHash = Animator.StringToHash("ChestLayer.trooperReloadStart");

		public float fireAnimationStateSpeed=1f;
		public float reloadAnimationStateSpeed=1f;
		public float reloadOnceAnimationStateSpeed=1f;
		public float reloadEndAnimationStateSpeed=1f;
		/// <summary>
		/// Subtracted from every third-person speed parameter, so that layer plays slightly slower
		/// than the first-person clip.
		/// </summary>
		public float thirdPersonAnimationSpeedCompensator=0.1f;
		private AnimatorStateInfo _currentAnimtionStateInfo;

		/// <summary>
		/// While true, OnDisable leaves the revolver animator controller in place; cleared only in
		/// OnEnable.
		/// </summary>
		private bool _isGrenadeThrowing;

		/// <summary>
		/// One-frame input flags that Update reads and resets at the end of each frame, so the
		/// caller must set them every frame.
		/// </summary>
		public bool FireInput { get; set; }
		public bool ReloadInput { get; set; }
		public bool ThrowGrenadeInput { get; set; }
		public bool AimInput { get; set; }

		/// <summary>
		/// Pushes the starting ammo and damage into the shared weapon component and registers this
		/// script as its weapon functions. All pose positions are seeded from the current local
		/// position.
		/// </summary>
		private void Awake()
		{
			var cachedWeaponBase = GetComponent<WeaponCommonProperties>();
			cachedWeaponBase.SetAmmoCount(currentammo,ammo);
			cachedWeaponBase.Damage = damage;
			cachedWeaponBase.RegisterWeaponFunctions(this);
			normalposition = myTransform.localPosition;
			aimposition = normalposition;
			retractPos = normalposition;
			runposition = normalposition;

			_tempMuzzleRotation = Constants.vector3Zero;

			cameracontroller=recoilCamera.GetComponent<camerarotate>();
		}
		private void OnDestroy()
		{
			if (GetComponent<WeaponCommonProperties>() != null)
			{
				GetComponent<WeaponCommonProperties>().ammoCountUpdated -= UpdateAmmoCount;
			}
		}
		public void UpdateAmmoCount(int currentAmmo,int totalAmmo)
		{
			currentammo = currentAmmo;
			ammo = totalAmmo; 
		}
		/// <summary>
		/// Relies on SetReferences having already assigned myanimation.
		/// </summary>
		private void Start()
		{
		  
			startingLocalRotation = myTransform.eulerAngles;
			myanimation.Stop();
			onstart();

		}

		private void GetDefaultRunTimeAnimatorController()
		{
			defaultRuntimeAnimatorController = thirdPersonAnimationController.overrideController;
		}

		/// <summary>
		/// Plays the fire clip at its last frame and samples it, so the weapon appears in its
		/// resting pose at once. The controller swap is delayed by 0.05 s.
		/// </summary>
		private void OnEnable()
		{
			if (myanimation != null)
			{
				myanimation.Play(fireAnim.name);
				myanimation[fireAnim.name].normalizedTime = 1f;
				myanimation.Sample();
			}

			if (_isGrenadeThrowing)
			{
				_isGrenadeThrowing = false;
			}

			this.InvokeActionCancelOnDestroy(ChangeAnimation, 0.05f);
		}

		/// <summary>
		/// Saves the controller in use before swapping, which lets OnDisable restore it. The check
		/// skips the swap if the revolver controller is already set, so the default is not
		/// overwritten with it.
		/// </summary>
		private void ChangeAnimation()
		{
			if (thirdPersonAnimationController != null)
			{
				var shouldChangeAnimation = thirdPersonAnimationController.animator.runtimeAnimatorController != revolverRuntimeAnimatorController;
				if (shouldChangeAnimation)
				{

					GetDefaultRunTimeAnimatorController();
					thirdPersonAnimationController.SetRuntimeAnimatorController(revolverRuntimeAnimatorController);
				}
			}
		}

		/// <summary>
		/// Also resets both speed parameters to 1, undoing the scaled values written by fire and
		/// reload.
		/// </summary>
		private void OnDisable()
		{
			if (thirdPersonAnimationController != null && !_isGrenadeThrowing)
			{
				thirdPersonAnimationController.SetRuntimeAnimatorController(defaultRuntimeAnimatorController);
				thirdPersonAnimationController.SetFloat(Constants.ReloadAnimationSpeedId,1f);
				thirdPersonAnimationController.SetFloat(Constants.FireAnimationSpeedId,1f);
			}
		}

		/// <summary>
		/// Only the instance with authority reacts to input; other copies are driven through fire
		/// calls alone.
		/// </summary>
		private void Update()
		{
			if(!HasAuthorityToUse)
			{
				return;
			}
			// Manual reload is ignored when the clip is already full or the reserve is empty.
			if (ReloadInput && currentammo != clipSize && ammo >0)
			{				
				reload();
			}
			// Grenades are limited to one per second, measured against the inventory's lastGrenade
			// time.
			if(ThrowGrenadeInput  && inventory.grenade>0 && (Time.timeSinceLevelLoad>(inventory.lastGrenade+1)))
			{
				inventory.lastGrenade=Time.timeSinceLevelLoad;
				ThrowGrenade();
			}
			weaponfirer.Inaccuracy = inaccuracy;
			// retract is set for the grenade throw, blocking fire and aim until it clears.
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

			// An empty clip reloads automatically if reserve ammo remains; otherwise firing and
			// reloading are disabled and fire input plays a dry-fire sound.
			if (currentammo == 0 || currentammo <= 0)
			{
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
			// During a reload or when firing is blocked, the aim display is hidden.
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
			FireInput = false;
			ReloadInput = false;
			ThrowGrenadeInput = false;
			AimInput = false;
		}

		public void doRetract()
		{
		 
		}

		/// <summary>
		/// Copies this weapon's stats into the shared raycast firer. If a reload was in progress,
		/// reload is called; otherwise the ready clip and sound are played.
		/// </summary>
		private void onstart()
		{
		 
			weaponfirer.Inaccuracy = inaccuracy;
			weaponfirer.damage = damage;
			weaponfirer.Range = range;
			weaponfirer.force = force;
			weaponfirer.projectilecount = projectilecount;
			inventory.InitCurrentWeaponAmmo(ammo);
			inventory.ShowAim(false);
			myanimation.Stop();
		   
			if (isreloading)
			{
				reload();
			}
			else
			{
				AudioManager.Instance.PlaySFX(readySound, myTransform);

				myanimation.Play(readyAnim.name);
				canaim = true;
				canfire = true;
			}
		   
		}

		/// <summary>
		/// Layer-1 state check keeps shots from overlapping a fire or reload animation. Copies
		/// without authority skip the check and always play the shot.
		/// </summary>
		public void fire()
		{
			_currentAnimtionStateInfo = thirdPersonAnimationController.animator.GetCurrentAnimatorStateInfo(1);

			if ((_currentAnimtionStateInfo.fullPathHash != trooperFireHash && _currentAnimtionStateInfo.fullPathHash != trooperReloadHash) || !HasAuthorityToUse)
			{

				// Only the authoritative copy turns an empty trigger pull into a reload.
				if (currentammo <= 0 && HasAuthorityToUse)
				{
					reload();
					return;
				}

				var recoilx = Random.Range(-0.05f, -0.01f);

				cameracontroller.dorecoil(recoil);
				
				flashthemuzzleMethod();

				weaponfirer.fire();
				AudioManager.Instance.PlaySFX(fireSound, myTransform);


				myanimation[fireAnim.name].speed = fireAnimationStateSpeed * fireAnimSpeed;
				myanimation.Play(fireAnim.name);

				if (thirdPersonAnimationController != null)
				{
					// Example: fireAnimationStateSpeed 1 and fireAnimSpeed 1.1 give 1.1 on the
					// first-person clip and 1.1 − 0.1 = 1.0 on the animator.
					thirdPersonAnimationController.SetFloat(Constants.FireAnimationSpeedId,
						fireAnimationStateSpeed * fireAnimSpeed - thirdPersonAnimationSpeedCompensator);
					thirdPersonAnimationController.SetTrigger("Fire");
				}

				currentammo--;
				inventory.CurrentAmmo = currentammo;

			}

		}

		/// <summary>
		/// Starts the reload coroutine only when no fire or reload state is playing on layer 1,
		/// reloading is allowed and no reload is running.
		/// </summary>
		public void reload()
		{
			 _currentAnimtionStateInfo = thirdPersonAnimationController.animator.GetCurrentAnimatorStateInfo(1);
			 if ((_currentAnimtionStateInfo.fullPathHash != this.trooperFireHash && _currentAnimtionStateInfo.fullPathHash != this.trooperReloadHash) || !HasAuthorityToUse)
			{

				if (canreload && isreloading == false)
				{

					// Example: clipSize 20, currentammo 5, ammo 200 gives 15 × 0.6 + 2.1 = 11.1 s.
					// With ammo 3 the time is 3 × 0.6 + 2.1 = 3.9 s.
					GetComponent<WeaponCommonProperties>().reloadTime = ((ammo>=clipSize) ?clipSize-currentammo : ammo)*perBulletReloadTime + extraReloadTime;
					inventory.ReloadWeapon();
					Timing.RunCoroutine(setreload().CancelWithDestroy(gameObject));
				   
				 
				}
			}

		}

		
		public void doNormal()
		{
		 
			onstart();
		}

		/// <summary>
		/// After waitTime, spawns one shell casing per empty chamber (clipSize − currentammo) from
		/// the Bullet pool. Only the authoritative copy spawns casings.
		/// </summary>
		private IEnumerator<float> ejectshell(float waitTime)
		{
			{
				if (HasAuthorityToUse)
				{
					yield return Timing.WaitForSeconds(waitTime);
					for (int i = 0; i < (clipSize - currentammo); i++)
					{

						PoolManager.Pools["Bullet"].Spawn(shell, shellPos.transform.position, shellPos.transform.rotation);
					}

				}
			}


		}

		/// <summary>
		/// Blocks aiming, climbing and weapon switching for the whole reload and restores them only
		/// after the closing clip's wait. If the coroutine is cancelled partway, these flags stay
		/// blocked.
		/// </summary>
		private IEnumerator<float> setreload()
		{
			{

				
				isreloading = true;
				canaim = false;
				playercontrol.canclimb = false;
				inventory.CanSwitch = false;
				
					AudioManager.Instance.PlaySFX(toreloadSound, myTransform);

					myanimation[toreloadAnim.name].speed = this.reloadAnimationStateSpeed;
					myanimation.Play(toreloadAnim.name);
				
				if (thirdPersonAnimationController != null)
				{
					thirdPersonAnimationController.SetFloat(Constants.ReloadAnimationSpeedId,this.reloadAnimationStateSpeed - thirdPersonAnimationSpeedCompensator);
					thirdPersonAnimationController.SetTrigger("Reload");
				}

				// At speed 1 the wait is 0.6 of the opening clip's length. At speed 0.8 it is 1.2
				// × 0.6 = 0.72 of the length, so a lower speed waits longer.
				yield return Timing.WaitForSeconds(myanimation[toreloadAnim.name].length * (1f + (1f - reloadAnimationStateSpeed)) * 0.6f);

				

				 Timing.RunCoroutine(ejectshell(shellejectdelay).CancelWithDestroy(gameObject));
				 bulletactivator = currentammo;
				

				// Moves one round per pass from reserve to clip, ending when the clip is full or
				// the reserve runs out. Counts change only after each wait, so a cancelled pass
				// adds nothing.
				while (currentammo != clipSize && ammo >= 1)
				{
					myanimation[reloadonceAnim.name].speed = this.reloadAnimationStateSpeed * this.reloadSpeed;
					myanimation.Play(reloadonceAnim.name);

					if (thirdPersonAnimationController != null)
					{
						thirdPersonAnimationController.SetFloat("reloadOnceAnimationSpeed",this.reloadOnceAnimationStateSpeed *  this.reloadSpeed - thirdPersonAnimationSpeedCompensator);
						thirdPersonAnimationController.SetTrigger("ReloadOnce");
					}

					AudioManager.Instance.PlaySFX(reloadonceSound, myTransform);


					bulletactivator++;

					// Example: clip length 1 s, reloadAnimationStateSpeed 1 and reloadSpeed 2 give
					// 0.5 s per round.
					yield return Timing.WaitForSeconds(myanimation[reloadonceAnim.name].length * (1f + (1f - reloadAnimationStateSpeed)) / this.reloadSpeed);
					ammo--;
					currentammo++;
					inventory.CurrentAmmo = currentammo;
					inventory.UpdateCurrentWeaponAmmo(ammo);
				   
				}
				
					AudioManager.Instance.PlaySFX(reloadlastSound, myTransform);

				   myanimation[reloadlastAnim.name].speed = reloadAnimationStateSpeed;
					myanimation.Play(reloadlastAnim.name);

					if (thirdPersonAnimationController != null)
					{
						thirdPersonAnimationController.SetFloat("reloadEndAnimationSpeed", this.reloadEndAnimationStateSpeed - thirdPersonAnimationSpeedCompensator);
						thirdPersonAnimationController.SetTrigger("ReloadEnd");
					}
				
				yield return Timing.WaitForSeconds(myanimation[reloadlastAnim.name].length * (1f + (1f - reloadAnimationStateSpeed)));
				playercontrol.canclimb = true;
				isreloading = false;
				canaim = true;
				inventory.CanSwitch = true;
			}

		}

		/// <summary>
		/// Shows the muzzle flash at a random roll for 0.05 s, then hides it.
		/// </summary>
		private IEnumerator<float> flashthemuzzle()
		{
			_tempMuzzleRotation.z = Random.Range(0.0f, 360.0f);
			muzzle.transform.localEulerAngles = _tempMuzzleRotation;
			muzzle.gameObject.SetActive(true);
			
			yield return Timing.WaitForSeconds(0.05f);
				muzzle.gameObject.SetActive(false);
		}

		/// <summary>
		/// Shows the flash without hiding it, so something else must turn it off.
		/// </summary>
		private void flashthemuzzleMethod()
		{
			_tempMuzzleRotation.z = Random.Range(0.0f, 360.0f);
			muzzle.transform.localEulerAngles = _tempMuzzleRotation;
			muzzle.gameObject.SetActive(true);
		}

		/// <summary>
		/// Sets retract for 0.5 s, which blocks firing and aiming through Update, while the grenade
		/// thrower object is active.
		/// </summary>
		private IEnumerator<float> setThrowGrenade()
		{

			retract = true;
			grenadethrower.gameObject.SetActive(true);

			_isGrenadeThrowing = true;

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
		/// <summary>
		/// Replaces the reserve count and pushes it to the inventory.
		/// </summary>
		private void pickAmmo(int inventoryAmmo)
		{
			ammo = inventoryAmmo;
			inventory.UpdateCurrentWeaponAmmo(ammo);
			
		}
		public void ThrowGrenade()
		{
			inventory.ThrowGrenade();
			Timing.RunCoroutine(setThrowGrenade().CancelWithDestroy(gameObject));
		}

		public bool HasAuthorityToUse { get; set; }
		public void SetPlayerAuthorityStatus(bool isLocal)
		{
			this.HasAuthorityToUse = isLocal;
		}

		public void InitializePlayerAuthority()
		{
			this.HasAuthorityToUse = true;
		}

		public void UpdateDamage(float damageReceived)
		{
			damage = damageReceived;
		}

		public void UpdateClipSize(int clipSizeReceived)
		{
			clipSize = clipSizeReceived;
		}

		/// <summary>
		/// Expects the Animation component at index 0; any other type there makes the cast throw.
		/// </summary>
		public void SetReferences(System.Collections.Generic.List<UnityEngine.Component> references)
		{
			myanimation = (Animation)references[0];
		}
	}
}
