// Stand-in for UnityEngine's immediate-mode GUI (Unity can't be had here): nothing is drawn, but what the last frame's
// OnGUI would draw is kept (GUI.drawn) for the start to print. A button answers true when the start's input script
// clicked its label: GUI.Click(label), called before frame N runs, is taken by the first Button with that label in
// frame N's OnGUI; a click no button takes is dropped when frame N is over.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUIStyle
    {
        public GUIStyle() { }
        public GUIStyle(GUIStyle other) { fontSize = other.fontSize; alignment = other.alignment; }

        public int fontSize { get; set; }
        public TextAnchor alignment { get; set; }
    }

    public sealed class GUISkin : ScriptableObject
    {
        private readonly Dictionary<string, GUIStyle> m_Styles = new Dictionary<string, GUIStyle>();

        public GUIStyle GetStyle(string styleName)
        {
            GUIStyle style;
            if (!m_Styles.TryGetValue(styleName, out style)) m_Styles[styleName] = style = new GUIStyle();
            return style;
        }
    }

    public class GUI
    {
        private static readonly List<KeyValuePair<string, int>> s_Clicks = new List<KeyValuePair<string, int>>();
        private static GUISkin s_Skin;
        private static readonly List<string> s_Drawn = new List<string>();
        private static int s_DrawnFrame;

        public static GUISkin skin { get { return s_Skin ?? (s_Skin = new GUISkin()); } }

        public static void Click(string label) { s_Clicks.Add(new KeyValuePair<string, int>(label, Time.frameCount + 1)); }

        // What the last frame's OnGUI drew, one line an item ("[label]" for a button).
        public static IList<string> drawn { get { return s_DrawnFrame == Time.frameCount ? s_Drawn : new List<string>(); } }

        internal static void Draw(string line)
        {
            if (s_DrawnFrame != Time.frameCount) s_Drawn.Clear();
            s_DrawnFrame = Time.frameCount;
            s_Drawn.Add(line);
        }

        internal static bool TakeClick(string label)
        {
            s_Clicks.RemoveAll(c => c.Value < Time.frameCount);
            int i = s_Clicks.FindIndex(c => c.Key == label);
            if (i < 0) return false;
            s_Clicks.RemoveAt(i);
            return true;
        }
    }

    public class GUILayout
    {
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static bool Button(string text, GUIStyle style) { GUI.Draw("[" + text + "]"); return GUI.TakeClick(text); }
        public static void Label(string text) { GUI.Draw(text); }
    }
}
