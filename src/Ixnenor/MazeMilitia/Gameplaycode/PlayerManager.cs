/*
 * Coordinates one player object in a networked maze shooter. It sets up the player's cameras,
 * weapons, health, view and UI components, decides at start whether the object is the local player
 * or a remote copy, and drives death, respawn, round victory and game restart. Outgoing calls go
 * through Mediator, and incoming messages arrive in the Received listener methods, which update
 * animations, counters or visibility. Match totals live in playerMissionProgress and are sent to
 * peers after each change, while playerRoundProgress counts kills since the last death for streak
 * events. The local player is treated as non-local from Start until DelayedInitialization ends
 * several seconds later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using torrelio.ui.mazemilitia;
using MovementEffects;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The methods grouped under the two participant regions implement these interfaces; the first
    /// group mostly forwards local actions to Mediator, the second holds Initialization.
    /// </summary>
    public class PlayerManager : MonobehaviorBase, IPlayerManagerParticipant, IPlayerParticipant
    {
        // ReSharper disable InconsistentNaming
        // Player Main configurations
        public CameraController fpsCamera;
        public CameraController thirdPersonCamera;

        public PlayerAnimationController animationController;

        public PlayerHealth playerHealth;

        public playercontroller fpsController;
        public PlayerId playerId;
        public WeaponManager weaponManager;
        public bl_MiniMapItem miniMapItem;
        public MinimapsItemsController minimapsItemsController;
        public EventRegister eventRegister;
        public PlayerViewManager playerViewManager;
        
        /// <summary>
        /// Seconds DelayedInitialization waits after its fixed 1.2 s pause, plus
        /// serverExtraWaitTime when this is the server's own local player and plus 1 s otherwise.
        /// With defaults that is 6 + 2 = 8 s on the server host and 6 + 1 = 7 s elsewhere.
        /// </summary>
        public float waitTime = 6f;
        public float serverExtraWaitTime = 2f;
        /// <summary>
        /// Uniform scale given to the local player's transform in Start; with 1.8 each axis of
        /// Constants.vector3One becomes 1.8.
        /// </summary>
        public float localPlayerScaleFactor = 1.8f;
        public float playerheight = 5;
        public float deathTimeForce = 200f;
        /// <summary>
        /// Finds a PlayerManager by GameObject name, used to resolve the victim in YouKilledEnemy
        /// and the shooter in MakePlayerDead; it is created as a field initializer, so it exists
        /// before Awake.
        /// </summary>
        public IPlayerObjectProvider playerObjectProvider = new PlayerObjectProviderFromGameManager();
        /// <summary>
        /// Queried by IsRespawnable and by OnTriggerEnter for gate opening; nothing here gives it a
        /// default, so it must be assigned before either runs.
        /// </summary>
        public IPlayerAbilityParameters playerAbilityParameters;
        public bool gameethaydamagenailevanu;

        public PlayerRotation playerRotation;
        public PlayerVerticalRotation playerVerticalRotation;
        public playercontroller playercontroller;
        public Transform aimTarget;
        public GameObject shadow;
        /// <summary>
        /// Players currently reported visible through PlayerVisible, kept without duplicates; its
        /// count drives autoFireRequired.
        /// </summary>
        public List<GameObject> playersInMyView = new List<GameObject>();
        public PlayerDetector playerDetector;
        public PlayerDamageHandler damageHandler;
        public PlayerUiManager playerUiManager;
        public RagdollController ragdollController;
        public PropackEffector propackEffector;
        public PlayerConfig playerConfig;
        public WeaponsInputTrigger inputTrigger;
        public PlayerCollisionResponse playerCollisionResponse;
        public PlayerBoneColliderManager playerBoneColliderManager;
        public PlayerHighlighter playerHighlighter;
        public GamePlayEventSync gamePlayEventSync;
        
        /// <summary>
        /// Seconds between StartDeadAnimation and StopAnimator when DeadAnimation runs.
        /// </summary>
        [SerializeField]
        private float _deathAnimationLength = 1.15f;
        /// <summary>
        /// Set on the victim before an explosive kill by the methods in the participant region;
        /// YouKilledEnemy and MakePlayerDead read them to label the kill FragGrenade or RemoteC4
        /// instead of the shooter's weapon. Restart and respawn clear both.
        /// </summary>
        public bool gonnaBeKilledByGrenade;
        public bool gonnaBeKilledByRemoter;
        /// <summary>
        /// True while playersInMyView is non-empty; recomputed on every PlayerVisible call.
        /// </summary>
        public bool autoFireRequired;
        /// <summary>
        /// Set by WonRound and cleared on restart or respawn; OnTriggerEnter checks it so touching
        /// a gate again in the same round does nothing.
        /// </summary>
        private bool _hasWonRound;
        /// <summary>
        /// The camera most recently enabled through SetCameraConfig; null until one is enabled, and
        /// MakePlayerDead checks for null before starting the dead effect.
        /// </summary>
        private CameraController _currentCamera;
        [SerializeField]
        private AudioListener _audioListener;
        /// <summary>
        /// Index of the Body layer, resolved in Start; remote players are moved onto it and
        /// HasLaserHitTarget compares hit objects against it.
        /// </summary>
        private int _layerOfTarget;

        /// <summary>
        /// playerMissionProgress holds match totals sent to peers and is reset only by a restart
        /// that follows OnRoundLimitReached; playerRoundProgress counts kills in the current life
        /// and is reset on every local death.
        /// </summary>
        public PlayerMissionProgressData playerMissionProgress = new PlayerMissionProgressData();
        public PlayerMissionProgressData playerRoundProgress = new PlayerMissionProgressData();

        /// <summary>
        /// MakePlayerDead calls Execute on this directly for the local player, so it must be
        /// assigned before that player can die.
        /// </summary>
        public ICommand setDeadEffectCameraCommand;

        /// <summary>
        /// All network-facing calls and both IsServer and IsLocalPlayer go through it, so it must
        /// be non-null by the time Start resumes after its two frame waits.
        /// </summary>
        public PlayerManagerMediator Mediator { get; set; }
        [SerializeField]
        private bool _isAi;

        public bool IsAI
        {
            get { return _isAi; }
            set { _isAi = value; }
        }

        public Action resetCallOnGameRestart;
        public Action wonRound;
        public Action winnigCelebrationCompleted;

        /// <summary>
        /// Signature of the blinking on-screen message handlers raised through OnNotificationCall.
        /// </summary>
        public delegate void NotificationCall(string text, float timeForSingleBlink = 1f, int noOfBlinks = 3);

        public delegate void PlayerDied();

        /// <summary>
        /// Raised by MakePlayerDead with the dead player's name, the shooter's name, a weapon label
        /// and a headshot flag that is false for grenade or remote kills.
        /// </summary>
        public delegate void OnePlayerDied(string deadPlayer, string shooterPlayer, string weaponUsed, bool isHeadShot);

        public delegate void PlayerRespawned();

        public NotificationCall notificationCall;
        public PlayerDied playerDied;
        /// <summary>
        /// Raised in MakePlayerDead right after the alive flag is cleared and transform sync is
        /// told, before the kill sound, camera effects and playerDied.
        /// </summary>
        public PlayerDied prePlayerDiedEvent;
        public OnePlayerDied onePlayerDied;
        public PlayerRespawned playerRespawned;
        /// <summary>
        /// Receives a streak label and the value 1 from ProcessRoundProgress when kills in one life
        /// reach 2, 3 or 4.
        /// </summary>
        public Action<string, object> killedEnemiesWithoutDeath;

        public Action<float> verticalRotationReceived;
        public Action<bool> climbingAction;

        /// <summary>
        /// Set by OnRoundLimitReached; the next OnGameRestart uses it to wipe match totals and
        /// synced event data, then clears it.
        /// </summary>
        private bool isRoundLimitReached;
        public Action killedEnemy;
        public Action<string> killedWithHeadshot;
        public Action<string> youKilledEnemyByWeapon;

        /// <summary>
        /// Suppressed in the tutorial as well as when nobody has subscribed.
        /// </summary>
        private void OnKilledEnemyWithoutDeath(string property, object totalKill)
        {
            if (killedEnemiesWithoutDeath != null && !isInTutorial)
            {
                killedEnemiesWithoutDeath(property,totalKill);
            }
        }

        /// <summary>
        /// This and the other On raisers invoke their delegate only when it has subscribers, so
        /// calling one with nothing attached does nothing.
        /// </summary>
        public void OnPlayerDied()
        {
            if (playerDied != null)
            {
                playerDied();
            }
        }
        public void OnPrePlayerDiedEvent()
        {
            if (prePlayerDiedEvent != null)
            {
                prePlayerDiedEvent();
            }
        }

        public void OnOnePlayerDied(string deadPlayer, string shooterPlayer, string weaponUsed, bool isHeadShot)
        {
            if (onePlayerDied != null)
            {
                onePlayerDied(deadPlayer, shooterPlayer, weaponUsed, isHeadShot);
            }
        }

        public void OnPlayerRespawned()
        {
            if (playerRespawned != null)
            {
                playerRespawned();
            }
        }

        public void OnResetCallOnGameRestart()
        {
            if (resetCallOnGameRestart != null)
            {
                resetCallOnGameRestart();
            }
        }

        public void OnRoundVictory()
        {
            if (wonRound != null)
            {
                wonRound();
            }
        }

        /// <summary>
        /// Only the text is passed, so subscribers get the delegate's default blink length of 1
        /// second and 3 blinks.
        /// </summary>
        public void OnNotificationCall(string message)
        {
            if (notificationCall != null)
            {
                notificationCall(message);
            }
        }

        public void OnWinningCelebrationCompleted()
        {
            if (winnigCelebrationCompleted != null)
            {
                winnigCelebrationCompleted();
            }
        }

        public void OnVerticalRotationReceived(float verticalRotation)
        {
            if (verticalRotationReceived != null)
            {
                verticalRotationReceived(verticalRotation);
            }
        }

        public void OnClimbingAction(bool start)
        {
            if (climbingAction != null)
            {
                climbingAction(start);
            }
        }

        #region MonobehaviorMethods

        /// <summary>
        /// Awake runs before Start, so the mediator registration and damageHandler exist before
        /// Start or any Damage call uses them.
        /// </summary>
        private void Awake()
        {
            PlayerManagerMediator.CreateInstance(this);
            damageHandler = new PlayerDamageHandler(this);
        }

        /// <summary>
        /// Setup runs only after two end-of-frame yields, so calls made on this object in its first
        /// frames see the field defaults, for example _isLocalPlayer still true and _layerOfTarget
        /// still 0.
        /// </summary>
        private IEnumerator Start()
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            shadow.gameObject.SetActive(false);
            // _isLocalPlayer starts true, so this stores the mediator's answer; a remote copy
            // becomes non-local here.
            _isLocalPlayer = IsLocalPlayer();
            _layerOfTarget = LayerMask.NameToLayer("Body");
            // Event subscription is deferred a further half second by EventRegisterDelay.
            StartCoroutine(EventRegisterDelay());
            SwitchOnLaser(false);
            if (ragdollController != null)
            {
                ragdollController.DisableRagdoll();
            }
            
            if (Mediator.IsLocalPlayer())
            {
                DebugHelper.Log("Start Method Called from Local Player");
                // The local player is marked non-local until DelayedInitialization finishes, so
                // IsLocalPlayer-gated behaviour such as the debug kill key, auto-shoot and kill
                // counting stays off during that wait.
                SetLocalStatus(false, setWeaponStatus: false);
                myTransform.localScale = Constants.vector3One*localPlayerScaleFactor;
                gameObject.SetLayer(LayerMask.NameToLayer("Player"));
                // The local player's minimap item, shadow, minimap controller and aim-target
                // collider are removed from its own object.
                miniMapItem.HideItem();
                Destroy(miniMapItem);
                Destroy(shadow);
                Destroy(minimapsItemsController);
                Destroy(aimTarget.GetComponent<Collider>());

                if (playerUiManager != null)
                {
                    playerUiManager.AmLocalPlayer(this);
                }

                // On the server the same coroutine is started from Initialization instead.
                if (!IsServer())
                {
                    StartCoroutine(DelayedInitialization());
                }
                
            }
            else
            {
                // A remote copy starts hidden until ShowPlayer runs; it is placed on the Body
                // layer so the laser test in HasLaserHitTarget matches it, tagged Enemy, and
                // stripped of cameras, rotation, input and detection components.
                Hideplayer();
                playerViewManager.NotLocalPlayer();
                weaponManager.NotLocalPlayer();
                weaponManager.OnPlayerViewChanged(false);
                {
                    gameObject.SetLayer(_layerOfTarget, true);
                }
                Destroy(playerCollisionResponse.gameObject);
                aimTarget.gameObject.layer = LayerMask.NameToLayer("PlayerDetector");
                gameObject.tag = "Enemy";
                
                fpsCamera.EnableCamera(false);
                thirdPersonCamera.EnableCamera(false);
                Destroy(playerRotation);
                DebugHelper.Log("Removing Input trigger" + gameObject.name + "" + gameObject.GetInstanceID());
                Destroy(inputTrigger);
                if (playerUiManager != null)
                {
                    playerUiManager.AmNotLocalPlayer();
                }
                
                if (playerDetector)
                {
                    Destroy(playerDetector);
                }
            }
        }

        /// <summary>
        /// Shift+D kills the player at once through MakePlayerDead, but only while IsLocalPlayer is
        /// true.
        /// </summary>
        private void Update()
        {
            if (IsLocalPlayer())
            {
                if (Input.GetKeyDown(KeyCode.D) && Input.GetKey(KeyCode.LeftShift))
                {
                    MakePlayerDead();
                }
            }
        }

        /// <summary>
        /// Removes the GameManager handlers added in EventRegisterDelay; removing a C# event
        /// handler that was never added is a no-op, so destruction before that delay does not throw
        /// here.
        /// </summary>
        private void OnDestroy()
        {
            GameManager.gameRestart -= OnGameRestart;
            GameManager.cameraModeChanged -= OnCameraModeChnaged;

            if (playerId != null)
                playerId.UnRegisterFromGameManager();
            if (eventRegister != null)
                eventRegister.UnRegisterEvent();

            if (!IsLocalPlayer())
            {
                minimapsItemsController.StopShowItemsOnMinimap();
            }
        }

        private void OnCameraModeChnaged()
        {
            if (IsLocalPlayer())
            {
                if (playerUiManager != null)
                {
                    playerUiManager.OnCameraModeChanged();
                }
            }
        }

        #endregion MonobehaviorMethods

        

        #region ListenerMethods

        /// <summary>
        /// Handler for GameManager.gameRestart: clears explosive-kill flags, revives a dead player,
        /// re-arms the local player's auto-shoot, laser and damage handler, and turns the ragdoll
        /// off.
        /// </summary>
        private void OnGameRestart()
        {
            floorsInTouch = 1;
            gonnaBeKilledByGrenade = false;
            gonnaBeKilledByRemoter = false;
            if (!IsAlive())
            {
                MakePlayerLive();
                if(IsLocalPlayer())
                    DebugHelper.Log("Enabling lase Beam Line for on Game Restart : " + name, GetType().Name);
            }
           
            if (IsLocalPlayer())
            {
                // With _myLastKiller cleared, the first kill after a restart cannot count as a
                // revenge event.
                _myLastKiller = null;
                SwitchOnAutoShoot(true);
                OnResetCallOnGameRestart();
                DebugHelper.Log("Enabling LaserLine", GetType().Name);
                SwitchOnLaser(true);
                damageHandler.OnGameRestart();
                
            }

            // Match totals and synced event counters are wiped only when OnRoundLimitReached ran
            // since the last restart.
            if (isRoundLimitReached)
            {
                playerMissionProgress.ResetData();
                gamePlayEventSync.ResetEventData();
            }
            weaponManager.OnGameRestart();
            _hasWonRound = false;
            isRoundLimitReached = false;
            ragdollController.DisableRagdoll();

        }

        /// <summary>
        /// Unlike OnGameRestart it leaves _myLastKiller, auto-shoot and match totals alone, and it
        /// raises the restart reset callback only for a local player that was dead.
        /// </summary>
        public void OnPlayerRespawnedListener()
        {
            floorsInTouch = 1;
            gonnaBeKilledByGrenade = false;
            gonnaBeKilledByRemoter = false;
            if (!IsAlive())
            {
                if (IsLocalPlayer())
                {
                    OnResetCallOnGameRestart();
                }

                MakePlayerLive();
            }

            if (IsLocalPlayer())
            {
                DebugHelper.Log("Enabling LaserLine", GetType().Name);
                SwitchOnLaser(true);
                damageHandler.OnPlayerRespawned();
                weaponManager.laserBeam.OnPlayerRespawned();
            }

            _hasWonRound = false;
            isRoundLimitReached = false;
            ragdollController.DisableRagdoll();
        }

        /// <summary>
        /// Turns damage intake on in damageHandler.
        /// </summary>
        public void OnFreezeTimePassed()
        {
            damageHandler.EnableTakeDamage();
        }

        /// <summary>
        /// These three apply climbing, crouching and jump states to the third-person animation
        /// controller; the local methods in the participant region send the same states through
        /// Mediator.
        /// </summary>
        public void ClimbingReceived(bool start)
        {
            playerViewManager.thirdPersonAnimationController.Climbing(start);
        }

        public void CrouchingReceived(bool start)
        {
            playerViewManager.thirdPersonAnimationController.Crouching(start);
        }

        public void JumpReceived()
        {
            playerViewManager.thirdPersonAnimationController.Jump();
        }

        /// <summary>
        /// Ignored while alive, so the repeated requests from RespawnCallRepeatation revive the
        /// player once. Only the local player picks a new spawn point, and it does so before the
        /// listener revives it.
        /// </summary>
        public void RespawnPlayerReceived()
        {
            DebugHelper.Log("Respawn call Received : " + gameObject.name + "and is Alive : " + IsAlive());
            if (!IsAlive())
            {
                if (IsLocalPlayer())
                {
                    ResetPlayerPosition(GameManager.Instance.GetNextSpawnPositionOnRespawn());
                }
                OnPlayerRespawnedListener();
                // Raised after the listener has revived the player, so subscribers see IsAlive
                // return true.
                OnPlayerRespawned();
            }
        }

        /// <summary>
        /// These overwrite the stored totals with values sent by a peer; SendKillCount and its
        /// siblings are the outgoing side.
        /// </summary>
        public void ReceiveKillCount(int killCount)
        {
            playerMissionProgress.NoOfKills = killCount;
        }

        public void ReceiveDeathCount(int deathCount)
        {
            playerMissionProgress.NoOfDeaths = deathCount;
        }

        public void ReceiveHeadShotCount(int headshotCount)
        {
            playerMissionProgress.NoOfHeadShots = headshotCount;
        }

        /// <summary>
        /// Reveals this player when an availability message arrives; ShowPlayerToOthersOnly sends
        /// that message.
        /// </summary>
        public void ReceivedAvailabilityMessage()
        {
            ShowPlayer();
        }

        #endregion ListenerMethods

        #region PlayerManagerParticipantInterfaceImplementation

        /// <summary>
        /// Local subscribers to climbingAction receive the negated flag, so start true raises
        /// false, while the mediator receives start unchanged.
        /// </summary>
        public void Climbing(bool start)
        {
            OnClimbingAction(!start);
            Mediator.Climbing(start);
        }

        public void Crouching(bool start)
        {
            Mediator.Crouching(start);
        }

        public void Jump()
        {
            Mediator.Jump();
        }

        public void SendAvailabilityMessage()
        {
            Mediator.SendAvailabilityMessage();
        }

        public void RespawnPlayer()
        {
            DebugHelper.Log("Respawn calling : " + gameObject.name);
            RespawnPlayerReceived();
        }

        /// <summary>
        /// Sends the respawn request noOfTimeRespawnCall times, 0.2 s apart; with the default 3 the
        /// sends happen at 0, 0.2 and 0.4 s.
        /// </summary>
        private IEnumerator<float> RespawnCallRepeatation()
        {
            int count = 1;
            while (count <= noOfTimeRespawnCall)
            {
                Mediator.RespawnPlayer();
                count++;
                yield return Timing.WaitForSeconds(0.2f);
            }
        }

        public void RestartGame()
        {
            Mediator.RestartGame();
        }

        public bool IsServer()
        {
            return Mediator.IsServer();
        }

        private bool _isLocalPlayer = true;

        /// <summary>
        /// True only when both the local flag and the mediator agree; the flag lets the owning
        /// client be treated as non-local during start-up.
        /// </summary>
        public bool IsLocalPlayer()
        {
            return _isLocalPlayer && Mediator.IsLocalPlayer();
        }

        public void SendKillCount(int killCount)
        {
            Mediator.SendKillCount(killCount);
        }

        public void SendDeathCount(int deathCount)
        {
            Mediator.SendDeathCount(deathCount);
        }

        public void SendHeadShotCount(int headshotCount)
        {
            Mediator.SendHeadShotCount(headshotCount);
        }

        public void SetVerticalRotationForThirdPersonPlayer(float verticalRotation)
        {
            OnVerticalRotationReceived(verticalRotation);
        }

        /// <summary>
        /// Contains stops duplicate adds and Remove of an absent player does nothing; with two
        /// players visible and one then hidden, the count is 1 and autoFireRequired stays true.
        /// </summary>
        public void PlayerVisible(GameObject player, bool visible)
        {
            if (visible)
            {
                if (!playersInMyView.Contains(player))
                {
                    playersInMyView.Add(player);
                }
            }
            else
            {
                playersInMyView.Remove(player);
            }
            autoFireRequired = playersInMyView.Count > 0;
        }

        /// <summary>
        /// In the tutorial each fire event also calls AmmoPurchased with the current weapon's name
        /// and 1.
        /// </summary>
        public void FireEvent()
        {
            playerUiManager.FireEvent();
            if (isInTutorial)
            {
                weaponManager.AmmoPurchased(weaponManager.currentWeapon.weaponName, 1);
            }
        }

        /// <summary>
        /// Marks this player as about to die from a grenade, so the killer's YouKilledEnemy and
        /// this player's MakePlayerDead label the kill FragGrenade.
        /// </summary>
        public void MotaSutaliyaThiVagyu()
        {
            gonnaBeKilledByGrenade = true;
        }

        /// <summary>
        /// Same as above, for the RemoteC4 label.
        /// </summary>
        public void SauthiMotaSutaliyaThiVagyu()
        {
            gonnaBeKilledByRemoter = true;
        }

        /// <summary>
        /// Clears both flags, so the kill is attributed to the killer's current weapon.
        /// </summary>
        public void BijuKaikVagyuHoBhai()
        {
            gonnaBeKilledByGrenade = false;
            gonnaBeKilledByRemoter = false;
        }

        #endregion PlayerManagerParticipantInterfaceImplementation

        #region PlayerParticipantInterfaceImplementation

        /// <summary>
        /// On the server DelayedInitialization is started here rather than in Start.
        /// </summary>
        public void Initialization()
        {
            playerConfig.Initialize();
            
            if (IsServer())
            {
                StartCoroutine(DelayedInitialization());
            }
        }

        #endregion PlayerParticipantInterfaceImplementation

        #region CallableMethods

        public void SwitchOnAutoShoot(bool on)
        {
            if (IsLocalPlayer())
            {
                weaponManager.laserBeam.SwitchAutoFireOn(on);
            }
        }

        /// <summary>
        /// Toggles both the visible beam line and its raycast; unlike SwitchOnAutoShoot it is not
        /// gated on local status, so Start turns the laser off for every copy.
        /// </summary>
        public void SwitchOnLaser(bool on)
        {
            weaponManager.EnableLaserBeamLine(on);
            weaponManager.EnableLaserBeamRaycast(on);
        }

        /// <summary>
        /// Total delay is 1.2 s plus the computed wait: 8.2 s with defaults, or 9.2 s for the
        /// server host's own player. It then waits for GameManager.Instance, registers this object
        /// as GameManager's LocalPlayer, marks it local, turns the laser on and starts transform
        /// transmission.
        /// </summary>
        private IEnumerator DelayedInitialization()
        {
            yield return new WaitForSeconds(1.2f);
            DebugHelper.Log("PlayerManager Delay Started : " + Time.time);
            float waitTimeTemp = waitTime + (IsServer() && Mediator.IsLocalPlayer() ? serverExtraWaitTime : 1f);
            DebugHelper.Log("WaitTime : " + waitTimeTemp + " : " + IsServer());

            yield return new WaitForSeconds(waitTimeTemp);

            DebugHelper.Log("Player is going to assign LocalPlayer");
            // Polls two frames per iteration until GameManager.Instance exists.
            while(GameManager.Instance == null)
            {
                yield return null;
                yield return null;
            }
            GameManager.Instance.LocalPlayer = this;

            // From here IsLocalPlayer returns true for the owning client.
            SetLocalStatus(true);
            SwitchOnLaser(true);
            eventRegister.transformSync.StartTransformDataTransmission();
        }

        /// <summary>
        /// Sends kills, deaths and headshots to peers; InitializeAgain does this before
        /// reinitialising playerConfig.
        /// </summary>
        public void SendKillAndDeathCount()
        {
            SendKillCountMethod();
            SendDeathCountMethod();
            SendHeadShotCountMethod();
        }

        public void InitializeAgain()
        {
            SendKillAndDeathCount();
            playerConfig.InitializeAgain();
        }

        public void SendKillCountMethod()
        {
            SendKillCount(playerMissionProgress.NoOfKills);
        }

        public void SendDeathCountMethod()
        {
            SendDeathCount(playerMissionProgress.NoOfDeaths);
        }

        public void SendHeadShotCountMethod()
        {
            SendHeadShotCount(playerMissionProgress.NoOfHeadShots);
        }

        /// <summary>
        /// Sets only the local half of IsLocalPlayer; the mediator half is unaffected.
        /// </summary>
        public void SetLocalStatus(bool isLocal, bool setWeaponStatus = false)
        {
            _isLocalPlayer = isLocal;
        }

        /// <summary>
        /// Called after YouKilledEnemy has already incremented this player's kills, so a first kill
        /// gives NoOfKills 1 and passes the first test. It then counts as first blood only if no
        /// other player in GameManager.playerList has a kill; with kills 2 it is false at once.
        /// </summary>
        public bool IsThisFirstBlood()
        {
            List<PlayerManager> playersInGame = new List<PlayerManager>(GameManager.Instance.playerList.Values);
            bool isFirstBlood = true;
            if (playerMissionProgress.NoOfKills > 1)
            {
                isFirstBlood = false;
            }
            else
            {
                for (int i = 0; i < playersInGame.Count; i++)
                {
                    if (playersInGame[i].gameObject != gameObject)
                    {
                        if (playersInGame[i].playerMissionProgress.NoOfKills > 0)
                        {
                            isFirstBlood = false;
                        }
                    }
                }
            }
            return isFirstBlood;
        }

        private void OnKilledEnemy()
        {
            if (killedEnemy != null)
            {
                killedEnemy();
            }
        }

        private void OnKilledWithHeadshot(string weaponName)
        {
            if (killedWithHeadshot != null)
            {
                killedWithHeadshot(weaponName);
            }
        }

        private void OnYouKilledEnemyByWeapon(string weapon)
        {
            if (youKilledEnemyByWeapon != null)
            {
                youKilledEnemyByWeapon(weapon);
            }
        }

        /// <summary>
        /// Does nothing unless this is the local player. Raises killedEnemy, updates match,
        /// persistent and per-life kill counts, sends the new total, then resolves the victim by
        /// name to label the weapon and raise in-game events.
        /// </summary>
        public void YouKilledEnemy(Transform victim,bool isHeadShot = false)
        {
            if(IsLocalPlayer())
            {
                OnKilledEnemy();
                playerMissionProgress.NoOfKills++;
                SendKillCountMethod();

                DataManager.Instance.Gamedata.Kills += 1;
                DataManager.Instance.sassonKill += 1;

                playerRoundProgress.NoOfKills++;
                ProcessRoundProgress();

                // The victim is found by its transform's name; if none matches, weapon attribution
                // and the headshot and remote events are skipped, while first blood, kill count,
                // survivor, revenge, melee and long-shot checks still run.
                PlayerManager player = playerObjectProvider.GetPlayer(victim.name);
                if (player)
                {
                    string weaponKilledWith = string.Empty;
                    // A lone grenade flag gives FragGrenade and a lone remote flag gives RemoteC4;
                    // neither gives the current weapon, plus a headshot event when isHeadShot.
                    // With both flags set the label stays empty.
                    if (player.gonnaBeKilledByGrenade || player.gonnaBeKilledByRemoter)
                    {
                        if (player.gonnaBeKilledByGrenade && !player.gonnaBeKilledByRemoter)
                        {
                            weaponKilledWith = "FragGrenade";
                        }
                        else if (!player.gonnaBeKilledByGrenade && player.gonnaBeKilledByRemoter)
                        {
                            weaponKilledWith = "RemoteC4";
                        }
                    }
                    else
                    {
                        weaponKilledWith = weaponManager.currentWeapon.weaponName;
                        if (isHeadShot)
                        {
                            OnKilledWithHeadshot(weaponKilledWith);
                        }
                    }
                    OnYouKilledEnemyByWeapon(weaponKilledWith);
                    DataManager.Instance.Gamedata.AddKillCount(weaponKilledWith, 1);
                }

                if (InGameEvents.Instance)
                {
                    if (IsThisFirstBlood())
                    {
                        InGameEvents.Instance.FirstBloodEventCall();
                    }

                    // Headshots count only for non-explosive kills of a resolved victim.
                    if (player && !player.gonnaBeKilledByRemoter && !player.gonnaBeKilledByGrenade && isHeadShot)
                    {
                        playerMissionProgress.NoOfHeadShots++;
                        SendHeadShotCountMethod();
                        InGameEvents.Instance.HeadShotKillEventCall();
                    }

                    InGameEvents.Instance.EventKill++;
                    gamePlayEventSync.EventKillSet(InGameEvents.Instance.EventKill);

                    // A kill made with health at or below DataManager's survivor threshold counts
                    // as a survivor event.
                    if (playerHealth.Health <= DataManager.Instance.survivorHelathValue)
                    {
                        gamePlayEventSync.NoOfSurvivor++;
                        InGameEvents.Instance.SurvivorEventCall();
                    }

                    // Revenge means the victim is the last player who killed this one; the
                    // reference is cleared so it counts once.
                    if (victim.gameObject == _myLastKiller)
                    {
                        gamePlayEventSync.NoOfRevenge++;
                        InGameEvents.Instance.RevengeEventCall();
                        _myLastKiller = null;
                    }

                    // Grenade, melee and remote kills are checked in that order and only the first
                    // match counts; the melee test reads the killer's current weapon, so a remote
                    // kill made while holding Knife counts as melee and leaves the victim's remote
                    // flag set.
                    if (player && player.gonnaBeKilledByGrenade)
                    {
                        gamePlayEventSync.NoOfGrenadeKill++;
                        InGameEvents.Instance.GrenadeKillEventCall();
                        player.gonnaBeKilledByGrenade = false;
                    }
                    else if (weaponManager.currentWeapon.weaponName == "BaseballBat" || weaponManager.currentWeapon.weaponName == "Knife")
                    {
                        gamePlayEventSync.NoOfMeleeKill++;
                        InGameEvents.Instance.MeleeKilleEventCall();
                    }
                    else if (player && player.gonnaBeKilledByRemoter)
                    {
                        gamePlayEventSync.NoOfRemoterKill++;
                        InGameEvents.Instance.RemoterKillEventCall();
                        player.gonnaBeKilledByRemoter = false;
                    }

                    // Long shot when victim and killer are at least DataManager's longShotDistance
                    // apart.
                    if (FastImplementations.Distance(victim.position,myTransform.position) >= DataManager.Instance.longShotDistance)
                    {
                        gamePlayEventSync.NoOfLongShot++;
                        InGameEvents.Instance.LongShotEventCall();
                    }
                }

                if (playerUiManager != null)
                {
                    playerUiManager.YouKilledEnemy(isHeadShot);
                }
            }
        }

        #region LaserBeamRelatedMethods

        private int _lastHitLayer;
        /// <summary>
        /// Root object of the last laser target; cleared whenever the laser touches something off
        /// the Body layer.
        /// </summary>
        private GameObject _lastTargetPlayer;
        private RaycastHit _childHit;

        /// <summary>
        /// A hit counts only if the collider's object is on the Body layer resolved in Start; a
        /// miss also forgets the previous target.
        /// </summary>
        public bool HasLaserHitTarget(GameObject other)
        {
            bool hit = other.layer == _layerOfTarget;
            if (!hit)
            {
                _lastTargetPlayer = null;
            }
            return hit;
        }

        /// <summary>
        /// Passes the targeted player to the UI and, in the tutorial, to TutorialManager's aim
        /// callback.
        /// </summary>
        public void PlayerPakdayo(PlayerManager targetPlayer)
        {
            if (playerUiManager != null )
            {
                playerUiManager.PlayerPakdayo(targetPlayer);
            }

            //Tutorial changes
            if (isInTutorial)
            {
                TutorialManager.Instance.PlayerAimCallback(targetPlayer);
            }
        }

        private GameObject targetPlayer;
        private Transform targetTransform;

        /// <summary>
        /// Passes the player to the UI only; there is no tutorial callback here.
        /// </summary>
        public void PlayerBhagiGayo(PlayerManager targetPlayer)
        {
            if (playerUiManager != null)
            {
                playerUiManager.PlayerBhagiGayo(targetPlayer);
            }
        }

        /// <summary>
        /// On a Body-layer hit, tracks the hit's root object as the current target, replacing the
        /// previous one when the root differs, and for the local player fires the current weapon.
        /// </summary>
        public void OnLaserHitSomething(Collider other)
        {
            if (HasLaserHitTarget(other.gameObject))
            {
                targetTransform = other.transform.root;

                if (_lastTargetPlayer != null)
                {
                    if (targetTransform.gameObject.GetHashCode() != _lastTargetPlayer.GetHashCode())
                    {
                        targetPlayer = null;
                        targetPlayer = targetTransform.gameObject;
                        if (targetPlayer)
                        {
                            _lastTargetPlayer = targetPlayer;
                        }
                    }
                }
                else
                {
                    _lastTargetPlayer = targetTransform.gameObject;
                }

                if (IsLocalPlayer())
                {
                    weaponManager.TriggerWeaponFire();
                }
            }
        }

        #endregion LaserBeamRelatedMethods

        #region Respawn functions

        private bool _isAlive = true;
        public int noOfTimeRespawnCall = 3;
        [SerializeField]
        private GameObject _myLastKiller;

        public bool IsAlive()
        {
            return _isAlive;
        }

        public bool IsRespawnable()
        {
            return playerAbilityParameters.IsRespawnable();
        }

        /// <summary>
        /// Invokes the action only when it is non-null.
        /// </summary>
        public void RunMethod(Action method)
        {
            if (method != null)
            {
                method();
            }
        }

        /// <summary>
        /// Uses _currentCamera directly, so a camera must have been enabled first.
        /// </summary>
        public void ChangeSpectatorTargetForDeadCamera()
        {
            _currentCamera.ChangeSpectatorCameraTargetPlayer();
        }

        public bool HasWonRound()
        {
            return _hasWonRound;
        }

        /// <summary>
        /// Raises wonRound here; OnTriggerEnter calls OnRoundVictory again right after WonRound, so
        /// subscribers get two calls per gate victory.
        /// </summary>
        public void WonRound()
        {
            _hasWonRound = true;
            DebugHelper.Log("stopping game timer from round victory");
            OnRoundVictory();
        }

        /// <summary>
        /// Moves the player to the spawn point at positionIndex and shows the laser line again;
        /// rotation is left as it is.
        /// </summary>
        public void ResetPlayerPosition(int positionIndex)
        {
            DebugHelper.Log("Player : " + playerId.PlayerName + " gets " + positionIndex + "th position", GetType().Name);
            DebugHelper.Log("Player : " + playerId.PlayerName + " gets " + GameManager.Instance.GetSpawnPositionAt(positionIndex) + " position", GetType().Name);
            myTransform.position = GameManager.Instance.GetSpawnPositionAt(positionIndex);
            weaponManager.EnableLaserBeamLine(true);
        }

        private void StopAnimator()
        {
            animationController.StopAnimation();
        }

        /// <summary>
        /// Starts the death animation and schedules StopAnimator after _deathAnimationLength
        /// seconds, 1.15 by default.
        /// </summary>
        private void DeadAnimation()
        {
            animationController.StartDeadAnimation();
            this.InvokeActionCancelOnDestroy(StopAnimator, _deathAnimationLength);
        }

        /// <summary>
        /// After the first call sets _isAlive false, further calls only reset floorsInTouch. The
        /// local branch handles stats, camera and UI; the block after it runs for every copy.
        /// </summary>
        public void MakePlayerDead(bool isHeadShot = false)
        {
            floorsInTouch = 0;
            if (IsAlive())
            {
                _isAlive = false;
                eventRegister.transformSync.OnPlayerDead();
                OnPrePlayerDiedEvent();
                AudioManager.Instance.PlaySFX("Kill sound", myTransform, 100);
                if (IsLocalPlayer())
                {
                    damageHandler.OnPlayerDied();
                    // A self-kill neither counts a death nor sets _myLastKiller, and tutorial
                    // deaths are not counted. If no shooter is recorded, the death counts and
                    // _myLastKiller becomes null. Per-life kills reset either way, ending any
                    // streak.
                    if (playerHealth.GetLastAmmoShooter() != gameObject)
                    {
                        _myLastKiller = playerHealth.GetLastAmmoShooter();
                        if (!isInTutorial)
                        {
                            playerMissionProgress.NoOfDeaths++;
                        }
                    }
                    playerRoundProgress.ResetData();
                    DataManager.Instance.Gamedata.Deaths += 1;

                    if (InGameEvents.Instance) { InGameEvents.Instance.ResetAllValues(); }
                    // Movement stays off until MakePlayerLive enables the controller again for the
                    // local player.
                    fpsController.controller.enabled = false;
                    setDeadEffectCameraCommand.Execute();
                    if (_currentCamera != null)
                    {
                        _currentCamera.StartDeadEffect(myTransform, 3f);
                    }
                    weaponManager.laserBeam.OnPlayerDied();
                    SendDeathCountMethod();
                    if (playerUiManager != null)
                    {
                        playerUiManager.OnLocalPlayerDied();
                    }
                }
                {
                    // This block disables collision, raises playerDied and OnePlayerDied, starts
                    // the ragdoll and may drop a weapon pickup, for local and remote copies alike.
                    DisableCollision();
                    OnPlayerDied();


                    if (playerHealth.GetLastAmmoShooter() != null)
                    {
                        PlayerManager player =
                            playerObjectProvider.GetPlayer(playerHealth.GetLastAmmoShooter().name);
                        if (player != null)
                        {
                            // The label prefers this player's own explosive flags over the
                            // shooter's current weapon, and the headshot flag passes only for
                            // non-explosive kills.
                            OnOnePlayerDied(playerId.PlayerName, player.playerId.PlayerName,
                                gonnaBeKilledByGrenade
                                    ? "FragGrenade"
                                    : gonnaBeKilledByRemoter
                                        ? "RemoteC4"
                                        : player.weaponManager.currentWeaponName,
                                !gonnaBeKilledByRemoter && !gonnaBeKilledByGrenade && isHeadShot);
                        }
                    }

                    if (GameManager.Instance != null)
                        GameManager.Instance.CheckForNotification();
                        
                    
                    if (ragdollController != null)
                    {
                        // The ragdoll is pushed along the direction from the last shooter to this
                        // player, with force taken from the damage source, so GetLastAmmoShooter
                        // must be non-null here.
                        ragdollController.EnableRagdoll(myTransform.position - playerHealth.GetLastAmmoShooter().transform.position, weaponManager.GetDeathImpactForceOf(playerHealth.GetDamageParameters().sourceId), playerId.IsLocalPlayer());
                    }

                    // A pickup is created only when GameManager allows switching that weapon and
                    // this is not a tutorial enemy. Its id is the player id followed by
                    // _pickupIdCounter, so a player with id 7 drops 70, then 71.
                    if (weaponManager.currentWeapon != null && GameManager.Instance != null && GameManager.Instance.IsWeaponSwitchable(weaponManager.currentWeapon.weaponName) && !isTutorialEnemy)
                    {
                        WeaponForPickUp weaponForPickup = GunPickupManager.Instance.GetWeaponForPickup(weaponManager.currentWeapon.weaponName, (playerId.Id + string.Empty + _pickupIdCounter));
                        weaponForPickup.SetWeapon(this);
                        _pickupIdCounter++;
                    }
                }
            }
        }

        private int _pickupIdCounter = 0;

        /// <summary>
        /// Movement comes back at once for the local player, but collision returns only one second
        /// later through EnablePlayer, so the player stays on the DeadBody layer in between.
        /// </summary>
        public void MakePlayerLive()
        {
            _isAlive = true;

            if (IsLocalPlayer())
            {
                fpsController.controller.enabled = true;
            }

            EnablePlayer();
        }

        #endregion Respawn functions

        #region PlayerRelatedMethods

        /// <summary>
        /// Enabling makes this the current camera and switches the model to first person; disabling
        /// only turns the camera and its audio listener off and leaves _currentCamera unchanged.
        /// </summary>
        public void EnableFPSCamera(bool isEnable)
        {
            SetCameraConfig(fpsCamera, isEnable);
            if (isEnable)
            {
                SwitchToFPSCharacter();
            }
        }

        public void EnableThirdPersonCamera(bool isEnable)
        {
            SetCameraConfig(thirdPersonCamera, isEnable);
            if (isEnable)
            {
                SwitchToThirdPersonCharacter();
            }
        }

        public Transform GetCurrentCamera()
        {
            return _currentCamera.myTransform;
        }

        public CameraController GetCurrentCameraController()
        {
            return _currentCamera;
        }

        /// <summary>
        /// Turns the third-person camera off but still switches the model to third person;
        /// _currentCamera is not updated.
        /// </summary>
        public void EnableTopViewCamera()
        {
            SetCameraConfig(thirdPersonCamera, false);
            SwitchToThirdPersonCharacter();
        }

        private SkinnedMeshRenderer[] _skinnedMeshRenderers;
        private MeshRenderer[] _meshes;
        /// <summary>
        /// Colliders disabled by the last Hideplayer; EnableColldiers re-enables exactly these and
        /// then drops the array.
        /// </summary>
        private Collider[] _colliders;
        /// <summary>
        /// Guards Hideplayer and ShowPlayer so each acts only on a change of state; repeated calls
        /// do nothing.
        /// </summary>
        public bool isPlayerHidden = false;

        /// <summary>
        /// Hiding also moves the player and its aim target to the DeadBody layer through
        /// DisableCollision.
        /// </summary>
        public void Hideplayer()
        {
            if (!isPlayerHidden)
            {
                DebugHelper.Log("Now Hiding Player : " + gameObject.name);
                //disable graphical mesh
                DisablePlayerSkin();
                //Disable Collider
                DisableColldiers();
                //disable collision
                DisableCollision();

                if (!IsLocalPlayer())
                {
                    miniMapItem.HideItem();
                }
                isPlayerHidden = true;
            }
        }

        /// <summary>
        /// Local visibility does not change; only the availability message is sent, and only by the
        /// local player.
        /// </summary>
        public void ShowPlayerToOthersOnly()
        {
            if (IsLocalPlayer())
            {
                SendAvailabilityMessage();
            }
        }

        public void ShowPlayer()
        {
            if (isPlayerHidden)
            {
                DebugHelper.Log("Now Showing Player : " + gameObject.name);
                EnablePlayerSkin();
                //Enable Collider
                EnableColldiers();
                //enable collisions
                EnableCollision();

                if (!IsLocalPlayer())
                {
                    miniMapItem.ShowItem();
                }

                isPlayerHidden = false;
            }
        }

        public void Damage(DamageParameters damageParameters)
        {
            damageHandler.Damage(damageParameters);
        }
        public void GasDamage(DamageParameters damageParameters)
        {
            damageHandler.GasDamage(damageParameters);
        }

        #endregion PlayerRelatedMethods

        #region RoundRelatedMethods

        public bool isInTutorial = false;
        public bool isTutorialEnemy;

        /// <summary>
        /// Called right after the per-life kill count rises; counts 2, 3 and 4 raise streak events,
        /// so the fifth and later kills in one life raise none.
        /// </summary>
        private void ProcessRoundProgress()
        {
            if (!isInTutorial)
            {
                switch (playerRoundProgress.NoOfKills)
                {
                    case 2:
                        {
                            OnKilledEnemyWithoutDeath("doublekill", 1);
                            break;
                        }
                    case 3:
                        {
                            OnKilledEnemyWithoutDeath("triplekill", 1);
                            break;
                        }
                    case 4:
                        {
                            OnKilledEnemyWithoutDeath("fourkill", 1);
                            break;
                        }
                }
            }
        }
        #endregion RoundRelatedMethods

        #endregion CallableMethods

        #region PrivateMethods

        private void SetCurrentCamera(CameraController camera)
        {
            _currentCamera = camera;
        }

        private void SwitchToFPSCharacter()
        {
            playerViewManager.SwitchToFPSCharacter();
        }

        private void SwitchToThirdPersonCharacter()
        {
            playerViewManager.SwitchToThirdPersonCharacter();
        }

        /// <summary>
        /// Toggles the camera and its audio listener together; only enabling makes it the current
        /// camera.
        /// </summary>
        private void SetCameraConfig(CameraController camera, bool isEnable)
        {
            camera.EnableCamera(isEnable);
            camera.EnableAudioListener(isEnable);
            if (isEnable)
            {
                SetCurrentCamera(camera);
            }
        }

        /// <summary>
        /// Puts the player back on Player when IsLocalPlayer is true at call time and on Body
        /// otherwise, with the aim target on PlayerDetector.
        /// </summary>
        private void EnableCollision()
        {
            if (fpsController != null)
            {
                fpsController.controller.detectCollisions = true;
            }

            String layerName = "Body";

            if (IsLocalPlayer())
            {
                layerName = "Player";
            }

            gameObject.SetLayer(LayerMask.NameToLayer(layerName));
            if(aimTarget != null)
                aimTarget.gameObject.SetLayer(LayerMask.NameToLayer("PlayerDetector"));
        }

        private void DisableCollision()
        {
            if (fpsController != null)
            {
                fpsController.controller.detectCollisions = false;
            }

            gameObject.SetLayer(LayerMask.NameToLayer("DeadBody"));
            if (aimTarget != null)
                aimTarget.gameObject.SetLayer(LayerMask.NameToLayer("DeadBody"));
        }

        private void EnablePlayerSkin()
        {
            playerViewManager.ShowPlayer();
        }

        private void DisablePlayerSkin()
        {
            playerViewManager.HidePlayer();
        }

        private void EnableColldiers()
        {
            if (_colliders != null && _colliders.Length > 0)
            {
                for (int i = 0; i < _colliders.Length; i++)
                {
                    if (_colliders[i] != null)
                    {
                        _colliders[i].enabled = true;
                    }
                }
            }
            _colliders = null;
        }

        /// <summary>
        /// Captures every collider under this object, including ones whose component is already
        /// disabled, and disables them; EnableColldiers later turns all of them on.
        /// </summary>
        private void DisableColldiers()
        {
            _colliders = GetComponentsInChildren<Collider>();
            for (int i = 0; i < _colliders.Length; i++)
            {
                _colliders[i].enabled = false;
            }
        }

        /// <summary>
        /// Collision is restored after a one-second delay, while animation restarts and resets at
        /// once.
        /// </summary>
        private void EnablePlayer()
        {
            DebugHelper.Log("Enabling Player : " + name, GetType().Name);
            this.InvokeActionCancelOnDestroy(EnableCollision, 1f);

            animationController.StartAnimation();
            animationController.ResetAnimations();

            if (!IsLocalPlayer())
            {
                miniMapItem.ShowItem();
            }
        }

        #endregion PrivateMethods

        /// <summary>
        /// Plain counter holder; ResetData zeroes all four counts.
        /// </summary>
        public class PlayerMissionProgressData
        {
            private int _noOfKills ;
            private int _noOfHeadShots ;
            private int _noOfDeaths ;
            private int _noOfWins;

            public int NoOfKills
            {
                get { return _noOfKills; }
                set { _noOfKills = value; }
            }
            
            public int NoOfHeadShots
            {
                get { return _noOfHeadShots; }
                set { _noOfHeadShots = value; }
            }

            public int NoOfDeaths
            {
                get { return _noOfDeaths; }
                set { _noOfDeaths = value; }
            }

            public int NoOfWins
            {
                get { return _noOfWins; }
                set { _noOfWins = value; }
            }

            public void ResetData()
            {
                NoOfKills = 0;
                NoOfDeaths = 0;
                NoOfWins = 0;
                NoOfHeadShots = 0;
            }
        }

        #region Events
     
        /// <summary>
        /// when player won then call this
        /// </summary>
        public IEnumerator<float> WinningCelebration()
        {
            // The sound and laser shutdown are only for the living local player, but the win count
            // rises for every copy. After three 2-second waits, 6 s in all, the completion
            // callback fires and only the local player asks the mediator to restart.
            if (IsLocalPlayer() && IsAlive())
            {
                DebugHelper.Log("I Won the round and crediting the Dollars ", GetType().Name);

                AudioManager.Instance.PlaySFX("WIN - Congratulations", null, 100);

                DebugHelper.Log("Disabling lase Beam Line for when won : " + name, GetType().Name);
                SwitchOnLaser(false);
            }
           
            playerMissionProgress.NoOfWins++;

            for (int i = 0; i < 3; i++)
            {
                yield return Timing.WaitForSeconds(2f);
            }
            OnWinningCelebrationCompleted();
            if (IsLocalPlayer())
            {
                RestartGame();
            }
        }

        #endregion

        /// <summary>
        /// Hides the player 0.8 s later and flags that the next OnGameRestart must wipe match
        /// totals.
        /// </summary>
        public void OnRoundLimitReached()
        {
            isRoundLimitReached = true;
            this.InvokeActionCancelOnDestroy(Hideplayer, 0.8f);
        }

        private int floorsInTouch = -1;

        /// <summary>
        /// A gate triggers victory once per round and only for players whose ability parameters
        /// allow gate opening; if GameManager refuses, the living local player gets a notification
        /// instead. The celebration coroutine is tied to this GameObject's lifetime.
        /// </summary>
        private void OnTriggerEnter(Collider other)
        {
            if (other.CompareTag("Gate") && !HasWonRound() && playerAbilityParameters.CanPlayerOpenGate())
            {
                if (GameManager.Instance.IsPlayerAllowedToOpenGate())
                {
                    WonRound();
                    other.GetComponentInParent<GateController>().OpenGate();
                    OnRoundVictory();
                    Timing.RunCoroutine(WinningCelebration().CancelWithDestroy(gameObject));
                }
                else
                {
                    if (IsLocalPlayer() && IsAlive())
                    {
                        OnNotificationCall("You must kill all the opponents to open Gate");
                    }
                }
            }
            
        }

        /// <summary>
        /// Half a second after Start's setup, subscribes to GameManager restart and camera-mode
        /// events, registers network events, sets eventRegistered, and for the local player runs
        /// actionToPerformFromInjector if it is assigned by then.
        /// </summary>
        private IEnumerator EventRegisterDelay()
        {
            yield return new WaitForSeconds(0.5f);

            GameManager.gameRestart += OnGameRestart;
            GameManager.cameraModeChanged += OnCameraModeChnaged;

            eventRegister.RegisterEvent(Mediator.IsLocalPlayer());
            eventRegistered = true;
            if (Mediator.IsLocalPlayer() && actionToPerformFromInjector != null)
            {
                actionToPerformFromInjector();
            }
        }

        /// <summary>
        /// True once EventRegisterDelay has finished registering events.
        /// </summary>
        public bool eventRegistered = false;

        /// <summary>
        /// Run only at the end of EventRegisterDelay and only for the local player; assigning it
        /// after that point does not trigger it through this path.
        /// </summary>
        public Action actionToPerformFromInjector;
    }
}
