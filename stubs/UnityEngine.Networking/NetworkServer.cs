// Stand-in for UnityEngine.Networking (UNET: the server, the host's local client and their connections, in one process).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace UnityEngine.Networking
{
    public class NetworkConnection
    {
        public int hostId = -1;
        public int connectionId = -1;
        public bool isReady;
        public string address;
        public bool isConnected { get; internal set; }
        public List<PlayerController> playerControllers { get; } = new List<PlayerController>();
        internal bool isLocal;

        /// A message from the server to this connection's client: the host's own client reads it on its next update.
        internal void Deliver(byte[] bytes)
        {
            if (isLocal && isConnected) NetworkClient.Later(() => NetworkBehaviour.Dispatch(bytes));
        }
        public virtual void Disconnect()
        {
            isConnected = false; isReady = false;
            if (isLocal) NetworkManager.LocalDisconnected(this);
        }
        public override string ToString() { return string.Format("hostId: {0} connectionId: {1} isReady: {2}", hostId, connectionId, isReady); }
    }

    public class NetworkClient
    {
        const float ConnectTimeout = 20f; // UNET's 2000 ms times its 10 attempts
        static readonly List<NetworkClient> clients = new List<NetworkClient>();

        public static bool active { get; internal set; }
        public NetworkConnection connection { get; internal set; }
        public bool isConnected { get { return connection != null && connection.isConnected; } }

        static NetworkClient()
        {
            EngineLoop.OnReset += () => { clients.Clear(); active = false; };
        }

        public NetworkClient() { clients.Add(this); active = true; }

        internal static void Later(Action a) { EngineLoop.Delay(0f, a); }

        /// Nothing leaves this machine: no host answers a remote address, so the attempt ends in a disconnect.
        public void Connect(string serverIp, int serverPort)
        {
            connection = new NetworkConnection { connectionId = 0, address = serverIp };
            NetworkClient self = this;
            float until = Time.unscaledTime + ConnectTimeout;
            Action wait = null;
            wait = () =>
            {
                if (!clients.Contains(self)) return;
                if (Time.unscaledTime < until) { Later(wait); return; }
                Debug.LogError("UNet Client Disconnect Error: Timeout");
                NetworkManager.RemoteConnectFailed(self);
            };
            Later(wait);
        }

        public void Disconnect() { if (connection != null && connection.isConnected) connection.Disconnect(); }
        public void Shutdown()
        {
            clients.Remove(this);
            if (connection != null) connection.isConnected = false;
            active = clients.Count > 0;
        }
    }

    public static class ClientScene
    {
        public static NetworkConnection readyConnection { get; internal set; }
        public static bool ready { get { return readyConnection != null && readyConnection.isReady; } }

        public static bool Ready(NetworkConnection conn)
        {
            if (conn == null) { Debug.LogError("Ready() called with invalid connection object: conn=null"); return false; }
            readyConnection = conn;
            // For a connection other than the host's local one, this stub sends nothing and
            // returns false, while UNET sends the ready message to the server and returns true.
            if (!conn.isLocal) return false;
            if (NetworkManager.singleton != null) NetworkManager.singleton.OnServerReady(conn);
            else NetworkServer.SetClientReady(conn);
            return true;
        }
        public static bool AddPlayer(NetworkConnection readyConn, short playerControllerId)
        {
            if (readyConn == null || !readyConn.isReady) { Debug.LogError("Must call AddPlayer() with a connection the first time to become ready."); return false; }
            if (readyConn.playerControllers.Any(p => p.playerControllerId == playerControllerId && p.gameObject != null)) { Debug.LogError("ClientScene::AddPlayer: playerControllerId of " + playerControllerId + " already in use."); return false; }
            // With no NetworkManager this stub does nothing yet still returns true; UNET sends an
            // add-player message to the server rather than calling the manager directly.
            if (NetworkManager.singleton != null) NetworkManager.singleton.OnServerAddPlayer(readyConn, playerControllerId);
            return true;
        }
    }

    public static class NetworkServer
    {
        static readonly List<NetworkConnection> conns = new List<NetworkConnection>();
        static readonly Dictionary<NetworkInstanceId, NetworkIdentity> spawned = new Dictionary<NetworkInstanceId, NetworkIdentity>();
        static readonly List<NetworkIdentity> copies = new List<NetworkIdentity>();
        static uint nextNetId = 1;

        public static bool active { get; private set; }
        public static bool localClientActive { get; private set; }
        public static Dictionary<NetworkInstanceId, NetworkIdentity> objects { get { return spawned; } }

        static NetworkServer()
        {
            EngineLoop.OnLateUpdate += SerializeDirty;
            EngineLoop.OnReset += () =>
            {
                active = localClientActive = false; conns.Clear(); spawned.Clear(); copies.Clear(); nextNetId = 1;
                ClientScene.readyConnection = null;
            };
        }

        public static bool Listen(int serverPort)
        {
            // This stub ignores the port and opens no socket, while UNET's Listen binds the port
            // and returns false if that fails.
            active = true;
            return true;
        }

        /// The host's local client: a connection that never leaves the process.
        internal static NetworkConnection AddLocalClient()
        {
            var conn = new NetworkConnection { connectionId = 0, hostId = -1, address = "localClient", isLocal = true, isConnected = true };
            conns.Add(conn);
            localClientActive = true;
            return conn;
        }

        public static void Shutdown()
        {
            foreach (NetworkIdentity id in spawned.Values.ToArray())
            {
                if (id == null) continue;
                CallAll(id, b => b.OnNetworkDestroy());
                if (!id.sceneObject) Object.Destroy(id.gameObject);
            }
            spawned.Clear();
            foreach (NetworkIdentity copy in copies) if (copy != null) Object.Destroy(copy.gameObject);
            copies.Clear();
            foreach (NetworkConnection c in conns) { c.isConnected = false; c.isReady = false; }
            conns.Clear();
            active = localClientActive = false;
        }

        public static void SetClientReady(NetworkConnection conn) { if (conn != null) conn.isReady = true; }
        public static void SetAllClientsNotReady() { foreach (NetworkConnection c in conns) c.isReady = false; }

        /// Spawns the scene's objects that carry a NetworkIdentity and are not yet spawned.
        public static bool SpawnObjects()
        {
            if (!active) return false;
            foreach (NetworkIdentity id in Object.FindObjectsOfType<NetworkIdentity>())
                if (!id.Spawned) { id.sceneObject = true; SpawnObject(id.gameObject, false); }
            return true;
        }

        static void SpawnObject(GameObject obj, bool player)
        {
            if (!active) { Debug.LogError("SpawnObject for " + obj + ", NetworkServer is not active. Cannot spawn objects without an active server."); return; }
            NetworkIdentity id = obj != null ? obj.GetComponent<NetworkIdentity>() : null;
            if (id == null) { Debug.LogError("SpawnObject " + obj + " has no NetworkIdentity. Please add a NetworkIdentity to " + obj); return; }
            if (id.Spawned) return;
            id.id = new NetworkInstanceId(nextNetId++);
            spawned[id.id] = id;
            if (!player) { id.owner = null; id.controllerId = -1; id.localPlayer = false; }
            CallAll(id, b => b.OnStartServer());
            if (!id.isClient) return;
            CallAll(id, b => b.OnStartClient());
            if (id.isLocalPlayer) CallAll(id, b => b.OnStartLocalPlayer());
            if (id.hasAuthority && id.localPlayerAuthority) CallAll(id, b => b.OnStartAuthority());
        }

        static void CallAll(NetworkIdentity id, Action<NetworkBehaviour> call)
        {
            foreach (NetworkBehaviour b in id.GetComponents<NetworkBehaviour>())
            {
                try { call(b); }
                catch (Exception e) { EngineLoop.ReportException(e); }
            }
        }

        public static void Destroy(GameObject obj)
        {
            NetworkIdentity id = obj != null ? obj.GetComponent<NetworkIdentity>() : null;
            if (id == null || !id.Spawned) { if (obj != null) Debug.Log("NetworkServer.Destroy: " + obj + " is not spawned."); return; }
            // UNET also sends a destroy message to the clients; here the only notice is these
            // OnNetworkDestroy calls on the object's own scripts.
            CallAll(id, b => b.OnNetworkDestroy());
            spawned.Remove(id.id);
            if (id.owner != null) id.owner.playerControllers.RemoveAll(p => p.gameObject == obj);
            id.localPlayer = false;
            Object.Destroy(obj);
        }

        public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
        {
            NetworkIdentity id = player != null ? player.GetComponent<NetworkIdentity>() : null;
            if (id == null) { Debug.Log("AddPlayer: playerGameObject has no NetworkIdentity. Please add a NetworkIdentity to " + player); return false; }
            if (conn.playerControllers.Any(p => p.playerControllerId == playerControllerId && p.gameObject != null))
            {
                Debug.Log("AddPlayer: player object already exists for playerControllerId of " + playerControllerId);
                return false;
            }
            conn.playerControllers.RemoveAll(p => p.playerControllerId == playerControllerId);
            return SetPlayer(conn, player, id, playerControllerId);
        }

        public static bool ReplacePlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
        {
            NetworkIdentity id = player != null ? player.GetComponent<NetworkIdentity>() : null;
            if (id == null) { Debug.LogError("ReplacePlayer: playerGameObject has no NetworkIdentity. Please add a NetworkIdentity to " + player); return false; }
            foreach (PlayerController old in conn.playerControllers.Where(p => p.playerControllerId == playerControllerId).ToArray())
            {
                if (old.unetView != null) old.unetView.localPlayer = false;
                conn.playerControllers.Remove(old);
            }
            return SetPlayer(conn, player, id, playerControllerId);
        }

        static bool SetPlayer(NetworkConnection conn, GameObject player, NetworkIdentity id, short playerControllerId)
        {
            conn.playerControllers.Add(new PlayerController { playerControllerId = playerControllerId, unetView = id, gameObject = player });
            id.owner = conn; id.controllerId = playerControllerId; id.localPlayer = conn.isLocal;
            if (!id.Spawned) id.sceneObject = false;
            if (id.Spawned)
            {
                if (id.isLocalPlayer) CallAll(id, b => b.OnStartLocalPlayer());
                return true;
            }
            SpawnObject(player, true);
            return true;
        }

        public static GameObject FindLocalObject(NetworkInstanceId netId)
        {
            return spawned.TryGetValue(netId, out var id) && id != null ? id.gameObject : null;
        }

        /// To every ready client: in one process that is the host's own client, and the copies another client holds.
        internal static void SendToReady(byte[] bytes)
        {
            foreach (NetworkConnection c in conns) if (c.isReady) c.Deliver(bytes);
            copies.RemoveAll(c => c == null);
            foreach (NetworkIdentity copy in copies.ToArray()) NetworkClient.Later(() => { if (copy != null) NetworkBehaviour.Dispatch(bytes, copy); });
        }

        /// The test hook: another client on the LAN, holding its copy of a spawned object.
        public static class TestClient
        {
            /// That client's copy of the object, made from the same prefab: it has the object's netId, is no local player
            /// and has no authority, and the RPCs and events the server sends run on it.
            public static GameObject AddCopy(GameObject prefab, GameObject original)
            {
                NetworkIdentity from = prefab.GetComponent<NetworkIdentity>();
                NetworkInstanceId keep = from.id;
                from.id = original.GetComponent<NetworkIdentity>().netId; from.remoteCopy = true;
                GameObject go = Object.Instantiate(prefab, original.transform.position, original.transform.rotation);
                from.id = keep; from.remoteCopy = false;
                NetworkIdentity copy = go.GetComponent<NetworkIdentity>();
                copies.Add(copy);
                CallAll(copy, b => b.OnStartClient());
                return go;
            }
        }

        /// Each frame, the scripts with dirty SyncVars write their changes, as for remote clients. The host's client
        /// shares the server's objects, so nothing here reads them back (as in UNET, where hooks run on the host's setter).
        static void SerializeDirty()
        {
            if (!active) return;
            foreach (var pair in spawned.ToArray())
            {
                NetworkIdentity id = pair.Value;
                if (id == null) { spawned.Remove(pair.Key); continue; }
                foreach (NetworkBehaviour b in id.GetComponents<NetworkBehaviour>())
                {
                    if (b.DirtyBits == 0 || Time.unscaledTime - b.lastSendTime < b.GetNetworkSendInterval()) continue;
                    var w = new NetworkWriter();
                    w.StartMessage(NetworkBehaviour.MsgUpdateVars);
                    w.Write(id.netId);
                    try { b.OnSerialize(w, false); }
                    catch (Exception e) { EngineLoop.ReportException(e); }
                    // In this stub the finished message goes to no connection, while UNET sends
                    // each object's SyncVar update to the clients observing it.
                    w.FinishMessage();
                    b.ClearAllDirtyBits();
                }
            }
        }
    }
}
