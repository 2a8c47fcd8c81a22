// Stand-in for Photon PUN 1 (rooms, room options, lobbies, players and the small option classes).
using System.Collections.Generic;
using System.Linq;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class RoomInfo
{
    internal readonly Hashtable props = new Hashtable();
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal string[] lobbyProps = new string[0];
    internal TypedLobby lobby = TypedLobby.Default;
    internal int masterId, nextActorId = 1;

    public string Name { get; internal set; }
    public int PlayerCount { get { return players.Count; } }
    public byte MaxPlayers { get; set; }
    public bool IsOpen { get; set; } = true;
    public bool IsVisible { get; set; } = true;
    /// The live table, as PUN hands out its cache.
    public Hashtable CustomProperties { get { return props; } }
    public override string ToString() { return string.Format("Room: '{0}' {1},{2} {3}/{4} players.", Name, IsVisible ? "visible" : "hidden", IsOpen ? "open" : "closed", PlayerCount, MaxPlayers); }

    /// The properties the lobby knows of this room: only the ones listed for the lobby.
    internal object LobbyValue(string key) { return lobbyProps.Contains(key) ? props[key] : null; }
}

public class Room : RoomInfo
{
    internal Room(string name, RoomOptions o, TypedLobby lobby)
    {
        Name = name;
        this.lobby = lobby ?? TypedLobby.Default;
        if (o == null) return;
        // PlayerTtl and EmptyRoomTtl are not read, so they do nothing in this stub; on Photon's
        // server they keep a left player's slot and an empty room alive for that many
        // milliseconds.
        MaxPlayers = o.MaxPlayers; IsOpen = o.IsOpen; IsVisible = o.IsVisible;
        lobbyProps = o.CustomRoomPropertiesForLobby ?? new string[0];
        if (o.CustomRoomProperties != null) PhotonNetwork.Merge(props, o.CustomRoomProperties);
    }

    /// <summary>
    /// webForward is ignored here; in PUN it asks the server to forward the change to the app's web
    /// hooks.
    /// </summary>
    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
    {
        if (propertiesToSet == null) return;
        if (expectedValues != null && expectedValues.Count > 0 && expectedValues.Keys.Any(k => !Equals(props[k], expectedValues[k])))
        {
            UnityEngine.Debug.LogWarning("Room.SetCustomProperties: the expected values do not match; nothing is set.");
            return;
        }
        var changed = (Hashtable)propertiesToSet.Clone();
        PhotonNetwork.Merge(props, changed);
        if (ReferenceEquals(PhotonNetwork.room, this)) PhotonNetwork.Later(() => PhotonNetwork.Send("OnPhotonCustomRoomPropertiesChanged", changed));
    }
}

public class RoomOptions
{
    public byte MaxPlayers;
    public bool IsVisible = true;
    public bool IsOpen = true;
    public int PlayerTtl;
    public int EmptyRoomTtl;
    public Hashtable CustomRoomProperties;
    public string[] CustomRoomPropertiesForLobby = new string[0];
}

public class TypedLobby
{
    public string Name;
    public LobbyType Type;
    public static readonly TypedLobby Default = new TypedLobby();

    public TypedLobby() { Name = string.Empty; Type = LobbyType.Default; }
    public TypedLobby(string name, LobbyType type) { Name = name; Type = type; }
    internal bool Same(TypedLobby other)
    {
        other = other ?? Default;
        return (Name ?? "") == (other.Name ?? "") && Type == other.Type;
    }
    public override string ToString() { return string.Format("lobby '{0}'[{1}]", Name, Type); }
}

public class PhotonPlayer
{
    readonly Hashtable props = new Hashtable();
    string nickName = "";

    internal PhotonPlayer(bool isLocal, int id, string name) { IsLocal = isLocal; ID = id; nickName = name ?? ""; }

    public int ID { get; internal set; }
    public bool IsLocal { get; private set; }
    public string UserId { get; internal set; }
    public string NickName { get { return nickName; } set { nickName = value ?? ""; } }
    public bool IsMasterClient { get { return PhotonNetwork.room != null && PhotonNetwork.room.masterId == ID; } }
    public Hashtable CustomProperties { get { return props; } }

    /// <summary>
    /// expectedValues and webForward are ignored here, so any non-null table is merged; in PUN the
    /// server drops the change when the expectedValues do not match.
    /// </summary>
    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
    {
        if (propertiesToSet == null) return;
        var changed = (Hashtable)propertiesToSet.Clone();
        PhotonNetwork.Merge(props, changed);
        if (PhotonNetwork.inRoom && PhotonNetwork.room.players.Contains(this))
            PhotonNetwork.Later(() => PhotonNetwork.Send("OnPhotonPlayerPropertiesChanged", new object[] { new object[] { this, changed } }));
    }

    public static PhotonPlayer Find(int ID) { return PhotonNetwork.playerList.FirstOrDefault(p => p.ID == ID); }
    public override string ToString() { return string.Format("#{0:00} '{1}'", ID, NickName); }
}

public class FriendInfo
{
    public string UserId { get; internal set; }
    public bool IsOnline { get; internal set; }
}

public class AuthenticationValues
{
    public string UserId { get; set; }
    public AuthenticationValues() { }
    public AuthenticationValues(string userId) { UserId = userId; }
}

public class RaiseEventOptions
{
    public static readonly RaiseEventOptions Default = new RaiseEventOptions();
    public ReceiverGroup Receivers;
    public int[] TargetActors;
}
