using System.Linq;
using com.ixnenor.mazemilitia;
using Ixnenor.MazeMilitia.Gameplaycode;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace MazeMilitia.Tests
{
    /// Online play through the Photon stand-in, from the main menu as the player reaches it.
    public class OnlinePlayTests
    {
        /// The main menu of a new player; the online session (PhotonLauncher.Connect) makes its own GameManager.
        static GameRun AtMainMenuOnline()
        {
            var game = new GameRun();
            game.Run("wait 2", "press SelectLanguageBox.OnOkButtonClicked", "wait 6");
            return game;
        }

        [Fact]
        public void QuickPlayWithNoRoomCreatesAPublicRoomOnTheRemoteMapAndSpawnsThePlayerInItWhoseTwinsSendItsDamage()
        {
            var game = AtMainMenuOnline();
            // A player of 30 kills in 10 games.
            var data = torrelio.ui.mazemilitia.DataManager.Instance.Gamedata;
            data.Kills = 30;
            data.GamesPlayed = 10;
            string screen = game.Run("press MainMenuManager.OnQuickPlayButtonClicked", "wait 3", "screen");

            Room room = PhotonNetwork.room;
            Assert.NotNull(room);
            Assert.True(room.IsVisible);
            Assert.EndsWith("Pu_1DeathMatch", room.Name);
            // The room is in the player's kill bracket, kills per game.
            Assert.Equal(3, room.CustomProperties["C0"]);
            // The map the remote sequence picked travels in the room's start data, and its online scene is loaded.
            string maze = GameManager.Instance.Mazename;
            Assert.EndsWith("Maze", maze);
            Assert.StartsWith(maze + "|", (string)room.CustomProperties["GSD"]);
            Assert.True(SceneManager.GetSceneByName(maze + "Online").isLoaded);
            // The local player, spawned through Photon with its twins.
            Assert.Contains("panel PhotonPlayerInstantiation", screen);
            Assert.Contains("panel PlayerManagerPhoton at Player", screen);

            // The copy another player's game holds of the local player takes the damage the owner's twin sends.
            game.Run("wait 20");
            PlayerManager local = GameManager.Instance.LocalPlayer;
            LanPlayTests.CopyTakesTheOwnersDamage(game, local, PhotonNetwork.TestServer.AddCopy("PlayerPrefab", local.gameObject));
            Assert.Empty(EngineLoop.Exceptions);
        }
    

        /// A Facebook player (online lobby play needs the read permissions) connected to the online lobby from the menu.
        static GameRun InOnlineLobby()
        {
            var game = new GameRun(fbUser: "11:Ann");
            game.Run("wait 2", "press SelectLanguageBox.OnOkButtonClicked", "wait 6", "press MainmenuHeading.OnProfileSelectButtonPressed",
                "wait 1", "click FacebookConnectButton", "wait 6", "press MainMenuManager.BackButtonPressed", "wait 1",
                "press MainMenuManager.OnMultiplayerButtonPressed", "wait 4");
            return game;
        }

        [Fact]
        public void APrivateRoomIsHiddenCarriesTheMatchSettingsAndShowsItsNameForInvites()
        {
            var game = InOnlineLobby();
            // The online session's GameManager lives beside the menu; the menu is not switched to the HUD.
            Assert.True(GameManager.Instance.isOnlineSession);
            Assert.Contains("panel MainmenuHeading", game.Run("screen"));

            string screen = game.Run("press OnlineCreateJoinPanel.OnCreateButtonClicked", "press OnlineModeSelectPanel.OnGameModeButtonClicked DeathMatch",
                "wait 1", "press OnlineGameDataSetPanel.OnMapButtonClicked TwoMaze", "press OnlineGameDataSetPanel.OnRoundTimeButtonClicked 3",
                "press OnlineGameDataSetPanel.OnCreatePrivateRoomButtonClicked", "wait 3", "screen");

            Room room = PhotonNetwork.room;
            Assert.False(room.IsVisible);
            Assert.EndsWith("Pr_1DeathMatch", room.Name);
            Assert.True(PhotonNetwork.isMasterClient);
            Assert.Equal("DeathMatch", room.CustomProperties["gm"]);
            Assert.StartsWith("TwoMaze|", (string)room.CustomProperties["GSD"]);
            Assert.Equal(3, MatchDataManager.Instance.gameStartData.RoundTime);
            // Alone in it, the master is shown the room's name to invite friends with.
            Assert.Contains("online_InviteFriendListPanel/roomNameText: " + room.Name, screen);
        }

        [Fact]
        public void APublicRoomStartsItsMatchOnItsMazeAndRoundTimeWhenASecondPlayerJoins()
        {
            var game = InOnlineLobby();
            game.Run("press OnlineCreateJoinPanel.OnCreateButtonClicked", "press OnlineModeSelectPanel.OnGameModeButtonClicked DeathMatch",
                "wait 1", "press OnlineGameDataSetPanel.OnMapButtonClicked TwoMaze", "press OnlineGameDataSetPanel.OnRoundTimeButtonClicked 3",
                "press OnlineGameDataSetPanel.OnCreatePublicRoomButtonClicked", "wait 3");
            Assert.True(PhotonNetwork.room.IsVisible);
            Assert.Contains("panel OnlinePlayerListPanel", game.Run("wait 5", "screen"));

            // A player on another device joins: the room has its two players and the master starts the match.
            Assert.Contains("Bob joined", game.Run("other join Bob", "wait 15"));
            Assert.True((bool)PhotonNetwork.room.CustomProperties["IGS"]);
            Assert.True(SceneManager.GetSceneByName("TwoMazeOnline").isLoaded);
            Assert.Equal(180, GameManager.Instance.secondsRemainingInRound);
            // With more than one player the HUD offers the room chat.
            Assert.Contains("clicked chatButton", game.Run("click chatButton"));
        }

        [Fact]
        public void JoiningAnInvitedRoomByNameListsItsPlayersAndItsMasterAndTakesItsMaze()
        {
            var game = InOnlineLobby();
            game.Run("other room BobsRoomPr_1DeathMatch DeathMatch ThreeMaze 5");

            string screen = game.Run("press OnlineCreateJoinPanel.OnJoinButtonClicked", "type roomNameInputField BobsRoomPr_1DeathMatch",
                "press OnlineJoinGamePanel.OnJoinRoomButtonClicked", "wait 2", "screen");

            Assert.Equal("BobsRoomPr_1DeathMatch", PhotonNetwork.room.Name);
            Assert.False(PhotonNetwork.isMasterClient);
            Assert.Equal("ThreeMaze", GameManager.Instance.Mazename);
            Assert.Contains("panel OnlinePlayerListPanel", screen);
            Assert.Contains("masterClientText: Player1", screen);
            Assert.Contains(": ANN", screen);
        }

        [Fact]
        public void AFullRoomCannotBeJoinedAndEndsTheOnlineSession()
        {
            var game = InOnlineLobby();
            GameObject hud = torrelio.ui.mazemilitia.MainMenuManager.Instance.inGamePlayui.gameObject;
            string screen = game.Run("other room FullRoomPr_1DeathMatch DeathMatch OneMaze 2 2", "press OnlineCreateJoinPanel.OnJoinButtonClicked", "type roomNameInputField FullRoomPr_1DeathMatch",
                "press OnlineJoinGamePanel.OnJoinRoomButtonClicked", "wait 0.04", "screen");
            Assert.Contains("roomFull", screen);

            // The join failure then ends the session: its disconnect shows the HUD's camera-change button, not the HUD
            // over the menu, and loads the menu again, which drops that popup.
            game.Run("wait 0.04");
            Assert.False(hud.activeSelf);
            game.Run("wait 4");
            Assert.False(PhotonNetwork.connected);
            Assert.Null(PhotonNetwork.room);
            // Only the README's named throw, from the fade's callback on the replaced menu.
            Assert.All(EngineLoop.Exceptions, e => Assert.Contains("SwitchedToDashboard", e.StackTrace));
        }

        [Fact]
        public void ANetworkCutOfTenSecondsInAMatchTakesThePlayerBackToTheMenuAndEndsTheSession()
        {
            var game = AtMainMenuOnline();
            game.Run("press MainMenuManager.OnQuickPlayButtonClicked", "wait 6");
            Assert.True(GameManager.Instance.isOnlineSession);

            string screen = game.Run("network off", "wait 12", "screen");

            Assert.False(PhotonNetwork.connected);
            Assert.Contains("panel MainmenuHeading", screen);
            Assert.DoesNotContain("PhotonPlayerInstantiation", screen);
            // The session's GameManager went with it: the menu saves again.
            Assert.False(GameManager.Instance);
        }
    }
}
