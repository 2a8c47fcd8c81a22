/*
 * Drives the in-match HUD: health and armour bars, a slide-out explosives tray, the medkit button,
 * round and freeze-time countdowns, weapon pickup prompts, the mission task panel and the
 * disconnect path out of a match. Other game code calls the public On… handlers and Show… methods,
 * while Unity lifecycle methods set up and tear down the UI. Awake picks resolution-dependent
 * slide positions before OnEnable first runs, OnEnable rebuilds the controls on every activation,
 * Update eases the fill bars, and OnDisable releases loaded textures and the mission atlas. Hiding
 * on death deactivates this GameObject, so reactivating it reruns OnEnable. Countdowns and
 * blinkers run as Timing coroutines whose handles are kept in fields so they can be killed.
 */
using CnControls;
using Err;
using torrelio.ui.mazemilitia;
using Logger;
using MovementEffects;
using System;
using System.Collections;
using Ixnenor.MazeMilitia.Gameplaycode;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using com.ixnenor.mazemilitia;
using PathologicalGames;
using I2.Loc;
using Analytics = Ixnenor.MazeMilitia.Gameplaycode.Analytics;
using UnityEngine.SceneManagement;
using static Ixnenor.MazeMilitia.Gameplaycode.GameManager;

namespace torrelio.ui.mazemilitia
{
    public class InGamePlayUi : MonoBehaviour
    {
        [Header("Arrays")]
        public GameObject[] tutorialButtons;

        [Header("GameObject")]
        public GameObject explosiveMenu;
        public GameObject fullGameplayControls;
        public GameObject gunPickupMenu;
        public GameObject waitingForOther;

        [Header("Buttons")] public Button aimButton;
        [Header("Buttons")] public Button reloadButton;
        public Button addHealthButton;
        public Button cameraChangeButton;
        public Button remoterFireButton;
        public Button chatButton;
        public Button standbutton;
        public Button crouchButton;

        [Header("Images")]
        public Image deadPlayerGunImage;
        [Header("Images")]
        public Image notActivePropack;
        public Image medkitBlack;
        public Image medkitGreen;
        public Image menuOpen;
        public Image menuClose;
        public Image healthFill;
        public Image armourFill;

        [Header("Text")]
        public Text healthValues;
        [Header("Text")]
        public Text kevlarHealthValue;
        public Text fragGranadeText;
        public Text remoterText;
        public Text pulsepistolText;
        public Text notificationText;
        public Text freezeTimeCountDownText;
        public Text roundTimeCountDowntext;
        public Text deadPlayerNameText;
        public Text chatMessageLog;
        [Header("Mission")]
        //Mission variables.
        public MissionInGameplay missionInGameplay;
        public ScrollRect missionScrollRect;
        public Text missionTitleText;
        public GameObject missionPanel;
        public GameObject missionTaskComplition;
        public Image completedTask;
        public Image isCompleted;
        public Text taskDescription;
        private bool _mission;
        [HideInInspector]
        public float missionOpenValue;
        [HideInInspector]
        public float missionCloseValue;
        public Atlas missionTaskAtlas;

        [Header("Boolean")]
        public bool turnOnRoundTimeText;
        [Header("Scripts")]
        public OptionMenuPanel optionMenuPanel;
        public SensitiveJoystick movementJoystick;
        public Touchpad rotationTouchpad;
        public GunStatusShower gunStatus;
        public DeadInformationPanel deadInformationPanel;
        public RespawningUIPanel respawningUiPanel;
        /// <summary>
        /// Slide-in X the explosives tray returns to when closed; CanvasResolutionsSet sets it to
        /// 702 on larger screens and 590 otherwise.
        /// </summary>
        private float Explo_closeValue = 590;
        /// <summary>
        /// Slide-out X for the tray, chosen by explosivePanel from how many entries are hidden, so
        /// the open tray only shows the space its remaining buttons need.
        /// </summary>
        private float Explo_openValue;

        public float healthAnimationSpeed = 2;

        public System.Action<string> nonLauncherWeaponRequested;
        public System.Action medKitUsed;

        public BloodSplatEffectOnScreen bloodSplatEffect;
        private CoroutineHandle _roundTimeCoroutine;
        private CoroutineHandle _blinkTextCoroutine;
        private CoroutineHandle roundTimeTextColorBlinker;
        private CoroutineHandle _blinkPickupText;
        private CoroutineHandle _scalingObject;
        /// <summary>
        /// Pickup callback stored by WeaponPickupCollision and run once by PickupGun.
        /// </summary>
        private Action gunPickup;

        public ICommand topViewCameraNavigationUiToggleCommand = new TopViewCameraNavigationUIToggleCommand();
        public ICommand cameraModeChangerCommand = new NextCameraModeComand();

        /// <summary>
        /// Medkits used since the last spawn or restart, compared against DataManager's usage
        /// limit.
        /// </summary>
        private int medKitUsageCount = 0;
        /// <summary>
        /// Counts explosive tray entries hidden by CheckExplosiveCount (pulse pistol and remote
        /// C4); it selects the tray's open position.
        /// </summary>
        private int ammoExplosiveCounter = 0;
        /// <summary>
        /// Name of the scene active when disconnecting, compared in NewSceneLoaded to tell whether
        /// the scene really changed.
        /// </summary>
        private string _gameScene = string.Empty;

        private int intHealth;

        /// <summary>
        /// Guard so the per-second countdown ticks can call StartRoundTimeTextColorBlinker
        /// repeatedly without stacking blink coroutines.
        /// </summary>
        private bool isRoundTimeTextBlinking = false;

        /// <summary>
        /// Every assignment, even with an unchanged value, reruns explosivePanel, which moves the
        /// open position and closes the tray. explosivePanel is assigned in Awake via
        /// CanvasResolutionsSet, so the setter must not run before Awake.
        /// </summary>
        public int AmmoExplosiveCounter
        {
            get => ammoExplosiveCounter;
            set
            {
                ammoExplosiveCounter = value;
                explosivePanel();
            }
        }

        private void OnNonLauncherWeaponRequested(string weaponName)
        {
            if (nonLauncherWeaponRequested != null)
            {
                nonLauncherWeaponRequested(weaponName);
            }
        }

        private void OnMedkitUsed()
        {
            if (medKitUsed != null)
            {
                medKitUsed();
            }
        }

        /// <summary>
        /// Resets the explosives tray to its full set of entries and rebuilds counts from
        /// MainMenuManager's usage limits. Setting AmmoExplosiveCounter to 0 immediately overrides
        /// the 590 open value through explosivePanel (400 or 515); CheckExplosiveCount then hides
        /// empty entries and may raise the counter again.
        /// </summary>
        private void SetNonLauncherIconsAndCounts()
        {
            gunPickupMenu.SetActive(false);
            pulsepistolText.transform.parent.gameObject.SetActive(true);
            remoterText.transform.parent.gameObject.SetActive(true);
            fragGranadeText.transform.parent.gameObject.SetActive(true);
            Explo_openValue = 590f;
            menuOpen.gameObject.SetActive(true);
            menuClose.gameObject.SetActive(false);
            AmmoExplosiveCounter = 0;
            MainMenuManager.Instance.ResetApplicableUsageLimits();
            CheckExplosiveCount();
            SetGrenadeAndRemoterC4CountsInUI();
            pulsepistolText.text = MainMenuManager.Instance.ppApplicableUsageLimit.ToString();

            // The medkit button is shown only while stock is at least one and the usage count is
            // within the limit.
            if (DataManager.Instance.Gamedata.MedKit >= 1 && medKitUsageCount <= DataManager.Instance.medKitUsageLimit)
            {
                addHealthButton.gameObject.SetActive(true);
            }
            else
            {
                addHealthButton.gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// Swaps the crouch button for the stand button after a 0.1 second delay; the delayed
        /// action is cancelled if this object is destroyed first.
        /// </summary>
        public void OnCrouchButtonClicked()
        {
            this.InvokeActionCancelOnDestroy(() =>
            {
                crouchButton.gameObject.SetActive(false);
                standbutton.gameObject.SetActive(true);
            }, 0.1f);
        }

        public void OnStandButtonClicked()
        {
            this.InvokeActionCancelOnDestroy(() =>
            {
                standbutton.gameObject.SetActive(false);
                crouchButton.gameObject.SetActive(true);
            }, 0.1f);
        }

        /// <summary>
        /// Acts only when the local player's health is below the medkit heal value. Use is allowed
        /// when stock is above zero and, if the usage limit applies, the count is below it: with a
        /// limit of 2, the third press does nothing. A use spends one medkit, raises the counter,
        /// fires medKitUsed and starts the green cooldown overlay.
        /// </summary>
        public void OnMedKitButtonClicked()
        {
            if (GameManager.Instance &&
                GameManager.Instance.LocalPlayer != null &&
                GameManager.Instance.LocalPlayer.playerHealth.Health < DataManager.Instance.medKitHealthValue)
            {
                bool isLimitReached = DataManager.Instance.Gamedata.MedKit > 0;

                if (DataManager.Instance.medKitUsageLimitApplied &&
                    medKitUsageCount >= DataManager.Instance.medKitUsageLimit)
                {
                    isLimitReached = false;
                }

                if (isLimitReached)
                {
                    Analytics.LogInGameItemClick("MedKit");
                    DataManager.Instance.Gamedata.MedKit--;
                    medKitUsageCount++;
                    OnMedkitUsed();
                    medkitGreen.gameObject.SetActive(true);
                    StartCoroutine(greenImageAnimation(5));
                }
            }
        }

        /// <summary>
        /// Drains the green overlay by deltaTime/time per frame, so with time 5 a full fill reaches
        /// zero after about 5 seconds. The button then shrinks to zero scale; it is restored to
        /// full scale with a fresh overlay only if another medkit may still be used, otherwise it
        /// stays shrunk.
        /// </summary>
        IEnumerator greenImageAnimation(float time)
        {
            while (medkitGreen.fillAmount > 0)
            {
                medkitGreen.fillAmount -= Time.deltaTime / time;
                yield return null;
            }

            LeanTween.scale(addHealthButton.gameObject, Constants.vector3Zero, 0.5f).setOnComplete(() =>
            {
                bool isLimitReached = DataManager.Instance.Gamedata.MedKit > 0;
                if (DataManager.Instance.medKitUsageLimitApplied &&
                    medKitUsageCount >= DataManager.Instance.medKitUsageLimit)
                {
                    isLimitReached = false;
                }

                if (isLimitReached)
                {
                    medkitGreen.fillAmount = 1f;
                    medkitGreen.gameObject.SetActive(false);
                    medkitBlack.gameObject.SetActive(true);
                    addHealthButton.transform.localScale = Constants.vector3One;
                }
            });
        }

        /// <summary>
        /// Camera mode switching is refused in the final six seconds of a round and when no
        /// GameManager exists.
        /// </summary>
        public void OnChangeCameraViewButtonClicked()
        {
            if (GameManager.Instance != null &&
                GameManager.Instance.secondsRemainingInRound > 6)
            {
                cameraModeChangerCommand.Execute();
            }
        }

        public void EnableFullGamePlayControls(bool isEnable)
        {
            fullGameplayControls.SetActive(isEnable);
        }

        /// <summary>
        /// Reloads the grenade and C4 upgrader data so ammo counts are current before deciding
        /// which tray entries to hide. Hiding pulse pistol or remote C4 adds one to
        /// AmmoExplosiveCounter, and each add reruns explosivePanel; hiding the frag grenade does
        /// not change the counter. Example on a small screen: pulse pistol and C4 both exhausted
        /// gives a counter of 2 and an open X of 495.
        /// </summary>
        public void CheckExplosiveCount()
        {
            MainMenuManager.Instance.weaponUpgraderDictionary["FragGrenade"].LoadData();
            MainMenuManager.Instance.weaponUpgraderDictionary["RemoteC4"].LoadData();

            if (MainMenuManager.Instance.ppApplicableUsageLimit <= 0)
            {
                AmmoExplosiveCounter++;
                pulsepistolText.transform.parent.gameObject.SetActive(false);
            }

            if (MainMenuManager.Instance.weaponUpgraderDictionary["FragGrenade"].ammo <= 0 ||
                MainMenuManager.Instance.fragGrenadeApplicableUsageLimit <= 0)
            {
                fragGranadeText.transform.parent.gameObject.SetActive(false);
            }

            if (MainMenuManager.Instance.weaponUpgraderDictionary["RemoteC4"].ammo <= 0 ||
                MainMenuManager.Instance.remoterApplicableUsageLimit <= 0)
            {
                AmmoExplosiveCounter++;
                remoterText.transform.parent.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Tray open state; it changes only in the tween completion callbacks, not when the slide
        /// begins.
        /// </summary>
        bool _explosive;
        bool _scorbord;
        /// <summary>
        /// Resolution-specific handler run by the AmmoExplosiveCounter setter; assigned in
        /// CanvasResolutionsSet.
        /// </summary>
        Action explosivePanel;

        /// <summary>
        /// Toggles the explosives tray by tweening its local X to the open or closed value and
        /// flipping the open/close icons when the tween finishes.
        /// </summary>
        public void ExplosiveMenuOpen()
        {
            if (!_explosive)
            {
                LeanTween.moveLocalX(explosiveMenu, Explo_openValue, 0.5f).setEase(LeanTweenType.easeInBack).setOnComplete(() =>
                {
                    menuOpen.gameObject.SetActive(false);
                    menuClose.gameObject.SetActive(true);
                    _explosive = true;
                });
            }
            else
            {
                LeanTween.moveLocalX(explosiveMenu, Explo_closeValue, 0.5f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
                {
                    menuOpen.gameObject.SetActive(true);
                    menuClose.gameObject.SetActive(false);
                    _explosive = false;
                });
            }
        }

        /// <summary>
        /// Raises the local weapon request, notifies MainMenuManager of the use, logs the click and
        /// closes the tray.
        /// </summary>
        public void NonLauncherWeaponButtonClicked(string weaponName)
        {
            OnNonLauncherWeaponRequested(weaponName);
            MainMenuManager.Instance.OnNonLauncherWeaponUsedEvent(weaponName);
            Analytics.LogInGameItemClick(weaponName);
            CloseExplosiveMenu();
        }

        /// <summary>
        /// Global buttons function
        /// </summary>
        public void ButtonClicked(string name)
        {
            DebugHelper.Log($"{name} : is clicked");
        }

        /// <summary>
        /// Hides the HUD as on death, resets usage limits, refreshes the tray while the object is
        /// inactive and closes chat without the flag used by OnDisconnected.
        /// </summary>
        public void OnRoundLimitReachedAndRoundCompleted()
        {
            OnLocalPlayerDied();
            MainMenuManager.Instance.ResetUsageLimits();
            SetNonLauncherIconsAndCounts();
            MainMenuManager.Instance.chatPanel.CloseChat(false);
        }

        public void OnEventBeforeRestartAfterRoundLimitReached()
        {
        }

        public void OnLocalPlayerDied()
        {
            EnableUIOnLocalPlayerDied(false);
        }

        /// <summary>
        /// Reactivating the GameObject reruns OnEnable, then the medkit count is cleared and the
        /// shield delay on camera and gun-status controls starts.
        /// </summary>
        public void OnGameRestart()
        {
            EnableUIOnLocalPlayerDied(true);
            medKitUsageCount = 0;
            ManageButtonsOnEnable();
        }

        public void OnLocalPlayerSpawned()
        {
            EnableUIOnLocalPlayerDied(true);
            medKitUsageCount = 0;
            ManageButtonsOnEnable();
        }

        public void OnFreezeTimeStart()
        {
            ManageButtonsOnEnable();
        }

        /// <summary>
        /// Chooses slide positions for the mission panel and explosives tray by screen size. Each
        /// explosivePanel branch maps a hidden-entry count of 0 to 3 to an open X and closes the
        /// tray so it reopens at the new position; counts outside 0 to 3 leave both untouched.
        /// Example: a larger device with one hidden entry opens the tray at 555.
        /// </summary>
        public void CanvasResolutionsSet()
        {
            if (CanvasResolutions.Instance.isDeviceBiggerResolution)
            {
                missionOpenValue = -512;
                missionCloseValue = -772;
                Explo_closeValue = 702;
                explosivePanel = () =>
                {
                    switch (ammoExplosiveCounter)
                    {
                        case 0:
                            Explo_openValue = 515;
                            CloseExplosiveMenu();
                            break;
                        case 1:
                            Explo_openValue = 555;
                            CloseExplosiveMenu();
                            break;
                        case 2:
                            Explo_openValue = 605;
                            CloseExplosiveMenu();
                            break;
                        case 3:
                            Explo_openValue = 656;
                            CloseExplosiveMenu();
                            break;
                    }
                };
            }
            else
            {
                missionOpenValue = -400;
                missionCloseValue = -660;
                Explo_closeValue = 590;
                explosivePanel = () =>
                {
                    switch (ammoExplosiveCounter)
                    {
                        case 0:
                            Explo_openValue = 400;
                            CloseExplosiveMenu();
                            break;
                        case 1:
                            Explo_openValue = 447;
                            CloseExplosiveMenu();
                            break;
                        case 2:
                            Explo_openValue = 495;
                            CloseExplosiveMenu();
                            break;
                        case 3:
                            Explo_openValue = 545;
                            CloseExplosiveMenu();
                            break;
                    }
                };
            }
        }
        public void EnableChatButton()
        {
            // Chat is offered only while connected, inside a room and with at least one other
            // player listed.
            chatButton.gameObject.SetActive(PhotonNetwork.connected && PhotonNetwork.inRoom && PhotonNetwork.playerList.Length > 1);
        }

        public void EnableCameraChangeButton(bool enable)
        {
            cameraChangeButton.transform.parent.gameObject.SetActive(enable);
        }

        /// <summary>
        /// Blocks the camera button and hides the gun status for UpdateChecker's ShieldTimer
        /// seconds, then restores both.
        /// </summary>
        public void ManageButtonsOnEnable()
        {
            cameraChangeButton.interactable = false;
            gunStatus.gameObject.SetActive(false);

            this.InvokeAction(() =>
            {
                cameraChangeButton.interactable = true;
                gunStatus.gameObject.SetActive(true);
            }, UpdateChecker.Instance.ShieldTimer);
        }

        public void SetGrenadeAndRemoterC4CountsInUI()
        {
            fragGranadeText.text = MainMenuManager.Instance.fragGrenadeApplicableUsageLimit.ToString();
            remoterText.text = MainMenuManager.Instance.remoterApplicableUsageLimit.ToString();
        }

        public void EnableRespawningUI(Action completionAction, bool respawnable)
        {
            respawningUiPanel.EnableInUi(true, respawnable, completionAction);
        }

        /// <summary>
        /// Kills the countdown coroutine and its red blinker, then hides the round time text.
        /// </summary>
        public void StopRoundTimeCountDown()
        {
            Timing.KillCoroutines(_roundTimeCoroutine);
            StopRoundTimeTextColorBlinker();
            roundTimeCountDowntext.gameObject.SetActive(false);
        }

        /// <summary>
        /// Stops any running countdown first so only one ever updates the text; the seconds are
        /// truncated, so 45.9 becomes 45.
        /// </summary>
        public void StartRoundTimeCountDown(float timeInSeconds, Action endAction = null)
        {
            StopRoundTimeCountDown();
            _roundTimeCoroutine = Timing.RunCoroutine(RoundTimeCountDownCoroutine((int)timeInSeconds, endAction));
        }

        public Action<TimeSpan> OnUpdateRoundTime;
        public TimeSpan remainingTime;

        public void UpdateRoundtime(TimeSpan time)
        {
            if (OnUpdateRoundTime != null)
            {
                OnUpdateRoundTime(time);
            }
        }

        /// <summary>
        /// Measures remaining time against the wall clock via DateTime.Now, so the displayed value
        /// tracks real time rather than counting loop iterations. Each tick shows whole seconds
        /// built from hours, minutes and seconds; 1 minute 30.7 seconds left shows 90. When time is
        /// up, the text is hidden, the blinker stopped, remainingTime zeroed and endAction invoked
        /// if given.
        /// </summary>
        private IEnumerator<float> RoundTimeCountDownCoroutine(int seconds, Action endAction = null)
        {
            DateTime startTime = DateTime.Now;
            DateTime targetTime = startTime.AddSeconds(seconds);
            if (turnOnRoundTimeText)
            {
                roundTimeCountDowntext.gameObject.SetActive(true);
            }

            roundTimeCountDowntext.color = Color.white;
            while (DateTime.Now < targetTime)
            {
                remainingTime = targetTime - DateTime.Now;
                SetRoundTimeCountDownText((remainingTime.Hours * 60 * 60) + (remainingTime.Minutes * 60) +
                                          remainingTime.Seconds);
                UpdateRoundtime(remainingTime);
                yield return Timing.WaitForSeconds(1);
            }

            roundTimeCountDowntext.gameObject.SetActive(false);
            StopRoundTimeTextColorBlinker();
            remainingTime = new TimeSpan(0);
            if (endAction != null)
            {
                endAction();
            }
        }

        public void EnableFreezeTimeCountDownText(bool isEnable)
        {
            freezeTimeCountDownText.gameObject.SetActive(isEnable);
        }

        /// <summary>
        /// Shows the freeze countdown and lets UIManager tick it through
        /// SetFreezeTimeCountDownText, hiding the text when the countdown ends.
        /// </summary>
        public void StartFreezeTimeCountDown(float time)
        {
            EnableFreezeTimeCountDownText(true);
            UIManager.Instance.StartCountDown(time, SetFreezeTimeCountDownText, () =>
            {
                freezeTimeCountDownText.gameObject.SetActive(false);
            });
        }

        /// <summary>
        /// Updates the health text at once while the bar only records a target for Update to ease
        /// toward; with showDamage the blood splat is chosen from the rounded current health.
        /// </summary>
        public void ShowHealth(bool showDamage)
        {
            if (GameManager.Instance != null && GameManager.Instance.LocalPlayer != null)
            {
                if (showDamage)
                {
                    bloodSplatEffect.gameObject.SetActive(true);
                    bloodSplatEffect.SetBloodSplatImage(GameManager.Instance.LocalPlayer.playerHealth.Health.RoundToNearestInt());
                }

                healthValues.text = GameManager.Instance.LocalPlayer.playerHealth.Health.RoundToNearestInt() + string.Empty;
                _targetHealth = GameManager.Instance.LocalPlayer.playerHealth.Health;
                _healthModified = true;
            }
        }

        /// <summary>
        /// Armour is shown only when the pro pack is purchased or activated and a local player
        /// exists; otherwise the text reads "00" and the bar is emptied.
        /// </summary>
        public void ShowKevlarHealth()
        {
            if (DataManager.Instance.Gamedata.playerProfile.hasPropackPurchased || DataManager.Instance.Gamedata.playerProfile.hasProPackActivated)
            {
                if (GameManager.Instance && GameManager.Instance.LocalPlayer != null)
                {
                    kevlarHealthValue.text = GameManager.Instance.LocalPlayer.playerHealth.KevlarHealth.RoundToNearestInt() + string.Empty;
                    _targetKevlarHealth = GameManager.Instance.LocalPlayer.playerHealth.KevlarHealth;
                    return;
                }
            }

            kevlarHealthValue.text = "00";
            armourFill.fillAmount = 0;
        }

        float _targetHealth;
        float _targetKevlarHealth;

        bool _healthModified;
        bool _kevlarHealthModified;

        /// <summary>
        /// Kills any earlier blink so a new notification never competes with an old one, then
        /// blinks the text in LateUpdate.
        /// </summary>
        public void ShowNotificationBlink(string text, float timeForSingleBlink = 1, int noOfBlinks = 3)
        {
            DebugHelper.Log($"Starting Notification blink : {text}");
            notificationText.text = text;
            Timing.KillCoroutines(_blinkTextCoroutine);
            _blinkTextCoroutine = Timing.RunCoroutine(notificationText.BlinkText(timeForSingleBlink, noOfBlinks), Segment.LateUpdate);
        }

        public void StopNotificationText()
        {
            if (notificationText != null)
            {
                DebugHelper.Log($"Stopping notification blink : {notificationText.text}");
                Timing.KillCoroutines(_blinkTextCoroutine);
                notificationText.gameObject.SetActive(false);
            }
        }

        public void EnablePlayerControls(bool isEnable)
        {
            rotationTouchpad.gameObject.SetActive(isEnable);
            movementJoystick.gameObject.SetActive(isEnable);
        }

        /// <summary>
        /// Starts a white-to-red colour cycle of one second on the round timer, once until
        /// StopRoundTimeTextColorBlinker clears the guard.
        /// </summary>
        public void StartRoundTimeTextColorBlinker()
        {
            if (!isRoundTimeTextBlinking)
            {
                isRoundTimeTextBlinking = true;
                roundTimeTextColorBlinker = StartBlinkColorOfText(roundTimeCountDowntext, Color.white, Color.red, 1f);
            }
        }

        public void StopRoundTimeTextColorBlinker()
        {
            Timing.KillCoroutines(roundTimeTextColorBlinker);
            isRoundTimeTextBlinking = false;
        }

        public void OnPlayerDisconnecting()
        {
            DebugHelper.Log("stopping game timer player disconnecting called");
            StopRoundTimeCountDown();
            MainMenuManager.Instance.ResetUsageLimits();
        }

        /// <summary>
        /// Closes only an open tray; calling it on a closed tray does nothing, which lets reset
        /// paths call it freely.
        /// </summary>
        public void CloseExplosiveMenu()
        {
            if (_explosive)
                ExplosiveMenuOpen();
        }

        public void CloseMissionMenu()
        {
            if (_mission)
                OnMissionButtonClicked();
        }

        /// <summary>
        /// Runs a repeating RectTransform scale tween between the two sizes in LateUpdate and
        /// returns its handle for StopObjectScaling.
        /// </summary>
        public CoroutineHandle ScalingsObject(RectTransform Object, Vector2 from, Vector2 to, float timeForOneCycle = 1, LeanTweenType tweenType = LeanTweenType.easeOutQuad)
        {
            return Timing.RunCoroutine(Object.ScaleRectTransform(from, to, timeForOneCycle, tweenType), Segment.LateUpdate);
        }

        public void StopObjectScaling(CoroutineHandle objectScaling)
        {
            Timing.KillCoroutines(objectScaling);
        }

        public CoroutineHandle BlinkText(Text text, float timeForSingleBlink = 1, int noOfBlinks = 0)
        {
            return Timing.RunCoroutine(notificationText.BlinkText(timeForSingleBlink, noOfBlinks), Segment.LateUpdate);
        }

        public void StopBlinkText(CoroutineHandle textblinkers)
        {
            Timing.KillCoroutines(textblinkers);
        }

        /// <summary>
        /// Shows or hides the pickup prompt with the owner's name and gun image. With propack the
        /// locked pro pack badge pulses between scale 1 and 1.1; otherwise the stored pulse is
        /// stopped. A null action keeps the earlier callback, so hiding the prompt does not discard
        /// a pending pickup.
        /// </summary>
        public void WeaponPickupCollision(bool menu, string gunOwnerName, string gunName, Action action, bool propack = false)
        {
            gunPickupMenu.SetActive(menu);
            if (notActivePropack)
            {
                notActivePropack.gameObject.SetActive(propack);
            }

            if (propack)
                _scalingObject = ScalingsObject(notActivePropack.rectTransform, Vector2.one, Vector2.one * 1.1f, 1, LeanTweenType.easeOutQuad);
            else
                StopObjectScaling(_scalingObject);

            if (menu)
                deadPlayerNameText.gameObject.SetActive(true);
            else
                deadPlayerNameText.gameObject.SetActive(false);

            if (name != null)
                deadPlayerNameText.text = gunOwnerName;

            // The gun sprite is loaded from the "GunImage/" resource path plus the gun name.
            if (gunName != null)
                MainMenuManager.Instance.LoadSprite(deadPlayerGunImage, "GunImage/" + gunName);

            if (action != null)
                gunPickup = action;
        }

        /// <summary>
        /// Runs the stored pickup once and clears it so a second press cannot repeat it, then hides
        /// the prompt.
        /// </summary>
        public void PickupGun()
        {
            if (gunPickup != null)
            {
                gunPickup();
                gunPickup = null;
            }

            WeaponPickupCollision(false, null, null, null);
        }

        /// <summary>
        /// Activates the banner as its slide to Y 30 begins; WaitingForOtherDisable slides it to Y
        /// 75 and deactivates it only after the slide ends.
        /// </summary>
        public void WaitingForOtherEnable()
        {
            LeanTween.moveLocalY(waitingForOther, 30f, 0.5f).setEase(LeanTweenType.easeOutQuad).setOnStart(() =>
            {
                waitingForOther.SetActive(true);
            });
        }

        public void WaitingForOtherDisable()
        {
            LeanTween.moveLocalY(waitingForOther, 75f, 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(() =>
            {
                waitingForOther.SetActive(false);
            });
        }

        private void ResetUIElementsPositions()
        {
            ResetJoystickPositions();
            CloseExplosiveMenu();
            CloseMissionMenu();
        }

        private void ResetJoystickPositions()
        {
            movementJoystick.ResetPositions();
        }

        /// <summary>
        /// Deactivating this GameObject runs OnDisable and later OnEnable, so hiding the HUD on
        /// death also unloads and reloads its resources; the minimap follows the same state.
        /// </summary>
        private void EnableUIOnLocalPlayerDied(bool isEnable)
        {
            gameObject.SetActive(isEnable);
            if (GameManager.Instance)
            {
                GameManager.Instance.minimap.EnableMinimap(isEnable);
            }
        }

        private void SetFreezeTimeCountDownText(float value)
        {
            value.SetTimeInText(freezeTimeCountDownText);
        }

        /// <summary>
        /// Called back by the time formatter; starts the red blink once the timer is under a minute
        /// with 30 seconds or fewer left.
        /// </summary>
        private void CheckRoundTimer(int minutes, int seconds)
        {
            if (minutes == 0 && seconds <= 30)
            {
                StartRoundTimeTextColorBlinker();
            }
        }

        private void SetRoundTimeCountDownText(int value)
        {
            value.SetTimeInText(roundTimeCountDowntext, CheckRoundTimer);
        }

        /// <summary>
        /// Maps health on a 0 to 100 scale to a 0 to 1 fill, so 45 gives 0.45.
        /// </summary>
        private void SetAnimatedHealthValueToText(float value)
        {
            healthValues.text = value.RoundToNearestInt() + string.Empty;
            healthFill.fillAmount = value / 100;
        }

        private void SetAnimatedKevlarHealthValueToText(float value)
        {
            kevlarHealthValue.text = value.RoundToNearestInt() + string.Empty;
            armourFill.fillAmount = value / 100;
        }

        private CoroutineHandle StartBlinkColorOfText(Text textView, Color fromColor, Color toColor, float cycleTime)
        {
            var blinker = Timing.RunCoroutine(textView.BlinkColorOfText(fromColor, toColor, cycleTime));
            return blinker;
        }

        #region Unity_Methods

        /// <summary>
        /// Resolution values must be set here because OnEnable, which runs after Awake, assigns
        /// AmmoExplosiveCounter and so calls explosivePanel.
        /// </summary>
        private void Awake()
        {
            CanvasResolutionsSet();
            MainMenuManager.Instance.FetchRemoteValues();
            DataManager.Instance.FetchRemoteValues();
        }

        /// <summary>
        /// Registers chat and hooks the crouch and stand buttons to their swap handlers.
        /// </summary>
        private void Start()
        {
            MainMenuManager.Instance.chatPanel.MethodRegistration();
            MainMenuManager.Instance.chatPanel.OnEnable();
            crouchButton.onClick.AddListener(OnCrouchButtonClicked);
            standbutton.onClick.AddListener(OnStandButtonClicked);
        }

        /// <summary>
        /// Rebuilds the HUD on every activation: loads the mission atlas, clears the did-not-claim
        /// flag, hides the chat log and remote fire button, sets the touchpad canvas order to -10,
        /// loads blood textures and closes open menus.
        /// </summary>
        private void OnEnable()
        {
            missionTaskAtlas = AtlasManager.Instance.LoadAtlasAtPath("GUI/MissionAtlas");
            exitFromDidNotClaim = false;
            EnableChatButton();
            chatMessageLog.gameObject.SetActive(false);
            remoterFireButton.gameObject.SetActive(false);
            rotationTouchpad.transform.parent.GetComponent<Canvas>().sortingOrder = -10;
            bloodSplatEffect.LoadTextures();
            ResetUIElementsPositions();
            if (GameManager.Instance)
            {
                // Starts each activation in the standing state, with the crouch button showing
                // after the delay.
                OnStandButtonClicked();
                if (GameManager.Instance.LocalPlayer)
                {
                    // Health is set directly here without easing, so the bar starts at the true
                    // value.
                    healthValues.text = string.Empty + GameManager.Instance.LocalPlayer.playerHealth.Health;
                    healthFill.fillAmount = GameManager.Instance.LocalPlayer.playerHealth.Health / 100;
                }
            }

            SetNonLauncherIconsAndCounts();

            // The green overlay is refilled and hidden so the medkit button starts ready.
            medkitGreen.fillAmount = 1;
            medkitGreen.gameObject.SetActive(false);
            medkitBlack.gameObject.SetActive(true);

            EnableFullGamePlayControls(true);

            WeaponPickupCollision(false, null, null, null);
        }

        /// <summary>
        /// Eases the health fill toward target health times 0.01 each frame at
        /// healthAnimationSpeed; the flag clears only once the fill reaches 1, so for lower targets
        /// the easing keeps running. The armour fill eases every frame while either pro pack flag
        /// is set.
        /// </summary>
        private void Update()
        {
            if (_healthModified)
            {
                healthFill.fillAmount = FastImplementations.Lerp(healthFill.fillAmount, _targetHealth * 0.01f, Time.deltaTime * healthAnimationSpeed);
                if (healthFill.fillAmount >= 1)
                {
                    _healthModified = false;
                }
            }

            if (DataManager.Instance.Gamedata.playerProfile.hasProPackActivated ||
                DataManager.Instance.Gamedata.playerProfile.hasPropackPurchased)
            {
                armourFill.fillAmount = FastImplementations.Lerp(armourFill.fillAmount, _targetKevlarHealth * 0.01f, Time.deltaTime * healthAnimationSpeed);

            }
        }

        /// <summary>
        /// Releases what OnEnable loaded: blood textures, the dead player's gun image and the
        /// mission atlas.
        /// </summary>
        private void OnDisable()
        {
            remoterFireButton.gameObject.SetActive(false);
            bloodSplatEffect.UnloadTextures();
            bloodSplatEffect.gameObject.SetActive(false);
            MainMenuManager.Instance.UnloadResourceImage(deadPlayerGunImage);
            AtlasManager.Instance.RemoveAtlas("GUI/MissionAtlas");
        }

        /// <summary>
        /// Restores reload, aim and camera buttons and closes chat before leaving the match.
        /// </summary>
        public void OnDisconnected()
        {
            reloadButton.gameObject.SetActive(true);
            aimButton.gameObject.SetActive(true);
            EnableCameraChangeButton(true);
            MainMenuManager.Instance.chatPanel.CloseChat(true);
        }

        public bool exitFromDidNotClaim = false;

        /// <summary>
        /// Marks this exit so the scene-load handler may show an interstitial ad after returning to
        /// the menu.
        /// </summary>
        public void OnDisconnectFromDidNotClaim()
        {
            exitFromDidNotClaim = true;
            OnDisconnectButton();
        }
        /// <summary>
        /// Order matters: the scene name is captured and sceneLoaded subscribed before
        /// BackButtonPressed, so the handler sees the load that call triggers. Timers and usage
        /// limits are reset first, and game data is saved last.
        /// </summary>
        public void OnDisconnectButton()
        {
            OnDisconnected();
            respawningUiPanel.OnDisconnectButton();
            OnPlayerDisconnecting();
            DebugHelper.Log($"Returning from gameplay : {MainMenuManager.Instance.backButtonDelegate}");
            _gameScene = SceneManager.GetActiveScene().name;
            SceneManager.sceneLoaded += NewSceneLoaded;
            MainMenuManager.Instance.BackButtonPressed(false, true);
            DebugHelper.Log("Restart CountDown Stoping from ingameplay disconnect");
            MainMenuManager.Instance.scoreboardPanel.StopRestartCountDown();
            DataManager.Instance.SaveGameData(true);
        }

        /// <summary>
        /// Unsubscribes at once so it runs for a single load. The ad shows only if the scene
        /// actually changed, the exit came from the did-not-claim path and UpdateChecker enables
        /// ads on round end; the flag is cleared once the scene has changed.
        /// </summary>
        void NewSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            SceneManager.sceneLoaded -= NewSceneLoaded;
            if (_gameScene != SceneManager.GetActiveScene().name && exitFromDidNotClaim)
            {
                if (UpdateChecker.Instance.AdOnRoundSet)
                {
                    HeyzapAdManager.Instance.ViewInterstitialAd(tag: "2xNotClaimed");
                }

                exitFromDidNotClaim = false;
            }
        }

        /// <summary>
        /// Opening fills the task rows as the 0.2 second slide begins; closing despawns them after
        /// the slide ends. _mission changes only when each slide completes.
        /// </summary>
        public void OnMissionButtonClicked()
        {
            if (!_mission)
            {
                LeanTween.moveLocalX(missionPanel, missionOpenValue, .2f).setOnStart(() =>
                {
                    FillMissionScrollRect();
                }).setOnComplete(() => { _mission = true; });
            }
            else
            {
                LeanTween.moveLocalX(missionPanel, missionCloseValue, .2f).setOnComplete(() =>
                {
                    DispawnTaskBox();
                    _mission = false;
                });
            }
        }

        /// <summary>
        /// Despawns each child by index, from the last to the first, so children reparented by
        /// despawning do not shift the entries still to be visited.
        /// </summary>
        public void DispawnTaskBox()
        {
            for (var i = missionScrollRect.content.childCount - 1; i >= 0; i--)
            {
                PoolManager.Pools["inGame"].Despawn(missionScrollRect.content.transform.GetChild(i));
            }
        }

        /// <summary>
        /// Builds one pooled row per task of the current mission, or hides the panel when no
        /// mission is in play. Localization parameters are set before each description is
        /// translated, since the translation reads them. Gun rent, upgrade, unlock and free crate
        /// tasks get a row without a progress display (values 0); others show the target value
        /// against current progress.
        /// </summary>
        public void FillMissionScrollRect()
        {
            if (MissionsManager.Instance && MissionsManager.Instance.currentMissionInPlay != null)
            {
                missionPanel.SetActive(true);
                var missionNo = MissionsManager.Instance.currentMissionInPlay.missionId;
                missionTitleText.text = LocalizationManager.GetTranslation("MISSION", true) + " " + missionNo + " " +
                                        LocalizationManager.GetTranslation("TASKS", true);
                var missionData = MissionsDataHolder.Instance.GetMissionDataOf(missionNo);
                var missionInPlay = MissionsManager.Instance.GetMissionDataOf(missionNo);
                for (var i = 0; i < missionData.missionTasks.Count; i++)
                {
                    var missionParam = missionData.missionTasks[i].missionParam;
                    string extraString = MainMenuManager.Instance.missionPanelUi.GetExtraStringForMissionTask(missionData.missionTasks[i]);
                    MainMenuManager.Instance.globalLocalizationParam.SetParameters((int)missionData.missionTasks[i].value, missionData.missionTasks[i].requiredGun, missionData.missionTasks[i].totalRounds, extraString);
                    var description = LocalizationManager.GetTranslation(missionData.missionTasks[i].description.ToString(), true);

                    var isCompleted = MissionsManager.Instance.GetCompleteStatusOfTaskAt(missionInPlay, i);
                    if (missionParam == MissionParamEnum.gunRent ||
                        missionParam == MissionParamEnum.gunUpgrade ||
                        missionParam == MissionParamEnum.gunUnlock || missionParam == MissionParamEnum.claimFreeCrate)
                    {
                        var misson1 = PoolManager.Pools["inGame"]
                            .Spawn(missionInGameplay.gameObject, missionScrollRect.content.transform)
                            .GetComponent<MissionInGameplay>();
                        // Scale is forced to one after spawning into the content transform.
                        misson1.transform.localScale = Constants.vector3One;
                        misson1.SetTaskUI(description, missionParam.ToString(), 0, 0, isCompleted, false);
                        continue;
                    }

                    var value = missionData.missionTasks[i].value;
                    var currentValue = MissionsManager.Instance.GetCurrentValueOfParameter(missionInPlay, i);
                    var misson = PoolManager.Pools["inGame"].Spawn(missionInGameplay.gameObject, missionScrollRect.content.transform).GetComponent<MissionInGameplay>();
                    misson.transform.localScale = Constants.vector3One;
                    misson.SetTaskUI(description, missionParam.ToString(), value, currentValue, isCompleted, true);
                }
            }
            else
            {
                missionPanel.SetActive(false);
            }
        }

        /// <summary>
        /// Shows the completion banner only while the HUD is active in the hierarchy.
        /// </summary>
        public void MissionTaskCompleted(MissionTask task)
        {
            if (gameObject.activeInHierarchy)
            {
                MissionTaskCompleteEnable(task.missionParam.ToString(),
                    MainMenuManager.Instance.missionPanelUi.GetTranslatedDescriptionOfTask(task));
            }
        }

        /// <summary>
        /// Looks up task and "done" sprites in the atlas loaded by OnEnable, slides the banner to Y
        /// 0, and when the slide begins schedules the hide three seconds later.
        /// </summary>
        public void MissionTaskCompleteEnable(string taskName, string description)
        {
            completedTask.sprite = MainMenuManager.Instance.inGamePlayui.missionTaskAtlas.GetSprite(taskName);
            isCompleted.sprite = MainMenuManager.Instance.inGamePlayui.missionTaskAtlas.GetSprite("done");
            taskDescription.text = description;
            LeanTween.moveLocalY(missionTaskComplition, 0f, 0.5f).setEase(LeanTweenType.easeOutQuad).setOnStart(
                () =>
                {
                    missionTaskComplition.SetActive(true);
                    this.InvokeActionCancelOnDestroy(MissionTaskCompleteDisable, 3);
                });
        }

        /// <summary>
        /// Slides the banner back to Y 75 and deactivates it once off screen.
        /// </summary>
        public void MissionTaskCompleteDisable()
        {
            LeanTween.moveLocalY(missionTaskComplition, 75f, 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(
                () => { missionTaskComplition.SetActive(false); });
        }

        #endregion
    }
}
