/*
 * Synchronises one player's pro pack on/off flag over UNet. The owning client sends a command, and
 * the server stores the value in a synced field. Every other copy of that player then hands the
 * new value to its Mediator, while the owning client ignores the echo. The region below holds the
 * serialisation and command plumbing that moves the flag.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Networking;

using Ixnenor.MazeMilitia.Gameplaycode;

[NetworkSettings(channel = 4)]
public class PropackEffectorUnet : NetworkBehaviour, IPropackEffectParticipant, IPlayerParticipant {

    private bool _isLocalPlayer;

    [SyncVar(hook = "ReceivePropackStatus")]
    private bool _isPropackEnabled;

    public PropackEffectorMediator Mediator { get; set; }
    public bool IsAI { get; set; }

    public bool IsLocalPlayer() {
        return _isLocalPlayer;
    }

    public void ReceivePropackStatus(bool enabled) {
        // The owning client already applied its own status, so only the remote copies forward it
        // to the Mediator.
        if (IsLocalPlayer()) return;
        Mediator.ReceivePropackStatus(enabled);
    }

    public void SendPropackStatus(bool enabled) {
        SendPropackStatusMethod(enabled);
    }
    [Client]
    private void SendPropackStatusMethod(bool enabled) {
        if (!NetworkClient.active) {
            UnityEngine.Debug.LogWarning("[Client] function 'System.Void PropackEffectorUnet::SendPropackStatusMethod(System.Boolean)' called on server");
            return;
        }

        // Only the copy this client owns may send the command; other copies on the same client
        // stay silent.
        if (IsLocalPlayer()) {
            CallCmdSendpropackStatus(enabled);
        }
    }

    [Command]
    private void CmdSendpropackStatus(bool enabled) {
        Network_isPropackEnabled = enabled;
    }

    public override void OnStartLocalPlayer() {
        base.OnStartLocalPlayer();
        // Until this runs, IsLocalPlayer returns false, so a status sent earlier is dropped.
        _isLocalPlayer = true;
    }

    #region ASSET GENERATED CODE
    private void UNetVersion() {
    }
    public bool Network_isPropackEnabled {
        get {
            return _isPropackEnabled;
        }
        [param: In]
        set {
            bool flag = value;
            ref bool syncVarRef = ref _isPropackEnabled;
            uint dirtyBit = 1;
            // On a host, the hook is called directly with the new value. The guard stops a nested
            // call if the hook sets this property again.
            if (NetworkServer.localClientActive && !syncVarHookGuard)
            {
                syncVarHookGuard = true;
                ReceivePropackStatus(value);
                syncVarHookGuard = false;
            }
            // Marks dirty bit 1 so that the next OnSerialize sends the value.
            SetSyncVar(flag, ref syncVarRef, dirtyBit);
        }
    }

    protected static void InvokeCmdCmdSendpropackStatus(NetworkBehaviour obj, NetworkReader reader) {
        if (!NetworkServer.active) {
            UnityEngine.Debug.LogError("Command CmdSendpropackStatus called on client.");
            return;
        }
        ((PropackEffectorUnet)obj).CmdSendpropackStatus(reader.ReadBoolean());
    }

    public void CallCmdSendpropackStatus(bool enabled) {
        if (!NetworkClient.active) {
            UnityEngine.Debug.LogError("Command function CmdSendpropackStatus called on server.");
            return;
        }

        // A host runs the command directly instead of sending a message to itself.
        if (isServer) {
            CmdSendpropackStatus(enabled);
            return;
        }

        // The message carries the command id, this object's netId and the flag;
        // InvokeCmdCmdSendpropackStatus reads the flag back on the server.
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((short)5);
        networkWriter.WritePackedUInt32((uint)kCmdCmdSendpropackStatus);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.Write(enabled);
        SendCommandInternal(networkWriter, 0, "CmdSendpropackStatus");
    }

    private static int kCmdCmdSendpropackStatus;
    public override int GetNetworkChannel() {
        return 4;
    }

    static PropackEffectorUnet() {
        kCmdCmdSendpropackStatus = 1533535374;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PropackEffectorUnet), kCmdCmdSendpropackStatus, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdSendpropackStatus));
        NetworkCRC.RegisterBehaviour("PropackEffectorUnet", 4);
    }
    public override bool OnSerialize(NetworkWriter writer, bool forceAll) {
        if (forceAll) {
            writer.Write(_isPropackEnabled);
            return true;
        }
        bool flag = false;
        // Only bit 1 is used. The mask is written, followed by the flag when that bit is set, and
        // the return value tells whether anything changed.
        if((syncVarDirtyBits & 1U) != 0U) {
            if (!flag) {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.Write(_isPropackEnabled);
        }
        if (!flag) {
            writer.WritePackedUInt32(syncVarDirtyBits);
        }
        return flag;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState) {
        // The first snapshot sets the field without running the hook. Later updates read the same
        // mask and pass the flag to ReceivePropackStatus.
        if (initialState) {
            _isPropackEnabled = reader.ReadBoolean();
            return;
        }
        int num = (int)reader.ReadPackedUInt32();
        if((num & 1) != 0)
        {
            ReceivePropackStatus(reader.ReadBoolean());
        }
    }
    #endregion
}
