/*
 * Spreads a player's name, id, colour, avatar name and Facebook id over its copies in a LAN game.
 * For the first four values the server broadcasts an RPC directly, while an owner that is not the
 * host sends a command that the server turns into the same RPC; every client, the owner's
 * included, then hands the value to the Mediator. The Facebook id goes only from the owner through
 * a command to the other copies. When a name, id, colour or avatar arrives, the receivers create
 * the Mediator if it does not exist yet, using the PlayerId component on the same object.
 * Ownership comes from _isLocalPlayer, which OnStartLocalPlayer sets.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The LAN twin of PlayerId, added by PrefabManager. The host sets the players' names (the lobby
    /// hook) and every copy receives them, the owner's too: the owner initialises on its first name.
    /// The owner's Facebook id reaches the other copies. The player's id is its network id.
    /// </summary>
    public class PlayerIdUnet : UnetTwin, IPlayerIdParticipant
    {
        /// <summary>
        /// False on every copy until OnStartLocalPlayer runs on the owner. Before then only the
        /// server branch of the senders can send, and SetReceivedPlayerFbId passes everything on.
        /// </summary>
        private bool _isLocalPlayer;

        public PlayerIdMediator Mediator { get; set; }

        public bool IsAI { get; set; }

        public int Id
        {
            // The object's network id, which the networking library keeps equal on every copy; its
            // unsigned value is cast to int.
            get { return (int)netId.Value; }
        }

        public override void OnStartLocalPlayer()
        {
            base.OnStartLocalPlayer();
            // Cached once; all later ownership checks read this value.
            _isLocalPlayer = isLocalPlayer;
        }

        public bool IsLocalPlayer()
        {
            return _isLocalPlayer;
        }

        #region senders

        /// <summary>
        /// The host names every player (the lobby hook); the owner may name itself. Sent to every copy.
        /// </summary>
        public void SendPlayerNameClientMethod(string playerName)
        {
            // isServer is tested first, so on the host even the owner's own call takes the RPC
            // path, never the command. A client that neither hosts nor owns this player sends
            // nothing.
            if (isServer) CallRpcPlayerName(playerName);
            else if (IsLocalPlayer()) CallCmdPlayerName(playerName);
        }

        public void SendPlayerIdClientMethod(int playerId)
        {
            // Same branch order as the name: the server broadcasts, a client owner sends a
            // command, and other client copies stay silent.
            if (isServer) CallRpcPlayerId(playerId);
            else if (IsLocalPlayer()) CallCmdPlayerId(playerId);
        }

        public void SendPlayerColorClientMethod(Color playerColor)
        {
            // The colour goes out as its four float channels in both the command and the RPC.
            if (isServer) CallRpcPlayerColor(playerColor);
            else if (IsLocalPlayer()) CallCmdPlayerColor(playerColor);
        }

        /// <summary>
        /// Same branch order as the name, with the avatar name sent as one string.
        /// </summary>
        public void SendPlayerAvatarNameClientMethod(string playerAvatarName)
        {
            if (isServer) CallRpcPlayerAvatarName(playerAvatarName);
            else if (IsLocalPlayer()) CallCmdPlayerAvatarName(playerAvatarName);
        }

        /// <summary>
        /// Only the owner sends its Facebook id: a copy that receives it sets it again, and must not
        /// send it back.
        /// </summary>
        public void SendPlayerFbId(string fbId)
        {
            // There is no server branch, so on the host a copy the host does not own sends
            // nothing. A host that owns the player goes through CallCmdPlayerFbId, whose isServer
            // shortcut runs the command in place.
            if (IsLocalPlayer()) CallCmdPlayerFbId(fbId);
        }

        #endregion

        #region commands

        /// <summary>
        /// The commands run on the server and only forward their value to all clients; nothing is
        /// checked or stored on the way.
        /// </summary>
        [Command]
        private void CmdPlayerName(string playerName)
        {
            CallRpcPlayerName(playerName);
        }

        [Command]
        private void CmdPlayerId(int playerId)
        {
            CallRpcPlayerId(playerId);
        }

        [Command]
        private void CmdPlayerColor(Color playerColor)
        {
            CallRpcPlayerColor(playerColor);
        }

        [Command]
        private void CmdPlayerAvatarName(string playerAvatarName)
        {
            CallRpcPlayerAvatarName(playerAvatarName);
        }

        [Command]
        private void CmdPlayerFbId(string fbId)
        {
            CallRpcPlayerFbId(fbId);
        }

        #endregion

        #region receivers

        /// <summary>
        /// The name, id, colour and avatar may come from the host, so every copy takes them, the
        /// owner's too (they are stored, not sent on).
        /// </summary>
        public void SetReceivedPlayerName(string playerName)
        {
            // HasMediator runs first, so a name that arrives before the mediator exists is still
            // delivered, provided a PlayerId sits on the same object.
            if (!HasMediator()) return;
            Mediator.SetReceivedPlayerName(playerName);
        }

        public void SetReceivedPlayerId(int playerId)
        {
            if (!HasMediator()) return;
            Mediator.SetReceivedPlayerId(playerId);
        }

        public void SetReceivedPlayerColor(Color playerColor)
        {
            if (!HasMediator()) return;
            // The colour reaches the owner's copy too; it is set there but not sent on.
            Mediator.SetReceivedPlayerColor(playerColor);
        }

        public void SetReceivedPlayerAvatarName(string playerAvatarName)
        {
            if (!HasMediator()) return;
            Mediator.SetReceivedPlayerAvatarName(playerAvatarName);
        }

        public void SetReceivedPlayerFbId(string fbId)
        {
            // Unlike the other receivers, this one skips the owner and does not create a missing
            // Mediator, so a Facebook id that arrives early is dropped.
            if (IsLocalPlayer() || Mediator == null) return;
            Mediator.SetReceivedPlayerFbId(fbId);
        }

        /// <summary>
        /// A value can arrive before PlayerId's Awake has made the mediator; it is made here then.
        /// </summary>
        private bool HasMediator()
        {
            if (Mediator == null)
            {
                // The mediator is built from the PlayerId on this same object; a PlayerId on a
                // parent or child is not found.
                PlayerId playerId = GetComponent<PlayerId>();
                // Without a PlayerId nothing is created, and the value is dropped by the caller.
                if (playerId != null)
                {
                    PlayerIdMediator.CreateInstance(playerId);
                }
            }
            // Mediator is read again instead of assuming CreateInstance set it, so the caller goes
            // on only if a mediator is actually there now.
            return Mediator != null;
        }

        #endregion

        #region rpcs

        /// <summary>
        /// Runs on every client, the owner's and the host's included; the name, id, colour and
        /// avatar receivers accept it everywhere.
        /// </summary>
        [ClientRpc]
        private void RpcPlayerName(string playerName)
        {
            SetReceivedPlayerName(playerName);
        }

        [ClientRpc]
        private void RpcPlayerId(int playerId)
        {
            SetReceivedPlayerId(playerId);
        }

        [ClientRpc]
        private void RpcPlayerColor(Color playerColor)
        {
            SetReceivedPlayerColor(playerColor);
        }

        [ClientRpc]
        private void RpcPlayerAvatarName(string playerAvatarName)
        {
            SetReceivedPlayerAvatarName(playerAvatarName);
        }

        [ClientRpc]
        private void RpcPlayerFbId(string fbId)
        {
            SetReceivedPlayerFbId(fbId);
        }

        #endregion

        #region ASSET GENERATED CODE

        protected static void InvokeCmdCmdPlayerName(NetworkBehaviour obj, NetworkReader reader)
        {
            // Server-side handler for the name command: it needs an active server, then reads the
            // one string CallCmdPlayerName wrote.
            if (!NetworkServer.active) { Debug.LogError("Command CmdPlayerName called on client."); return; }
            ((PlayerIdUnet)obj).CmdPlayerName(reader.ReadString());
        }

        public void CallCmdPlayerName(string playerName)
        {
            if (!NetworkClient.active) { Debug.LogError("Command function CmdPlayerName called on server."); return; }
            // Host shortcut. SendPlayerNameClientMethod takes the RPC path on the server, so this
            // branch runs only when CallCmdPlayerName itself is called on the server.
            if (isServer) { CmdPlayerName(playerName); return; }
            NetworkWriter networkWriter = NewMessage(5, kCmdCmdPlayerName);
            networkWriter.Write(playerName);
            SendCommandInternal(networkWriter, 0, "CmdPlayerName");
        }

        protected static void InvokeRpcRpcPlayerName(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active) { Debug.LogError("RPC RpcPlayerName called on server."); return; }
            ((PlayerIdUnet)obj).RpcPlayerName(reader.ReadString());
        }

        public void CallRpcPlayerName(string playerName)
        {
            if (!NetworkServer.active) { Debug.LogError("RPC Function RpcPlayerName called on client."); return; }
            NetworkWriter networkWriter = NewMessage(2, kRpcRpcPlayerName);
            networkWriter.Write(playerName);
            SendRPCInternal(networkWriter, 0, "RpcPlayerName");
        }

        protected static void InvokeCmdCmdPlayerId(NetworkBehaviour obj, NetworkReader reader)
        {
            // The packed unsigned value is cast back to int, undoing the sender's cast.
            if (!NetworkServer.active) { Debug.LogError("Command CmdPlayerId called on client."); return; }
            ((PlayerIdUnet)obj).CmdPlayerId((int)reader.ReadPackedUInt32());
        }

        public void CallCmdPlayerId(int playerId)
        {
            if (!NetworkClient.active) { Debug.LogError("Command function CmdPlayerId called on server."); return; }
            if (isServer) { CmdPlayerId(playerId); return; }
            NetworkWriter networkWriter = NewMessage(5, kCmdCmdPlayerId);
            // The id is cast to uint and packed. With C#'s default unchecked casts, a negative id
            // such as -1 is written as 4294967295 and read back as -1.
            networkWriter.WritePackedUInt32((uint)playerId);
            SendCommandInternal(networkWriter, 0, "CmdPlayerId");
        }

        protected static void InvokeRpcRpcPlayerId(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active) { Debug.LogError("RPC RpcPlayerId called on server."); return; }
            ((PlayerIdUnet)obj).RpcPlayerId((int)reader.ReadPackedUInt32());
        }

        public void CallRpcPlayerId(int playerId)
        {
            if (!NetworkServer.active) { Debug.LogError("RPC Function RpcPlayerId called on client."); return; }
            NetworkWriter networkWriter = NewMessage(2, kRpcRpcPlayerId);
            networkWriter.WritePackedUInt32((uint)playerId);
            SendRPCInternal(networkWriter, 0, "RpcPlayerId");
        }

        protected static void InvokeCmdCmdPlayerColor(NetworkBehaviour obj, NetworkReader reader)
        {
            // C# evaluates the four ReadSingle calls left to right, so they fill r, g, b, a in the
            // order CallCmdPlayerColor wrote them.
            if (!NetworkServer.active) { Debug.LogError("Command CmdPlayerColor called on client."); return; }
            ((PlayerIdUnet)obj).CmdPlayerColor(new Color(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle()));
        }

        public void CallCmdPlayerColor(Color playerColor)
        {
            if (!NetworkClient.active) { Debug.LogError("Command function CmdPlayerColor called on server."); return; }
            if (isServer) { CmdPlayerColor(playerColor); return; }
            NetworkWriter networkWriter = NewMessage(5, kCmdCmdPlayerColor);
            // Channels are written r, g, b, a; both Invoke methods read them back in this order.
            networkWriter.Write(playerColor.r);
            networkWriter.Write(playerColor.g);
            networkWriter.Write(playerColor.b);
            networkWriter.Write(playerColor.a);
            SendCommandInternal(networkWriter, 0, "CmdPlayerColor");
        }

        protected static void InvokeRpcRpcPlayerColor(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active) { Debug.LogError("RPC RpcPlayerColor called on server."); return; }
            ((PlayerIdUnet)obj).RpcPlayerColor(new Color(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle()));
        }

        public void CallRpcPlayerColor(Color playerColor)
        {
            // Only an active server may broadcast; a client call is logged and ignored, so clients
            // must go through the command.
            if (!NetworkServer.active) { Debug.LogError("RPC Function RpcPlayerColor called on client."); return; }
            NetworkWriter networkWriter = NewMessage(2, kRpcRpcPlayerColor);
            networkWriter.Write(playerColor.r);
            networkWriter.Write(playerColor.g);
            networkWriter.Write(playerColor.b);
            networkWriter.Write(playerColor.a);
            SendRPCInternal(networkWriter, 0, "RpcPlayerColor");
        }

        protected static void InvokeCmdCmdPlayerAvatarName(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active) { Debug.LogError("Command CmdPlayerAvatarName called on client."); return; }
            ((PlayerIdUnet)obj).CmdPlayerAvatarName(reader.ReadString());
        }

        public void CallCmdPlayerAvatarName(string playerAvatarName)
        {
            if (!NetworkClient.active) { Debug.LogError("Command function CmdPlayerAvatarName called on server."); return; }
            // Same host shortcut as the name: on the server the command runs in place.
            if (isServer) { CmdPlayerAvatarName(playerAvatarName); return; }
            NetworkWriter networkWriter = NewMessage(5, kCmdCmdPlayerAvatarName);
            networkWriter.Write(playerAvatarName);
            SendCommandInternal(networkWriter, 0, "CmdPlayerAvatarName");
        }

        protected static void InvokeRpcRpcPlayerAvatarName(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active) { Debug.LogError("RPC RpcPlayerAvatarName called on server."); return; }
            ((PlayerIdUnet)obj).RpcPlayerAvatarName(reader.ReadString());
        }

        public void CallRpcPlayerAvatarName(string playerAvatarName)
        {
            if (!NetworkServer.active) { Debug.LogError("RPC Function RpcPlayerAvatarName called on client."); return; }
            NetworkWriter networkWriter = NewMessage(2, kRpcRpcPlayerAvatarName);
            networkWriter.Write(playerAvatarName);
            SendRPCInternal(networkWriter, 0, "RpcPlayerAvatarName");
        }

        protected static void InvokeCmdCmdPlayerFbId(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active) { Debug.LogError("Command CmdPlayerFbId called on client."); return; }
            ((PlayerIdUnet)obj).CmdPlayerFbId(reader.ReadString());
        }

        public void CallCmdPlayerFbId(string fbId)
        {
            if (!NetworkClient.active) { Debug.LogError("Command function CmdPlayerFbId called on server."); return; }
            // This shortcut is the path a host owner's Facebook id takes, since SendPlayerFbId has
            // no server branch of its own.
            if (isServer) { CmdPlayerFbId(fbId); return; }
            NetworkWriter networkWriter = NewMessage(5, kCmdCmdPlayerFbId);
            networkWriter.Write(fbId);
            SendCommandInternal(networkWriter, 0, "CmdPlayerFbId");
        }

        protected static void InvokeRpcRpcPlayerFbId(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active) { Debug.LogError("RPC RpcPlayerFbId called on server."); return; }
            ((PlayerIdUnet)obj).RpcPlayerFbId(reader.ReadString());
        }

        public void CallRpcPlayerFbId(string fbId)
        {
            // The Facebook id is broadcast to all clients, and SetReceivedPlayerFbId discards it
            // on the owner's copy.
            if (!NetworkServer.active) { Debug.LogError("RPC Function RpcPlayerFbId called on client."); return; }
            NetworkWriter networkWriter = NewMessage(2, kRpcRpcPlayerFbId);
            networkWriter.Write(fbId);
            SendRPCInternal(networkWriter, 0, "RpcPlayerFbId");
        }

        /// <summary>
        /// Keys pairing each of the five commands and five RPCs with its Invoke handler. They are
        /// set and registered in the static constructor and stamped on outgoing messages through
        /// NewMessage.
        /// </summary>
        private static int kCmdCmdPlayerName;
        private static int kRpcRpcPlayerName;
        private static int kCmdCmdPlayerId;
        private static int kRpcRpcPlayerId;
        private static int kCmdCmdPlayerColor;
        private static int kRpcRpcPlayerColor;
        private static int kCmdCmdPlayerAvatarName;
        private static int kRpcRpcPlayerAvatarName;
        private static int kCmdCmdPlayerFbId;
        private static int kRpcRpcPlayerFbId;

        /// <summary>
        /// Runs once, before the class is first used, registering all ten handlers and the
        /// behaviour name so that every command and RPC for this type can be dispatched.
        /// </summary>
        static PlayerIdUnet()
        {
            kCmdCmdPlayerName = -805372474;
            NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerIdUnet), kCmdCmdPlayerName, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdPlayerName));
            kRpcRpcPlayerName = 1272749233;
            NetworkBehaviour.RegisterRPCDelegate(typeof(PlayerIdUnet), kRpcRpcPlayerName, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcPlayerName));
            kCmdCmdPlayerId = 1505305366;
            NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerIdUnet), kCmdCmdPlayerId, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdPlayerId));
            kRpcRpcPlayerId = 1538752705;
            NetworkBehaviour.RegisterRPCDelegate(typeof(PlayerIdUnet), kRpcRpcPlayerId, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcPlayerId));
            kCmdCmdPlayerColor = 793514888;
            NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerIdUnet), kCmdCmdPlayerColor, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdPlayerColor));
            kRpcRpcPlayerColor = 790778365;
            NetworkBehaviour.RegisterRPCDelegate(typeof(PlayerIdUnet), kRpcRpcPlayerColor, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcPlayerColor));
            kCmdCmdPlayerAvatarName = 1960986239;
            NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerIdUnet), kCmdCmdPlayerAvatarName, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdPlayerAvatarName));
            kRpcRpcPlayerAvatarName = 2129250602;
            NetworkBehaviour.RegisterRPCDelegate(typeof(PlayerIdUnet), kRpcRpcPlayerAvatarName, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcPlayerAvatarName));
            kCmdCmdPlayerFbId = -805610958;
            NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerIdUnet), kCmdCmdPlayerFbId, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdPlayerFbId));
            kRpcRpcPlayerFbId = 1272510749;
            NetworkBehaviour.RegisterRPCDelegate(typeof(PlayerIdUnet), kRpcRpcPlayerFbId, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcPlayerFbId));
            NetworkCRC.RegisterBehaviour("PlayerIdUnet", 0);
        }

        #endregion
    }
}
