/*
 * Carries the owner's health, kevlar health and last shooter id to the other copies of the player.
 * A sender on the owner turns its value into a command: health is first clamped and cut to a byte,
 * while kevlar stays a float and the shooter id is written as a packed unsigned int. The command
 * is sent to the server or, on the host, run in place. The server forwards it unchanged through
 * the matching RPC to all clients. Each client's RPC calls a receiver that skips the owner's copy
 * and any copy without a Mediator. Ownership comes from _isLocalPlayer, set only in
 * OnStartLocalPlayer.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The LAN twin of PlayerHealth, added by PrefabManager: the owner's health (the 0-100 percentage,
    /// as a byte), kevlar and last shooter reach the other copies of the player.
    /// </summary>
    public class PlayerHealthUnet : UnetTwin, IPlayerHealthParticipant
    {
        /// <summary>
        /// False on every copy until OnStartLocalPlayer runs on the owner; until then nothing is
        /// sent and every received value is passed on.
        /// </summary>
        private bool _isLocalPlayer;

        public PlayerHealthMediator Mediator { get; set; }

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

        public void SendPlayerHealthData(float health)
        {
            // Health is clamped to 0..100 and then truncated to a byte: 57.9 goes out as 57, -12
            // as 0 and 140 as 100. The other copies therefore see whole numbers only.
            if (IsLocalPlayer()) CallCmdHealthData((byte)Mathf.Clamp(health, 0f, 100f));
        }

        public void SendPlayerKevlarHealthData(float health)
        {
            // Kevlar keeps its full float and is not clamped, so any value the owner has reaches
            // the other copies.
            if (IsLocalPlayer()) CallCmdKevlarHealthData(health);
        }

        public void SendLastShooterName(int lastShooterId)
        {
            // The id goes out as an int; only the owner sends it.
            if (IsLocalPlayer()) CallCmdLastShooter(lastShooterId);
        }

        #endregion

        #region commands

        /// <summary>
        /// Runs on the server and forwards the byte unchanged; the server neither stores nor checks
        /// it.
        /// </summary>
        [Command]
        private void CmdHealthData(byte health)
        {
            CallRpcHealthData(health);
        }

        [Command]
        private void CmdKevlarHealthData(float health)
        {
            CallRpcKevlarHealthData(health);
        }

        [Command]
        private void CmdLastShooter(int lastShooterId)
        {
            CallRpcLastShooter(lastShooterId);
        }

        #endregion

        #region receivers

        /// <summary>
        /// What the owner sends: its own copy already shows it, so only the other copies pass it on.
        /// </summary>
        public void SetHealth(float health)
        {
            // With no Mediator the value is dropped rather than kept for later.
            if (IsLocalPlayer() || Mediator == null) return;
            Mediator.SetHealth(health);
        }

        public void SetKevlarHealth(float health)
        {
            if (IsLocalPlayer() || Mediator == null) return;
            Mediator.SetKevlarHealth(health);
        }

        public void SetLastAmmoShooter(int lastShooterId)
        {
            if (IsLocalPlayer() || Mediator == null) return;
            Mediator.SetLastAmmoShooter(lastShooterId);
        }

        #endregion

        #region rpcs

        [ClientRpc]
        private void RpcHealthData(byte health)
        {
            // The byte widens to float here, so a health the owner sent as 57.9 arrives as 57f.
            SetHealth(health);
        }

        [ClientRpc]
        private void RpcKevlarHealthData(float health)
        {
            SetKevlarHealth(health);
        }

        [ClientRpc]
        private void RpcLastShooter(int lastShooterId)
        {
            SetLastAmmoShooter(lastShooterId);
        }

        #endregion

        #region ASSET GENERATED CODE

        /// <summary>
        /// Server-side handler for the health command: it needs an active server, then reads the
        /// one byte CallCmdHealthData wrote.
        /// </summary>
        protected static void InvokeCmdCmdHealthData(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active) { Debug.LogError("Command CmdHealthData called on client."); return; }
            ((PlayerHealthUnet)obj).CmdHealthData(reader.ReadByte());
        }

        public void CallCmdHealthData(byte health)
        {
            if (!NetworkClient.active) { Debug.LogError("Command function CmdHealthData called on server."); return; }
            // On the host the command runs at once and no message is built.
            if (isServer) { CmdHealthData(health); return; }
            NetworkWriter networkWriter = NewMessage(5, kCmdCmdHealthData);
            // A single byte, matching the ReadByte in the Invoke methods; changing the width here
            // means changing both readers.
            networkWriter.Write(health);
            SendCommandInternal(networkWriter, 0, "CmdHealthData");
        }

        protected static void InvokeRpcRpcHealthData(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active) { Debug.LogError("RPC RpcHealthData called on server."); return; }
            ((PlayerHealthUnet)obj).RpcHealthData(reader.ReadByte());
        }

        public void CallRpcHealthData(byte health)
        {
            if (!NetworkServer.active) { Debug.LogError("RPC Function RpcHealthData called on client."); return; }
            NetworkWriter networkWriter = NewMessage(2, kRpcRpcHealthData);
            networkWriter.Write(health);
            SendRPCInternal(networkWriter, 0, "RpcHealthData");
        }

        protected static void InvokeCmdCmdKevlarHealthData(NetworkBehaviour obj, NetworkReader reader)
        {
            // Reads one float, matching the single float CallCmdKevlarHealthData writes.
            if (!NetworkServer.active) { Debug.LogError("Command CmdKevlarHealthData called on client."); return; }
            ((PlayerHealthUnet)obj).CmdKevlarHealthData(reader.ReadSingle());
        }

        public void CallCmdKevlarHealthData(float health)
        {
            if (!NetworkClient.active) { Debug.LogError("Command function CmdKevlarHealthData called on server."); return; }
            // Same host shortcut as the health command.
            if (isServer) { CmdKevlarHealthData(health); return; }
            NetworkWriter networkWriter = NewMessage(5, kCmdCmdKevlarHealthData);
            networkWriter.Write(health);
            SendCommandInternal(networkWriter, 0, "CmdKevlarHealthData");
        }

        protected static void InvokeRpcRpcKevlarHealthData(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active) { Debug.LogError("RPC RpcKevlarHealthData called on server."); return; }
            ((PlayerHealthUnet)obj).RpcKevlarHealthData(reader.ReadSingle());
        }

        public void CallRpcKevlarHealthData(float health)
        {
            // Only an active server may broadcast; a client call is logged and ignored.
            if (!NetworkServer.active) { Debug.LogError("RPC Function RpcKevlarHealthData called on client."); return; }
            NetworkWriter networkWriter = NewMessage(2, kRpcRpcKevlarHealthData);
            networkWriter.Write(health);
            SendRPCInternal(networkWriter, 0, "RpcKevlarHealthData");
        }

        protected static void InvokeCmdCmdLastShooter(NetworkBehaviour obj, NetworkReader reader)
        {
            // The packed value is cast back to int, undoing the sender's cast to uint.
            if (!NetworkServer.active) { Debug.LogError("Command CmdLastShooter called on client."); return; }
            ((PlayerHealthUnet)obj).CmdLastShooter((int)reader.ReadPackedUInt32());
        }

        public void CallCmdLastShooter(int lastShooterId)
        {
            if (!NetworkClient.active) { Debug.LogError("Command function CmdLastShooter called on server."); return; }
            if (isServer) { CmdLastShooter(lastShooterId); return; }
            NetworkWriter networkWriter = NewMessage(5, kCmdCmdLastShooter);
            // The id is cast to uint and written in packed form, which takes fewer bytes for small
            // ids. With C#'s default unchecked casts, -1 goes out as 4294967295 and comes back as
            // -1.
            networkWriter.WritePackedUInt32((uint)lastShooterId);
            SendCommandInternal(networkWriter, 0, "CmdLastShooter");
        }

        protected static void InvokeRpcRpcLastShooter(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active) { Debug.LogError("RPC RpcLastShooter called on server."); return; }
            ((PlayerHealthUnet)obj).RpcLastShooter((int)reader.ReadPackedUInt32());
        }

        public void CallRpcLastShooter(int lastShooterId)
        {
            // RPCs are broadcast only from an active server.
            if (!NetworkServer.active) { Debug.LogError("RPC Function RpcLastShooter called on client."); return; }
            NetworkWriter networkWriter = NewMessage(2, kRpcRpcLastShooter);
            networkWriter.WritePackedUInt32((uint)lastShooterId);
            SendRPCInternal(networkWriter, 0, "RpcLastShooter");
        }

        /// <summary>
        /// Keys pairing each of the three commands and three RPCs with its Invoke handler. They are
        /// set and registered in the static constructor and stamped on outgoing messages through
        /// NewMessage.
        /// </summary>
        private static int kCmdCmdHealthData;
        private static int kRpcRpcHealthData;
        private static int kCmdCmdKevlarHealthData;
        private static int kRpcRpcKevlarHealthData;
        private static int kCmdCmdLastShooter;
        private static int kRpcRpcLastShooter;

        /// <summary>
        /// Runs once, before the class is first used, registering all six handlers and the
        /// behaviour name so that messages for this type can be dispatched.
        /// </summary>
        static PlayerHealthUnet()
        {
            kCmdCmdHealthData = -1993693984;
            NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerHealthUnet), kCmdCmdHealthData, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdHealthData));
            kRpcRpcHealthData = 84427723;
            NetworkBehaviour.RegisterRPCDelegate(typeof(PlayerHealthUnet), kRpcRpcHealthData, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcHealthData));
            kCmdCmdKevlarHealthData = 837559809;
            NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerHealthUnet), kCmdCmdKevlarHealthData, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdKevlarHealthData));
            kRpcRpcKevlarHealthData = 1005824172;
            NetworkBehaviour.RegisterRPCDelegate(typeof(PlayerHealthUnet), kRpcRpcKevlarHealthData, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcKevlarHealthData));
            kCmdCmdLastShooter = -81338340;
            NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerHealthUnet), kCmdCmdLastShooter, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdLastShooter));
            kRpcRpcLastShooter = -84074863;
            NetworkBehaviour.RegisterRPCDelegate(typeof(PlayerHealthUnet), kRpcRpcLastShooter, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcLastShooter));
            NetworkCRC.RegisterBehaviour("PlayerHealthUnet", 0);
        }

        #endregion
    }
}
