/*
 * Shows a single translated reward message with an image and a callback that runs when the player
 * closes it; disabling unloads the image and drops the callback.
 */
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace torrelio.ui.mazemilitia
{
    public class RewardPopup : MonoBehaviour
    {
        public Text rewardText;
        public Text buttonText;
        public Image rewardImage;

        public Action afterCollectMethod;

        public FlashAnimation flashAnimation;
        private void OnDisable()
        {
            MainMenuManager.Instance.UnloadResourceImage(rewardImage);
            afterCollectMethod = null;
        }

        public void OpenDailyBonusPopup(string reward, string rewardImagePath,Action getReward,string okName = "CLOSE")
        {
            flashAnimation.StartAnimation();
            // reward and okName are localization terms, so the default CLOSE is translated too.
            rewardText.text = LocalizationManager.GetTranslation(reward);
            MainMenuManager.Instance.LoadSprite(rewardImage, rewardImagePath);
            afterCollectMethod = getReward;
            this.gameObject.SetActive(true);
            buttonText.text = LocalizationManager.GetTranslation(okName);
        }

        public void OnCloseButtonClicked()
        {
            // The callback runs before hiding because OnDisable clears it; if the popup is hidden
            // some other way, the callback never runs.
            if(afterCollectMethod!=null)
            {
                afterCollectMethod();
            }
            this.gameObject.SetActive(false);
        }
    }
}
