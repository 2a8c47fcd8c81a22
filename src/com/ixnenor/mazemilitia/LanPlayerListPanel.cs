using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Prototype.NetworkLobby;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace com.ixnenor.mazemilitia
{
    /// <summary>
    /// The LAN lobby's list of players waiting for the match: one LobbyPlayerInGame row per
    /// lobby player, with its number and ready state. Only the local player's ready button can
    /// be pressed; the match starts once every player is ready.
    /// </summary>
    public class LanPlayerListPanel : MonoBehaviour
    {
        public LobbyPlayerInGame playerRowPrefab;
        public Transform playerListContent;

        private readonly List<NetworkLobbyPlayer> _shownPlayers = new List<NetworkLobbyPlayer>();
        private readonly List<LobbyPlayerInGame> _rows = new List<LobbyPlayerInGame>();
        private readonly List<bool> _shownReady = new List<bool>();

        void OnDisable()
        {
            ClearRows();
        }

        void Update()
        {
            if (LobbyManager.s_Singleton == null)
            {
                return;
            }
            List<NetworkLobbyPlayer> players = new List<NetworkLobbyPlayer>();
            NetworkLobbyPlayer[] slots = LobbyManager.s_Singleton.lobbySlots;
            for (int i = 0; i < slots.Length; i++)
            {
                if (slots[i] != null)
                {
                    players.Add(slots[i]);
                }
            }
            if (!SamePlayers(players))
            {
                FillRows(players);
            }
            for (int i = 0; i < _rows.Count; i++)
            {
                // Set every frame, as the row makes its button unpressable when it starts.
                _rows[i].readyButton.interactable = _shownPlayers[i].isLocalPlayer;
                if (_shownReady[i] != _shownPlayers[i].readyToBegin)
                {
                    _shownReady[i] = _shownPlayers[i].readyToBegin;
                    _rows[i].OnReadyClicked(_shownReady[i]);
                }
            }
        }

        public void DisableThisPanel()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// The local player's ready button: toggles ready; with every player ready the lobby
        /// starts the match.
        /// </summary>
        public void OnReadyButtonClicked()
        {
            for (int i = 0; i < _shownPlayers.Count; i++)
            {
                if (_shownPlayers[i].isLocalPlayer)
                {
                    if (_shownPlayers[i].readyToBegin)
                    {
                        _shownPlayers[i].SendNotReadyToBeginMessage();
                    }
                    else
                    {
                        _shownPlayers[i].SendReadyToBeginMessage();
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Leaves the LAN game: the host stops hosting and broadcasting, a client disconnects,
        /// and the host/join choice opens again.
        /// </summary>
        public void OnLeaveButtonClicked()
        {
            LobbyManager lobbyManager = LobbyManager.s_Singleton;
            MyNetworkDiscovery discovery = lobbyManager.discovery;
            discovery.StopBroadcastOrReceiving();
            if (NetworkServer.active)
            {
                lobbyManager.StopHost();
            }
            else
            {
                lobbyManager.StopClient();
            }
            DisableThisPanel();
            UIManager.Instance.lan_CreateJoinPanel.EnableInUi();
        }

        bool SamePlayers(List<NetworkLobbyPlayer> players)
        {
            if (players.Count != _shownPlayers.Count)
            {
                return false;
            }
            for (int i = 0; i < players.Count; i++)
            {
                if (players[i] != _shownPlayers[i])
                {
                    return false;
                }
            }
            return true;
        }

        void FillRows(List<NetworkLobbyPlayer> players)
        {
            ClearRows();
            for (int i = 0; i < players.Count; i++)
            {
                LobbyPlayerInGame row = Instantiate(playerRowPrefab, playerListContent);
                LobbyPlayer lobbyPlayer = players[i] as LobbyPlayer;
                row.playerNameText.text = lobbyPlayer != null ? lobbyPlayer.playerName : string.Empty;
                row.gameObject.SendMessage("SetNumber", players[i].slot + 1);
                row.OnReadyClicked(players[i].readyToBegin);
                if (players[i].isLocalPlayer)
                {
                    row.readyButton.onClick.AddListener(OnReadyButtonClicked);
                }
                LobbyManager.s_Singleton.lobbyPlayerList.AddPlayer(row.gameObject);
                _shownPlayers.Add(players[i]);
                _rows.Add(row);
                _shownReady.Add(players[i].readyToBegin);
            }
        }

        /// <summary>
        /// A destroyed row takes itself out of the lobby's player list.
        /// </summary>
        void ClearRows()
        {
            for (int i = 0; i < _rows.Count; i++)
            {
                if (_rows[i])
                {
                    Destroy(_rows[i].gameObject);
                }
            }
            _rows.Clear();
            _shownPlayers.Clear();
            _shownReady.Clear();
        }
    }
}
