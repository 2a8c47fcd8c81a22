using Ixnenor.MazeMilitia.Gameplaycode;
using UnityEngine.SceneManagement;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using Xunit;

namespace MazeMilitia.Tests
{
    /// Leaving an online room or match, through the Photon stand-in.
    public class OnlineLeaveTests
    {
        /// A new player in a quick match (a public room of its own); returns the match scene's name.
        static GameRun InQuickMatch(out string matchScene)
        {
            var game = new GameRun();
            game.Run("wait 2", "press SelectLanguageBox.OnOkButtonClicked", "wait 6", "press MainMenuManager.OnQuickPlayButtonClicked", "wait 3");
            // The match scene's name is the chosen maze plus "Online". It is read here, while
            // still in the match, so that the later check can find the scene by name after
            // leaving.
            matchScene = GameManager.Instance.Mazename + "Online";
            Assert.Equal(matchScene, SceneManager.GetActiveScene().name);
            return game;
        }

        /// Back from a match: offline, the match scene gone, a fresh main menu with its heading and no HUD.
        static void AssertBackAtTheMainMenu(string screen, string matchScene)
        {
            Assert.False(PhotonNetwork.connected);
            Assert.False(SceneManager.GetSceneByName(matchScene).isLoaded);
            Assert.Equal("Mainmenu", SceneManager.GetActiveScene().name);
            Assert.Contains("panel MainmenuHeading at Canvas/mainMenuHeading", screen);
            Assert.DoesNotContain("panel InGamePlayUi", screen);
        }

        [Fact]
        public void LeavingAnOnlineMatchFromTheHudDisconnectsAndReturnsToTheMainMenu()
        {
            var game = InQuickMatch(out string matchScene);
            // The five-second wait gives the disconnect and the reload of the main menu time to
            // happen before the screen is dumped.
            AssertBackAtTheMainMenu(game.Run("press InGamePlayUi.OnDisconnectButton", "wait 5", "screen"), matchScene);
        }

        [Fact]
        public void JoiningAnotherRoomFromTheWaitingRoomLeavesItForTheLobbysCreateJoinPanel()
        {
            var game = new GameRun(fbUser: "11:Ann");
            game.Run("wait 2", "press SelectLanguageBox.OnOkButtonClicked", "wait 6", "press MainmenuHeading.OnProfileSelectButtonPressed",
                "wait 1", "click FacebookConnectButton", "wait 6", "press MainMenuManager.BackButtonPressed", "wait 1",
                "press MainMenuManager.OnMultiplayerButtonPressed", "wait 4");
            // Unlike the started room in the chat tests, this room has no IGS property, so joining
            // it stops at the waiting room's player list rather than loading a match.
            PhotonNetwork.TestServer.AddRoom("BobsRoomPr_1DeathMatch", new Hashtable { { "gm", "DeathMatch" }, { "maze", "ThreeMaze" } }, 5, 1,
                TypedLobby.Default);
            Assert.Contains("online_playerListPanel/masterClientText: Player1", game.Run("press OnlineCreateJoinPanel.OnJoinButtonClicked",
                "type roomNameInputField BobsRoomPr_1DeathMatch", "press OnlineJoinGamePanel.OnJoinRoomButtonClicked", "wait 2", "screen"));

            // The room is left two seconds after the press.
            string screen = game.Run("press OnlinePlayerListPanel.OnJoinAnotherRoomButtonClicked", "wait 4", "screen");
            // The player ends up out of the room but still in the lobby, so this way of leaving
            // keeps the connection that the HUD's disconnect drops.
            Assert.False(PhotonNetwork.inRoom);
            Assert.True(PhotonNetwork.insideLobby);
            Assert.DoesNotContain("panel OnlinePlayerListPanel", screen);
            Assert.Contains("panel OnlineCreateJoinPanel at Canvas/online_CreateJoinPanel", screen);
        }
    }
}
