/*
 * These tests cover the in-app store, ad rewards, the diamond offer, pending 2X claims, the pro
 * pack and XP booster timers and the news feed, each through a GameRun script whose "screen"
 * output and GameData are checked. PastTutorial sets the start-up PlayerPrefs before the first
 * frame and confirms the language box, as the crate tests do. Ads stay off unless a test turns on
 * HeyzapAds.AdsAvailable or creates GameRun with ads: true. Timers are moved with
 * NetworkTime.TimeServer.Offset, which is reset in a finally. Card finds a news card by its
 * heading and clicks it by its place in the list.
 */
using System;
using System.IO;
using System.Linq;
using torrelio.ui.mazemilitia;
using UnityEngine;
using Xunit;

namespace MazeMilitia.Tests
{
    public class StoreAndAdsTests
    {
        /// A player past the tutorial, in the main menu.
        static GameRun PastTutorial(GameRun game)
        {
            // Set before the game's first frame so it starts already past the tutorial.
            PlayerPrefs.SetInt("Tutorial", 1);
            PlayerPrefs.SetInt("NewTutorial", 2);
            game.Run("wait 2", "press SelectLanguageBox.OnOkButtonClicked", "wait 6");
            return game;
        }

        static GameData Data { get { return DataManager.Instance.Gamedata; } }

        [Fact]
        public void StoreSendsMoneyPacksToBillingUnpaidAndSellsDiamondsForCash()
        {
            // Started with a Facebook user; before the login button is pressed, the store button
            // opens only InAppPopup.
            var game = PastTutorial(new GameRun(fbUser: "1001:Tester"));
            Assert.Contains("panel InAppPopup", game.Run("press MainmenuHeading.OnInAppPurchaseButtonPressed", "wait 1", "screen"));
            // After the login the same button opens the full store below.
            game.Run("press InAppPopup.OnLoginFbToBuyButtonClick", "wait 5");

            string offers = game.Run("press MainmenuHeading.OnInAppPurchaseButtonPressed", "wait 1", "screen");
            Assert.Contains("panel InAppPurchaseUI", offers);
            InAppPurchaseUI store = MainMenuManager.Instance.inAppPurchaseUiPanel;
            Assert.True(store.offerRect.gameObject.activeSelf);
            // Cash packs, gold packs and the ad-free pack are all clicked, but none is granted:
            // cash, gold and AdFreePurchased stay unchanged.
            string cash = game.Run("click cashButton", "click Cash100000", "click Gold30000", "click offerButton", "click AdFree", "wait 1", "screen");
            Assert.Equal(0, Data.Cash);
            Assert.Equal(0, Data.Gold);
            Assert.False(Data.AdFreePurchased);
            Assert.Contains("panel InAppPurchaseUI", cash);
            Assert.True(store.offerRect.gameObject.activeSelf);
            // The store ends on the offer tab, the last one clicked.
            Assert.False(store.cashRect.gameObject.activeSelf);

            Data.Cash = 5000;
            int before = Data.Diamond;
            string diamonds = game.Run("click diamondButton", "click Diamond2", "wait 1", "screen");
            // 5000 down to 1600: the 2-diamond pack costs 3400 cash.
            Assert.Equal(1600, Data.Cash);
            Assert.Equal(before + 2, Data.Diamond);
            Assert.Contains("watchedReward1Diamond/diamondYouReceived: 2 DIAMONDS", diamonds);
            // 1600 is below that price, so a second buy opens NotEnoughCashPopup and adds no
            // diamonds.
            Assert.Contains("panel NotEnoughCashPopup", game.Run("click Diamond2", "screen"));
            Assert.Equal(before + 2, Data.Diamond);
        }

        [Fact]
        public void FreeRewardsNeedACompletedAdElseTheRetryPopupOpens()
        {
            var game = PastTutorial(new GameRun());
            // With no ad available the free-cash button opens the retry popup and pays nothing.
            string none = game.Run("press MainMenuManager.OnFreeCashButtonClicked", "wait 1", "screen");
            Assert.Contains("videoNotAvailablePopup/retryButtontext: RETRY", none);
            Assert.Equal(0, Data.Cash);

            Heyzap.HeyzapAds.AdsAvailable = true;
            // Offline no ad comes.
            Assert.Contains("panel VideoNotAvailablePopup", game.Run("network off", "press VideoNotAvailablePopup.OnRetryButtonClicked", "wait 1", "screen"));
            // Online with an ad available, the retry plays it and pays 250 cash.
            string retried = game.Run("network on", "press VideoNotAvailablePopup.OnRetryButtonClicked", "wait 1", "screen");
            Assert.DoesNotContain("panel VideoNotAvailablePopup", retried);
            Assert.Contains("watchedRewardCash/YouGot/cashYouGotValue: 250 CASH", retried);
            Assert.Equal(250, Data.Cash);

            // The same path for gold and diamonds pays 50 gold and 1 diamond.
            game.Run("press WatchVideoRewardsPopup.OnCloseButtonClicked", "press MainMenuManager.OnFreeGoldButtonClicked", "wait 1",
                "press WatchVideoRewardsPopup.OnCloseButtonClicked", "press MainMenuManager.OnFreeDiamondButtonClicked", "wait 1");
            Assert.Equal(50, Data.Gold);
            Assert.Equal(1, Data.Diamond);
        }

        [Fact]
        public void TheDiamondOfferOpensAfterTenGamesAndGrantsADiamondForAnAd()
        {
            var game = new GameRun(ads: true);
            // Set before PastTutorial runs the first frames, so the game sees ten games at start
            // and opens the offer, then resets the count to 0.
            PlayerPrefs.SetInt("gamesForBonus", 10);
            string offer = PastTutorial(game).Run("screen");
            Assert.Contains("claimDiamondOfferPopup/claimDiamondPopup/WatchVideoButton/Label: FREE DIAMOND", offer);
            Assert.Equal(0, PlayerPrefs.GetInt("gamesForBonus"));

            string claimed = game.Run("click WatchVideoButton", "wait 1", "screen");
            Assert.Equal(1, Data.Diamond);
            Assert.DoesNotContain("claimDiamondPopup/", claimed);
            Assert.Contains("diamondValue: +1", claimed);
        }

        [Fact]
        public void TwoXClaimsListOneKindAndAClaimPaysAfterTheAd()
        {
            var game = PastTutorial(new GameRun(ads: true));
            // Two claims of different kinds; the list is expected to show only the round-complete
            // one.
            Data.Pending2XClaimData.pending2XClaims.Add(new TwoXClaim { claimType = TwoXClaimType.roundComplete, completedClaimNumber = 3, cash = 100, gold = 20 });
            Data.Pending2XClaimData.pending2XClaims.Add(new TwoXClaim { claimType = TwoXClaimType.missionComplete, completedClaimNumber = 1, cash = 50 });

            string list = game.Run("press MainMenuManager.OnBatteleButtonPressed", "wait 1", "press MissionPanelUI.On2XClaimButtonPressed", "wait 1", "screen");
            Assert.Contains("eventName: 3 Round Complete", list);
            Assert.DoesNotContain("Mission Complete", list);
            Assert.Contains("totelRewardObject/cashText: 100", list);

            // Claiming after the ad pays the claim's cash and gold and removes only that claim,
            // leaving the mission claim.
            string claimed = game.Run("press TwoXPrefab.On2XClaimButtonClicked", "wait 1", "screen");
            Assert.Equal(100, Data.Cash);
            Assert.Equal(20, Data.Gold);
            Assert.Contains("afterClaimPopup/popupCash: 100 CASH", claimed);
            Assert.Equal(TwoXClaimType.missionComplete, Data.Pending2XClaimData.pending2XClaims.Single().claimType);
        }

        [Fact]
        public void ProPackAndXpBoosterStayOffUnpaidAndAGiftsTimersRunOut()
        {
            var game = PastTutorial(new GameRun());
            ProPackTimer propack = MainMenuManager.Instance.propackTimer;
            XpandBonusTimer xp = MainMenuManager.Instance.xpandBonusTimer;
            // Neither purchase is paid for, so both stay unbought and the pro pack's buy button
            // remains.
            game.Run("press MainMenuManager.OnBuyPropackButtonClicked", "press MainMenuManager.OnBuyXpBoosterButtonClicked", "wait 1");
            Assert.False(Data.playerProfile.hasPropackPurchased);
            Assert.False(Data.XpBoosterPurchased);
            Assert.True(propack.buyButton.gameObject.activeSelf);

            // The pro pack gets 60 and the XP booster 120, and a moment later their timers read
            // 59:5x and 119:5x.
            string running = game.Run("press ProPackTimer.DailyBonusPropackTimeAdd 60", "press XpandBonusTimer.ActiveXPBonus 120", "wait 1", "screen");
            Assert.Matches(@"ProPackPanel/timerText: 59:5\d", running);
            Assert.Matches(@"XpBoosterPanel/timerText: 119:5\d", running);
            Assert.False(propack.activateButton.gameObject.activeSelf);
            try
            {
                // 121 minutes is past both timers, so both end and their activate buttons show
                // again.
                NetworkTime.TimeServer.Offset = TimeSpan.FromMinutes(121);
                string ended = game.Run("wait 2", "screen");
                Assert.DoesNotContain("timerText", ended);
                Assert.False(Data.playerProfile.hasProPackActivated);
                Assert.False(Data.playerProfile.hasXp150BoostActivated);
                Assert.True(propack.activateButton.gameObject.activeSelf);
                Assert.True(xp.activateButton.gameObject.activeSelf);
            }
            finally { NetworkTime.TimeServer.Offset = TimeSpan.Zero; }
        }

        [Fact]
        public void NewsFeedShowsRemoteSlidesAndEachCardDoesWhatItSays()
        {
            // A fresh folder for each run; its remoteconfig.json sets the first feed slide's
            // title, text and button label.
            string folder = Path.Combine(Path.GetTempPath(), "mm-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "remoteconfig.json"), "{\"feedPage1Links\":\"Season Two|New mazes are open.|Play|https://game.example/s2|10\"}");
            var game = PastTutorial(new GameRun(folder));
            // A player with cash who has used up grenades and medkits.
            Data.Cash = 1000;
            Data.MedKit = 0;
            // The grenade count is cleared on the menu's upgrader object, not in GameData.
            MainMenuManager.Instance.weaponUpgraderDictionary["FragGrenade"].ammo = 0;

            string feed = game.Run("press MainMenuManager.OnNewsFeedPressed", "wait 1", "screen");
            Assert.Contains("newsFeedUiPanel/Slide1/Title: Season Two", feed);
            Assert.Contains("newsFeedUiPanel/Slide1/WatchButton/IconlessLabel: Play", feed);
            // The pulse pistol is an explosive-menu item, not a gun to unlock or rent.
            Assert.DoesNotContain("PulsePistol", feed);
            // The second slide comes from the game itself, not from the remote config.
            Assert.Contains("newsFeedUiPanel/Slide2/Title: Play With Friends", game.Run("press NewsFeedPanel.NextSlide", "screen"));

            int grenades = MainMenuManager.Instance.weaponUpgraderDictionary["FragGrenade"].ammo;
            // Each card charges or grants at once; Not11 costs 50 cash for 5 grenades and Not13
            // costs 50 for 5 medkits.
            Card(game, "Not11");
            Assert.Equal(950, Data.Cash);
            Assert.Equal(grenades + 5, MainMenuManager.Instance.weaponUpgraderDictionary["FragGrenade"].ammo);
            int medkits = Data.MedKit;
            Card(game, "Not13");
            Assert.Equal(900, Data.Cash);
            Assert.Equal(medkits + 5, Data.MedKit);
            Card(game, "Not3");
            Assert.True(Data.playerProfile.hasProPackActivated);
            Card(game, "Not5");
            Assert.True(Data.playerProfile.hasXp150BoostActivated);
            Card(game, "Not9");
            Assert.False(Data.playerProfile.haveFreeCrate);
            // After the frame, the pro pack, XP and crate cards just used are no longer listed.
            string left = game.Run("wait 1", "screen");
            foreach (string gone in new[] { "Not3", "Not5", "Not9" }) Assert.DoesNotContain("headingText: " + gone, left);

            // The rent card closes the feed and opens the gun select panel on the AKM.
            string gun = Card(game, "Rent AKM");
            Assert.Contains("panel GunSelectScripts", gun);
            Assert.Contains("gunSelectScript/gunNameText: AKM", gun);
            Assert.DoesNotContain("panel NewsFeedPanel", gun);
        }

        /// Clicks the news card with this heading by its button's path and its place in the list.
        static string Card(GameRun game, string heading)
        {
            // FindIndex is 0-based and the click takes a 1-based position, so 1 is added; a
            // heading not found gives 0.
            int nth = MainMenuManager.Instance.newsFeedUiPanel.content.GetComponentsInChildren<NotificationPrefab>().ToList()
                .FindIndex(c => c.headingText.text.StartsWith(heading)) + 1;
            return game.Run("click Canvas/newsFeedUiPanel/content/NotificationPrefab(Clone)/clickBtn " + nth, "wait 3", "screen");
        }
    }
}
