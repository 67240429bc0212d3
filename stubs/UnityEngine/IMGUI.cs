// Engine stand-in: the immediate-mode GUI. Nothing is drawn and no button is pressed; the labels
// drawn in the last frame are kept for the host to read (Host.Labels).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum EventType { MouseDown = 0, MouseUp = 1, Repaint = 7, Layout = 8 }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class Event
    {
        public EventType type { get; set; }
        public static Event current { get; private set; } = new Event { type = EventType.Layout };
    }

    public class GUIStyleState
    {
        public Texture2D background;
        public Color textColor;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), focused = new GUIStyleState(), active = new GUIStyleState();
        public RectOffset margin = new RectOffset(), padding = new RectOffset();
        public TextAnchor alignment;
        public int fontSize;
        public bool richText, wordWrap;
        public float fixedWidth, fixedHeight;
    }

    public class GUISkin
    {
        public GUIStyle verticalScrollbar = new GUIStyle(), verticalScrollbarThumb = new GUIStyle();
        public Font font;
    }

    public sealed class GUILayoutOption { }

    public static class GUI
    {
        internal static readonly List<string> labels = new List<string>();
        public delegate void WindowFunction(int id);
        public static GUISkin skin = new GUISkin();
        public static Color contentColor = Color.white;
        internal static void BeginFrame() { labels.Clear(); }
        public static void Label(Rect position, string text, GUIStyle style) { labels.Add(text); }
    }

    public static class GUILayout
    {
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, GUIStyle style) { func(id); return screenRect; }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return false; }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.labels.Add(text); }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static GUILayoutOption MinWidth(float w) { return new GUILayoutOption(); }
        public static GUILayoutOption MaxWidth(float w) { return new GUILayoutOption(); }
        public static GUILayoutOption MinHeight(float h) { return new GUILayoutOption(); }
        public static GUILayoutOption MaxHeight(float h) { return new GUILayoutOption(); }
    }

    public static class GUILayoutUtility
    {
        public static Rect GetLastRect() { return new Rect(0, 0, 1, 1); }
    }
}
