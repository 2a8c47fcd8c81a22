/*
 * Shows the end-of-mission reward popup. Enabling it loads the mission atlas and animates the
 * earned stars. It then pops in one icon per mission task and flashes the gold, cash and diamond
 * counters in turn. The base reward is credited as soon as the popup opens, and a reward video
 * credits the same amounts again while the labels show them doubled. If the popup is disabled
 * without that bonus, the amounts are saved as a pending 2X claim for this mission. Disabling also
 * unloads the atlas, resets totals, task icons and star poses, and asks the main menu to open the
 * next queued popup.
 */
using MovementEffects;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace torrelio.ui.mazemilitia
{
	public class MissionPopup : MonoBehaviour
	{

		public List<Image> taskList =new List<Image> ();
 
		public GameObject opportunityPopup;
		public Text titleText;
		public Text cashText;
		public Text goldText;
		public Text diamondText;
		public Button twoXBonusBtn;
		public List<Image> star=new List<Image> ();
		public List<Image> blankStar=new List<Image>();
		public FlashAnimation cashAnimation;
		public FlashAnimation goldAnimation;
		public FlashAnimation diamondAnimation;
		/// <summary>
		/// Reward amounts chosen by OpenPopup, either the earned star tier or the retry reward.
		/// They start at zero and are reset to zero in OnDisable, after the pending claim has been
		/// recorded.
		/// </summary>
		int totalCash;
		int totalGold;
		int totalDiamond;
		public Atlas missionTaskAtlas;
	
		private int completedMissionId;
		/// <summary>
		/// Set once the video bonus is granted. It decides whether OnDisable records a pending
		/// claim and whether closing goes through the opportunity popup first.
		/// </summary>
		private bool is2XClaim;
		void OnEnable(){
			for (int i = 0; i<blankStar.Count ; i++) {
				blankStar [i].gameObject.SetActive (true);
			}
		
			OpenPopup ();
		}
	
		void OnDisable(){
			// Without the video bonus, the amounts stay owed as a pending 2X claim for this
			// mission, saved locally right away.
			if (!is2XClaim) {
				TwoXClaim claimData = new TwoXClaim ();
				claimData.completedClaimNumber = completedMissionId;
				claimData.cash = totalCash;
				claimData.gold = totalGold;
				claimData.diamond = totalDiamond;
				claimData.claimType = TwoXClaimType.missionComplete;
				DataManager.Instance.Gamedata.Pending2XClaimData.pending2XClaims.Add (claimData);
				
				DataManager.Instance.Gamedata.Save2XClaimDataToLocal ();

			}
			AtlasManager.Instance.RemoveAtlas ("GUI/MissionAtlas");
			totalCash = 0;
			totalGold = 0;
			totalDiamond = 0;


			for (int i = 0; i<taskList.Count; i++) {
				taskList [i].gameObject.SetActive (false);
			}
			MainMenuManager.Instance.popupSequencers.OpenPopupInSequence ();
			if (MainMenuManager.Instance.missionPanelUi.gameObject.activeInHierarchy)
				MainMenuManager.Instance.missionPanelUi.LoadMissionTasks (MissionsManager.Instance.CurrentMissionId);

			is2XClaim = false;

			// Returns stars 0 to 2 to their spread-out start: x -150, 0 and 150, three times
			// normal size, hidden. StarAnimation can then slide them in to x -83, 0 and 83 and
			// shrink them to normal size next time.
			for (int i = 0; i < star.Count; i++) {
				switch (i) {
				case 0:
					star [i].transform.localPosition = new Vector3 (-150, -45, 0);
					break;
				case 1:
					star [i].transform.localPosition = new Vector3 (0, -45, 0);
					break;
				case 2:
					star [i].transform.localPosition = new Vector3 (150, -45, 0);
					break;
				}
				star [i].transform.localScale = Constants.vector3One*3;
				star[i].gameObject.SetActive (false);
				
			}
			
		}

		public void OpenPopup(){
			missionTaskAtlas=AtlasManager.Instance.LoadAtlasAtPath ("GUI/MissionAtlas");
			// Captured before LoadNextMission below, so the title, the star lookup and any pending
			// claim use the mission just completed. The panel refresh afterwards reads
			// currentMissionInPlay again.
			completedMissionId=MissionsManager.Instance.currentMissionInPlay.missionId;
			titleText.text = I2.Loc.LocalizationManager.GetTranslation("MISSION")+" "+completedMissionId+" "+I2.Loc.LocalizationManager.GetTranslation("COMPLETE");
			int rewardStar = DataManager.Instance.Gamedata.CompletedMissions [completedMissionId];
			Timing.RunCoroutine (StarAnimation (rewardStar));
			MissionTasksData missionTasksdata = MissionsDataHolder.Instance.GetMissionDataOf (completedMissionId);
			Timing.RunCoroutine (TaskIconAnimation(missionTasksdata));
			// A star count outside 1 to 3 matches no case and leaves the totals at zero. When
			// IsNewMission is false, the retry reward is paid whatever the star count.
			if (MissionsManager.Instance.IsNewMission) {
				switch (rewardStar) {
				case 1:
					totalCash = missionTasksdata.oneStar.cashReward;
					totalGold = missionTasksdata.oneStar.goldReward;
					totalDiamond = missionTasksdata.oneStar.diamondReward;
					break;
				
				case 2:
					totalCash = missionTasksdata.twoStar.cashReward;
					totalGold = missionTasksdata.twoStar.goldReward;
					totalDiamond = missionTasksdata.twoStar.diamondReward;
					break;
				
				case 3:
					totalCash = missionTasksdata.threeStar.cashReward;
					totalGold = missionTasksdata.threeStar.goldReward;
					totalDiamond = missionTasksdata.threeStar.diamondReward;
					break;
				}
			} else {
				totalCash = missionTasksdata.retryReward.cashReward;
				totalGold = missionTasksdata.retryReward.goldReward;
				totalDiamond = missionTasksdata.retryReward.diamondReward;
			}
			cashText.text = string.Empty + totalCash;
			goldText.text = string.Empty + totalGold;
			diamondText.text = string.Empty + totalDiamond;
			twoXBonusBtn.gameObject.SetActive (true);
			gameObject.SetActive (true);
			// Credits the base reward now, before any bonus: with 100 cash, 100 is added and the
			// label shows 100.
			OnClickClaimButton ();
			MissionsManager.Instance.LoadNextMission ();
			if (MainMenuManager.Instance.missionPanelUi.gameObject.activeInHierarchy) {
				MainMenuManager.Instance.missionPanelUi.SetMissionButtonCenter(MissionsManager.Instance.currentMissionInPlay.missionId);
				// Buttons are indexed from zero while mission ids start at one, so mission 5
				// refreshes missionButtons[4].
				MainMenuManager.Instance.missionPanelUi.missionScrollView.missionButtons [MissionsManager.Instance.currentMissionInPlay.missionId - 1].SetUI();
			}
			// Cleared only after IsNewMission has been read above.
			PlayerPrefs.DeleteKey ("isNewMission");
		}

		/// <summary>
		/// The labels show double because OnClickClaimButton then adds the totals a second time:
		/// 100 cash credited on open plus 100 more matches the 200 shown.
		/// </summary>
		private void After2xClaim(){
			is2XClaim = true;
			cashText.text = string.Empty + totalCash*2;
			goldText.text = string.Empty + totalGold*2;
			diamondText.text = string.Empty + totalDiamond *2;
			twoXBonusBtn.gameObject.SetActive (false);
		}


		private void OnClickClaimButton ()
		{
			// Adds the totals to the saved balances, then saves and syncs. It runs once on open
			// and once more for each bonus grant.
			DataManager.Instance.Gamedata.Cash += totalCash;
			DataManager.Instance.Gamedata.Gold += totalGold;
			DataManager.Instance.Gamedata.Diamond += totalDiamond;
			DataManager.Instance.SaveGameData (); 

			AWSManager.Instance.SynchronizeCognitoData(null,true);
		}

		public void OnCloseButtonClicked(){
			// Closing without the bonus shows the opportunity popup instead; OnLeaveButtonClick
			// then hides both.
			if (is2XClaim) {
				this.gameObject.SetActive (false);
			} else {
				opportunityPopup.SetActive (true);
			}

		}
		public void On2XCalimPressed(){
			// The finished-video path and the video-not-available fallback grant the same bonus.
			// After2xClaim sets is2XClaim, so the later OnDisable records no pending claim.
			HeyzapAdManager.Instance.ViewRewardBasedVideo (
				oncomplete: () => {
					After2xClaim();
					OnClickClaimButton();

					Analytics.LogEvent("Dbonus_LU");
				},videoNotAvailableAction: () => {
					MainMenuManager.Instance.videoNotAvailablePopup.OpenVideoNotAvailablePopup(()=>{
						After2xClaim();
						OnClickClaimButton();

						Analytics.LogEvent("Dbonus_LU");
						MainMenuManager.Instance.videoNotAvailablePopup.OnLeaveButtonClicked();
					});
				},false,"2xBonus_LU");

		}

		public void OnLeaveButtonClick(){
			opportunityPopup.SetActive (false);
			gameObject.SetActive (false);
		}
		public IEnumerator<float> StarAnimation(int rewardStar)
		{
			// Shows one filled star per earned star, 0.32 s apart. Each slides to its final x and
			// scales to normal size over 0.3 s.
			for (int i = 0; i<rewardStar ; i++) {
				switch (i) {
				case 0: LeanTween.moveLocalX (star [i].gameObject, -83, 0.3f).setOnStart(()=>{
						star [i].gameObject.SetActive (true);
						LeanTween.scale (star [i].gameObject, Constants.vector3One, 0.3f);
					});
					
					break;
				case 1: LeanTween.moveLocalX (star [i].gameObject, 0, 0.3f).setOnStart(()=>{
						star [i].gameObject.SetActive (true);
						LeanTween.scale (star [i].gameObject, Constants.vector3One, 0.3f);
					});

					break;
				case 2: LeanTween.moveLocalX (star [i].gameObject, 83, 0.3f).setOnStart(()=>{
						star [i].gameObject.SetActive (true);
						LeanTween.scale (star [i].gameObject, Constants.vector3One, 0.3f);
					});
					
					break;
				}
				yield return Timing.WaitForSeconds (0.32f);
			}
		}

		public IEnumerator<float> TaskIconAnimation(MissionTasksData missionTasksData)
		{
			// Waits 1.54 s, then shows taskList[i] for each task index i, using the atlas sprite
			// named after that task's missionParam. taskList therefore needs at least as many
			// images as the mission has tasks.
			yield return Timing.WaitForSeconds (1.54f);
			for (int i = 0; i<missionTasksData.missionTasks.Count ; i++) {
				MissionParamEnum subType = missionTasksData.missionTasks [i].missionParam;
				taskList [i].sprite = missionTaskAtlas.GetSprite (subType.ToString());
				taskList [i].gameObject.SetActive (true);
				// Each icon grows to 1.5 times size and back, 0.2 s each way, and the next one
				// starts 0.24 s later.
				LeanTween.scale (taskList [i].gameObject, Constants.vector3One * 1.5f, 0.2f).setOnComplete (()=>{
						LeanTween.scale (taskList [i].gameObject, Constants.vector3One, 0.2f);
					});
			
				yield return Timing.WaitForSeconds (0.24f);
			}
			FlashAnimation ();
		}

		public void FlashAnimation(){
			// The callbacks are wired before starting, so the counters flash in order: gold, then
			// cash, then diamond.
			goldAnimation.afterAnimation = (() => {
				cashAnimation.afterAnimation = (()=>{
					diamondAnimation.StartAnimation ();
				});
				cashAnimation.StartAnimation ();
			});
			goldAnimation.StartAnimation ();
		
		}

	}
}
