// Stand-in for UnityEngine.Networking (UNET: NetworkManager in host mode, the server and its client in this process).
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine.Networking
{
    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton;
        public static string networkSceneName = "";

        public string networkAddress = "localhost";
        public int networkPort = 7777;
        public bool dontDestroyOnLoad = true;
        public bool autoCreatePlayer = true;
        public GameObject playerPrefab;
        public string offlineScene = "";
        public string onlineScene = "";
        public NetworkClient client;
        public bool isNetworkActive;

        static bool sceneHooked;
        bool clientConnected;

        static NetworkManager() { EngineLoop.OnReset += () => { singleton = null; networkSceneName = ""; sceneHooked = false; }; }

        void Awake() { InitializeSingleton(); }

        void InitializeSingleton()
        {
            if (singleton != null && singleton != this && dontDestroyOnLoad) { Destroy(gameObject); return; }
            singleton = this;
            if (dontDestroyOnLoad) DontDestroyOnLoad(gameObject);
        }

        public NetworkClient StartHost()
        {
            if (NetworkServer.active) { Debug.LogWarning("StartHost: a server is already running."); return null; }
            OnStartHost();
            if (!StartServerOnly()) return null;
            client = new NetworkClient();
            NetworkConnection conn = NetworkServer.AddLocalClient();
            client.connection = conn;
            OnStartClient(client);
            NetworkClient.Later(() =>
            {
                if (!conn.isConnected) return;
                clientConnected = true;
                OnServerConnect(conn);
                OnClientConnect(conn);
                if (HasOnlineScene && SceneManager.GetActiveScene().name == networkSceneName) OnClientSceneChanged(conn);
            });
            return client;
        }

        bool StartServerOnly()
        {
            if (singleton == null) singleton = this;
            OnStartServer();
            if (!NetworkServer.Listen(networkPort)) { Debug.LogError("StartServer listen failed."); return false; }
            isNetworkActive = true;
            if (string.IsNullOrEmpty(networkSceneName)) networkSceneName = SceneManager.GetActiveScene().name;
            if (HasOnlineScene && onlineScene != SceneManager.GetActiveScene().name) ServerChangeScene(onlineScene);
            else NetworkServer.SpawnObjects();
            return true;
        }

        /// A client of a host elsewhere: nothing leaves this machine, so the connection times out.
        public NetworkClient StartClient()
        {
            if (singleton == null) singleton = this;
            isNetworkActive = true;
            client = new NetworkClient();
            OnStartClient(client);
            client.Connect(networkAddress, networkPort);
            return client;
        }

        public void StopHost()
        {
            OnStopHost();
            StopServer();
            StopClient();
        }

        public void StopServer()
        {
            if (!NetworkServer.active) return;
            OnStopServer();
            NetworkServer.Shutdown();
            isNetworkActive = false;
            if (!string.IsNullOrEmpty(offlineScene)) LoadOffline();
        }

        public void StopClient()
        {
            OnStopClient();
            if (client != null) { client.Disconnect(); client.Shutdown(); client = null; }
            clientConnected = false;
            ClientScene.readyConnection = null;
            isNetworkActive = false;
            if (!string.IsNullOrEmpty(offlineScene) && SceneManager.GetActiveScene().name != offlineScene) LoadOffline();
        }

        void LoadOffline() { networkSceneName = ""; SceneManager.LoadScene(offlineScene); }

        public virtual void ServerChangeScene(string newSceneName)
        {
            if (string.IsNullOrEmpty(newSceneName)) { Debug.LogError("ServerChangeScene empty scene name"); return; }
            NetworkServer.SetAllClientsNotReady();
            networkSceneName = newSceneName;
            if (!sceneHooked) { sceneHooked = true; SceneManager.sceneLoaded += SceneLoaded; }
            // UNET loads the new scene asynchronously and sends its name to the connected clients.
            // This stub only calls LoadNetworkScene and sends nothing, and the host's client
            // follows the change through SceneLoaded.
            LoadNetworkScene(newSceneName);
        }

        /// How a scene change loads the new scene: UNET's replaces the open scenes.
        protected virtual void LoadNetworkScene(string sceneName) { SceneManager.LoadScene(sceneName); }

        static void SceneLoaded(Scene scene, LoadSceneMode mode)
        {
            NetworkManager m = singleton;
            if (m == null || !NetworkServer.active || scene.name != networkSceneName) return;
            NetworkServer.SpawnObjects();
            m.OnServerSceneChanged(scene.name);
            if (m.clientConnected && m.client != null && m.client.isConnected) m.OnClientSceneChanged(m.client.connection);
        }

        internal static void LocalDisconnected(NetworkConnection conn)
        {
            if (singleton == null) return;
            singleton.OnServerDisconnect(conn);
            singleton.OnClientDisconnect(conn);
        }

        internal static void RemoteConnectFailed(NetworkClient c)
        {
            if (singleton != null && singleton.client == c) singleton.OnClientDisconnect(c.connection);
            else c.Shutdown();
        }

        // Server callbacks
        public virtual void OnServerConnect(NetworkConnection conn) { }
        public virtual void OnServerDisconnect(NetworkConnection conn)
        {
            foreach (PlayerController p in conn.playerControllers.ToArray()) if (p.gameObject != null) NetworkServer.Destroy(p.gameObject);
        }
        public virtual void OnServerReady(NetworkConnection conn) { NetworkServer.SetClientReady(conn); }
        public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
        {
            if (playerPrefab == null) { Debug.LogError("The PlayerPrefab is empty on the NetworkManager. Please setup a PlayerPrefab object."); return; }
            if (playerPrefab.GetComponent<NetworkIdentity>() == null) { Debug.LogError("The PlayerPrefab does not have a NetworkIdentity. Please add a NetworkIdentity to the player prefab."); return; }
            // The player always starts at the origin in this stub. UNET's default places it at a
            // registered start position when there is one.
            GameObject player = Instantiate(playerPrefab, Vector3.zero, Quaternion.identity);
            player.SetActive(true);
            NetworkServer.AddPlayerForConnection(conn, player, playerControllerId);
        }
        public virtual void OnServerSceneChanged(string sceneName) { }

        // Client callbacks
        bool HasOnlineScene { get { return !string.IsNullOrEmpty(onlineScene) && onlineScene != offlineScene; } }

        public virtual void OnClientConnect(NetworkConnection conn)
        {
            if (HasOnlineScene) return;
            ClientScene.Ready(conn);
            if (autoCreatePlayer) ClientScene.AddPlayer(conn, 0);
        }
        public virtual void OnClientDisconnect(NetworkConnection conn) { StopClient(); }
        public virtual void OnClientSceneChanged(NetworkConnection conn)
        {
            ClientScene.Ready(conn);
            if (autoCreatePlayer && !conn.playerControllers.Any(p => p.IsValid && p.gameObject != null)) ClientScene.AddPlayer(conn, 0);
        }

        // Start and stop
        public virtual void OnStartHost() { }
        public virtual void OnStartServer() { }
        public virtual void OnStartClient(NetworkClient client) { }
        public virtual void OnStopServer() { }
        public virtual void OnStopClient() { }
        public virtual void OnStopHost() { }
    }
}
