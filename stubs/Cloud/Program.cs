// Stand-in for the product's cloud REST service: command line entry of CloudServer.
using System;
using System.Threading;

namespace TorsaRex.Cloud
{
    public static class Program
    {
        /// <summary>
        /// dotnet run --project stubs/Cloud -- --port 5080 --seed stubs/Cloud/seed.json
        /// </summary>
        public static int Main(string[] args)
        {
            int port = 5080;
            string seed = "stubs/Cloud/seed.json";
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port")
                    port = int.Parse(args[i + 1]);
                else if (args[i] == "--seed")
                    seed = args[i + 1];
            }

            var server = new CloudServer();
            server.Start(port, seed);
            Console.WriteLine("TorsaRex cloud stand-in listening on http://127.0.0.1:" + port + "/ (Ctrl+C ends)");
            var done = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
            done.WaitOne();
            server.Stop();
            return 0;
        }
    }
}
