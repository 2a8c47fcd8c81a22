using UnityEngine.Networking;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The game's base for LAN discovery: UNET's NetworkDiscovery, whose Initialize, StartAsServer,
    /// StartAsClient, StopBroadcast, running, broadcastData and virtual OnReceivedBroadcast
    /// MyNetworkDiscovery uses as they are.
    /// </summary>
    public class CustomNetworkDiscovery : NetworkDiscovery
    {
    }
}
