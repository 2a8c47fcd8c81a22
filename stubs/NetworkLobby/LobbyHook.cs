// Stand-in for Prototype.NetworkLobby (Unity's network lobby sample as the game edited it: the hook into a match's start).
using UnityEngine;
using UnityEngine.Networking;

namespace Prototype.NetworkLobby
{
    public abstract class LobbyHook : MonoBehaviour
    {
        /// The game's addition: how many lobby players were ready when the match started (set by LobbyManager).
        public int totalReadyplayer;

        public abstract void OnLobbyServerSceneLoadedForPlayer(NetworkManager manager, GameObject lobbyPlayer, GameObject gamePlayer);
    }
}
