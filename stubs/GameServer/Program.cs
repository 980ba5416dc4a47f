// Stand-in for the game's server, which is not rebuilt here: starts the in-memory server on
// 127.0.0.1 at the port given on the command line and runs until Ctrl+C.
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
            if (args.Length < 1 || !int.TryParse(args[0], NumberStyles.None, CultureInfo.InvariantCulture, out port))
            {
                Console.Error.WriteLine("usage: GameServer <port>");
                return 2;
            }

            using (var stopped = new ManualResetEventSlim())
            using (var server = new Server())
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
