// Stand-in for the game's server, which is not rebuilt here: starts the in-memory server on
// 127.0.0.1 at the port given on the command line and runs until Ctrl+C. With --maintenance or
// --force-update it answers every call with the server's maintenance or update-required code.
using System;
using System.Globalization;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port;
            var outage = args.Length == 2 && args[1] == "--maintenance" ? Server.Maintenance : args.Length == 2 && args[1] == "--force-update" ? Server.ForceUpdate : 0;
            if (args.Length < 1 || args.Length != (outage == 0 ? 1 : 2) || !int.TryParse(args[0], NumberStyles.None, CultureInfo.InvariantCulture, out port))
            {
                Console.Error.WriteLine("usage: GameServer <port> [--maintenance | --force-update]");
                return 2;
            }

            using (var stopped = new ManualResetEventSlim())
            using (var server = new Server { Outage = outage })
            {
                Console.CancelKeyPress += (s, e) =>
                {
                    e.Cancel = true;
                    stopped.Set();
                };
                server.Start(port);
                Console.WriteLine("GameServer stand-in listening on http://127.0.0.1:{0}/", server.Port);
                stopped.Wait();
            }
            return 0;
        }
    }
}
