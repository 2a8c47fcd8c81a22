// Stand-in for Prototype.NetworkLobby (Unity's network lobby sample as the game edited it: the LAN lobby manager).
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

namespace Prototype.NetworkLobby
{
    public class LobbyManager : NetworkLobbyManager
    {
        public static LobbyManager s_Singleton;

        /// Seconds the lobby hook waits for every game player before it names them anyway (set in the editor).
        public int timeOutForInitializationMessage = 5;
        public LobbyPlayerList lobbyPlayerList = new LobbyPlayerList();

        dynamic discoveryRef;
        LobbyHook lobbyHooks;

        /// The game's MyNetworkDiscovery, which lives in the game's own assembly, so it is typed dynamic here. Unset,
        /// it is the one on this object, or else the scene's.
        public dynamic discovery
        {
            get
            {
                if (discoveryRef is Object o && o) return discoveryRef;
                return discoveryRef = GetComponentsInChildren<MonoBehaviour>(true).Concat(FindObjectsOfType<MonoBehaviour>())
                    .FirstOrDefault(m => m.GetType().Name == "MyNetworkDiscovery");
            }
            set { discoveryRef = value; }
        }

        void Start()
        {
            s_Singleton = this;
            // The sample keeps the hook and the discovery with this object, which outlives the lobby scene.
            lobbyHooks = GetComponentInChildren<LobbyHook>(true);
        }

        LobbyHook Hook { get { return lobbyHooks != null ? lobbyHooks : (lobbyHooks = FindObjectOfType<LobbyHook>()); } }

        /// Without the sample's lobby player prefab (an editor setting), each player gets a plain LobbyPlayer.
        public override GameObject OnLobbyServerCreateLobbyPlayer(NetworkConnection conn, short playerControllerId)
        {
            if (lobbyPlayerPrefab != null) return null;
            var go = new GameObject("LobbyPlayer");
            go.AddComponent<NetworkIdentity>();
            go.AddComponent<LobbyPlayer>();
            return go;
        }

        /// The game's play scenes load over the main menu, whose in-match UI they use, as the game's own scene loads do.
        protected override void LoadNetworkScene(string sceneName)
        {
            SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
        }

        public override void OnLobbyServerPlayersReady()
        {
            if (Hook != null) Hook.totalReadyplayer = lobbySlots.Count(p => p != null && p.readyToBegin);
            base.OnLobbyServerPlayersReady();
        }

        public override bool OnLobbyServerSceneLoadedForPlayer(GameObject lobbyPlayer, GameObject gamePlayer)
        {
            if (Hook != null) Hook.OnLobbyServerSceneLoadedForPlayer(this, lobbyPlayer, gamePlayer);
            return true;
        }
    }
}
