// Stand-in for Photon PUN 1 (PhotonView, RPCs back to the local player and to other players' copies, PhotonStream and PhotonMessageInfo).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public interface IPunObservable
{
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}

public struct PhotonMessageInfo
{
    public PhotonMessageInfo(PhotonPlayer player, double timestamp, PhotonView view) { sender = player; this.timestamp = timestamp; photonView = view; }
    public readonly PhotonPlayer sender;
    public readonly double timestamp;
    public readonly PhotonView photonView;
    public override string ToString() { return string.Format("[PhotonMessageInfo: Sender='{0}' Senttime={1}]", sender, timestamp); }
}

public class PhotonStream
{
    readonly List<object> data;
    int read;

    public PhotonStream(bool write, object[] incomingData)
    {
        isWriting = write;
        data = incomingData == null ? new List<object>() : new List<object>(incomingData);
    }
    public bool isWriting { get; private set; }
    public void SendNext(object obj)
    {
        if (!isWriting) { Debug.LogError("Error: you cannot write/send to a stream that is in read mode"); return; }
        data.Add(obj);
    }
    public object ReceiveNext()
    {
        if (isWriting) { Debug.LogError("Error: you cannot read this stream that you are writing!"); return null; }
        return read < data.Count ? data[read++] : null;
    }
}

public class PhotonView : UnityEngine.MonoBehaviour
{
    internal const int MaxViewIds = 1000;
    internal static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
    /// Other players' copies of this client's views (PhotonNetwork.TestServer.AddCopy).
    internal static readonly List<PhotonView> copies = new List<PhotonView>();
    [SerializeField] internal int viewIdField;
    [SerializeField] internal bool remoteCopy;

    public int ownerId;
    public int group;
    public int instantiationId;
    public ViewSynchronization synchronization;
    public List<Component> ObservedComponents = new List<Component>();

    public object[] instantiationData { get; internal set; }
    public int viewID { get { return viewIdField; } set { viewIdField = value; if (value != 0) views[value] = this; } }
    public PhotonPlayer owner { get { return PhotonPlayer.Find(ownerId); } }
    public bool isMine { get { return !remoteCopy && PhotonNetwork.inRoom && (ownerId == PhotonNetwork.player.ID || (ownerId == 0 || owner == null) && PhotonNetwork.isMasterClient); } }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (!CanSend(methodName)) return;
        bool viaServer = target == PhotonTargets.AllViaServer || target == PhotonTargets.AllBufferedViaServer;
        // The other players' copies get it from the server, on its next frame.
        if (!remoteCopy && target != PhotonTargets.MasterClient)
            foreach (PhotonView copy in copies.Where(c => c != null && c.viewIdField == viewIdField).ToArray())
                PhotonNetwork.Later(() => { if (copy != null) copy.Execute(methodName, parameters); });
        // Buffered targets act as their plain forms here; PUN also keeps a buffered call in the
        // room's cache and replays it to players who join later.
        bool toMe = target == PhotonTargets.All || target == PhotonTargets.AllBuffered || viaServer || (target == PhotonTargets.MasterClient && PhotonNetwork.isMasterClient);
        if (!toMe) return;
        if (viaServer) PhotonNetwork.Later(() => { if (this != null) Execute(methodName, parameters); });
        else Execute(methodName, parameters);
    }

    bool CanSend(string methodName)
    {
        if (!PhotonNetwork.inRoom) { Debug.LogWarning("RPCs can only be sent in rooms. Call of \"" + methodName + "\" gets executed locally only, if at all."); return false; }
        if (viewID == 0) { Debug.LogError("Illegal view ID:0 method: " + methodName + " GO:" + gameObject.name); return false; }
        return true;
    }

    /// Runs the [PunRPC] method of that name on this object's scripts, with an optional trailing PhotonMessageInfo.
    void Execute(string methodName, object[] parameters)
    {
        parameters = parameters ?? new object[0];
        // The timestamp is taken when the method runs, so a via-server call carries the later
        // frame's time; PUN stamps the time the call was sent.
        var info = new PhotonMessageInfo(PhotonNetwork.player, PhotonNetwork.time, this);
        bool found = false;
        foreach (var mb in GetComponents<UnityEngine.MonoBehaviour>())
            foreach (MethodInfo m in PunReflection.Find(mb.GetType(), methodName))
            {
                if (m.GetCustomAttribute<PunRPC>() == null) continue;
                ParameterInfo[] ps = m.GetParameters();
                object[] args = parameters;
                if (ps.Length == parameters.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo)) args = parameters.Concat(new object[] { info }).ToArray();
                if (ps.Length != args.Length) continue;
                bool fits = true;
                for (int i = 0; i < ps.Length && fits; i++)
                    fits = args[i] == null ? !ps[i].ParameterType.IsValueType : ps[i].ParameterType.IsInstanceOfType(args[i]);
                if (!fits) continue;
                found = true;
                PunReflection.Call(mb, m, args);
                break;
            }
        if (!found)
            Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with the [PunRPC](C#) or @PunRPC(JS) property! Args: " + string.Join(", ", parameters.Select(p => p == null ? "null" : p.GetType().Name)));
    }

    /// Writes the observed scripts' state as the owner does each send; nobody else is in the room to read it.
    internal void SerializeObserved()
    {
        // Every mode but Off writes the full state on each send here; PUN's UnreliableOnChange
        // stops sending unchanged data, and ReliableDeltaCompressed sends only what changed.
        if (synchronization == ViewSynchronization.Off || ObservedComponents == null) return;
        var stream = new PhotonStream(true, null);
        var info = new PhotonMessageInfo(PhotonNetwork.player, PhotonNetwork.time, this);
        foreach (Component c in ObservedComponents)
            if (c is UnityEngine.MonoBehaviour mb && mb != null) PunReflection.Invoke(mb, "OnPhotonSerializeView", new object[] { stream, info });
    }

    void OnDestroy() { if (viewIdField != 0 && views.TryGetValue(viewIdField, out var v) && v == this) views.Remove(viewIdField); }
}
