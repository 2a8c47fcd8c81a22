// The LAN scenes: the lobby scene with UNET's lobby manager, the game's discovery and its lobby hook, the LAN panels'
// editor values in the main menu under it, and the maze scenes a LAN match plays in.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Prototype.NetworkLobby;
using Ixnenor.MazeMilitia.Gameplaycode;
using com.ixnenor.mazemilitia;

namespace MazeMilitia.Host
{
    public static partial class Scenes
    {
        /// The mazes a LAN game can be hosted on, every maze as online: each has a map button and its own scene, named
        /// after the maze.
        static readonly string[] LanMazes = System.Enum.GetValues(typeof(MazeType)).Cast<MazeType>().Select(m => m + "Maze").ToArray();

        static partial void LanScenes()
        {
            // The LAN lobby, loaded over the main menu, whose LAN panels run it. The lobby manager outlives it into the
            // match with the discovery and the hook it holds, as the sample keeps them; a second lobby manager goes with them.
            Add("LobbyScene", new SceneDefinition(typeof(LobbyManager), typeof(MyNetworkDiscovery), typeof(PlayerLobbyHook))
            {
                Setup = b =>
                {
                    var lobby = b.Get<LobbyManager>();
                    b.Get<MyNetworkDiscovery>().transform.SetParent(lobby.transform, false);
                    b.Get<PlayerLobbyHook>().transform.SetParent(lobby.transform, false);
                    lobby.showLobbyGUI = false;
                    lobby.maxPlayers = 4;
                    lobby.playScene = LanMazes[0];
                    lobby.gamePlayerPrefab = Resources.Load<GameObject>("PlayerPrefab");
                    LanPanels();
                }
            });

            // A LAN match plays in the maze's own scene: the match scene with the maze built in.
            foreach (string maze in LanMazes.Where(m => !SceneManager.Scenes.Any(s => s.Key == m)))
            {
                Add(maze, MatchScene(b => { MazeLayout(b.Get<Maze>(), maze, 4); MazeEnemies(b); }, typeof(Maze), typeof(EnemyManager)));
            }

            // The rows the LAN panels list: a found game (a button showing the host's address) and a lobby player (its
            // name, number and ready button, whose first child shows the ready state).
            Resources.Prefabs["Prefabs/LanGameRow"] = new SceneDefinition(typeof(Image), typeof(Button))
            {
                Setup = b => EditorValues.Child(b.Get<Button>().gameObject, "Address", typeof(Text))
            };
            Resources.Prefabs["Prefabs/LanPlayerRow"] = new SceneDefinition(typeof(LobbyPlayerInGame))
            {
                Setup = b => EditorValues.Child(b.Get<LobbyPlayerInGame>().readyButton.gameObject, "State", typeof(Text))
            };
        }

        /// The LAN panels live in the main menu, loaded under the lobby: their editor values are set when the lobby
        /// first loads (the menu's own scene list leaves them to the LAN scenes).
        static void LanPanels()
        {
            UIManager ui = UIManager.Instance;
            if (ui == null || ui.lan_GameDataSetPanel.mapButtons.Length > 0)
            {
                return;
            }
            LanGameDataSetPanel dataSet = ui.lan_GameDataSetPanel;
            EditorValues.Objects(dataSet, "mapButtons", LanMazes);
            foreach (Button map in dataSet.mapButtons)
            {
                string maze = map.name;
                EditorValues.Child(map.gameObject, "Label", typeof(Text)).GetComponent<Text>().text = maze;
                map.onClick.AddListener(() => dataSet.OnMapButtonClicked(maze));
            }

            LanJoinGamePanel join = ui.lan_JoinGamePanel;
            Object.DestroyImmediate(join.gameRowPrefab.gameObject);
            join.gameRowPrefab = Resources.Load<Button>("Prefabs/LanGameRow");

            LanPlayerListPanel playerList = ui.lan_PlayerListPanel;
            if (playerList.playerRowPrefab) Object.DestroyImmediate(playerList.playerRowPrefab.gameObject);
            playerList.playerRowPrefab = Resources.Load<LobbyPlayerInGame>("Prefabs/LanPlayerRow");
        }
    }
}
