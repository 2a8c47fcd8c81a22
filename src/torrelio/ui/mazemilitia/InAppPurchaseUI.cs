/*
 * Drives the shop screen's four tabs: offer, cash, gold and diamond. It also handles
 * rewarded-video grants and diamond purchases made with in-game cash. Each tab handler calls
 * SetButtonImage and SetScrollRect with the same single flag, so the highlighted button and the
 * visible list always match. Rewards and purchases go through MainMenuManager's popups: the
 * currency change and save run inside a delegate that the reward popup is given, not when the
 * button is clicked. Purchases deduct cash at once and add diamonds only through that delegate.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace torrelio.ui.mazemilitia
{
    public class InAppPurchaseUI : MonoBehaviour
    {
        public Button restoreBtn;
        public Button offerButton;
        public Button cashButton;
        public Button goldButton;
        public Button diamondButton;
        public Image offerButtonH;
        public Image cashButtonH;
        public Image goldButtonH;
        public Image diamondButtonH;
        public Image offerButtonN;
        public Image cashButtonN;
        public Image goldButtonN;
        public Image diamondButtonN;
        public ScrollRect offerRect;
        public ScrollRect cashRect;
        public ScrollRect goldRect;
        public ScrollRect diamondRect;

     

        void Start()
        {
            // The restore button is hidden once at start and is not shown again anywhere in this
            // class.
            restoreBtn.gameObject.SetActive(false);
        }

        public void EnableInUI()
        {
            // The offer tab is selected before the panel is activated, so every opening starts on
            // that tab, whatever tab was open before.
            OnOfferButtonClicked();
            gameObject.SetActive(true);
        }

        public void DisableInUI()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// For each tab, the selected one becomes non-interactable with its H image shown and its N
        /// image hidden, while the others are the reverse. For example, (false, true) highlights
        /// cash and leaves offer, gold and diamond clickable. With all four flags false, no tab is
        /// highlighted.
        /// </summary>
        public void  SetButtonImage(bool offer = false, bool cash = false, bool gold = false, bool diamond = false)
        {
            offerButton.interactable = !offer;
            offerButtonH.gameObject.SetActive(offer);
            offerButtonN.gameObject.SetActive(!offer);

            cashButton.interactable = !cash;
            cashButtonH.gameObject.SetActive(cash);
            cashButtonN.gameObject.SetActive(!cash);

            goldButton.interactable = !gold;
            goldButtonH.gameObject.SetActive(gold);
            goldButtonN.gameObject.SetActive(!gold);

            diamondButton.interactable = !diamond;
            diamondButtonH.gameObject.SetActive(diamond);
            diamondButtonN.gameObject.SetActive(!diamond);
        }

        /// <summary>
        /// Only lists whose flag is true stay active; passing no flags hides all four.
        /// </summary>
        public void SetScrollRect(bool offer = false, bool cash = false, bool gold = false, bool diamond = false)
        {
            offerRect.gameObject.SetActive(offer);
            cashRect.gameObject.SetActive(cash);
            goldRect.gameObject.SetActive(gold);
            diamondRect.gameObject.SetActive(diamond);
        }

        public  void OnOfferButtonClicked()
        {
            SetButtonImage(true);
            SetScrollRect(true);
        }

        public void OnCashButtonClicked()
        {
            SetButtonImage(false, true);
            SetScrollRect(false, true);
        }

        public void OnGoldButtonClicked()
        {
            SetButtonImage(false, false, true);
            SetScrollRect(false, false, true);
        }

        public void OnDiamondButtonClicked()
        {
            SetButtonImage(false, false, false, true);
            SetScrollRect(false, false, false, true);
        }

        public void WatchVideoToGetFreeGold()
        {
            // On success the ad manager calls GetRewardWatchVideo. On failure the not-available
            // popup opens with that same callback, so the reward can still be granted from there.
            HeyzapAdManager.Instance.ViewRewardBasedVideo(GetRewardWatchVideo, delegate { MainMenuManager.Instance.videoNotAvailablePopup.OpenVideoNotAvailablePopup(GetRewardWatchVideo); }, true, "freeGold");
        }

        void GetRewardWatchVideo()
        {
            // The not-available popup is closed first because this method may be reached through
            // it as a retry.
            MainMenuManager.Instance.videoNotAvailablePopup.OnLeaveButtonClicked();
            // The gold actually added is DataManager.watchVideoGold. The literal passed after the
            // delegate is a separate popup argument, and the save is SaveGameData(false).
            MainMenuManager.Instance.watchVideoRewardsPopup.OpenGoldRewardPopup(delegate { DataManager.Instance.Gamedata.Gold += DataManager.Instance.watchVideoGold;
                                                                   DataManager.Instance.SaveGameData(false);}, 50);
        }

        public void WatchVideoGetFreeDiamond()
        {
            // Follows the same success and fallback pattern as the gold video, with
            // WatchVideoGetDiamond as both callbacks.
            HeyzapAdManager.Instance.ViewRewardBasedVideo(WatchVideoGetDiamond, delegate { MainMenuManager.Instance.videoNotAvailablePopup.OpenVideoNotAvailablePopup(WatchVideoGetDiamond); }, true, "freeDiamond");
        }

        void WatchVideoGetDiamond()
        {
            MainMenuManager.Instance.videoNotAvailablePopup.OnLeaveButtonClicked();
            // Diamond grants save through OnSaveGameDataEvent instead of SaveGameData(false), and
            // the amount added comes from watchVideoDiamond.
            MainMenuManager.Instance.watchVideoRewardsPopup.OpenDiamondRewardPopup(delegate {
                DataManager.Instance.Gamedata.Diamond += DataManager.Instance.watchVideoDiamond;
                DataManager.Instance.OnSaveGameDataEvent();
            }, 1);
        }

        public void WatchVideoToGetFreeCash()
        {
            // Follows the same success and fallback pattern as the gold video, with
            // GetCashOnWatchVideo as both callbacks.
            HeyzapAdManager.Instance.ViewRewardBasedVideo(GetCashOnWatchVideo, delegate { MainMenuManager.Instance.videoNotAvailablePopup.OpenVideoNotAvailablePopup(GetCashOnWatchVideo); }, true, "freeCash");
        }

        void GetCashOnWatchVideo()
        {
            MainMenuManager.Instance.videoNotAvailablePopup.OnLeaveButtonClicked();
            // The cash added is watchVideoCash; 250 is only the popup's separate argument.
            MainMenuManager.Instance.watchVideoRewardsPopup.OpenCashRewardPopup(delegate { DataManager.Instance.Gamedata.Cash += DataManager.Instance.watchVideoCash;
                                                                     DataManager.Instance.SaveGameData(false); }, 250);
        }

        public void Get1Diamond()
        {
            // Cash equal to the price is enough. For example, with cash at exactly
            // oneDiamondPrice, the cash drops to zero and one diamond is added when the popup's
            // delegate runs.
            if (DataManager.Instance.Gamedata.Cash >= DataManager.Instance.oneDiamondPrice)
            {
                // The cost is taken before the popup opens, so the cash is already spent even if
                // the popup never calls its delegate. The trailing true appears only on purchases,
                // not on video rewards.
                DataManager.Instance.Gamedata.Cash -= DataManager.Instance.oneDiamondPrice;
                MainMenuManager.Instance.watchVideoRewardsPopup.OpenDiamondRewardPopup(delegate {
                    DataManager.Instance.Gamedata.Diamond += 1;
                    DataManager.Instance.OnSaveGameDataEvent();
                }, 1, true);
            }
            else
            {
                MainMenuManager.Instance.notEnoughCashPopup.OpenNotEnoughCashPopup();
            }

        
        }

        public void Get2Diamond()
        {
            // Same flow as Get1Diamond, using twoDiamondPrice from DataManager and granting 2.
            if (DataManager.Instance.Gamedata.Cash >= DataManager.Instance.twoDiamondPrice)
            {
                DataManager.Instance.Gamedata.Cash -= DataManager.Instance.twoDiamondPrice;
                MainMenuManager.Instance.watchVideoRewardsPopup.OpenDiamondRewardPopup(delegate {
                    DataManager.Instance.Gamedata.Diamond += 2;
                    DataManager.Instance.OnSaveGameDataEvent();
                }, 2, true);
            }
            else
            {
                MainMenuManager.Instance.notEnoughCashPopup.OpenNotEnoughCashPopup();
            }
        }

        public void Get10Diamond()
        {
            // Unlike the one and two diamond packs, these larger packs use fixed prices in code.
            // Here 16000 cash buys 10, so exactly 16000 leaves 0 cash and adds 10 diamonds.
            if (DataManager.Instance.Gamedata.Cash >= 16000)
            {
                DataManager.Instance.Gamedata.Cash -= 16000;
                MainMenuManager.Instance.watchVideoRewardsPopup.OpenDiamondRewardPopup(delegate {
                    DataManager.Instance.Gamedata.Diamond += 10;
                    DataManager.Instance.OnSaveGameDataEvent();
                }, 10, true);
            }
            else
            {
                MainMenuManager.Instance.notEnoughCashPopup.OpenNotEnoughCashPopup();
            }
        }

        public void Get25Diamond()
        {
            // 37500 cash for 25 diamonds, with the same deduct-now, grant-in-delegate order.
            if (DataManager.Instance.Gamedata.Cash >= 37500)
            {
                DataManager.Instance.Gamedata.Cash -= 37500;
                MainMenuManager.Instance.watchVideoRewardsPopup.OpenDiamondRewardPopup(delegate {
                    DataManager.Instance.Gamedata.Diamond += 25;
                    DataManager.Instance.OnSaveGameDataEvent();
                }, 25, true);
            }
            else
            {
                MainMenuManager.Instance.notEnoughCashPopup.OpenNotEnoughCashPopup();
            }
        }

        public void Get50Diamond()
        {
            // 70000 cash for 50 diamonds; with less cash, only the not-enough-cash popup opens.
            if (DataManager.Instance.Gamedata.Cash >= 70000)
            {
                DataManager.Instance.Gamedata.Cash -= 70000;
                MainMenuManager.Instance.watchVideoRewardsPopup.OpenDiamondRewardPopup(delegate {
                    DataManager.Instance.Gamedata.Diamond += 50;
                    DataManager.Instance.OnSaveGameDataEvent();
                }, 50, true);
            }
            else
            {
                MainMenuManager.Instance.notEnoughCashPopup.OpenNotEnoughCashPopup();
            }
        }
    }
}
