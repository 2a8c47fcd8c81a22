/*
 * Switches between an opportunity panel and a claim panel, and grants free diamonds for watching a
 * rewarded video. When no video plays, the video-not-available popup is offered with the same
 * claim handler, so both paths end in WatchVideoClaim.
 */
using Ixnenor.MazeMilitia;
using Ixnenor.MazeMilitia.Gameplaycode;
using Ixnenor.MazeMilitia.PlayerData;
using Ixnenor.MazeMilitia.UI;
using I2.Loc;
using UnityEngine;

namespace torrelio.ui.mazemilitia
{
    public class ClaimDiamondOfferPopup : MonoBehaviour
    {
        public GameObject opportunityPopup;
        public GameObject claimDiamondPopup;

        public void OpenClaimPopup()
        {
            claimDiamondPopup.SetActive(true);
        }

        public void WatchVideoGetFreeDiamond()
        {
            HeyzapAdManager.Instance.ViewRewardBasedVideo(WatchVideoClaim,()=>
            {
                MainMenuManager.Instance.videoNotAvailablePopup.OpenVideoNotAvailablePopup(WatchVideoClaim);
            },true,"freeDiamond");
        }
        private void WatchVideoClaim()
        {
            // Dismisses the video-not-available popup in case the fallback path opened it.
            MainMenuManager.Instance.videoNotAvailablePopup.OnLeaveButtonClicked();
            MainMenuManager.Instance.watchVideoRewardsPopup.OpenDiamondRewardPopup(
                () =>
                {
                    // Diamonds are added and saved only when the reward popup runs this callback,
                    // which then closes both panels.
                    DataManager.Instance.Gamedata.Diamond += DataManager.Instance.watchVideoDiamond;
                    DataManager.Instance.OnSaveGameDataEvent();
                    OnLeaveButtonClicked();
                }
            );
        }

        public void OnCloseButtonClicked()
        {
            claimDiamondPopup.SetActive(false);
            opportunityPopup.SetActive(true);
        }

        public void OnLeaveButtonClicked()
        {
            claimDiamondPopup.SetActive(false);
            opportunityPopup.SetActive(false);
        }

    }
}
