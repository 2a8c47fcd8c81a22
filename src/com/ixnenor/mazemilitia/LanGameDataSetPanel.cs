using UnityEngine;
using UnityEngine.UI;
using Prototype.NetworkLobby;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace com.ixnenor.mazemilitia
{
    /// <summary>
    /// The LAN match settings panel, with one map button per maze (named after the maze). Hosting
    /// starts the lobby's host and broadcasts the game on the local network.
    /// </summary>
    public class LanGameDataSetPanel : MonoBehaviour
    {
        public Button[] mapButtons;

        private string _selectedMaze;

        void OnEnable()
        {
            _selectedMaze = null;
            MarkSelectedMap();
        }

        /// <summary>
        /// A map button passes its maze's name ("OneMaze" ...).
        /// </summary>
        public void OnMapButtonClicked(string mazeName)
        {
            _selectedMaze = mazeName;
            MarkSelectedMap();
        }

        /// <summary>
        /// Hosts the game on the chosen map: the match scene is the maze's, and the broadcast
        /// carries the match settings, which a joining player takes over. Nothing happens until a
        /// map is chosen.
        /// </summary>
        public void OnHostGameButtonClicked()
        {
            if (string.IsNullOrEmpty(_selectedMaze))
            {
                return;
            }
            // The match's GameManager comes with the maze's scene; the scene's own maze is used.
            if (GameManager.Instance)
            {
                GameManager.Instance.Mazename = _selectedMaze;
            }
            MatchDataManager.Instance.gameStartData.MazeName = _selectedMaze;

            LobbyManager lobbyManager = LobbyManager.s_Singleton;
            lobbyManager.playScene = _selectedMaze;
            // The lobby spawns the player prefab with its LAN scripts.
            lobbyManager.gamePlayerPrefab = PrefabManager.Instance.GetLanPlayerPrefab().gameObject;
            MyNetworkDiscovery discovery = lobbyManager.discovery;
            discovery.broadcastData = MatchDataManager.Instance.gameStartData.SerializeGameStartData();
            discovery.StartBroadcasting();
            lobbyManager.StartHost();

            gameObject.SetActive(false);
            UIManager.Instance.lan_PlayerListPanel.gameObject.SetActive(true);
        }

        void MarkSelectedMap()
        {
            for (int i = 0; i < mapButtons.Length; i++)
            {
                mapButtons[i].interactable = mapButtons[i].name != _selectedMaze;
            }
        }
    }
}
