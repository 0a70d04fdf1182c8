// Stand-in for the farm server (host): command line that starts the in-memory server.
using System;
using System.IO;
using System.Threading;

namespace FarmServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var port = 0;
            var data = Path.Combine(AppContext.BaseDirectory, "farm.json");
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port")
                {
                    port = int.Parse(args[i + 1]);
                }
                else if (args[i] == "--data")
                {
                    data = args[i + 1];
                }
                else
                {
                    Console.Error.WriteLine("usage: FarmServer --port N --data path/to/farm.json");
                    return 2;
                }
            }

            var server = new Server();
            var url = server.Start(data, port);
            Console.WriteLine("listening on " + url);
            Console.Out.Flush();
            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
            stop.Wait();
            server.Stop();
            return 0;
        }
    }
}
