/*
 * Fills one row of the mission panel in one of two modes. SetTaskUI shows a progress slider and
 * count. SetGunTaskUI shows an unlock or claim button, plus a warning icon while the task is
 * unfinished. Optional parts are null-checked so a row prefab may lack them, but the description,
 * icon, done and warning images are used directly. Sprites come from the mission panel's atlas,
 * and the button label is re-translated from btnName on each localize event.
 */
using UnityEngine.UI;
using UnityEngine;
namespace torrelio.ui.mazemilitia
{
	public class MissionTaskPrefab : MonoBehaviour
	{
		public Text taskDescription;
		public Image taskIcon;
		//for counter
		public Slider taskSlider;


		public Image taskCompeleteIcon;
		public Image taskWarningIcon;

		//for gun
		public Button taskGunButton;
		//for Crate
		public Button taskClaimButton;

		public Text BtnText;

		//for counter text
		public Text taskProgressText;
		private string gunName=string.Empty;
		private string btnName=string.Empty;
		void Start(){
			// Subscribed in Start and removed in OnDestroy, so a destroyed row is not called after
			// a language change.
			I2.Loc.LocalizationManager.OnLocalizeEvent += TaskTextSet;
		}
		void OnDestroy(){
			I2.Loc.LocalizationManager.OnLocalizeEvent -= TaskTextSet;
		}

		void TaskTextSet(){
			if (BtnText != null) {
				BtnText.text = I2.Loc.LocalizationManager.GetTranslation(btnName);
			}
		}

		public void SetTaskUI (string desc,string taskicon,float sMax,float sValue,bool isComp =false)
		{
			if (taskSlider != null) {
				taskSlider.gameObject.SetActive (true);
				taskSlider.maxValue = sMax;
				taskSlider.value = sValue;
			}
			if (taskGunButton != null) {
				taskGunButton.gameObject.SetActive (false);
			}
			if (taskClaimButton != null) {
				taskClaimButton.gameObject.SetActive (false);
			}
			if (taskProgressText != null) {
				// Floats print plainly, so 3 of 10 reads "3/10"; the count is hidden once the task
				// is complete.
				taskProgressText.text = sValue + "/" + sMax;
				taskProgressText.gameObject.SetActive (!isComp);
			}
			taskDescription.text = desc;
			taskIcon.sprite=MainMenuManager.Instance.missionPanelUi.missionTaskAtlas.GetSprite(taskicon);
			taskCompeleteIcon.sprite=MainMenuManager.Instance.missionPanelUi.missionTaskAtlas.GetSprite("done");
			taskCompeleteIcon.gameObject.SetActive (isComp);
			taskWarningIcon.gameObject.SetActive (false);
		}

		public void SetGunTaskUI (string desc,string taskicon,string gName,bool isComp,bool isClaimBtn,string btnText = "Unlock Now!")
		{
			// Stored so TaskTextSet can translate the label again later.
			btnName = btnText;
			if (taskSlider != null) {
				taskSlider.gameObject.SetActive(false);
			}
			if (taskGunButton != null) {
				taskGunButton.image.sprite=MainMenuManager.Instance.missionPanelUi.missionTaskAtlas.GetSprite("Unlock Now");
				// The gun button shows only for an unfinished task without a claim button, and the
				// claim button only for an unfinished task with one. A finished task shows
				// neither.
				taskGunButton.gameObject.SetActive (false==isComp && false==isClaimBtn);
			}
			if (taskClaimButton != null) {
				taskClaimButton.image.sprite=MainMenuManager.Instance.missionPanelUi.missionTaskAtlas.GetSprite("Unlock Now");
				taskClaimButton.gameObject.SetActive (false==isComp && true==isClaimBtn);
			}
			if (taskProgressText != null) {
				taskProgressText.gameObject.SetActive (false);
			}
			if (!isComp) {
				if (BtnText != null && !isClaimBtn) {
					BtnText.text = I2.Loc.LocalizationManager.GetTranslation(btnText);
				}
				taskWarningIcon.sprite= MainMenuManager.Instance.missionPanelUi.missionTaskAtlas.GetSprite("warnning");
			}
			gunName = gName;
			taskDescription.text = desc;
			taskIcon.sprite=MainMenuManager.Instance.missionPanelUi.missionTaskAtlas.GetSprite(taskicon);
			taskCompeleteIcon.sprite=MainMenuManager.Instance.missionPanelUi.missionTaskAtlas.GetSprite("done");
			taskCompeleteIcon.gameObject.SetActive (isComp);
			taskWarningIcon.gameObject.SetActive (!isComp);
		}
		public void OnGunButtonClicked(){
			MainMenuManager.Instance.missionPanelUi.DisableInUi ();
			MainMenuManager.Instance.gunSelectScript.EnableInUi ();
			// gunName holds the value from the last SetGunTaskUI call.
			MainMenuRecommendItem.Instance.RecommendItems (gunName);
			MainMenuManager.Instance.uiCameraController.SwitchToEquipmentSelection ();
			MainMenuManager.Instance.useFaderForBackButton = false;
			// The back button undoes this switch: camera back to the mission view, mission panel
			// shown, gun select hidden.
			MainMenuManager.Instance.SetBackButtonPressEvent (() => {
				MainMenuManager.Instance.uiCameraController.SwitchToGunselectToMission ();
				
				MainMenuManager.Instance.missionPanelUi.EnableInUi ();
				MainMenuManager.Instance.gunSelectScript.DisableInUi ();
			}, true);
		}
		public void OnClaimCrateButton(){
			MainMenuManager.Instance.cratePanelScript.OnPressedClaimButton (1);

		}
	}
}
