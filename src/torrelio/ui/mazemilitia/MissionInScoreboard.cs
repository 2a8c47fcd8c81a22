/*
 * Fills one scoreboard mission task row: the description, an icon from the scoreboard panel's
 * mission atlas, and the "done" mark only when isComp is true.
 */
using UnityEngine;
using UnityEngine.UI;

namespace torrelio.ui.mazemilitia
{
	public class MissionInScoreboard : MonoBehaviour 
	{
		public Image taskIcon;
		public Image isCompleted;

		public Text taskDescriptionText;

		public void SetTaskUI(string desc, string taskicon, bool isComp = false)
		{
			taskDescriptionText.text = desc;
			taskIcon.sprite = MainMenuManager.Instance.scoreboardPanel.missionTaskAtlas.GetSprite(taskicon);
			isCompleted.sprite = MainMenuManager.Instance.scoreboardPanel.missionTaskAtlas.GetSprite("done");

			isCompleted.gameObject.SetActive(isComp);
		}

	}
}
