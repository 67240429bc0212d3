// Engine stand-in: the immediate-mode GUI. Nothing is drawn and no button is pressed; the labels
// drawn in the last frame's Repaint event are kept for the host to read (Host.Labels). Layout only
// stacks labels in a vertical group: during Repaint the last rect is the last label's or, after
// EndVertical, the group's (its height the sum of its labels' line heights; widths are not laid out);
// during Layout it is the engine's 1x1 dummy.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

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
        public static void Label(Rect position, string text, GUIStyle style) { if (Event.current.type == EventType.Repaint) labels.Add(text); }
    }

    public static class GUILayout
    {
        static float groupHeight;
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, GUIStyle style) { func(id); return screenRect; }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return false; }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            if (Event.current.type != EventType.Repaint) return;
            GUI.labels.Add(text);
            float height = text.Split('\n').Sum(line => LineHeight(line, style));
            GUILayoutUtility.last = new Rect(0, groupHeight, 1, height);
            groupHeight += height;
        }

        // A line is as tall as its largest rich-text size, else the style's font size, else 13.
        static float LineHeight(string line, GUIStyle style)
        {
            MatchCollection sizes = Regex.Matches(line, "<size=(\\d+)>");
            if (style.richText && sizes.Count > 0) return sizes.Max(m => int.Parse(m.Groups[1].Value));
            return style.fontSize > 0 ? style.fontSize : 13;
        }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
        public static void BeginVertical(params GUILayoutOption[] options) { groupHeight = 0; }
        public static void EndVertical() { GUILayoutUtility.last = new Rect(0, 0, 1, groupHeight); }
        public static GUILayoutOption MinWidth(float w) { return new GUILayoutOption(); }
        public static GUILayoutOption MaxWidth(float w) { return new GUILayoutOption(); }
        public static GUILayoutOption MinHeight(float h) { return new GUILayoutOption(); }
        public static GUILayoutOption MaxHeight(float h) { return new GUILayoutOption(); }
    }

    public static class GUILayoutUtility
    {
        internal static Rect last;
        public static Rect GetLastRect() { return Event.current.type == EventType.Repaint ? last : new Rect(0, 0, 1, 1); }
    }
}
