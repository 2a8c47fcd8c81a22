/*
 * Offers ways to get more gold: fixed gold packs bought through IAPurchaser, a free amount for a
 * rewarded video, and a jump to the 2x bonus panel. If no video plays, the video-not-available
 * popup gets the same reward handler.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Ixnenor.MazeMilitia.Gameplaycode;
using Ixnenor.MazeMilitia.PlayerData;
using Ixnenor.MazeMilitia.UI;

namespace torrelio.ui.mazemilitia
{
    public class NotEnoughGoldPopup : MonoBehaviour
    {
        /// <summary>
        /// Each GetNGold button forwards to the IAPurchaser method of the same name, which carries
        /// out the purchase.
        /// </summary>
        public void Get30000Gold()
        {
            IAPurchaser.Instance.Get30000Gold();
        }

        public void WatchVideoToGetFreeGold()
        {
            HeyzapAdManager.Instance.ViewRewardBasedVideo(GetRewardWatchVideo,()=>
            {
                MainMenuManager.Instance.videoNotAvailablePopup.OpenVideoNotAvailablePopup(GetRewardWatchVideo);
            },true,"freeGold");
        }

        /// <summary>
        /// Shared by the direct video success and the fallback popup, so it first dismisses the
        /// fallback popup in case it is open.
        /// </summary>
        void GetRewardWatchVideo()
        {
            MainMenuManager.Instance.videoNotAvailablePopup.OnLeaveButtonClicked();
            MainMenuManager.Instance.watchVideoRewardsPopup.OpenGoldRewardPopup(()=>
            {
                // Gold is credited by the configured watchVideoGold and saved only when the reward
                // popup runs this callback.
                DataManager.Instance.Gamedata.Gold += DataManager.Instance.watchVideoGold;
                DataManager.Instance.SaveGameData();
            });
        }
        
        public void Get69000Gold()
        {
            IAPurchaser.Instance.Get69000Gold();
        }

        public void Get108000Gold()
        {
            IAPurchaser.Instance.Get108000Gold();
        }

        public void Get150000Gold()
        {
            IAPurchaser.Instance.Get150000Gold();
        }

        public void Get195000Gold()
        {
            IAPurchaser.Instance.Get195000Gold();
        }

        public void Get252000Gold()
        {
            IAPurchaser.Instance.Get252000Gold();
        }

        public void Get348000Gold()
        {
            IAPurchaser.Instance.Get348000Gold();
        }

        public void Get465000Gold()
        {
            IAPurchaser.Instance.Get465000Gold();
        }

        public void OpenNotEnoughGoldPopup()
        {
            gameObject.SetActive(true);
        }

        public void OnCloseButtonClicked()
        {
            gameObject.SetActive(false);
        }

        public void Go2XClaimPopup()
        {
            OnCloseButtonClicked();
            MainMenuManager.Instance.mainMenuHeading.On2XClaimHeadding(false);
            MainMenuManager.Instance.twoXBonusPanel.gameObject.SetActive(true);
            // The back action undoes the heading change made just above and refreshes its
            // left-side buttons.
            MainMenuManager.Instance.twoXBonusPanel.onBackButtonAction = ()=>
            {
                MainMenuManager.Instance.mainMenuHeading.On2XClaimHeadding(true);
                MainMenuManager.Instance.mainMenuHeading.RefreshLeftSideButtons();
            };
        }
    }
}
