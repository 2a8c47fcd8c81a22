/*
 * Connects a freshly loaded main menu to the Photon lobby, seeds the test server with rooms, and
 * checks which room the join panel's play button enters and what that room hands on. CleanWorld
 * resets the engine loop and gives the run a new data folder. ConnectFromTheMenu builds an online
 * copy of the Mainmenu scene with three extra managers as roots, loads it and connects through
 * PhotonLauncher, which the test needs before it adds rooms and presses Join then Play.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.ixnenor.mazemilitia;
using ExitGames.Client.Photon;
using Ixnenor.MazeMilitia.Gameplaycode;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace MazeMilitia.Tests
{
    /// The game's network classes: online rooms through NetworkManager.
    public class NetworkClassesTests
    {
        static void CleanWorld()
        {
            EngineLoop.Reset();
            // A new GUID per call gives each test an empty data folder, so no save from another
            // test is read.
            Application.DataFolder = Path.Combine(Path.GetTempPath(), "mm-test-" + Guid.NewGuid().ToString("N"));
        }

        /// The main menu as the host lists it, with the online lobby's managers beside its own, connected to the
        /// Photon lobby through the launcher.
        static void ConnectFromTheMenu()
        {
            CleanWorld();
            MazeMilitia.Host.Scenes.Register();
            SceneDefinition menu = SceneManager.Scenes.First(p => p.Key == "Mainmenu").Value;
            // The extra roots put the online lobby's managers in the same scene as the menu's own.
            Type[] roots = menu.Roots.Concat(new[] { typeof(UIManager), typeof(MatchDataManager), typeof(GameManager) }).ToArray();
            SceneManager.Scenes.Add(new KeyValuePair<string, SceneDefinition>("OnlineMenu", new SceneDefinition(roots) { Setup = menu.Setup }));
            // The scene just added is last in the list, so Count - 1 loads it.
            SceneManager.Load(SceneManager.Scenes.Count - 1, LoadSceneMode.Single);
            EngineLoop.RunSeconds(3f);
            PhotonLauncher.Instance.Connect(CloudRegionCode.none);
            EngineLoop.RunSeconds(2f);
        }

        [Fact]
        public void PlayJoinsAnOpenRoomOfTheModeAndBracketAndTakesItsMatchSettings()
        {
            ConnectFromTheMenu();
            // "C0" and "gm" are passed as the lobby's listed properties, so the join can filter on
            // them.
            var lobby = new TypedLobby("distributedLobby", LobbyType.SqlLobby);
            // Each of the first two rooms differs from "theirs" in one key, "gm" or "C0", so
            // entering "theirs" shows both are matched.
            PhotonNetwork.TestServer.AddRoom("otherMode", new Hashtable { { "gm", "FlagMode" }, { "C0", 1 }, { "GSD", "OneMaze|0|5|1|5|0|5|1" } }, 5, 1, lobby, "C0", "gm");
            PhotonNetwork.TestServer.AddRoom("otherBracket", new Hashtable { { "gm", "DeathMatch" }, { "C0", 60 }, { "GSD", "OneMaze|0|5|1|5|0|5|1" } }, 5, 1, lobby, "C0", "gm");
            PhotonNetwork.TestServer.AddRoom("theirs", new Hashtable { { "gm", "DeathMatch" }, { "C0", 1 }, { "GSD", "ThreeMaze|0|3|2|5|0|5|1" } }, 5, 1, lobby, "C0", "gm");

            UIManager.Instance.online_CreateJoinPanel.OnJoinButtonClicked();
            UIManager.Instance.online_JoinGamePanel.OnPlayButtonClicked();
            EngineLoop.RunSeconds(1f);

            Assert.True(PhotonNetwork.inRoom);
            Assert.Equal("theirs", PhotonNetwork.room.Name);
            // The creator's settings ("GSD") reach the match data and the game manager.
            Assert.Equal("ThreeMaze", GameManager.Instance.Mazename);
            Assert.Equal("ThreeMaze|0|3|2|5|0|5|1", MatchDataManager.Instance.gameStartData.SerializeGameStartData());
            Assert.False(UIManager.Instance.online_JoinGamePanel.gameObject.activeInHierarchy);
            Assert.True(UIManager.Instance.online_playerListPanel.gameObject.activeInHierarchy);
            Assert.Equal(2, UIManager.Instance.online_playerListPanel.playerListContent.childCount);
            Assert.True(PhotonNetwork.player.CustomProperties.ContainsKey("uid"));
            // No engine callback threw during the whole run.
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
