/*
 * Drives the main menu: it switches between the dashboard and its sub-panels, routes the shared
 * back button, starts LAN, online, quick-play and tutorial sessions, and applies purchases, video
 * rewards and daily bonuses to DataManager's saved game data. Awake prepares the weapon data, the
 * first-run tutorial and the daily bonus table. OnEnable then resets network flags, the back
 * button and queued popups each time the menu shows. Leaving the dashboard goes through
 * DisableInUi, and the way back is stored as a back-button delegate. During a match, grenade,
 * remote C4 and pulse pistol use is counted against remote limits and owned ammo, and
 * ResetUsageLimits and ResetApplicableUsageLimits rebuild those counters.
 */
using System;
using com.clans.UI;
using com.ootii.Messages;
using com.realtime;
using com.ixnenor.mazemilitia;
using I2.Loc;
using MovementEffects;
using Photon;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using torrelio.ui.mazemilitia;
using Ixnenor.MazeMilitia.Gameplaycode;
using System.Collections.Generic;
using System.Collections;

namespace torrelio.ui.mazemilitia
{
	/// <summary>
	/// Scene-level menu controller. Its panel references are set in the inspector; apart from the
	/// two multiplayer buttons and the purchase panel, the code here uses them without null checks.
	/// </summary>
	public class MainMenuManager : MonoBehaviour
	{
		/// <summary>
		/// Set by the first instance to wake; a later instance leaves it pointing at the first.
		/// </summary>
		public static MainMenuManager Instance;

		#region Vars

		[Header("Scripts")] public PlayerCustomization playerCustomization;
		public GunSelectScripts gunSelectScript;
		public MissionPanelUI missionPanelUi;
		public MissionPopup missionPopup;
		public GlobalLocalizationParam globalLocalizationParam;
		public ProfileScript profilePanel;
		public DailyGiftController dailyGiftController;
		public MainmenuHeading mainMenuHeading;
		public TwoXBonusPanel twoXBonusPanel;
		public ClanPanel clanPanel;
		public CrateScript cratePanelScript;
		public ExitPanelPopup exitPanelPopup;
		public InGameRespawn inGameRespawn;
		public InGamePlayUi inGamePlayui;

		/// <summary>
		/// Keyed by weapon name strings such as the FragGrenade and RemoteC4 keys. Awake replaces
		/// this empty dictionary with gunSelectScript.gunWeaponUpgraders, so both refer to the same
		/// map.
		/// </summary>
		public Dictionary<string, GunWeaponUpgrader> weaponUpgraderDictionary = new Dictionary<string, GunWeaponUpgrader>();

		public WeaponAmmoPurchased weaponAmmoPurchased;
		public RateUsPopup rateUsPopup;
		public ProPackTimer propackTimer;
		public XpandBonusTimer xpandBonusTimer;
		public InAppPurchaseUI inAppPurchaseUiPanel;
		public NewsFeedPanel newsFeedUiPanel;
		public LevelupgradePopup levelUpgradePopup;
		public InviteFriendGunSelect invitFriendGunSelect;
		public FirstDayBonus firstDayBonus;
		public PopupSequencer popupSequencers;
		public EnterNamePopup enternamePopup;
		public ScoreboardPanel scoreboardPanel;
		public ChatPanel chatPanel;
		public CustomHUDPanel customHudPanel;
		public GlobalRank globalRank;
		public UiCameraController uiCameraController;
		public WatchVideoRewardsPopup watchVideoRewardsPopup;
		public NotEnoughCashPopup notEnoughCashPopup;
		public NotEnoughGoldPopup notEnoughGoldPopup;
		public NotEnoughDiamondPopup notEnoughDiamondPopup;
		public TwoButtonPopup twoButtonPopup;
		public ClaimDiamondOfferPopup claimDiamondOfferPopup;
		public VideoNotAvailablePopup videoNotAvailablePopup;
		public DailyBonusRewardPopup dailyBonusRewardPopup;
		public RewardFromServerPopup rewardFromServerPopup;
		public RewardPopup rewardPopup;
		public ErrorPopup errorPopup;
		/// <summary>
		/// Each weapon has a pair of values. The UsageLimit is the total number of uses allowed.
		/// The ApplicableUsageLimit is how many uses remain since the last reset: limit minus total
		/// uses, capped by owned ammo for grenade and remoter. FetchRemoteValues overwrites the
		/// grenade and remoter limits but leaves the pulse pistol limit unchanged.
		/// </summary>
		[HideInInspector] public int remoterApplicableUsageLimit = 3;
		[HideInInspector] public int remoterUsageLimit = 3;
		[HideInInspector] public int fragGrenadeApplicableUsageLimit = 5;
		[HideInInspector] public int fragGrenadeUsageLimit = 5;
		[HideInInspector] public int ppApplicableUsageLimit = 2;
		[HideInInspector] public int ppUsageLimit = 2;

		[Space] public GameObject adfreePopup;
		public GameObject adfreePanel;

		#endregion

		/// <summary>
		/// Indices 0 and 1 swap between the dashboard (1 on, 0 off) and the LAN lobby (0 on, 1
		/// off). EnableInUi also turns 2 off and EnableMainUiObjects toggles 0, so the array needs
		/// at least three entries.
		/// </summary>
		public GameObject[] mainmenuPanels;

		/// <summary>
		/// UsageCount counts uses since the last applicable-limit reset and is compared with the
		/// applicable limit. TotalUsageCount counts uses since ResetUsageLimits and is subtracted
		/// from the overall limit.
		/// </summary>
		[HideInInspector] public int remoterUsageCount;
		[HideInInspector] public int remoterTotalUsageCount;

		[HideInInspector] public int fragGrenadeUsageCount;
		[HideInInspector] public int fragGrenadeTotalUsageCount;

		[HideInInspector] public int ppUsageCount;
		[HideInInspector] public int ppTotalUsageCount;

		[HideInInspector] private Sprite giftGunSprite;

		private Atlas gunSpritesAtlas;

		/// <summary>
		/// Set true when OnMultiplayerButtonPressAction starts a Photon connection itself; cleared
		/// each time the menu is enabled.
		/// </summary>
		public bool checkPreOnlineStatus;
		/// <summary>
		/// True while the LAN lobby is open. The lobby-loaded callback sets it and OnEnable clears
		/// it.
		/// </summary>
		public bool isInLanMultiPlayer;

		/// <summary>
		/// Handle of the MEC coroutine that shows the back button again. ManageBackButton keeps it
		/// so it can kill a pending coroutine before starting another.
		/// </summary>
		private MovementEffects.CoroutineHandle _backButtonManager;

		/// <summary>
		/// Chooses where TrahimamProcess returns the player: the mission panel when true, the
		/// dashboard otherwise. The battle button clears it and the last tutorial step sets it.
		/// </summary>
		public bool isFromMission;

		/// <summary>
		/// Raised by OnNonLauncherWeaponUsedEvent with the weapon name. OnNonLauncherWeaponFired
		/// raises it for frag grenades.
		/// </summary>
		public Action<string> nonLauncherWeaponFired;

		public GameObject onlineScripts;

		/// <summary>
		/// Tutorial overlay prefabs. Each is instantiated under this object's parent, and the
		/// button found under its first child advances the chain and destroys the overlay.
		/// </summary>
		public GameObject battleTutorial;
		public GameObject tutorialMission;
		public GameObject tutorialWeaponButton;
		public GameObject tutorialUpgradeButton;
		public GameObject tutorialCloseButton;
		public GameObject tutorialBackButton;

		/// <summary>
		/// Run by BackButtonPressed. SetBackButtonPressEvent replaces or extends it, and OnEnable
		/// clears it.
		/// </summary>
		public Action backButtonDelegate;
		/// <summary>
		/// Invoked from OnEnable after the back button is reset, every time the menu becomes
		/// active.
		/// </summary>
		public Action mainMenuLoaded;

		public Button playWithFriendButton;
		public Button onlineMultiPlayerButton;

		/// <summary>
		/// Flash effects started together with reward grants for the matching currency or booster.
		/// </summary>
		public FlashAnimation cashAnim;
		public FlashAnimation goldAnim;
		public FlashAnimation propackAnim;
		public FlashAnimation xpAnim;
		public FlashAnimation diamondAnim;

		private void Awake()
		{
			if (Instance == null)
			{
				Instance = this;
			}

			// A pending mission result is queued by name in the popup sequencer. OnEnable opens
			// that queue when the daily gift panel is not showing.
			if (PlayerPrefs.HasKey("isNewMission"))
			{
				popupSequencers.popups.Add("MissionCompletePopup");
			}

			// Weapon data must be initialised before the dictionary is taken, because the
			// tutorial, ammo and usage-limit methods index it by weapon name.
			gunSelectScript.InitWeaponData();
			weaponUpgraderDictionary = gunSelectScript.gunWeaponUpgraders;

			// Tutorial 0, or unset, means the first-run tutorial is unfinished. The two tutorial
			// methods also check NewTutorial (0 and 1 respectively), so at most one of them spawns
			// its overlay.
			if (PlayerPrefs.GetInt("Tutorial", 0) == 0)
			{
				TutorialLevelZero();
				TutorialLevelOne();
			}
			else
			{
				// Once the tutorial is finished, both flags are forced to their completed values,
				// so a partly set pair is normalised.
				PlayerPrefs.SetInt("NewTutorial", 2);
				PlayerPrefs.SetInt("Tutorial", 1);
			}

			// Menu starts count towards the rate-us prompt only after the tutorial and while
			// RateDone is at most 4.
			if (PlayerPrefs.GetInt("Tutorial", 0) == 1 &&
			    PlayerPrefs.GetInt("RateDone", 0) <= 4)
			{
				DataManager.Instance.RateUsValue++;
			}

			// Uses the 20-entry bonus table when the saved max day count equals
			// DataManager.maxDayDailyBonus, otherwise the 10-entry table. Both register their
			// callback on dailyGiftController.
			if (DataManager.Instance.Gamedata.DbMaxDayCount == DataManager.Instance.maxDayDailyBonus)
			{
				DB20Days();
			}
			else
			{
				DB10Days();
			}

			// Runs on every start, so saves that still hold FlamerThrower are migrated before the
			// menu reads the equipped gun names.
			RemovedFlameThrowerGun();

			// Persists the tutorial, rate-us and migration changes made above.
			DataManager.Instance.SaveGameData();
		}

		void OnEnable()
		{
			// In Unity, zero turns off vertical sync, so the frame rate follows
			// Application.targetFrameRate instead.
			QualitySettings.vSyncCount = 0;

			// Resets Photon's explicit set of message targets to null each time the menu becomes
			// active.
			PhotonNetwork.SendMonoMessageTargets = null;

			// The in-game waiting overlay and round timer are stopped so they do not keep running
			// behind the menu.
			inGamePlayui.WaitingForOtherDisable();

			DebugHelper.Log("stopping game timer from mainmenu enable");
			inGamePlayui.StopRoundTimeCountDown();

			// The dashboard is the root screen, so the back button is hidden and its delegate
			// cleared. Sub-panels register their own return actions later.
			isInLanMultiPlayer = false;
			EnableBackButton(false);

			mainMenuHeading.Exitbuttons.gameObject.SetActive(true);
			CheckDiamondOfferPopup();

			SetBackButtonPressEvent(null, true);

			OnMainMenuLoaded();

			// Clearing both flags makes a later multiplayer press start in the normal flow rather
			// than the quick-play path.
			NetworkManager.Instance.IsQuickJoin = false;
			NetworkManager.Instance.IsPlay = false;

			checkPreOnlineStatus = false;
			// Refreshes the frag and remoter limits from UpdateChecker before DataManager fetches
			// its own remote values.
			FetchRemoteValues();
			DataManager.Instance.FetchRemoteValues();

			mainMenuHeading.InviteButtonCheck();

			xpandBonusTimer.RefreshXpBonusPanel();
			mainMenuHeading.CheckLevelUpgrader();

			// Queued popups open only when the daily gift panel is not active in the hierarchy, so
			// they do not stack on it. The daily bonus callbacks continue the queue after their
			// reward is claimed.
			if (!dailyGiftController.transform.parent.gameObject.activeInHierarchy)
			{
				popupSequencers.OpenPopupInSequence();
			}

            Analytics.LogScreenView("MainMenu");

			inGamePlayui.optionMenuPanel.gameObject.SetActive(false);
			// The ad-free offer panel stays visible until AdFreePurchased is saved.
			adfreePanel.SetActive(!DataManager.Instance.Gamedata.AdFreePurchased);
		}

		void OnDisable()
		{
			// Refreshes the invite button state when the menu hides as well as when it shows.
			mainMenuHeading.InviteButtonCheck();
		}

		/// <summary>
		/// Started from EnableInUi. After 2 seconds it calls the pro-pack and XP bonus timers'
		/// OnEnable methods directly. As a Unity coroutine it stops if this object is deactivated
		/// before the wait ends.
		/// </summary>
		private IEnumerator LateTimerStart()
		{
			yield return new WaitForSeconds(2f);
			propackTimer.OnEnable();
			xpandBonusTimer.OnEnable();
		}

		private void OnMainMenuLoaded()
		{
			if (mainMenuLoaded != null)
			{
				mainMenuLoaded();
			}
		}

		/// <summary>
		/// Shows the dashboard: activates this object, refreshes the heading's time buttons and
		/// leaves only main menu panel 1 on among the first three. Several back-button
		/// registrations use it as their return action.
		/// </summary>
		public void EnableInUi()
		{
			gameObject.SetActive(true);
			mainMenuHeading.OnMainmenuTimeButtons();
			mainmenuPanels[0].SetActive(false);
			mainmenuPanels[1].SetActive(true);
			mainmenuPanels[2].SetActive(false);

			StartCoroutine(LateTimerStart());
		}

		/// <summary>
		/// Hides the dashboard but shows the back button. The sub-panel opened after this call
		/// returns through backButtonDelegate.
		/// </summary>
		public void DisableInUi()
		{
			EnableBackButton();
			mainMenuHeading.Exitbuttons.gameObject.SetActive(false);
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Exactly one of the two buttons is shown: online multiplayer when MyFB reports read
		/// permissions, play-with-friend otherwise. A button that is not assigned is skipped.
		/// </summary>
		public void ManageOnlineMultiplayerButton()
		{
			if (onlineMultiPlayerButton != null)
			{
				onlineMultiPlayerButton.gameObject.SetActive(MyFB.Instance.HaveReadPermissions());
			}

			if (playWithFriendButton != null)
			{
				playWithFriendButton.gameObject.SetActive(!MyFB.Instance.HaveReadPermissions());
			}
		}

		/// <summary>
		/// Plays a rewarded video. On success the cash reward popup opens, and its claim callback
		/// credits DataManager.watchVideoCash and saves. The 250 is passed to the popup separately
		/// from the credited amount.
		/// </summary>
		public void OnFreeCashButtonClicked()
		{
			HeyzapAdManager.Instance.ViewRewardBasedVideo(() =>
			{
				watchVideoRewardsPopup.OpenCashRewardPopup(() =>
				{
					DataManager.Instance.Gamedata.Cash += DataManager.Instance.watchVideoCash;
					DataManager.Instance.SaveGameData();
				}, 250);
			}, () =>
			{
				//error
				videoNotAvailablePopup.OpenVideoNotAvailablePopup(() =>
				{
					// When no video is available, the not-available popup's callback closes that
					// popup and still opens the same cash reward, so both paths credit cash once
					// the player claims it.
					videoNotAvailablePopup.OnLeaveButtonClicked();

					//Rewardss
					watchVideoRewardsPopup.OpenCashRewardPopup(() =>
					{
						DataManager.Instance.Gamedata.Cash += DataManager.Instance.watchVideoCash;
						DataManager.Instance.SaveGameData();
					}, 250);
				});
			}, true, "freeCash");
		}

		public void OnFreeGoldButtonClicked()
		{
			// Same flow as the free cash button, crediting watchVideoGold. The error path also
			// leads to the gold reward.
			HeyzapAdManager.Instance.ViewRewardBasedVideo(() =>
			{
				watchVideoRewardsPopup.OpenGoldRewardPopup(() =>
				{
					DataManager.Instance.Gamedata.Gold += DataManager.Instance.watchVideoGold;
					DataManager.Instance.SaveGameData();
				}, 50);
			}, () =>
			{
				//error
				videoNotAvailablePopup.OpenVideoNotAvailablePopup(() =>
				{
					videoNotAvailablePopup.OnLeaveButtonClicked();

					//Rewardss
					watchVideoRewardsPopup.OpenGoldRewardPopup(() =>
					{
						DataManager.Instance.Gamedata.Gold += DataManager.Instance.watchVideoGold;
						DataManager.Instance.SaveGameData();
					}, 50);
				});
			}, true, "freeGold");
		}

		public void OnFreeDiamondButtonClicked()
		{
			// Same flow as the free cash button, crediting watchVideoDiamond. The error path also
			// leads to the diamond reward.
			HeyzapAdManager.Instance.ViewRewardBasedVideo(() =>
			{
				watchVideoRewardsPopup.OpenDiamondRewardPopup(() =>
				{
					DataManager.Instance.Gamedata.Diamond += DataManager.Instance.watchVideoDiamond;
					DataManager.Instance.SaveGameData();
				}, 1);
			}, () =>
			{
				//error
				videoNotAvailablePopup.OpenVideoNotAvailablePopup(() =>
				{
					videoNotAvailablePopup.OnLeaveButtonClicked();

					//Rewardss
					watchVideoRewardsPopup.OpenDiamondRewardPopup(() =>
					{
						DataManager.Instance.Gamedata.Diamond += DataManager.Instance.watchVideoDiamond;
						DataManager.Instance.SaveGameData();
					}, 1);
				});
			}, true, "freeDiamond");
		}

		public void OnNewsFeedPressed()
		{
			Analytics.LogDashboardScreenItemClick("NewsFeedButton");
			// The panel swap runs in the fader's callback rather than at once. The heading is
			// hidden too, which the other sub-panel openers here do not do.
			ScreenFader.Instance.StartFadeInOut(0.1f, 0.5f, null, () =>
			{
				newsFeedUiPanel.OnEnableUI();
				DisableInUi();
				mainMenuHeading.gameObject.SetActive(false);
			});
		}

		/// <summary>
		/// Opens gun selection and moves the UI camera. The back action registered in
		/// OnWeaponCameraMovement reverses both steps.
		/// </summary>
		public void OnWeaponButtonPressed()
		{
			DisableInUi();
			gunSelectScript.EnableInUi();
			OnWeaponCameraMovement();
		}

		/// <summary>
		/// Turns off the fade for the next parameterless BackButtonPressed call. The return action
		/// is appended rather than replacing the delegate, so it runs after any action already
		/// registered, and each call adds one more.
		/// </summary>
		public void OnWeaponCameraMovement()
		{
			uiCameraController.SwitchToEquipmentSelection();
			useFaderForBackButton = false;
			SetBackButtonPressEvent(() =>
			{
				uiCameraController.SwitchedToDashboard();
				EnableInUi();
			});
		}

		/// <summary>
		/// Opens player customisation and moves the camera. Unlike the weapon path, this method
		/// registers no back action.
		/// </summary>
		public void OnPlayerCustomizationButtonPressed()
		{
			DisableInUi();
			playerCustomization.EnableInUi();
			uiCameraController.SwitchedToCharacterCustomization();
		}

		public void OnCrateButtonPressed()
		{
			Analytics.LogDashboardScreenItemClick("CrateButton");
			// Pop-in animation: the crate panel's first child shrinks to zero in 0.1s, then grows
			// back to full size in 0.2s with an overshooting ease. The panel itself is activated
			// when the second tween starts, while the child is still at zero scale.
			LeanTween.scale(cratePanelScript.transform.GetChild(0).gameObject, Constants.vector3Zero, 0.1f)
				.setEase(LeanTweenType.easeOutSine)
				.setOnComplete(() =>
				{
					LeanTween.scale(cratePanelScript.transform.GetChild(0).gameObject, Constants.vector3One, 0.2f)
						.setEase(LeanTweenType.easeOutBack).setOnStart(() =>
						{
							cratePanelScript.gameObject.SetActive(true);
						});
				});
		}

		/// <summary>
		/// Opens the mission panel from the dashboard and clears isFromMission. TrahimamProcess
		/// also calls this method when isFromMission is set, which clears the flag for the next
		/// return.
		/// </summary>
		public void OnBatteleButtonPressed()
		{
			DisableInUi();
			missionPanelUi.EnableInUi();
			uiCameraController.MainmenuToMission();
			isFromMission = false;
			mainMenuHeading.RefreshLeftSideButtons();
		}

		public void OnLANMultiplayerButtonPressed()
		{
			// Does nothing while UpdateChecker reports that a newer version is available.
			if (UpdateChecker.Instance.IsLatestVersionAvailable())
			{
				return;
			}

			Analytics.LogDashboardScreenItemClick("LANButton");
			// After the scene load, the dashboard and mission panel are hidden and the back button
			// points only at EnableInUi. A lobby-loaded callback is also stored on
			// StartScreenUIManager; it marks LAN mode, clears quick join and opens LAN create/join
			// with panel 0 on and 1 off.
			LoadSceneForGamePlay("LobbyScene", () =>
			{
				DisableInUi();
				missionPanelUi.DisableInUi();
				mainMenuHeading.gameObject.SetActive(false);
				SetBackButtonPressEvent(EnableInUi, true);
				StartScreenUIManager.Instance.onLanLobbySceneLoaded = () =>
				{
					isInLanMultiPlayer = true;
					NetworkManager.Instance.IsQuickJoin = false;
					UIManager.Instance.lan_CreateJoinPanel.EnableInUi();
					mainmenuPanels[0].SetActive(true);
					mainmenuPanels[1].SetActive(false);
				};
			});
		}

		public void OnMultiplayerButtonPressed()
		{
			OnMultiplayerButtonPressAction();
		}

		/// <summary>
		/// Checks run in order: update, then connectivity, then region labels. Quick play arrives
		/// with IsQuickJoin already true, so it does not need MyFB read permissions and uses the
		/// rotating loading screen number.
		/// </summary>
		public void OnMultiplayerButtonPressAction(CloudRegionCode regionCode = CloudRegionCode.none)
		{
			if (UpdateChecker.Instance.IsLatestVersionAvailable())
			{
				return;
			}
			if (!InternetConnectionChecker.IsDeviceConnectedToNetwork())
			{
				StartGameUI.Instance.ShowInternetPopup(null,false,false,LocalizationKey.showInternetDefualt.ToString());
				return;
			}

			// Refreshes both region labels, on the create panel and the join panel, before
			// connecting. Each uses regionCode, or the saved setting when regionCode is none.
			CheckRegionCodeInUI(regionCode, UIManager.Instance.online_CreateJoinPanel.regionCode);
			CheckRegionCodeInUI(regionCode, UIManager.Instance.online_JoinGamePanel.regionText);

			if (MyFB.Instance.HaveReadPermissions() || NetworkManager.Instance.IsQuickJoin)
			{
				if (NetworkManager.Instance.IsQuickJoin)
				{
					// Shows the loading screen number from GetTempLoadingScreenNo, then stores the
					// next one, so consecutive quick plays cycle through screens 8 to 12.
					StartScreenUIManager.Instance.EnableLoadingScreen(true, null, 0.5f, 0.5f, null,
						GetTempLoadingScreenNo());
					SetTempLoadingScreenNo(GetTempLoadingScreenNo());
				}
				else
				{
					Analytics.LogDashboardScreenItemClick("OnlineButton");
					StartScreenUIManager.Instance.EnableLoadingScreen(true);
				}

				// Connects only when Photon is not already connected, and records in
				// checkPreOnlineStatus that this call started the connection.
				if (!PhotonNetwork.connected)
				{
					PhotonLauncher.Instance.Connect(regionCode);
					checkPreOnlineStatus = true;
				}

				// Loads the player prefab after a delay. CancelWithDestroy stops the coroutine if
				// this object is destroyed first.
				Timing.RunCoroutine(LoadingOnlinePrefab().CancelWithDestroy(gameObject));
			}
			else if (!NetworkManager.Instance.IsQuickJoin)
			{
				// Without read permissions and outside quick play, the loading screen opens with a
				// callback that starts MyFB initialisation.
				StartScreenUIManager.Instance.EnableLoadingScreen(true,
					() => { MyFB.Instance.FbInit(true); });
			}
		}

		public void CheckRegionCodeInUI(CloudRegionCode regionCode, Text _text)
		{
			// Example: with regionCode none and a saved region equal to the automatic region, the
			// label shows that region's name in green (0x1E,0xFF,0x00). Any other region shows in
			// reddish orange (0xFF,0x3A,0x00). Each byte is divided by 255 because Color takes 0
			// to 1 floats.
			var getDefaultValue = (regionCode == CloudRegionCode.none)
				? DataManager.Instance.Gamedata.gameSettings.regionCode
				: regionCode;
			_text.text = "<color=white> </color> " +
			             mainMenuHeading.settingsPanel.GetRegionName(getDefaultValue);
			_text.color = getDefaultValue == DataManager.Instance.GetAutomaticRegion()
				? new Color(0x1E / 255f, 0xFF / 255f, 0x00 / 255f)
				: new Color(0xFF / 255f, 0x3A / 255f, 0x00 / 255f);
		}

		private void OnTutorialBattleClicked()
		{
			// Acts only while NewTutorial is 0. It loads the tutorial scene behind the loading
			// screen and sets IsQuickJoin before hiding the menu and heading.
			if (PlayerPrefs.GetInt("NewTutorial", 0) == 0)
			{
				PlayerPrefs.SetInt("firstTime", 1);
				LoadSceneForGamePlay("TutorialScene");
				NetworkManager.Instance.IsQuickJoin = true;
				DisableInUi();
				mainmenuPanels[1].gameObject.SetActive(false);
				mainMenuHeading.gameObject.SetActive(false);
			}
		}


		/// <summary>
		/// Quick play is the multiplayer path with IsQuickJoin set. The create/join panel's handler
		/// is added to QuickJoinButtonAction with +=, so each press adds one more subscription.
		/// </summary>
		public void OnQuickPlayButtonClicked()
		{
			if (!InternetConnectionChecker.IsDeviceConnectedToNetwork())
			{
				StartGameUI.Instance.ShowInternetPopup(null, false, false, LocalizationKey.showInternetDefualt.ToString());
				return;
			}

			Analytics.LogDashboardScreenItemClick("BattleButton");
			NetworkManager.Instance.IsQuickJoin = true;
			NetworkManager.Instance.QuickJoinButtonAction +=
				UIManager.Instance.online_CreateJoinPanel.OnQuickPlayButtonClicked;
			OnMultiplayerButtonPressed();
		}

		public void OnlineMultiplayerButtonFader()
		{
			// The return action goes only to the dashboard. The create/join panel opens unless
			// this is a quick join, which goes ahead without it.
			SetBackButtonPressEvent(EnableInUi, true);
			if (!NetworkManager.Instance.IsQuickJoin)
			{
				UIManager.Instance.online_CreateJoinPanel.EnableInUi();
			}
		}

		public void OnBuyPropackButtonClicked()
		{
			Analytics.LogDashboardScreenItemClick("PropackBuyButton");
			IAPurchaser.Instance.BuyPropack();
		}

		public void OnBuyXpBoosterButtonClicked()
		{
			Analytics.LogDashboardScreenItemClick("XpBoosterBuyButton");
			IAPurchaser.Instance.BuyXpBooster();
		}

		public void OnFeedbackButtonClicked()
		{
			Application.OpenURL("https://forms.example/feedback");
		}

		public void CheckDiamondOfferPopup()
		{
			// At 10 or more games, gamesForBonus resets to 0 and one claim popup opens; for
			// example 12 becomes 0 with a single popup.
			if (PlayerPrefs.GetInt("gamesForBonus", 0) >= 10)
			{
				PlayerPrefs.SetInt("gamesForBonus", 0);
				claimDiamondOfferPopup.OpenClaimPopup();
			}
		}

		#region gun doesnt exit

		/// <summary>
		/// Migrates saves that still list FlamerThrower. Any equipped or pre-equipped primary slot
		/// holding it switches to the P26 key, then the name is removed from the unlock list's
		/// customList. Saves without it are left untouched.
		/// </summary>
		public void RemovedFlameThrowerGun()
		{
			if (DataManager.Instance.Gamedata.Unlockgun.Contains("FlamerThrower"))
			{
				if (DataManager.Instance.Gamedata.equipedPrimaryGunName == "FlamerThrower")
				{
					DataManager.Instance.Gamedata.equipedPrimaryGunName = LocalizationKey.P26.ToString();
				}

				if (DataManager.Instance.Gamedata.preEquipedPrimaryGunName == "FlamerThrower")
				{
					DataManager.Instance.Gamedata.preEquipedPrimaryGunName = LocalizationKey.P26.ToString();
				}

				DataManager.Instance.Gamedata.Unlockgun.customList.Remove("FlamerThrower");
			}
		}

		#endregion

		/// <summary>
		/// Closes gun selection if it is open, then shows the dashboard.
		/// </summary>
		public void CongnitoResetGunSelectNEquipmentPanels()
		{
			if (gunSelectScript.gameObject.activeInHierarchy)
			{
				gunSelectScript.DisableInUi();
			}

			EnableInUi();
		}

		public void PlayerIsInGamePlayScene()
		{
			UIManager.Instance.lan_PlayerListPanel.DisableThisPanel();
		}

		/// <summary>
		/// IsGameVictory is set before the scoreboard is activated, so the flag is already in place
		/// when the panel enables.
		/// </summary>
		void OpenScoreboard(bool isWinner)
		{
			if (isWinner)
			{
				DebugHelper.Log("----------------------Won Mission and Opening Victory panel--------------------");
				scoreboardPanel.IsGameVictory = true;
				scoreboardPanel.gameObject.SetActive(true);
			}
			else
			{
				DebugHelper.Log(
					"-----------------------Lost Mission and Opening Victory panel---------------------");
				scoreboardPanel.IsGameVictory = false;
				scoreboardPanel.gameObject.SetActive(true);
			}
		}


		/// <summary>
		/// Shows the result after a fade. The restart countdown starts at once, unless the player
		/// is connected in quick play, global rank display is on and the rank is positive. In that
		/// case the rank panel opens first and starts the countdown through postRankPanelAction.
		/// </summary>
		public void IsWonMission(bool isWinner)
		{
			ScreenFader.Instance.StartFadeInOut(0.5f, 0.5f, null, () =>
			{
				OpenScoreboard(isWinner);

				if (PhotonNetwork.connected && NetworkManager.Instance.IsQuickJoin &&
				    UpdateChecker.Instance.ShowGlobalRank &&
				    DataManager.Instance.currentGlobalRank > 0)
				{
					globalRank.postRankPanelAction = () => { scoreboardPanel.StartRestartCountDown(); };
					globalRank.EnableInUi();
				}
				else
				{
					scoreboardPanel.StartRestartCountDown();
				}
			});
		}

		/// <summary>
		/// Resets the panel to zero scale before tweening to full size, so the pop-in starts from
		/// nothing whatever scale it was left at. The parent is activated when the tween starts.
		/// </summary>
		public void PanelScaleOne(GameObject PanelName)
		{
			PanelName.transform.localScale = Constants.vector3Zero;
			LeanTween.scale(PanelName, Constants.vector3One, 0.2f)
				.setEase(LeanTweenType.easeOutBack).setOnStart(() =>
				{
					PanelName.transform.parent.gameObject.SetActive(true);
				});
		}

		#region Back Button

		/// <summary>
		/// Hides the back button for 2 seconds, then shows it again. Killing the previous handle
		/// keeps a single timer, so repeated calls measure the hidden period from the latest call.
		/// </summary>
		public void ManageBackButton()
		{
			Timing.KillCoroutines(_backButtonManager);
			_backButtonManager = Timing.RunCoroutine(EnableBackButtonAfterSeconds(2f));
		}

		private IEnumerator<float> EnableBackButtonAfterSeconds(float timeInSeconds)
		{
			EnableBackButton(false);
			yield return Timing.WaitForSeconds(timeInSeconds);
			EnableBackButton();
		}

		public void EnableBackButton(bool isEnable = true)
		{
			mainMenuHeading.Backbuttons.gameObject.SetActive(isEnable);
		}

		/// <summary>
		/// With clearAll the delegate is replaced, and passing null empties it. Otherwise the
		/// action is appended and runs after the earlier ones.
		/// </summary>
		public void SetBackButtonPressEvent(Action action, bool clearAll = false)
		{
			mainMenuHeading.NewMedalImage.gameObject.SetActive(false);
			if (clearAll)
			{
				backButtonDelegate = action;
			}
			else
			{
				backButtonDelegate += action;
			}

			mainMenuHeading.NewMedalImage.gameObject.SetActive(true);
		}

		/// <summary>
		/// Runs the delegate inside the fade callback, or immediately when useFader is false; with
		/// clearAll it then drops the delegate. A call written as BackButtonPressed() binds to the
		/// parameterless overload below, because C# prefers the overload that needs no default
		/// arguments.
		/// </summary>
		public void BackButtonPressed(bool useFader = true, bool clearAll = false)
		{
			if (useFader)
			{
				ScreenFader.Instance.StartFadeInOut(0.1f, 0.5f, null, () =>
				{
					if (backButtonDelegate != null)
					{
						backButtonDelegate();

						if (clearAll)
						{
							ClearBackButtonDelegate();
						}
					}
				});
				return;
			}


			if (backButtonDelegate != null)
			{
				backButtonDelegate();

				if (clearAll)
				{
					ClearBackButtonDelegate();
				}
			}
		}

		void ClearBackButtonDelegate()
		{
			backButtonDelegate = null;
		}

		/// <summary>
		/// One-shot switch: when false, the next parameterless BackButtonPressed skips the fade and
		/// sets the switch back to true.
		/// </summary>
		public bool useFaderForBackButton = true;
       
		/// <summary>
		/// Used by the tutorial back overlay and any other parameterless caller. Unlike the
		/// overload above, it does not clear the delegate after running it.
		/// </summary>
		public void BackButtonPressed()
		{
			if (useFaderForBackButton)
			{
				ScreenFader.Instance.StartFadeInOut(0.1f, 0.5f, null, () =>
				{
					if (backButtonDelegate != null)
					{
						backButtonDelegate();
					}
				});
			}
			else
			{
				useFaderForBackButton = true;
				if (backButtonDelegate != null)
				{
					backButtonDelegate();
				}
			}
		}

		#endregion

		/// <summary>
		/// Switches between menu and in-game UI: true shows the heading and hides the gameplay
		/// controls, false does the reverse. Panel 0 follows isEnable unless ignoreMovingMaze is
		/// set. Enabling also hides the scoreboard and the respawn panel.
		/// </summary>
		public void EnableMainUiObjects(bool isEnable, bool modifyOnlineScripts = true, bool ignoreMovingMaze = false)
		{
			mainMenuHeading.gameObject.SetActive(isEnable);
			inGamePlayui.gameObject.SetActive(!isEnable);
			inGamePlayui.EnableFullGamePlayControls(!isEnable);

			if (!ignoreMovingMaze)
			{
				mainmenuPanels[0].SetActive(isEnable);
			}

			if (isEnable)
			{
				scoreboardPanel.gameObject.SetActive(false);
				inGamePlayui.respawningUiPanel.DisableInUi();
			}
		}

		public void InAppItemPurchased()
		{
			// Closes the purchase panel after an in-app item is bought, if the panel is assigned.
			if (inAppPurchaseUiPanel)
			{
				inAppPurchaseUiPanel.gameObject.SetActive(false);
			}
		}

		public void OnPropackPurchased()
		{
			// Both the dashboard timer and the mission panel's timer are notified, so both
			// instances update.
			InAppItemPurchased();
			propackTimer.ProPackPurchased();
			missionPanelUi.propackTimer.ProPackPurchased();
		}

		public void OnXpBoosterPurchased()
		{
			InAppItemPurchased();
			xpandBonusTimer.XpBoosterPurchased();
			missionPanelUi.xpandBonusTimer.XpBoosterPurchased();
		}

		public void OnAdFreePurchased()
		{
			// Hides both the popup and the dashboard panel; OnEnable keeps the panel hidden once
			// AdFreePurchased is saved.
			adfreePopup.SetActive(false);
			adfreePanel.SetActive(false);
		}

		/// <summary>
		/// MEC coroutine; it has to be started with Timing.RunCoroutine for the delay to take
		/// effect.
		/// </summary>
		public IEnumerator<float> DisableLoadingPanel(float times)
		{
			yield return Timing.WaitForSeconds(times);
			StartScreenUIManager.Instance.EnableLoadingScreen(false);
		}

		#region Equip Gift Gun

		/// <summary>
		/// Equips the gun into the slot that matches its category. A weapon of any other category
		/// is not equipped, but the data is still saved.
		/// </summary>
		public void EquipGiftGun(string gunName)
		{
			if (WeaponUpgradeDataHolder.Instance.GetCategoryOfWeapon(gunName) == WeaponCategory.Primary)
			{
				DataManager.Instance.Gamedata.equipedPrimaryGunName = gunName;
			}
			else if (WeaponUpgradeDataHolder.Instance.GetCategoryOfWeapon(gunName) == WeaponCategory.Secondary)
			{
				DataManager.Instance.Gamedata.equipedSecondaryGunName = gunName;
			}

			DataManager.Instance.SaveGameData();
		}

		#endregion

		#region Load Resources From Addressable System

		public void LoadSprite(Image img, string path)
		{
			SpriteManager.Instance.AssignSpriteFromPath(img, path);
		}

		public void UnloadResourceImage(Image temp)
		{
			// Null images are skipped.
			if (temp != null)
			{
				SpriteManager.Instance.UnloadImageSprite(temp);
			}
		}

		public void UnloadResourceImages(Image[] temp)
		{
			// Null entries are skipped, but the array itself must not be null.
			for (int i = 0; i < temp.Length; i++)
			{
				if (temp[i] != null)
				{
					SpriteManager.Instance.UnloadImageSprite(temp[i]);
				}
			}
		}

		#endregion

		public int GetTempLoadingScreenNo()
		{
			// Reads the stored screen number, defaulting to 7 on first use. Values above 12 fall
			// back to 8.
			int getValue = PlayerPrefs.GetInt("TempLoadingScreen", 7);
			if (getValue > 12)
			{
				getValue = 8;
			}

			return getValue;
		}

		public void SetTempLoadingScreenNo(int _No)
		{
			// Stores the number after _No and wraps past 12 to 8: 7 stores 8, 11 stores 12, 12
			// stores 8. Together with the getter, quick plays cycle through 8 to 12 after the
			// first.
			_No++;
			if (_No > 12)
			{
				_No = 8;
			}

			PlayerPrefs.SetInt("TempLoadingScreen", _No);
		}

		public void TutorialCompleted()
		{
			// Subscribes a handler that hides the loading screen once the main menu scene has
			// loaded.
			SceneManager.sceneLoaded += MainSceneLoaded;
		}

		void MainSceneLoaded(Scene scene, LoadSceneMode mode)
		{
			// Unsubscribes only when the main menu scene arrives; loads of other scenes keep the
			// handler registered.
			if (scene.name == Constants.SceneStates.Mainmenu.ToString())
			{
				StartScreenUIManager.Instance.DisableLodingScreen(1);
				SceneManager.sceneLoaded -= MainSceneLoaded;
			}
		}

		/// <summary>
		/// Resets the menu after a match ends. It closes the in-game, scoreboard, online and LAN
		/// panels and puts the claim-bonus popup back into its opportunity state. It then returns
		/// to the dashboard on a network issue or when the player did not come from a mission, and
		/// to the mission panel otherwise.
		/// </summary>
		public void TrahimamProcess(bool isNetworkIssue = false)
		{
			mainMenuHeading.gameObject.SetActive(false);
			inGameRespawn.gameObject.SetActive(false);
			inGamePlayui.gameObject.SetActive(false);
			gunSelectScript.DisableInUi();
			gunSelectScript.gameObject.SetActive(false);
			scoreboardPanel.didNotClaimBonusPopup.gameObject.SetActive(false);
			scoreboardPanel.didNotClaimBonusPopup.afterClaimBonusPopup.SetActive(false);
			scoreboardPanel.didNotClaimBonusPopup.opportunityPopup.SetActive(true);
			UIManager.Instance.online_CreateJoinPanel.gameObject.SetActive(false);
			UIManager.Instance.online_JoinGamePanel.gameObject.SetActive(false);
			UIManager.Instance.online_ModeSelectPanel.gameObject.SetActive(false);
			UIManager.Instance.online_GameDataSetPanel.gameObject.SetActive(false);
			UIManager.Instance.online_InviteFriendListPanel.gameObject.SetActive(false);
			UIManager.Instance.online_playerListPanel.gameObject.SetActive(false);
			UIManager.Instance.online_JoinPopupPanel.gameObject.SetActive(false);
			UIManager.Instance.online_TeamSelectionPanel.gameObject.SetActive(false);
			UIManager.Instance.lan_CreateJoinPanel.gameObject.SetActive(false);
			UIManager.Instance.lan_JoinGamePanel.gameObject.SetActive(false);
			UIManager.Instance.lan_ModeSelectPanel.gameObject.SetActive(false);
			UIManager.Instance.lan_GameDataSetPanel.gameObject.SetActive(false);
			UIManager.Instance.lan_PlayerListPanel.DisableThisPanel();
			UIManager.Instance.online_playerListPanel.ForGameEndProcess();
			scoreboardPanel.gameObject.SetActive(false);


			// The heading, hidden at the start of the method, is shown again with its settings
			// panel closed.
			mainMenuHeading.settingsPanel.gameObject.SetActive(false);
			mainMenuHeading.gameObject.SetActive(true);
			
			// A network issue goes to the dashboard even when isFromMission is set.
			if (isNetworkIssue)
			{
				uiCameraController.SwitchedToDashboard();
				EnableInUi();
			}
			else if (isFromMission)
			{
				OnBatteleButtonPressed();
			}
			else
			{
				uiCameraController.SwitchedToDashboard();
				EnableInUi();
			}
		}

		public void Trahimam(bool isNetworkIssue = false)
		{
			// Runs TrahimamProcess from the fader's callback, with 0.5 and 1 second fade timings.
			ScreenFader.Instance.StartFadeInOut(0.5f, 1, null, () => { TrahimamProcess(isNetworkIssue); });
		}

		public void OnGrenadePurchase(Text text)
		{
			// Reloads the upgrader's data so price and ammo are current, then charges cash before
			// adding ammo. Example: with price 500 and cash 800, cash becomes 300 and ammo rises
			// by ammoToPurchase. When cash is below the price, only the not-enough-cash popup
			// opens.
			Analytics.LogRespawnScreenItemClick("GrenadeBuy");
			var localKey = LocalizationKey.FragGrenade.ToString();
			weaponUpgraderDictionary[localKey].LoadData();
			var ammoParameters = weaponUpgraderDictionary[localKey].ammoParameters;
			if (DataManager.Instance.Gamedata.Cash >= ammoParameters.ammoPrice)
			{
				DataManager.Instance.Gamedata.Cash -= ammoParameters.ammoPrice;
			    DataManager.Instance.SaveGameData();

				OnWeaponAmmoPurchased(localKey, ammoParameters.ammoToPurchase);
				text.text = "x " + weaponUpgraderDictionary[localKey].ammo;
			}
			else
			{
				notEnoughCashPopup.OpenNotEnoughCashPopup();
			}
		}
        
		public void OnRemoteC4Purchase(Text text)
		{
			// Same purchase flow as the grenade, for remote C4.
			Analytics.LogRespawnScreenItemClick("RemoterC4Buy");
			var localKey = LocalizationKey.RemoteC4.ToString();
			weaponUpgraderDictionary[localKey].LoadData();
			var ammoParameters = weaponUpgraderDictionary[localKey].ammoParameters;
			if (DataManager.Instance.Gamedata.Cash >= ammoParameters.ammoPrice)
			{
				DataManager.Instance.Gamedata.Cash -= ammoParameters.ammoPrice;
			    DataManager.Instance.SaveGameData();

				OnWeaponAmmoPurchased(localKey, ammoParameters.ammoToPurchase);
				text.text = "x " + weaponUpgraderDictionary[localKey].ammo;
			}
			else
			{
				notEnoughCashPopup.OpenNotEnoughCashPopup();
			}
		}

        //MedKitBuy
        public void OnMedKitPurchase(Text text)
        {
            // Medkits are priced by DataManager.medkitPrice and counted in Gamedata.MedKit instead
            // of through an upgrader. The label shows the new count.
            Analytics.LogRespawnScreenItemClick("MedkitBuy");
            if (DataManager.Instance.Gamedata.Cash >= DataManager.Instance.medkitPrice)
            {
                DataManager.Instance.Gamedata.Cash -= DataManager.Instance.medkitPrice;
                DataManager.Instance.Gamedata.MedKit++;
                DataManager.Instance.SaveGameData();
                text.text = "x " + DataManager.Instance.Gamedata.MedKit;
			}
			else
			{
				notEnoughCashPopup.OpenNotEnoughCashPopup();
			}
		}

		/// <summary>
		/// Signature for weaponAmmoPurchased listeners, which receive the weapon name and the
		/// amount added.
		/// </summary>
		public delegate void WeaponAmmoPurchased(string weaponName, int count = 1);

		/// <summary>
		/// Adds count to the upgrader's in-memory ammo and to the saved ammoCount. A weapon missing
		/// from ammoCount gets an entry of its default ammo plus count; for example default 3 and
		/// count 10 store 13. Listeners are notified after the save.
		/// </summary>
		public void OnWeaponAmmoPurchased(string weaponName, int count = 1)
		{
			if (weaponUpgraderDictionary.ContainsKey(weaponName))
			{
				weaponUpgraderDictionary[weaponName].ammo += count;
			}

			if (DataManager.Instance.Gamedata.ammoCount.Contains(weaponName))
			{
				DataManager.Instance.Gamedata.ammoCount[weaponName] += count;
			}
			else
			{
				DataManager.Instance.Gamedata.ammoCount.Add(weaponName,
					WeaponUpgradeDataHolder.Instance.GetWeaponUpgradeDataOf(weaponName).ammoParameters
						.defaultAmmo + count);
			}

			DataManager.Instance.SaveGameData();
			if (weaponAmmoPurchased != null)
			{
				weaponAmmoPurchased(weaponName, count);
			}
		}

		#region Usage Limits

		#region Fetch New Values

		/// <summary>
		/// The applicable limits are set equal to the new limits without subtracting uses so far.
		/// ResetApplicableUsageLimits is what recomputes them against usage and ammo.
		/// </summary>
		public void FetchRemoteValues()
		{
			fragGrenadeUsageLimit = UpdateChecker.Instance.MaxGrenade;
			fragGrenadeApplicableUsageLimit = fragGrenadeUsageLimit;
			remoterUsageLimit = UpdateChecker.Instance.MaxRemoter;
			remoterApplicableUsageLimit = remoterUsageLimit;
			DebugHelper.Log("Remote values changed : " + fragGrenadeUsageLimit);
		}

		/// <summary>
		/// Raises the limit, recomputes the applicable limit (which also zeroes the per-reset
		/// count) and refreshes the in-game counters.
		/// </summary>
		public void IncreaseFragGrenadeUsageLimitBy(int value)
		{
			fragGrenadeUsageLimit += value;
			ResetFragGrenadeApplicableUsageLimit();
			inGamePlayui.SetGrenadeAndRemoterC4CountsInUI();
		}

		public void IncreaseRemoterUsageLimitBy(int value)
		{
			remoterUsageLimit += value;
			ResetRemoterApplicableUsageLimit();
			inGamePlayui.SetGrenadeAndRemoterC4CountsInUI();
		}

		#endregion

		#region ResetLimits

		/// <summary>
		/// Applicable limit = overall limit minus total uses, capped by owned ammo. Example: limit
		/// 5, 2 used and 1 grenade owned gives 3, capped to 1. The per-reset count restarts at 0,
		/// so the new figure is measured from now. A negative result is kept as computed.
		/// </summary>
		void ResetFragGrenadeApplicableUsageLimit()
		{
			weaponUpgraderDictionary[LocalizationKey.FragGrenade.ToString()].LoadData();
			fragGrenadeApplicableUsageLimit = fragGrenadeUsageLimit - fragGrenadeTotalUsageCount;
			if (fragGrenadeApplicableUsageLimit > weaponUpgraderDictionary[LocalizationKey.FragGrenade.ToString()].ammo)
			{
				fragGrenadeApplicableUsageLimit =
					weaponUpgraderDictionary[LocalizationKey.FragGrenade.ToString()].ammo;
			}

			fragGrenadeUsageCount = 0;
		}

		/// <summary>
		/// Same calculation as for the grenade, using the RemoteC4 upgrader's ammo.
		/// </summary>
		void ResetRemoterApplicableUsageLimit()
		{
			weaponUpgraderDictionary[LocalizationKey.RemoteC4.ToString()].LoadData();
			remoterApplicableUsageLimit = remoterUsageLimit - remoterTotalUsageCount;

			if (remoterApplicableUsageLimit > weaponUpgraderDictionary[LocalizationKey.RemoteC4.ToString()].ammo)
			{
				remoterApplicableUsageLimit = weaponUpgraderDictionary[LocalizationKey.RemoteC4.ToString()].ammo;
			}

			remoterUsageCount = 0;
		}

		/// <summary>
		/// The pulse pistol has no ammo cap: the applicable limit is limit minus total uses, for
		/// example 2 - 1 = 1.
		/// </summary>
		void ResetPulsePistolApplicableUsageLimit()
		{
			ppApplicableUsageLimit = ppUsageLimit - ppTotalUsageCount;
			ppUsageCount = 0;
		}

		public void ResetApplicableUsageLimits()
		{
			ResetPulsePistolApplicableUsageLimit();
			ResetFragGrenadeApplicableUsageLimit();
			ResetRemoterApplicableUsageLimit();
		}

		/// <summary>
		/// Zeroes every counter before recomputing, so each applicable limit becomes the full
		/// limit, capped by ammo for grenade and remoter.
		/// </summary>
		public void ResetUsageLimits()
		{
			ppUsageCount = 0;
			fragGrenadeUsageCount = 0;
			remoterUsageCount = 0;
			ppTotalUsageCount = 0;
			fragGrenadeTotalUsageCount = 0;
			remoterTotalUsageCount = 0;
			ResetApplicableUsageLimits();
		}

		#endregion


		public void OnNonLauncherWeaponUsedEvent(string weaponName)
		{
			if (nonLauncherWeaponFired != null)
			{
				nonLauncherWeaponFired(weaponName);
			}
		}

		public void OnNonLauncherWeaponFired(string weaponName)
		{
			// Cases compare the weapon name with LocalizationKey constants. Any other name skips
			// the switch and only triggers the save.
			var localKey = (weaponName);
			switch (localKey)
			{
				case LocalizationKey.PulsePistol:
					// Pulse pistol: the label shows overall uses left. Once uses since the last
					// reset reach the applicable limit, the button's parent is hidden, the
					// explosive counter goes up and GunStatusClicked is called.
					ppUsageCount++;
					ppTotalUsageCount++;
					inGamePlayui.pulsepistolText.text = (ppUsageLimit - ppTotalUsageCount).ToString();
					if (ppUsageCount >= ppApplicableUsageLimit)
					{
						inGamePlayui.pulsepistolText.transform.parent.gameObject.SetActive(false);
						inGamePlayui.AmmoExplosiveCounter++;
						inGamePlayui.gunStatus.GunStatusClicked();
					}

					break;
				case LocalizationKey.FragGrenade:
					// Listeners are told about the grenade before the ammo check, so they hear
					// about the throw even when no ammo is left.
					OnNonLauncherWeaponUsedEvent(weaponName);
					weaponUpgraderDictionary[LocalizationKey.FragGrenade.ToString()].LoadData();

					Analytics.LogInGameItemClick(LocalizationKey.Grenade.ToString());
					// Nothing is consumed at zero ammo. Otherwise ammo and both counters change by
					// one and the saved ammoCount entry is decremented.
					if (weaponUpgraderDictionary[LocalizationKey.FragGrenade.ToString()].ammo > 0)
					{
						weaponUpgraderDictionary[LocalizationKey.FragGrenade.ToString()].ammo--;
						fragGrenadeUsageCount++;
						fragGrenadeTotalUsageCount++;
						DataManager.Instance.Gamedata.ammoCount[weaponName]--;
						// The label shows the smaller of remaining limit and remaining ammo.
						// Example: limit 5 with 2 thrown leaves 3; with 1 grenade left the label
						// shows 1.
						if (weaponUpgraderDictionary[LocalizationKey.FragGrenade.ToString()].ammo >=
						    fragGrenadeUsageLimit - fragGrenadeTotalUsageCount)
						{
							inGamePlayui.fragGranadeText.text =
								(fragGrenadeUsageLimit - fragGrenadeTotalUsageCount).ToString();
						}
						else
						{
							inGamePlayui.fragGranadeText.text =
								weaponUpgraderDictionary[LocalizationKey.FragGrenade.ToString()].ammo.ToString();
						}

						// The button is hidden when ammo runs out or when uses since the reset
						// reach the applicable limit.
						if (weaponUpgraderDictionary[LocalizationKey.FragGrenade.ToString()].ammo <= 0 ||
						    fragGrenadeUsageCount >= fragGrenadeApplicableUsageLimit)
						{
							inGamePlayui.fragGranadeText.transform.parent.gameObject.SetActive(false);
						}
					}

					break;
				case LocalizationKey.RemoteC4:
					// Remote C4 follows the grenade bookkeeping but raises no event and does not
					// hide its button here; HideRemoter does that part.
					weaponUpgraderDictionary[LocalizationKey.RemoteC4.ToString()].LoadData();

					Analytics.LogInGameItemClick(LocalizationKey.Remoter.ToString());

					if (weaponUpgraderDictionary[LocalizationKey.RemoteC4.ToString()].ammo > 0)
					{
						weaponUpgraderDictionary[LocalizationKey.RemoteC4.ToString()].ammo--;
						remoterUsageCount++;
						remoterTotalUsageCount++;
						DataManager.Instance.Gamedata.ammoCount[weaponName]--;
						if (weaponUpgraderDictionary[LocalizationKey.RemoteC4.ToString()].ammo >=
						    remoterUsageLimit - remoterTotalUsageCount)
						{
							inGamePlayui.remoterText.text = (remoterUsageLimit - remoterTotalUsageCount).ToString();
						}
						else
						{
							inGamePlayui.remoterText.text =
								weaponUpgraderDictionary[LocalizationKey.RemoteC4.ToString()].ammo.ToString();
						}
					}

					break;
			}

			// Saves after every call, including names that match no case.
			DataManager.Instance.SaveGameData();
		}

		public void HideRemoter()
		{
			// Reloads the remoter data first. The button is then hidden, and the explosive counter
			// incremented, when ammo is gone or the applicable limit is reached.
			weaponUpgraderDictionary[LocalizationKey.RemoteC4.ToString()].LoadData();

			if (weaponUpgraderDictionary[LocalizationKey.RemoteC4.ToString()].ammo <= 0 ||
			    remoterUsageCount >= remoterApplicableUsageLimit)
			{
				inGamePlayui.AmmoExplosiveCounter++;
				inGamePlayui.remoterText.transform.parent.gameObject.SetActive(false);
			}
		}

		#endregion

		#region DailyBonus

		void DB20Days()
		{
			// dailyGiftController calls back with the index of the day to reward. Each case opens
			// a popup, and the popup's callback grants the reward and continues the popup queue
			// when the player presses its button.
			dailyGiftController.Start((day) =>
			{
				switch (day)
				{
					case 0:
						// Day 0 uses the first-day panel instead of the reward popup: 1000 cash,
						// 100 gold, 10 diamonds, and MK18 unlocked and equipped. Without a pro
						// pack it also adds 60 to the pro-pack timer and continues the popup
						// queue.
						firstDayBonus.gameObject.SetActive(true);
						firstDayBonus.okButtonClick = () =>
						{
							DataManager.Instance.Gamedata.DefualtDiamond = true;
							cashAnim.StartAnimation();
							DataManager.Instance.Gamedata.Cash += 1000;
							goldAnim.StartAnimation();
							DataManager.Instance.Gamedata.Gold += 100;
							diamondAnim.StartAnimation();
							DataManager.Instance.Gamedata.Diamond += 10;
							if (DataManager.Instance.Gamedata.playerProfile.hasPropackPurchased)
							{
								if (!DataManager.Instance.Gamedata.Unlockgun.Contains(global::LocalizationKey.MK18.ToString()))
								{
									DataManager.Instance.Gamedata.Unlockgun.Add(global::LocalizationKey.MK18.ToString(), true);
								}

								EquipGiftGun(global::LocalizationKey.MK18.ToString());
							}
							else
							{
								if (!DataManager.Instance.Gamedata.Unlockgun.Contains(global::LocalizationKey.MK18.ToString()))
								{
									DataManager.Instance.Gamedata.Unlockgun.Add(global::LocalizationKey.MK18.ToString(), true);
								}

								EquipGiftGun(global::LocalizationKey.MK18.ToString());
								propackAnim.StartAnimation();
								propackTimer.DailyBonusPropackTimeAdd(60f);
								popupSequencers.OpenPopupInSequence();
							}

							DataManager.Instance.SaveGameData();
						};
						break;
					case 1:
						// Day 1 rents the AKM for 60 minutes and equips it.
						dailyBonusRewardPopup.OpenDailyBonusPopup("DBD1", "GunImage/" + global::LocalizationKey.AKM, () =>
						{
							GiftGuns(global::LocalizationKey.AKM.ToString(), 60f);
							EquipGiftGun(global::LocalizationKey.AKM.ToString());
							popupSequencers.OpenPopupInSequence();
						}, "Rent for Free");
						break;
					case 2:
						dailyBonusRewardPopup.OpenDailyBonusPopup("DBD2", "Popup/CashGold", () =>
						{
							cashAnim.StartAnimation(); 
							DataManager.Instance.Gamedata.Cash += 5000;
							goldAnim.StartAnimation();
							DataManager.Instance.Gamedata.Gold += 500;
							popupSequencers.OpenPopupInSequence();
						}, "Collect");
						break;
					case 3:
						// Days 3, 12 and 18 give players without a pro pack extra pro-pack time,
						// and give owners another item instead.
						if (DataManager.Instance.Gamedata.playerProfile.hasPropackPurchased)
						{
							dailyBonusRewardPopup.OpenDailyBonusPopup("DBD3", "Popup/MedKit", () =>
							{
								DataManager.Instance.Gamedata.MedKit += 5;
								popupSequencers.OpenPopupInSequence();
							}, "Collect");
						}
						else
						{
							dailyBonusRewardPopup.OpenDailyBonusPopup("DBD3OR", "Popup/Propack", () =>
							{
								propackAnim.StartAnimation();
								propackTimer.DailyBonusPropackTimeAdd(30f);
								popupSequencers.OpenPopupInSequence();
							}, "Activate Now");
						}

						break;
					case 4:
						dailyBonusRewardPopup.OpenDailyBonusPopup("DBD4", "Popup/GunUpgrade", () =>
						{
							DataManager.Instance.Gamedata.FreeGunUpgrade++;
							popupSequencers.OpenPopupInSequence();
						}, "Upgrade Now");
						break;
					case 5:
						dailyBonusRewardPopup.OpenDailyBonusPopup("DBD5", "Popup/Grenade", () =>
						{
							OnWeaponAmmoPurchased(global::LocalizationKey.FragGrenade.ToString(), 10);
							popupSequencers.OpenPopupInSequence();
						}, "Collect");
						break;
					case 6:
						// Days 6, 10 and 19 gift the gun recommended for the next level. When none
						// is returned, Random.Range(0, 2) picks index 0 or 1 of specialGunName,
						// because the int overload excludes its upper bound.
						var gun = MainMenuRecommendItem.Instance.SetRecommendedItem(DataManager.Instance.Gamedata.Level + 1, null, true);
						if (string.IsNullOrEmpty(gun))
						{
							gun = DataManager.Instance.specialGunName[
								UnityEngine.Random.Range(0, 2)];
						}

						dailyBonusRewardPopup.OpenDailyBonusPopup("DBD6", "GunImage/" + gun, () =>
						{
							GiftGuns(gun, 60f);
							EquipGiftGun(gun);
							popupSequencers.OpenPopupInSequence();
						}, "Rent for Free");
						break;
					case 7:
						// Day 7 branches on the XP booster instead: a booster owner gets 5
						// medkits, everyone else an XP bonus.
						if (DataManager.Instance.Gamedata.XpBoosterPurchased)
						{
							dailyBonusRewardPopup.OpenDailyBonusPopup("DBD3", "Popup/MedKit", () =>
							{
								popupSequencers.OpenPopupInSequence();
								DataManager.Instance.Gamedata.MedKit += 5;
							}, "Collect");
						}
						else
						{
							dailyBonusRewardPopup.OpenDailyBonusPopup("DBD7", "Popup/Exp", () =>
							{
								popupSequencers.OpenPopupInSequence();
								xpAnim.StartAnimation();
								xpandBonusTimer.ActiveXPBonus(120f);
								popupSequencers.OpenPopupInSequence();
							}, "Activate Now");
						}

						break;
					case 8:
						dailyBonusRewardPopup.OpenDailyBonusPopup("DBD8", "Popup/CashGold", () =>
						{
							cashAnim.StartAnimation();
							DataManager.Instance.Gamedata.Cash += 8000;
							goldAnim.StartAnimation();
							DataManager.Instance.Gamedata.Gold += 800;
							popupSequencers.OpenPopupInSequence();
						}, "Collect");
						break;
					case 9:
						dailyBonusRewardPopup.OpenDailyBonusPopup("DBD9", "Popup/MedkitRemoter", () =>
						{
							popupSequencers.OpenPopupInSequence();
							OnWeaponAmmoPurchased(global::LocalizationKey.RemoteC4.ToString(), 5);
							DataManager.Instance.Gamedata.MedKit += 5;
						}, "Collect");
						break;
					case 10:

						var gun1 = MainMenuRecommendItem.Instance.SetRecommendedItem(DataManager.Instance.Gamedata.Level + 1, null, true);
						if (string.IsNullOrEmpty(gun1))
						{
							gun1 = DataManager.Instance.specialGunName[
								UnityEngine.Random.Range(0, 2)];
						}

						dailyBonusRewardPopup.OpenDailyBonusPopup("DBD6", "GunImage/" + gun1, () =>
						{
							GiftGuns(gun1, 60f);
							EquipGiftGun(gun1);
							popupSequencers.OpenPopupInSequence();
						}, "Rent for Free");
						break;
					case 11:
						dailyBonusRewardPopup.OpenDailyBonusPopup("DBD11", "Popup/CashGold", () =>
						{
							cashAnim.StartAnimation();
							DataManager.Instance.Gamedata.Cash += 10000;
							goldAnim.StartAnimation();
							DataManager.Instance.Gamedata.Gold += 1000;
							popupSequencers.OpenPopupInSequence();
						}, "Collect");
						break;
					case 12:
						if (DataManager.Instance.Gamedata.playerProfile.hasPropackPurchased)
						{
							dailyBonusRewardPopup.OpenDailyBonusPopup("DBD12", "Popup/Remoter", () =>
							{
								OnWeaponAmmoPurchased(global::LocalizationKey.RemoteC4.ToString(), 5);
								popupSequencers.OpenPopupInSequence();
							}, "Collect");
						}
						else
						{
							dailyBonusRewardPopup.OpenDailyBonusPopup("DBD12OR", "Popup/Propack", () =>
							{
								propackAnim.StartAnimation();
								propackTimer.DailyBonusPropackTimeAdd(30f);
								popupSequencers.OpenPopupInSequence();
							}, "Activate Now");
						}

						break;
					case 13:
						dailyBonusRewardPopup.OpenDailyBonusPopup("DBD13", "Popup/GunUpgrade", () =>
						{
							DataManager.Instance.Gamedata.FreeGunUpgrade += 2;
							popupSequencers.OpenPopupInSequence();
						}, "Upgrade Now");
						break;
					case 14:
						// SpecialTwinBarrel is rented for 1440 minutes, while the other gun days
						// rent for 60 or 180.
						dailyBonusRewardPopup.OpenDailyBonusPopup("DBD14", "GunImage/SpecialTwinBarrel", () =>
						{
							GiftGuns(global::LocalizationKey.SpecialTwinBarrel.ToString(), 1440f);
							EquipGiftGun(global::LocalizationKey.SpecialTwinBarrel.ToString());
							popupSequencers.OpenPopupInSequence();
						}, "Rent for Free");
						break;
					case 15:
						dailyBonusRewardPopup.OpenDailyBonusPopup("DBD15", "Popup/Exp", () =>
						{
							xpAnim.StartAnimation();
							xpandBonusTimer.Active200XpBonus(1440f);
							popupSequencers.OpenPopupInSequence();
						}, "Activate Now");
						break;
					case 16:
						dailyBonusRewardPopup.OpenDailyBonusPopup("DBD16", "Popup/CashGold", () =>
						{
							cashAnim.StartAnimation();
							DataManager.Instance.Gamedata.Cash += 12000;
							goldAnim.StartAnimation();
							DataManager.Instance.Gamedata.Gold += 1200;
							popupSequencers.OpenPopupInSequence();
						}, "Collect");
						break;
					case 17:
						dailyBonusRewardPopup.OpenDailyBonusPopup("DBD17", "Popup/RemoterGrenadeMedkit", () =>
						{
							OnWeaponAmmoPurchased(global::LocalizationKey.RemoteC4.ToString(), 5);
							OnWeaponAmmoPurchased(global::LocalizationKey.FragGrenade.ToString(), 5);
							DataManager.Instance.Gamedata.MedKit += 5;
							popupSequencers.OpenPopupInSequence();
						}, "Collect");
						break;
					case 18:
						if (DataManager.Instance.Gamedata.playerProfile.hasPropackPurchased)
						{
							dailyBonusRewardPopup.OpenDailyBonusPopup("DBD18", "GunImage/" + global::LocalizationKey.SpecialTsKIBS00SVU,
								() =>
								{
									GiftGuns(global::LocalizationKey.SpecialTsKIBS00SVU.ToString(), 60f);
									EquipGiftGun(global::LocalizationKey.SpecialTsKIBS00SVU.ToString());
									popupSequencers.OpenPopupInSequence();
								}, "Rent for Free");
						}
						else
						{
							dailyBonusRewardPopup.OpenDailyBonusPopup("DBD18OR", "Popup/Propack", () =>
							{
								propackAnim.StartAnimation();
								propackTimer.DailyBonusPropackTimeAdd(180f);
								popupSequencers.OpenPopupInSequence();
							}, "Activate Now");
						}

						break;
					case 19:

						var gun2 = MainMenuRecommendItem.Instance.SetRecommendedItem(DataManager.Instance.Gamedata.Level + 1, null, true);
						if (string.IsNullOrEmpty(gun2))
						{
							gun2 = DataManager.Instance.specialGunName[
								UnityEngine.Random.Range(0, 2)];
						}

						dailyBonusRewardPopup.OpenDailyBonusPopup("DBD6", "GunImage/" + gun2, () =>
						{
							GiftGuns(gun2, 180f);
							EquipGiftGun(gun2);
							popupSequencers.OpenPopupInSequence();
						}, "Rent for Free");
						break;
				}

				// Runs right after the day's case has opened its popup: the daily gift panel is
				// hidden and the data saved.
				dailyGiftController.gameObject.transform.parent.gameObject.SetActive(false);
				DataManager.Instance.SaveGameData();
			}, 28);
		}

		void DB10Days()
		{
			// Same callback pattern as DB20Days over ten day indices.
			dailyGiftController.Start((day) =>
			{
				switch (day)
				{
					case 0:
						dailyBonusRewardPopup.OpenDailyBonusPopup("DBDS0", "Popup/MedKit", () =>
						{
							DataManager.Instance.Gamedata.MedKit += 10;
							popupSequencers.OpenPopupInSequence();
						}, "Collect");
						break;
					case 1:
						dailyBonusRewardPopup.OpenDailyBonusPopup("DBDS1", "Popup/CashGold", () =>
						{
							cashAnim.StartAnimation();
							DataManager.Instance.Gamedata.Cash += 13000;
							goldAnim.StartAnimation();
							DataManager.Instance.Gamedata.Gold += 1300;
							popupSequencers.OpenPopupInSequence();
						}, "Collect");
						break;
					case 2:
						dailyBonusRewardPopup.OpenDailyBonusPopup("DBDS2", "Popup/Grenade", () =>
						{
							OnWeaponAmmoPurchased(global::LocalizationKey.FragGrenade.ToString(), 5);
							popupSequencers.OpenPopupInSequence();
						}, "Collect");
						break;
					case 3:
						dailyBonusRewardPopup.OpenDailyBonusPopup("DBDS3", "GunImage/SpecialTwinBarrel", () =>
						{
							GiftGuns(global::LocalizationKey.SpecialTwinBarrel.ToString(), 1440f);
							EquipGiftGun(global::LocalizationKey.SpecialTwinBarrel.ToString());
							popupSequencers.OpenPopupInSequence();
						}, "Rent for Free");
						break;
					case 4:
						dailyBonusRewardPopup.OpenDailyBonusPopup("DBDS4", "Popup/CashGold", () =>
						{
							cashAnim.StartAnimation();
							DataManager.Instance.Gamedata.Cash += 14000;
							goldAnim.StartAnimation();
							DataManager.Instance.Gamedata.Gold += 1400;
							popupSequencers.OpenPopupInSequence();
						}, "Collect");
						break;
					case 5:
						dailyBonusRewardPopup.OpenDailyBonusPopup("DBDS5", "Popup/Remoter", () =>
						{
							OnWeaponAmmoPurchased(global::LocalizationKey.RemoteC4.ToString(), 10);
							popupSequencers.OpenPopupInSequence();
						}, "Collect");
						break;
					case 6:
						// Day 6 gives 15 medkits to XP booster owners and ActiveXPBonus(1440) to
						// everyone else.
						if (DataManager.Instance.Gamedata.XpBoosterPurchased)
						{
							dailyBonusRewardPopup.OpenDailyBonusPopup("DBDS6OR", "Popup/MedKit", () =>
							{
								DataManager.Instance.Gamedata.MedKit += 15;
								popupSequencers.OpenPopupInSequence();
							}, "Collect");
						}
						else
						{
							dailyBonusRewardPopup.OpenDailyBonusPopup("DBDS6", "Popup/Exp", () =>
							{
								xpAnim.StartAnimation();
								xpandBonusTimer.ActiveXPBonus(1440f);
								popupSequencers.OpenPopupInSequence();
							}, "Activate Now");
						}

						break;
					case 7:
						dailyBonusRewardPopup.OpenDailyBonusPopup("DBDS7", "Popup/CashGold", () =>
						{
							cashAnim.StartAnimation();
							DataManager.Instance.Gamedata.Cash += 15000;
							goldAnim.StartAnimation();
							DataManager.Instance.Gamedata.Gold += 1500;
							popupSequencers.OpenPopupInSequence();
						}, "Collect");
						break;
					case 8:

						// Day 8 branches on the pro pack, like days 3, 12 and 18 of the 20-day
						// table.
						if (DataManager.Instance.Gamedata.playerProfile.hasPropackPurchased)
						{
							dailyBonusRewardPopup.OpenDailyBonusPopup("DBDS8", "Popup/MedKit", () =>
							{
								DataManager.Instance.Gamedata.MedKit += 10;
								popupSequencers.OpenPopupInSequence();
							}, "Collect");
						}
						else
						{
							dailyBonusRewardPopup.OpenDailyBonusPopup("DBDS8OR", "Popup/Propack", () =>
							{
								propackAnim.StartAnimation();
								propackTimer.DailyBonusPropackTimeAdd(240f);
								popupSequencers.OpenPopupInSequence();
							}, "Activate Now");
						}

						break;
					case 9:
						dailyBonusRewardPopup.OpenDailyBonusPopup("DBDS9", "Popup/GunUpgrade", () =>
						{
							DataManager.Instance.Gamedata.FreeGunUpgrade++;
							popupSequencers.OpenPopupInSequence();
						}, "Upgrade Now");
						break;
				}
			}, 28);
			// Unlike DB20Days, the panel is hidden and data saved right after the callback is
			// registered, not inside it.
			dailyGiftController.gameObject.transform.parent.gameObject.SetActive(false);
			DataManager.Instance.SaveGameData();
		}

		#endregion

		/// <summary>
		/// Grants a timed rental. If the gun is already owned it picks a random gun from the crate
		/// list or the special list and tries again, while that list holds a gun not yet owned.
		/// </summary>
		public void GiftGuns(string gunName, float time, bool crateGiftGun = false)
		{
			// The gun is added to both the unlock and rent lists and gun selection is notified.
			// TimerConnection receives the expiry as UTC now plus time minutes; for example 60
			// gives one hour ahead. Crate gifts also set the crate popup's message using
			// spacevalaNam.
			if (!DataManager.Instance.Gamedata.Unlockgun.Contains(gunName))
			{
				DataManager.Instance.Gamedata.Unlockgun.Add(gunName, true);
				DataManager.Instance.Gamedata.RentgunsList.Add(gunName, true);
				gunSelectScript.OnGunRented(gunName);
				if (crateGiftGun)
				{
					cratePanelScript.cratePopUp.SetSpriteMessage(string.Empty + DataManager.Instance.spacevalaNam[gunName]
						+ " " + time + " " + LocalizationManager.GetTranslation("minutes") + ".", gunName);
				}

				TimerConnection.Instance.UnlockItem(gunName, DateTime.UtcNow.AddMinutes(time));
			}
			else if ((crateGiftGun ? DataManager.Instance.rentableGunsFromCrate : DataManager.Instance.specialGunName)
				.Exists(gun => !DataManager.Instance.Gamedata.Unlockgun.Contains(gun)))
			{
				if (crateGiftGun)
				{
					// The retry picks again at random, so it ends when an unowned gun is drawn.
					GiftGuns(DataManager.Instance.rentableGunsFromCrate[
						UnityEngine.Random.Range(0, DataManager.Instance.rentableGunsFromCrate.Count)], time, true);
				}
				else
				{
					GiftGuns(DataManager.Instance.specialGunName[
						UnityEngine.Random.Range(0, DataManager.Instance.specialGunName.Count)], time);
				}
			}
		}

		public void LoadSceneForGamePlay(string sceneName, Action actionAfterSceneLoad = null)
		{
			// Shows the loading screen with 0.1s timings, and starts the load coroutine from the
			// screen's callback.
			StartScreenUIManager.Instance.EnableLoadingScreen(true, null, 0.1f, 0.1f,
				() => { Timing.RunCoroutine(LoadSceneAfterPlayerLoads(sceneName, actionAfterSceneLoad)); });
		}

		private IEnumerator<float> LoadingOnlinePrefab()
		{
			// Waits 1.2 seconds, asks PrefabManager to load the player prefab, then checks its
			// loaded flag every two frames; in MEC each yield of 0f waits one frame.
			yield return Timing.WaitForSeconds(1.2f);
			PrefabManager.Instance.LoadPlayerPrefab();
			while (!PrefabManager.Instance.playerPrefabLoaded)
			{
				yield return 0f;
				yield return 0f;
			}
		}

		private IEnumerator<float> LoadSceneAfterPlayerLoads(string sceneName, Action actionAfterSceneLoad = null)
		{
			// The scene is loaded only after the player prefab reports loaded. The action runs
			// right after Utility.LoadScene returns.
			PrefabManager.Instance.LoadPlayerPrefab();
			while (!PrefabManager.Instance.playerPrefabLoaded)
			{
				yield return 0f;
				yield return 0f;
			}

			Utility.LoadScene(sceneName);
			if (actionAfterSceneLoad != null)
			{
				actionAfterSceneLoad();
			}
		}

		#region Tutorial

		public void TutorialLevelZero()
		{
			// Starts the tutorial on a fresh install, when both flags are 0: progress is reset to
			// level 1 with no cash, gold or experience, the last gift time is set one day back,
			// and any queued level-up popup is dropped.
			if (PlayerPrefs.GetInt("NewTutorial", 0) == 0 &&
			    PlayerPrefs.GetInt("Tutorial") == 0)
			{
				DataManager.Instance.Gamedata.DayCount = 0;
				dailyGiftController.LastGiftDateTime = DateTime.Now.AddDays(-1);
				DataManager.Instance.Gamedata.Cash = 0;
				DataManager.Instance.Gamedata.Gold = 0;
				DataManager.Instance.Gamedata.Level = 1;
				DataManager.Instance.Gamedata.Experience = 0;
				DataManager.Instance.SaveGameData();
				PlayerPrefs.SetInt("OldLevel", 1);
				PlayerPrefs.SetInt("NewLevel", 1);
				if (popupSequencers.popups.Contains("LevelUpgradePopup"))
				{
					popupSequencers.popups.Remove("LevelUpgradePopup");
				}

				// The daily gift panel is hidden and the battle overlay placed at sibling index 13
				// under the parent. Its button starts the tutorial battle and destroys the
				// overlay.
				dailyGiftController.transform.parent.gameObject.SetActive(false);
				GameObject go = Instantiate(battleTutorial, transform.parent);
				go.transform.localScale = Constants.vector3One;
				go.transform.SetSiblingIndex(13);
				go.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
				{
					OnTutorialBattleClicked();
					Destroy(go);
				});
			}
		}

		public void TutorialLevelOne()
		{
			// The second tutorial stage (NewTutorial 1) resumes at the weapon button overlay.
			if (PlayerPrefs.GetInt("NewTutorial") == 1 && PlayerPrefs.GetInt("Tutorial") == 0)
			{
				string localKey = LocalizationKey.MK18.ToString();
				// A start after the tutorial's MK18 upgrade undoes it and refunds its 200 gold.
				if (gunSelectScript.gunWeaponUpgraders[localKey].upgradeLevel >= 1)
				{
					gunSelectScript.gunWeaponUpgraders[localKey].ReverseGunUpgrade();
					DataManager.Instance.Gamedata.Gold += 200;
					DataManager.Instance.SaveGameData();
				}

				InstantiateTutorialWeaponScreen();
			}
		}

		public void TutorialLevelUpgradePopupEnable()
		{
			if (PlayerPrefs.GetInt("Tutorial") == 0)
			{
				// While the tutorial is unfinished, after 1.2 seconds the daily gift panel is
				// activated and immediately deactivated, which runs OnEnable and OnDisable on its
				// active components.
				this.InvokeAction(() =>
				{
					dailyGiftController.transform.parent.gameObject.SetActive(true);
					dailyGiftController.transform.parent.gameObject.SetActive(false);
				}, 1.2f);
			}
		}

		public void InstantiateTutorialWeaponScreen()
		{
			// The tutorial chain runs weapon button, upgrade, close upgrade popup, back, battle,
			// mission. Each step checks that Tutorial is still 0, and each overlay's click
			// performs the real action, spawns the next overlay and destroys itself.
			if (PlayerPrefs.GetInt("Tutorial") == 0)
			{
				GameObject go = Instantiate(tutorialWeaponButton, transform.parent);
				go.transform.localScale = Constants.vector3One;
				go.transform.SetSiblingIndex(13);
				go.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
				{
					OnWeaponButtonPressed();
					InstantiateTutorialUpgradeScreen();
					Destroy(go);
				});
			}
		}

		public void InstantiateTutorialUpgradeScreen()
		{
			if (PlayerPrefs.GetInt("Tutorial") == 0)
			{
				GameObject go = Instantiate(tutorialUpgradeButton, transform.parent);
				go.transform.localScale = Constants.vector3One;
				go.transform.SetSiblingIndex(13);
				go.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
				{
					gunSelectScript.OnUpgradeButtonPressed();
					InstantiateTutorialUpgradeCloseScreen();
					Destroy(go);
				});
			}
		}

		public void InstantiateTutorialUpgradeCloseScreen()
		{
			if (PlayerPrefs.GetInt("Tutorial") == 0)
			{
				GameObject go = Instantiate(tutorialCloseButton, transform.parent);
				go.transform.localScale = Constants.vector3One;
				go.transform.SetSiblingIndex(13);
				// The close button sits one level deeper than in the other overlays, under the
				// first child's first child.
				go.transform.GetChild(0).transform.GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
				{
					gunSelectScript.gunUpgradePopup.gameObject.SetActive(false);
					InstantiateTutorialBack();
					Destroy(go);
				});
			}
		}

		public void InstantiateTutorialBack()
		{
			if (PlayerPrefs.GetInt("Tutorial") == 0)
			{
				GameObject go = Instantiate(tutorialBackButton, transform.parent);
				go.transform.localScale = Constants.vector3One;
				go.transform.SetSiblingIndex(13);
				go.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
				{
					// The parameterless overload runs here, so it follows useFaderForBackButton as
					// the weapon step left it.
					BackButtonPressed();
					InstantiateTutorialBattel();
					Destroy(go);
				});
			}
		}

		public void InstantiateTutorialBattel()
		{
			if (PlayerPrefs.GetInt("Tutorial") == 0)
			{
				GameObject go = Instantiate(battleTutorial, transform.parent);
				go.transform.localScale = Constants.vector3One;
				go.transform.SetSiblingIndex(13);
				go.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
				{
					// The current mission is loaded first because LoadMissionTasks reads
					// MissionsManager.currentMissionInPlay.
					MissionsManager.Instance.LoadCurrentMission();
					OnBatteleButtonPressed();
					InstantiateTutorialMission();
					missionPanelUi.LoadMissionTasks(MissionsManager.Instance.currentMissionInPlay
						.missionId);
					Destroy(go);
				});
			}
		}

		public void InstantiateTutorialMission()
		{
			if (PlayerPrefs.GetInt("Tutorial") == 0)
			{
				GameObject go = Instantiate(tutorialMission, transform.parent);
				go.transform.localScale = Constants.vector3One;
				go.transform.SetSiblingIndex(13);
				go.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
				{
					// Marks the tutorial done before quick play starts, so later Awake calls skip
					// the tutorial. isFromMission makes the post-match reset return to the mission
					// panel.
					PlayerPrefs.SetInt("NewTutorial", 2);
					PlayerPrefs.SetInt("Tutorial", 1);
					isFromMission = true;
					OnQuickPlayButtonClicked();
					Destroy(go);
				});
			}
		}

		public void OnCloseAdFreePopupButton() 
		{
			// During the fresh-install tutorial, closing the ad-free popup opens the daily gift in
			// its tutorial state without a close button. The popup is hidden in every case.
			if (PlayerPrefs.GetInt("Tutorial") == 0 &&
			    PlayerPrefs.GetInt("NewTutorial") == 0)
			{
				dailyGiftController.TutorialSetStatus();
				dailyGiftController.transform.parent.gameObject.SetActive(true);
				dailyGiftController.closeButton.gameObject.SetActive(false);
			}
			adfreePopup.SetActive(false);
		}

		#endregion
	}
}
