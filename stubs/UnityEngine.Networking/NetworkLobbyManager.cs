// Stand-in for UnityEngine.Networking (UNET: NetworkLobbyManager and NetworkLobbyPlayer, the lobby before a match).
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine.Networking
{
    public class NetworkLobbyManager : NetworkManager
    {
        public bool showLobbyGUI = true;
        public int maxPlayers = 4;
        public int maxPlayersPerConnection = 1;
        public int minPlayers;
        public NetworkLobbyPlayer lobbyPlayerPrefab;
        public GameObject gamePlayerPrefab;
        public string lobbyScene = "";
        public string playScene = "";
        public NetworkLobbyPlayer[] lobbySlots = new NetworkLobbyPlayer[0];

        /// <summary>
        /// When lobbyScene is empty, this stub treats the scene the host started in as the lobby.
        /// UNET compares the active scene with lobbyScene itself, so an empty lobbyScene never
        /// counts as being in the lobby.
        /// </summary>
        string LobbySceneName { get { return string.IsNullOrEmpty(lobbyScene) ? hostScene : lobbyScene; } }
        string hostScene = "";
        bool InLobby { get { return SceneManager.GetActiveScene().name == LobbySceneName; } }

        public override void OnStartHost()
        {
            hostScene = SceneManager.GetActiveScene().name;
            if (lobbySlots.Length != maxPlayers) lobbySlots = new NetworkLobbyPlayer[maxPlayers];
            OnLobbyStartHost();
        }

        public override void OnStopHost()
        {
            foreach (NetworkLobbyPlayer p in lobbySlots) if (p != null) Destroy(p.gameObject);
            lobbySlots = new NetworkLobbyPlayer[maxPlayers];
            OnLobbyStopHost();
        }

        public override void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
        {
            if (!InLobby) return;
            if (conn.playerControllers.Count(p => p.IsValid && p.gameObject != null) >= maxPlayersPerConnection) { Debug.LogWarning("NetworkLobbyManager no more players for this connection."); return; }
            int slot = System.Array.FindIndex(lobbySlots, p => p == null);
            if (slot < 0) { Debug.LogWarning("NetworkLobbyManager no space for more players"); return; }
            GameObject go = OnLobbyServerCreateLobbyPlayer(conn, playerControllerId);
            if (go == null)
            {
                if (lobbyPlayerPrefab != null) go = Instantiate(lobbyPlayerPrefab.gameObject, Vector3.zero, Quaternion.identity);
                else { go = new GameObject("LobbyPlayer"); go.AddComponent<NetworkIdentity>(); go.AddComponent<NetworkLobbyPlayer>(); }
            }
            go.SetActive(true);
            DontDestroyOnLoad(go);
            NetworkLobbyPlayer lp = go.GetComponent<NetworkLobbyPlayer>();
            lp.slot = (byte)slot; lp.readyToBegin = false;
            lobbySlots[slot] = lp;
            NetworkServer.AddPlayerForConnection(conn, go, playerControllerId);
            lp.OnClientEnterLobby();
        }

        /// Starts the match once every player in a slot is ready and there are at least minPlayers of them.
        public void CheckReadyToBegin()
        {
            if (!InLobby) return;
            var players = lobbySlots.Where(p => p != null).ToArray();
            if (players.Length == 0 || players.Length < minPlayers || players.Any(p => !p.readyToBegin)) return;
            OnLobbyServerPlayersReady();
        }

        public override void ServerChangeScene(string sceneName)
        {
            foreach (NetworkLobbyPlayer p in lobbySlots.Where(p => p != null))
            {
                if (sceneName == LobbySceneName) p.readyToBegin = false;
                else p.OnClientExitLobby();
            }
            base.ServerChangeScene(sceneName);
        }

        public override void OnServerSceneChanged(string sceneName)
        {
            foreach (NetworkLobbyPlayer p in lobbySlots.Where(p => p != null).ToArray())
            {
                NetworkConnection conn = p.connectionToClient;
                if (conn == null) continue;
                if (sceneName == LobbySceneName)
                {
                    NetworkServer.ReplacePlayerForConnection(conn, p.gameObject, p.playerControllerId);
                    p.OnClientEnterLobby();
                }
                else SceneLoadedForPlayer(conn, p);
            }
            OnLobbyServerSceneChanged(sceneName);
        }

        void SceneLoadedForPlayer(NetworkConnection conn, NetworkLobbyPlayer lobbyPlayer)
        {
            short controllerId = lobbyPlayer.playerControllerId;
            GameObject gamePlayer = OnLobbyServerCreateGamePlayer(conn, controllerId);
            if (gamePlayer == null)
            {
                GameObject prefab = gamePlayerPrefab != null ? gamePlayerPrefab : playerPrefab;
                if (prefab == null) { Debug.LogError("NetworkLobbyManager: no gamePlayerPrefab to create the game player from."); return; }
                gamePlayer = Instantiate(prefab, Vector3.zero, Quaternion.identity);
                gamePlayer.SetActive(true);
            }
            if (!OnLobbyServerSceneLoadedForPlayer(lobbyPlayer.gameObject, gamePlayer)) return;
            NetworkServer.ReplacePlayerForConnection(conn, gamePlayer, controllerId);
        }

        // The host's client enters the lobby scene with the server, so the client-side scene change adds no player.
        public override void OnClientSceneChanged(NetworkConnection conn)
        {
            ClientScene.Ready(conn);
            if (InLobby && !conn.playerControllers.Any(p => p.IsValid && p.gameObject != null)) ClientScene.AddPlayer(conn, 0);
            OnLobbyClientSceneChanged(conn);
        }

        public override void OnServerDisconnect(NetworkConnection conn)
        {
            foreach (PlayerController pc in conn.playerControllers)
            {
                NetworkLobbyPlayer lp = pc.gameObject != null ? pc.gameObject.GetComponent<NetworkLobbyPlayer>() : null;
                int i = System.Array.IndexOf(lobbySlots, lp);
                if (lp != null && i >= 0) lobbySlots[i] = null;
            }
            base.OnServerDisconnect(conn);
        }

        public virtual void OnLobbyStartHost() { }
        public virtual void OnLobbyStopHost() { }
        public virtual GameObject OnLobbyServerCreateLobbyPlayer(NetworkConnection conn, short playerControllerId) { return null; }
        public virtual GameObject OnLobbyServerCreateGamePlayer(NetworkConnection conn, short playerControllerId) { return null; }
        public virtual bool OnLobbyServerSceneLoadedForPlayer(GameObject lobbyPlayer, GameObject gamePlayer) { return true; }
        public virtual void OnLobbyServerPlayersReady() { ServerChangeScene(playScene); }
        public virtual void OnLobbyServerSceneChanged(string sceneName) { }
        public virtual void OnLobbyClientSceneChanged(NetworkConnection conn) { }
    }

    public class NetworkLobbyPlayer : NetworkBehaviour
    {
        [SerializeField] byte m_Slot;
        [SerializeField] bool m_ReadyToBegin;

        public byte slot { get { return m_Slot; } set { m_Slot = value; } }
        public bool readyToBegin { get { return m_ReadyToBegin; } set { m_ReadyToBegin = value; } }

        public void SendReadyToBeginMessage() { SetReady(true); }
        public void SendNotReadyToBeginMessage() { SetReady(false); }

        /// The host's client tells its own server; the server marks the slot and checks whether the match can start.
        void SetReady(bool ready)
        {
            if (!isLocalPlayer) { Debug.LogWarning("NetworkLobbyPlayer: only the local player can change its ready state."); return; }
            readyToBegin = ready;
            OnClientReady(ready);
            if (NetworkManager.singleton is NetworkLobbyManager lobby) lobby.CheckReadyToBegin();
        }

        public virtual void OnClientEnterLobby() { }
        public virtual void OnClientExitLobby() { }
        public virtual void OnClientReady(bool readyState) { }
    }
}
