/*
 * Carries the owner's avatar id and its equipped-items string to the other copies of the player. A
 * sender on the owner calls CallCmdAvatarId or CallCmdEquippedItems, which reach the server as a
 * message or, on the host, run in place. The command forwards the value unchanged through the
 * matching CallRpc to all clients. There each RPC hands it to a receiver that skips the owner's
 * copy and any copy without a Mediator. Ownership comes from _isLocalPlayer, which stays false
 * until OnStartLocalPlayer runs.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The LAN twin of PlayerConfig, added by PrefabManager: the owner's avatar id and equipped items
    /// ("id,id,...:texture") reach the other copies of the player.
    /// </summary>
    public class PlayerConfigUnet : UnetTwin, IPlayerConfigParticipant
    {
        /// <summary>
        /// False on every copy until OnStartLocalPlayer runs, which happens only on the owner's
        /// copy; before that nothing is sent and every received value is passed on.
        /// </summary>
        private bool _isLocalPlayer;

        public PlayerConfigMediator Mediator { get; set; }

        public bool IsAI { get; set; }

        public override void OnStartLocalPlayer()
        {
            base.OnStartLocalPlayer();
            _isLocalPlayer = isLocalPlayer;
        }

        public bool IsLocalPlayer()
        {
            return _isLocalPlayer;
        }

        #region senders

        public void SendPlayerAvatarId(byte playerId)
        {
            // Only the owner sends its avatar id; calls on other copies are dropped.
            if (IsLocalPlayer()) CallCmdAvatarId(playerId);
        }

        public void SendEquippedItems(string pItems)
        {
            // The items string is sent as given, whole; nothing here splits it or checks its
            // "id,id,...:texture" form.
            if (IsLocalPlayer()) CallCmdEquippedItems(pItems);
        }

        #endregion

        #region commands

        /// <summary>
        /// Runs on the server and only forwards the value to all clients through the RPC; the
        /// server keeps no copy.
        /// </summary>
        [Command]
        private void CmdAvatarId(byte playerId)
        {
            CallRpcAvatarId(playerId);
        }

        [Command]
        private void CmdEquippedItems(string pItems)
        {
            CallRpcEquippedItems(pItems);
        }

        #endregion

        #region receivers

        /// <summary>
        /// What the owner sends: its own copy already shows it, so only the other copies pass it on.
        /// </summary>
        public void ReceivePlayerAvatarId(byte playerId)
        {
            // With no Mediator the value is dropped, not queued, so a copy that gets its mediator
            // later does not see earlier values.
            if (IsLocalPlayer() || Mediator == null) return;
            Mediator.ReceivePlayerAvatarId(playerId);
        }

        public void ReceiveEquippedItems(string pItems)
        {
            if (IsLocalPlayer() || Mediator == null) return;
            Mediator.ReceiveEquippedItems(pItems);
        }

        #endregion

        #region rpcs

        /// <summary>
        /// Runs on every client, the owner's and the host's included; the receivers filter out the
        /// owner.
        /// </summary>
        [ClientRpc]
        private void RpcAvatarId(byte playerId)
        {
            ReceivePlayerAvatarId(playerId);
        }

        [ClientRpc]
        private void RpcEquippedItems(string pItems)
        {
            ReceiveEquippedItems(pItems);
        }

        #endregion

        #region ASSET GENERATED CODE

        protected static void InvokeCmdCmdAvatarId(NetworkBehaviour obj, NetworkReader reader)
        {
            // Server-side handler for the avatar command: it needs an active server, then reads
            // the single byte CallCmdAvatarId wrote.
            if (!NetworkServer.active) { Debug.LogError("Command CmdAvatarId called on client."); return; }
            ((PlayerConfigUnet)obj).CmdAvatarId(reader.ReadByte());
        }

        public void CallCmdAvatarId(byte playerId)
        {
            if (!NetworkClient.active) { Debug.LogError("Command function CmdAvatarId called on server."); return; }
            // On the host the command runs directly and no message is built.
            if (isServer) { CmdAvatarId(playerId); return; }
            // One byte, so the avatar id is limited to 0..255 by its type; the Invoke methods read
            // exactly one byte back.
            NetworkWriter networkWriter = NewMessage(5, kCmdCmdAvatarId);
            networkWriter.Write(playerId);
            SendCommandInternal(networkWriter, 0, "CmdAvatarId");
        }

        protected static void InvokeRpcRpcAvatarId(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active) { Debug.LogError("RPC RpcAvatarId called on server."); return; }
            ((PlayerConfigUnet)obj).RpcAvatarId(reader.ReadByte());
        }

        public void CallRpcAvatarId(byte playerId)
        {
            if (!NetworkServer.active) { Debug.LogError("RPC Function RpcAvatarId called on client."); return; }
            NetworkWriter networkWriter = NewMessage(2, kRpcRpcAvatarId);
            networkWriter.Write(playerId);
            SendRPCInternal(networkWriter, 0, "RpcAvatarId");
        }

        protected static void InvokeCmdCmdEquippedItems(NetworkBehaviour obj, NetworkReader reader)
        {
            // Reads the items back as one string, matching the single Write in
            // CallCmdEquippedItems.
            if (!NetworkServer.active) { Debug.LogError("Command CmdEquippedItems called on client."); return; }
            ((PlayerConfigUnet)obj).CmdEquippedItems(reader.ReadString());
        }

        public void CallCmdEquippedItems(string pItems)
        {
            if (!NetworkClient.active) { Debug.LogError("Command function CmdEquippedItems called on server."); return; }
            // Same host shortcut as the avatar id: no message is built when this copy is on the
            // server.
            if (isServer) { CmdEquippedItems(pItems); return; }
            NetworkWriter networkWriter = NewMessage(5, kCmdCmdEquippedItems);
            networkWriter.Write(pItems);
            SendCommandInternal(networkWriter, 0, "CmdEquippedItems");
        }

        protected static void InvokeRpcRpcEquippedItems(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active) { Debug.LogError("RPC RpcEquippedItems called on server."); return; }
            ((PlayerConfigUnet)obj).RpcEquippedItems(reader.ReadString());
        }

        public void CallRpcEquippedItems(string pItems)
        {
            // Only an active server may broadcast; a client call is logged and ignored.
            if (!NetworkServer.active) { Debug.LogError("RPC Function RpcEquippedItems called on client."); return; }
            NetworkWriter networkWriter = NewMessage(2, kRpcRpcEquippedItems);
            networkWriter.Write(pItems);
            SendRPCInternal(networkWriter, 0, "RpcEquippedItems");
        }

        /// <summary>
        /// Keys pairing each command and RPC with its Invoke handler. They are registered in the
        /// static constructor and stamped on each outgoing message through NewMessage.
        /// </summary>
        private static int kCmdCmdAvatarId;
        private static int kRpcRpcAvatarId;
        private static int kCmdCmdEquippedItems;
        private static int kRpcRpcEquippedItems;

        /// <summary>
        /// Runs once, before the class is first used, registering all four handlers and the
        /// behaviour name so that incoming messages for this type can be dispatched.
        /// </summary>
        static PlayerConfigUnet()
        {
            kCmdCmdAvatarId = 1413319566;
            NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerConfigUnet), kCmdCmdAvatarId, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdAvatarId));
            kRpcRpcAvatarId = 1446766905;
            NetworkBehaviour.RegisterRPCDelegate(typeof(PlayerConfigUnet), kRpcRpcAvatarId, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcAvatarId));
            kCmdCmdEquippedItems = 1371869479;
            NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerConfigUnet), kCmdCmdEquippedItems, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdEquippedItems));
            kRpcRpcEquippedItems = -1257929124;
            NetworkBehaviour.RegisterRPCDelegate(typeof(PlayerConfigUnet), kRpcRpcEquippedItems, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcEquippedItems));
            NetworkCRC.RegisterBehaviour("PlayerConfigUnet", 0);
        }

        #endregion
    }
}
