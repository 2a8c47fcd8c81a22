/*
 * Fills one in-game mission task row: the description, an icon named by taskicon from the gameplay
 * UI's mission atlas, and the "done" mark when isComp is true. It also shows a "value/max"
 * progress text only when isRankShow is true and the task is not complete.
 */
using UnityEngine;
using UnityEngine.UI;

namespace torrelio.ui.mazemilitia
{
	public class MissionInGameplay : MonoBehaviour 
	{
		public Image taskIcon;
		public Image isCompleted;

		public Text taskDescriptionText;
		public Text taskProgressText;

		public void SetTaskUI(string desc, string taskicon, float sMax, float sValue, bool isComp = false, bool isRankShow = true)
		{
			taskDescriptionText.text = desc;
			taskIcon.sprite = MainMenuManager.Instance.inGamePlayui.missionTaskAtlas.GetSprite(taskicon);
			isCompleted.sprite = MainMenuManager.Instance.inGamePlayui.missionTaskAtlas.GetSprite("done");

			isCompleted.gameObject.SetActive(isComp);
			taskProgressText.gameObject.SetActive(isRankShow && !isComp);

			// Example: sValue 3 and sMax 10 give "3/10".
			taskProgressText.text = sValue + "/" + sMax;
		}
	}
}
