/*
 * Converts in-game cash into diamonds at fixed pack sizes, grants free diamonds for a rewarded
 * video and can send the player to the 2x bonus panel. Each pack checks the cash balance, deducts
 * the price at once and then opens the diamond reward popup, whose callback adds and saves the
 * diamonds. Too little cash opens the not-enough-cash popup instead and leaves the balance
 * untouched.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Ixnenor.MazeMilitia.AnalyticsCode;
using Ixnenor.MazeMilitia.Gameplaycode;
using Ixnenor.MazeMilitia.PlayerData;
using Ixnenor.MazeMilitia.UI;

namespace torrelio.ui.mazemilitia
{
    public class NotEnoughDiamondPopup : MonoBehaviour
    {
        public void Get1Diamond()
        {
            // The 1 and 2 diamond prices come from DataManager, while the larger packs use fixed
            // prices in code; a balance exactly equal to the price is enough.
            if (DataManager.Instance.Gamedata.Cash >= DataManager.Instance.oneDiamondPrice)
            {
                // Cash is taken here, before the reward popup, while the diamonds arrive only when
                // its callback runs; the count passed along matches the diamonds added.
                DataManager.Instance.Gamedata.Cash -= DataManager.Instance.oneDiamondPrice;
                
                MainMenuManager.Instance.watchVideoRewardsPopup.OpenDiamondRewardPopup(
                    () =>
                    {
                        DataManager.Instance.Gamedata.Diamond += 1;
                        DataManager.Instance.OnSaveGameDataEvent();
                    }
                    , 1,true
                );
            }
            else
            {
                MainMenuManager.Instance.notEnoughCashPopup.OpenNotEnoughCashPopup();
            }
        }

        public void WatchVideoGetFreeDiamond()
        {
            HeyzapAdManager.Instance.ViewRewardBasedVideo(WatchVideoGetDiamond,()=>
            {
                MainMenuManager.Instance.videoNotAvailablePopup.OpenVideoNotAvailablePopup(WatchVideoGetDiamond);
            },true,"freeDiamond");
        }
        private void WatchVideoGetDiamond()
        {
            // Dismisses the video-not-available popup in case the fallback path opened it, then
            // shows the reward.
            MainMenuManager.Instance.videoNotAvailablePopup.OnLeaveButtonClicked();
            MainMenuManager.Instance.watchVideoRewardsPopup.OpenDiamondRewardPopup(
                () =>
                {
                    DataManager.Instance.Gamedata.Diamond += DataManager.Instance.watchVideoDiamond;
                    DataManager.Instance.OnSaveGameDataEvent();
                }
            );
        }

        public void Get2Diamond()
        {
            if (DataManager.Instance.Gamedata.Cash >= DataManager.Instance.twoDiamondPrice)
            {
                DataManager.Instance.Gamedata.Cash -= DataManager.Instance.twoDiamondPrice;
                MainMenuManager.Instance.watchVideoRewardsPopup.OpenDiamondRewardPopup(
                    () =>
                    {
                        DataManager.Instance.Gamedata.Diamond += 2;
                        DataManager.Instance.OnSaveGameDataEvent();
                    }
                    , 2,true
                );
            }
            else
            {
                MainMenuManager.Instance.notEnoughCashPopup.OpenNotEnoughCashPopup();
            }
        }

        public void Get10Diamond()
        {
            // 16000 for 10 is 1600 cash per diamond; the 25 pack at 37500 is 1500 each and the 50
            // pack at 70000 is 1400 each.
            if (DataManager.Instance.Gamedata.Cash >= 16000)
            {
                // E.g. with 20000 cash this leaves 4000 and, once the callback runs, 10 more
                // diamonds.
                DataManager.Instance.Gamedata.Cash -= 16000;
                MainMenuManager.Instance.watchVideoRewardsPopup.OpenDiamondRewardPopup(
                    () =>
                    {
                        DataManager.Instance.Gamedata.Diamond += 10;
                        DataManager.Instance.OnSaveGameDataEvent();
                    }
                    , 10,true
                );
            }
            else
            {
                MainMenuManager.Instance.notEnoughCashPopup.OpenNotEnoughCashPopup();
            }
        }

        public void Get25Diamond()
        {
            // E.g. 37499 cash is refused and opens the cash popup, while exactly 37500 buys the
            // pack and leaves 0.
            if (DataManager.Instance.Gamedata.Cash >= 37500)
            {
                DataManager.Instance.Gamedata.Cash -= 37500;
                MainMenuManager.Instance.watchVideoRewardsPopup.OpenDiamondRewardPopup(
                    () =>
                    {
                        DataManager.Instance.Gamedata.Diamond += 25;
                        DataManager.Instance.OnSaveGameDataEvent();
                    }
                    , 25,true
                );
            }
            else
            {
                MainMenuManager.Instance.notEnoughCashPopup.OpenNotEnoughCashPopup();
            }
        }

        public void Get50Diamond()
        {
            // The balance check and the deduction use the same constant, so the balance cannot go
            // below zero here.
            if (DataManager.Instance.Gamedata.Cash >= 70000)
            {
                DataManager.Instance.Gamedata.Cash -= 70000;
                MainMenuManager.Instance.watchVideoRewardsPopup.OpenDiamondRewardPopup(
                    () =>
                    {
                        DataManager.Instance.Gamedata.Diamond += 50;
                        DataManager.Instance.OnSaveGameDataEvent();
                    }
                    , 50,true
                );
            }
            else
            {
                MainMenuManager.Instance.notEnoughCashPopup.OpenNotEnoughCashPopup();
            }
        }

        public void OpenNotEnoughDiamondPopup()
        {
            gameObject.SetActive(true);
        }

        public void OnCloseButtonClicked()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Same hand-off as the other shortage popups: close, leave the heading's 2x claim state,
        /// open the 2x bonus panel, and restore the heading when that panel's back action fires.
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
