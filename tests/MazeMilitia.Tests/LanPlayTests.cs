/*
 * Covers LAN play from the menu's LAN button through the lobby scene, hosting a game or finding
 * another device's game, ready-up and the match the host plays. Two helpers build the starting
 * state: InLanLobby stops at the create/join panel, and Hosting continues from there to host a
 * deathmatch on a chosen maze. The tests then read the lobby, discovery and game singletons that
 * the scripted steps leave behind. CopyTakesTheOwnersDamage is internal so other tests can reuse
 * its check that damage to an owner reaches a copy.
 */
using System.Linq;
using Ixnenor.MazeMilitia.Gameplaycode;
using Prototype.NetworkLobby;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Xunit;

namespace MazeMilitia.Tests
{
    /// LAN play through the UNET stand-in: the lobby scene over the menu, hosting and finding a game, the lobby's
    /// ready-up and the match the host plays in.
    public class LanPlayTests
    {
        /// <summary>
        /// Starts a game, passes the language box and presses LAN multiplayer; the four-second wait
        /// lets the lobby scene load over the menu.
        /// </summary>
        static GameRun InLanLobby()
        {
            var game = new GameRun();
            game.Run("wait 2", "press SelectLanguageBox.OnOkButtonClicked", "wait 6", "press MainMenuManager.OnLANMultiplayerButtonPressed", "wait 4");
            return game;
        }

        /// <summary>
        /// Hosts a deathmatch on the given maze, which is clicked as a button of that name, and
        /// waits three seconds so the lobby can list the host.
        /// </summary>
        static GameRun Hosting(string maze = "OneMaze")
        {
            var game = InLanLobby();
            game.Run("press LanCreateJoinPanel.OnHostButtonClicked", "press LanModeSelectPanel.OnGameModeButtonClicked DeathMatch",
                "click " + maze, "press LanGameDataSetPanel.OnHostGameButtonClicked", "wait 3");
            return game;
        }

        /// The owner is hit; its twin sends the health, which reaches the copy another game holds.
        internal static void CopyTakesTheOwnersDamage(GameRun game, PlayerManager owner, GameObject copyObject)
        {
            // The copy must not be the local player; otherwise the check would read the owner's
            // own health.
            PlayerManager copy = copyObject.GetComponent<PlayerManager>();
            game.Run("wait 1");
            Assert.False(copy.IsLocalPlayer());
            owner.Damage(new DamageParameters { damage = 100, damageType = DamageParameters.DamageType.projectile, originalSource = owner.transform });
            // The short wait gives the health sync time to reach the copy.
            game.Run("wait 0.1");
            Assert.Equal(95f, owner.playerHealth.Health, 2);
            // The owner sends its share (95 %), which PlayerHealth.SetHealth keeps as points of the copy's 200.
            Assert.Equal(47.5f, copy.playerHealth.Health, 2);
        }

        [Fact]
        public void LanButtonLoadsTheLobbySceneAndOpensTheCreateJoinPanel()
        {
            var game = InLanLobby();
            string screen = game.Run("screen");
            Assert.True(SceneManager.GetSceneByName("LobbyScene").isLoaded);
            Assert.Contains("panel LanCreateJoinPanel", screen);
            Assert.DoesNotContain("panel LoadingPanel", screen);
            // The LAN button also sets the menu manager's LAN flag.
            Assert.True(torrelio.ui.mazemilitia.MainMenuManager.Instance.isInLanMultiPlayer);

            // Back to the menu and into the lobby again: one discovery and one lobby hook, with the lobby manager.
            screen = game.Run("press MainMenuManager.BackButtonPressed", "wait 2", "press MainMenuManager.OnLANMultiplayerButtonPressed", "wait 4", "screen");
            // Counting single lines after a second entry catches a discovery or lobby hook added
            // again on re-entry; both sit under LobbyManager.
            Assert.Single(screen.Split('\n'), l => l.StartsWith("panel MyNetworkDiscovery at LobbyManager/"));
            Assert.Single(screen.Split('\n'), l => l.StartsWith("panel PlayerLobbyHook at LobbyManager/"));
            Assert.Contains("panel LanCreateJoinPanel", screen);
        }

        [Fact]
        public void HostingBroadcastsTheMatchSettingsAndListsTheHostInTheLobby()
        {
            var game = Hosting();
            MyNetworkDiscovery discovery = LobbyManager.s_Singleton.discovery;
            Assert.True(discovery.isAsServer && discovery.running);
            Assert.True(NetworkTransport.IsBroadcastDiscoveryRunning());
            // The broadcast data starts with the maze name followed by a pipe, which is how the
            // maze reaches joining devices.
            Assert.StartsWith("OneMaze|", discovery.broadcastData);
            Assert.True(NetworkServer.active);
            string screen = game.Run("screen");
            Assert.Contains("panel LanPlayerListPanel", screen);
            // The host's own row shows Player1 and stays Not Ready until its ready button is
            // clicked.
            Assert.Contains("LanPlayerRow(Clone)/playerNameText: Player1", screen);
            Assert.Contains("LanPlayerRow(Clone)/readyButton/State: Not Ready", screen);
        }

        [Fact]
        public void JoinPanelListsAGameAnotherDeviceBroadcastsAndItsRowTakesOverTheMaze()
        {
            var game = InLanLobby();
            string found = null;
            MyNetworkDiscovery discovery = LobbyManager.s_Singleton.discovery;
            // Each detection overwrites found, so the assertion sees the last server reported.
            discovery.onServerDetected += (address, data) => found = address + " " + data;

            // Another device on the network hosts a game before this player looks for one.
            game.Run("other lan TwoMaze DeathMatch", "press LanCreateJoinPanel.OnJoinButtonClicked", "wait 2");
            Assert.True(discovery.isAsClient);
            string screen = game.Run("wait 2", "screen");
            // Address and the whole pipe-separated broadcast string are compared exactly as the
            // other device sent them.
            Assert.Equal("127.0.0.1 TwoMaze|0|5|1|5|0|5|1", found);
            Assert.Contains("panel LanJoinGamePanel", screen);
            Assert.Contains("gameListContent/LanGameRow(Clone)/Address: 127.0.0.1", screen);

            // Clicking the row must copy its maze into both GameManager and the match start data,
            // and move on to the player list.
            screen = game.Run("click LanGameRow(Clone)", "wait 1", "screen");
            Assert.Equal("TwoMaze", GameManager.Instance.Mazename);
            Assert.Equal("TwoMaze", MatchDataManager.Instance.gameStartData.MazeName);
            Assert.Contains("panel LanPlayerListPanel", screen);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void ReadyStartsTheMatchAndTheLobbyHookNamesThePlayer()
        {
            // Hosting TwoMaze instead of the default OneMaze makes the loaded-scene check tell the
            // chosen maze apart.
            var game = Hosting("TwoMaze");
            game.Run("click readyButton", "wait 4");
            Assert.True(SceneManager.GetSceneByName("TwoMaze").isLoaded);
            // The menu scene stays loaded alongside the maze.
            Assert.True(SceneManager.GetSceneByName("Mainmenu").isLoaded);
            // Single fails on zero or several players, so the match holds exactly the host.
            PlayerManager player = Object.FindObjectsOfType<PlayerManager>().Single();
            Assert.True(player.GetComponent<NetworkIdentity>().isLocalPlayer);
            Assert.Equal("Player1", player.playerId.PlayerName);
            Assert.DoesNotContain("panel LanPlayerListPanel", game.Run("screen"));
        }

        [Fact]
        public void InTheMatchTheTwinsCarryTheTransformTheProPackAndDamageToACopyThroughUnet()
        {
            var game = Hosting();
            game.Run("click readyButton", "wait 15");
            PlayerManager player = GameManager.Instance.LocalPlayer;
            Assert.NotNull(player);
            Assert.True(player.IsLocalPlayer());
            // The player list is keyed by the player's name followed by its Id.
            Assert.Same(player, GameManager.Instance.playerList["Player1" + player.playerId.Id]);

            // The sync commands reach the server, which sends their events to every copy.
            var sync = player.GetComponent<TransformSyncUnet>();
            // Whichever of the three sync events fires records the position, so the check holds
            // whatever form the sync chooses.
            Vector3 sent = Vector3.zero;
            sync.EventTSyncCompressed += (pos, yRot) => sent = pos;
            sync.EventTSync += (pos, rot) => sent = pos;
            sync.EventTSyncCompressed360 += (pos, xRot, yRot) => sent = pos;
            player.transform.position = new Vector3(2, 0, 5);
            game.Run("wait 1");
            Assert.Equal(new Vector3(2, 0, 5), sent);

            var propack = player.GetComponent<PropackEffectorUnet>();
            propack.SendPropackStatus(true);
            // The network field is already set right after the call, before any wait.
            Assert.True(propack.Network_isPropackEnabled);
            game.Run("wait 1");

            // The copy another device holds of the player takes the damage the owner's twin sends through the server.
            CopyTakesTheOwnersDamage(game, player, NetworkServer.TestClient.AddCopy(LobbyManager.s_Singleton.gamePlayerPrefab, player.gameObject));
            Assert.Empty(EngineLoop.Exceptions);
        }
            [Fact]
        public void TheLanRoundRunsToTheScoreboardListingTheNameTheIdentityTwinCarried()
        {
            var game = Hosting();
            game.Run("click readyButton", "wait 25");
            PlayerManager player = GameManager.Instance.LocalPlayer;
            // Round time is read after 25 seconds so the round clock is already counting.
            int left = GameManager.Instance.secondsRemainingInRound;
            game.Run("wait 3");
            // After three seconds the range allows a second either way; for example 100 left gives
            // 96 to 98.
            Assert.InRange(GameManager.Instance.secondsRemainingInRound, left - 4, left - 2);

            // The name goes through the identity twin's command and comes back to the player.
            player.GetComponent<PlayerIdUnet>().SendPlayerNameClientMethod("Rex");
            game.Run("wait 1");
            Assert.Equal("Rex", player.playerId.PlayerName);

            // Waiting the remaining seconds plus five outlasts the round, so the scoreboard is up
            // when the screen is read.
            string board = game.Run("wait " + (left + 5), "screen");
            Assert.Contains("panel ScoreboardPanel", board);
            Assert.Contains("ScoreboardPlayer(Clone)/playerNameText: Rex", board);
            // With one player in the match, that player is ranked 1.
            Assert.Contains("ScoreboardPlayer(Clone)/rankText: 1", board);
        }
    }
}
