/*
 * Shows a titled reward popup and credits cash, gold and diamonds to the game data as it opens,
 * saving right away and refreshing the main menu heading; collecting only hides it, and disabling
 * unloads the icons.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace torrelio.ui.mazemilitia
{
    public class RewardFromServerPopup : MonoBehaviour
    {
        public Text titleText;
        public Text subTitleText;

        public Image[] images;

        public Action rewardMethod;
        private void OnDisable()
        {
            MainMenuManager.Instance.UnloadResourceImages(images);
        }

        public void OpenRewardFromServerPopup(string title,string subTitle,int cash = -1,int gold = -1,int diamond = -1)
        {
            // All icons start hidden so that only the rewards passed in this call show.
            for (int i = 0; i < images.Length; i++)
            {
                images[i].gameObject.SetActive(false);
            }
            titleText.text = title;
            subTitleText.text = subTitle;
            // -1 means no reward of that kind; any other value, even 0, is added and its icon
            // shown. Cash, gold and diamond use images 0, 1 and 2.
            if(cash!=-1)
            {
                DataManager.Instance.Gamedata.Cash = (DataManager.Instance.Gamedata.Cash + cash);
                MainMenuManager.Instance.LoadSprite(images[0], "Popup/MaxCash");
                images[0].gameObject.SetActive(true);
            }
            if (gold != -1)
            {
                DataManager.Instance.Gamedata.Gold = (DataManager.Instance.Gamedata.Gold + gold);
                MainMenuManager.Instance.LoadSprite(images[1], "Popup/Gold");
                images[1].gameObject.SetActive(true);
            }
            if (diamond != -1)
            {
                DataManager.Instance.Gamedata.Diamond = (DataManager.Instance.Gamedata.Diamond + diamond);
                MainMenuManager.Instance.LoadSprite(images[2], "Popup/Diamond");
                images[2].gameObject.SetActive(true);
            }

            this.gameObject.SetActive(true);
            DataManager.Instance.SaveGameData();
            // Calling the heading's OnEnable by hand re-runs its setup after the totals change.
            MainMenuManager.Instance.mainMenuHeading.OnEnable();
        }

        public void OnCollectButtonClicked()
        {
            this.gameObject.SetActive(false);
        }
    }
}
