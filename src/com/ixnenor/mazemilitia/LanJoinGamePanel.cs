using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Prototype.NetworkLobby;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace com.ixnenor.mazemilitia
{
    /// <summary>
    /// The LAN panel listing the games found on the local network: while it is open the
    /// discovery listens, and each host found gets a row whose button joins it.
    /// </summary>
    public class LanJoinGamePanel : MonoBehaviour
    {
        public Button gameRowPrefab;
        public Transform gameListContent;

        /// <summary>
        /// The hosts found, by address, with the match settings each broadcasts.
        /// </summary>
        private readonly Dictionary<string, string> _foundGames = new Dictionary<string, string>();

        void OnEnable()
        {
            _foundGames.Clear();
            for (int i = gameListContent.childCount - 1; i >= 0; i--)
            {
                Destroy(gameListContent.GetChild(i).gameObject);
            }
            MyNetworkDiscovery discovery = LobbyManager.s_Singleton.discovery;
            discovery.onServerDetected += OnServerDetected;
            discovery.StartReceivingBroadcast();
        }

        void OnDisable()
        {
            MyNetworkDiscovery discovery = LobbyManager.s_Singleton ? LobbyManager.s_Singleton.discovery : null;
            if (discovery)
            {
                discovery.onServerDetected -= OnServerDetected;
                // Stops listening when the panel closes without a join.
                if (discovery.isAsClient)
                {
                    discovery.StopBroadcastOrReceiving();
                }
            }
        }

        /// <summary>
        /// A host broadcasts every second; it gets one row, and its latest settings are kept.
        /// </summary>
        void OnServerDetected(string address, string data)
        {
            if (_foundGames.ContainsKey(address))
            {
                _foundGames[address] = data;
                return;
            }
            _foundGames.Add(address, data);
            Button row = Instantiate(gameRowPrefab, gameListContent);
            Text label = row.GetComponentInChildren<Text>();
            if (label != null)
            {
                label.text = address;
            }
            row.onClick.AddListener(() => JoinGame(address));
        }

        /// <summary>
        /// Joins the host found at address, taking over its match settings, and waits in the
        /// lobby's player list.
        /// </summary>
        public void JoinGame(string address)
        {
            string data;
            if (!_foundGames.TryGetValue(address, out data))
            {
                return;
            }
            // The match's settings go through the session's manager; the host's maze scene starts its match.
            GameManager.StartSession();
            MatchDataManager.Instance.OnGameStartDataReceived(data);

            LobbyManager lobbyManager = LobbyManager.s_Singleton;
            MyNetworkDiscovery discovery = lobbyManager.discovery;
            discovery.StopBroadcastOrReceiving();
            lobbyManager.networkAddress = address;
            lobbyManager.StartClient();

            gameObject.SetActive(false);
            UIManager.Instance.lan_PlayerListPanel.gameObject.SetActive(true);
        }
    }
}
