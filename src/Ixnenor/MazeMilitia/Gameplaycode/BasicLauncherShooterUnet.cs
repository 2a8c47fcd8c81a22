/*
 * Carries the owner's bullet position and direction, fire info and hits over UNET in two hops: a
 * Command from the owning client to the server, then a ClientRpc from the server to every client.
 * A Send method calls CallCmd, which on a host runs the Cmd method directly and otherwise writes
 * the arguments into a message. The server's Cmd method calls CallRpc, whose message reaches each
 * client's copy as the Rpc method. The receivers then pass the data to the mediator. The static
 * constructor registers each Invoke handler under the id its Call method writes, which ties the
 * two hops together.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The LAN twin of the launcher, added by PrefabManager: the owner's bullet position and
    /// direction, fire info and hits reach the other copies of the player.
    /// </summary>
    public class BasicLauncherShooterUnet : UnetTwin, IBasicLauncherShooterParticipant, IPlayerParticipant
    {
        /// <summary>
        /// Set only in OnStartLocalPlayer and never cleared, so it stays false on every copy that
        /// is not the owning client's; only that one copy sends, and all others receive.
        /// </summary>
        private bool _isLocalPlayer;

        public BasicLauncherShooterMediator Mediator { get; set; }

        public bool IsAI { get; set; }

        public override void OnStartLocalPlayer()
        {
            base.OnStartLocalPlayer();
            // OnStartLocalPlayer runs only on the owning client, so remote copies, including the
            // server's copy of a remote player, keep false.
            _isLocalPlayer = isLocalPlayer;
        }

        public bool IsLocalPlayer()
        {
            return _isLocalPlayer;
        }

        #region senders

        public void SendBulletDirectionAndPosition(Vector3 bulletOuterPosition, Quaternion bulletDirection)
        {
            // A call on a copy that is not the local player does nothing.
            if (IsLocalPlayer()) CallCmdBulletDirectionAndPosition(bulletOuterPosition, bulletDirection);
        }

        public void SendFireInfo(int targetId, byte accessoryNo)
        {
            if (IsLocalPlayer()) CallCmdFireInfo(targetId, accessoryNo);
        }

        public void SendBulletHit(int tId, byte hitCount)
        {
            if (IsLocalPlayer()) CallCmdBulletHit(tId, hitCount);
        }

        #endregion

        #region commands

        /// <summary>
        /// Runs on the server on the owner's object; it checks nothing and relays the arguments
        /// unchanged to all clients.
        /// </summary>
        [Command]
        private void CmdBulletDirectionAndPosition(Vector3 bulletOuterPosition, Quaternion bulletDirection)
        {
            CallRpcBulletDirectionAndPosition(bulletOuterPosition, bulletDirection);
        }

        [Command]
        private void CmdFireInfo(int targetId, byte accessoryNo)
        {
            CallRpcFireInfo(targetId, accessoryNo);
        }

        [Command]
        private void CmdBulletHit(int tId, byte hitCount)
        {
            CallRpcBulletHit(tId, hitCount);
        }

        #endregion

        #region receivers

        /// <summary>
        /// What the owner sends: its own copy already shows it, so only the other copies pass it on.
        /// </summary>
        public void OnSyncBulletDirectionAndPositionListener(Vector3 bulletOuterPosition, Quaternion bulletDirection)
        {
            // On a host the server's copy is also the local player, so the host's own ClientRpc is
            // skipped here too; with no Mediator the data is dropped.
            if (IsLocalPlayer() || Mediator == null) return;
            Mediator.OnSyncBulletDirectionAndPositionListener(bulletOuterPosition, bulletDirection);
        }

        public void OnSendFireInfoListener(int targetId, byte accessoryNo)
        {
            if (IsLocalPlayer() || Mediator == null) return;
            Mediator.OnSendFireInfoListener(targetId, accessoryNo);
        }

        public void OnReceiveBulletHit(int tId, byte hitCount)
        {
            if (IsLocalPlayer() || Mediator == null) return;
            Mediator.OnReceiveBulletHit(tId, hitCount);
        }

        #endregion

        #region rpcs

        /// <summary>
        /// The server sends this to every client, the owner included; the receiver method filters
        /// the owner out.
        /// </summary>
        [ClientRpc]
        private void RpcBulletDirectionAndPosition(Vector3 bulletOuterPosition, Quaternion bulletDirection)
        {
            OnSyncBulletDirectionAndPositionListener(bulletOuterPosition, bulletDirection);
        }

        [ClientRpc]
        private void RpcFireInfo(int targetId, byte accessoryNo)
        {
            OnSendFireInfoListener(targetId, accessoryNo);
        }

        [ClientRpc]
        private void RpcBulletHit(int tId, byte hitCount)
        {
            OnReceiveBulletHit(tId, hitCount);
        }

        #endregion

        #region ASSET GENERATED CODE

        /// <summary>
        /// The handler registered for the command id: the server reads the fields in the order
        /// CallCmdBulletDirectionAndPosition wrote them, vector then quaternion, and runs the
        /// command on the object the message is addressed to.
        /// </summary>
        protected static void InvokeCmdCmdBulletDirectionAndPosition(NetworkBehaviour obj, NetworkReader reader)
        {
            // A command that arrives where no server is active is logged and dropped.
            if (!NetworkServer.active) { Debug.LogError("Command CmdBulletDirectionAndPosition called on client."); return; }
            ((BasicLauncherShooterUnet)obj).CmdBulletDirectionAndPosition(reader.ReadVector3(), reader.ReadQuaternion());
        }

        public void CallCmdBulletDirectionAndPosition(Vector3 bulletOuterPosition, Quaternion bulletDirection)
        {
            // Only a running client may send a command; otherwise the call is logged and nothing
            // is sent.
            if (!NetworkClient.active) { Debug.LogError("Command function CmdBulletDirectionAndPosition called on server."); return; }
            // On a host the client is also the server, so the command runs at once, with no
            // message.
            if (isServer) { CmdBulletDirectionAndPosition(bulletOuterPosition, bulletDirection); return; }
            // The message is tagged with the command id from the static constructor; the reader
            // must take the fields in the same order they are written here.
            NetworkWriter networkWriter = NewMessage(5, kCmdCmdBulletDirectionAndPosition);
            networkWriter.Write(bulletOuterPosition);
            networkWriter.Write(bulletDirection);
            SendCommandInternal(networkWriter, 0, "CmdBulletDirectionAndPosition");
        }

        protected static void InvokeRpcRpcBulletDirectionAndPosition(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active) { Debug.LogError("RPC RpcBulletDirectionAndPosition called on server."); return; }
            ((BasicLauncherShooterUnet)obj).RpcBulletDirectionAndPosition(reader.ReadVector3(), reader.ReadQuaternion());
        }

        public void CallRpcBulletDirectionAndPosition(Vector3 bulletOuterPosition, Quaternion bulletDirection)
        {
            // Only the server may send the RPC; a call without an active server is logged and
            // dropped.
            if (!NetworkServer.active) { Debug.LogError("RPC Function RpcBulletDirectionAndPosition called on client."); return; }
            // Tagged with the RPC id, so each client's registered InvokeRpc handler unpacks it.
            NetworkWriter networkWriter = NewMessage(2, kRpcRpcBulletDirectionAndPosition);
            networkWriter.Write(bulletOuterPosition);
            networkWriter.Write(bulletDirection);
            SendRPCInternal(networkWriter, 0, "RpcBulletDirectionAndPosition");
        }

        protected static void InvokeCmdCmdFireInfo(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active) { Debug.LogError("Command CmdFireInfo called on client."); return; }
            ((BasicLauncherShooterUnet)obj).CmdFireInfo((int)reader.ReadPackedUInt32(), reader.ReadByte());
        }

        public void CallCmdFireInfo(int targetId, byte accessoryNo)
        {
            if (!NetworkClient.active) { Debug.LogError("Command function CmdFireInfo called on server."); return; }
            if (isServer) { CmdFireInfo(targetId, accessoryNo); return; }
            NetworkWriter networkWriter = NewMessage(5, kCmdCmdFireInfo);
            // The int goes out as a packed unsigned value and is cast back on read; the unchecked
            // casts keep the bits, so -1 is written as 4294967295 and read back as -1.
            networkWriter.WritePackedUInt32((uint)targetId);
            networkWriter.Write(accessoryNo);
            SendCommandInternal(networkWriter, 0, "CmdFireInfo");
        }

        protected static void InvokeRpcRpcFireInfo(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active) { Debug.LogError("RPC RpcFireInfo called on server."); return; }
            ((BasicLauncherShooterUnet)obj).RpcFireInfo((int)reader.ReadPackedUInt32(), reader.ReadByte());
        }

        public void CallRpcFireInfo(int targetId, byte accessoryNo)
        {
            if (!NetworkServer.active) { Debug.LogError("RPC Function RpcFireInfo called on client."); return; }
            NetworkWriter networkWriter = NewMessage(2, kRpcRpcFireInfo);
            networkWriter.WritePackedUInt32((uint)targetId);
            networkWriter.Write(accessoryNo);
            SendRPCInternal(networkWriter, 0, "RpcFireInfo");
        }

        protected static void InvokeCmdCmdBulletHit(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active) { Debug.LogError("Command CmdBulletHit called on client."); return; }
            ((BasicLauncherShooterUnet)obj).CmdBulletHit((int)reader.ReadPackedUInt32(), reader.ReadByte());
        }

        public void CallCmdBulletHit(int tId, byte hitCount)
        {
            if (!NetworkClient.active) { Debug.LogError("Command function CmdBulletHit called on server."); return; }
            // Same host shortcut as the other commands: the server runs it directly.
            if (isServer) { CmdBulletHit(tId, hitCount); return; }
            NetworkWriter networkWriter = NewMessage(5, kCmdCmdBulletHit);
            // Same packed encoding as targetId in CallCmdFireInfo; InvokeCmdCmdBulletHit reads it
            // back in this order, id then byte.
            networkWriter.WritePackedUInt32((uint)tId);
            networkWriter.Write(hitCount);
            SendCommandInternal(networkWriter, 0, "CmdBulletHit");
        }

        protected static void InvokeRpcRpcBulletHit(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active) { Debug.LogError("RPC RpcBulletHit called on server."); return; }
            ((BasicLauncherShooterUnet)obj).RpcBulletHit((int)reader.ReadPackedUInt32(), reader.ReadByte());
        }

        public void CallRpcBulletHit(int tId, byte hitCount)
        {
            // A client-side call is refused here, so hits reach other clients only through the
            // server's CmdBulletHit.
            if (!NetworkServer.active) { Debug.LogError("RPC Function RpcBulletHit called on client."); return; }
            NetworkWriter networkWriter = NewMessage(2, kRpcRpcBulletHit);
            networkWriter.WritePackedUInt32((uint)tId);
            networkWriter.Write(hitCount);
            SendRPCInternal(networkWriter, 0, "RpcBulletHit");
        }

        /// <summary>
        /// Message ids, one for each command and RPC. Each is set once in the static constructor
        /// and used both to tag outgoing messages and to find the handler for incoming ones, so
        /// sender and receiver must hold the same values.
        /// </summary>
        private static int kCmdCmdBulletDirectionAndPosition;
        private static int kRpcRpcBulletDirectionAndPosition;
        private static int kCmdCmdFireInfo;
        private static int kRpcRpcFireInfo;
        private static int kCmdCmdBulletHit;
        private static int kRpcRpcBulletHit;

        /// <summary>
        /// Runs once before the type is first used. It registers each Invoke handler under its id
        /// with NetworkBehaviour, so incoming commands and RPCs for this type are routed to it.
        /// Changing a method's parameters means changing its Call writer and its Invoke reader
        /// together.
        /// </summary>
        static BasicLauncherShooterUnet()
        {
            kCmdCmdBulletDirectionAndPosition = 1961433085;
            NetworkBehaviour.RegisterCommandDelegate(typeof(BasicLauncherShooterUnet), kCmdCmdBulletDirectionAndPosition, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdBulletDirectionAndPosition));
            kRpcRpcBulletDirectionAndPosition = 2042200296;
            NetworkBehaviour.RegisterRPCDelegate(typeof(BasicLauncherShooterUnet), kRpcRpcBulletDirectionAndPosition, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcBulletDirectionAndPosition));
            kCmdCmdFireInfo = -938051778;
            NetworkBehaviour.RegisterCommandDelegate(typeof(BasicLauncherShooterUnet), kCmdCmdFireInfo, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdFireInfo));
            kRpcRpcFireInfo = -904604439;
            NetworkBehaviour.RegisterRPCDelegate(typeof(BasicLauncherShooterUnet), kRpcRpcFireInfo, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcFireInfo));
            kCmdCmdBulletHit = -1739705545;
            NetworkBehaviour.RegisterCommandDelegate(typeof(BasicLauncherShooterUnet), kCmdCmdBulletHit, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdBulletHit));
            kRpcRpcBulletHit = -702838036;
            NetworkBehaviour.RegisterRPCDelegate(typeof(BasicLauncherShooterUnet), kRpcRpcBulletHit, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcBulletHit));
            // Registers the behaviour name with UNET's CRC check between connecting peers.
            NetworkCRC.RegisterBehaviour("BasicLauncherShooterUnet", 0);
        }

        #endregion
    }
}
