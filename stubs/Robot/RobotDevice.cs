// Stand-in for the robot device, written from the app's side of the protocol (src/ZalleRia, RobotDeviceCommand, VideoService, firmware).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace RobotStandIn {
    public class RobotOptions {
        /// <summary>The trooper number: four hex digits, sent as two bytes in the byte-order reply.</summary>
        public string RobotNumber = "1A2B";
        /// <summary>Where to connect back; null means the sender of the discovery broadcast.</summary>
        public string AppAddress = null;
        /// <summary>The app sends its discovery JSON to a.b.c.255 of its own address (127.0.0.255 here).</summary>
        public string DiscoveryAddress = "127.0.0.255";
        /// <summary>NetworkService.broadcast_port is a scene setting with no value in the code; 0 takes a free port, -1 turns discovery off.</summary>
        public int DiscoveryPort = 4116;
        /// <summary>The JSON key holding the robot number (NetworkService.RobotLabel); null accepts any key.</summary>
        public string Label = null;
        /// <summary>ServerService.port.</summary>
        public int AppPort = 4118;
        /// <summary>The robot's own access point, where ClientService connects (192.168.1.1:4117 in src/); port 0 takes a free port, -1 turns it off.</summary>
        public string ApAddress = "127.0.0.1";
        public int ApPort = 4117;
        public string CurrentNetwork = "HomeNetwork";
        public List<string> SavedNetworks = new List<string> { "HomeNetwork", "OfficeNetwork" };
        /// <summary>What the robot "sees" on a 500 scan.</summary>
        public List<string> VisibleNetworks = new List<string> { "HomeNetwork", "OfficeNetwork", "CoffeeShop" };
        /// <summary>wifi, m4, motor, keyword, audio, action; Search_Scene wants at least 24,30,26,5,3,9.</summary>
        public byte[] Version = { 24, 30, 26, 5, 3, 9 };
        public byte Volume = 7;
        /// <summary>Result byte of the 2023 reply to a script holding WAIT_TRAIN (1 = face learnt).</summary>
        public byte TrainResult = 1;
        /// <summary>Reply 3002 ("script done") after each script.</summary>
        public bool ScriptDoneReply = true;
        /// <summary>Send a command 2 frame (payload: the two number bytes) right after connecting.</summary>
        public bool SendHello = true;
        /// <summary>Frames of 87 fragments sent after video on (88 1); 0 sends none, negative streams until video off.</summary>
        public int VideoFrames = 10;
        /// <summary>A walk or turn lasts steps x this, and shows as moving in at least one 4000 reply.</summary>
        public int StepMs = 300;
        /// <summary>Gets every log line (each decoded command, connections, replies); null for silence.</summary>
        public Action<string> Log = null;
    }

    public class ReceivedCommand {
        /// <summary>"app" for the link to the app's port 4118, "ap" for the access-point side.</summary>
        public string Side;
        public ushort Command;
        public byte[] Payload;
        public string Text;
    }

    public class AddedNetwork {
        public string Ssid;
        public string Password;
        public override string ToString() { return Ssid; }
    }

    public class FirmwareFile {
        public byte Type;
        public byte Version;
        public int BlocksReceived;
        public uint TotalSize;
        public byte[] Md5;
        public byte[] Data = new byte[0];
        public bool Complete;
        public bool Md5Matched;
    }

    /// <summary>
    /// Plays the robot: hears the app's discovery broadcast, connects back to the app's TCP
    /// server and answers what the app sends; listens as the robot's access point too.
    /// All state read by tests is thread-safe (snapshots under a lock).
    /// </summary>
    public class RobotDevice : IDisposable {
        public readonly RobotOptions Options;
        readonly object gate = new object();
        readonly object sendLock = new object();
        readonly List<ReceivedCommand> received = new List<ReceivedCommand>();
        readonly List<AddedNetwork> added = new List<AddedNetwork>();
        readonly List<FirmwareFile> firmware = new List<FirmwareFile>();
        readonly List<string> saved;
        readonly byte hi, lo;
        volatile bool running;
        Socket udp;
        TcpListener ap;
        TcpClient app;
        NetworkStream appStream;
        readonly List<Thread> threads = new List<Thread>();
        readonly List<TcpClient> apClients = new List<TcpClient>();
        FirmwareFile fw;
        byte[] version;
        string current;
        // Motion and sensor model.
        byte[] motors = { 100, 100, 100, 100, 100, 100 }; // indexed by motor id: HEAD_LR, HEAD_UD, R ARM, L ARM, R LEG, L LEG
        DateTime moveStart;
        int moveSteps;
        bool moveTurn, moveReported;
        short gyroBase, gyroTarget, gy;
        byte stepsShown;
        int videoGeneration;

        public RobotDevice(RobotOptions options = null) {
            Options = options ?? new RobotOptions();
            ushort n = ushort.Parse(Options.RobotNumber, System.Globalization.NumberStyles.HexNumber);
            hi = (byte)(n >> 8); lo = (byte)n;
            saved = new List<string>(Options.SavedNetworks ?? new List<string>());
            current = Options.CurrentNetwork ?? "";
            if (current.Length > 0 && !saved.Contains(current)) saved.Insert(0, current);
            version = (byte[])(Options.Version ?? new byte[6]).Clone();
            if (version.Length != 6) throw new ArgumentException("version needs six bytes");
            Volume = Options.Volume;
        }

        // ---------- state for tests ----------
        public IReadOnlyList<ReceivedCommand> Received { get { lock (gate) return received.ToArray(); } }
        public IReadOnlyList<AddedNetwork> AddedNetworks { get { lock (gate) return added.ToArray(); } }
        public IReadOnlyList<FirmwareFile> FirmwareFiles { get { lock (gate) return firmware.ToArray(); } }
        public IReadOnlyList<string> SavedNetworks { get { lock (gate) return saved.ToArray(); } }
        public string CurrentNetwork { get { lock (gate) return current; } }
        public byte[] VersionBytes { get { lock (gate) return (byte[])version.Clone(); } set { lock (gate) version = (byte[])value.Clone(); } }
        public volatile byte Volume;
        public volatile bool VideoOn;
        public volatile int VideoFragmentsSent;
        public volatile int FirmwareDoneCount;
        public volatile bool DirectConnectRequested;
        public volatile int BroadcastsHeard;
        public volatile string LastBroadcast;
        public bool IsConnected { get { lock (gate) return app != null; } }
        public string RobotNumber { get { return Options.RobotNumber; } }

        /// <summary>Waits for a command with this number (on either side, or the one named) received after index <paramref name="after"/> of Received.</summary>
        public ReceivedCommand WaitFor(ushort cmd, int timeoutMs = 5000, string side = null, int after = 0) {
            DateTime end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            lock (gate) {
                while (true) {
                    for (int i = after; i < received.Count; i++)
                        if (received[i].Command == cmd && (side == null || received[i].Side == side)) return received[i];
                    int left = (int)(end - DateTime.UtcNow).TotalMilliseconds;
                    if (left <= 0) return null;
                    Monitor.Wait(gate, left);
                }
            }
        }

        void Log(string s) { Options.Log?.Invoke(s); }

        static void CheckSafe(IPAddress a) {
            byte[] b = a.MapToIPv4().GetAddressBytes();
            if (b[0] == 192 && b[1] == 168) throw new InvalidOperationException("the stand-in never talks to a 192.168.x address: " + a);
        }

        // ---------- life cycle ----------
        public void Start() {
            if (running) return;
            running = true;
            if (Options.DiscoveryPort >= 0) {
                udp = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                udp.Bind(new IPEndPoint(IPAddress.Parse(Options.DiscoveryAddress), Options.DiscoveryPort));
                DiscoveryListenPort = ((IPEndPoint)udp.LocalEndPoint).Port;
                Spawn(DiscoveryLoop, "robot-udp");
                Log("robot " + RobotNumber + ": listening for discovery on udp " + Options.DiscoveryAddress + ":" + DiscoveryListenPort);
            }
            if (Options.ApPort >= 0) {
                IPAddress a = IPAddress.Parse(Options.ApAddress);
                CheckSafe(a);
                ap = new TcpListener(a, Options.ApPort);
                ap.Start();
                ApListenPort = ((IPEndPoint)ap.LocalEndpoint).Port;
                Spawn(ApAcceptLoop, "robot-ap");
                Log("robot " + RobotNumber + ": access point on tcp " + Options.ApAddress + ":" + ApListenPort);
            }
        }

        /// <summary>The ports actually bound (0 when off), for options that asked for a free port.</summary>
        public int ApListenPort { get; private set; }
        public int DiscoveryListenPort { get; private set; }

        public void Stop() {
            if (!running) return;
            running = false;
            try { udp?.Close(); } catch { }
            try { ap?.Stop(); } catch { }
            CloseApp();
            lock (gate) { foreach (var c in apClients) try { c.Close(); } catch { } }
            Thread[] ts;
            lock (gate) ts = threads.ToArray();
            foreach (var t in ts) if (t != Thread.CurrentThread) t.Join(2000);
        }

        public void Dispose() { Stop(); }

        void Spawn(ThreadStart f, string name) {
            var t = new Thread(() => {
                try { f(); } catch (Exception e) { if (running) Log("robot: " + name + " stopped: " + e.Message); }
            }) { IsBackground = true, Name = name };
            lock (gate) { threads.RemoveAll(x => !x.IsAlive); threads.Add(t); }
            t.Start();
        }

        // ---------- discovery: BroadcastService.b_message ----------
        void DiscoveryLoop() {
            byte[] buf = new byte[2048];
            while (running) {
                EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                int n;
                try { n = udp.ReceiveFrom(buf, ref from); } catch (SocketException) { if (!running) return; continue; } catch (ObjectDisposedException) { return; }
                string json = Encoding.ASCII.GetString(buf, 0, n);
                BroadcastsHeard++;
                LastBroadcast = json;
                if (!IsForMe(json)) continue;
                if (IsConnected) continue;
                string to = Options.AppAddress ?? ((IPEndPoint)from).Address.ToString();
                Log("robot: heard discovery from " + from + " " + json);
                try { ConnectToApp(to); } catch (Exception e) when (e is FormatException || e is InvalidOperationException) { Log("robot: " + e.Message); }
            }
        }

        /// <summary>{"app":..,"id":..,"endian":..,"LABEL":"NUMBER"}; matches when a value equals the robot number.</summary>
        bool IsForMe(string json) {
            try {
                using (var doc = JsonDocument.Parse(json)) {
                    if (doc.RootElement.ValueKind != JsonValueKind.Object) return false;
                    foreach (var p in doc.RootElement.EnumerateObject()) {
                        if (p.Value.ValueKind != JsonValueKind.String) continue;
                        if (Options.Label != null ? p.Name != Options.Label : (p.Name == "app" || p.Name == "id" || p.Name == "endian")) continue;
                        if (string.Equals(p.Value.GetString(), RobotNumber, StringComparison.OrdinalIgnoreCase)) return true;
                    }
                }
            } catch (JsonException) { }
            return false;
        }

        // ---------- the link to the app (ServerService, port 4118) ----------
        /// <summary>Connects to the app's TCP server now, without waiting for a broadcast.</summary>
        public bool ConnectToApp(string address = null) {
            address = address ?? Options.AppAddress ?? "127.0.0.1";
            IPAddress a = IPAddress.Parse(address);
            CheckSafe(a);
            var c = new TcpClient(AddressFamily.InterNetwork) { NoDelay = true };
            try { c.Connect(a, Options.AppPort); } catch (SocketException e) {
                Log("robot: connect to " + address + ":" + Options.AppPort + " failed: " + e.SocketErrorCode);
                c.Close();
                return false;
            }
            lock (gate) {
                if (app != null) { c.Close(); return true; }
                app = c; appStream = c.GetStream();
            }
            Log("robot: connected to app " + address + ":" + Options.AppPort);
            if (Options.SendHello) Send(2, new byte[] { hi, lo });
            Spawn(() => AppLoop(c), "robot-app");
            return true;
        }

        // Replies made while a command from the app is handled, sent once it is recorded.
        [ThreadStatic] static List<KeyValuePair<ushort, byte[]>> held;

        void AppLoop(TcpClient c) {
            var s = c.GetStream();
            try {
                while (running) {
                    byte[] f = Frame.Read(s);
                    if (f == null) break;
                    ushort cmd = Frame.ReadU16(f, 4);
                    byte[] p = f.Skip(6).ToArray();
                    // The command acts on the robot's state before it shows in Received (so a test that
                    // waits for it sees its effect), and the replies it makes go out after that.
                    held = new List<KeyValuePair<ushort, byte[]>>();
                    try { HandleApp(cmd, p); } catch (Exception e) when (!(e is IOException)) { Log("robot: error handling " + cmd + ": " + e.Message); }
                    var replies = held;
                    held = null;
                    Record("app", cmd, p, Decode.AppCommand(cmd, p));
                    foreach (var r in replies) Send(r.Key, r.Value);
                }
            } catch (Exception e) when (e is IOException || e is ObjectDisposedException) {
                if (running) Log("robot: app link: " + e.Message);
            }
            lock (gate) { if (app == c) { app = null; appStream = null; } }
            c.Close();
            VideoOn = false;
            if (running) Log("robot: app link closed");
        }

        void CloseApp() {
            TcpClient c;
            lock (gate) { c = app; app = null; appStream = null; }
            try { c?.Close(); } catch { }
        }

        /// <summary>Sends one frame to the app; false when not connected.</summary>
        public bool Send(ushort cmd, byte[] payload) {
            if (held != null) { held.Add(new KeyValuePair<ushort, byte[]>(cmd, payload)); return true; }
            NetworkStream s;
            lock (gate) s = appStream;
            if (s == null) return false;
            byte[] f = Frame.Build(cmd, payload);
            try { lock (sendLock) s.Write(f, 0, f.Length); } catch (Exception e) when (e is IOException || e is ObjectDisposedException) { return false; }
            if (cmd != 87) Log("robot -> app " + cmd + " (" + (payload?.Length ?? 0) + " bytes)");
            return true;
        }

        void Record(string side, ushort cmd, byte[] p, string text) {
            var r = new ReceivedCommand { Side = side, Command = cmd, Payload = p, Text = text };
            lock (gate) { received.Add(r); Monitor.PulseAll(gate); }
            Log((side == "app" ? "app -> robot " : "ap  -> robot ") + cmd + " " + text);
        }

        void HandleApp(ushort cmd, byte[] p) {
            switch (cmd) {
                case 503: // RobotDeviceCommand.savedNetworks sends [1]; sendAPMode sends four 0 bytes, with no reply.
                    if (p.Length == 1 && p[0] == 1) Send(503, Encoding.UTF8.GetBytes(NetworkText()));
                    break;
                case 510: Send(510, VersionBytes); break;
                case 4000: Send(4000, Sensors()); break;
                case 4001: lock (gate) { gy = gyroBase = gyroTarget = 0; } break;
                case 4002: if (p.Length > 0) Volume = p[0]; break;
                case 88:
                    VideoOn = p.Length > 0 && p[0] == 1;
                    if (VideoOn && Options.VideoFrames != 0) { int g = Interlocked.Increment(ref videoGeneration); Spawn(() => Stream(g), "robot-video"); }
                    break;
                case 511: FirmwareBlock(p); break;
                case 519: // the robot takes up the versions of the modules whose upload ended with a matching MD5
                    FirmwareDoneCount++;
                    lock (gate) foreach (var f in firmware) if (f.Md5Matched && f.Type < 6) version[f.Type] = f.Version;
                    break;
                case 1020: if (p.Length >= 2 && p[0] < 6) lock (gate) motors[p[0]] = p[1]; break;
                case 3000: if (p.Length >= 2) lock (gate) { motors[0] = p[0]; motors[1] = p[1]; } break;
                case 1060: if (p.Length >= 2) StartMove(p[1], p[0] >= 2, p[0] == 2); break;
                case 1062: if (p.Length >= 1) StartMove(2, true, p[0] == 0); break;
                case 3002: {
                    var lines = Decode.ScriptLines(p);
                    if (lines.Any(l => l.StartsWith("WAIT_TRAIN"))) Send(2023, new byte[] { Options.TrainResult });
                    if (Options.ScriptDoneReply) Send(3002, new byte[] { 1 });
                    break;
                }
            }
        }

        /// <summary>
        /// 503 reply, read by ProfileNetworks.parse: lines split on '\n', the first is the current
        /// network, the rest the saved list (entries under 6 characters are dropped by the app). A
        /// final '\n' keeps the 0 the app appends out of the last name.
        /// </summary>
        string NetworkText() {
            lock (gate) return current + "\n" + string.Join("\n", saved) + "\n";
        }

        // ---------- sensors: VideoService.SensorData offsets ----------
        void StartMove(int steps, bool turn, bool left) {
            lock (gate) {
                moveStart = DateTime.UtcNow; moveSteps = Math.Max(1, steps); moveTurn = turn; moveReported = false;
                gyroBase = gy; gyroTarget = (short)(!turn ? gy : left ? gy + 90 : gy - 90);
                stepsShown = 0;
            }
        }

        /// <summary>28 payload bytes, so the frame is 34 long and byte 33 is the volume (Settings_Scene).</summary>
        byte[] Sensors() {
            byte[] b = new byte[28];
            lock (gate) {
                bool moving = false;
                if (moveSteps > 0) {
                    double frac = Math.Min(1.0, (DateTime.UtcNow - moveStart).TotalMilliseconds / (moveSteps * (double)Math.Max(1, Options.StepMs)));
                    moving = frac < 1.0 || !moveReported;
                    if (moving && frac >= 1.0) frac = 0.99;
                    moveReported = true;
                    // The steps still to go, as the app reads them (TileGridInputHandler).
                    stepsShown = (byte)Math.Min(255, moveSteps - (int)(moveSteps * frac));
                    gy = (short)(gyroBase + (gyroTarget - gyroBase) * frac);
                    if (!moving) { gy = gyroTarget; stepsShown = 0; moveSteps = 0; }
                }
                b[0] = motors[1]; b[1] = motors[0]; b[2] = motors[2]; b[3] = motors[3]; b[4] = motors[4]; b[5] = motors[5];
                b[6] = 200;                               // 12 VOLT
                b[7] = 200;                               // 13 RSSI (the app shows byte - 255)
                b[8] = (byte)(moving && !moveTurn ? 1 : 0); // 14 WALK
                b[9] = (byte)(moving && moveTurn ? 1 : 0);  // 15 TURN
                Frame.WriteI16(b, 12, gy);                // 16 GX, 18 GY, 20 GZ
                Frame.WriteI16(b, 20, 1000);              // 22 AX, 24 AY, 26 AZ (gravity on z)
                b[22] = stepsShown;                       // 28 STEPS
                                                          // 29-32 SSID: zeros
            }
            b[27] = Volume;                               // 33 VOLUME
            return b;
        }

        // ---------- video: 87 fragments [index][count][id][data], VideoService.registerH264 ----------
        void Stream(int generation) {
            int frames = Options.VideoFrames;
            for (int id = 0; (frames < 0 || id < frames) && running && VideoOn && generation == Volatile.Read(ref videoGeneration); id++) {
                // A made-up frame: an H.264 start code, an IDR NAL header, then a pattern; two fragments.
                byte[] frame = new byte[6000];
                frame[3] = 1; frame[4] = 0x65;
                for (int i = 5; i < frame.Length; i++) frame[i] = (byte)(i + id);
                const int frag = 4000;
                int count = (frame.Length + frag - 1) / frag;
                for (int k = 0; k < count; k++) {
                    int n = Math.Min(frag, frame.Length - k * frag);
                    byte[] p = new byte[3 + n];
                    p[0] = (byte)k; p[1] = (byte)count; p[2] = (byte)id;
                    Array.Copy(frame, k * frag, p, 3, n);
                    if (!Send(87, p)) return;
                    VideoFragmentsSent++;
                }
                Thread.Sleep(100);
            }
        }

        // ---------- firmware: RobotFirmwareAIController.upload / FirmwareItem.upload ----------
        void FirmwareBlock(byte[] p) {
            if (p.Length < 30) { Send(514, new byte[] { 0 }); return; }
            int count = Frame.ReadU16(p, 2), index = Frame.ReadU16(p, 4);
            int size = (int)Frame.ReadU32(p, 6);
            if (size > p.Length - 30) size = p.Length - 30;
            bool last;
            lock (gate) {
                if (index == 0 || fw == null || fw.Complete) {
                    fw = new FirmwareFile { Type = p[0], Version = p[1], TotalSize = Frame.ReadU32(p, 10), Md5 = p.Skip(14).Take(16).ToArray() };
                    firmware.Add(fw);
                }
                byte[] d = new byte[fw.Data.Length + size];
                Array.Copy(fw.Data, d, fw.Data.Length);
                Array.Copy(p, 30, d, fw.Data.Length, size);
                fw.Data = d;
                fw.BlocksReceived++;
                last = index + 1 >= count;
                if (last) {
                    fw.Complete = true;
                    fw.Md5Matched = fw.Data.Length == fw.TotalSize && MD5.HashData(fw.Data).SequenceEqual(fw.Md5);
                    Log("robot: firmware type " + fw.Type + " version " + fw.Version + " received, " + fw.Data.Length + " bytes, md5 " + (fw.Md5Matched ? "matches" : "DOES NOT match"));
                }
            }
            if (!last) { byte[] a = new byte[2]; Frame.WriteU16(a, 0, (ushort)index); Send(512, a); }
            else Send(fw.Md5Matched ? (ushort)513 : (ushort)514, new byte[] { fw.Type });
        }

        // ---------- the access point side (ClientService, port 4117) ----------
        void ApAcceptLoop() {
            while (running) {
                TcpClient c;
                try { c = ap.AcceptTcpClient(); } catch (Exception e) when (e is SocketException || e is ObjectDisposedException) { return; }
                var remote = (IPEndPoint)c.Client.RemoteEndPoint;
                byte[] rb = remote.Address.MapToIPv4().GetAddressBytes();
                if (rb[0] == 192 && rb[1] == 168) { c.Close(); continue; }
                c.NoDelay = true;
                lock (gate) apClients.Add(c);
                Log("robot: access point client " + remote);
                Spawn(() => ApLoop(c), "robot-ap-client");
            }
        }

        void ApLoop(TcpClient c) {
            var s = c.GetStream();
            try {
                while (running) {
                    byte[] f = Frame.Read(s);
                    if (f == null) break;
                    // The byte-order packet is 6 raw bytes: length 6, command byte 10, endian flag.
                    if (f.Length == 6 && f[4] == 10) {
                        Record("ap", 10, new[] { f[5] }, "byte order " + (f[5] == 0 ? "little-endian" : f[5] == 1 ? "big-endian" : f[5].ToString()));
                        ApReply(s, 10, new byte[] { hi, lo });
                        continue;
                    }
                    ushort cmd = Frame.ReadU16(f, 4);
                    byte[] p = f.Skip(6).ToArray();
                    switch (cmd) {
                        case 500:
                            Record("ap", cmd, p, "network list request");
                            ApReply(s, 500, Encoding.UTF8.GetBytes(string.Join("\n", Options.VisibleNetworks ?? new List<string>())));
                            break;
                        case 502: {
                            // WifiSelectAIController._connect / Wifi_Scene.save: ssid '\n' password, then a 0.
                            string t = Encoding.UTF8.GetString(p).TrimEnd('\0');
                            int nl = t.IndexOf('\n');
                            var n = new AddedNetwork { Ssid = nl < 0 ? t : t.Substring(0, nl), Password = nl < 0 ? "" : t.Substring(nl + 1) };
                            lock (gate) {
                                added.Add(n);
                                if (!saved.Contains(n.Ssid)) saved.Add(n.Ssid);
                                current = n.Ssid;
                            }
                            Record("ap", cmd, p, "add network \"" + n.Ssid + "\" password \"" + n.Password + "\"");
                            ApReply(s, 502, new byte[] { 1 });
                            break;
                        }
                        case 504:
                            DirectConnectRequested = true;
                            Record("ap", cmd, p, "direct connect (" + Frame.Hex(p) + ")");
                            ApReply(s, 504, new byte[] { 1 });
                            break;
                        case 510: // ConnectivityTest_Scene.version
                            Record("ap", cmd, p, "version request");
                            ApReply(s, 510, VersionBytes);
                            break;
                        case 0x82: // Demo_Scene.sendButton
                            Record("ap", cmd, p, "button " + (p.Length > 0 ? p[0].ToString() : "?"));
                            ApReply(s, 0x82, p);
                            break;
                        default:
                            // ClientService keeps one reply callback, so nothing is sent for what is not known.
                            Record("ap", cmd, p, "unknown command (" + p.Length + " bytes) " + Frame.Hex(p));
                            break;
                    }
                }
            } catch (Exception e) when (e is IOException || e is ObjectDisposedException) { }
            lock (gate) apClients.Remove(c);
            c.Close();
            if (running) Log("robot: access point client gone");
        }

        void ApReply(NetworkStream s, ushort cmd, byte[] payload) {
            byte[] f = Frame.Build(cmd, payload);
            s.Write(f, 0, f.Length);
            Log("robot -> ap  " + cmd + " (" + payload.Length + " bytes)");
        }
    }
}
