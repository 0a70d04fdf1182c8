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
            var save = false;
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length)
                {
                    port = int.Parse(args[++i]);
                }
                else if (args[i] == "--data" && i + 1 < args.Length)
                {
                    data = args[++i];
                }
                else if (args[i] == "--save")
                {
                    save = true;
                }
                else
                {
                    Console.Error.WriteLine("usage: FarmServer --port N --data path/to/farm.json [--save]");
                    return 2;
                }
            }

            var server = new Server();
            var url = server.Start(data, port, save);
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
