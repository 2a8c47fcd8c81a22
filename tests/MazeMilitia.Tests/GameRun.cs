// Starts the game through the host in a data folder of its own, as `dotnet run --project Host` does.
using System;
using System.IO;
using MazeMilitia.Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MazeMilitia.Tests
{
    public sealed class GameRun
    {
        public readonly string DataFolder;
        readonly StringWriter output = new StringWriter();
        GameHost host;

        public GameRun(string dataFolder = null, bool network = true, string fbUser = null, bool ads = false, string fbFriends = null)
        {
            DataFolder = dataFolder ?? Path.Combine(Path.GetTempPath(), "mm-test-" + Guid.NewGuid().ToString("N"));
            host = new GameHost(new HostSettings { DataFolder = DataFolder, Network = network, FbUser = fbUser, FbFriends = fbFriends, Ads = ads, Seed = 1 }, output);
            host.Start();
        }

        /// Runs host commands, one a line, and returns what they printed.
        public string Run(params string[] commands)
        {
            int from = output.GetStringBuilder().Length;
            foreach (string c in commands) host.Execute(c);
            return output.ToString().Substring(from);
        }

        /// A second start on the same data folder, as the player opening the game again.
        public GameRun Restart() { return new GameRun(DataFolder); }
    }
}
