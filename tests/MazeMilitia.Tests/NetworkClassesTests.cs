using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.ixnenor.mazemilitia;
using ExitGames.Client.Photon;
using Ixnenor.MazeMilitia.Gameplaycode;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Xunit;

namespace MazeMilitia.Tests
{
    /// The game's network classes: a LAN twin and its mediator in a UNET host, and online rooms through NetworkManager.
    public class NetworkClassesTests
    {
        static void CleanWorld()
        {
            EngineLoop.Reset();
            Application.DataFolder = Path.Combine(Path.GetTempPath(), "mm-test-" + Guid.NewGuid().ToString("N"));
        }

        [Fact]
        public void LanHostSendsAPlayersNameThroughItsTwinAndTheMediatorHandsItBack()
        {
            CleanWorld();
            // The player prefab, as the editor holds it: the player's identity beside its manager.
            Resources.Prefabs["PlayerPrefab"] = new SceneDefinition(typeof(PlayerManager))
            {
                Setup = b =>
                {
                    var manager = b.Get<PlayerManager>();
                    manager.playerId = manager.gameObject.AddComponent<PlayerId>();
                    manager.playerId.player = manager;
                }
            };
            try
            {
                var prefabs = new GameObject("PrefabManager").AddComponent<PrefabManager>();
                EngineLoop.RunFrame();
                PlayerManager prefab = prefabs.GetLanPlayerPrefab();
                var lan = new GameObject("LanManager").AddComponent<UnityEngine.Networking.NetworkManager>();
                lan.autoCreatePlayer = false;
                lan.StartHost();
                EngineLoop.RunFrame();
                // Another player's object, as the host holds it.
                GameObject other = UnityEngine.Object.Instantiate(prefab.gameObject);
                NetworkServer.Spawn(other);
                EngineLoop.RunSeconds(1f);
                var playerId = other.GetComponent<PlayerId>();
                uint netId = other.GetComponent<NetworkIdentity>().netId.Value;
                bool received = false;
                playerId.playerNameReceived += () => received = true;

                // The host names every player, as the lobby hook does; the name reaches every copy as an RPC.
                playerId.PlayerName = "Ranger";
                Assert.False(received);
                EngineLoop.RunFrame();

                Assert.True(received);
                Assert.False(playerId.IsLocalPlayer());
                Assert.Equal((int)netId, playerId.Id);
                Assert.Equal("Ranger" + netId, other.name);
                Assert.Empty(EngineLoop.Exceptions);
            }
            finally
            {
                Resources.Prefabs.Remove("PlayerPrefab");
            }
        }

        /// The main menu as the host lists it, with the online lobby's managers beside its own, connected to the
        /// Photon lobby through the launcher.
        static void ConnectFromTheMenu()
        {
            CleanWorld();
            MazeMilitia.Host.Scenes.Register();
            SceneDefinition menu = SceneManager.Scenes.First(p => p.Key == "Mainmenu").Value;
            Type[] roots = menu.Roots.Concat(new[] { typeof(UIManager), typeof(MatchDataManager), typeof(GameManager) }).ToArray();
            SceneManager.Scenes.Add(new KeyValuePair<string, SceneDefinition>("OnlineMenu", new SceneDefinition(roots) { Setup = menu.Setup }));
            SceneManager.Load(SceneManager.Scenes.Count - 1, LoadSceneMode.Single);
            EngineLoop.RunSeconds(3f);
            PhotonLauncher.Instance.Connect(CloudRegionCode.none);
            EngineLoop.RunSeconds(2f);
        }

        [Fact]
        public void APrivateRoomIsCreatedWithTheChosenMatchSettings()
        {
            ConnectFromTheMenu();
            Assert.True(PhotonNetwork.insideLobby);
            Assert.Equal("distributedLobby", PhotonNetwork.lobby.Name);
            Assert.True(UIManager.Instance.online_CreateJoinPanel.gameObject.activeInHierarchy);

            UIManager.Instance.online_ModeSelectPanel.OnGameModeButtonClicked("FlagMode");
            OnlineGameDataSetPanel settings = UIManager.Instance.online_GameDataSetPanel;
            settings.OnMapButtonClicked("TwoMaze");
            settings.OnRoundTimeButtonClicked(7);
            settings.OnCreatePrivateRoomButtonClicked();
            EngineLoop.RunSeconds(1f);

            Assert.True(PhotonNetwork.inRoom);
            Room room = PhotonNetwork.room;
            Assert.EndsWith("Pr_1FlagMode", room.Name);
            Assert.False(room.IsVisible);
            Assert.Equal("FlagMode", room.CustomProperties["gm"]);
            Assert.Equal(420, room.CustomProperties["RT"]);
            Assert.Equal("TwoMaze|0|7|1|5|0|5|1", room.CustomProperties["GSD"]);
            Assert.Equal(room.Name, PlayerPrefs.GetString("PrivateRoomname"));
            // Alone in a private room, its master is shown the friends to invite and the room's name.
            Assert.True(UIManager.Instance.online_InviteFriendListPanel.gameObject.activeInHierarchy);
            Assert.Equal(room.Name, UIManager.Instance.online_InviteFriendListPanel.roomNameText.text);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void PlayJoinsAnOpenRoomOfTheModeAndBracketAndTakesItsMatchSettings()
        {
            ConnectFromTheMenu();
            var lobby = new TypedLobby("distributedLobby", LobbyType.SqlLobby);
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
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
