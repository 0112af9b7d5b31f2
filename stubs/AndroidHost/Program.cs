// The host's console program: starts the app (the assembly holding the [Application] class, here
// TorsaRex.Android) and reads one command a line from standard input until `quit` or the end,
// printing what the stand-in printed and then the screen after each.
using System;
using System.Reflection;

namespace AndroidHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var host = new Host(Assembly.Load(args.Length > 0 ? args[0] : "TorsaRex.Android"));
            Console.Write(host.Start());
            string line;
            while (!host.Ended && (line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0)
                    continue;
                Console.WriteLine("> " + line.Trim());
                Console.Write(host.Execute(line));
            }
            return 0;
        }
    }
}
