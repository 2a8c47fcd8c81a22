/*
 * Carries the weapon the owner holds and its weapon state triggers across a UNet LAN game to the
 * other copies of the player. A Send call on the owner's copy becomes a command to the server. The
 * server rebroadcasts it as a client RPC, and each copy's Receive method hands it through the
 * mediator to its WeaponManager. Only the copy flagged local in OnStartLocalPlayer sends, and that
 * same copy ignores the RPC when it comes back to it. The static constructor registers the command
 * and RPC handlers by id, and the message writers and invokers depend on those ids.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The LAN twin of WeaponManager, added by PrefabManager: the weapon the owner holds and the
    /// states its weapon enters reach the other copies of the player.
    /// </summary>
    public class WeaponManagerUnet : UnetTwin, IWeaponManagerParticipant, IPlayerParticipant
    {
        /// <summary>
        /// False until OnStartLocalPlayer runs, which happens only on the owning client. Every
        /// other copy stays non-local, so it never sends and always passes on what it receives.
        /// </summary>
        private bool _isLocalPlayer;

        public WeaponManagerMediator Mediator { get; set; }

        public bool IsAI { get; set; }

        public override void OnStartLocalPlayer()
        {
            base.OnStartLocalPlayer();
            // Caches the flag at start, so IsLocalPlayer reports it without asking the networking
            // layer again.
            _isLocalPlayer = isLocalPlayer;
        }

        public bool IsLocalPlayer()
        {
            return _isLocalPlayer;
        }

        #region senders

        public void SendCurrentWeaponName(string weaponName)
        {
            // Non-owner copies send nothing, because their view of the weapon comes only from the
            // owner.
            if (IsLocalPlayer()) CallCmdCurrentWeaponName(weaponName);
        }

        public void SendWeaponStateTrigger(string trigger)
        {
            if (IsLocalPlayer()) CallCmdWeaponStateTrigger(trigger);
        }

        #endregion

        #region commands

        [Command]
        private void CmdCurrentWeaponName(string weaponName)
        {
            // Runs on the server. The command is turned straight into a client RPC, so every
            // client, the sender included, receives the value.
            CallRpcCurrentWeaponName(weaponName);
        }

        [Command]
        private void CmdWeaponStateTrigger(string trigger)
        {
            CallRpcWeaponStateTrigger(trigger);
        }

        #endregion

        #region receivers

        /// <summary>
        /// What the owner sends: its own copy already shows it, so only the other copies pass it on.
        /// </summary>
        public void ReceiveCurrentWeaponName(string weaponName)
        {
            // The ClientRpc also reaches the owner, which already shows this weapon, so it returns
            // here. A copy with no mediator also drops the value.
            if (IsLocalPlayer() || Mediator == null) return;
            Mediator.ReceiveCurrentWeaponName(weaponName);
        }

        public void ReceiveWeaponStateTrigger(string trigger)
        {
            if (IsLocalPlayer() || Mediator == null) return;
            Mediator.ReceiveWeaponStateTrigger(trigger);
        }

        #endregion

        #region rpcs

        [ClientRpc]
        private void RpcCurrentWeaponName(string weaponName)
        {
            ReceiveCurrentWeaponName(weaponName);
        }

        [ClientRpc]
        private void RpcWeaponStateTrigger(string trigger)
        {
            ReceiveWeaponStateTrigger(trigger);
        }

        #endregion

        #region ASSET GENERATED CODE

        protected static void InvokeCmdCmdCurrentWeaponName(NetworkBehaviour obj, NetworkReader reader)
        {
            // Commands run only where a server is active. Elsewhere the call is logged and
            // dropped.
            if (!NetworkServer.active) { Debug.LogError("Command CmdCurrentWeaponName called on client."); return; }
            ((WeaponManagerUnet)obj).CmdCurrentWeaponName(reader.ReadString());
        }

        public void CallCmdCurrentWeaponName(string weaponName)
        {
            if (!NetworkClient.active) { Debug.LogError("Command function CmdCurrentWeaponName called on server."); return; }
            // On a host the client is also the server, so the command runs directly instead of
            // going over the network.
            if (isServer) { CmdCurrentWeaponName(weaponName); return; }
            // The message is tagged with the id registered in the static constructor, so the
            // server's InvokeCmd handler can find the method to call.
            NetworkWriter networkWriter = NewMessage(5, kCmdCmdCurrentWeaponName);
            networkWriter.Write(weaponName);
            SendCommandInternal(networkWriter, 0, "CmdCurrentWeaponName");
        }

        protected static void InvokeRpcRpcCurrentWeaponName(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active) { Debug.LogError("RPC RpcCurrentWeaponName called on server."); return; }
            ((WeaponManagerUnet)obj).RpcCurrentWeaponName(reader.ReadString());
        }

        public void CallRpcCurrentWeaponName(string weaponName)
        {
            // Only the server may broadcast. A client calling this logs an error and sends
            // nothing.
            if (!NetworkServer.active) { Debug.LogError("RPC Function RpcCurrentWeaponName called on client."); return; }
            NetworkWriter networkWriter = NewMessage(2, kRpcRpcCurrentWeaponName);
            networkWriter.Write(weaponName);
            SendRPCInternal(networkWriter, 0, "RpcCurrentWeaponName");
        }

        protected static void InvokeCmdCmdWeaponStateTrigger(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active) { Debug.LogError("Command CmdWeaponStateTrigger called on client."); return; }
            ((WeaponManagerUnet)obj).CmdWeaponStateTrigger(reader.ReadString());
        }

        public void CallCmdWeaponStateTrigger(string trigger)
        {
            if (!NetworkClient.active) { Debug.LogError("Command function CmdWeaponStateTrigger called on server."); return; }
            if (isServer) { CmdWeaponStateTrigger(trigger); return; }
            NetworkWriter networkWriter = NewMessage(5, kCmdCmdWeaponStateTrigger);
            networkWriter.Write(trigger);
            SendCommandInternal(networkWriter, 0, "CmdWeaponStateTrigger");
        }

        protected static void InvokeRpcRpcWeaponStateTrigger(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active) { Debug.LogError("RPC RpcWeaponStateTrigger called on server."); return; }
            ((WeaponManagerUnet)obj).RpcWeaponStateTrigger(reader.ReadString());
        }

        public void CallRpcWeaponStateTrigger(string trigger)
        {
            if (!NetworkServer.active) { Debug.LogError("RPC Function RpcWeaponStateTrigger called on client."); return; }
            NetworkWriter networkWriter = NewMessage(2, kRpcRpcWeaponStateTrigger);
            networkWriter.Write(trigger);
            SendRPCInternal(networkWriter, 0, "RpcWeaponStateTrigger");
        }

        /// <summary>
        /// Message ids, set once in the static constructor before any instance can send.
        /// </summary>
        private static int kCmdCmdCurrentWeaponName;
        private static int kRpcRpcCurrentWeaponName;
        private static int kCmdCmdWeaponStateTrigger;
        private static int kRpcRpcWeaponStateTrigger;

        static WeaponManagerUnet()
        {
            // Each id is paired with the static invoker that reads the string back from the
            // message and calls the matching private method. Sender and receiver must register the
            // same id for the call to arrive.
            kCmdCmdCurrentWeaponName = 1858168614;
            NetworkBehaviour.RegisterCommandDelegate(typeof(WeaponManagerUnet), kCmdCmdCurrentWeaponName, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdCurrentWeaponName));
            kRpcRpcCurrentWeaponName = -1515570725;
            NetworkBehaviour.RegisterRPCDelegate(typeof(WeaponManagerUnet), kRpcRpcCurrentWeaponName, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcCurrentWeaponName));
            kCmdCmdWeaponStateTrigger = -339455267;
            NetworkBehaviour.RegisterCommandDelegate(typeof(WeaponManagerUnet), kCmdCmdWeaponStateTrigger, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdWeaponStateTrigger));
            kRpcRpcWeaponStateTrigger = -1846159672;
            NetworkBehaviour.RegisterRPCDelegate(typeof(WeaponManagerUnet), kRpcRpcWeaponStateTrigger, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcWeaponStateTrigger));
            NetworkCRC.RegisterBehaviour("WeaponManagerUnet", 0);
        }

        #endregion
    }
}
