// The host's settings, from arguments (--name value) or environment variables (MM_NAME).
using System;

namespace MazeMilitia.Host
{
    public sealed class HostSettings
    {
        /// The data folder: save files, PlayerPrefs and the service stand-ins' stores.
        public string DataFolder = "save";
        /// Whether the network is reachable.
        public bool Network = true;
        /// The local Facebook user a login signs in as, "id:Name"; none: a login is cancelled.
        public string FbUser;
        /// The local Facebook user's friends, "id:Name,id:Name".
        public string FbFriends;
        /// Whether the ad stand-in has ads to show.
        public bool Ads;
        /// The random seed, fixed only by tests; none: seeded from the clock at each start, as Unity seeds at launch.
        public int? Seed;

        public static HostSettings From(string[] args)
        {
            var s = new HostSettings();
            s.DataFolder = Get(args, "data") ?? s.DataFolder;
            string network = Get(args, "network");
            if (network != null) s.Network = network != "off" && network != "0" && network != "false";
            s.FbUser = Get(args, "fb-user");
            s.FbFriends = Get(args, "fb-friends");
            s.Ads = Get(args, "ads") == "1";
            return s;
        }

        static string Get(string[] args, string name)
        {
            for (int i = 0; i + 1 < args.Length; i++)
                if (args[i] == "--" + name) return args[i + 1];
            string env = Environment.GetEnvironmentVariable("MM_" + name.Replace("-", "_").ToUpperInvariant());
            return string.IsNullOrEmpty(env) ? null : env;
        }
    }
}
