// Stand-in for UnityEngine.Networking (UNET: NetworkBehaviour and NetworkIdentity, with the weaver's internal API).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Networking
{
    public static class Channels { public const int DefaultReliable = 0; }

    public class NetworkBehaviour : MonoBehaviour
    {
        public delegate void CmdDelegate(NetworkBehaviour obj, NetworkReader reader);

        internal const short MsgRpc = 2, MsgCommand = 5, MsgSyncEvent = 7, MsgUpdateVars = 8;
        static readonly Dictionary<int, (short kind, Type type, CmdDelegate call)> invokers = new Dictionary<int, (short, Type, CmdDelegate)>();

        uint dirtyBits;
        internal float lastSendTime = -1000f;
        NetworkIdentity identity;

        NetworkIdentity Identity { get { return identity != null && identity.gameObject == gameObject ? identity : (identity = GetComponent<NetworkIdentity>()); } }

        public bool isServer { get { return Identity != null && Identity.isServer; } }
        public bool isLocalPlayer { get { return Identity != null && Identity.isLocalPlayer; } }
        public bool hasAuthority { get { return Identity != null && Identity.hasAuthority; } }
        public NetworkInstanceId netId { get { return Identity != null ? Identity.netId : NetworkInstanceId.Zero; } }
        public NetworkConnection connectionToServer { get { return Identity != null ? Identity.connectionToServer : null; } }
        public NetworkConnection connectionToClient { get { return Identity != null ? Identity.connectionToClient : null; } }
        public short playerControllerId { get { return Identity != null ? Identity.playerControllerId : (short)-1; } }

        // SyncVars
        protected bool syncVarHookGuard { get; set; }
        protected uint syncVarDirtyBits { get { return dirtyBits; } }
        internal uint DirtyBits { get { return dirtyBits; } }
        public void SetDirtyBit(uint dirtyBit) { dirtyBits |= dirtyBit; }
        public void ClearAllDirtyBits() { lastSendTime = Time.unscaledTime; dirtyBits = 0; }
        protected void SetSyncVar<T>(T value, ref T fieldValue, uint dirtyBit)
        {
            bool changed = value == null ? fieldValue != null : !value.Equals(fieldValue);
            if (!changed) return;
            SetDirtyBit(dirtyBit);
            fieldValue = value;
        }

        // The weaver's senders: the writer holds a whole message (size, type, hash, netId, arguments).
        protected void SendCommandInternal(NetworkWriter writer, int channelId, string cmdName)
        {
            if (!isLocalPlayer && !hasAuthority) { Debug.LogWarning("Trying to send command for object without authority."); return; }
            if (ClientScene.readyConnection == null) { Debug.LogError("Send command attempted with no client running [client=" + connectionToServer + "]."); return; }
            // The channelId and cmdName arguments go unused in this stub. UNET instead sends the
            // finished writer over ClientScene.readyConnection on the given channel.
            writer.FinishMessage();
            // The host's client hands the command to its own server at once.
            Dispatch(writer.ToArray());
        }

        protected void SendRPCInternal(NetworkWriter writer, int channelId, string rpcName)
        {
            if (!isServer) { Debug.LogWarning("ClientRpc call on un-spawned object"); return; }
            writer.FinishMessage();
            // This goes to every ready connection, whether or not that connection observes this
            // object, and channelId is ignored. UNET sends a ClientRpc only to the object's
            // observers, on the given channel.
            NetworkServer.SendToReady(writer.ToArray());
        }

        protected void SendEventInternal(NetworkWriter writer, int channelId, string eventName)
        {
            if (!NetworkServer.active) { Debug.LogWarning("SendEvent no server?"); return; }
            writer.FinishMessage();
            // A sync event likewise reaches every ready connection here, while UNET limits it to
            // the object's observers.
            NetworkServer.SendToReady(writer.ToArray());
        }

        protected static void RegisterCommandDelegate(Type invokeClass, int cmdHash, CmdDelegate func) { invokers[cmdHash] = (MsgCommand, invokeClass, func); }
        protected static void RegisterRPCDelegate(Type invokeClass, int cmdHash, CmdDelegate func) { invokers[cmdHash] = (MsgRpc, invokeClass, func); }
        protected static void RegisterEventDelegate(Type invokeClass, int cmdHash, CmdDelegate func) { invokers[cmdHash] = (MsgSyncEvent, invokeClass, func); }

        /// Reads a message's header and runs the registered delegate on the target object's script (or on that copy).
        internal static void Dispatch(byte[] bytes, NetworkIdentity copy = null)
        {
            var reader = new NetworkReader(bytes);
            reader.ReadUInt16();
            short kind = reader.ReadInt16();
            int hash = (int)reader.ReadPackedUInt32();
            NetworkInstanceId id = reader.ReadNetworkId();
            if (copy != null && copy.id != id) return;
            GameObject target = copy != null ? copy.gameObject : NetworkServer.FindLocalObject(id);
            if (target == null) { Debug.LogWarning("Did not find target for message type " + kind + " for netId " + id); return; }
            if (!invokers.TryGetValue(hash, out var inv) || inv.kind != kind) { Debug.LogError("Found no receiver for incoming message type " + kind + " [" + hash + "] on " + target + ", the server and client should have the same NetworkBehaviour instances [netId=" + id + "]."); return; }
            NetworkBehaviour behaviour = target.GetComponents<NetworkBehaviour>().FirstOrDefault(b => inv.type.IsInstanceOfType(b));
            if (behaviour == null) { Debug.LogError("Found no behaviour " + inv.type.Name + " for message [" + hash + "] on " + target); return; }
            try { inv.call(behaviour, reader); }
            catch (Exception e) { EngineLoop.ReportException(e); }
        }

        public virtual bool OnSerialize(NetworkWriter writer, bool initialState)
        {
            if (!initialState) writer.WritePackedUInt32(0);
            return false;
        }
        public virtual void OnDeserialize(NetworkReader reader, bool initialState) { if (!initialState) reader.ReadPackedUInt32(); }
        public virtual void OnNetworkDestroy() { }
        public virtual void OnStartServer() { }
        public virtual void OnStartClient() { }
        public virtual void OnStartLocalPlayer() { }
        public virtual void OnStartAuthority() { }
        public virtual int GetNetworkChannel() { return Channels.DefaultReliable; }
        public virtual float GetNetworkSendInterval() { return 0.1f; }
    }

    public sealed class PlayerController
    {
        public short playerControllerId = -1;
        public NetworkIdentity unetView;
        public GameObject gameObject;
        public bool IsValid { get { return playerControllerId != -1; } }
    }

    public sealed class NetworkIdentity : MonoBehaviour
    {
        [SerializeField] bool m_ServerOnly;
        [SerializeField] bool m_LocalPlayerAuthority;
        internal NetworkInstanceId id;
        internal NetworkConnection owner;
        internal bool localPlayer, sceneObject;
        internal short controllerId = -1;
        /// Another client's copy of a spawned object (NetworkServer.TestClient.AddCopy).
        internal bool remoteCopy;

        /// Spawned on this process's server: Instantiate copies the fields, so a copy is not spawned until it is.
        internal bool Spawned { get { return !id.IsEmpty() && NetworkServer.objects.TryGetValue(id, out var x) && ReferenceEquals(x, this); } }

        public NetworkInstanceId netId { get { return Spawned || remoteCopy ? id : NetworkInstanceId.Zero; } }
        public bool isServer { get { return Spawned && NetworkServer.active; } }
        public bool isClient { get { return remoteCopy || Spawned && NetworkServer.localClientActive && !m_ServerOnly; } }
        public bool isLocalPlayer { get { return isClient && localPlayer; } }
        public bool hasAuthority { get { return Spawned && (m_LocalPlayerAuthority ? owner != null && owner.isLocal : NetworkServer.active); } }
        public bool localPlayerAuthority { get { return m_LocalPlayerAuthority; } set { m_LocalPlayerAuthority = value; } }
        public NetworkConnection connectionToClient { get { return Spawned ? owner : null; } }
        public NetworkConnection connectionToServer { get { return isClient ? ClientScene.readyConnection : null; } }
        public short playerControllerId { get { return Spawned ? controllerId : (short)-1; } }
    }
}
