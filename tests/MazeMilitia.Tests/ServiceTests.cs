/*
 * Checks each outside service the game uses, by calling the game's own singleton for it after the
 * main menu is reached: store billing, interstitial ads, Facebook login and the cloud save.
 * Fake-service switches are set between script steps: an approved next purchase, ad availability
 * or a local Facebook user. Static switches are restored in finally blocks, so later tests start
 * from the default.
 */
using System.Reflection;
using com.ixnenor.mazemilitia;
using Ixnenor.MazeMilitia.Gameplaycode;
using torrelio.ui.mazemilitia;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace MazeMilitia.Tests
{
    /// The outside services, each reached through the game class that uses it.
    public class ServiceTests
    {
        /// <summary>
        /// Reaches the menu without setting tutorial flags or closing the gift calendar. A given
        /// run is used as it is; otherwise a new one is made.
        /// </summary>
        static GameRun AtMainMenu(GameRun game = null)
        {
            game = game ?? new GameRun();
            game.Run("wait 2", "press SelectLanguageBox.OnOkButtonClicked", "wait 3");
            return game;
        }

        [Fact]
        public void BillingListsThePricesAndGrantsOnlyAPaidPurchase()
        {
            // A new process has no store yet; the game keeps its store controller in statics that outlive a test's world.
            foreach (string name in new[] { "m_StoreController", "m_StoreExtensionProvider" })
                typeof(IAPurchaser).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            var game = AtMainMenu();
            IAPurchaser store = IAPurchaser.Instance;
            // The first consumable product is the cash pack, and its first price text shows the
            // store's price.
            Store cashPack = store.GooglePlayStoreConsumableProductID[0];
            Assert.Equal("$0.99", cashPack.priceTexts[0].text);
            int purchased = 0;
            store.inAppItemPurchased += () => purchased++;
            int cash = DataManager.Instance.Gamedata.Cash;

            // Without approval the purchase does not go through: no event fires and no cash is
            // added.
            store.Get100000Cash();
            game.Run("wait 0.2");
            Assert.Equal((0, cash), (purchased, DataManager.Instance.Gamedata.Cash));

            // Only the next purchase of this product id is approved.
            StandardPurchasingModule.TestApproveNextPurchase(cashPack.StoreSpecificProductID);
            store.Get100000Cash();
            game.Run("wait 0.2");
            // Exactly one event fires and cash rises by 100000.
            Assert.Equal((1, cash + 100000), (purchased, DataManager.Instance.Gamedata.Cash));
        }

        [Fact]
        public void InterstitialAdRunsItsActionOnceClosedAndTheNotAvailableActionWithoutAnAd()
        {
            var game = AtMainMenu();
            int seen = 0, notAvailable = 0;
            HeyzapAdManager.Instance.ViewInterstitialAd(() => seen++, () => notAvailable++);
            game.Run("wait 1");
            // With no ad available, only the not-available action runs, once.
            Assert.Equal((0, 1), (seen, notAvailable));

            // This static flag is reset in finally so later tests see no ads.
            Heyzap.HeyzapAds.AdsAvailable = true;
            try
            {
                HeyzapAdManager.Instance.ViewInterstitialAd(() => seen++, () => notAvailable++);
                // The seen action waits for the ad to close, so it has not run right after the
                // call.
                Assert.Equal(0, seen);
                game.Run("wait 1");
            }
            finally { Heyzap.HeyzapAds.AdsAvailable = false; }
            Assert.Equal((1, 1), (seen, notAvailable));
        }

        [Fact]
        public void FacebookLoginGivesThePlayerTheFacebookNameAndIdAndACancelledOneNothing()
        {
            var game = AtMainMenu();
            string guestName = DataManager.Instance.Gamedata.playerProfile.playerName;
            MyFB.Instance.FbInit(true);
            game.Run("wait 1");
            // With no local user, login changes nothing: the guest name is kept, the uid is empty
            // and no isFBLogin key is written.
            Assert.Equal(guestName, DataManager.Instance.Gamedata.playerProfile.playerName);
            Assert.Equal("", UserProfileInfo.Uid);
            Assert.False(PlayerPrefs.HasKey("isFBLogin"));

            // The local user is given as "id:name".
            Facebook.Unity.FB.LocalUser = "123:Tester";
            try
            {
                MyFB.Instance.FbInit(true);
                game.Run("wait 1");
            }
            finally { Facebook.Unity.FB.LocalUser = null; }
            Assert.Equal("Tester", DataManager.Instance.Gamedata.playerProfile.playerName);
            Assert.Equal("123", UserProfileInfo.Uid);
            Assert.Equal("success", PlayerPrefs.GetString("isFBLogin"));
        }

        [Fact]
        public void AGuestsProgressBecomesTheFacebookPlayersCloudSave()
        {
            // The user is given at construction here rather than through the static.
            var game = AtMainMenu(new GameRun(fbUser: "123:Tester"));
            // Cash set as a guest before login must be carried into the cloud save.
            DataManager.Instance.Gamedata.Cash = 12345;
            MyFB.Instance.FbInit(true);
            game.Run("wait 1");
            Assert.True(AWSManager.Instance.isUserAuthorized);

            // Logging out clears the player's data on this device; logging in again brings it back from the cloud.
            MyFB.Instance.OnFBLogout();
            game.Run("wait 3");
            Assert.False(AWSManager.Instance.isUserAuthorized);
            // Logout moves cash away from 12345, and the next login restores it from the cloud.
            Assert.NotEqual(12345, DataManager.Instance.Gamedata.Cash);
            MyFB.Instance.FbInit(true);
            game.Run("wait 1");
            Assert.Equal(12345, DataManager.Instance.Gamedata.Cash);
        }
    }
}
