// Stand-in for the game's web server and game server (hosts, not rebuilt): the console start.
// Settings: --web PORT (18080), --game PORT (19090), --version N (newest client version, 1).
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int web = 18080, game = 19090, version = 1;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--web") web = int.Parse(args[i + 1]);
                else if (args[i] == "--game") game = int.Parse(args[i + 1]);
                else if (args[i] == "--version") version = int.Parse(args[i + 1]);
            }
            string dir = AppContext.BaseDirectory;
            var server = new Server(Path.Combine(dir, "accounts.txt"), Path.Combine(dir, "www"));
            server.newestVersion = version;
            server.downloadUrl = "http://127.0.0.1:" + web + "/download/fisher.apk";
            server.Start(web, game);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
