/*
 * Carries the player's climbing, crouching, jumps, reappearance, respawn, round restart and kill,
 * death and headshot counts across a UNet match. The owner's copy, marked in OnStartLocalPlayer,
 * turns each sender call into a command: a host runs the command at once, and any other client
 * writes it into a message for the host. On the host each command becomes a client RPC sent to the
 * copies of this player, whose receivers hand it to the PlayerManager through the mediator.
 * Receivers drop what the owner's own copy gets back, except respawn and restart, which every copy
 * acts on. The static constructor pairs each command and RPC id with the method that unpacks its
 * message.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The LAN twin of PlayerManager, added by PrefabManager: the owner's climbing, crouching, jumps,
    /// reappearance and kill, death and headshot counts reach the other copies of the player; a
    /// respawn or a round restart reaches every copy, the owner's too. The owner asks the host with a
    /// command (the host's own player runs it at once) and the host sends it to every client.
    /// </summary>
    public class PlayerManagerUnet : UnetTwin, IPlayerManagerParticipant, IPlayerParticipant
    {
        /// <summary>
        /// Stays false on every copy that is not the owner's, and on the owner's copy until
        /// OnStartLocalPlayer runs. While it is false, the senders send nothing and the receivers
        /// pass every message on.
        /// </summary>
        private bool _isLocalPlayer;

        /// <summary>
        /// Set when PlayerManagerMediator is created for the local PlayerManager on this object.
        /// While it is null, every receiver and RpcRestartGame drop what arrives.
        /// </summary>
        public PlayerManagerMediator Mediator { get; set; }

        public bool IsAI { get; set; }

        public bool IsServer()
        {
            // The host's copy of any player answers true, because that copy lives on the server.
            // The mediator passes this on as the player's host status.
            return isServer;
        }

        public override void OnStartLocalPlayer()
        {
            base.OnStartLocalPlayer();
            // Only the owner's copy gets this call, so only that copy's flag ever turns true.
            _isLocalPlayer = isLocalPlayer;
        }

        public bool IsLocalPlayer()
        {
            return _isLocalPlayer;
        }

        #region senders

        public void Climbing(bool start)
        {
            // Only the owner's copy starts the chain. CallCmdClimbing reaches the host,
            // CmdClimbing there sends RpcClimbing to the clients, and ClimbingReceived on each
            // copy that is not the owner's hands the value to its PlayerManager.
            if (IsLocalPlayer()) CallCmdClimbing(start);
        }

        public void Crouching(bool start)
        {
            // Takes the same path as Climbing, through CmdCrouching, RpcCrouching and
            // CrouchingReceived.
            if (IsLocalPlayer()) CallCmdCrouching(start);
        }

        public void Jump()
        {
            // No value travels with a jump; each copy that is not the owner's is only told that
            // one happened.
            if (IsLocalPlayer()) CallCmdJump();
        }

        public void SendAvailabilityMessage()
        {
            // Reaches the other copies as ReceivedAvailabilityMessage. The owner's own copy drops
            // it on the way back.
            if (IsLocalPlayer()) CallCmdAvailability();
        }

        public void RespawnPlayer()
        {
            // Unlike the movement actions, the RPC that follows also acts on the owner's copy,
            // because RespawnPlayerReceived has no IsLocalPlayer check.
            if (IsLocalPlayer()) CallCmdRespawnPlayer();
        }

        /// <summary>
        /// Every game in the match, the winner's too, restarts the round once.
        /// </summary>
        public void RestartGame()
        {
            // A copy that is not the owner's sends nothing here, so only the owner's copy can
            // start a restart.
            if (IsLocalPlayer()) CallCmdRestartGame();
        }

        public void SendKillCount(int killCount)
        {
            // With a kill count of 7, the host sends 7 to every copy, and each copy that is not
            // the owner's hands 7 to its PlayerManager. The owner's copy keeps the value it
            // already has.
            if (IsLocalPlayer()) CallCmdKillCount(killCount);
        }

        public void SendDeathCount(int deathCount)
        {
            if (IsLocalPlayer()) CallCmdDeathCount(deathCount);
        }

        public void SendHeadShotCount(int headshotCount)
        {
            if (IsLocalPlayer()) CallCmdHeadShotCount(headshotCount);
        }

        #endregion

        #region commands

        /// <summary>
        /// Runs on the host, either from a client's message or directly when the host owns the
        /// player. It only turns the command into a client RPC and does no other checking of the
        /// value.
        /// </summary>
        [Command]
        private void CmdClimbing(bool start)
        {
            CallRpcClimbing(start);
        }

        [Command]
        private void CmdCrouching(bool start)
        {
            CallRpcCrouching(start);
        }

        [Command]
        private void CmdJump()
        {
            CallRpcJump();
        }

        [Command]
        private void CmdAvailability()
        {
            CallRpcAvailability();
        }

        [Command]
        private void CmdRespawnPlayer()
        {
            CallRpcRespawnPlayer();
        }

        /// <summary>
        /// One call here means one RpcRestartGame, and so one round restart in each game that holds
        /// this player.
        /// </summary>
        [Command]
        private void CmdRestartGame()
        {
            CallRpcRestartGame();
        }

        /// <summary>
        /// The count goes on unchanged; the host does not compare it with its own copy's value.
        /// </summary>
        [Command]
        private void CmdKillCount(int killCount)
        {
            CallRpcKillCount(killCount);
        }

        [Command]
        private void CmdDeathCount(int deathCount)
        {
            CallRpcDeathCount(deathCount);
        }

        [Command]
        private void CmdHeadShotCount(int headshotCount)
        {
            CallRpcHeadShotCount(headshotCount);
        }

        #endregion

        #region receivers

        /// <summary>
        /// What the owner sends: its own copy already shows it, so only the other copies pass it on.
        /// </summary>
        public void ClimbingReceived(bool start)
        {
            // The owner's copy already acted when it sent this, so the echo is dropped there. A
            // missing mediator also drops it, because there is then no PlayerManager to reach.
            if (IsLocalPlayer() || Mediator == null) return;
            Mediator.ClimbingReceived(start);
        }

        public void CrouchingReceived(bool start)
        {
            if (IsLocalPlayer() || Mediator == null) return;
            Mediator.CrouchingReceived(start);
        }

        public void JumpReceived()
        {
            if (IsLocalPlayer() || Mediator == null) return;
            Mediator.JumpReceived();
        }

        public void ReceivedAvailabilityMessage()
        {
            if (IsLocalPlayer() || Mediator == null) return;
            Mediator.ReceivedAvailabilityMessage();
        }

        /// <summary>
        /// Every copy takes the respawn: the owner moves itself to a spawn point, the others show it
        /// alive again; a copy that is alive ignores it.
        /// </summary>
        public void RespawnPlayerReceived()
        {
            // With no IsLocalPlayer check here, a respawn started by the owner also reaches the
            // owner's PlayerManager, which is how the owner's copy gets respawned.
            if (Mediator == null) return;
            Mediator.RespawnPlayerReceived();
        }

        public void ReceiveKillCount(int killCount)
        {
            // The owner's copy ignores the echo of its own count, so its PlayerManager keeps the
            // value it had when it sent.
            if (IsLocalPlayer() || Mediator == null) return;
            Mediator.ReceiveKillCount(killCount);
        }

        public void ReceiveDeathCount(int deathCount)
        {
            if (IsLocalPlayer() || Mediator == null) return;
            Mediator.ReceiveDeathCount(deathCount);
        }

        public void ReceiveHeadShotCount(int headshotCount)
        {
            if (IsLocalPlayer() || Mediator == null) return;
            Mediator.ReceiveHeadShotCount(headshotCount);
        }

        #endregion

        #region rpcs

        /// <summary>
        /// Runs on every client's copy of this player, the owner's copy and the host's own client
        /// included, and leaves the filtering to the receiver it calls.
        /// </summary>
        [ClientRpc]
        private void RpcClimbing(bool start)
        {
            ClimbingReceived(start);
        }

        [ClientRpc]
        private void RpcCrouching(bool start)
        {
            CrouchingReceived(start);
        }

        [ClientRpc]
        private void RpcJump()
        {
            JumpReceived();
        }

        [ClientRpc]
        private void RpcAvailability()
        {
            ReceivedAvailabilityMessage();
        }

        [ClientRpc]
        private void RpcRespawnPlayer()
        {
            RespawnPlayerReceived();
        }

        [ClientRpc]
        private void RpcRestartGame()
        {
            // Goes straight to the mediator with no IsLocalPlayer check, so the owner's game
            // restarts its round as well as every other game.
            if (Mediator != null) Mediator.RestartGameReceived();
        }

        [ClientRpc]
        private void RpcKillCount(int killCount)
        {
            ReceiveKillCount(killCount);
        }

        [ClientRpc]
        private void RpcDeathCount(int deathCount)
        {
            ReceiveDeathCount(deathCount);
        }

        [ClientRpc]
        private void RpcHeadShotCount(int headshotCount)
        {
            ReceiveHeadShotCount(headshotCount);
        }

        #endregion

        #region ASSET GENERATED CODE

        /// <summary>
        /// Handles a command message that has arrived at the host and does nothing where no server
        /// is running. It reads the single bool that CallCmdClimbing wrote, in the same order.
        /// </summary>
        protected static void InvokeCmdCmdClimbing(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active) { Debug.LogError("Command CmdClimbing called on client."); return; }
            ((PlayerManagerUnet)obj).CmdClimbing(reader.ReadBoolean());
        }

        public void CallCmdClimbing(bool start)
        {
            // Refused with a logged error where no client is active, so a game that runs only a
            // server cannot send commands.
            if (!NetworkClient.active) { Debug.LogError("Command function CmdClimbing called on server."); return; }
            // The host's own player skips the network and runs the command at once, so it does not
            // wait on a message to itself.
            if (isServer) { CmdClimbing(start); return; }
            // The message is tagged with kCmdCmdClimbing, so the host finds InvokeCmdCmdClimbing
            // in the table the static constructor fills.
            NetworkWriter networkWriter = NewMessage(5, kCmdCmdClimbing);
            networkWriter.Write(start);
            SendCommandInternal(networkWriter, 0, "CmdClimbing");
        }

        protected static void InvokeRpcRpcClimbing(NetworkBehaviour obj, NetworkReader reader)
        {
            // Runs on each client for an RpcClimbing message; it reads the bool that
            // CallRpcClimbing wrote.
            if (!NetworkClient.active) { Debug.LogError("RPC RpcClimbing called on server."); return; }
            ((PlayerManagerUnet)obj).RpcClimbing(reader.ReadBoolean());
        }

        public void CallRpcClimbing(bool start)
        {
            // Only a running server may send the RPC; on any other game it logs an error and sends
            // nothing.
            if (!NetworkServer.active) { Debug.LogError("RPC Function RpcClimbing called on client."); return; }
            // Tagged with kRpcRpcClimbing, which the clients match to InvokeRpcRpcClimbing.
            NetworkWriter networkWriter = NewMessage(2, kRpcRpcClimbing);
            networkWriter.Write(start);
            SendRPCInternal(networkWriter, 0, "RpcClimbing");
        }

        protected static void InvokeCmdCmdCrouching(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active) { Debug.LogError("Command CmdCrouching called on client."); return; }
            ((PlayerManagerUnet)obj).CmdCrouching(reader.ReadBoolean());
        }

        public void CallCmdCrouching(bool start)
        {
            if (!NetworkClient.active) { Debug.LogError("Command function CmdCrouching called on server."); return; }
            if (isServer) { CmdCrouching(start); return; }
            NetworkWriter networkWriter = NewMessage(5, kCmdCmdCrouching);
            networkWriter.Write(start);
            SendCommandInternal(networkWriter, 0, "CmdCrouching");
        }

        protected static void InvokeRpcRpcCrouching(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active) { Debug.LogError("RPC RpcCrouching called on server."); return; }
            ((PlayerManagerUnet)obj).RpcCrouching(reader.ReadBoolean());
        }

        public void CallRpcCrouching(bool start)
        {
            if (!NetworkServer.active) { Debug.LogError("RPC Function RpcCrouching called on client."); return; }
            NetworkWriter networkWriter = NewMessage(2, kRpcRpcCrouching);
            networkWriter.Write(start);
            SendRPCInternal(networkWriter, 0, "RpcCrouching");
        }

        protected static void InvokeCmdCmdJump(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active) { Debug.LogError("Command CmdJump called on client."); return; }
            ((PlayerManagerUnet)obj).CmdJump();
        }

        public void CallCmdJump()
        {
            if (!NetworkClient.active) { Debug.LogError("Command function CmdJump called on server."); return; }
            if (isServer) { CmdJump(); return; }
            // CmdJump takes no arguments, so nothing is written after the message header, and
            // InvokeCmdCmdJump reads nothing.
            NetworkWriter networkWriter = NewMessage(5, kCmdCmdJump);
            SendCommandInternal(networkWriter, 0, "CmdJump");
        }

        protected static void InvokeRpcRpcJump(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active) { Debug.LogError("RPC RpcJump called on server."); return; }
            ((PlayerManagerUnet)obj).RpcJump();
        }

        public void CallRpcJump()
        {
            if (!NetworkServer.active) { Debug.LogError("RPC Function RpcJump called on client."); return; }
            // This message has no payload either; the RPC itself tells the other copies that a
            // jump happened.
            NetworkWriter networkWriter = NewMessage(2, kRpcRpcJump);
            SendRPCInternal(networkWriter, 0, "RpcJump");
        }

        protected static void InvokeCmdCmdAvailability(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active) { Debug.LogError("Command CmdAvailability called on client."); return; }
            ((PlayerManagerUnet)obj).CmdAvailability();
        }

        public void CallCmdAvailability()
        {
            if (!NetworkClient.active) { Debug.LogError("Command function CmdAvailability called on server."); return; }
            // As with every command here, a host calls the command directly, so its availability
            // reaches the clients without a round trip.
            if (isServer) { CmdAvailability(); return; }
            NetworkWriter networkWriter = NewMessage(5, kCmdCmdAvailability);
            SendCommandInternal(networkWriter, 0, "CmdAvailability");
        }

        protected static void InvokeRpcRpcAvailability(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active) { Debug.LogError("RPC RpcAvailability called on server."); return; }
            ((PlayerManagerUnet)obj).RpcAvailability();
        }

        public void CallRpcAvailability()
        {
            if (!NetworkServer.active) { Debug.LogError("RPC Function RpcAvailability called on client."); return; }
            NetworkWriter networkWriter = NewMessage(2, kRpcRpcAvailability);
            SendRPCInternal(networkWriter, 0, "RpcAvailability");
        }

        protected static void InvokeCmdCmdRespawnPlayer(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active) { Debug.LogError("Command CmdRespawnPlayer called on client."); return; }
            ((PlayerManagerUnet)obj).CmdRespawnPlayer();
        }

        public void CallCmdRespawnPlayer()
        {
            if (!NetworkClient.active) { Debug.LogError("Command function CmdRespawnPlayer called on server."); return; }
            // On the host this runs CmdRespawnPlayer at once, and its RPC then reaches the host's
            // client copy as well as the others.
            if (isServer) { CmdRespawnPlayer(); return; }
            NetworkWriter networkWriter = NewMessage(5, kCmdCmdRespawnPlayer);
            SendCommandInternal(networkWriter, 0, "CmdRespawnPlayer");
        }

        protected static void InvokeRpcRpcRespawnPlayer(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active) { Debug.LogError("RPC RpcRespawnPlayer called on server."); return; }
            ((PlayerManagerUnet)obj).RpcRespawnPlayer();
        }

        public void CallRpcRespawnPlayer()
        {
            if (!NetworkServer.active) { Debug.LogError("RPC Function RpcRespawnPlayer called on client."); return; }
            NetworkWriter networkWriter = NewMessage(2, kRpcRpcRespawnPlayer);
            SendRPCInternal(networkWriter, 0, "RpcRespawnPlayer");
        }

        protected static void InvokeCmdCmdRestartGame(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active) { Debug.LogError("Command CmdRestartGame called on client."); return; }
            ((PlayerManagerUnet)obj).CmdRestartGame();
        }

        public void CallCmdRestartGame()
        {
            if (!NetworkClient.active) { Debug.LogError("Command function CmdRestartGame called on server."); return; }
            // A host that wins restarts through this same path, so its own game restarts when
            // RpcRestartGame reaches its client side.
            if (isServer) { CmdRestartGame(); return; }
            NetworkWriter networkWriter = NewMessage(5, kCmdCmdRestartGame);
            SendCommandInternal(networkWriter, 0, "CmdRestartGame");
        }

        protected static void InvokeRpcRpcRestartGame(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active) { Debug.LogError("RPC RpcRestartGame called on server."); return; }
            ((PlayerManagerUnet)obj).RpcRestartGame();
        }

        public void CallRpcRestartGame()
        {
            if (!NetworkServer.active) { Debug.LogError("RPC Function RpcRestartGame called on client."); return; }
            NetworkWriter networkWriter = NewMessage(2, kRpcRpcRestartGame);
            SendRPCInternal(networkWriter, 0, "RpcRestartGame");
        }

        protected static void InvokeCmdCmdKillCount(NetworkBehaviour obj, NetworkReader reader)
        {
            // The packed value is read back as an unsigned integer and cast to int. For a count of
            // 7 the result is 7 again.
            if (!NetworkServer.active) { Debug.LogError("Command CmdKillCount called on client."); return; }
            ((PlayerManagerUnet)obj).CmdKillCount((int)reader.ReadPackedUInt32());
        }

        public void CallCmdKillCount(int killCount)
        {
            if (!NetworkClient.active) { Debug.LogError("Command function CmdKillCount called on server."); return; }
            if (isServer) { CmdKillCount(killCount); return; }
            NetworkWriter networkWriter = NewMessage(5, kCmdCmdKillCount);
            // The count travels as a packed unsigned integer: 7 becomes 7u, and small values are
            // written in fewer bytes. InvokeCmdCmdKillCount reads it back with ReadPackedUInt32.
            networkWriter.WritePackedUInt32((uint)killCount);
            SendCommandInternal(networkWriter, 0, "CmdKillCount");
        }

        protected static void InvokeRpcRpcKillCount(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active) { Debug.LogError("RPC RpcKillCount called on server."); return; }
            ((PlayerManagerUnet)obj).RpcKillCount((int)reader.ReadPackedUInt32());
        }

        public void CallRpcKillCount(int killCount)
        {
            if (!NetworkServer.active) { Debug.LogError("RPC Function RpcKillCount called on client."); return; }
            NetworkWriter networkWriter = NewMessage(2, kRpcRpcKillCount);
            // The same packed form goes on to the clients, where InvokeRpcRpcKillCount casts it
            // back to int.
            networkWriter.WritePackedUInt32((uint)killCount);
            SendRPCInternal(networkWriter, 0, "RpcKillCount");
        }

        protected static void InvokeCmdCmdDeathCount(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active) { Debug.LogError("Command CmdDeathCount called on client."); return; }
            ((PlayerManagerUnet)obj).CmdDeathCount((int)reader.ReadPackedUInt32());
        }

        public void CallCmdDeathCount(int deathCount)
        {
            if (!NetworkClient.active) { Debug.LogError("Command function CmdDeathCount called on server."); return; }
            if (isServer) { CmdDeathCount(deathCount); return; }
            NetworkWriter networkWriter = NewMessage(5, kCmdCmdDeathCount);
            // Death counts use the same packed form as kill counts, and they are cast back the
            // same way on the host.
            networkWriter.WritePackedUInt32((uint)deathCount);
            SendCommandInternal(networkWriter, 0, "CmdDeathCount");
        }

        protected static void InvokeRpcRpcDeathCount(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active) { Debug.LogError("RPC RpcDeathCount called on server."); return; }
            ((PlayerManagerUnet)obj).RpcDeathCount((int)reader.ReadPackedUInt32());
        }

        public void CallRpcDeathCount(int deathCount)
        {
            if (!NetworkServer.active) { Debug.LogError("RPC Function RpcDeathCount called on client."); return; }
            NetworkWriter networkWriter = NewMessage(2, kRpcRpcDeathCount);
            // On the clients InvokeRpcRpcDeathCount reads the packed value back and calls
            // RpcDeathCount with it.
            networkWriter.WritePackedUInt32((uint)deathCount);
            SendRPCInternal(networkWriter, 0, "RpcDeathCount");
        }

        protected static void InvokeCmdCmdHeadShotCount(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active) { Debug.LogError("Command CmdHeadShotCount called on client."); return; }
            ((PlayerManagerUnet)obj).CmdHeadShotCount((int)reader.ReadPackedUInt32());
        }

        public void CallCmdHeadShotCount(int headshotCount)
        {
            if (!NetworkClient.active) { Debug.LogError("Command function CmdHeadShotCount called on server."); return; }
            if (isServer) { CmdHeadShotCount(headshotCount); return; }
            NetworkWriter networkWriter = NewMessage(5, kCmdCmdHeadShotCount);
            // Headshot counts use the same packed form as kill and death counts.
            networkWriter.WritePackedUInt32((uint)headshotCount);
            SendCommandInternal(networkWriter, 0, "CmdHeadShotCount");
        }

        protected static void InvokeRpcRpcHeadShotCount(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active) { Debug.LogError("RPC RpcHeadShotCount called on server."); return; }
            ((PlayerManagerUnet)obj).RpcHeadShotCount((int)reader.ReadPackedUInt32());
        }

        public void CallRpcHeadShotCount(int headshotCount)
        {
            if (!NetworkServer.active) { Debug.LogError("RPC Function RpcHeadShotCount called on client."); return; }
            NetworkWriter networkWriter = NewMessage(2, kRpcRpcHeadShotCount);
            // The clients unpack this in InvokeRpcRpcHeadShotCount and pass the value on through
            // ReceiveHeadShotCount.
            networkWriter.WritePackedUInt32((uint)headshotCount);
            SendRPCInternal(networkWriter, 0, "RpcHeadShotCount");
        }

        /// <summary>
        /// These ids are set once in the static constructor. The senders tag their messages with
        /// them, and the receiving side uses them to find the matching Invoke method.
        /// </summary>
        private static int kCmdCmdClimbing;
        private static int kRpcRpcClimbing;
        private static int kCmdCmdCrouching;
        private static int kRpcRpcCrouching;
        private static int kCmdCmdJump;
        private static int kRpcRpcJump;
        private static int kCmdCmdAvailability;
        private static int kRpcRpcAvailability;
        private static int kCmdCmdRespawnPlayer;
        private static int kRpcRpcRespawnPlayer;
        private static int kCmdCmdRestartGame;
        private static int kRpcRpcRestartGame;
        private static int kCmdCmdKillCount;
        private static int kRpcRpcKillCount;
        private static int kCmdCmdDeathCount;
        private static int kRpcRpcDeathCount;
        private static int kCmdCmdHeadShotCount;
        private static int kRpcRpcHeadShotCount;

        /// <summary>
        /// Runs once, before the type is first used, so every id is set and every handler is
        /// registered before any PlayerManagerUnet sends or receives a message.
        /// </summary>
        static PlayerManagerUnet()
        {
            // The value set here is both the tag that CallCmdClimbing writes and the key that
            // InvokeCmdCmdClimbing is registered under, so the two always agree.
            kCmdCmdClimbing = 541461575;
            NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerManagerUnet), kCmdCmdClimbing, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdClimbing));
            kRpcRpcClimbing = 574908914;
            // RPC handlers go into a table separate from the commands, through
            // RegisterRPCDelegate, but they use the same delegate type.
            NetworkBehaviour.RegisterRPCDelegate(typeof(PlayerManagerUnet), kRpcRpcClimbing, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcClimbing));
            kCmdCmdCrouching = -1562622994;
            NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerManagerUnet), kCmdCmdCrouching, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdCrouching));
            kRpcRpcCrouching = -525755485;
            NetworkBehaviour.RegisterRPCDelegate(typeof(PlayerManagerUnet), kRpcRpcCrouching, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcCrouching));
            kCmdCmdJump = -1746512792;
            NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerManagerUnet), kCmdCmdJump, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdJump));
            kRpcRpcJump = -1233895533;
            NetworkBehaviour.RegisterRPCDelegate(typeof(PlayerManagerUnet), kRpcRpcJump, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcJump));
            kCmdCmdAvailability = 1541774229;
            NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerManagerUnet), kCmdCmdAvailability, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdAvailability));
            kRpcRpcAvailability = 1456942016;
            NetworkBehaviour.RegisterRPCDelegate(typeof(PlayerManagerUnet), kRpcRpcAvailability, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcAvailability));
            kCmdCmdRespawnPlayer = 2035488559;
            NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerManagerUnet), kCmdCmdRespawnPlayer, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdRespawnPlayer));
            kRpcRpcRespawnPlayer = -594310044;
            NetworkBehaviour.RegisterRPCDelegate(typeof(PlayerManagerUnet), kRpcRpcRespawnPlayer, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcRespawnPlayer));
            kCmdCmdRestartGame = 1065650471;
            NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerManagerUnet), kCmdCmdRestartGame, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdRestartGame));
            kRpcRpcRestartGame = 1062913948;
            NetworkBehaviour.RegisterRPCDelegate(typeof(PlayerManagerUnet), kRpcRpcRestartGame, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcRestartGame));
            kCmdCmdKillCount = -297319337;
            NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerManagerUnet), kCmdCmdKillCount, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdKillCount));
            kRpcRpcKillCount = 739548172;
            NetworkBehaviour.RegisterRPCDelegate(typeof(PlayerManagerUnet), kRpcRpcKillCount, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcKillCount));
            kCmdCmdDeathCount = 1221002165;
            NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerManagerUnet), kCmdCmdDeathCount, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdDeathCount));
            kRpcRpcDeathCount = -995843424;
            NetworkBehaviour.RegisterRPCDelegate(typeof(PlayerManagerUnet), kRpcRpcDeathCount, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcDeathCount));
            kCmdCmdHeadShotCount = 2061009211;
            NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerManagerUnet), kCmdCmdHeadShotCount, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdHeadShotCount));
            kRpcRpcHeadShotCount = -568789392;
            // This is the last of the nine command and RPC pairs, one pair for each sender method.
            NetworkBehaviour.RegisterRPCDelegate(typeof(PlayerManagerUnet), kRpcRpcHeadShotCount, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcHeadShotCount));
            // Registers this behaviour by name with NetworkCRC.
            NetworkCRC.RegisterBehaviour("PlayerManagerUnet", 0);
        }

        #endregion
    }
}
