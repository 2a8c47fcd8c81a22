/*
 * Offers a doubled end-of-match reward after it went unclaimed on the scoreboard. Enabling copies
 * the match XP, gold and cash totals from the scoreboard and sets up the XP bar. The 2x button
 * plays an ad chosen by network state, and once the ad succeeds On2xBonusProcess shows the doubled
 * figures, adds the rewards to the saved game data and switches to the after-claim panel.
 * Disabling hides both subpanels, so the next enable starts again on the opportunity panel.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixnenor.MazeMilitia;
using Ixnenor.MazeMilitia.Gameplaycode;
using Ixnenor.MazeMilitia.PlayerData;
using Ixnenor.MazeMilitia.UI;
using I2.Loc;
using UnityEngine.Networking;

namespace torrelio.ui.mazemilitia
{
    public partial class DidNotClaimBonusPopup : MonoBehaviour
    {
        public GameObject opportunityPopup;

        public GameObject afterClaimBonusPopup;
        public Slider xpSlider;
        public Text rewardXpText, rewardGoldText,rewardCashText;
        public Text expTextStatus,expRatioText;

        private float totalXP = 0;
        private int totalGold = 0, totalCash = 0;
        
        private void OnEnable()
        {
            totalGold = totalCash = 0;
            totalXP = 0;

            totalGold = MainMenuManager.Instance.scoreboardPanel.totalGold;
            totalCash = MainMenuManager.Instance.scoreboardPanel.totalCash;
            totalXP = MainMenuManager.Instance.scoreboardPanel.totalXP;
            // The slider's maximum is the required XP looked up with the current level as index,
            // and its value is the current experience, both read before any reward is added.
            xpSlider.maxValue = DataManager.Instance.requiredXpForLevelUp[DataManager.Instance.Gamedata.Level];
            xpSlider.value =  DataManager.Instance.Gamedata.Experience;
            afterClaimBonusPopup.SetActive(false);
            opportunityPopup.SetActive(true);
        }

        private void OnDisable()
        {
            afterClaimBonusPopup.SetActive(false);
            opportunityPopup.SetActive(false);
        }

        public void OnClaim2xButtonClicked()
        {
            OnX2ClaimButtonClicked();
        }
        
        public void OnLeaveButtonClick()
        {
            opportunityPopup.SetActive(false);
            gameObject.SetActive(false);
            MainMenuManager.Instance.inGamePlayui.OnDisconnectFromDidNotClaim();
        }

        public void OnCloseButtonClick()
        {
            afterClaimBonusPopup.SetActive(false);
            gameObject.SetActive(false);
        }

        private void OnX2ClaimButtonClicked()
        {
            // In a Photon room a rewarded video plays with no fallback; on a running UNet server
            // an interstitial plays instead; otherwise a failed video opens the
            // video-not-available popup, whose action grants the bonus and closes it.
            if (PhotonNetwork.connected && PhotonNetwork.inRoom)
            {
                HeyzapAdManager.Instance.ViewRewardBasedVideo(()=>
                {
                    On2xBonusProcess();
                },null,false,"2xBonus_Score");
            }
            else if( NetworkServer.active )
            {
                HeyzapAdManager.Instance.ViewInterstitialAd(()=>
                {
                    On2xBonusProcess();
                },null,false,"2xBonus_Score");
            }
            else
            {
                HeyzapAdManager.Instance.ViewRewardBasedVideo(()=>
                {
                    On2xBonusProcess();
                },()=>
                {
                    MainMenuManager.Instance.videoNotAvailablePopup.OpenVideoNotAvailablePopup(()=>
                    {
                        On2xBonusProcess();
                        MainMenuManager.Instance.videoNotAvailablePopup.OnLeaveButtonClicked();
                    });
                },false,"2xBonus_Score");
            }
        }

        private void On2xBonusProcess()
        {
            MainMenuManager.Instance.scoreboardPanel.didNotClaimBonus = false;
            // After2xBonus runs before AfterClaimButtonClicked, so the ratio text shows the bar
            // values from OnEnable rather than the updated experience.
            After2xBonus();
            AfterClaimButtonClicked();
            MainMenuManager.Instance.scoreboardPanel.twoXClaimButton.gameObject.SetActive(false);
            afterClaimBonusPopup.SetActive(true);
        }
        
        private void After2xBonus()
        {
            // Shown values are the totals times Constants.twoTimes, cast to int for gold and cash,
            // while XP keeps its float form.
            rewardXpText.text = (totalXP * Constants.twoTimes).ToString();
            rewardGoldText.text = (totalGold * (int)Constants.twoTimes).ToString();
            rewardCashText.text = (totalCash * (int)Constants.twoTimes).ToString();
            expRatioText.text = xpSlider.value + "/" + xpSlider.maxValue;

            expTextStatus.text = "XP Booster " + LocalizationManager.GetTranslation("Disabled");
            expTextStatus.color = disableXpStatus;

            if(DataManager.Instance.Gamedata.playerProfile.hasXp150BoostActivated || DataManager.Instance.Gamedata.XpBoosterPurchased)
            {
                expTextStatus.text = "+150% Booster";
                expTextStatus.color = enableXpStatus;
            }
            // Checked last, so the 200% label overrides the 150% one when both flags are set.
            if (DataManager.Instance.Gamedata.playerProfile.hasXp200BoostActivated)
            {
                expTextStatus.text = "+200% Booster";
                expTextStatus.color = enableXpStatus;
            }
        }

        private void AfterClaimButtonClicked()
        {
            // XP is truncated to int, and the stored XP, gold and cash are the plain totals
            // captured in OnEnable.
            var alreadyClaimedXP = (int)totalXP;
            // Experience is added only while the level is a valid index into the required-XP list,
            // i.e. below its count; the scoreboard is told of the XP either way.
            if(DataManager.Instance.requiredXpForLevelUp.Count > DataManager.Instance.Gamedata.Level)
            {
                DataManager.Instance.Gamedata.Experience += alreadyClaimedXP;
            } 
            MainMenuManager.Instance.scoreboardPanel.OnXpClaimed(alreadyClaimedXP);
            DataManager.Instance.Gamedata.Cash += totalCash;
            DataManager.Instance.Gamedata.Gold += totalGold;
            MainMenuManager.Instance.scoreboardPanel.CheckLevelUpgrader();
            DataManager.Instance.SaveGameData(true);
        }
        
    }
}
