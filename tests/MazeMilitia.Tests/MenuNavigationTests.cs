using torrelio.ui.mazemilitia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace MazeMilitia.Tests
{
    public class MenuNavigationTests
    {
        [Fact]
        public void DashboardButtonsOpenTheirPanelsAndBackClosesThemInOrder()
        {
            var game = new GameRun();
            // A player past the tutorial, whose overlay would otherwise cover the dashboard.
            PlayerPrefs.SetInt("Tutorial", 1);
            PlayerPrefs.SetInt("NewTutorial", 2);
            game.Run("wait 2", "press SelectLanguageBox.OnOkButtonClicked", "wait 6");
            int exceptions = EngineLoop.Exceptions.Count;

            string weapons = game.Run("press MainMenuManager.OnWeaponButtonPressed", "wait 1", "screen");
            Assert.Contains("panel GunSelectScripts", weapons);
            Assert.DoesNotContain("panel MainMenuManager", weapons);
            AssertDashboard(game.Run("press MainMenuManager.BackButtonPressed", "wait 1", "screen"));

            string customization = game.Run("press MainMenuManager.OnPlayerCustomizationButtonPressed", "wait 1", "screen");
            Assert.Contains("panel PlayerCustomization", customization);
            AssertDashboard(game.Run("press MainMenuManager.BackButtonPressed", "wait 1", "screen"));

            // The crate window opens over the dashboard with the free crate ready and selected.
            string crates = game.Run("press MainMenuManager.OnCrateButtonPressed", "wait 1", "screen");
            Assert.Contains("panel CrateScript", crates);
            Assert.Contains("cratePanelScript/Crates/FreeCrate/Timer: Ready!", crates);
            CrateScript crate = MainMenuManager.Instance.cratePanelScript;
            Assert.True(crate.ClaimButtons[1].gameObject.activeSelf);
            Assert.False(crate.ClaimButtons[2].gameObject.activeSelf);
            // Its close button's On Click hides the panel.
            AssertDashboard(game.Run("click CloseButton", "wait 1", "screen"));

            // Missions: the list shows one button a mission; only the first is open to a new player.
            string missions = game.Run("press MainMenuManager.OnBatteleButtonPressed", "wait 1", "screen");
            Assert.Contains("panel MissionPanelUI", missions);
            Assert.Contains("MissionList/horizontalScrollSnap/Viewport/Content/Mission1/Number: 1", missions);
            Assert.Contains("MissionList/horizontalScrollSnap/Viewport/Content/Mission2/Number: 2", missions);
            MissionButtonManager[] list = MainMenuManager.Instance.missionPanelUi.missionScrollView.missionButtons;
            Assert.False(list[0].lockImage.gameObject.activeSelf);
            Assert.True(list[1].lockImage.gameObject.activeSelf);
            // The mission panel's weapon button: back returns to the missions, then to the dashboard.
            Assert.Contains("panel GunSelectScripts", game.Run("press MissionPanelUI.OnWeaponButtonPressed", "wait 1", "screen"));
            string backToMissions = game.Run("press MainMenuManager.BackButtonPressed", "wait 1", "screen");
            Assert.Contains("panel MissionPanelUI", backToMissions);
            Assert.DoesNotContain("panel GunSelectScripts", backToMissions);
            AssertDashboard(game.Run("press MainMenuManager.BackButtonPressed", "wait 1", "screen"));

            // The news feed hides the heading and lists its cards; its own back button returns.
            string feed = game.Run("press MainMenuManager.OnNewsFeedPressed", "wait 1", "screen");
            Assert.Contains("panel NewsFeedPanel", feed);
            Assert.DoesNotContain("panel MainmenuHeading", feed);
            Assert.Contains("newsFeedUiPanel/content/NotificationPrefab(Clone)/headingText: Not16", feed);
            AssertDashboard(game.Run("press NewsFeedPanel.BackButton", "wait 1", "screen"));

            Assert.Equal(exceptions, EngineLoop.Exceptions.Count);
        }

        static void AssertDashboard(string screen)
        {
            Assert.Contains("panel MainMenuManager", screen);
            Assert.Contains("panel MainmenuHeading", screen);
            foreach (string panel in new[] { "GunSelectScripts", "PlayerCustomization", "CrateScript", "MissionPanelUI", "NewsFeedPanel" })
                Assert.DoesNotContain("panel " + panel, screen);
        }
    }
}
