/*
 * Drives a minigun weapon in third person by reading input flags that another component sets each
 * frame. Update turns those flags into barrel spin, aim spread, firing, reloading and grenade
 * throws, then clears them. Firing and reloading are refused while the animator's layer-1 state is
 * the fire or reload state, so those animations pace the gun. Reload runs as a timed coroutine
 * that moves ammo from the reserve into the clip halfway through. SetReferences must supply the
 * Animation, clip and barrel objects before Start and OnEnable can use them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MovementEffects;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class minigunThirdPerson : MonobehaviorBase,IWeaponFunctions

    {
        public float speed = 1;

    public string fireSound;
    public string servosound;
    public string readySound;
    public string reloadSound;

    public Transform barrels;
    private float barrelsrotatespeed;
    private float wantedspeed;
    private float wantedpitch;
    private float pitchspeed;

    public int ammoToReload = 20;
    public int projectilecount = 1;
    public float inaccuracy = 0.02f;
    public float spreadNormal = 0.08f;
    public float spreadAim = 0.02f;
    public float force = 500f;
    public float damage = 50f;
    public float range;
    public float smoothdamping = 2;
    public float recoil = 5;

    public AnimationClip fireAnim;
    public float fireAnimSpeed = 1.1f;
    public AnimationClip reloadAnim;
    public AnimationClip readyAnim;
    public AnimationClip hideAnim;
    public GameObject shell;
    public Transform shellPos;
    public float shellejectdelay = 0;
    public int ammo = 200;
    public int currentammo = 20;
    public int clipSize = 20;

    public Transform muzzle;
    private float nextshot;
    public float shotinterval = 0.2f;
    public float runXrotation = 20;
    public float runYrotation;

    private bool canaim = true;
    private bool canfire;
    private bool canreload = true;
    private bool retract;
    private bool isreloading;

    public throwgrenade grenadethrower;
    public raycastfire weaponfirer;
    public playercontroller playercontrol;
    public weaponselector inventory;
    private Animation myanimation;
    
    // AnimationController through code
    public ThirdPersonAnimationController thirdPersonAnimationController;
    private AnimatorStateInfo _currentAnimtionStateInfo;
    private int trooperFireHash = Animator.StringToHash("ChestLayer.trooperFire");
    private int trooperReloadHash = Animator.StringToHash("ChestLayer.trooperReload");
    public float fireAnimationStateSpeed = 1f;
    public float reloadAnimationStateSpeed = 1f;
    public float thirdPersonAnimationSpeedCompensator = .1f;

    // GunClip
    public Transform gunClipTransform;
    public Transform defaultClipTransform;
    public float gunClipPositionSetTimeAfterReload;
    public float gunClipPositionResetTimeAfterReload;


    /// <summary>
    /// Gives the shared weapon component its starting ammo and damage and registers this object's
    /// weapon functions with it. The aim, retract and run positions all start equal to the resting
    /// local position, so the pose offsets begin at zero.
    /// </summary>
    void Awake()

    {
        WeaponCommonProperties weaponCommonProperties = GetComponent<WeaponCommonProperties>();
        weaponCommonProperties.SetAmmoCount(currentammo, ammo);
        weaponCommonProperties.Damage = damage;
        weaponCommonProperties.RegisterWeaponFunctions(this, false);

        normalposition = myTransform.localPosition;
        aimposition = normalposition;
        retractPos = normalposition;
        runposition = normalposition;
    }
    /// <summary>
    /// Detaches UpdateAmmoCount from the shared component's ammoCountUpdated event, and only when
    /// that component is still present.
    /// </summary>
    void OnDestroy() {
        if (GetComponent<WeaponCommonProperties>() != null) {
            GetComponent<WeaponCommonProperties>().ammoCountUpdated -= UpdateAmmoCount;
        }
    }
    public bool FireInput { get; set; }
    public bool ReloadInput { get; set; }
    public bool ThrowGrenadeInput { get; set; }
    public bool AimInput { get; set; }
    /// <summary>
    /// Takes the clip and reserve counts from the shared weapon component so this copy matches it.
    /// </summary>
    public void UpdateAmmoCount(int currentAmmo, int totalAmmo) {
        currentammo = currentAmmo;
        ammo = totalAmmo;
    }

    void SetRuntimeAnimatorController() {
        if (thirdPersonAnimationController != null) {
            thirdPersonAnimationController.SetDefaultRuntimeAnimatorController();
        }
    }

    /// <summary>
    /// Shows the default magazine and hides the separate reload magazine. If the legacy Animation
    /// is already assigned, it samples the reload clip at its last frame so the gun appears in its
    /// reloaded pose.
    /// </summary>
    void OnEnable()
    {
        SetRuntimeAnimatorController();
        defaultClipTransform.gameObject.SetActive(true);
        if (gunClipTransform != null) {
            gunClipTransform.gameObject.SetActive(false);
        }
        if (myanimation != null) {
            myanimation.Play(reloadAnim.name);
            myanimation[reloadAnim.name].normalizedTime = 1;
            myanimation.Sample();
        }
    }
    
    /// <summary>
    /// Hides both magazines and sets the animator's reload and fire speed parameters back to 1, so
    /// another weapon's animations are not left at this gun's speeds.
    /// </summary>
    void OnDisable() {
        defaultClipTransform.gameObject.SetActive(false);
        if (gunClipTransform != null) {
            gunClipTransform.gameObject.SetActive(false);
        }

        if (thirdPersonAnimationController != null) {
            thirdPersonAnimationController.SetFloat(Constants.ReloadAnimationSpeedId,1);
            thirdPersonAnimationController.SetFloat(Constants.FireAnimationSpeedId,1);
        }
    }

    private Vector3 gunclipStartingLocalPosition;

    /// <summary>
    /// Saves the reload magazine's resting position so ResetGunClipPosition can restore it.
    /// myanimation must already be set by SetReferences, because it is stopped here.
    /// </summary>
    void Start()
    {
        if (gunClipTransform != null) {
            gunclipStartingLocalPosition = gunClipTransform.localPosition;
        }
        startingLocalRotation = myTransform.localEulerAngles;
        myanimation.Stop();
        onstart();
    }



    /// <summary>
    /// Only the holder with authority acts on input. All four input flags are cleared at the end,
    /// so each one counts for a single frame.
    /// </summary>
    void Update()
    {
        
        if (!HasAuthorityToUse) return;

        if (ReloadInput && currentammo != clipSize && ammo > 0)

        {
            
            reload();
        }
        // A grenade needs at least one in the inventory and more than one second since the last
        // throw.
        if (ThrowGrenadeInput && inventory.grenade > 0 && Time.timeSinceLevelLoad > inventory.lastGrenade + 1)

        {
            
            inventory.lastGrenade = Time.timeSinceLevelLoad;

            ThrowGrenade();
        }

        // Firing is only possible while aiming. Aiming spins the barrels up and narrows the
        // spread, and releasing aim lets them spin down.
        if (retract)
        {
            canfire = false;
            canaim = false;
        }
        else if (AimInput && canaim)

        {
            canfire = true;
            // Each frame moves wantedspeed a fraction of the way toward the target, about twice
            // deltaTime of the gap. At 60 fps that is about 3% per frame toward 600, so spin-up
            // takes a few seconds.
            wantedspeed = FastImplementations.Lerp(wantedspeed, barrelsrotatespeed, Time.deltaTime * 2);
            wantedpitch = FastImplementations.Lerp(wantedpitch, pitchspeed, Time.deltaTime * 2);

            barrels.Rotate(barrelrotatedirection * Time.deltaTime * wantedspeed);
            
            inaccuracy = spreadAim;

            // The targets are set after the lerp, so the first aimed frame still eases from the
            // old target.
            barrelsrotatespeed = 600f;
            pitchspeed = 1f;
            
        }
        else
        {
            canfire = false;

            barrels.Rotate(barrelrotatedirection * Time.deltaTime * wantedspeed);
            
            inaccuracy = spreadNormal;
            barrelsrotatespeed = 0;
            pitchspeed = 0.3f;
            wantedspeed = FastImplementations.Lerp(wantedspeed, barrelsrotatespeed, Time.deltaTime * 2);
            wantedpitch = FastImplementations.Lerp(wantedpitch, pitchspeed, Time.deltaTime * 2);
            
        }

        // The servo sound plays only while the barrels turn at 10 or more, and its pitch follows
        // wantedpitch.
        if (wantedspeed >= 10)
        { 
            AudioManager.Instance.PlaySFXIfNotPlaying(servosound, myTransform, 100);
            AudioManager.Instance.ChangePitch(servosound, wantedpitch);
        }
        else
        {
            AudioManager.Instance.StopAudio(servosound);
        }

        //Transform reload
        if (currentammo == 0 || currentammo <= 0)

        {

            if (ammo <= 0)
            {
                canfire = false;
                canreload = false;
                if (FireInput)

                {
                    AudioManager.Instance.PlaySFX("dryfire", myTransform, 100);
                }
            }
            else
            {
                canreload = true;
                reload();
            }
        }

        // The crosshair shows only while the gun can fire and is not reloading.
        if (!isreloading && canfire)

        {
            inventory.ShowAim(true);

            if (FireInput && canfire)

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
    /// Copies the firing settings into the raycast firer and resets the inventory display. A reload
    /// that was still pending resumes here, otherwise the ready sound plays and aiming is allowed.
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
        myanimation.Stop();
        if (isreloading)
        {

            reload();
        }
        else
        {
            AudioManager.Instance.PlaySFX(readySound, myTransform, 100);
            canaim = true;
        }
    }

    /// <summary>
    /// Only the holder with authority skips the shot while the fire or reload state is playing, or
    /// reloads on an empty clip. For other holders the shot's effects still play and the count
    /// still drops.
    /// </summary>
    public void fire()

    {

        // we should check here if trooperFire animation or trooperReload is playing
        if (thirdPersonAnimationController != null) {
            _currentAnimtionStateInfo = thirdPersonAnimationController.animator.GetCurrentAnimatorStateInfo(1);
        }
        if((_currentAnimtionStateInfo.fullPathHash == trooperFireHash || _currentAnimtionStateInfo.fullPathHash == trooperReloadHash) && HasAuthorityToUse)
        {
            // Skip firing animation since the animation is occuring
            return;
        }
        
        if (HasAuthorityToUse) {
            if (currentammo <= 0) {
                reload();
                return;
            }
        }

        flashthemuzzleMethod();
        // Inaccuracy is copied on every shot because Update switches it between spreadAim and
        // spreadNormal.
        weaponfirer.Inaccuracy = inaccuracy;
        weaponfirer.fire();

        //Play fire audio
        AudioManager.Instance.PlaySFX(fireSound, myTransform, 100);
        //Play fire animation
            if (thirdPersonAnimationController != null) {
                // The animation speed is the fire-state speed times fireAnimSpeed, less the
                // compensator. With the defaults this is 1 × 1.1 − 0.1 = 1.0.
                thirdPersonAnimationController.SetFloat(Constants.FireAnimationSpeedId,fireAnimationStateSpeed*fireAnimSpeed-thirdPersonAnimationSpeedCompensator);
                thirdPersonAnimationController.SetTrigger("Fire");
            }
        currentammo--;

        inventory.CurrentAmmo = currentammo;

        //eject shell
        ejectshellMethod();
    }

    /// <summary>
    /// Refused while the fire or reload animation state plays for the holder with authority, when
    /// reloading is blocked, or when a reload is already running.
    /// </summary>
    public void reload()

    {
        // we should check here if trooperFire animation or trooperReload is playing
        if (thirdPersonAnimationController != null) {
            _currentAnimtionStateInfo = thirdPersonAnimationController.animator.GetCurrentAnimatorStateInfo(1);
        }
        if((_currentAnimtionStateInfo.fullPathHash == trooperFireHash || _currentAnimtionStateInfo.fullPathHash == trooperReloadHash) && HasAuthorityToUse)
        {
            // Skip reload animation since the animation is occuring
            return;
        }
        
        if (!canreload) return;
        if (isreloading) return;

        inventory.ReloadWeapon();

        // The coroutine time stretches the clip length as the speed drops below 1. For example, a
        // 2 s clip at speed 0.8 waits 2 × (1 + 0.2) = 2.4 s. CancelWithDestroy stops the coroutine
        // if this object is destroyed.
        MovementEffects.Timing.RunCoroutine(MECExtensionMethods.CancelWithDestroy(setreload(myanimation[reloadAnim.name].length * (1 + (1 - reloadAnimationStateSpeed))), gameObject));

        AudioManager.Instance.PlaySFX(reloadSound, myTransform, 100);
        myanimation[reloadAnim.name].speed = reloadAnimationStateSpeed;
        myanimation.Play(reloadAnim.name);

        if (thirdPersonAnimationController != null) {
            thirdPersonAnimationController.SetFloat(Constants.ReloadAnimationSpeedId,reloadAnimationStateSpeed - thirdPersonAnimationSpeedCompensator);
            thirdPersonAnimationController.SetTrigger("Reload");

            // These timers swap the default magazine for the separate reload magazine and back at
            // set points in the reload animation. They run only when an animator controller is
            // assigned.
            Invoke("SetGunClipPosition",gunClipPositionSetTimeAfterReload);
            Invoke("ResetGunClipPosition",gunClipPositionResetTimeAfterReload);
        }

    }

    /// <summary>
    /// Puts the separate magazine at its reload position and hides the one attached to the gun.
    /// </summary>
    void SetGunClipPosition() {
        defaultClipTransform.gameObject.SetActive(false);
        if (gunClipTransform != null) {
            gunClipTransform.gameObject.SetActive(true);
            gunClipTransform.localPosition = reloadLocalPositionOfGunClip;
        } 
    }
    /// <summary>
    /// Shows the default magazine again and returns the separate one to the position saved in
    /// Start.
    /// </summary>
    void ResetGunClipPosition() {
        defaultClipTransform.gameObject.SetActive(true);
        if (gunClipTransform != null) {
            gunClipTransform.gameObject.SetActive(false);
            gunClipTransform.localPosition = gunclipStartingLocalPosition;
        }
        
    }
    
    public void doNormal()
    {
        onstart();
    }

    /// <summary>
    /// Waits, then takes a shell from the "Bullet" pool and throws it sideways and upward with
    /// spin.
    /// </summary>
    private IEnumerator<float> ejectshell(float waitTime)
    {
        yield return Timing.WaitForSeconds(waitTime);
        GameObject ejectedShell = PoolManager.Pools["Bullet"].Spawn(shell, shellPos.transform.position, shellPos.transform.rotation).gameObject;
        ejectedShell.GetComponent<Rigidbody>().AddRelativeForce(-30f, 80f, 0f);
        ejectedShell.GetComponent<Rigidbody>().AddRelativeTorque(-500f, 20f, 400f);
    }

    /// <summary>
    /// Spawns a shell from the "Bullet" pool at shellPos with no delay and no added force, and only
    /// for the holder with authority.
    /// </summary>
    private void ejectshellMethod()
    {
        if (HasAuthorityToUse)
        {
            PoolManager.Pools["Bullet"].Spawn(shell, shellPos.transform.position, shellPos.transform.rotation);
        }
    }

    /// <summary>
    /// Climbing, weapon switching and aiming are blocked for the whole wait, and the ammo moves at
    /// the halfway point.
    /// </summary>
    IEnumerator<float> setreload(float waitTime)
    {
        playercontrol.canclimb = false;
        inventory.CanSwitch = false;
        int oldammo = currentammo;
        isreloading = true;
        canaim = false;
        yield return Timing.WaitForSeconds(waitTime * 0.5f);
        // The clamp's lower bound equals the value, so the result is the space left in the clip,
        // capped by the reserve. For example, clipSize 20, 5 in the clip and 8 in reserve: 15 is
        // capped to 8, giving 13 in the clip and 0 in reserve.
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

    /// <summary>
    /// Shows the muzzle flash at a random roll for 0.05 s and then hides it.
    /// </summary>
    IEnumerator<float> flashthemuzzle()
    {
        muzzle.localEulerAngles = new Vector3 (0, 0, UnityEngine.Random.Range (0f, 360f));
        muzzle.gameObject.SetActive (true);
        yield return Timing.WaitForSeconds(0.05f);
        muzzle.gameObject.SetActive (false);
    }
    
    private Vector3 _tempMuzzleRotation = Vector3.zero;
    /// <summary>
    /// Reuses a single vector so that no new one is made on each shot, and sets only the roll
    /// before showing the flash.
    /// </summary>
    private void flashthemuzzleMethod()
    {
        _tempMuzzleRotation.z = UnityEngine.Random.Range(0f, 360f);
        muzzle.transform.localEulerAngles = _tempMuzzleRotation;
        muzzle.gameObject.SetActive(true);
    }

    /// <summary>
    /// Sets retract so Update blocks aiming and firing, then starts the throw. It disables this
    /// whole object for 0.5 s, which runs OnDisable and later OnEnable, and then restores aiming.
    /// </summary>
    IEnumerator<float> setThrowGrenade()
    {
        retract = true;
        grenadethrower.gameObject.SetActive (true);
        if (thirdPersonAnimationController != null) {
            thirdPersonAnimationController.SetTrigger("GT");
        }       
        grenadethrower.throwstuff();
        gameObject.SetActive (false);
        yield return Timing.WaitForSeconds(0.5f);
        gameObject.SetActive (true);
        retract = false;
        canaim = true;
        grenadethrower.gameObject.SetActive (false);
    }

    /// <summary>
    /// Sets the reserve ammo to the inventory's count and sends it back to the inventory.
    /// </summary>
    private void pickAmmo(int inventoryAmmo)

    {
        ammo = inventoryAmmo;
        inventory.UpdateCurrentWeaponAmmo(ammo);
    }

    public void ThrowGrenade()

    {
        inventory.ThrowGrenade();
        MovementEffects.Timing.RunCoroutine(MECExtensionMethods.CancelWithDestroy(setThrowGrenade(), gameObject));
    }

    public bool HasAuthorityToUse { get; set; }

    /// <summary>
    /// Authority belongs only to the local player's copy and gates input, reload checks and shell
    /// spawning.
    /// </summary>
    public void SetPlayerAuthorityStatus(bool isLocal) {
        HasAuthorityToUse = isLocal;
    }

    public void InitializePlayerAuthority() {
        HasAuthorityToUse = true;
    }

    public void UpdateDamage(float damageReceived) {
        damage = damageReceived;
    }
    
    
    public void UpdateClipSize(int clipSizeReceived) {
        clipSize = clipSizeReceived;
    }

    /// <summary>
    /// The references list needs at least three entries in a fixed order: the Animation at index 0,
    /// the default magazine at index 1 and the barrels at index 2. The last entry's object is moved
    /// under gunClipTransform with a zero local position and no rotation.
    /// </summary>
    public void SetReferences(List<Component> references) {
        
        
        myanimation = (Animation)references[0];
        defaultClipTransform = (Transform)references[1];
        var defaultClip = references[references.Count - 1].gameObject;
        defaultClip.transform.SetParent(gunClipTransform,false);
        defaultClip.transform.localPosition = Constants.vector3Zero;
        defaultClip.transform.localRotation = Constants.quaternionIdentity;

        barrels = (Transform)references[2]; // For this particular weapon
    }
}
}
