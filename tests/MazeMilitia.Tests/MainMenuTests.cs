/*
 * Checks that a fresh player reaches the main menu with a generated PLAYER name, no cash and level
 * 1, and that a name entered in the popup is saved and shown after a restart. ToMainMenu gives
 * both tests the same start through the language box.
 */
using Ixnenor.MazeMilitia.Gameplaycode;
using Xunit;

namespace MazeMilitia.Tests
{
    public class MainMenuTests
    {
        static GameRun ToMainMenu()
        {
            var game = new GameRun();
            game.Run("wait 2", "press SelectLanguageBox.OnOkButtonClicked", "wait 6");
            return game;
        }

        [Fact]
        public void StartReachesTheMainMenuWithANewPlayersHeading()
        {
            string screen = ToMainMenu().Run("screen");
            Assert.True(UpdateChecker.Instance.remoteValueInitiliazed);
            Assert.Contains("panel MainMenuManager", screen);
            Assert.DoesNotContain("panel LoadingPanel", screen);
            Assert.Matches(@"mainMenuHeading/playerName: PLAYER\d+", screen);
            Assert.Contains("mainMenuHeading/Cash: 0", screen);
            Assert.Contains("mainMenuHeading/Level: 1", screen);
        }

        [Fact]
        public void AChangedNameIsSavedAndShownOnTheNextStart()
        {
            var game = ToMainMenu();
            game.Run("press EnterNamePopup.OpenPopup", "wait 1", "type editBox Rambo Junior", "press EnterNamePopup.OnUpdateUserDisaplyName");
            // A second entry with an empty box follows; the later checks expect the first name to
            // survive it.
            game.Run("press EnterNamePopup.OpenPopup", "wait 1", "type editBox", "press EnterNamePopup.OnUpdateUserDisaplyName");

            // Restart keeps the saved data; no language box is pressed this time, and eight
            // seconds cover the start.
            string screen = game.Restart().Run("wait 8", "screen");
            // The heading shows the name's first word.
            Assert.Contains("mainMenuHeading/playerName: RAMBO\n", screen);
            Assert.Equal("Rambo Junior", torrelio.ui.mazemilitia.DataManager.Instance.Gamedata.playerProfile.playerName);
        }
    }
}
