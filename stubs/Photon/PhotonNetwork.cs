// Stand-in for Photon PUN 1 (PhotonNetwork: a plain in-process game server for this one client; nothing leaves the machine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public static class PhotonNetwork
{
    public delegate void EventCallback(byte eventCode, object content, int senderId);

    const float TimeoutSeconds = 10f;
    static readonly List<Room> rooms = new List<Room>();
    static readonly List<GameObject> instantiated = new List<GameObject>();
    static ClientState state;
    static bool connectedFlag, inLobby;
    static int session, nextViewSub, serializeFrame;
    static float unreachableSince;
    static Room current;
    static PhotonPlayer local;

    public static string gameVersion;
    public static bool autoJoinLobby;
    public static int sendRateOnSerialize;
    public static TypedLobby lobby;
    public static AuthenticationValues AuthValues;
    public static HashSet<GameObject> SendMonoMessageTargets;
    public static EventCallback OnEventCall;
    public static List<FriendInfo> Friends;

    static PhotonNetwork()
    {
        ResetAll();
        EngineLoop.OnUpdate += Update;
        EngineLoop.OnReset += ResetAll;
    }

    static void ResetAll()
    {
        rooms.Clear(); instantiated.Clear(); PhotonView.views.Clear(); PhotonView.copies.Clear();
        state = ClientState.PeerCreated; connectedFlag = inLobby = false;
        session++; nextViewSub = serializeFrame = 0; unreachableSince = -1f; current = null;
        local = new PhotonPlayer(true, -1, "");
        gameVersion = ""; autoJoinLobby = true;
        sendRateOnSerialize = 10; lobby = TypedLobby.Default; AuthValues = null;
        // OnEventCall stays: its listeners are static ones, set once a process as a static constructor does.
        SendMonoMessageTargets = null; Friends = null;
    }

    // State
    public static bool connected { get { return connectedFlag; } }
    public static ClientState connectionStateDetailed { get { return state; } }
    public static bool insideLobby { get { return inLobby; } }
    public static bool inRoom { get { return state == ClientState.Joined; } }
    public static Room room { get { return current; } }
    public static PhotonPlayer player { get { return local; } }
    public static string playerName { get { return local.NickName; } set { local.NickName = value; } }
    public static PhotonPlayer masterClient { get { return current == null ? null : current.players.FirstOrDefault(p => p.ID == current.masterId); } }
    public static bool isMasterClient { get { return current != null && current.masterId == local.ID; } }
    public static PhotonPlayer[] playerList { get { return current == null ? new[] { local } : current.players.ToArray(); } }
    public static PhotonPlayer[] otherPlayers { get { return current == null ? new PhotonPlayer[0] : current.players.Where(p => !p.IsLocal).ToArray(); } }
    /// <summary>
    /// This reads the local unscaled clock; PUN's time is the server's clock, kept in step for
    /// every player in the room.
    /// </summary>
    public static double time { get { return Time.unscaledTime; } }
    static bool OnMaster { get { return connectedFlag && (state == ClientState.ConnectedToMaster || state == ClientState.JoinedLobby); } }

    /// <summary>
    /// PUN pings the cloud regions and connects to the fastest one; here no region is picked and
    /// the call connects like any other.
    /// </summary>
    public static bool ConnectToBestCloudServer(string gameVersion) { return Connect(gameVersion); }
    /// <summary>
    /// The region argument is ignored here, where PUN connects to that region's master server.
    /// </summary>
    public static bool ConnectToRegion(CloudRegionCode region, string gameVersion) { return Connect(gameVersion); }

    static bool Connect(string version)
    {
        if (state != ClientState.PeerCreated && state != ClientState.Disconnected)
        {
            Debug.LogWarning("Connect failed. Can only connect while in state 'Disconnected'. Current state: " + state);
            return false;
        }
        gameVersion = version; state = ClientState.ConnectingToMasterserver;
        Later(() =>
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                state = ClientState.Disconnected;
                Send("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
                Send("OnDisconnectedFromPhoton");
                return;
            }
            connectedFlag = true; unreachableSince = -1f;
            // Only AuthValues.UserId is read here; no authentication provider is asked, as PUN
            // would ask one when it is set.
            local.UserId = AuthValues != null && !string.IsNullOrEmpty(AuthValues.UserId) ? AuthValues.UserId : Guid.NewGuid().ToString();
            Send("OnConnectedToPhoton");
            Later(ArriveOnMaster);
        });
        return true;
    }

    static void ArriveOnMaster()
    {
        if (autoJoinLobby) { EnterLobby(lobby); return; }
        state = ClientState.ConnectedToMaster;
        Send("OnConnectedToMaster");
    }

    public static void Disconnect()
    {
        if (!connectedFlag && state != ClientState.ConnectingToMasterserver) return;
        session++;
        connectedFlag = false; state = ClientState.Disconnecting;
        Later(() => { DropConnection(); Send("OnDisconnectedFromPhoton"); });
    }

    static void DropConnection()
    {
        LeaveServerRoom();
        inLobby = false; connectedFlag = false; state = ClientState.Disconnected;
    }

    public static bool JoinLobby(TypedLobby typedLobby)
    {
        if (!OnMaster) { Debug.LogError("JoinLobby failed. Client is not on Master Server or not yet ready to call operations."); return false; }
        TypedLobby target = typedLobby ?? TypedLobby.Default;
        Later(() => EnterLobby(target));
        return true;
    }

    static void EnterLobby(TypedLobby target)
    {
        lobby = target; inLobby = true; state = ClientState.JoinedLobby;
        Send("OnJoinedLobby");
        // The room list arrives once, on joining the lobby; PUN keeps sending updates as rooms
        // change, but rooms that TestServer.AddRoom adds later bring no new
        // OnReceivedRoomListUpdate here.
        if (target.Type == LobbyType.Default) Send("OnReceivedRoomListUpdate");
    }

    /// The rooms the current lobby lists; only lobbies of the default type send a room list.
    public static RoomInfo[] GetRoomList()
    {
        if (!inLobby || lobby.Type != LobbyType.Default) return new RoomInfo[0];
        return rooms.Where(r => r.IsVisible && r.lobby.Same(lobby)).ToArray<RoomInfo>();
    }

    // Matchmaking
    public static bool CreateRoom(string roomName) { return CreateRoom(roomName, null, null); }
    /// <summary>
    /// The expectedUsers argument is ignored here, so no slots are held for expected players as PUN
    /// holds them.
    /// </summary>
    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby, string[] expectedUsers = null)
    {
        if (!StartOperation("CreateRoom")) return false;
        TypedLobby target = typedLobby ?? (inLobby ? lobby : TypedLobby.Default);
        Later(() =>
        {
            string name = string.IsNullOrEmpty(roomName) ? Guid.NewGuid().ToString() : roomName;
            if (rooms.Any(r => r.Name == name)) { Fail("OnPhotonCreateRoomFailed", 32766, "A game with the specified id already exist."); return; }
            var r2 = new Room(name, roomOptions, target);
            rooms.Add(r2);
            Enter(r2, true);
        });
        return true;
    }

    /// <summary>
    /// As in CreateRoom, expectedUsers is ignored here.
    /// </summary>
    public static bool JoinRoom(string roomName, string[] expectedUsers = null)
    {
        if (string.IsNullOrEmpty(roomName)) { Debug.LogError("JoinRoom failed. A roomname is required."); return false; }
        if (!StartOperation("JoinRoom")) return false;
        Later(() =>
        {
            Room r = rooms.FirstOrDefault(x => x.Name == roomName);
            if (r == null) { Fail("OnPhotonJoinRoomFailed", 32758, "Game does not exist"); return; }
            if (CanJoin(r, "OnPhotonJoinRoomFailed")) Enter(r, false);
        });
        return true;
    }

    /// This server keeps no inactive players, so there is never a place to return to.
    public static bool ReJoinRoom(string roomName)
    {
        if (!StartOperation("ReJoinRoom")) return false;
        Later(() =>
        {
            if (rooms.Any(x => x.Name == roomName)) Fail("OnPhotonJoinRoomFailed", 32748, "Rejoin failed: the user is not an inactive player of this room.");
            else Fail("OnPhotonJoinRoomFailed", 32758, "Game does not exist");
        });
        return true;
    }

    public static bool JoinRandomRoom() { return JoinRandomRoom(null, 0, MatchmakingMode.FillRoom, null, null); }
    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
    {
        return JoinRandomRoom(expectedCustomRoomProperties, expectedMaxPlayers, MatchmakingMode.FillRoom, null, null);
    }
    /// <summary>
    /// SerialMatching takes the first match here, as FillRoom does, while PUN's SerialMatching
    /// hands joiners to the rooms in turn; expectedUsers is ignored as well.
    /// </summary>
    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers, MatchmakingMode matchingType, TypedLobby typedLobby, string sqlLobbyFilter, string[] expectedUsers = null)
    {
        if (!StartOperation("JoinRandomRoom")) return false;
        TypedLobby target = typedLobby ?? (inLobby ? lobby : TypedLobby.Default);
        var expected = expectedCustomRoomProperties == null ? null : (Hashtable)expectedCustomRoomProperties.Clone();
        Later(() =>
        {
            List<Room> candidates;
            try
            {
                candidates = rooms.Where(r => r.lobby.Same(target) && r.IsOpen && r.IsVisible && (r.MaxPlayers == 0 || r.PlayerCount < r.MaxPlayers)
                    && (expectedMaxPlayers == 0 || r.MaxPlayers == expectedMaxPlayers)
                    && (expected == null || expected.Keys.All(k => k is string s && SqlFilter.Same(r.LobbyValue(s), expected[k])))
                    && (target.Type != LobbyType.SqlLobby || SqlFilter.Matches(sqlLobbyFilter, r))).ToList();
            }
            catch (FormatException e) { Fail("OnPhotonRandomJoinFailed", -2, "Invalid SQL filter: " + e.Message); return; }
            if (candidates.Count == 0) { Fail("OnPhotonRandomJoinFailed", 32760, "No match found"); return; }
            Enter(matchingType == MatchmakingMode.RandomMatching ? candidates[UnityEngine.Random.Range(0, candidates.Count)] : candidates[0], false);
        });
        return true;
    }

    static bool StartOperation(string op)
    {
        if (!OnMaster)
        {
            Debug.LogError(op + " failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster.");
            return false;
        }
        state = ClientState.Joining;
        return true;
    }

    static bool CanJoin(Room r, string callback)
    {
        if (!r.IsOpen) { Fail(callback, 32764, "Game closed"); return false; }
        if (r.MaxPlayers > 0 && r.PlayerCount >= r.MaxPlayers) { Fail(callback, 32765, "Game full"); return false; }
        return true;
    }

    static void Fail(string callback, int code, string message)
    {
        state = inLobby ? ClientState.JoinedLobby : ClientState.ConnectedToMaster;
        Send(callback, (object)new object[] { (short)code, message });
    }

    static void Enter(Room r, bool created)
    {
        local.ID = r.nextActorId++;
        r.players.Add(local);
        if (r.players.Count == 1 || !r.players.Any(p => p.ID == r.masterId)) r.masterId = local.ID;
        current = r; inLobby = false; state = ClientState.Joined;
        if (created) Send("OnCreatedRoom");
        Send("OnJoinedRoom");
    }

    /// <summary>
    /// The becomeInactive argument is ignored: the player is removed from the room here, while PUN
    /// can keep it as an inactive player for as long as the room's player TTL allows.
    /// </summary>
    public static bool LeaveRoom(bool becomeInactive = true)
    {
        if (!inRoom) { Debug.LogWarning("PhotonNetwork.LeaveRoom() called while not in a room. State: " + state); return false; }
        state = ClientState.Leaving;
        Later(() =>
        {
            LeaveServerRoom();
            state = ClientState.ConnectingToMasterserver;
            Send("OnLeftRoom");
            Later(ArriveOnMaster);
        });
        return true;
    }

    /// The server side of leaving: the player leaves the room, an empty room closes, this client's networked objects go.
    static void LeaveServerRoom()
    {
        if (current != null)
        {
            current.players.Remove(local);
            if (current.players.Count == 0) rooms.Remove(current);
            else if (current.masterId == local.ID) current.masterId = current.players.Min(p => p.ID);
        }
        foreach (GameObject go in instantiated) if (go != null) UnityEngine.Object.Destroy(go);
        instantiated.Clear();
        PhotonView.views.Clear(); PhotonView.copies.Clear();
        current = null; local.ID = -1;
    }

    public static bool SetMasterClient(PhotonPlayer masterClientPlayer)
    {
        if (!inRoom || masterClientPlayer == null) return false;
        Room r = current;
        Later(() =>
        {
            if (r != current || !r.players.Contains(masterClientPlayer) || r.masterId == masterClientPlayer.ID) return;
            r.masterId = masterClientPlayer.ID;
            Send("OnMasterClientSwitched", masterClientPlayer);
        });
        return true;
    }

    /// Nobody else is ever online on this server, so every friend is reported offline.
    public static bool FindFriends(string[] friendsToFind)
    {
        if (friendsToFind == null || !OnMaster) return false;
        string[] ids = (string[])friendsToFind.Clone();
        Later(() =>
        {
            Friends = ids.Select(id => new FriendInfo { UserId = id, IsOnline = false }).ToList();
            Send("OnUpdatedFriendList");
        });
        return true;
    }

    // Networked objects
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group) { return Instantiate(prefabName, position, rotation, group, null); }
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
    {
        if (!inRoom) { Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room. Current connectionStateDetailed: " + state); return null; }
        var prefab = Resources.Load<GameObject>(prefabName);
        if (prefab == null) { Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder (and not in a subfolder)"); return null; }
        PhotonView[] views = prefab.GetComponentsInChildren<PhotonView>(true);
        if (views.Length == 0) { Debug.LogError("Failed to Instantiate prefab:" + prefabName + ". Prefab must have a PhotonView component."); return null; }
        int owner = local.ID;
        // Sub-ids wrap back to the start after 999 here, while PUN stops with an error when a
        // player has no free view id left.
        int[] ids = views.Select(v => owner * PhotonView.MaxViewIds + 1 + (nextViewSub++ % (PhotonView.MaxViewIds - 1))).ToArray();
        return Spawn(prefab, position, rotation, group, data, ids, false);
    }

    /// PUN sets the ids on the prefab's views for the copy to take them, then clears them again. A remote copy (another
    /// player's view of this client's object) keeps the ids but is not this client's.
    static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation, byte group, object[] data, int[] ids, bool remoteCopy)
    {
        PhotonView[] views = prefab.GetComponentsInChildren<PhotonView>(true);
        for (int i = 0; i < views.Length; i++)
        {
            views[i].viewIdField = ids[i]; views[i].ownerId = local.ID; views[i].instantiationId = ids[0];
            views[i].instantiationData = data; views[i].group = group; views[i].remoteCopy = remoteCopy;
        }
        // Only this client's object is made; PUN also sends the instantiation to the other
        // players, which this stub leaves to TestServer.AddCopy.
        GameObject go = UnityEngine.Object.Instantiate(prefab, position, rotation);
        foreach (PhotonView v in views) { v.viewIdField = 0; v.ownerId = 0; v.instantiationId = 0; v.instantiationData = null; v.remoteCopy = false; }
        foreach (PhotonView v in go.GetComponentsInChildren<PhotonView>(true))
            if (remoteCopy) PhotonView.copies.Add(v); else PhotonView.views[v.viewID] = v;
        instantiated.Add(go);
        PhotonView first = go.GetComponent<PhotonView>() ?? go.GetComponentInChildren<PhotonView>(true);
        var info = new PhotonMessageInfo(local, time, first);
        foreach (var mb in go.GetComponents<UnityEngine.MonoBehaviour>()) PunReflection.Invoke(mb, "OnPhotonInstantiate", new object[] { info });
        return go;
    }

    // Events
    public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options)
    {
        if (!inRoom || eventCode >= 200) { Debug.LogWarning("RaiseEvent() failed. Your event is not being sent! Check if your are in a Room and the eventCode is below 200."); return false; }
        options = options ?? RaiseEventOptions.Default;
        bool toMe = options.TargetActors != null ? options.TargetActors.Contains(local.ID)
            : options.Receivers == ReceiverGroup.All || (options.Receivers == ReceiverGroup.MasterClient && isMasterClient);
        int sender = local.ID;
        if (toMe) Later(() => OnEventCall?.Invoke(eventCode, eventContent, sender));
        return true;
    }

    // The server's frame: queued operations and callbacks run on the next frame, in order.
    internal static void Later(Action a)
    {
        int s = session;
        EngineLoop.Delay(0f, () => { if (s == session) a(); });
    }

    static void Update()
    {
        // PUN times out when the server stops answering; here the timeout is ten seconds of Unity
        // reporting no network reachability.
        if (connectedFlag && Application.internetReachability == NetworkReachability.NotReachable)
        {
            if (unreachableSince < 0f) unreachableSince = Time.unscaledTime;
            else if (Time.unscaledTime - unreachableSince >= TimeoutSeconds)
            {
                session++;
                DropConnection();
                Send("OnConnectionFail", DisconnectCause.DisconnectByClientTimeout);
                Send("OnDisconnectedFromPhoton");
            }
        }
        else unreachableSince = -1f;
        if (inRoom && sendRateOnSerialize > 0 && ++serializeFrame >= Math.Max(1, (int)Math.Round(1f / (sendRateOnSerialize * EngineLoop.FrameTime))))
        {
            serializeFrame = 0;
            foreach (PhotonView v in PhotonView.views.Values.ToArray()) if (v != null && v.isMine) v.SerializeObserved();
        }
    }

    /// PUN's SendMonoMessage: every MonoBehaviour on the target objects (all active objects by default) that has the method.
    internal static void Send(string method, params object[] args)
    {
        IEnumerable<GameObject> targets = SendMonoMessageTargets != null && SendMonoMessageTargets.Count > 0
            ? SendMonoMessageTargets.ToArray()
            : EngineLoop.Roots().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponentsInChildren<Transform>().Select(t => t.gameObject)).ToArray();
        foreach (GameObject go in targets)
        {
            if (go == null || !go.activeInHierarchy) continue;
            foreach (var mb in go.GetComponents<UnityEngine.MonoBehaviour>())
                if (mb != null) PunReflection.Invoke(mb, method, args);
        }
    }

    /// Null values delete a property; only string keys are custom properties.
    internal static void Merge(Hashtable target, Hashtable changes)
    {
        foreach (DictionaryEntry e in changes)
        {
            if (!(e.Key is string)) continue;
            if (e.Value == null) target.Remove(e.Key); else target[e.Key] = e.Value;
        }
    }

    /// The test hook: rooms that other (absent) players made on this server.
    public static class TestServer
    {
        public static RoomInfo AddRoom(string name, Hashtable customProperties, byte maxPlayers, int players, TypedLobby lobby, params string[] propertiesForLobby)
        {
            // With no names given, every custom property is listed for the lobby.
            string[] listed = propertiesForLobby.Length > 0 || customProperties == null ? propertiesForLobby : customProperties.Keys.OfType<string>().ToArray();
            var r = new Room(name, new RoomOptions { MaxPlayers = maxPlayers, CustomRoomProperties = customProperties, CustomRoomPropertiesForLobby = listed }, lobby);
            for (int i = 0; i < players; i++) r.players.Add(new PhotonPlayer(false, r.nextActorId++, "Player" + (i + 1)));
            if (players > 0) r.masterId = 1;
            rooms.Add(r);
            return r;
        }

        /// Another player joins that room; if this client is in it, it hears OnPhotonPlayerConnected on the next frame.
        public static PhotonPlayer AddPlayer(string roomName, string nickName)
        {
            Room r = rooms.FirstOrDefault(x => x.Name == roomName);
            if (r == null) return null;
            var p = new PhotonPlayer(false, r.nextActorId++, nickName);
            r.players.Add(p);
            if (r == current) Later(() => Send("OnPhotonPlayerConnected", p));
            return p;
        }

        /// The copy another player in the room holds of this client's networked object, made from the same prefab: its
        /// views keep their ids and owner but are not this client's, and the RPCs this client sends to others run on it.
        public static GameObject AddCopy(string prefabName, GameObject original)
        {
            PhotonView[] views = original.GetComponentsInChildren<PhotonView>(true);
            return Spawn(Resources.Load<GameObject>(prefabName), original.transform.position, original.transform.rotation, (byte)views[0].group,
                views[0].instantiationData, views.Select(v => v.viewID).ToArray(), true);
        }

        /// A player of that room raises an event to everyone in it; if this client is in it, it hears it on the next frame.
        public static void RaiseEvent(string roomName, int senderId, byte eventCode, object eventContent)
        {
            Room r = rooms.FirstOrDefault(x => x.Name == roomName);
            if (r != null && r == current) Later(() => OnEventCall?.Invoke(eventCode, eventContent, senderId));
        }
    }
}

/// Calls a PUN callback or RPC by name on a script, as PUN does by reflection.
static class PunReflection
{
    static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

    internal static MethodInfo[] Find(Type type, string name)
    {
        lock (cache)
        {
            if (cache.TryGetValue((type, name), out var found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
                list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && !list.Any(x => x.GetBaseDefinition() == m.GetBaseDefinition())));
            return cache[(type, name)] = list.ToArray();
        }
    }

    internal static bool Invoke(UnityEngine.MonoBehaviour mb, string name, object[] args)
    {
        foreach (MethodInfo m in Find(mb.GetType(), name))
        {
            int n = m.GetParameters().Length;
            if (n != args.Length && n != 0) continue;
            Call(mb, m, n == 0 ? null : args);
            return true;
        }
        return false;
    }

    internal static void Call(UnityEngine.MonoBehaviour mb, MethodInfo m, object[] args)
    {
        try
        {
            if (m.Invoke(mb, args) is IEnumerator routine && mb.isActiveAndEnabled) mb.StartCoroutine(routine);
        }
        catch (TargetInvocationException e) { EngineLoop.ReportException(e.InnerException); }
    }
}
