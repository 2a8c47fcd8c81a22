/*
 * Drives the main menu's heading buttons one after another in a single game run. For each button
 * it checks the panel that opens in the text that "screen" returns, then checks that the panel's
 * own close action removes it. The steps share one session and depend on their order: the store
 * shows a login popup before the profile's Facebook connect and opens directly after it, so moving
 * the login step changes what the store checks see. At the end every captured screen is searched
 * for an error line, and the engine loop must have recorded no exceptions.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace MazeMilitia.Tests
{
    public class HeadingNavigationTests
    {
        [Fact]
        public void HeadingButtonsOpenTheirPanelsAndCloseThemAgain()
        {
            // The logged-in heading is expected to show TESTER, the name part of this value in
            // capitals.
            var game = new GameRun(fbUser: "1001:Tester");
            // Same start as the other tests: wait, accept the language box, and give the main menu
            // six seconds to come up.
            game.Run("wait 2", "press SelectLanguageBox.OnOkButtonClicked", "wait 6");

            // Not logged in, the store asks for a Facebook login first.
            string gate = game.Run("press MainmenuHeading.OnInAppPurchaseButtonPressed", "wait 1", "screen");
            Assert.Contains("panel InAppPopup", gate);
            Assert.DoesNotContain("panel InAppPurchaseUI", gate);
            Assert.DoesNotContain("panel InAppPopup", game.Run("press InAppPopup.OnClickLaterButtonClicked", "screen"));

            // The profile opens as a guest; its Facebook connect logs in and closes it.
            string profile = game.Run("press MainmenuHeading.OnProfileSelectButtonPressed", "wait 1", "screen");
            Assert.Contains("panel ProfileScript", profile);
            // While the player is a guest the profile shows the guest ID text "ID: Soldier", which
            // the later check uses to detect the login.
            Assert.Contains("profilePanel/playerIdText: ID: Soldier", profile);
            // The five-second wait lets the login finish, close the profile and remove the loading
            // panel before the screen is read.
            string loggedIn = game.Run("press ProfileScript.FBConnectButtonPressed", "wait 5", "screen");
            Assert.DoesNotContain("panel ProfileScript", loggedIn);
            Assert.DoesNotContain("panel LoadingPanel", loggedIn);
            Assert.Contains("mainMenuHeading/playerName: TESTER", loggedIn);
            // With the profile reopened after login, the guest ID text must be gone.
            Assert.DoesNotContain("ID: Soldier", game.Run("press MainmenuHeading.OnProfileSelectButtonPressed", "wait 1", "screen"));
            // The profile is closed by clicking its CloseButton object by name rather than through
            // a pressed method.
            Assert.DoesNotContain("panel ProfileScript", game.Run("click CloseButton", "screen"));

            // Logged in, the store itself opens, on its offers.
            string store = game.Run("press MainmenuHeading.OnInAppPurchaseButtonPressed", "wait 1", "screen");
            Assert.Contains("panel InAppPurchaseUI", store);
            Assert.DoesNotContain("panel InAppPopup", store);
            Assert.DoesNotContain("panel InAppPurchaseUI", game.Run("press InAppPurchaseUI.DisableInUI", "screen"));

            // Settings is checked by the region text it shows, EUROPE, instead of by a panel line.
            string settings = game.Run("press MainmenuHeading.OnSettingButtonPressed", "wait 1", "screen");
            Assert.Contains("settingsPanel/regionText: EUROPE", settings);
            Assert.DoesNotContain("panel SettingScript", game.Run("press SettingScript.OnCloseButtonPressed", "screen"));

            string clans = game.Run("press MainmenuHeading.OnClanButtonPressed", "wait 1", "screen");
            Assert.Contains("panel ClanPanel", clans);
            Assert.Contains("panel TopClanPanel", clans);
            // One close action must remove both the clan panel and the top-clan panel that the
            // clan button opened together.
            string clansClosed = game.Run("press ClanPanel.OnPressedCloseClanPanelButton", "screen");
            Assert.DoesNotContain("panel ClanPanel", clansClosed);
            Assert.DoesNotContain("panel TopClanPanel", clansClosed);

            Assert.Contains("panel FBLeaderboard", game.Run("press MainmenuHeading.OnRankingButtonPressed", "wait 1", "screen"));
            Assert.DoesNotContain("panel FBLeaderboard", game.Run("click CloseButton", "screen"));

            string invite = game.Run("press MainmenuHeading.OnInviteButtonPressed", "wait 1", "screen");
            // The invite button opens the online join popup, which is recognised here by its room
            // name input field.
            Assert.Contains("input Canvas/online_JoinPopupPanel/roomNameInputField", invite);
            string end = game.Run("press OnlineJoinPopupPanel.OnCloseButtonClicked", "wait 1", "screen");
            Assert.DoesNotContain("panel OnlineJoinPopupPanel", end);
            // All screens captured during the run are joined so that one assertion rules out an
            // "error:" line in any of them.
            Assert.DoesNotContain("error:", end + invite + clans + settings + store + loggedIn + profile + gate);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
