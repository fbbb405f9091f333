// Stand-in for UnityEngine's immediate-mode GUI (GUI, GUILayout, GUIContent, GUIStyle, GUILayoutOption)
// and Gizmos: nothing is drawn; each OnGUI pass of the frame loop keeps what it draws, in order, as
// (kind, text): "Label", "Box", "Button", "TextField" (its value), "Toggle". The host's input, stand-in
// only: GUI.Drawn is the last pass; GUI.Press(text, n) makes the n-th button of that text return true
// once in the next pass; GUI.Enter(n, value) gives the n-th text field that value in the next pass,
// GUI.Check(text, n, value) the n-th toggle of that text. Otherwise fields and toggles return the
// value given.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }

    public class GUIContent
    {
        public string text;

        public GUIContent(string text) { this.text = text; }
    }

    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }
    }

    public sealed class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;

        private static List<KeyValuePair<string, string>> drawing = new List<KeyValuePair<string, string>>();
        private static readonly Dictionary<string, int> counts = new Dictionary<string, int>();
        private static Dictionary<string, object> given = new Dictionary<string, object>();
        private static Dictionary<string, object> taking = new Dictionary<string, object>();

        public static IList<KeyValuePair<string, string>> Drawn { get; private set; } = new List<KeyValuePair<string, string>>();

        public static void Press(string text, int n = 1) { given["Button:" + text + "#" + n] = true; }
        public static void Enter(int n, string value) { given["TextField:#" + n] = value; }
        public static void Check(string text, int n, bool value) { given["Toggle:" + text + "#" + n] = value; }

        internal static void BeginPass()
        {
            taking = given;
            given = new Dictionary<string, object>();
            drawing = new List<KeyValuePair<string, string>>();
            counts.Clear();
        }

        internal static void EndPass()
        {
            Drawn = drawing;
        }

        internal static void Clear()
        {
            given.Clear();
            taking.Clear();
            Drawn = new List<KeyValuePair<string, string>>();
        }

        internal static object Draw(string kind, string text, object value)
        {
            string key = kind + ":" + (kind == "TextField" ? "" : text);
            int n;
            counts.TryGetValue(key, out n);
            counts[key] = ++n;
            object taken;
            if (taking.TryGetValue(key + "#" + n, out taken)) { taking.Remove(key + "#" + n); value = taken; }
            drawing.Add(new KeyValuePair<string, string>(kind, kind == "TextField" ? (string)value : kind == "Toggle" ? ((bool)value ? "[x] " : "[ ] ") + text : text));
            return value;
        }

        /// <summary>
        /// The position and style are ignored here; Unity uses them to place and format the label.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) { Draw("Label", text, null); }
        public static void Box(Rect position, string text) { Draw("Box", text, null); }
        public static bool Button(Rect position, string text) { return Draw("Button", text, false) is true; }
    }

    public static class GUILayout
    {
        private static readonly GUILayoutOption Option = new GUILayoutOption();

        /// <summary>
        /// Every layout option is one shared empty object, so widths and expansion have no effect,
        /// unlike Unity, which sizes controls by them.
        /// </summary>
        public static GUILayoutOption Width(float width) { return Option; }
        public static GUILayoutOption ExpandWidth(bool expand) { return Option; }
        public static GUILayoutOption ExpandHeight(bool expand) { return Option; }

        public static void Label(string text, params GUILayoutOption[] options) { GUI.Draw("Label", text, null); }
        public static void Label(GUIContent content, params GUILayoutOption[] options) { GUI.Draw("Label", content.text, null); }
        public static void Box(string text, params GUILayoutOption[] options) { GUI.Draw("Box", text, null); }
        public static void Box(GUIContent content, params GUILayoutOption[] options) { GUI.Draw("Box", content.text, null); }
        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Draw("Button", text, false) is true; }
        public static string TextField(string text, params GUILayoutOption[] options) { return (string)GUI.Draw("TextField", text, text); }
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return (bool)GUI.Draw("Toggle", text, value); }
        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        /// <summary>
        /// Returns the scroll position unchanged; Unity returns it moved by the user's scrolling.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }
}
