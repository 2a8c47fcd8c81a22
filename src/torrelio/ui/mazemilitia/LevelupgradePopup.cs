/*
 * Shows a level-up reward popup. On enable it scales in, fills the medal, new level and cash and
 * gold totals, and records the new level as the old one. It also schedules the gun animation,
 * which grants the base reward. The double button grants the totals a second time: at once during
 * the first-time tutorial, otherwise after a rewarded video or its fallback popup. Closing grants
 * the base reward if not yet given, queues a pending double claim when none was taken, clears the
 * totals and opens the next queued popup.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace torrelio.ui.mazemilitia
{
    public class LevelupgradePopup : MonoBehaviour
    {
        [Header("References")]
        public Text CaseValueText;
        public Text GoldValueText;
        public Text newLevelText;
        public Image MedalImage;
        public Image CalimBG;
        public Image DoubleClaimBG;
        public Button twoXBonusBtn;
        public GameObject gunAnimation;
        public Button closeButton;
        /// <summary>
        /// Set once the double reward is taken; if still false on disable, the totals are stored as
        /// a pending double claim. Reset on disable.
        /// </summary>
        public bool is2XClaim;
        [HideInInspector]
        public int totalCash;
        [HideInInspector]
        public int totalGold;
        public float startGunAnimation = 2.5f;

        /// <summary>
        /// True when the tutorial flag is 0 at enable; the close button is then hidden, and the
        /// double button grants without a video.
        /// </summary>
        private bool _firstTimeUpgrade = false;
        /// <summary>
        /// Guards GrantBaseRewardOnce so the base totals are added at most once per opening.
        /// </summary>
        private bool _baseRewardGranted = false;
        #region UI Callbacks
        public void OpenPopup()
        {
             MainMenuManager.Instance.LoadSprite(MedalImage, "LevelMedals/" + PlayerPrefs.GetInt("NewLevel"));

            newLevelText.text = " " + PlayerPrefs.GetInt("NewLevel");
            CaseValueText.text = "<size=12>x</size> " + totalCash;
            GoldValueText.text = "<size=12>x</size> " + totalGold;
            twoXBonusBtn.gameObject.SetActive(true);
            CalimBG.gameObject.SetActive(true);
            DoubleClaimBG.gameObject.SetActive(false);
        }

        private void After2xClaim()
        {
            is2XClaim = true;
            // Shows doubled totals; the base grant has already added one share, and
            // OnClickClaimButton adds the second, so 100 cash yields 200 in all.
            CaseValueText.text = "<size=12>x</size> " + totalCash * 2;
            GoldValueText.text = "<size=12>x</size> " + totalGold * 2;
            twoXBonusBtn.gameObject.SetActive(false);
            DoubleClaimBG.gameObject.SetActive(true);
            CalimBG.gameObject.SetActive(false);
        }

        private void FirstTimeLevelUpgraded()
        {
            closeButton.gameObject.SetActive(false);
            _firstTimeUpgrade = true;
        }

        private void OnEnable()
        {
            if (PlayerPrefs.GetInt("Tutorial") == 0)
            {
                FirstTimeLevelUpgraded();
            }
            // The panel scales to one over 0.2 seconds, and its contents are filled when the tween
            // starts; OnDisable sets it back to half scale for the next opening.
            LeanTween.scale(this.transform.GetChild(0).gameObject, Constants.vector3One, .2f).setEase(LeanTweenType.easeInOutCubic).setOnStart(() =>
            {
                OpenPopup();
            });
            AudioManager.Instance.PlaySFX("Level Up");
            // Copying NewLevel into OldLevel stops CheckLevelUpgrader from counting the same
            // levels again.
            PlayerPrefs.SetInt("OldLevel", PlayerPrefs.GetInt("NewLevel"));
            // The base reward is granted when the gun animation starts, after startGunAnimation
            // seconds, or on close if that comes first.
            _baseRewardGranted = false;
            this.InvokeAction(GunAnimationStart, startGunAnimation);
        }

        private void OnDisable()
        {
            if (!is2XClaim)
            {
                TwoXClaim data = new TwoXClaim();
                // The pending claim is tagged with the level just below the current one.
                data.completedClaimNumber = DataManager.Instance.Gamedata.Level - 1;
                data.cash = totalCash;
                data.gold = totalGold;
                data.claimType = TwoXClaimType.levelUpgrade;
                DataManager.Instance.Gamedata.Pending2XClaimData.pending2XClaims.Add(data);
                DataManager.Instance.Gamedata.Save2XClaimDataToLocal();
            }
            MainMenuManager.Instance.UnloadResourceImage(MedalImage);

            MedalFadeOut();
            // Grants the base reward here if the popup closes before the gun animation timer
            // fires.
            GrantBaseRewardOnce();
            // Totals are cleared after the grant, because CheckLevelUpgrader adds onto them for
            // the next popup.
            totalCash = 0;
            totalGold = 0;
            gunAnimation.SetActive(false);
            // Opens the next popup waiting in the sequencer queue.
            MainMenuManager.Instance.popupSequencers.OpenPopupInSequence();
            closeButton.gameObject.SetActive(true);
            // Restores the half scale that the scale-in tween starts from.
            this.transform.GetChild(0).gameObject.transform.localScale = Constants.vector3One * 0.5f;
            is2XClaim = false;
        }
        #endregion

        private void MedalFadeOut()
        {
            Color tempColor = MedalImage.color;
            tempColor.a = 0.5f;
            MedalImage.color = tempColor;
        }
        private void OnClickClaimButton()
        {
            // Adds the totals once, saves locally and syncs with the cloud; it runs once for the
            // base reward and once more for the double.
            DataManager.Instance.Gamedata.Cash += totalCash;
            DataManager.Instance.Gamedata.Gold += totalGold;
            DataManager.Instance.SaveGameData(false);
            AWSManager.Instance.SynchronizeCognitoData(null, true);
        }

        public void OnX2BonusButtonClicked()
        {

            // On the first upgrade the double is granted without a video, and the tutorial
            // follow-up runs one second later.
            if (_firstTimeUpgrade)
            {
                After2xClaim();
                OnClickClaimButton();
                this.InvokeAction(TutorialAfterClaimButtonClicked, 1);
            }
            else
            {
                // The success callback grants the double; if no video is available, a fallback
                // popup offers the same grant through its own callback.
                HeyzapAdManager.Instance.ViewRewardBasedVideo(() =>
                {
                    After2xClaim();
                    OnClickClaimButton();
                    Analytics.LogEvent("Dbonus_LU");
                }, () =>
                {
                    MainMenuManager.Instance.videoNotAvailablePopup.OpenVideoNotAvailablePopup(() =>
                    {
                        After2xClaim();
                        OnClickClaimButton();
                        Analytics.LogEvent("Dbonus_LU");
                        MainMenuManager.Instance.videoNotAvailablePopup.OnLeaveButtonClicked();
                    });
                }, false, "2xBonus_LU");
            }
        }

        private void TutorialAfterClaimButtonClicked()
        {
            // The ad-free popup opens and this popup closes only while the tutorial flag is still
            // 0.
            if (PlayerPrefs.GetInt("Tutorial") == 0)
            {
                MainMenuManager.Instance.adfreePopup.SetActive(true);
                OnCloseButtonClick();
            }
            _firstTimeUpgrade = false;
        }
        public void OnCloseButtonClick()
        {
            gameObject.SetActive(false);
        }
        private void GunAnimationStart()
        {
            gunAnimation.SetActive(true);
            GrantBaseRewardOnce();
        }

        private void GrantBaseRewardOnce()
        {
            if (!_baseRewardGranted)
            {
                _baseRewardGranted = true;
                OnClickClaimButton();
            }
        }
    }
}
