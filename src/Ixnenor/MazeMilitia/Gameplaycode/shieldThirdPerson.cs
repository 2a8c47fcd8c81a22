/*
 * Drives a shield weapon held in the character's left hand. Each Update reads one-frame input
 * flags, turns the aim input into guarding, and fires, reloads or throws grenades through the
 * shared raycastfire, weaponselector and animation controller references. For the copy with
 * authority, firing, reloading and guarding go ahead only when the animator's chest layer is in
 * the expected state; copies without authority skip that check and replay the action. Guard
 * changes are sent out as string triggers through the inventory and come back through
 * TriggerMethod. Enabling installs the shield animator controller, and disabling restores the
 * stored default.
 */
using System.Collections.Generic;
using MovementEffects;
using PathologicalGames;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class shieldThirdPerson : MonobehaviorBase,IWeaponFunctions
    {
        
        public float speed = 1f;
        public string fireSound = null;
        public string readySound;
        public string reloadSound;
        public int projectilecount = 1;
        /// <summary>
        /// Update sets this to spreadNormal on every frame without a retract and hands it to
        /// weaponfirer at the top of the next Update, so a change lands one frame late.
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
        public AnimationClip reloadAnim = null;
        public AnimationClip readyAnim;
        public AnimationClip guardAnim;
        public AnimationClip unguardAnim;
        public AnimationClip hideAnim;
        public GameObject shell;
        public Transform shellPos;
        public float shellejectdelay;
        public int ammo = 200;
        public int currentammo = 20;
        public int clipSize = 20;
        public Transform muzzle = null;
        public Camera weaponcamera = null;
        public Transform recoilCamera;
        public float runXrotation = 20;
        public float runYrotation = 0;
        Vector3 normalposition;
        Vector3 retractPos;
        Vector3 runposition = Vector3.zero;
        bool canaim = true;
        bool canfire = true;
        bool canreload = true;
        bool retract = false;
        bool isreloading = false;
        public throwgrenade grenadethrower;
        /// <summary>
        /// isguarding is worked out again each frame and compared with lastguarding, which holds
        /// the previous frame's value, so doguard runs only on a frame where guarding flips.
        /// </summary>
        bool isguarding = false;
        bool lastguarding = false;
        public raycastfire weaponfirer = null;
        public playercontroller playercontrol = null;
        public weaponselector inventory = null;
        private Animation myanimation;
        public ThirdPersonAnimationController thirdPersonAnimationController;
        public RuntimeAnimatorController defaultRuntimeAnimatorController;
        public RuntimeAnimatorController shieldAnimatorController;
        
        /// <summary>
        /// Full-path hashes of the chest layer's aim and shield-guard states. They are compared
        /// with the layer 1 state info to decide whether fire, reload, guard and unguard may start.
        /// </summary>
        private int trooperAimHash = Animator.StringToHash("ChestLayer.trooperAim"),
            trooperShieldGuardHash = Animator.StringToHash("ChestLayer.shieldGuard");
        public Transform shieldInLeftHand;
        
        
        private AnimatorStateInfo _currentAnimatorStateInfo;

        public Transform spineAimTransform;
        public IKTargetSetter ikTargetSetter;
        public float unShieldAnimationTime = 1;
        private bool _isGrenadeThrowing;
        private Vector3 _tempMuzzleRotation = Constants.vector3Zero;
        /// <summary>
        /// Setting Canaim also moves the IK. False points the aim at spineAimTransform at once;
        /// true restores the forward axis after 0.5 s, and that delayed call is dropped if the
        /// object is destroyed. Writing the canaim field directly, as Update does, skips this.
        /// </summary>
        public bool Canaim
        {
            get => canaim;
            set
            {
                canaim = value;
                if (thirdPersonAnimationController != null)
                {
                    if (canaim)
                    {
                        this.InvokeActionCancelOnDestroy(ResetIkParams,0.5f);
                    }
                    else
                    {
                        ChangeIkParameters();
                    }  
                }
            }
        }

        /// <summary>
        /// These are one-frame requests: Update clears all four at its end, so a held button must
        /// set them again every frame. AimInput keeps the shield up only while it is renewed.
        /// </summary>
        public bool FireInput { get; set; }
        public bool ReloadInput { get; set; }
        public bool ThrowGrenadeInput { get; set; }
        public bool AimInput { get; set; }
        private void ChangeIkParameters()
        {
            ikTargetSetter.AssignAimAxis(new Vector3(0.7f,-0.4f,1f));
            ikTargetSetter.SetAimTransform(spineAimTransform);
            
        }

        private void ResetIkParams()
        {
            ikTargetSetter.AssignAimAxis(Constants.vector3Forward);
            ikTargetSetter.SetAimIKParameters();
        }

        /// <summary>
        /// Hooks TriggerMethod to stateChangeTrigger so that Shield and UnShield triggers raised
        /// elsewhere reach Guard and UnGuard.
        /// </summary>
        void Awake()
        {
            var weaponCommonProperties = GetComponent<WeaponCommonProperties>();
            weaponCommonProperties.SetAmmoCount(currentammo,ammo);
            weaponCommonProperties.Damage = damage;
            weaponCommonProperties.RegisterWeaponFunctions(this, false);
            weaponCommonProperties.stateChangeTrigger += TriggerMethod;
            normalposition = myTransform.localPosition;
            retractPos = normalposition;

            runposition = normalposition;
        }

        void OnDestroy()
        {
            if (GetComponent<WeaponCommonProperties>() != null)
            {
                GetComponent<WeaponCommonProperties>().ammoCountUpdated -= UpdateAmmoCount;
            }
        }

        public void UpdateAmmoCount(int currentAmmo, int totalAmmo)
        {
            currentammo = currentAmmo;
            ammo = totalAmmo;
        }


        /// <summary>
        /// lastguarding is synced before onstart so the first Update does not see a guard change.
        /// </summary>
        void Start()
        {
            lastguarding = isguarding;
            onstart();

        }
        /// <summary>
        /// The current override controller is saved as the default before the shield controller
        /// replaces it, so OnDisable can put it back.
        /// </summary>
        private void GetDefaultRunTimeAnimatorController()
        {
            defaultRuntimeAnimatorController = thirdPersonAnimationController.overrideController;
        }

        /// <summary>
        /// Guard state is cleared on every enable so the shield starts lowered. The controller swap
        /// waits 0.05 s and is dropped if the object is destroyed first.
        /// </summary>
        void OnEnable()
        {
            lastguarding = false;
            isguarding = false;
            shieldInLeftHand.gameObject.SetActive(true);
            if (_isGrenadeThrowing)
            {
                _isGrenadeThrowing = false;
            }
            this.InvokeActionCancelOnDestroy(ChangeAnimation,0.05f);
        }

        private void ChangeAnimation()
        {
            if (thirdPersonAnimationController!=null)
            {
                // The swap, and the capture of the default, happen only when the animator is not
                // already using shieldAnimatorController.
                var haveDifferentController = thirdPersonAnimationController.animator.runtimeAnimatorController != shieldAnimatorController;
                if (haveDifferentController)
                {
                    GetDefaultRunTimeAnimatorController();
                    thirdPersonAnimationController.SetRuntimeAnimatorController(shieldAnimatorController);
                }
            }
        }


        /// <summary>
        /// While a grenade throw is running, the default controller is not restored, so the shield
        /// controller stays in place. The unguard trigger and the forward aim axis are applied
        /// either way.
        /// </summary>
        void OnDisable()
        {
            shieldInLeftHand.gameObject.SetActive(false);
            TriggerUnGuardAnimation();
            if (thirdPersonAnimationController!=null&&!_isGrenadeThrowing)
            {
                thirdPersonAnimationController.SetRuntimeAnimatorController(defaultRuntimeAnimatorController);
            }
        }
        void Update()
        {

            
            // Copies without authority ignore input here and act only when fire, reload, Guard or
            // UnGuard are called on them.
            if (!HasAuthorityToUse)
            {
                return;
            }
            // A manual reload is accepted only when the clip is not full and reserve ammo remains.
            if (ReloadInput && currentammo != clipSize && ammo > 0)
            {
                reload();
            }

            weaponfirer.Inaccuracy = inaccuracy;
            // Grenades are rate-limited through the inventory's lastGrenade time. With lastGrenade
            // at 10.0, the next throw is allowed once timeSinceLevelLoad passes 11.0.
            if (ThrowGrenadeInput && inventory.grenade > 0 && (Time.timeSinceLevelLoad > inventory.lastGrenade + 1))
            {
                inventory.lastGrenade = Time.timeSinceLevelLoad;
                ThrowGrenade();
            }
            // retract is true during a grenade throw and overrides the aim input: no firing,
            // aiming or guarding.
            if (retract)
            {
                canfire = false;
                canaim = false;
                isguarding = false;
            }
            else
            {
                // Holding aim raises the shield and blocks firing for that frame.
                if (AimInput)
                {
                    isguarding = true;
                    canfire = false;
                }
                else
                {
                    isguarding = false;
                    canfire = true;
                }
                inaccuracy = spreadNormal;
            }


            if (isguarding != lastguarding)
            {
                doguard();
            }
            // With an empty clip and reserve left, a reload is tried every frame until one starts.
            // With no reserve, firing is blocked and the fire input only plays a dry-fire sound.
            if (currentammo == 0 | currentammo <= 0)
            {
                if (ammo <= 0)
                {
                    canfire = false;
                    canreload = false;


                    if (FireInput)
                    {
                        AudioManager.Instance.PlaySFX("dryfire",myTransform, 100f);

                    }
                }
                else
                {
                    canreload = true;
                    reload();


                }
            }
            // The crosshair shows only when the weapon can fire, is not reloading and is not
            // guarding.
            if (!isreloading && canfire)
            {
                if (isguarding)
                {
                    inventory.ShowAim(false);
                }
                else
                {
                    inventory.ShowAim(true);
                }

                if (FireInput)
                {
                    fire();

                }
            }
            else
            {
                inventory.ShowAim(false);
            }
            
            lastguarding = isguarding;

            FireInput = false;
            ReloadInput = false;
            ThrowGrenadeInput = false;
            AimInput = false;
        }

        public void doRetract()
        {
        }
        /// <summary>
        /// Pushes the weapon's stats into the shared raycastfire and the ammo into the inventory.
        /// It runs from Start and from doNormal, so later changes to damage or range reach the
        /// firer only through one of those. If it is called during a reload, it restarts the reload
        /// instead of playing the ready sound.
        /// </summary>
        void onstart()
        {

            weaponfirer.Inaccuracy = inaccuracy;
            weaponfirer.damage = damage;
            weaponfirer.Range = range;
            weaponfirer.force = force;
            weaponfirer.projectilecount = projectilecount;
            inventory.InitCurrentWeaponAmmo(ammo);
            inventory.ShowAim(false);

            if (isreloading)
            {
                reload();
                

            }
            else
            {
                AudioManager.Instance.PlaySFX(readySound, myTransform, 100f);
                canaim = true;
                canfire = true;
                inventory.ShowAim(true);

            }
        }

        /// <summary>
        /// A shot goes through only when layer 1 is in the aim state, so shots are refused while
        /// the shield is up or another chest animation plays. With authority, an empty clip turns
        /// the shot into a reload. Each shot flashes the muzzle, fires through weaponfirer, plays
        /// the sound and the legacy fire clip, sets the Fire trigger, lowers the ammo count and
        /// ejects a shell.
        /// </summary>
        public void fire()
        {
            _currentAnimatorStateInfo = thirdPersonAnimationController
                    .animator.GetCurrentAnimatorStateInfo(1);

            if (_currentAnimatorStateInfo.fullPathHash == trooperAimHash || !HasAuthorityToUse)
            {
                if (currentammo <= 0 && HasAuthorityToUse)
                {
                    reload();
                    return;
                }
                var rnd = Random.Range(-0.05f, -0.01f);
                flashthemuzzleMethod();
                weaponfirer.fire();

                AudioManager.Instance.PlaySFX(fireSound,myTransform, 100f);
                myanimation[fireAnim.name].speed = fireAnimSpeed;
                myanimation.Play(fireAnim.name);
                if (thirdPersonAnimationController!=null)
                {
                    thirdPersonAnimationController.SetTrigger("Fire");
                }
                
                currentammo--;
                inventory.CurrentAmmo = currentammo;
                ejectshellMethod();
            }

        }

        /// <summary>
        /// Uses the same layer 1 aim-state gate as fire. Because &amp;&amp; binds tighter than ||,
        /// the inner condition is (canreload &amp;&amp; !isreloading) || no authority, so copies
        /// without authority always replay the reload. The length of the legacy reloadAnim clip
        /// sets how long the reload lasts.
        /// </summary>
        public void reload()
        {
            _currentAnimatorStateInfo = thirdPersonAnimationController
                .animator.GetCurrentAnimatorStateInfo(1);


            if (_currentAnimatorStateInfo.fullPathHash == trooperAimHash || !HasAuthorityToUse)
            {
                if (canreload && !isreloading||!HasAuthorityToUse)
                {
                    inventory.ReloadWeapon();
                    Timing.RunCoroutine(setreload(myanimation[reloadAnim.name].length).
                        CancelWithDestroy(gameObject));
                    AudioManager.Instance.PlaySFX(reloadSound, myTransform, 100f);

                    if (thirdPersonAnimationController!=null)
                    {
                        thirdPersonAnimationController.SetTrigger("Reload");
                    }
                
                    myanimation.Play(reloadAnim.name);
                }
            }
        }

        /// <summary>
        /// Runs the start-up setup again, so weaponfirer and the inventory read the current stats.
        /// </summary>
        public void doNormal()
        {

            onstart();

        }


        IEnumerator<float> ejectshell(float waitTime)
        {
            yield return Timing.WaitForSeconds(waitTime);
            
                var tmpshell = PoolManager.Pools["Bullet"].Spawn(shell,shellPos.transform.position,
                    shellPos.transform.rotation).gameObject;
                tmpshell.GetComponent<Rigidbody>().AddRelativeForce(new Vector3(30, 80, 0));
                tmpshell.GetComponent<Rigidbody>().AddRelativeTorque(new Vector3(500, 20, 800));
               
            
        }

        IEnumerator<float> deactivateShell(float waitTime)
        {
            yield return Timing.WaitForSeconds(waitTime);
            
        }
        /// <summary>
        /// Only the copy with authority spawns a shell from the Bullet pool at shellPos.
        /// </summary>
        private void ejectshellMethod()
        {
            if (HasAuthorityToUse)
            {    
                PathologicalGames.PoolManager.Pools["Bullet"].Spawn(shell,shellPos.transform.position,
                    shellPos.transform.rotation);
                
            }
        }
        /// <summary>
        /// Climbing, weapon switching and aiming stay locked for the whole reload. Ammo moves at
        /// the halfway point, and the locks lift at the end. Clamp gets the same value and minimum,
        /// so addition is min(clipSize - oldammo, ammo). With clipSize 20, oldammo 5 and ammo 10,
        /// 15 is clamped to 10, which leaves 15 in the clip and an empty reserve.
        /// </summary>
        IEnumerator<float> setreload(float waitTime)
        {
            playercontrol.canclimb = false;
            inventory.CanSwitch = false;
            int oldammo = currentammo;
            isreloading = true;
            Canaim = false;
            yield return Timing.WaitForSeconds(waitTime * 0.5f);
            int addition = Mathf.Clamp(clipSize - oldammo,clipSize-oldammo,ammo);
            currentammo += addition;
            inventory.CurrentAmmo = currentammo;
            ammo -= addition;
            inventory.UpdateCurrentWeaponAmmo(ammo);
            yield return Timing.WaitForSeconds(waitTime * 0.5f);

            isreloading = false;
            Canaim = true;
            inventory.CanSwitch = true;
            playercontrol.canclimb = true;
        }

        IEnumerator<float> flashthemuzzle()
        {
            muzzle.transform.localEulerAngles = new Vector3(0, 0, Random.Range(0f, 360f));
            muzzle.gameObject.SetActive(true);
            yield return Timing.WaitForSeconds(0.05f);
            muzzle.gameObject.SetActive(false);
        }
        /// <summary>
        /// Gives each flash a random roll around z by reusing _tempMuzzleRotation rather than
        /// building a new Vector3. Only z is written, so x and y keep their initial values.
        /// </summary>
        private void flashthemuzzleMethod()
        {
            _tempMuzzleRotation.z = Random.Range(0f, 360f);
            muzzle.transform.localEulerAngles = _tempMuzzleRotation;
            muzzle.gameObject.SetActive(true);
            
        }

        /// <summary>
        /// The throw hides the shield and blocks other actions for 0.5 s. _isGrenadeThrowing is
        /// cleared when the throw ends and in OnEnable.
        /// </summary>
        IEnumerator<float> setThrowGrenade()
        {
            retract = true;
            grenadethrower.gameObject.SetActive(true);
            _isGrenadeThrowing = true;
            if (thirdPersonAnimationController!=null)
            {
                thirdPersonAnimationController.SetTrigger("GT");
                
            }
            grenadethrower.throwstuff();
            shieldInLeftHand.gameObject.SetActive(false);

            yield return Timing.WaitForSeconds(0.5f);
            shieldInLeftHand.gameObject.SetActive(true);
            _isGrenadeThrowing = false;
            retract = false;
            // canaim is set through the field, so the delayed IK reset in the Canaim setter does
            // not run here.
            canaim = true;
            grenadethrower.gameObject.SetActive(false);
            
            
            
        }

        /// <summary>
        /// Replaces the reserve with the given count rather than adding to it, then updates the
        /// inventory.
        /// </summary>
        private void pickAmmo(int inventoryAmmo)
        {
            ammo = inventoryAmmo;
            inventory.UpdateCurrentWeaponAmmo(ammo);
        }

        /// <summary>
        /// Guard changes are ignored while reloading. Update still stores lastguarding during the
        /// reload, so an aim held through the reload does not raise the shield afterwards unless
        /// the aim input flips again.
        /// </summary>
        void doguard()
        {
            
            

            if (isguarding)
            {
                if (!isreloading)
                {
                    Guard();
                }
            }
            else
            {
                if (!isreloading)
                {
                    UnGuard();

                }
            }


        }

        
        /// <summary>
        /// Unguarding needs layer 1 to be in the shield-guard state. If the animator is still
        /// blending into that state, isguarding is forced back to true. Update then stores true in
        /// lastguarding, so the next frame without aim input sees the change again and retries.
        /// </summary>
        void UnGuard()
        {
            _currentAnimatorStateInfo = thirdPersonAnimationController.animator.GetCurrentAnimatorStateInfo(1);
            if (_currentAnimatorStateInfo.fullPathHash == trooperShieldGuardHash || !HasAuthorityToUse)
            {
                if (HasAuthorityToUse)
                {
                    inventory.StateChangeTrigger("UnShield");
                    
                }
                TriggerUnGuardAnimation();
            }
            else if (thirdPersonAnimationController.animator.GetNextAnimatorStateInfo(1).fullPathHash == trooperShieldGuardHash)
            {
                isguarding = true;
            }
        }

        /// <summary>
        /// Raising the shield also tilts the IK aim axis; TriggerUnGuardAnimation restores the
        /// forward axis.
        /// </summary>
        private void TriggerGuardAnimation()
        {
            if (thirdPersonAnimationController!=null)
            {
                thirdPersonAnimationController.SetTrigger("Shield");
            }
            ikTargetSetter.AssignAimAxis(new Vector3(-0.8f,-0.8f,1f));
        }

        private void TriggerUnGuardAnimation()
        {
            if (thirdPersonAnimationController!=null)
            {
                thirdPersonAnimationController.SetTrigger("Unshield");
            }
            ikTargetSetter.AssignAimAxis(Constants.vector3Forward);
        }
        /// <summary>
        /// Guarding is refused until the shield controller is installed, which OnEnable does after
        /// 0.05 s. Clearing isguarding lets Update retry on the next frame that aim is held. With
        /// authority, layer 1 must be in the aim state, and the change is then sent out through the
        /// inventory as Shield.
        /// </summary>
        void Guard()
        {
            if (thirdPersonAnimationController.animator.runtimeAnimatorController != shieldAnimatorController)
            {
                isguarding = false;
                return;
            }
            
            _currentAnimatorStateInfo = thirdPersonAnimationController.animator.GetCurrentAnimatorStateInfo(1);
            if (_currentAnimatorStateInfo.fullPathHash == trooperAimHash || !HasAuthorityToUse)
            {

                TriggerGuardAnimation();
                if (HasAuthorityToUse)
                {
                    inventory.StateChangeTrigger("Shield");
                    
                }
            }
        }

        /// <summary>
        /// The grenade is taken from the inventory before the throw coroutine starts; the coroutine
        /// is cancelled if the object is destroyed.
        /// </summary>
        public void ThrowGrenade()
        {
            inventory.ThrowGrenade();
            Timing.RunCoroutine(setThrowGrenade().CancelWithDestroy(gameObject));
        }

        public bool HasAuthorityToUse { get; set; }

        /// <summary>
        /// isLocal sets authority. Only a copy with authority reads input in Update, checks
        /// animator states before acting, spawns shells and forwards guard triggers.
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
        /// Only the field changes here; weaponfirer keeps the old damage until onstart runs again.
        /// </summary>
        public void UpdateDamage(float damageReceived)
        {
            damage = damageReceived;
            
        }

        /// <summary>
        /// The new size affects the fill amount of the next reload and the full-clip check in
        /// Update; currentammo is not adjusted.
        /// </summary>
        public void UpdateClipSize(int clipSizeReceived)
        {
            clipSize = clipSizeReceived;
        }

        /// <summary>
        /// Expects the first reference to be the legacy Animation that plays the fire and reload
        /// clips, and the last to be the visual model. Passing false to SetParent keeps the model's
        /// local values, which are then reset so it sits exactly on the shield hand.
        /// </summary>
        public void SetReferences(List<Component> references)
        {
            myanimation = (Animation) references[0];
            var weaponTransform = references[references.Count - 1].transform;
            weaponTransform.SetParent(shieldInLeftHand,false);
            weaponTransform.localPosition = Constants.vector3Zero;
            weaponTransform.localRotation = Constants.quaternionIdentity;
            weaponTransform.localScale = Constants.vector3One;

        }
        
        /// <summary>
        /// Receives string triggers from stateChangeTrigger. Unknown strings are ignored, and a
        /// null string would throw on Equals.
        /// </summary>
        public void TriggerMethod(string trigger)
        {
            if(trigger.Equals("Shield"))
            {
                Guard();
            }
            else if (trigger.Equals("UnShield"))
            {
                UnGuard();
            }
            
        }
      
    }
}
