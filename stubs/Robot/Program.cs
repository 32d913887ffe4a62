// Stand-in for the robot device, written from the app's side of the protocol: the command line.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace RobotStandIn {
    public static class Program {
        const string Usage =
@"Robot stand-in: plays the robot's side of the app's Wi-Fi protocol on loopback.
usage: Robot [options]
  --number HEX4          robot (trooper) number, 4 hex digits           (1A2B)
  --app-address IP       connect back here instead of the broadcast's sender
  --connect              connect to the app at once, without waiting for a broadcast
  --udp-address IP       address the discovery listener binds            (127.0.0.255)
  --udp-port N           discovery UDP port; 0 free, -1 off              (4116)
  --label KEY            JSON key holding the robot number; default any key
  --app-port N           the app's TCP server port                       (4118)
  --ap-address IP        access-point listen address                     (127.0.0.1)
  --ap-port N            access-point listen port; 0 free, -1 off        (4117)
  --network SSID         current network                                 (HomeNetwork)
  --saved A,B,...        saved networks                                  (HomeNetwork,OfficeNetwork)
  --visible A,B,...      networks a 500 scan reports                     (HomeNetwork,OfficeNetwork,CoffeeShop)
  --version a,b,c,d,e,f  six version bytes: wifi,m4,motor,keyword,audio,action (24,30,26,5,3,9)
  --volume N             robot volume reported in 4000 byte 33          (7)
  --train-result N       result byte of the 2023 reply to WAIT_TRAIN     (1)
  --video-frames N       frames sent after 88 on; -1 until off           (10)
  --step-ms N            duration of one walk/turn step                  (300)
  --no-hello             do not send command 2 after connecting
  --no-script-done       do not answer a 3002 script with 3002
Runs until Ctrl-C, end of standard input, or a line 'quit'. A line 'status' prints the state.";

        public static int Main(string[] args) {
            var o = new RobotOptions { Log = line => { lock (Usage) Console.WriteLine(line); } };
            try {
                for (int i = 0; i < args.Length; i++) {
                    string a = args[i];
                    Func<string> next = () => i + 1 < args.Length ? args[++i] : throw new ArgumentException(a + " needs a value");
                    Func<string, List<string>> list = v => v.Split(',').Where(x => x.Length > 0).ToList();
                    switch (a) {
                        case "--number": o.RobotNumber = next(); break;
                        case "--app-address": o.AppAddress = next(); break;
                        case "--connect": connectNow = true; break;
                        case "--udp-address": o.DiscoveryAddress = next(); break;
                        case "--udp-port": o.DiscoveryPort = int.Parse(next()); break;
                        case "--label": o.Label = next(); break;
                        case "--app-port": o.AppPort = int.Parse(next()); break;
                        case "--ap-address": o.ApAddress = next(); break;
                        case "--ap-port": o.ApPort = int.Parse(next()); break;
                        case "--network": o.CurrentNetwork = next(); break;
                        case "--saved": o.SavedNetworks = list(next()); break;
                        case "--visible": o.VisibleNetworks = list(next()); break;
                        case "--version": o.Version = list(next()).Select(byte.Parse).ToArray(); break;
                        case "--volume": o.Volume = byte.Parse(next()); break;
                        case "--train-result": o.TrainResult = byte.Parse(next()); break;
                        case "--video-frames": o.VideoFrames = int.Parse(next()); break;
                        case "--step-ms": o.StepMs = int.Parse(next()); break;
                        case "--no-hello": o.SendHello = false; break;
                        case "--no-script-done": o.ScriptDoneReply = false; break;
                        case "-h": case "--help": Console.WriteLine(Usage); return 0;
                        default: throw new ArgumentException("unknown option " + a);
                    }
                }
            } catch (Exception e) when (e is ArgumentException || e is FormatException || e is OverflowException) {
                Console.Error.WriteLine(e.Message);
                Console.Error.WriteLine(Usage);
                return 2;
            }

            using (var robot = new RobotDevice(o)) {
                var done = new ManualResetEventSlim();
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
                using var term = PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; done.Set(); });
                robot.Start();
                if (connectNow) robot.ConnectToApp();
                new Thread(() => {
                    string line;
                    while ((line = Console.ReadLine()) != null) {
                        line = line.Trim();
                        if (line == "quit") break;
                        if (line == "status") o.Log(Status(robot));
                    }
                    done.Set();
                }) { IsBackground = true }.Start();
                done.Wait();
                o.Log(Status(robot));
            }
            return 0;
        }

        static bool connectNow;

        static string Status(RobotDevice r) {
            return "robot " + r.RobotNumber + ": connected " + r.IsConnected + ", commands " + r.Received.Count +
                   ", volume " + r.Volume + ", networks [" + string.Join(", ", r.SavedNetworks) + "] current " + r.CurrentNetwork +
                   ", added [" + string.Join(", ", r.AddedNetworks) + "], firmware files " + r.FirmwareFiles.Count +
                   " (md5 ok " + r.FirmwareFiles.Count(f => f.Md5Matched) + "), firmware done " + r.FirmwareDoneCount +
                   ", video fragments sent " + r.VideoFragmentsSent;
        }
    }
}
