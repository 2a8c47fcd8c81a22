/*
 * Carries the owner's event counts over a LAN match. A change on the owner goes from
 * SendGameEventCount to a command the server runs, which relays it as a client RPC to every copy
 * of the player. Each copy hands it to ReceiveGameEventCount, and only the copies the local player
 * does not own pass it on to the mediator. The static constructor registers the ids that tie
 * incoming messages to the Invoke handlers.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The LAN twin of GamePlayEventSync, added by PrefabManager: the owner's event counts (survivor,
    /// revenge, kill streaks ...) reach the other copies of the player.
    /// </summary>
    public class GamePlayEventSyncUnet : UnetTwin, IGamePlayEventSyncParticipant, IPlayerParticipant
    {
        /// <summary>
        /// Set only in OnStartLocalPlayer, so it stays false on copies the local player does not
        /// own, and on the owner until that callback runs.
        /// </summary>
        private bool _isLocalPlayer;

        public GamePlayEventSyncMediator Mediator { get; set; }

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

        public void SendGameEventCount(string eventName, int count)
        {
            // Copies the local player does not own never send, so their counters change only
            // through received values.
            if (IsLocalPlayer()) CallCmdGameEventCount(eventName, count);
        }

        #endregion

        #region commands

        [Command]
        private void CmdGameEventCount(string eventName, int count)
        {
            // Runs on the server and relays to every client, the owner's included.
            CallRpcGameEventCount(eventName, count);
        }

        #endregion

        #region receivers

        /// <summary>
        /// What the owner sends: its own copy already shows it, so only the other copies pass it on.
        /// </summary>
        public void ReceiveGameEventCount(string eventName, int count)
        {
            // The RPC also reaches the owner, whose counter already holds the value, so the owner
            // drops it here.
            if (IsLocalPlayer() || Mediator == null) return;
            Mediator.ReceiveGameEventCount(eventName, count);
        }

        #endregion

        #region rpcs

        [ClientRpc]
        private void RpcGameEventCount(string eventName, int count)
        {
            ReceiveGameEventCount(eventName, count);
        }

        #endregion

        #region ASSET GENERATED CODE

        protected static void InvokeCmdCmdGameEventCount(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active) { Debug.LogError("Command CmdGameEventCount called on client."); return; }
            ((GamePlayEventSyncUnet)obj).CmdGameEventCount(reader.ReadString(), (int)reader.ReadPackedUInt32());
        }

        public void CallCmdGameEventCount(string eventName, int count)
        {
            if (!NetworkClient.active) { Debug.LogError("Command function CmdGameEventCount called on server."); return; }
            // On a host the server and the client are one process, so the command runs directly
            // and no message is built.
            if (isServer) { CmdGameEventCount(eventName, count); return; }
            NetworkWriter networkWriter = NewMessage(5, kCmdCmdGameEventCount);
            networkWriter.Write(eventName);
            // The count travels as an unsigned packed value, and the cast back to int on arrival
            // gives the same number, negatives included.
            networkWriter.WritePackedUInt32((uint)count);
            SendCommandInternal(networkWriter, 0, "CmdGameEventCount");
        }

        protected static void InvokeRpcRpcGameEventCount(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active) { Debug.LogError("RPC RpcGameEventCount called on server."); return; }
            ((GamePlayEventSyncUnet)obj).RpcGameEventCount(reader.ReadString(), (int)reader.ReadPackedUInt32());
        }

        public void CallRpcGameEventCount(string eventName, int count)
        {
            if (!NetworkServer.active) { Debug.LogError("RPC Function RpcGameEventCount called on client."); return; }
            NetworkWriter networkWriter = NewMessage(2, kRpcRpcGameEventCount);
            networkWriter.Write(eventName);
            networkWriter.WritePackedUInt32((uint)count);
            SendRPCInternal(networkWriter, 0, "RpcGameEventCount");
        }

        private static int kCmdCmdGameEventCount;
        private static int kRpcRpcGameEventCount;

        static GamePlayEventSyncUnet()
        {
            // These ids must match the ones passed to NewMessage, or incoming messages find no
            // handler.
            kCmdCmdGameEventCount = -96616479;
            NetworkBehaviour.RegisterCommandDelegate(typeof(GamePlayEventSyncUnet), kCmdCmdGameEventCount, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdGameEventCount));
            kRpcRpcGameEventCount = -15994548;
            NetworkBehaviour.RegisterRPCDelegate(typeof(GamePlayEventSyncUnet), kRpcRpcGameEventCount, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcGameEventCount));
            NetworkCRC.RegisterBehaviour("GamePlayEventSyncUnet", 0);
        }

        #endregion
    }
}
