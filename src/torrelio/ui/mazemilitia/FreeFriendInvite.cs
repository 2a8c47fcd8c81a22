/*
 * One friend row in an invite list: it shows which reward icon applies and the amount, and keeps
 * the shared invite id list matching its toggle.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace torrelio.ui.mazemilitia
{
    public class FreeFriendInvite : MonoBehaviour
	{
		public Text friendName;
        public Toggle toggle;
        public Image Gold;
        public Image Cash;
        public Text youGetValue;
        public RawImage profilePicture;

        [HideInInspector]
        public string fid;
        /// <summary>
        /// Cash shows 5; anything else, including both flags false, shows 1.
        /// </summary>
        public void ImageEnableManage(bool cash,bool gold)
        {
            Gold.gameObject.SetActive(gold);
            Cash.gameObject.SetActive(cash);
            if (cash)
            {
                youGetValue.text = "5";
            }
            else
            {
                youGetValue.text = "1";
            }
        }

        public void OnToggleChanged()
        {
            // The Contains checks keep each id in the shared list at most once, and make repeated
            // on or off events harmless.
            if (toggle.isOn)
            {
                if (!MainMenuManager.Instance.invitFriendGunSelect.fidlist.Contains(fid))
                {
                    MainMenuManager.Instance.invitFriendGunSelect.fidlist.Add(fid);
                }
            }
            else
            {
                if (MainMenuManager.Instance.invitFriendGunSelect.fidlist.Contains(fid))
                {
                    MainMenuManager.Instance.invitFriendGunSelect.fidlist.Remove(fid);
                }
            }
        }
	}
}
