// Stand-in for UnityEngine.Networking (UNET: NetworkTransport's broadcast state and NetworkCRC's script table).
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public static class NetworkTransport
    {
        /// Whether a discovery server broadcasts in this process (one at a time, as the transport allows).
        public static bool IsBroadcastDiscoveryRunning() { return NetworkDiscovery.broadcaster != null; }
    }

    public class NetworkCRC
    {
        static readonly Dictionary<string, int> scripts = new Dictionary<string, int>();
        /// The weaver's record of each networked script and its channel, compared between server and clients.
        public static void RegisterBehaviour(string name, int channel) { scripts[name] = channel; }
    }
}
