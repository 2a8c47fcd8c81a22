/*
 * Runs a main-menu news feed made of slide panels and a list of notification cards built from the
 * player's saved state. The slides are browsed with wrap-around next and previous buttons.
 * OnEnable loads the feed atlas, shows the first slide and calls onRefreshConditions. That method
 * clears the list and walks the ten cases of CheckAllConditions in order, each adding zero or more
 * cards through NotificationInstantiat. Card listeners spend cash, activate boosters, claim crates
 * or open a gun in the menu, and most of them rebuild the list afterwards. The Find helpers fill
 * the unlockGun, rentGun and upgradeGun fields that the gun cases then read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Facebook.Unity;
using I2.Loc;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace torrelio.ui.mazemilitia
{
    public class NewsFeedPanel : MonoBehaviour
    {
        public GameObject[]  slidePanel;
        public Transform content;
        public NotificationPrefab notificationPrefab;
        public Image[] panelSlider;
        public Image selecterSliderImage;
        /// <summary>
        /// Index of the visible slide panel; NextSlide and PreviousSlide keep it within 0 to
        /// slidePanel.Length - 1.
        /// </summary>
        int _sliderNo;
        /// <summary>
        /// Case number that onRefreshConditions hands to CheckAllConditions.
        /// </summary>
        private int _notification;

        //stores the guns weaponCategory for comparison
        WeaponCategory weaponCategory;
        GunWeaponUpgrader weaponUpgrader;
        /// <summary>
        /// Only FindUpgradeItem sets this and only OnDisable empties it, so a value found earlier
        /// survives later refreshes.
        /// </summary>
        string upgradeGun;

        List<string> unlockGun = new List<string> ();
        /// <summary>
        /// Cap on unlock cards; OnEnable resets it to 2, case 3 lowers it when fewer guns qualify,
        /// and refreshes never raise it again.
        /// </summary>
        public int unlockGuns = 2;
        List<string> rentGun = new List<string> ();
        /// <summary>
        /// Same kind of cap for the rent cards of case 8.
        /// </summary>
        public int rentGuns = 2;

        Atlas newsFeedAtlas;

        void OnEnable ()
        {
            Analytics.LogScreenView ("NewsFeed");
            newsFeedAtlas = AtlasManager.Instance.LoadAtlasAtPath ("GUI/NewsFeed");
            _sliderNo = 0;
            rentGuns = 2;
            unlockGuns = 2;
            SlideMovement (_sliderNo);
            onRefreshConditions ();
        }

        void OnDisable ()
        {
            AtlasManager.Instance.RemoveAtlas ("GUI/NewsFeed");
            unlockGun.Clear ();
            rentGun.Clear ();
            upgradeGun = string.Empty;
        }


        void onRefreshConditions ()
        {
            // Destroy is deferred to the end of the frame, so childCount stays fixed during this
            // loop and the old cards linger until then, ahead of the new ones.
            for (int i = 0; i < content.childCount; i++) {
                Destroy (content.GetChild (i).gameObject);
            }
            // Cards appear in the order of the case numbers, 0 to 9.
            for (int i = 0; i < 10; i++) {
                _notification = i;
                CheckAllConditions ();
            }
        }

        #region SliderMovement

        void SlideMovement (int _number)
        {
            for (int i = 0; i < slidePanel.Length; i++) {
                if (_number == i) {
                    slidePanel [i].SetActive (true);
                    selecterSliderImage.transform.parent = panelSlider [i].transform;
                } else {
                    slidePanel [i].SetActive (false);
                }
            }
            // Setting parent kept the selector's world position, so scale and local position are
            // reset to sit it on the new slider marker.
            selecterSliderImage.transform.localScale = Vector3.one;
            selecterSliderImage.transform.localPosition = Vector3.zero;
        }

        #endregion
        void NotificationInstantiat (string _heading, string _description, UnityAction method, string spriteName, bool watchIcon = false, bool goIcon = false, bool loginIcon = false)
        {
            // Passing false lays the card out relative to content instead of keeping the prefab's
            // world position; SetAsLastSibling then puts it after all existing cards.
            NotificationPrefab prefab = Instantiate (notificationPrefab, content, false);
            prefab.transform.SetAsLastSibling ();
            prefab.headingText.text = _heading;
            prefab.descriptionText.text = _description;
            prefab.clickBtn.onClick.AddListener (method);
            prefab.watchIcon.gameObject.SetActive (watchIcon);
            prefab.goIcon.gameObject.SetActive (goIcon);
            prefab.loginIcon.gameObject.SetActive (loginIcon);
            // Relies on newsFeedAtlas loaded in OnEnable, so cards can be built only while the
            // panel is enabled.
            newsFeedAtlas.AssignSprite (prefab.notificationIcon, spriteName);
        }
        #region SocialMediaButtons

        public void FacebookButtonClicked ()
        {
            Application.OpenURL ("https://www.facebook.com/examplegame/");
            Analytics.LogFeedItemClick ("FacebookPage");
        }

        public void InstagramButtonCalled ()
        {
            Application.OpenURL ("https://www.instagram.com/examplegame/");
            Analytics.LogFeedItemClick ("InstagramPage");
        }

        public void ForumButtonClicked ()
        {
            Application.OpenURL ("https://www.game.example/community/");
            Analytics.LogFeedItemClick ("ForumPage");
        }


        public void GameWebsiteButtonClicked ()
        {
            Application.OpenURL ("https://www.game.example");
            Analytics.LogFeedItemClick ("GameWebsite");
        }

        public void YoutubeChannelButtonClicked ()
        {
            Application.OpenURL ("https://www.youtube.com/channel/example-channel");
            Analytics.LogFeedItemClick ("YoutubeChannel");
        }

        public void SupportButtonClicked ()
        {
            Application.OpenURL ("https://www.game.example/support/");
            Analytics.LogFeedItemClick ("SupportPage");
        }
        #endregion
        #region PanelToogleButtons

        public void OnEnableUI ()
        {
            gameObject.SetActive (true);
        }

        public void OnDisableUI ()
        {
            // Deactivating first runs OnDisable, which releases the atlas and empties the gun
            // lists, and only then are the cards destroyed.
            gameObject.SetActive (false);
            for (int i = 0; i < content.childCount; i++) {
                Destroy (content.GetChild (i).gameObject);
            }
        }

        public void NextSlide ()
        {
            // Wraps around: with three panels, Next from 2 goes to 0, and Previous from 0 goes to
            // 2.
            if (_sliderNo < slidePanel.Length - 1) {
                _sliderNo++;
                SlideMovement (_sliderNo);
            } else {
                _sliderNo = 0;
                SlideMovement (_sliderNo);
            }

        }

        public void PreviousSlide ()
        {
            if (_sliderNo > 0) {
                _sliderNo--;
                SlideMovement (_sliderNo);
            } else {
                _sliderNo = slidePanel.Length - 1;
                SlideMovement (_sliderNo);
            }
        }

        public void BackButton ()
        {
            // Hiding the feed and restoring the main menu happen in the callback given to the
            // fader, not at once.
            ScreenFader.Instance.StartFadeInOut (0.1f, 0.5f, null, () => {
                OnDisableUI ();
                MainMenuManager.Instance.EnableInUi ();
                MainMenuManager.Instance.mainMenuHeading.gameObject.SetActive (true);
            });
        }

        #endregion

        #region Conditions for notification

        void CheckAllConditions ()
        {
            switch (_notification) {
            case 0:
                // Shown only while not logged in to Facebook; the card opens multiplayer and
                // closes the feed instead of rebuilding it.
                if (!FB.IsLoggedIn) {
                    NotificationInstantiat (LocalizationManager.GetTranslation ("Not1"), LocalizationManager.GetTranslation ("Not2"), (() => {
                        Analytics.LogFeedItemClick ("FBConnect");
                        MainMenuManager.Instance.OnMultiplayerButtonPressed ();
                        OnDisableUI ();
                        MainMenuManager.Instance.EnableInUi ();
                        MainMenuManager.Instance.mainMenuHeading.gameObject.SetActive (true);
                    }), "Facebook", false, false, true);
                }
                break;
            case 1:
                // Offered only when the pro pack is neither active nor bought; clicking activates
                // it and rebuilds the list, so the card goes away.
                if (DataManager.Instance.Gamedata.playerProfile.hasProPackActivated == false && DataManager.Instance.Gamedata.playerProfile.hasPropackPurchased == false) {
                    NotificationInstantiat (LocalizationManager.GetTranslation ("Not3"), LocalizationManager.GetTranslation ("Not4"), (() => {
                        Analytics.LogFeedItemClick ("ActivatePropack");
                        MainMenuManager.Instance.propackTimer.OnProPackActivated ();
                        onRefreshConditions ();
                    }), "ProPack", true, false, false);
                }
                break;
            case 2:
                if (DataManager.Instance.Gamedata.playerProfile.hasXp150BoostActivated == false && DataManager.Instance.Gamedata.XpBoosterPurchased == false) {
                    NotificationInstantiat (LocalizationManager.GetTranslation ("Not5"), LocalizationManager.GetTranslation ("Not6"), (() => {
                        Analytics.LogFeedItemClick ("ActivateXPBooster");
                        MainMenuManager.Instance.xpandBonusTimer.onActivatedButtonClicked ();
                        onRefreshConditions ();
                        // Requests a second rebuild with a 0.75 delay, on top of the immediate
                        // one.
                        this.InvokeAction (onRefreshConditions, 0.75f);
                    }), "XP", true, false, false);
                }
                break;
            case 3:
                FindUnlockableItem ();
                if (unlockGun.Count > 0) {
                    // With three qualifying guns and a cap of 2, the cap stays 2 and cards go to
                    // the last two entries, indices 2 and 1; with one gun the cap drops to 1.
                    if (unlockGun.Count < unlockGuns) {
                        unlockGuns = unlockGun.Count;
                    }
                    for (int i = 0; i < unlockGuns; i++) {
                        // Copies i so each listener keeps its own index; the listener still reads
                        // unlockGun as it is at click time.
                        var temp = i;
                        NotificationInstantiat (LocalizationManager.GetTranslation ("Unlock") + " " + unlockGun [unlockGun.Count - (i + 1)], LocalizationManager.GetTranslation ("Not7"), (() => {
                            Analytics.LogFeedItemClick ("UnlockGun");
                            goToDirectGunSelect (unlockGun [unlockGun.Count - (temp + 1)]);
                        }), "GunUnlock", false, true, false);
                    }
                }
                break;
            case 4:
                // Makes at most one upgrade card. It tries the equipped primary first, then the
                // secondary, then unlocked guns from the end of the list backwards, stopping at
                // the first gun with an affordable next upgrade.
                FindUpgradeItem (DataManager.Instance.Gamedata.equipedPrimaryGunName);
                if (!string.IsNullOrEmpty (upgradeGun)) {
                    NotificationInstantiat (LocalizationManager.GetTranslation ("Upgrade") + " " + upgradeGun, LocalizationManager.GetTranslation ("Not8"), (() => {
                        Analytics.LogFeedItemClick ("UpgradeGun");
                        // The listener reads the upgradeGun field when clicked, not the value it
                        // had when the card was made.
                        goToDirectGunSelect (upgradeGun);
                    }), "GunUpgrade", false, true, false);
                } else if (string.IsNullOrEmpty (upgradeGun)) {
                    FindUpgradeItem (DataManager.Instance.Gamedata.equipedSecondaryGunName);
                    if (!string.IsNullOrEmpty (upgradeGun)) {
                        NotificationInstantiat (LocalizationManager.GetTranslation ("Upgrade") + " " + upgradeGun, LocalizationManager.GetTranslation ("Not8"), (() => {
                            Analytics.LogFeedItemClick ("UpgradeGun");
                            goToDirectGunSelect (upgradeGun);
                        }), "GunUpgrade", false, true, false);
                    }
                }
                if (string.IsNullOrEmpty (upgradeGun)) {
                    for (int i = 0; i < DataManager.Instance.Gamedata.Unlockgun.Count; i++) {
                        FindUpgradeItem (DataManager.Instance.Gamedata.Unlockgun [DataManager.Instance.Gamedata.Unlockgun.Count - (i + 1)]);
                        if (!string.IsNullOrEmpty (upgradeGun)) {
                            NotificationInstantiat (LocalizationManager.GetTranslation ("Upgrade") + " " + upgradeGun, LocalizationManager.GetTranslation ("Not8"), (() => {
                                Analytics.LogFeedItemClick ("UpgradeGun");
                                goToDirectGunSelect (upgradeGun);
                            }), "GunUpgrade", false, true, false);
                            break;
                        }
                    }
                }
                break;
            case 5:
                if (DataManager.Instance.Gamedata.playerProfile.haveFreeCrate) {
                    NotificationInstantiat (LocalizationManager.GetTranslation ("Not9"), LocalizationManager.GetTranslation ("Not10"), (() => {
                        Analytics.LogFeedItemClick ("FreeCrateClaim");
                        // Claims crate slot 1 through the crate panel and then through that
                        // button's CrateTimer before rebuilding.
                        MainMenuManager.Instance.cratePanelScript.OnPressedClaimButton (1);
                        MainMenuManager.Instance.cratePanelScript.CrateButtons [1].GetComponent<CrateTimer> ().ClaimCreate ();
                        onRefreshConditions ();
                    }), "FreeCrate", false, true, false);
                }
                break;
            case 6:
                // Needs fewer than 5 grenades and at least 50 cash. The click charges 10 cash five
                // times, saving and calling OnWeaponAmmoPurchased with 1 each time, so 50 cash
                // buys the batch.
                if (MainMenuManager.Instance.weaponUpgraderDictionary ["FragGrenade"].ammo < 5 && DataManager.Instance.Gamedata.Cash >= 50) {
                    NotificationInstantiat (LocalizationManager.GetTranslation ("Not11"), LocalizationManager.GetTranslation ("Not12"), (() => {
                        Analytics.LogFeedItemClick ("GrenadeBuy");
                        for (int i = 0; i < 5; i++) {
                            DataManager.Instance.Gamedata.Cash -= 10;
                            DataManager.Instance.SaveGameData ();
                            MainMenuManager.Instance.OnWeaponAmmoPurchased ("FragGrenade", 1);
                        }
                        onRefreshConditions ();
                    }), "Granade", false, true, false);
                }
                break;
            case 7:
                // Requires 50 cash, which matches the amount charged for 5 medkits below.
                if (DataManager.Instance.Gamedata.MedKit < 5 && DataManager.Instance.Gamedata.Cash >= 50) {
                    NotificationInstantiat (LocalizationManager.GetTranslation ("Not13"), LocalizationManager.GetTranslation ("Not14"), (() => {
                        Analytics.LogFeedItemClick ("MedkitBuy");
                        DataManager.Instance.Gamedata.Cash -= 50;
                        DataManager.Instance.Gamedata.MedKit += 5;
                        DataManager.Instance.SaveGameData ();
                        onRefreshConditions ();
                    }), "Medkit", false, true, false);
                }
                break;
            case 8:
                FindRentItem ();
                // Unlike case 3, rent cards take entries from the start of rentGun, so with the
                // cap at 2 they use indices 0 and 1.
                if (rentGun.Count > 0) {
                    if (rentGun.Count < rentGuns) {
                        rentGuns = rentGun.Count;
                    }
                    for (int i = 0; i < rentGuns; i++) {
                        var temp = i;
                        NotificationInstantiat (LocalizationManager.GetTranslation ("Rent") + " " + rentGun [i], LocalizationManager.GetTranslation ("Not15"), (() => {
                            Analytics.LogFeedItemClick ("RentGun");
                            goToDirectGunSelect (rentGun [temp]);
                        }), "GunRent", false, true, false);
                    }
                }
                break;
            case 9:
                // Has no condition, so the ad-crate card appears on every refresh.
                NotificationInstantiat (LocalizationManager.GetTranslation ("Not16"), LocalizationManager.GetTranslation ("Not17"), (() => {
                    Analytics.LogFeedItemClick ("AdCrateClaim");
                    MainMenuManager.Instance.cratePanelScript.OnPressedClaimButton (2);
                    onRefreshConditions ();
                }),
                                    "AdsCrate", true, false, false);
                break;
            }
        }

        void goToDirectGunSelect (string gunName)
        {
            // Shows the loading screen and, in its callback, passes the gun name to
            // MainMenuRecommendItem.
            StartScreenUIManager.Instance.EnableLoadingScreen (true, null, 0.5f, 0.5f, (() => {
                MainMenuRecommendItem.Instance.onNewsFeedItemClicked (gunName);
            }));
        }

        void FindUnlockableItem ()
        {
            var _tankLevel = DataManager.Instance.Gamedata.Level;
            // Candidates come from the data holder for the player's Level; guns already unlocked,
            // rented or listed as special are then removed.
            unlockGun = WeaponUpgradeDataHolder.Instance.GetWeaponsDownAtLevel (_tankLevel);
            if (unlockGun.Count > 0) {
                unlockGun = unlockGun.Except (DataManager.Instance.Gamedata.Unlockgun.customList).ToList ();
                unlockGun = unlockGun.Except (DataManager.Instance.Gamedata.RentgunsList.customList).ToList ();
                unlockGun = unlockGun.Except (DataManager.Instance.specialGunName).ToList ();
            }
            if (unlockGun.Count > 0) {

                // Iterates a copy because entries are removed from unlockGun inside the loop. A
                // gun with a price of 500 is dropped while the player holds 300 cash.
                var tempUnlockGun = unlockGun.ToList ();
                for (int i = 0; i < tempUnlockGun.Count; i++) {
                    WeaponUpgradeData weaponUpgradeData = WeaponUpgradeDataHolder.Instance.GetWeaponUpgradeDataOf (tempUnlockGun [i]);
                    weaponCategory = weaponUpgradeData.weaponCategory;
                    //removes melee and grenad category weapons from unlock list
                    if (weaponCategory == WeaponCategory.Melee || weaponCategory == WeaponCategory.Explosive || DataManager.Instance.Gamedata.Cash < weaponUpgradeData.weaponUnlockParameters.price) {
                        unlockGun.Remove (tempUnlockGun [i]);
                    }
                }
            }
        }

        void FindUpgradeItem (string gunName)
        {
            // Rented guns are never offered for upgrade.
            if (!DataManager.Instance.Gamedata.RentgunsList.Contains (gunName)) {
                weaponUpgrader = MainMenuManager.Instance.weaponUpgraderDictionary [gunName];
                weaponUpgrader.LoadData ();
                // A next upgrade exists only while upgradeLevel + 1 is below the upgrade count:
                // with 5 upgrades, level 3 passes (4 < 5) and level 4 is the last. The price is
                // checked against Gold, not Cash.
                if (weaponUpgrader.upgradeLevel + 1 < weaponUpgrader.weaponUpgardes.Count && DataManager.Instance.Gamedata.Gold >= weaponUpgrader.GetNextUpgradeParameters ().price) {
                    upgradeGun = gunName;
                }
            }
        }

        void FindRentItem ()
        {
            // Gathers guns for levels 0 through Level + 2; at Level 5 the loop asks for levels 0
            // to 7.
            for (int j = DataManager.Instance.Gamedata.Level, i = 0; i < j + 3; i++) {
                rentGun.AddRange (WeaponUpgradeDataHolder.Instance.GetWeaponsAtLevel (i));
            }

            // Except also removes duplicates, so guns added again by a later refresh (the list is
            // cleared only in OnDisable) appear once.
            if (rentGun.Count > 0) {
                rentGun = rentGun.Except (DataManager.Instance.Gamedata.Unlockgun.customList).ToList ();
                rentGun = rentGun.Except (DataManager.Instance.specialGunName).ToList ();
                rentGun = rentGun.Except (DataManager.Instance.Gamedata.RentgunsList.customList).ToList ();
            }


            if (rentGun.Count > 0) {
                // Filters by rentPrice rather than the unlock price, iterating a copy so entries
                // can be removed from rentGun.
                var tempUnlockGun = rentGun.ToList ();
                for (int i = 0; i < tempUnlockGun.Count; i++) {
                    WeaponUpgradeData weaponUpgradeData = WeaponUpgradeDataHolder.Instance.GetWeaponUpgradeDataOf (tempUnlockGun [i]);
                    weaponCategory = weaponUpgradeData.weaponCategory;
                    //removes melee and grenad category weapons from rent list
                    if (weaponCategory == WeaponCategory.Melee || weaponCategory == WeaponCategory.Explosive || DataManager.Instance.Gamedata.Cash < weaponUpgradeData.weaponUnlockParameters.rentPrice) {
                        rentGun.Remove (tempUnlockGun [i]);
                    }
                }
            }
        }

        #endregion
    }
}
