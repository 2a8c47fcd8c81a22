/*
 * Hosts a LAN deathmatch on OneMaze, readies up so the maze scene loads, then leaves through the
 * pause menu's exit and leave buttons. After three seconds it checks that the server, the lobby's
 * discovery and the transport's broadcast discovery are all stopped, that OneMaze is unloaded and
 * that the main menu heading is back on screen.
 */
using Prototype.NetworkLobby;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Xunit;

namespace MazeMilitia.Tests
{
    /// Leaving a LAN match: the pause menu's exit stops the lobby's host and discovery and goes back to the menu.
    public class LanLeaveTests
    {
        [Fact]
        public void LeavingTheLanMatchStopsTheHostAndReturnsToTheMenu()
        {
            var game = new GameRun();
            // The fifteen seconds after ready give the match time to load the maze before the
            // leave is tried.
            game.Run("wait 2", "press SelectLanguageBox.OnOkButtonClicked", "wait 6", "press MainMenuManager.OnLANMultiplayerButtonPressed", "wait 4",
                "press LanCreateJoinPanel.OnHostButtonClicked", "press LanModeSelectPanel.OnGameModeButtonClicked DeathMatch",
                "click OneMaze", "press LanGameDataSetPanel.OnHostGameButtonClicked", "wait 3", "click readyButton", "wait 15");
            Assert.True(SceneManager.GetSceneByName("OneMaze").isLoaded);

            string screen = game.Run("click PauseButton", "click ExitButton", "click LeaveButton", "wait 3", "screen");
            Assert.False(NetworkServer.active);
            Assert.False(LobbyManager.s_Singleton.discovery.running);
            // Discovery is checked both on the lobby's component and at the transport, so a
            // broadcast left running underneath is also caught.
            Assert.False(NetworkTransport.IsBroadcastDiscoveryRunning());
            Assert.False(SceneManager.GetSceneByName("OneMaze").isLoaded);
            Assert.Contains("panel MainmenuHeading at Canvas/mainMenuHeading", screen);
        }
    }
}
