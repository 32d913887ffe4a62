// Engine stand-in: Input (touches, which also drive the mouse, gyro, compass) whose state tests and the player set, with no key, button or axis pressed; SystemInfo.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public Touch(Vector2 position, TouchPhase phase) : this()
        {
            this.position = position;
            this.phase = phase;
        }

        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        Escape = 27, Space = 32,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        PageUp = 280, PageDown = 281,
        F5 = 286, F6 = 287,
        LeftShift = 304,
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        public Quaternion attitude { get; set; } = Quaternion.identity;
        public Vector3 rotationRate { get; set; }
        public Vector3 gravity { get; set; } = new Vector3(0f, 0f, -1f);
        public Vector3 userAcceleration { get; set; }
    }

    public class Compass
    {
        public bool enabled { get; set; }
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
        public static void SetTouch(Vector2 position, TouchPhase phase) { SetTouches(new Touch(position, phase)); }

        /// <summary>Releases every key, button and touch and zeroes the axes and sensors.</summary>
        public static void ResetInput()
        {
            s_Keys.Clear(); s_Buttons.Clear(); s_Axes.Clear(); s_Touches.Clear();
            for (int i = 0; i < s_Mouse.Length; i++) s_Mouse[i] = new Press();
            s_TouchesUntil = int.MinValue;
            s_MouseFromTouch = false;
            mousePosition = Vector3.zero;
            acceleration = Vector3.zero;
            gyro.attitude = Quaternion.identity;
            gyro.rotationRate = gyro.userAcceleration = Vector3.zero;
            gyro.gravity = new Vector3(0f, 0f, -1f);
            compass.rawVector = Vector3.zero;
            compass.timestamp = 0;
            s_LastFrame = Time.frameCount;
        }

        // The frame counter going back means the frame loop was reset: the old input goes too.
        static void Sync()
        {
            if (Time.frameCount < s_LastFrame) ResetInput();
            s_LastFrame = Time.frameCount;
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

        public static bool GetButton(string buttonName) { Sync(); Press p; return s_Buttons.TryGetValue(buttonName ?? "", out p) && p.held; }
        public static bool GetButtonDown(string buttonName) { Sync(); Press p; return s_Buttons.TryGetValue(buttonName ?? "", out p) && p.Down; }
        public static bool GetButtonUp(string buttonName) { Sync(); Press p; return s_Buttons.TryGetValue(buttonName ?? "", out p) && p.Up; }
        public static float GetAxis(string axisName) { float v; return s_Axes.TryGetValue(axisName ?? "", out v) ? v : 0f; }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get; set; } = "5f2b8c1e9a7d4e63b0c4a1f8d2e7c9b3";
        public static bool supportsGyroscope { get; set; } = true;
    }
}
