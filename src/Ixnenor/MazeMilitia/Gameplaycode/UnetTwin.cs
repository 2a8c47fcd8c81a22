using UnityEngine.Networking;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The base of the player's LAN twins: the message header every command and RPC they send
    /// starts with, as TransformSyncUnet writes it inline.
    /// </summary>
    public class UnetTwin : NetworkBehaviour
    {
        protected NetworkWriter NewMessage(short msgType, int hash)
        {
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write(msgType);
            networkWriter.WritePackedUInt32((uint)hash);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            return networkWriter;
        }
    }
}
