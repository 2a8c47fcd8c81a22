/*
 * Runs the main menu top bar. On enable it shows currency, level, XP slider, medal and first name.
 * It also subscribes to game data changes so the cash, gold and diamond texts count up to new
 * values. On disable it unsubscribes and frees the medal sprite. Other methods set which heading
 * buttons are visible for the main menu, customization and double-claim views. CheckLevelUpgrader
 * adds up the level rewards from OldLevel to NewLevel into the level-up popup and queues that
 * popup once; the remaining methods handle button presses and add currency or XP.
 */
using PathologicalGames;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Ixnenor.MazeMilitia.Gameplaycode;
using com.ixnenor.mazemilitia;

namespace torrelio.ui.mazemilitia
{
    public class MainmenuHeading : MonoBehaviour
    {
        [Header("Script")]
        public SettingScript settingsPanel;

        [Header("Arrays")]
        public Text[] AllMainmenuText;

        [Header("References")]
        public Text playerName;
        public Image NewMedalImage;
        public Image headdingBg;
        public Button Backbuttons;
        public Button Exitbuttons;
        public Button inviteButton;
        public Button rankingButton;
        public Button FbBtn;
        public Button settingButton;
        public GameObject centerHeadding;
        public InAppPopup inAppPurchaseDetailsPopup;
        public Slider LevelIndicaterSlider;
        public FBLeaderboard fbLeaderboard;

        #region UI Callbacks

        public void OnEnable()
        {
            // The Facebook button shows only until its reward has been taken.
            FbBtn.gameObject.SetActive(!DataManager.Instance.Gamedata.FbLikeReward);
            RefreshLeftSideButtons();
            AllMainmenuText[0].text = "" + DataManager.Instance.Gamedata.Cash;
            AllMainmenuText[1].text = "" + DataManager.Instance.Gamedata.Gold;
            AllMainmenuText[3].text = "" + DataManager.Instance.Gamedata.Diamond;
            // The slider maximum is the XP list entry at the current level's index.
            LevelIndicaterSlider.maxValue = DataManager.Instance.requiredXpForLevelUp[DataManager.Instance.Gamedata.Level];
            LevelIndicaterSlider.value = DataManager.Instance.Gamedata.Experience;
            MainMenuManager.Instance.LoadSprite(NewMedalImage, "LevelMedals/" + DataManager.Instance.Gamedata.Level);
            AllMainmenuText[2].text = "" + DataManager.Instance.Gamedata.Level;
            SetTextInUI(DataManager.Instance.Gamedata.playerProfile.playerName);
            // The cash, gold and diamond texts follow their changes while the heading shows.
            DataManager.Instance.Gamedata.propertyValueChanged += ValueChanged;
        }

        private void OnDisable()
        {
            MainMenuManager.Instance.UnloadResourceImage(NewMedalImage);
            // This pairs with the subscription in OnEnable, so repeated enables do not stack
            // handlers.
            DataManager.Instance.Gamedata.propertyValueChanged -= ValueChanged;
        }

        public void RefreshLeftSideButtons()
        {
            InviteButtonCheck();
            // Ranking shows only when Facebook read permissions are held.
            rankingButton.gameObject.SetActive(MyFB.Instance.HaveReadPermissions());
        }
        public void InviteButtonCheck()
        {
            inviteButton.gameObject.SetActive(FB.IsLoggedIn);
            // Invite can be clicked only while the main menu or the mission panel is active in the
            // hierarchy.
            inviteButton.interactable = MainMenuManager.Instance.gameObject.activeInHierarchy || MainMenuManager.Instance.missionPanelUi.gameObject.activeInHierarchy;
        }
        #endregion

        public void OnMainmenuTimeButtons()
        {
            RefreshLeftSideButtons();
            centerHeadding.gameObject.SetActive(true);
            settingButton.gameObject.SetActive(true);
        }

        public void OnPlayerCustomizationTimeButtons()
        {
            inviteButton.gameObject.SetActive(false);
            inviteButton.interactable = false;
            rankingButton.gameObject.SetActive(false);
            settingButton.gameObject.SetActive(false);
            centerHeadding.gameObject.SetActive(false);
        }

        public void On2XClaimHeadding(bool isActive)
        {
            // One flag drives all of these; false hides them along with the heading background,
            // and true restores them.
            inviteButton.gameObject.SetActive(isActive);
            inviteButton.interactable = isActive;
            rankingButton.gameObject.SetActive(isActive);
            settingButton.gameObject.SetActive(isActive);
            Backbuttons.gameObject.SetActive(isActive);
            headdingBg.enabled = isActive;
        }

        #region LevelUpgrade
        public void CheckLevelUpgrader()
        {
            // Runs only when the stored old and new levels differ.
            if (PlayerPrefs.GetInt("OldLevel") != PlayerPrefs.GetInt("NewLevel"))
            {
                // Adds the reward at each level index from OldLevel up to NewLevel minus one, e.g.
                // old 3 and new 5 add entries 3 and 4. It adds nothing if the popup is already
                // queued, so the same rewards are not summed twice.
                for (int i = PlayerPrefs.GetInt("OldLevel"), j = PlayerPrefs.GetInt("NewLevel"); i < j && !MainMenuManager.Instance.popupSequencers.popups.Contains("LevelUpgradePopup"); i++)
                {
                    MainMenuManager.Instance.levelUpgradePopup.totalCash += DataManager.Instance.levelUpCashReward[i];
                    MainMenuManager.Instance.levelUpgradePopup.totalGold += DataManager.Instance.levelUpGoldReward[i];
                }
                // Level text, slider and medal switch to NewLevel right away, before the popup
                // shows.
                AllMainmenuText[2].text = "" + PlayerPrefs.GetInt("NewLevel");
                LevelIndicaterSlider.maxValue = DataManager.Instance.requiredXpForLevelUp[PlayerPrefs.GetInt("NewLevel")];
                LevelIndicaterSlider.value = DataManager.Instance.Gamedata.Experience;
                // The old medal sprite is released before the new one loads.
                MainMenuManager.Instance.UnloadResourceImage(NewMedalImage);
                MainMenuManager.Instance.LoadSprite(NewMedalImage, "LevelMedals/" + PlayerPrefs.GetInt("NewLevel"));
                // The popup name is queued only once.
                if (!MainMenuManager.Instance.popupSequencers.popups.Contains("LevelUpgradePopup"))
                {
                    MainMenuManager.Instance.popupSequencers.popups.Add("LevelUpgradePopup");
                }
            }
        }
        #endregion

        public void OnRankingButtonPressed()
        {
            Analytics.LogDashboardScreenItemClick("RankingButton");
            fbLeaderboard.gameObject.SetActive(true);
        }
        #region In GameSetting Fetch

        public void SetTextInUI(string name)
        {
            // Only the first whitespace-separated word is shown, upper-cased.
            string[] playerNameSpliters = name.Split();
            playerName.text = playerNameSpliters[0].ToUpper();
        }

        public void OnProfileSelectButtonPressed()
        {
            Analytics.LogDashboardScreenItemClick("ProfileButton");
            MainMenuManager.Instance.PanelScaleOne(MainMenuManager.Instance.profilePanel.transform.GetChild(0).gameObject);
        }

        LTDescr _cashLtDescr = null;
        LTDescr _goldLtDescr = null;
        LTDescr _diamondLtDescr = null;

        public void ChangeCashText(string cash)
        {
            AudioManager.Instance.PlaySFX("Gold & Cash");
            // A running count on this text is cancelled first, so the new count starts from the
            // number shown now.
            if(_cashLtDescr != null)
            {
                LeanTween.cancel(_cashLtDescr.uniqueId);
                _cashLtDescr = null;
            }
            // Counts from the shown int to the new value over one second. The handle is cleared on
            // the first update, so a later change no longer cancels this count.
            _cashLtDescr = LeanTween.value(AllMainmenuText[0].gameObject, System.Convert.ToInt32(AllMainmenuText[0].text), float.Parse(cash), 1).setOnUpdate((float val) =>
            {
                int updatedCash = (int)val;
                AllMainmenuText[0].text = updatedCash.ToString();
                _cashLtDescr = null;
            });
        }

        public void ChangeGoldText(string gold)
        {
            AudioManager.Instance.PlaySFX("Gold & Cash");
            if (_goldLtDescr != null)
            {
                LeanTween.cancel(_goldLtDescr.uniqueId);
                _goldLtDescr = null;
            }
            // Same cancel-then-count pattern as cash, for the gold slot.
            _goldLtDescr = LeanTween.value(AllMainmenuText[1].gameObject, System.Convert.ToInt32(AllMainmenuText[1].text), float.Parse(gold), 1).setOnUpdate((float val) =>
            {
                int updatedGold = (int)val;
                AllMainmenuText[1].text = updatedGold.ToString();
                _goldLtDescr = null;
            });
        }

        public void ChangeDiamondText(string diamond)
        {
            AudioManager.Instance.PlaySFX("Gold & Cash");
            if (_diamondLtDescr != null)
            {
                LeanTween.cancel(_diamondLtDescr.uniqueId);
                _diamondLtDescr = null;
            }
            // Same cancel-then-count pattern as cash, for the diamond slot.
            _diamondLtDescr = LeanTween.value(AllMainmenuText[3].gameObject, System.Convert.ToInt32(AllMainmenuText[3].text), float.Parse(diamond), 1).setOnUpdate((float val) =>
            {
                int updatedDiamond = (int)val;
                AllMainmenuText[3].text = updatedDiamond.ToString();
                _diamondLtDescr = null;
            });
        }
        /// <summary>
        /// Value Changed
        /// </summary>
        /// <param name="propertyname"></param>
        /// <param name="value"></param>
        public void ValueChanged(string propertyname, object value)
        {
            // Only the keys cash, gold and dia are handled; other property names are ignored.
            switch (propertyname)
            {
                case "cash":
                    ChangeCashText(value.ToString());
                    break;
                case "gold":
                    ChangeGoldText(value.ToString());
                    break;
                case "dia":
                    ChangeDiamondText(value.ToString());
                    break;
            }
        }

        /// <summary>
        /// On clan button pressed.
        /// </summary>
        public void OnClanButtonPressed()
        {
            MainMenuManager.Instance.PanelScaleOne(MainMenuManager.Instance.clanPanel.transform.GetChild(0).gameObject);
        }
        #endregion

        #region Buttons Working

        /// <summary>
        /// For Facebook Button
        /// </summary>
        public void FacebookButtonClicked()
        {
            FbBtn.gameObject.SetActive(false);
            // The grant happens in the popup callback: diamonds are added, the flag is set and
            // saved, then the page opens, so the button stays hidden afterwards.
            if (!DataManager.Instance.Gamedata.FbLikeReward)
            {
                MainMenuManager.Instance.watchVideoRewardsPopup.OpenDiamondRewardPopup(()=> 
                {
                    DataManager.Instance.Gamedata.Diamond += DataManager.Instance.diamondRewardFirstLogin;
                    DataManager.Instance.Gamedata.FbLikeReward = true;
                    DataManager.Instance.OnSaveGameDataEvent();
                    Application.OpenURL("https://www.facebook.com/MazeMilitiaMultiplayer/");
                    Analytics.LogFeedItemClick("FacebookPage");
                }, DataManager.Instance.diamondRewardFirstLogin, true);
            }
        }

        /// <summary>
        /// For invite Button
        /// </summary>
        public void OnInviteButtonPressed()
        {
            Analytics.LogDashboardScreenItemClick("InviteButton");
            UIManager.Instance.online_JoinPopupPanel.gameObject.SetActive(true);
        }

        /// <summary>
        /// For Settings Button
        /// </summary>
        public void OnSettingButtonPressed()
        {
            Analytics.LogDashboardScreenItemClick("SettingsButton");
            MainMenuManager.Instance.PanelScaleOne(settingsPanel.transform.GetChild(0).gameObject);
        }

        /// <summary>
        /// For InAppPurchase Button
        /// </summary>
        public void OnInAppPurchaseButtonPressed()
        {
            // With no network the internet popup shows instead. Logged-in Facebook users get the
            // store panel; others first see a details popup.
            if (InternetConnectionChecker.IsDeviceConnectedToNetwork())
            {
                Analytics.LogDashboardScreenItemClick("InAppStore");
                if (FB.IsLoggedIn)
                {
                    MainMenuManager.Instance.inAppPurchaseUiPanel.EnableInUI();
                }
                else
                {
                    inAppPurchaseDetailsPopup.gameObject.SetActive(true);
                }
            }
            else
            {
                StartGameUI.Instance.ShowInternetPopup(null, false,false,"showInternetDefualt");
            }
        }
        #endregion
        public void OnExitButtonPressed()
        {
            MainMenuManager.Instance.exitPanelPopup.OpenPopup();
            // Quitting is set as the yes action after the exit popup opens.
            MainMenuManager.Instance.exitPanelPopup.methodAfterYes = () =>
            {
                Application.Quit();
            };
        }

        public void MoneyUpgrade(int cash)
        {
            DataManager.Instance.Gamedata.Cash += cash;
            // Cash and gold are saved with SaveGameData(false), while diamonds use the save event
            // below.
            DataManager.Instance.SaveGameData(false);
        }

        public void GoldUpgrade(int gold)
        {
            DataManager.Instance.Gamedata.Gold += gold;
            DataManager.Instance.SaveGameData(false);
        }

        public void DiamondsUpgrade(int diamonds)
        {
            DataManager.Instance.Gamedata.Diamond += diamonds;
            DataManager.Instance.OnSaveGameDataEvent();
        }

        public void IncreaseXP(InputField xp)
        {
            if (xp != null)
            {
                try
                {
                    // XP is added only while the XP list has an entry for the current level;
                    // non-numeric input makes int.Parse throw, which the empty catch ignores.
                    if (DataManager.Instance.requiredXpForLevelUp.Count > DataManager.Instance.Gamedata.Level)
                    {
                        DataManager.Instance.Gamedata.Experience += int.Parse(xp.text);
                    }
                }
                catch
                {
                }
                // The slider refreshes either way, reading the list at the current level's index.
                LevelIndicaterSlider.maxValue = DataManager.Instance.requiredXpForLevelUp[DataManager.Instance.Gamedata.Level];
                LevelIndicaterSlider.value = DataManager.Instance.Gamedata.Experience;
            }
        }

    }


}
