// Stand-in for the app's cloud account service: the command line that runs CloudServer on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace CloudStandIn
{
    public static class Program
    {
        const string Usage = "usage: Cloud [--port N (default 5080, 0 = any free)] [--firmware <folder>] [--account email:password]... [--ignore-input]";

        public static int Main(string[] args)
        {
            int port = 5080;
            string firmware = null;
            bool ignoreInput = false;
            List<string> seeded = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                string a = args[i];
                bool hasValue = i + 1 < args.Length;
                if (a == "--port" && hasValue && int.TryParse(args[i + 1], out port)) i++;
                else if (a == "--firmware" && hasValue) firmware = args[++i];
                else if (a == "--account" && hasValue && args[i + 1].Contains(":")) seeded.Add(args[++i]);
                else if (a == "--ignore-input") ignoreInput = true;
                else
                {
                    Console.Error.WriteLine(a == "--help" || a == "-h" ? Usage : "bad argument '" + a + "'\n" + Usage);
                    return a == "--help" || a == "-h" ? 0 : 2;
                }
            }

            using (CloudServer server = new CloudServer(port, firmware))
            {
                server.RequestServed += line => Console.WriteLine(line);
                foreach (string s in seeded)
                {
                    int colon = s.IndexOf(':');
                    server.AddAccount(s.Substring(0, colon), s.Substring(colon + 1));
                }
                server.Start();
                Console.WriteLine("cloud stand-in: base URL " + server.BaseUrl);
                Console.WriteLine("firmware list: " + server.FirmwareListUrl + (firmware == null
                    ? " (no folder: empty list)" : " (files from " + Path.GetFullPath(firmware) + ")"));
                Console.WriteLine(ignoreInput ? "Ctrl-C stops it" : "Ctrl-C or end of input stops it");

                ManualResetEventSlim done = new ManualResetEventSlim();
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; done.Set(); };
                if (!ignoreInput)
                    new Thread(() => { while (Console.In.ReadLine() != null) { } done.Set(); }) { IsBackground = true }.Start();
                done.Wait();
            }
            return 0;
        }
    }
}
