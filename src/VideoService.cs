/*
 * A persistent singleton that turns robot video packets into a texture and keeps the latest robot
 * sensor state. Message 87 packets arrive through ServerService as numbered fragments, are joined
 * in read_buffer and queued as whole encoded frames. Each Update pushes at most one queued frame
 * into the decoder and, at most about every 15 ms, loads a decoded frame into an Alpha8 texture
 * and hands it to the stream callback. Message 4000 packets are parsed into SensorData, and an
 * Android Java plugin supplies the interface list used for the IP checks.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using ZalleRia;

public class VideoService : MonoBehaviour {
    /// <summary>
    /// Set in init from the Java plugin's Instance field and shared by every static accessor.
    /// </summary>
    private static AndroidJavaObject pluginInstance = null;
    /// <summary>
    /// Static accessors other than Available and Stream read this without a check, so they need
    /// Awake to have run.
    /// </summary>
    private static VideoService instance = null;
    /// <summary>
    /// Holds one subscriber at a time; Stream replaces it, while StopStreamCallback and OnDestroy
    /// clear it.
    /// </summary>
    private Action<Texture2D> stream_callback = null;
    private Texture2D vidtex = null;
    public int zeroCount = 0;
    public int completeCount = 0;

    /// <summary>
    /// Pairs a command code with its payload for acklist.
    /// </summary>
    public class AckMessage{
        public ushort cmd;
        public byte[] data;
    }
    
    private byte[] framebytes = null;

    private int framebyte_offset = 0;

    void Awake() {
        if(instance == null) {
            instance = this;
            // Survives scene loads, so the receivers registered in Start stay bound to one object.
            DontDestroyOnLoad(gameObject);
            init();
        } else {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Write position in read_buffer for the frame being joined; zero means no partial frame is
    /// pending.
    /// </summary>
    private int read_buffer_offset = 0;

    /// <summary>
    /// Holds one joined frame; a frame whose payload would pass 62000 bytes is dropped.
    /// </summary>
    private byte[] read_buffer = new byte[62000];

    private BinaryWriter bw;

    public static bool Available {
        get {
            return instance != null;
        }
    }

    private float sensor_data_timer = 0;
    /// <summary>
    /// Off until EnableSensorData; gates the periodic sensor request in check.
    /// </summary>
    private bool sensor_data_enabled = false;

    public VideoService.SensorData sensordata;

    private Texture2D VideoTexture;

    private byte[] VideoTextureBuffer;

    private JustH264Android h264Android;

    void init() {
        sensor_data_enabled = false;
        AndroidJavaClass MainJavaPlugin = new AndroidJavaClass("com.plugintest.dradenia.myhelloworldplugin.PluginHelloWorld");
        MainJavaPlugin.CallStatic("Initialize");
        pluginInstance = MainJavaPlugin.GetStatic<AndroidJavaObject>("Instance");
        h264Android = new JustH264Android();
        Shader.EnableKeyword("YUV_SOURCE");                     
        // One byte per pixel at 640 by 720, so the raw buffer is 460800 bytes and the decoder
        // writes straight into it.
        VideoTexture = new Texture2D(640, 720, TextureFormat.Alpha8, false);
        VideoTexture.filterMode = FilterMode.Point;
        // This same array is reused for every decoded frame and reloaded into the texture each
        // time.
        VideoTextureBuffer = VideoTexture.GetRawTextureData();
        ack = new byte[1];
        ack[0] = 1;
    }

    private bool was_streaming = false;

    void Start() {
        
        // Receivers are registered in Start, after Awake has settled which object is the instance.
        registerH264();

    }

    private void OnApplicationFocus(bool focusStatus) {
        // On regaining focus, streaming restarts only if it was running when focus was lost; on
        // losing focus the current state is saved and streaming stops.
        if (focusStatus) {
            if (was_streaming) {
                UnityEngine.Debug.Log("resumimg video streaming");
                RobotDeviceCommand.Stream(true);
            }
        } else {
            was_streaming = RobotDeviceCommand.Streaming;
            if (was_streaming) {
                UnityEngine.Debug.Log("pausing video streaming");
                RobotDeviceCommand.Stream(false);
            }
        }

     }

    void Update() {
        check();

    }

    void OnDestroy() {
        if (bw != null) {
            bw.Close();
            bw = null;
        }
        if (stream_callback != null) {
            stream_callback = null;
        }
    }

    private static byte[] ipaddress_buffer = new byte[48];

    public static string IPAddress {
        get {
            return instance.ipAddress;
        }
    }

    private string ipAddress {
        get {

            int NumIPs = pluginInstance.Call<int>("isConected");
            for (int i = 0; i < NumIPs; i++) {
                string ip = pluginInstance.Call<string>("GetStringAt", new object[] { i });
                ip_debug_str += ip + "\n";
                if (ip.Contains("(wlan0)")) {
                    if (ip.Count(x => x == '.') == 3) {
                        string[] split = ip.Split(')');
                        
                        string[] nextSplit = split[0].Split('/');
                        ip_debug_str += "FOUND IP " + nextSplit[1] + "\n";
                        return nextSplit[1];
                    }
                }
            }
            return "0.0.0.0";
        }
    }

    private string ip_debug_str = string.Empty;

    public static bool IsDirectlyConnected {
        get {
            return instance.isdirectlyConnected;
        }
    }

    /// <summary>
    /// Clears ip_debug_str, then returns true at the first entry containing
    /// ClientService.local_address; on a miss it replaces the collected list with the entry count.
    /// </summary>
    private bool isdirectlyConnected {
        get {
            ip_debug_str = string.Empty;
            int NumIPs = pluginInstance.Call<int>("isConected");
            for (int i = 0; i < NumIPs; i++) {
                string ip = pluginInstance.Call<string>("GetStringAt", i);
                ip_debug_str += ip + "\n";
                if (ip.Contains(ClientService.local_address)) {
                    ip_debug_str += "FOUND ROBOT IP\n";
                    return true;
                }
            }
            ip_debug_str = "returnng false "+NumIPs+"\n";
            return false;
        }
    }

    public static bool Walking {
        get {
            return instance.walking;
        }
        set {
            instance.walking = value;
        }
    }

    /// <summary>
    /// Any assignment, true or false, arms SensorData walk tracking, after which this reads true
    /// until parse sees movement start and then stop.
    /// </summary>
    private bool walking {
        get {
            return sensordata.trackwalking;
        }
        set {
            sensordata.trackwalking = value;
        }
    }

    public static string DebugString() {
        return instance.debugString();
    }

    /// <summary>
    /// Combines the last parsed sensor values with whatever the last IP check wrote.
    /// </summary>
    private string debugString() {
        string s = "Sensor:"+sensordata.printstr()+"\n";
        s += "IP DEBUG " + ip_debug_str + "\n";
        return s;
    }

    public static void DisableSensorData() {
        instance.sensor_data_enabled = false;
    }

    public static void EnableSensorData() {
        instance.sensor_data_enabled = true;
    }

    /// <summary>
    /// Joined frames waiting for the decoder, oldest first.
    /// </summary>
    List<byte[]> frames = new List<byte[]>();

    /// <summary>
    /// Copies the data because read_buffer is overwritten by the next frame; copying starts at
    /// index 0 of b, where joining always begins.
    /// </summary>
    void writeH264(byte[] b, int offset, int size) {
        byte[] buffer = new byte[size];
        Array.Copy(b, buffer, size);
        frames.Add(buffer);
    }

    int frame_size;

    int frame_index;

    int frame_count;

    int frame_id;

    byte[] ack;

    private int pframe_count;

    private bool do_pframe;

    private float timer;

    private int f_count;

    private int df_rate;

    /// <summary>
    /// Runs once per Update: it may request sensors, then feeds the decoder, then tries to collect
    /// a decoded frame.
    /// </summary>
    void check() {
        // sensor_data_timer is also reset when a sensor reply arrives, so a request goes out only
        // after five seconds with neither a request nor a reply, and only while a server
        // connection exists.
        if (sensor_data_enabled && (Time.realtimeSinceStartup - sensor_data_timer) > 5.0f && ServerService.ConnectionCount > 0) {
            RobotDeviceCommand.RequestSensor();
            sensor_data_timer = Time.realtimeSinceStartup;
        }
        checkToEncodeFrame();
        // The 15 ms gate is tested first, so the decoder is not polled inside it; the timer moves
        // only when a frame was taken, so after an empty poll the next Update polls again.
        if ((Time.realtimeSinceStartup - timer) > 0.015 && checkForFrame()) {
            timer = Time.realtimeSinceStartup;
        }
    }

    private int InputCount = 0;
    private int OutputCount = 0;
    

    void checkToEncodeFrame() {
        if(frames.Count > 0) { 
            // A frame leaves the queue only when the decoder accepts it; otherwise the same frame
            // is offered again next Update.
            if(h264Android.PushData(frames[0])) {
                frames.RemoveAt(0);
                InputCount++;
            }
        }
    }

    /// <summary>
    /// Marks InputCount and OutputCount as white 10-pixel squares placed left to right and top to
    /// bottom in the texture buffer.
    /// </summary>
    void DrawCounters() {
        Action<int, int, int, int> DrawSquarePixels = (x, y, size, Components) => {
            int width = size;
            int height = size;
            int width_ = VideoTexture.width;
            int xWidth = width * Components;
            for(int i = 0; i < height; i++) {
                int indexStart = x + (y + i) * width_;
                indexStart *= Components;
                // Clamps the start so that a square past the end of the buffer is drawn over its
                // last bytes instead of beyond the array.
                indexStart = Math.Min(indexStart, VideoTextureBuffer.Length - xWidth);
                for(int j = 0; j < xWidth; j++) {
                    VideoTextureBuffer[indexStart + j] = 255;
                }
            }
        };

        Action<int, int, int> DrawSquare = (x, y, size) => {
            if (VideoTexture.format == TextureFormat.RGBA32) {
                DrawSquarePixels(x, y, size, 4);
            } else if(VideoTexture.format == TextureFormat.Alpha8) {
                DrawSquarePixels(x, y, size, 1);
            }
        };

        Action<int> DrawCounters = (Counter) => {
            int size = 10;
            // A 640-pixel-wide texture gives 64 columns, so counter 130 is row 2, column 2: a
            // square at pixel (20, 20).
            int col_count = VideoTexture.width / size;
            int row = Counter / col_count;
            int col = Counter % col_count;
            DrawSquare(col * size, row * size, size);
        };
        DrawCounters(InputCount);
        DrawCounters(OutputCount);
    }

    bool checkForFrame() {
        // The decoder fills VideoTextureBuffer in place; on false the texture and callback are
        // left untouched.
        if(h264Android.GetNextFrame(VideoTextureBuffer)) {
            OutputCount++;
            VideoTexture.LoadRawTextureData(VideoTextureBuffer);
            VideoTexture.Apply();
            // The callback gets the same Texture2D object every frame, refilled in place.
            if (stream_callback != null) {
                stream_callback(VideoTexture);
            }
            frames_out++;
            return true;
        }
        return false;
    }

    int frames_in = 0;

    int frames_out = 0;
    
    void registerH264() {
        // Sensor replies are parsed and restart the five-second request timer.
        ServerService.Receive(4000, string.Empty, (ServerService.Callback c) => {
            sensordata.parse(c.buffer);
            sensor_data_timer = Time.realtimeSinceStartup;
        });

        ServerService.Receive(87, string.Empty, (ServerService.Callback c) => {

            // Fragment layout: bytes 0-3 hold the fragment size including a 9-byte header, byte 6
            // the index, byte 7 the fragment count and byte 8 an id; the payload starts at byte 9.
            if (c.buffer == null || c.buffer.Length < 9) {
                return;
            }

            int size = (int)BitConverter.ToUInt32(c.buffer, 0);

            int index = c.buffer[6];
            int count = c.buffer[7];
            int id = c.buffer[8];

            frame_size = size;
            frame_index = index;
            frame_count = count;
            frame_id = id;
            UnityEngine.Debug.Log("index = " + index + " count = " + count + " id = " + id);
            // A size below 9 or beyond the received length discards any partial frame.
            if (size < 9 || size > c.buffer.Length) {
                read_buffer_offset = 0;
                return;
            }
            // Index 0 starts a new frame: a one-fragment frame is queued at once, otherwise its
            // payload length becomes the write offset.
            if (index == 0) {
                read_buffer_offset = 0;
                if ((size - 9) > read_buffer.Length) {
                    return;
                }
                Array.Copy(c.buffer, 9, read_buffer, read_buffer_offset, size - 9);
                if (count == 1) {
                    writeH264(read_buffer, 0, size - 9);
                } else {
                    read_buffer_offset = (size - 9);
                }
            } else {
                // A later fragment that would overflow read_buffer drops the partial frame.
                if (read_buffer_offset < 0 || (size - 9) > (read_buffer.Length - read_buffer_offset)) {
                    read_buffer_offset = 0;
                    return;
                }
                Array.Copy(c.buffer, 9, read_buffer, read_buffer_offset, size - 9);
                read_buffer_offset += (size - 9);
                // Example: three fragments of size 1009 carry 1000 payload bytes each, so after
                // indexes 0, 1 and 2 the offset is 3000 and the last fragment queues a 3000-byte
                // frame. Middle fragments are appended in arrival order without checking their
                // index.
                if (index == (count - 1)) {
                    writeH264(read_buffer, 0, read_buffer_offset);
                }
            }

        });

        
    }

    public static void StopStreamCallback() {
        instance.stream_callback = null;
    }

    /// <summary>
    /// Logs a warning and does nothing when no instance exists; otherwise it replaces any earlier
    /// callback.
    /// </summary>
    public static void Stream(Action<Texture2D> stream_callback_) {
        if (instance == null) {
            UnityEngine.Debug.LogWarning("Stream stream_callback_ null instance!");
            return;
        }
        instance.stream(stream_callback_);
    }

    private void stream(Action<Texture2D> stream_callback_) {
        stream_callback = stream_callback_;
    }

    /// <summary>
    /// Returns the live SensorData object, so callers see later parses.
    /// </summary>
    public static VideoService.SensorData Sensors() {
        return instance.sensordata;
    }

    [Serializable]
    public class SensorData {

        /// <summary>
        /// Byte positions in a sensor packet; two-byte fields use the given position and the byte
        /// after it.
        /// </summary>
        enum Offset {
            STATE_DATA_OFFSET_SIZE = 0,
            STATE_DATA_OFFSET_CMD = 4,
            STATE_DATA_OFFSET_HUD = 6,
            STATE_DATA_OFFSET_HLR = 7,
            STATE_DATA_OFFSET_RARM = 8,
            STATE_DATA_OFFSET_LARM = 9,
            STATE_DATA_OFFSET_RLEG = 10,
            STATE_DATA_OFFSET_LLEG = 11,
            STATE_DATA_OFFSET_VOLT = 12,
            STATE_DATA_OFFSET_RSSI = 13,
            STATE_DATA_OFFSET_WALK = 14,
            STATE_DATA_OFFSET_TURN = 15,
            STATE_DATA_OFFSET_GX = 16,
            STATE_DATA_OFFSET_GY = 18,
            STATE_DATA_OFFSET_GZ = 20,
            STATE_DATA_OFFSET_AX = 22,
            STATE_DATA_OFFSET_AY = 24,
            STATE_DATA_OFFSET_AZ = 26,
            STATE_DATA_OFFSET_STEPS = 28,
            STATE_DATA_OFFSET_SSID = 29,
            STATE_DATA_OFFSET_VOLUME = 33,
            
        }

        public int motor_up_down;
        public int motor_left_right;
        public int motor_right_arm;
        public int motor_left_arm;
        public int motor_right_leg;
        public int motor_left_leg;
        public int voltage;
        public int rssi;
        public bool walking;
        public bool turning;
        public short gx;
        public short gy;
        public short gz;
        public short ax;
        public short ay;
        public short az;
        public int steps;

        /// <summary>
        /// b must hold at least 29 bytes, since the steps byte at 28 is the last one read; bytes 0
        /// to 5 are not read.
        /// </summary>
        public void parse(byte[] b) {
            motor_up_down = b[(int)Offset.STATE_DATA_OFFSET_HUD];
            motor_left_right = b[(int)Offset.STATE_DATA_OFFSET_HLR];
            motor_right_arm = b[(int)Offset.STATE_DATA_OFFSET_RARM];
            motor_left_arm = b[(int)Offset.STATE_DATA_OFFSET_LARM];
            motor_right_leg = b[(int)Offset.STATE_DATA_OFFSET_RLEG];
            motor_left_leg = b[(int)Offset.STATE_DATA_OFFSET_LLEG];
            voltage = b[(int)Offset.STATE_DATA_OFFSET_VOLT];
            byte rssi_tmp = b[(int)Offset.STATE_DATA_OFFSET_RSSI];
            // Example: a raw byte of 200 gives -55; results range from -255 to 0.
            rssi = rssi_tmp - 255;
            // Only the exact byte value 1 counts as true.
            walking = b[(int)Offset.STATE_DATA_OFFSET_WALK] == 1 ? true : false;
            turning = b[(int)Offset.STATE_DATA_OFFSET_TURN] == 1 ? true : false;
            // Each axis is a signed 16-bit value read with BitConverter, so it follows the
            // device's byte order.
            gx = BitConverter.ToInt16(b, (int)Offset.STATE_DATA_OFFSET_GX);
            gy = BitConverter.ToInt16(b, (int)Offset.STATE_DATA_OFFSET_GY);
            gz = BitConverter.ToInt16(b, (int)Offset.STATE_DATA_OFFSET_GZ);
            ax = BitConverter.ToInt16(b, (int)Offset.STATE_DATA_OFFSET_AX);
            ay = BitConverter.ToInt16(b, (int)Offset.STATE_DATA_OFFSET_AY);
            az = BitConverter.ToInt16(b, (int)Offset.STATE_DATA_OFFSET_AZ);
            steps = b[(int)Offset.STATE_DATA_OFFSET_STEPS];
            // While tracking, the first packet with walking or turning set marks that movement has
            // started; after that, the first packet with both clear ends tracking and makes
            // _walking false.
            if (_track_walking) {
                if (!_moving) {
                    if (walking || turning) {
                        _moving = true;
                    }
                } else {
                    if (_moving) {
                        if (!walking && !turning) {
                            _track_walking = false;
                            _walking = false;
                            _moving = false;
                        }
                    }
                }
            }
        }

        private bool _track_walking;
        private bool _moving;
        private bool _walking;

        public bool trackwalking {
            get {
                return _walking;
            }
            set {
                // The assigned value is ignored: every assignment restarts tracking with _walking
                // true and no movement seen yet.
                bool value_ = value;
                _walking = true;
                _track_walking = true;
                _moving = false;
            }
        }

        public void print() {
            UnityEngine.Debug.Log(printstr());
        }

        /// <summary>
        /// The leg values are passed left first to match the labels; VID TURN shows the tracked
        /// flag from VideoService.Walking, which needs the instance.
        /// </summary>
        public string printstr() {
            string s = string.Format("HEAD UD: {0} HEAD LR: {1} R ARM: {2} L ARM: {3} L LEG: {4} R LEG: {5}\nVOLT: {6} RSSI: {7} WALK:{8} TURN: {9} VID TURN:{10} \n", 
                motor_up_down, motor_left_right, motor_right_arm, motor_left_arm, motor_left_leg, motor_right_leg, 
                voltage, rssi, walking, turning, VideoService.Walking);
            s += string.Format("GX: {0} GY: {1} GZ: {2} AX: {3} AY: {4} AZ: {5} STEPS:{6}", gx, gy, gz, ax, ay, az, steps);
            return s;
        }

        public string printstrLEGS() {
            string s = string.Format("LEG DATA =  L LEG: {0} R LEG: {1} WALK:{2} TURN {3} STEPS = {4} ",motor_left_leg, motor_right_leg, walking, turning, steps);
            s += string.Format("GYRO DATA = GX: {0} GY: {1} GZ: {2}" , gx, gy, gz);
            return s;
        }

        public string printstrGYRO() {
            return string.Format("GYRO DATA = GX: {0} GY: {1} GZ: {2}", gx, gy, gz);
        }


        public string printstrAcell() {
            return string.Format("ACELL DATA = AX: {0} AY: {1} AZ: {2}",  ax, ay, az);
        }

        public string printstrSteps() {
            return string.Format("STEPS = {0}",  steps);
        }
    }

    public static void ReturnMessage(ushort cmd, byte[] data) {
        instance.returnMessage(cmd, data);
    }

    List<AckMessage> acklist = new List<AckMessage>();

    /// <summary>
    /// Appends to acklist in call order.
    /// </summary>
    private void returnMessage(ushort cmd, byte[] data) {
        AckMessage a = new AckMessage();
        a.cmd = cmd;
        a.data = data;
        acklist.Add(a);
    }
}
