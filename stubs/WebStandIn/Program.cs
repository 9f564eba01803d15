// Stand-in for the web servers the program calls (see WebStandInServer), started from the command line:
// "mono WebStandIn.exe [address]", by default on http://localhost:56973/. It serves until it is stopped (Ctrl+C).
using System;
using System.Threading;

namespace WebStandIn
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            var prefix = args.Length > 0 ? args[0] : WebStandInServer.DefaultPrefix;
            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            using (new WebStandInServer(prefix))
            {
                Console.WriteLine($"Web stand-in serving {prefix}; Ctrl+C stops it.");
                stop.WaitOne();
            }
        }
    }
}
