using System;
using System.IO;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The start: does the host's part of Unity. It starts the server stand-in, registers the scenes,
    /// loads LoaderScene and runs the typed commands (standard input, or the file named first).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var server = GameServerStandIn.ServerHost.Start(Host.ServerLink());
            try
            {
                Host.Boot();
                var commands = new Commands(server);
                var input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
                string line;
                while ((line = input.ReadLine()) != null)
                {
                    if (!commands.Execute(line)) break;
                }
            }
            finally
            {
                server.Stop();
            }
            return 0;
        }
    }
}
