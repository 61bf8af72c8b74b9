// Part of the game server's stand-in (a plain stand-in, not a rebuilt server): the console start.
//   dotnet run --project stubs/GameServer -- <socketPort> <httpPort> [seedFile]
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int socketPort, httpPort;
            if (args.Length < 2 || !int.TryParse(args[0], out socketPort) || !int.TryParse(args[1], out httpPort))
            {
                Console.Error.WriteLine("usage: GameServer <socketPort> <httpPort> [seedFile]   (0 = any free port)");
                return 2;
            }
            Server server = new Server();
            server.Start(socketPort, httpPort, args.Length > 2 ? args[2] : null);
            ManualResetEventSlim stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
            stop.Wait();
            server.Stop();
            return 0;
        }
    }
}
