// Stand-in for the Unity engine (4.x API): the immediate GUI, drawn as lines of text on Engine.screen.
// GUI draws at its rectangles; GUILayout's items stand, indented, in the window or area drawn before them.
using System;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public void SetPixels(Color[] colors) { pixels = colors; }
        /// <summary>
        /// Apply does nothing here, while Unity uploads the set pixels to the graphics card.
        /// </summary>
        public void Apply() { }
    }

    public enum FontStyle { Normal, Bold }

    public enum TextAnchor { UpperLeft, UpperCenter }

    public class GUIStyleState
    {
        public Color textColor;
        public Texture2D background;
    }

    public class GUIStyle
    {
        public string name;
        public int fontSize;
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public GUIStyleState normal = new GUIStyleState();

        // A style named by a string is looked up in the current skin.
        public static implicit operator GUIStyle(string name)
        {
            return Array.Find(GUI.skin.customStyles, s => s.name == name) ?? new GUIStyle();
        }
    }

    public class GUISkin : Object
    {
        public GUIStyle box = new GUIStyle();
        public GUIStyle[] customStyles = new GUIStyle[0];
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static GUISkin skin = new GUISkin();

        public static void Label(Rect position, string text) { Draw("Label", position, text); }
        /// <summary>
        /// The style is ignored here, while Unity draws the label with it.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) { Draw("Label", position, text); }
        public static void Box(Rect position, string text, GUIStyle style) { Draw("Box", position, text); }
        public static void DrawTexture(Rect position, Texture image) { Draw("Texture", position, ""); }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            Draw("Window " + id, clientRect, text);
            func(id);
            return clientRect;
        }

        internal static void Draw(string kind, Rect r, string text)
        {
            Engine.screen.Add(string.Format("{0} {1:0},{2:0} {3:0}x{4:0} {5}", kind, r.x, r.y, r.width, r.height, text).TrimEnd());
        }
    }

    public static class GUILayout
    {
        public static void Space(float pixels) { }
        public static void BeginHorizontal() { }
        public static void EndHorizontal() { }
        public static void BeginVertical() { }
        public static void EndVertical() { }
        public static void BeginArea(Rect screenRect) { GUI.Draw("Area", screenRect, ""); }
        public static void EndArea() { }
        public static void Label(Texture image, GUIStyle style) { Add("Texture " + image.width + "x" + image.height); }
        public static void Label(string text, GUIStyle style) { Add("Label " + text); }
        public static void Box(string text) { Add("Box " + text); }

        // True in the frame in which the host clicks the button with this text.
        public static bool Button(string text)
        {
            Add("Button " + text);
            return Input.click == text;
        }

        static void Add(string item) { Engine.screen.Add("  " + item); }
    }
}
