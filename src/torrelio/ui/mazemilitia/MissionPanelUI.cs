/*
 * Drives the mission panel. It shows one mission's tasks, reward figures and which of the scroll
 * list, replay, resume and lock controls are visible. It also routes button presses to other
 * main-menu screens, setting back-button actions that return here. LoadMissionTasks is the hub. It
 * stores the mission id, rebuilds the title and despawns old task rows. It then chooses the
 * visible controls and the rewards to show from the mission's unlocked, completed and current
 * state and whether saved "mission"+id data exists. Task rows come from the "inGame" pool into the
 * scroll content and go back on reload and on disable.
 */
using Ixnenor.MazeMilitia.Gameplaycode;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using com.ixnenor.mazemilitia;
namespace torrelio.ui.mazemilitia
{
	public class MissionPanelUI : MonoBehaviour 
	{
		[Header("Scripts")]
		public ProPackTimer propackTimer;
		public XpandBonusTimer xpandBonusTimer;
		public MissionScrollView missionScrollView;

		[Space]
		public MissionTaskPrefab taskPrefab;
		public MissionTaskPrefab gunTaskPrefab;
		public ScrollRect scrollRect;

		public Button replayButton;
		public Button resumeButton;
		public Button playWithFriendButton;
		public Button onlineMultiPlayerButton;
		public Button lanMultiplayerButton;
		public Button quickPlayButton;

		public Image missionLock;

		public Text[] explosiveValuesText;

		public Text missionTitleText;
		public Text rewardCashText;
		public Text rewardGoldText;
		public Text rewardDiamonText;

		public Text maxRewardText;
		public Text retryRewardText;

		public Button informationButton;
		public Atlas missionTaskAtlas;
		/// <summary>
		/// Id last passed to LoadMissionTasks; the title text and replay/resume read it.
		/// </summary>
		[HideInInspector] public int storeMissionId;

		void Start()
		{
			// Subscribed in Start and removed only in OnDestroy, so the title keeps following
			// language changes across enable and disable cycles.
			I2.Loc.LocalizationManager.OnLocalizeEvent += MissionTextSet;
		}

		void OnDestroy()
		{
			I2.Loc.LocalizationManager.OnLocalizeEvent -= MissionTextSet;
		}

		void OnEnable()
		{
			// Loaded on every enable and removed by path in OnDisable.
			missionTaskAtlas = AtlasManager.Instance.LoadAtlasAtPath("GUI/MissionAtlas");
			ExplosiveValueSet();
		}

		void OnDisable()
		{
			AtlasManager.Instance.RemoveAtlas("GUI/MissionAtlas");
			// Returns the pooled task rows when the panel is hidden.
			DispawnTaskBox();
		}

		public void EnableInUi()
		{
			gameObject.SetActive(true);
			MainMenuManager.Instance.useFaderForBackButton = false;
			MainMenuManager.Instance.SetBackButtonPressEvent(() =>
			{
				MainMenuManager.Instance.uiCameraController.SwitchedToDashboard();
				MainMenuManager.Instance.EnableInUi();
				DisableInUi();
			}, true);
			// After the back action is set to return to the dashboard, the popup sequencer may
			// show its next queued popup.
			MainMenuManager.Instance.popupSequencers.OpenPopupInSequence();
		}

		public void DisableInUi()
		{
			gameObject.SetActive(false);
		}

		public void OnWeaponButtonPressed()
		{
			DisableInUi();
			MainMenuManager.Instance.gunSelectScript.EnableInUi();
			MainMenuManager.Instance.uiCameraController.SwitchToEquipmentSelection();
			MainMenuManager.Instance.useFaderForBackButton = false;
			// The back action reverses this switch: camera back to missions, this panel
			// re-enabled, gun-select hidden.
			MainMenuManager.Instance.SetBackButtonPressEvent(() =>
			{
				MainMenuManager.Instance.uiCameraController.SwitchToGunselectToMission();
				EnableInUi();
				MainMenuManager.Instance.gunSelectScript.DisableInUi();
			}, true);
		}

		public void On2XClaimButtonPressed()
		{
			DisableInUi();
			MainMenuManager.Instance.mainMenuHeading.On2XClaimHeadding(false);
			MainMenuManager.Instance.twoXBonusPanel.gameObject.SetActive(true);
			// The bonus panel gets its own back action that restores the heading and left buttons,
			// then reopens this panel.
			MainMenuManager.Instance.twoXBonusPanel.onBackButtonAction = () =>
			{
				MainMenuManager.Instance.mainMenuHeading.On2XClaimHeadding(true);
				MainMenuManager.Instance.mainMenuHeading.RefreshLeftSideButtons();
				EnableInUi();
			};
		}

		public void OnMultiplayerButtonPressed()
		{
			MainMenuManager.Instance.isFromMission = true;
			MainMenuManager.Instance.useFaderForBackButton = true;
			MainMenuManager.Instance.OnMultiplayerButtonPressAction(CloudRegionCode.none);
		}

		public void OnLANMultiplayerButtonPressed()
		{
			MainMenuManager.Instance.isFromMission = true;
			MainMenuManager.Instance.useFaderForBackButton = true;
			MainMenuManager.Instance.OnLANMultiplayerButtonPressed();
		}

		public void OnQuickPlayButtonClicked()
		{
			MainMenuManager.Instance.isFromMission = true;
			MainMenuManager.Instance.OnQuickPlayButtonClicked();
		}

		public void MissionTextSet()
		{
			if(DataManager.Instance.Gamedata.CompletedMissions.Contains(storeMissionId))
			{
				missionTitleText.text = I2.Loc.LocalizationManager.GetTranslation("MISSION") + " " + storeMissionId + " "  + I2.Loc.LocalizationManager.GetTranslation("COMPLETE");
			}
			else
			{
				missionTitleText.text = I2.Loc.LocalizationManager.GetTranslation("MISSION") + " " + storeMissionId + " "  + I2.Loc.LocalizationManager.GetTranslation("TASKS");
			}
		}

		public void MotuButtonMission(MissionButtonManager btn)
		{
			LoadMissionTasks(btn.missionId);
		}
			
		public void DispawnTaskBox()
		{
			// Walks from the last child to the first, so unvisited indexes stay valid if a
			// despawned row leaves the content.
			for(int i = scrollRect.content.childCount - 1; i >= 0; i--)
			{
				PoolManager.Pools["inGame"].Despawn(scrollRect.content.GetChild(i));
			}
		}

		public void SetMissionButtonCenter(int missionId)
		{
			// StartingScreen is zero-based while mission ids start at 1; e.g. mission 3 gives
			// screen 2. OnEnable is called again to apply it.
			missionScrollView.horizontalScrollSnap.StartingScreen = missionId - 1;
			missionScrollView.horizontalScrollSnap.OnEnable();
		}

		public void OnReplayButtonClick()
		{
			// Replay and resume do the same thing: reload the stored mission's data, show the
			// tasks of the current mission, and refresh that mission's button. Buttons are indexed
			// by missionId - 1.
			MissionsManager.Instance.LoadMissionDataToCurrentMissionOfId(storeMissionId, false);
			LoadMissionTasks(MissionsManager.Instance.CurrentMissionId);
			missionScrollView.missionButtons[MissionsManager.Instance.currentMissionInPlay.missionId - 1].SetUI();
		}

		public void OnResumeButtonClicked()
		{
			MissionsManager.Instance.LoadMissionDataToCurrentMissionOfId(storeMissionId, false);
			LoadMissionTasks(MissionsManager.Instance.CurrentMissionId);
			missionScrollView.missionButtons[MissionsManager.Instance.currentMissionInPlay.missionId - 1].SetUI();
		}

		public void LoadMissionTasks(int missionId)
		{
			storeMissionId = missionId;
			MissionTextSet();
			DispawnTaskBox();

			// Called with defaults first, so the scroll list, replay, resume and lock all start
			// hidden before the state checks.
			ButtonManager();

			// Play options appear only for the current mission. Play-with-friend and online
			// multiplayer swap on HaveReadPermissions.
			quickPlayButton.gameObject.SetActive(MissionsManager.Instance.CurrentMissionId == missionId);
			lanMultiplayerButton.gameObject.SetActive(MissionsManager.Instance.CurrentMissionId == missionId);
			playWithFriendButton.gameObject.SetActive(MissionsManager.Instance.CurrentMissionId == missionId && !MyFB.Instance.HaveReadPermissions());
			onlineMultiPlayerButton.gameObject.SetActive(MissionsManager.Instance.CurrentMissionId == missionId && MyFB.Instance.HaveReadPermissions());

			MissionTasksData missionTasksData = MissionsDataHolder.Instance.GetMissionDataOf(missionId);
			if(MissionsManager.Instance.IsUnlocked(missionId))
			{
				// Whether saved data exists for this mission; it decides between showing tasks or
				// replay on one side and resume on the other.
				bool haveData = DataManager.Instance.ExistsData("mission" + missionId, true);
				if(DataManager.Instance.Gamedata.CompletedMissions.Contains(missionId))
				{
					// For a completed mission, the mission in play shows its task list. Any other
					// completed mission shows replay without saved data and resume with it. Both
					// cases show retry rewards.
					if(MissionsManager.Instance.currentMissionInPlay.missionId == missionId)
					{
						ButtonManager(true);
						FillScrollRectData(missionId, missionTasksData);
					}
					else
					{
						ButtonManager(false, !haveData, haveData);
					}
					SetRetryRewardsUi(missionTasksData);
				}
				else
				{
					// Example: mission 4 unlocked, not completed, saved data present gives
					// ButtonManager(false, false, true). Only resume shows, no rows are spawned,
					// and three-star rewards appear.
					ButtonManager(!haveData, false, haveData);
					if(!haveData)
					{
						FillScrollRectData(missionId, missionTasksData);
					}
					SetMaxRewardsUi(missionTasksData);
				}
			}
			else
			{
				// A locked mission shows only the lock, with the three-star rewards as its
				// maximum.
				ButtonManager(false, false, false, true);
				SetMaxRewardsUi(missionTasksData);
			}
		}

		/// <summary>
		/// Three-star rewards are shown as the maximum, with the information button visible. The
		/// retry variant below hides that button.
		/// </summary>
		public void SetMaxRewardsUi(MissionTasksData missionTasksData)
		{
			maxRewardText.gameObject.SetActive(true);
			retryRewardText.gameObject.SetActive(false);
			informationButton.gameObject.SetActive(true);
			rewardCashText.text = missionTasksData.threeStar.cashReward.ToString();
			rewardGoldText.text = missionTasksData.threeStar.goldReward.ToString();
			rewardDiamonText.text = missionTasksData.threeStar.diamondReward.ToString();

		}
		public void SetRetryRewardsUi(MissionTasksData missionTasksData)
		{
			maxRewardText.gameObject.SetActive(false);
			retryRewardText.gameObject.SetActive(true);
			informationButton.gameObject.SetActive(false);
			rewardCashText.text = missionTasksData.retryReward.cashReward.ToString();
			rewardGoldText.text = missionTasksData.retryReward.goldReward.ToString();
			rewardDiamonText.text = missionTasksData.retryReward.diamondReward.ToString();

		}

		/// <summary>
		/// Only gunUpgrade tasks get an ordinal: value 0, 1 and 2 give "1st", "2nd" and "3rd". The
		/// float is truncated, so 1.7 gives "2nd". Other values and other task kinds give an empty
		/// string.
		/// </summary>
		public string GetExtraStringForMissionTask(MissionTask task)
		{
			string ex = string.Empty;
			if(task.missionParam == MissionParamEnum.gunUpgrade)
			{
				switch((int)task.value)
				{
					case 0:
						ex = "1st";
						break;
					case 1:
						ex = "2nd";
						break;
					case 2:
						ex = "3rd";
						break;
				}
			}
			return ex;
		}

		public string GetTranslatedDescriptionOfTask(MissionTask task)
		{
			string extra = GetExtraStringForMissionTask(task);
			// The shared parameters must be set before GetTranslation so the translated text can
			// use them. The description enum's name serves as the translation term.
			MainMenuManager.Instance.globalLocalizationParam.SetParameters((int)task.value, task.requiredGun, task.totalRounds, extra);
			string translation = I2.Loc.LocalizationManager.GetTranslation(task.description.ToString(), true);
			return translation;
		}

		public void FillScrollRectData(int missionId, MissionTasksData missionTasksData)
		{
			MissionInPlay missionInPlay = MissionsManager.Instance.GetMissionDataOf(missionId);
			for(int i = 0; i < missionTasksData.missionTasks.Count; i++)
			{
				MissionParamEnum missionParam = missionTasksData.missionTasks[i].missionParam;
				string description = GetTranslatedDescriptionOfTask(missionTasksData.missionTasks[i]);

				bool isComplete = MissionsManager.Instance.GetCompleteStatusOfTaskAt(missionInPlay, i);
				MissionTaskPrefab taskPre;
				// Rent, upgrade, unlock and free-crate tasks use the gun row with an action label.
				// All other tasks use the plain row with a progress value.
				if(missionParam == MissionParamEnum.gunRent || missionParam == MissionParamEnum.gunUpgrade || missionParam == MissionParamEnum.gunUnlock || missionParam == MissionParamEnum.claimFreeCrate)
				{
					string gunName = missionTasksData.missionTasks[i].requiredGun;

					taskPre = PoolManager.Pools["inGame"].Spawn(gunTaskPrefab.gameObject, scrollRect.content).GetComponent<MissionTaskPrefab>();
					switch(missionParam)
					{
						case MissionParamEnum.gunRent:
							taskPre.SetGunTaskUI(description, missionParam.ToString(), gunName, isComplete, false, "Rent Now!");
							break;
						case MissionParamEnum.gunUpgrade:
							taskPre.SetGunTaskUI(description, missionParam.ToString(), gunName, isComplete, false, "Upgrade Now!");
							break;
						case MissionParamEnum.gunUnlock:
							taskPre.SetGunTaskUI(description, missionParam.ToString(), gunName, isComplete, false, "Unlock Now!");
							break;
						case MissionParamEnum.claimFreeCrate:
							// The free-crate row gets no gun name and passes true where the gun
							// cases pass false.
							taskPre.SetGunTaskUI(description, missionParam.ToString(), string.Empty, isComplete, true, "Unlock Now!");
							break;
					}
				}
				else
				{
					taskPre = PoolManager.Pools["inGame"].Spawn(taskPrefab.gameObject, scrollRect.content).GetComponent<MissionTaskPrefab>();
					// The task's value is the target, and progress for task index i comes from the
					// mission's saved play data.
					float max = missionTasksData.missionTasks[i].value;
					float value = MissionsManager.Instance.GetCurrentValueOfParameter(missionInPlay, i);
					taskPre.SetTaskUI(description, missionParam.ToString(), max, value, isComplete);
				}
				taskPre.transform.localScale = Constants.vector3One;
			}
		}
		/// <summary>
		/// Each flag toggles exactly one object, and every omitted flag hides its object.
		/// </summary>
		public void ButtonManager(bool scroll = false, bool replay = false, bool resume = false, bool locked = false)
		{
			scrollRect.gameObject.SetActive(scroll);
			replayButton.gameObject.SetActive(replay);
			resumeButton.gameObject.SetActive(resume);
			missionLock.gameObject.SetActive(locked);
		}
		

		public void ExplosiveValueSet()
		{
			// Slot 2 holds the med kit count. The loop fills slots 0 to Count-2 from
			// equipmentsItemList, reloading each upgrader's data first. With three listed items it
			// fills slots 0 and 1.
			explosiveValuesText[2].text = "x " + DataManager.Instance.Gamedata.MedKit;
			for(int i = 0; i < MainMenuManager.Instance.gunSelectScript.equipmentsItemList.Count - 1; i++)
			{
				string weaponName = MainMenuManager.Instance.gunSelectScript.equipmentsItemList[i];
				MainMenuManager.Instance.weaponUpgraderDictionary[weaponName].LoadData();
				explosiveValuesText[i].text = "x " + MainMenuManager.Instance.weaponUpgraderDictionary[weaponName].ammo;
			}
		}
		public void FragGrenadeIncrease()
		{
			// Each purchase handler gets the text slot it updates: 0 for the grenade, 1 for the
			// remote C4, 2 for the med kit.
			MainMenuManager.Instance.OnGrenadePurchase(explosiveValuesText[0]);
		}

		public void RemoterIncrease()
		{
			MainMenuManager.Instance.OnRemoteC4Purchase(explosiveValuesText[1]);
		}

		public void MediKitIncrease()
		{
			MainMenuManager.Instance.OnMedKitPurchase(explosiveValuesText[2]);
		}
	}
}
