// Stand-in for Prototype.NetworkLobby (Unity's network lobby sample as the game edited it: a player in the lobby).
using UnityEngine.Networking;

namespace Prototype.NetworkLobby
{
    public class LobbyPlayer : NetworkLobbyPlayer
    {
        [SyncVar] public string playerName = "";

        /// The sample names a local player that has no name yet after its place in the lobby.
        public override void OnStartLocalPlayer()
        {
            base.OnStartLocalPlayer();
            if (playerName == "") playerName = "Player" + (slot + 1);
        }
    }
}
