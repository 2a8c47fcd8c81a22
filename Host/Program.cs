// The start of the game: plays the Unity player's part for it (see README, "The host").
using System;

namespace MazeMilitia.Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var settings = HostSettings.From(args);
            var host = new GameHost(settings, Console.Out);
            host.Start();
            string line;
            while (!host.Quit && (line = Console.ReadLine()) != null)
                host.Execute(line);
            return 0;
        }
    }
}
