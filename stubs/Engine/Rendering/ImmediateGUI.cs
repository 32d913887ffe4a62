// Engine stand-in: the immediate-mode GUI and gizmos (nothing is drawn; styles keep the values set).
using System;

namespace UnityEngine
{
    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    public class GUIStyle
    {
        public GUIStyle() { }
        public int fontSize { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public sealed class GUISkin : ScriptableObject
    {
        public GUIStyle label { get; set; } = new GUIStyle();
    }

    public static class GUI
    {
        static GUISkin s_Skin;
        public static GUISkin skin
        {
            get { if (s_Skin == null) s_Skin = ScriptableObject.CreateInstance<GUISkin>(); return s_Skin; }
            set { s_Skin = value; }
        }
        public static void Label(Rect position, string text, GUIStyle style) { }
    }

    // The system clipboard, kept in the process.
    public static class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = "";
    }

    public static class GUILayout
    {
        public static void Label(string text) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
