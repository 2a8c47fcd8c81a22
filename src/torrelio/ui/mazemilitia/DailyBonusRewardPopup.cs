/*
 * Shows a daily bonus with a localized label, a loaded reward image and a collect button that runs
 * a caller-supplied reward action before hiding.
 */
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace torrelio.ui.mazemilitia
{
    public class DailyBonusRewardPopup : MonoBehaviour
    {
        public Text rewardText,buttonText;
        public Image rewardImage;
        public Action afterCollectMethod;
        public FlashAnimation flashAnimation;

        /// <summary>
        /// Hiding releases the loaded image and drops the reward action, so a later open cannot
        /// fire a stale callback.
        /// </summary>
        private void OnDisable()
        {
            MainMenuManager.Instance.UnloadResourceImage(rewardImage);
            afterCollectMethod = null;
        }

        public void OpenDailyBonusPopup(string reward,string rewardImagePath,Action getReward,string okName="Collect")
        {
            flashAnimation.StartAnimation();
            rewardText.text = LocalizationManager.GetTranslation(reward);
            MainMenuManager.Instance.LoadSprite(rewardImage,rewardImagePath);
            afterCollectMethod = getReward;
            gameObject.SetActive(true);
            buttonText.text = LocalizationManager.GetTranslation(okName);
        }

        public void OnCollectButtonClicked()
        {
            // A null action just hides the popup with no reward.
            if (afterCollectMethod != null)
            {
                afterCollectMethod();
            }
            gameObject.SetActive(false);
        }
    }
}
