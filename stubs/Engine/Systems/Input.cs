// Engine stand-in: Input (touches, mouse, keys, buttons, axes, gyro, compass) whose state tests and the player set, SystemInfo.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
    public enum TouchType { Direct = 0, Indirect = 1, Stylus = 2 }

    public struct Touch
    {
        public Touch(int fingerId, Vector2 position, TouchPhase phase) : this()
        {
            this.fingerId = fingerId;
            this.position = position;
            rawPosition = position;
            this.phase = phase;
            tapCount = 1;
        }

        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public TouchType type { get; set; }
        public float pressure { get; set; }
        public float maximumPossiblePressure { get; set; }
        public float radius { get; set; }
        public float radiusVariance { get; set; }
        public float altitudeAngle { get; set; }
        public float azimuthAngle { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127,
        Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260, Keypad5 = 261, Keypad6 = 262, Keypad7 = 263, Keypad8 = 264, Keypad9 = 265,
        KeypadEnter = 271,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Menu = 319,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325,
        JoystickButton0 = 330, JoystickButton1 = 331, JoystickButton2 = 332, JoystickButton3 = 333,
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        public float updateInterval { get; set; } = 0.1f;
        public Quaternion attitude { get; set; } = Quaternion.identity;
        public Vector3 rotationRate { get; set; }
        public Vector3 rotationRateUnbiased { get; set; }
        public Vector3 gravity { get; set; } = new Vector3(0f, 0f, -1f);
        public Vector3 userAcceleration { get; set; }
    }

    public class Compass
    {
        public bool enabled { get; set; }
        public float magneticHeading { get; set; }
        public float trueHeading { get; set; }
        public float headingAccuracy { get; set; }
        public Vector3 rawVector { get; set; }
        public double timestamp { get; set; }
    }

    // A press seen by Get...Down / Get...Up from the moment it is set until the end of the next
    // frame, so a test that sets it between frames has it read during the frame it then runs.
    sealed class Press
    {
        public bool held;
        public int downUntil = int.MinValue, upUntil = int.MinValue;
        public void Set(bool value)
        {
            if (value == held) return;
            held = value;
            if (value) downUntil = Time.frameCount + 1; else upUntil = Time.frameCount + 1;
        }
        public bool Down { get { return Time.frameCount <= downUntil; } }
        public bool Up { get { return Time.frameCount <= upUntil; } }
    }

    public static class Input
    {
        static readonly Dictionary<KeyCode, Press> s_Keys = new Dictionary<KeyCode, Press>();
        static readonly Dictionary<string, Press> s_Buttons = new Dictionary<string, Press>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static readonly Press[] s_Mouse = { new Press(), new Press(), new Press() };
        static readonly List<Touch> s_Touches = new List<Touch>();
        static int s_TouchesUntil = int.MinValue;
        static bool s_MouseFromTouch;
        static int s_LastFrame;

        public static Gyroscope gyro { get; } = new Gyroscope();
        public static Compass compass { get; } = new Compass();
        public static Vector3 acceleration { get; set; }
        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }
        public static bool touchSupported { get; set; } = true;
        public static bool multiTouchEnabled { get; set; } = true;
        // As on a phone, the first touch also drives mousePosition and mouse button 0.
        public static bool simulateMouseWithTouches { get; set; } = true;

        // ---- Stand-in API for tests and the player.

        /// <summary>
        /// Sets the touches on the screen. They are read as given until the end of the next frame;
        /// after that a Began or Moved touch is Stationary and an Ended or Canceled one is gone.
        /// </summary>
        public static void SetTouches(params Touch[] touches)
        {
            Sync();
            s_Touches.Clear();
            if (touches != null) s_Touches.AddRange(touches);
            s_TouchesUntil = Time.frameCount + 1;
            if (!simulateMouseWithTouches) return;
            if (s_Touches.Count > 0)
            {
                Touch t = s_Touches[0];
                mousePosition = new Vector3(t.position.x, t.position.y, 0f);
                bool down = t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled;
                s_Mouse[0].Set(down);
                s_MouseFromTouch = down;
            }
            else if (s_MouseFromTouch)
            {
                s_Mouse[0].Set(false);
                s_MouseFromTouch = false;
            }
        }
        public static void SetTouch(Vector2 position, TouchPhase phase) { SetTouches(new Touch(0, position, phase)); }
        public static void ClearTouches() { SetTouches(); }

        public static void SetMouse(Vector3 position, bool button0Down)
        {
            mousePosition = position;
            SetMouseButton(0, button0Down);
        }
        public static void SetMouseButton(int button, bool down) { Sync(); s_Mouse[button].Set(down); }
        public static void SetKey(KeyCode key, bool down) { Sync(); KeyPress(key).Set(down); }
        public static void SetButton(string buttonName, bool down) { Sync(); ButtonPress(buttonName).Set(down); }
        public static void SetAxis(string axisName, float value) { s_Axes[axisName] = value; }

        /// <summary>Releases every key, button and touch and zeroes the axes and sensors.</summary>
        public static void ResetInput()
        {
            s_Keys.Clear(); s_Buttons.Clear(); s_Axes.Clear(); s_Touches.Clear();
            for (int i = 0; i < s_Mouse.Length; i++) s_Mouse[i] = new Press();
            s_TouchesUntil = int.MinValue;
            s_MouseFromTouch = false;
            mousePosition = Vector3.zero;
            mouseScrollDelta = Vector2.zero;
            acceleration = Vector3.zero;
            gyro.attitude = Quaternion.identity;
            gyro.rotationRate = gyro.rotationRateUnbiased = gyro.userAcceleration = Vector3.zero;
            gyro.gravity = new Vector3(0f, 0f, -1f);
            compass.rawVector = Vector3.zero;
            compass.magneticHeading = compass.trueHeading = compass.headingAccuracy = 0f;
            compass.timestamp = 0;
            s_LastFrame = Time.frameCount;
        }

        // The frame counter going back means the frame loop was reset: the old input goes too.
        static void Sync()
        {
            if (Time.frameCount < s_LastFrame) ResetInput();
            s_LastFrame = Time.frameCount;
        }

        static Press KeyPress(KeyCode key)
        {
            Press p;
            if (!s_Keys.TryGetValue(key, out p)) { p = new Press(); s_Keys[key] = p; }
            return p;
        }
        static Press ButtonPress(string name)
        {
            Press p;
            if (!s_Buttons.TryGetValue(name ?? "", out p)) { p = new Press(); s_Buttons[name ?? ""] = p; }
            return p;
        }

        // ---- The engine's API.
        public static Touch[] touches
        {
            get
            {
                Sync();
                if (Time.frameCount > s_TouchesUntil && s_Touches.Count > 0)
                {
                    for (int i = s_Touches.Count - 1; i >= 0; i--)
                    {
                        Touch t = s_Touches[i];
                        if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) { s_Touches.RemoveAt(i); continue; }
                        t.phase = TouchPhase.Stationary;
                        t.deltaPosition = Vector2.zero;
                        s_Touches[i] = t;
                    }
                }
                return s_Touches.ToArray();
            }
        }
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index)
        {
            Touch[] all = touches;
            if (index < 0 || index >= all.Length) throw new ArgumentException("Index out of bounds.");
            return all[index];
        }

        public static bool GetMouseButton(int button) { Sync(); return s_Mouse[button].held; }
        public static bool GetMouseButtonDown(int button) { Sync(); return s_Mouse[button].Down; }
        public static bool GetMouseButtonUp(int button) { Sync(); return s_Mouse[button].Up; }

        public static bool GetKey(KeyCode key) { Sync(); Press p; return s_Keys.TryGetValue(key, out p) && p.held; }
        public static bool GetKeyDown(KeyCode key) { Sync(); Press p; return s_Keys.TryGetValue(key, out p) && p.Down; }
        public static bool GetKeyUp(KeyCode key) { Sync(); Press p; return s_Keys.TryGetValue(key, out p) && p.Up; }
        public static bool anyKey
        {
            get
            {
                Sync();
                foreach (Press p in s_Keys.Values) if (p.held) return true;
                foreach (Press p in s_Mouse) if (p.held) return true;
                return false;
            }
        }
        public static bool anyKeyDown
        {
            get
            {
                Sync();
                foreach (Press p in s_Keys.Values) if (p.Down) return true;
                foreach (Press p in s_Mouse) if (p.Down) return true;
                return false;
            }
        }

        public static bool GetButton(string buttonName) { Sync(); Press p; return s_Buttons.TryGetValue(buttonName ?? "", out p) && p.held; }
        public static bool GetButtonDown(string buttonName) { Sync(); Press p; return s_Buttons.TryGetValue(buttonName ?? "", out p) && p.Down; }
        public static bool GetButtonUp(string buttonName) { Sync(); Press p; return s_Buttons.TryGetValue(buttonName ?? "", out p) && p.Up; }
        public static float GetAxis(string axisName) { float v; return s_Axes.TryGetValue(axisName ?? "", out v) ? v : 0f; }
        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
        public static void ResetInputAxes() { s_Axes.Clear(); }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get; set; } = "5f2b8c1e9a7d4e63b0c4a1f8d2e7c9b3";
        public static string deviceModel { get; set; } = "Stand-in Phone";
        public static string deviceName { get; set; } = "stand-in";
        public static string operatingSystem { get; set; } = "Android OS";
        public static bool supportsGyroscope { get; set; } = true;
        public static bool supportsAccelerometer { get; set; } = true;
        public static bool supportsLocationService { get; set; }
        public static bool supportsVibration { get; set; } = true;
        public static int systemMemorySize { get; set; } = 4096;
    }
}
