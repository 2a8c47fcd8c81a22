/*
 * Shows a mission button's lock or star state. On enable, SetUI runs through InvokeAction with
 * 0.1f. It first hides every star, blank star and the lock. For an unlocked mission it then shows
 * all blank stars plus as many filled stars as CompletedMissions records for missionId; for a
 * locked mission it shows only the lock.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace torrelio.ui.mazemilitia
{
	public class MissionButtonManager : MonoBehaviour 
	{
		public List<Image> star = new List<Image>();
		public List<Image> blankStar = new List<Image>();

		public int missionId;

		public Image lockImage;

		public void OnEnable()
		{
			this.InvokeAction(SetUI, 0.1f);
		}
		public void SetUI()
		{
			for(int i = 0; i < star.Count; i++)
			{
				star[i].gameObject.SetActive(false);
			}
			for(int j = 0; j < blankStar.Count; j++)
			{
				blankStar[j].gameObject.SetActive(false);
			}
			lockImage.gameObject.SetActive(false);
			if(MissionsManager.Instance.IsUnlocked(missionId))
			{
				for(int j = 0; j < blankStar.Count; j++)
				{
					blankStar[j].gameObject.SetActive(true);
				}
				int pStar = 0;
				if(DataManager.Instance.Gamedata.CompletedMissions.Contains(missionId))
				{
					// This stored count indexes into star, so it must not exceed star.Count.
					pStar = DataManager.Instance.Gamedata.CompletedMissions[missionId];
				}
				for(int i = 0; i < pStar; i++)
				{
					star[i].gameObject.SetActive(true);
				}
			}
			else
			{
				lockImage.gameObject.SetActive(true);
			}
		}
	}
}
