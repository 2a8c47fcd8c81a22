// Stand-in for Prototype.NetworkLobby (Unity's network lobby sample as the game edited it: a player in the lobby).
using UnityEngine.Networking;

namespace Prototype.NetworkLobby
{
    public class LobbyPlayer : NetworkLobbyPlayer
    {
        [SyncVar] public string playerName = "";
    }
}
