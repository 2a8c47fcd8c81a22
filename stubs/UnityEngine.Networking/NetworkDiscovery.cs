// Stand-in for UnityEngine.Networking (UNET: NetworkDiscovery, LAN broadcasts kept inside this process).
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public struct NetworkBroadcastResult
    {
        public string serverAddress;
        public byte[] broadcastData;
    }

    public class NetworkDiscovery : MonoBehaviour
    {
        /// The address a receiver sees for a sender on this machine: UNET reports IPv4 senders in IPv6-mapped form.
        public const string LoopbackAddress = "::ffff:127.0.0.1";
        const int MaxBroadcastMsgSize = 1024;
        internal static NetworkDiscovery broadcaster;
        static readonly List<NetworkDiscovery> listeners = new List<NetworkDiscovery>();
        /// Other devices' broadcasts (the host's `other lan`): heard here, though not this machine's transport's own.
        static readonly List<NetworkDiscovery> otherDevices = new List<NetworkDiscovery>();
        static int nextHostId;

        public int broadcastPort = 47777;
        public int broadcastKey = 2222;
        public int broadcastVersion = 1;
        public int broadcastSubVersion = 1;
        public int broadcastInterval = 1000;
        public bool useNetworkManager;
        public string broadcastData = "HELLO";

        bool initialized;
        float nextSend;

        public int hostId { get; private set; } = -1;
        public bool running { get; private set; }
        public bool isServer { get; private set; }
        public bool isClient { get; private set; }
        public Dictionary<string, NetworkBroadcastResult> broadcastsReceived { get; private set; }

        static NetworkDiscovery()
        {
            EngineLoop.OnUpdate += Broadcast;
            EngineLoop.OnReset += () => { broadcaster = null; listeners.Clear(); otherDevices.Clear(); nextHostId = 0; };
        }

        public bool Initialize()
        {
            if (broadcastData.Length >= MaxBroadcastMsgSize / 2) { Debug.LogError("NetworkDiscovery Initialize - data too large. max is " + MaxBroadcastMsgSize / 2); return false; }
            if (useNetworkManager && NetworkManager.singleton != null)
                broadcastData = "NetworkManager:" + NetworkManager.singleton.networkAddress + ":" + NetworkManager.singleton.networkPort;
            initialized = true;
            return true;
        }

        /// Listens on broadcastPort; every listener of this process hears the broadcasts.
        public bool StartAsClient()
        {
            if (hostId != -1 || running) { Debug.LogWarning("NetworkDiscovery StartAsClient already started"); return false; }
            if (!initialized) { Debug.LogError("NetworkDiscovery StartAsClient, NetworkDiscovery is not initialized"); return false; }
            hostId = nextHostId++;
            listeners.Add(this);
            broadcastsReceived = new Dictionary<string, NetworkBroadcastResult>();
            running = true; isClient = true;
            return true;
        }

        public bool StartAsServer() { return StartAsServer(false); }

        /// A server of another device: this machine's own broadcast can run beside it.
        public bool StartAsOtherDevice() { return StartAsServer(true); }

        bool StartAsServer(bool otherDevice)
        {
            if (hostId != -1 || running) { Debug.LogWarning("NetworkDiscovery StartAsServer already started"); return false; }
            if (!initialized) { Debug.LogError("NetworkDiscovery StartAsServer, NetworkDiscovery is not initialized"); return false; }
            if (broadcaster != null && !otherDevice) { Debug.LogError("NetworkDiscovery StartBroadcast failed err: a broadcast is already running"); return false; }
            hostId = nextHostId++;
            if (otherDevice) otherDevices.Add(this); else broadcaster = this;
            nextSend = Time.unscaledTime;
            running = true; isServer = true;
            return true;
        }

        public void StopBroadcast()
        {
            if (hostId == -1) { Debug.LogError("NetworkDiscovery StopBroadcast not initialized"); return; }
            if (!running) { Debug.LogWarning("NetworkDiscovery StopBroadcast not started"); return; }
            if (isServer && broadcaster == this) broadcaster = null;
            otherDevices.Remove(this);
            listeners.Remove(this);
            hostId = -1; running = false; isServer = false; isClient = false;
            broadcastsReceived = null;
        }

        public virtual void OnReceivedBroadcast(string fromAddress, string data) { }

        void OnDestroy() { if (running) StopBroadcast(); }

        /// Every broadcastInterval ms each server's data reaches each listener of this process on the same port, key and version.
        static void Broadcast()
        {
            if (!broadcaster) broadcaster = null;
            otherDevices.RemoveAll(d => !d);
            if (broadcaster != null) Broadcast(broadcaster);
            for (int i = 0; i < otherDevices.Count; i++) Broadcast(otherDevices[i]);
        }

        static void Broadcast(NetworkDiscovery s)
        {
            if (Time.unscaledTime + 1e-4f < s.nextSend) return;
            s.nextSend += Mathf.Max(0.001f, s.broadcastInterval / 1000f);
            foreach (NetworkDiscovery c in listeners.ToArray())
            {
                if (!c || !c.running || !c.isActiveAndEnabled || c.broadcastPort != s.broadcastPort || c.broadcastKey != s.broadcastKey
                    || c.broadcastVersion != s.broadcastVersion || c.broadcastSubVersion != s.broadcastSubVersion) continue;
                string data = s.broadcastData;
                // In this stub every entry is keyed by the one loopback address, so servers of
                // this process overwrite each other's entry in a listener's broadcastsReceived. In
                // UNET each sender is keyed by its own address.
                c.broadcastsReceived[LoopbackAddress] = new NetworkBroadcastResult { serverAddress = LoopbackAddress, broadcastData = System.Text.Encoding.Unicode.GetBytes(data) };
                try { c.OnReceivedBroadcast(LoopbackAddress, data); }
                catch (System.Exception e) { EngineLoop.ReportException(e); }
            }
        }
    }
}
