/*
 * Tests of the main menu's popups, each started from a GameRun and judged by its screen dump and
 * saved state. ToMenu takes a run past the language prompt into the menu. ReturningPlayer writes
 * PlayerPrefs during a first run, optionally puts a remoteconfig.json in that run's data folder,
 * and restarts, so the second launch starts with both. The tests cover the update popup shown for
 * a newer remote version, the queue in popupSequencers that opens popups one at a time, the
 * rateAfter threshold for the rate-us popup, and the no-internet popup, whose retry only succeeds
 * after "network on".
 */
using System.IO;
using System.Linq;
using torrelio.ui.mazemilitia;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace MazeMilitia.Tests
{
    public class MenuPopupTests
    {
        /// <summary>
        /// Returns the run it was given, so callers can chain further calls on it.
        /// </summary>
        static GameRun ToMenu(GameRun game)
        {
            game.Run("wait 2", "press SelectLanguageBox.OnOkButtonClicked", "wait 6");
            return game;
        }

        /// A player past the tutorial who levelled up in the last match, starting the game again.
        static GameRun ReturningPlayer(string remoteConfig)
        {
            var first = ToMenu(new GameRun());
            // Written before Restart, so these values are in place when the next launch starts.
            PlayerPrefs.SetInt("Tutorial", 1);
            PlayerPrefs.SetInt("NewLevel", 2);
            // With null, the test writes no config file.
            if (remoteConfig != null) File.WriteAllText(Path.Combine(first.DataFolder, "remoteconfig.json"), remoteConfig);
            return first.Restart();
        }

        [Fact]
        public void NewerRemoteVersionShowsTheUpdatePopupAndKeepsOnlineAndLanClosed()
        {
            // A GUID in "N" format gives each run its own folder, so no other test's
            // remoteconfig.json is read.
            string folder = Path.Combine(Path.GetTempPath(), "mm-test-" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "remoteconfig.json"), "{\"version_update\":\"2.0\"}");
            var game = ToMenu(new GameRun(folder));

            string screen = game.Run("screen");
            Assert.Contains("text Canvas/noInternetPopup/popUpUpdateAvailableTitle: UPDATE AVAILABLE", screen);
            Assert.Contains("text Canvas/noInternetPopup/popUptext: EnjoyVersion 2", screen);
            Assert.DoesNotContain("panel MainmenuHeading", screen);

            // Both multiplayer buttons are pressed while the update popup is up; neither may
            // connect to Photon or leave the Mainmenu scene.
            string after = game.Run("press MainMenuManager.OnMultiplayerButtonPressed", "press MainMenuManager.OnLANMultiplayerButtonPressed", "wait 2", "screen");
            Assert.Contains("popUptext: UpdateVersion 2", after);
            Assert.False(PhotonNetwork.connected);
            Assert.Equal("Mainmenu", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void QueuedPopupsOpenOneAfterAnother()
        {
            // rateAfter set to 1 makes this launch queue the rate-us popup.
            var game = ReturningPlayer("{\"rateAfter\":1}");

            // The calendar opens first for this player (day 0 unclaimed); the queue waits for it to close.
            string first = game.Run("wait 3", "press DailyGiftController.OnCloseButtonClicked", "wait 1", "screen");
            Assert.Contains("panel LevelupgradePopup", first);
            Assert.DoesNotContain("panel RateUsPopup", first);
            // While the level-up popup shows, RateUsPopup is still waiting in the queue.
            Assert.Contains("RateUsPopup", MainMenuManager.Instance.popupSequencers.popups);

            // The wait gives the queue time to open the next popup after the close.
            string next = game.Run("press LevelupgradePopup.OnCloseButtonClick", "wait 0.7", "screen");
            Assert.DoesNotContain("panel LevelupgradePopup", next);
            Assert.Contains("panel RateUsPopup", next);
            Assert.Empty(MainMenuManager.Instance.popupSequencers.popups);

            // The level's 2x claim, closed unclaimed, still waits at the next start.
            game.Restart().Run("wait 8");
            // Single requires exactly one pending 2x claim after the restart, and it must be the
            // level one.
            Assert.Equal(TwoXClaimType.levelUpgrade, DataManager.Instance.Gamedata.Pending2XClaimData.pending2XClaims.Single().claimType);
        }

        [Fact]
        public void RateUsWaitsForRateAfterLaunches()
        {
            // With no remote config, this launch does not queue the rate-us popup, and the RateUs
            // preference reads 1.
            ReturningPlayer(null).Run("wait 3");
            Assert.DoesNotContain("RateUsPopup", MainMenuManager.Instance.popupSequencers.popups);
            Assert.Equal(1, PlayerPrefs.GetInt("RateUs"));
        }

        [Fact]
        public void NoNetworkShowsTheNoInternetPopupAndRetryWorksOnceBack()
        {
            var game = ToMenu(new GameRun(network: false));

            string store = game.Run("press MainmenuHeading.OnInAppPurchaseButtonPressed", "wait 1", "screen");
            Assert.Contains("text Canvas/noInternetPopup/popUpNoInternetTitle: NO INTERNET", store);
            Assert.DoesNotContain("panel InAppPopup", store);

            // A retry while the network is still off leaves the popup open.
            Assert.Contains("panel NoInternetPopup", game.Run("press NoInternetPopup.OnRetryButtonClick", "wait 1", "screen"));

            // Once the network is back, the retry plus a 2.5 second wait lets the store button
            // open the purchase popup.
            string back = game.Run("network on", "press NoInternetPopup.OnRetryButtonClick", "wait 2.5",
                "press MainmenuHeading.OnInAppPurchaseButtonPressed", "wait 1", "screen");
            Assert.DoesNotContain("panel NoInternetPopup", back);
            Assert.Contains("panel InAppPopup", back);
        }
    }
}
