// Stand-in for Photon PUN 1 (the enums the game and its callbacks use).

public enum CloudRegionCode { eu = 0, us = 1, asia = 2, none = 4 }

/// <summary>
/// PUN defines more states, such as ConnectedToGameserver; this stub keeps only these.
/// </summary>
public enum ClientState
{
    PeerCreated, ConnectingToMasterserver, ConnectedToMaster, JoinedLobby, Joining, Joined, Leaving, Disconnecting, Disconnected
}

public enum DisconnectCause { ExceptionOnConnect = 1023, DisconnectByClientTimeout = 1040 }

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

public enum ViewSynchronization { Off, ReliableDeltaCompressed, Unreliable, UnreliableOnChange }

public enum LobbyType : byte { Default = 0, SqlLobby = 2, AsyncRandomLobby = 3 }

public enum MatchmakingMode : byte { FillRoom = 0, SerialMatching = 1, RandomMatching = 2 }

public enum ReceiverGroup : byte { Others = 0, All = 1, MasterClient = 2 }
