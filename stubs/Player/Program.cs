// Player stand-in: the console program that starts the app. It boots the first scene, runs the
// frame loop at about 60 frames a second, and sends each typed line "<object> <method> [argument]".
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace PlayerStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            PlayerOptions options = new PlayerOptions();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                string value = args[i + 1];
                switch (args[i])
                {
                    case "--data": options.DataPath = value; break;
                    case "--wifi": options.WifiAddress = value; break;
                    case "--broadcast-port": options.BroadcastPort = int.Parse(value); break;
                    case "--robot-label": options.RobotLabel = value; break;
                    case "--cloud": options.CloudApi = value; break;
                    case "--firmware-list": options.FirmwareList = value; break;
                    case "--app-port": options.AppPort = int.Parse(value); break;
                    case "--robot-ap": options.RobotApAddress = value; break;
                    case "--robot-ap-port": options.RobotApPort = int.Parse(value); break;
                    case "--phone-ap": options.PhoneApAddress = value; break;
                    default:
                        Console.Error.WriteLine("unknown option " + args[i]);
                        return 2;
                }
            }

            Boot.Start(options);
            Console.WriteLine("[player] scene " + SceneManager.GetActiveScene().name + ", data in " + Application.persistentDataPath);
            SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("[player] scene " + scene.name);

            BlockingCollection<string> lines = new BlockingCollection<string>();
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true };
            reader.Start();

            Stopwatch clock = Stopwatch.StartNew();
            double last = 0;
            while (true)
            {
                string line;
                while (lines.TryTake(out line))
                {
                    if (line.Trim() == "quit") return 0;
                    if (line.Trim().Length > 0) Boot.Send(line);
                }
                if (lines.IsCompleted) return 0;
                double now = clock.Elapsed.TotalSeconds;
                FrameLoop.Step((float)(now - last));
                last = now;
                Thread.Sleep(Math.Max(0, 16 - (int)((clock.Elapsed.TotalSeconds - now) * 1000)));
            }
        }
    }
}
