/*
 * Carries the owner's two movement blend values and its animation trigger names to every other
 * copy of the player. On the owner, a sender calls a CallCmd method. That method either writes the
 * arguments into a message for the server or, when the owner is also the host, runs the command in
 * place. The command calls the matching CallRpc, which sends the same values to all clients. Each
 * client's RPC hands them to a receiver, and the receiver drops them on the owner's copy and on
 * any copy whose Mediator is still null. Both the send side and the filter depend on
 * _isLocalPlayer, which is set only once OnStartLocalPlayer has run.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The LAN twin of PlayerAnimationController, added by PrefabManager: the owner's movement blend
    /// values and animation triggers reach the other copies of the player.
    /// </summary>
    public class PlayerAnimationControllerUnet : UnetTwin, IPlayerAnimationControllerParticipant, IPlayerParticipant
    {
        /// <summary>
        /// Cached ownership flag. It stays false on every copy until OnStartLocalPlayer runs, which
        /// the networking library does only on the owner's copy. Until then the senders send
        /// nothing and the receivers pass everything on.
        /// </summary>
        private bool _isLocalPlayer;

        public PlayerAnimationControllerMediator Mediator { get; set; }

        public bool IsAI { get; set; }

        public override void OnStartLocalPlayer()
        {
            base.OnStartLocalPlayer();
            // Copies the library's flag once; every later ownership check in this class reads this
            // cached value.
            _isLocalPlayer = isLocalPlayer;
        }

        public bool IsLocalPlayer()
        {
            return _isLocalPlayer;
        }

        #region senders

        public void SendAnimationParametersClientMethod(float horizontal, float vertical)
        {
            // Only the owner sends. A call on any other copy, or on the owner before
            // OnStartLocalPlayer, is silently dropped.
            if (IsLocalPlayer()) CallCmdAnimationParameters(horizontal, vertical);
        }

        public void ChangeAnimationClientMethod(string trigger)
        {
            // Same owner-only rule as the blend values; the trigger travels as a plain string, and
            // an empty or unknown name is passed along unchecked.
            if (IsLocalPlayer()) CallCmdAnimationTrigger(trigger);
        }

        #endregion

        #region commands

        /// <summary>
        /// Runs on the server, reached either from a client's message or directly on the host. It
        /// only forwards the values to all clients, so the server never checks, clamps or stores
        /// them.
        /// </summary>
        [Command]
        private void CmdAnimationParameters(float horizontal, float vertical)
        {
            CallRpcAnimationParameters(horizontal, vertical);
        }

        [Command]
        private void CmdAnimationTrigger(string trigger)
        {
            CallRpcAnimationTrigger(trigger);
        }

        #endregion

        #region receivers

        /// <summary>
        /// What the owner sends: its own copy already shows it, so only the other copies pass it on.
        /// </summary>
        public void SetReceivedAnimationParameterValues(float horizontal, float vertical)
        {
            // A null Mediator makes the values vanish rather than throw; nothing here keeps them
            // for later.
            if (IsLocalPlayer() || Mediator == null) return;
            Mediator.SetReceivedAnimationParameterValues(horizontal, vertical);
        }

        public void ChangeAnimation(string trigger)
        {
            if (IsLocalPlayer() || Mediator == null) return;
            Mediator.ChangeAnimation(trigger);
        }

        #endregion

        #region rpcs

        /// <summary>
        /// Runs on every client, the owner's and the host's included, which is why the receiver
        /// above filters out the owner.
        /// </summary>
        [ClientRpc]
        private void RpcAnimationParameters(float horizontal, float vertical)
        {
            SetReceivedAnimationParameterValues(horizontal, vertical);
        }

        [ClientRpc]
        private void RpcAnimationTrigger(string trigger)
        {
            ChangeAnimation(trigger);
        }

        #endregion

        #region ASSET GENERATED CODE

        protected static void InvokeCmdCmdAnimationParameters(NetworkBehaviour obj, NetworkReader reader)
        {
            // Server-side handler registered for the command key. It refuses to run unless a
            // server is active, then reads the two floats. C# evaluates arguments left to right,
            // so the first ReadSingle becomes horizontal, matching the order
            // CallCmdAnimationParameters wrote them.
            if (!NetworkServer.active) { Debug.LogError("Command CmdAnimationParameters called on client."); return; }
            ((PlayerAnimationControllerUnet)obj).CmdAnimationParameters(reader.ReadSingle(), reader.ReadSingle());
        }

        public void CallCmdAnimationParameters(float horizontal, float vertical)
        {
            // Commands start from a client; with no active client the call is logged and dropped.
            if (!NetworkClient.active) { Debug.LogError("Command function CmdAnimationParameters called on server."); return; }
            // On the host no message is built: the command runs at once and goes straight on to
            // the RPC.
            if (isServer) { CmdAnimationParameters(horizontal, vertical); return; }
            // Horizontal is written before vertical; both Invoke methods rely on this order, so
            // swapping the writes would swap the axes on every copy.
            NetworkWriter networkWriter = NewMessage(5, kCmdCmdAnimationParameters);
            networkWriter.Write(horizontal);
            networkWriter.Write(vertical);
            SendCommandInternal(networkWriter, 0, "CmdAnimationParameters");
        }

        protected static void InvokeRpcRpcAnimationParameters(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active) { Debug.LogError("RPC RpcAnimationParameters called on server."); return; }
            ((PlayerAnimationControllerUnet)obj).RpcAnimationParameters(reader.ReadSingle(), reader.ReadSingle());
        }

        public void CallRpcAnimationParameters(float horizontal, float vertical)
        {
            // RPCs go out only from an active server. A client calling this is logged and ignored,
            // which is why clients go through the command instead.
            if (!NetworkServer.active) { Debug.LogError("RPC Function RpcAnimationParameters called on client."); return; }
            NetworkWriter networkWriter = NewMessage(2, kRpcRpcAnimationParameters);
            networkWriter.Write(horizontal);
            networkWriter.Write(vertical);
            SendRPCInternal(networkWriter, 0, "RpcAnimationParameters");
        }

        protected static void InvokeCmdCmdAnimationTrigger(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active) { Debug.LogError("Command CmdAnimationTrigger called on client."); return; }
            ((PlayerAnimationControllerUnet)obj).CmdAnimationTrigger(reader.ReadString());
        }

        public void CallCmdAnimationTrigger(string trigger)
        {
            // The trigger path repeats the blend-value path: client check, host shortcut, then one
            // string written into the message.
            if (!NetworkClient.active) { Debug.LogError("Command function CmdAnimationTrigger called on server."); return; }
            if (isServer) { CmdAnimationTrigger(trigger); return; }
            NetworkWriter networkWriter = NewMessage(5, kCmdCmdAnimationTrigger);
            networkWriter.Write(trigger);
            SendCommandInternal(networkWriter, 0, "CmdAnimationTrigger");
        }

        protected static void InvokeRpcRpcAnimationTrigger(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active) { Debug.LogError("RPC RpcAnimationTrigger called on server."); return; }
            ((PlayerAnimationControllerUnet)obj).RpcAnimationTrigger(reader.ReadString());
        }

        public void CallRpcAnimationTrigger(string trigger)
        {
            if (!NetworkServer.active) { Debug.LogError("RPC Function RpcAnimationTrigger called on client."); return; }
            NetworkWriter networkWriter = NewMessage(2, kRpcRpcAnimationTrigger);
            networkWriter.Write(trigger);
            SendRPCInternal(networkWriter, 0, "RpcAnimationTrigger");
        }

        /// <summary>
        /// Keys that tie each command and RPC to its Invoke handler. They are set and registered in
        /// the static constructor and passed to NewMessage for every outgoing message, so both ends
        /// must register the same values.
        /// </summary>
        private static int kCmdCmdAnimationParameters;
        private static int kRpcRpcAnimationParameters;
        private static int kCmdCmdAnimationTrigger;
        private static int kRpcRpcAnimationTrigger;

        /// <summary>
        /// Runs once, before the class is first used, so every handler is registered before a
        /// message for this type can be dispatched. Each key is paired with the Invoke method that
        /// reads its arguments, and the behaviour name is then registered with NetworkCRC.
        /// </summary>
        static PlayerAnimationControllerUnet()
        {
            kCmdCmdAnimationParameters = -135853804;
            NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerAnimationControllerUnet), kCmdCmdAnimationParameters, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdAnimationParameters));
            kRpcRpcAnimationParameters = 400949897;
            NetworkBehaviour.RegisterRPCDelegate(typeof(PlayerAnimationControllerUnet), kRpcRpcAnimationParameters, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcAnimationParameters));
            kCmdCmdAnimationTrigger = -1062506802;
            NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerAnimationControllerUnet), kCmdCmdAnimationTrigger, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdAnimationTrigger));
            kRpcRpcAnimationTrigger = -894242439;
            NetworkBehaviour.RegisterRPCDelegate(typeof(PlayerAnimationControllerUnet), kRpcRpcAnimationTrigger, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcAnimationTrigger));
            NetworkCRC.RegisterBehaviour("PlayerAnimationControllerUnet", 0);
        }

        #endregion
    }
}
