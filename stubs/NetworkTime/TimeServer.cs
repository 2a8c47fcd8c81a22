// Stand-in for the network time server the game asks for the trusted time: the machine's clock plus an offset a test may set.
using System;
using UnityEngine;

namespace NetworkTime
{
    public static class TimeServer
    {
        /// Added to the machine's clock; a test moves time with it.
        public static TimeSpan Offset = TimeSpan.Zero;

        /// Answers the current UTC time, or fails when the network is not reachable.
        public static bool TryGetUtcNow(out DateTime utcNow)
        {
            utcNow = DateTime.MinValue;
            if (Application.internetReachability == NetworkReachability.NotReachable) return false;
            utcNow = DateTime.UtcNow + Offset;
            return true;
        }
    }
}
