// Stand-in for the Unity engine: immediate-mode GUI as data holders. Nothing is drawn; a Button answers true once
// when the host has put its label or tooltip in `pressed`, and a TextField returns what the host typed into it. The
// texts of the last pass are kept for the host to show.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        internal static readonly HashSet<string> pressed = new HashSet<string>();
        // Keyed by the field's draw order within the current OnGUI pass.
        internal static readonly Dictionary<int, string> typed = new Dictionary<int, string>();
        internal static int fieldCounter;
        // What the last pass drew: labels and boxes as their text, buttons as [label].
        internal static readonly List<string> drawn = new List<string>();
        static readonly GUISkin defaultSkin = new GUISkin();
        static GUISkin currentSkin;

        internal static void BeginPass() { fieldCounter = 0; drawn.Clear(); }

        public static Color color { get; set; } = Color.white;
        public static GUISkin skin { get { return currentSkin != null ? currentSkin : defaultSkin; } set { currentSkin = value; } }
        public static string tooltip { get; set; } = "";

        public static void BeginGroup(Rect position) { }
        public static void EndGroup() { }
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical) { return scrollPosition; }
        public static void EndScrollView() { }
        public static void Box(Rect position, string text) { Draw(text); }
        public static void Label(Rect position, string text) { Draw(text); }
        public static void Label(Rect position, GUIContent content, GUIStyle style) { }
        public static void DrawTexture(Rect position, Texture image) { }

        public static bool Button(Rect position, string text) { Draw("[" + text + "]"); return Take(text); }
        public static bool Button(Rect position, GUIContent content)
        {
            if (content == null) return false;
            Draw("[" + (string.IsNullOrEmpty(content.text) ? content.tooltip : content.text) + "]");
            return Take(content.text) || Take(content.tooltip);
        }
        public static bool Button(Rect position, GUIContent content, GUIStyle style) { return Button(position, content); }

        public static string TextField(Rect position, string text, int maxLength)
        {
            int index = fieldCounter++;
            if (typed.TryGetValue(index, out string input)) { typed.Remove(index); text = input; }
            return text != null && maxLength >= 0 && text.Length > maxLength ? text.Substring(0, maxLength) : text;
        }

        static void Draw(string text) { if (!string.IsNullOrEmpty(text)) drawn.Add(text); }

        static bool Take(string label) { return !string.IsNullOrEmpty(label) && pressed.Remove(label); }
    }

    [Serializable]
    public class GUIContent
    {
        public string text = "";
        public Texture image;
        public string tooltip = "";

        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
        public GUIContent(Texture image, string tooltip) { this.image = image; this.tooltip = tooltip; }
    }

    [Serializable]
    public sealed class GUIStyleState
    {
        public Texture2D background;
        public Color textColor;
    }

    [Serializable]
    public sealed class GUIStyle
    {
        public TextAnchor alignment;
        public Font font;
        public GUIStyleState normal = new GUIStyleState();
    }

    public sealed class GUISkin : Object
    {
        public GUIStyle box { get; set; } = new GUIStyle();
        public GUIStyle button { get; set; } = new GUIStyle();
        public GUIStyle label { get; set; } = new GUIStyle();
    }
}
