/*
 * Offers ways to get more cash: fixed cash packs bought through IAPurchaser, a free amount for
 * watching a rewarded video, and a jump to the 2x bonus panel. The video path falls back to the
 * video-not-available popup with the same reward handler.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Ixnenor.MazeMilitia.Gameplaycode;
using Ixnenor.MazeMilitia.PlayerData;
using Ixnenor.MazeMilitia.UI;

namespace torrelio.ui.mazemilitia
{
    public class NotEnoughCashPopup : MonoBehaviour
    {
        /// <summary>
        /// Each GetNCash button forwards to the IAPurchaser method of the same name, where the
        /// purchase and crediting happen.
        /// </summary>
        public void Get100000Cash()
        {
            IAPurchaser.Instance.Get100000Cash();
        }

        public void WatchVideoToGetFreeCash()
        {
            HeyzapAdManager.Instance.ViewRewardBasedVideo(GetCashOnWatchVideo,()=>
            {
                MainMenuManager.Instance.videoNotAvailablePopup.OpenVideoNotAvailablePopup(GetCashOnWatchVideo);
            },true,"freeCash");
        }
        private void GetCashOnWatchVideo()
        {
            MainMenuManager.Instance.videoNotAvailablePopup.OnLeaveButtonClicked();
            MainMenuManager.Instance.watchVideoRewardsPopup.OpenCashRewardPopup(
                () =>
                {
                    // Cash is credited and saved only when the reward popup runs this callback;
                    // this popup itself is left open.
                    DataManager.Instance.Gamedata.Cash += DataManager.Instance.watchVideoCash;
                    DataManager.Instance.SaveGameData();
                }
            );
        }
        
        public void Get250000Cash()
        {
            IAPurchaser.Instance.Get250000Cash();
        }

        public void Get455000Cash()
        {
            IAPurchaser.Instance.Get455000Cash();
        }

        public void Get652500Cash()
        {
            IAPurchaser.Instance.Get652500Cash();
        }

        public void Get900000Cash()
        {
            IAPurchaser.Instance.Get900000Cash();
        }

        public void Get1085000Cash()
        {
            IAPurchaser.Instance.Get1085000Cash();
        }

        public void Get1485000Cash()
        {
            IAPurchaser.Instance.Get1485000Cash();
        }

        public void Get2070000Cash()
        {
            IAPurchaser.Instance.Get2070000Cash();
        }

        public void OpenNotEnoughCashPopup()
        {
            gameObject.SetActive(true);
        }

        public void OnCloseButtonClicked()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Closes this popup, turns off the heading's 2x claim state and opens the 2x bonus panel,
        /// whose back action turns that state back on and refreshes the heading's left-side
        /// buttons.
        /// </summary>
        public void Go2XClaimPopup()
        {
            OnCloseButtonClicked();
            MainMenuManager.Instance.mainMenuHeading.On2XClaimHeadding(false);
            MainMenuManager.Instance.twoXBonusPanel.gameObject.SetActive(true);
            MainMenuManager.Instance.twoXBonusPanel.onBackButtonAction = ()=>
            {
                MainMenuManager.Instance.mainMenuHeading.On2XClaimHeadding(true);
                MainMenuManager.Instance.mainMenuHeading.RefreshLeftSideButtons();
            };
        }
    }
}
