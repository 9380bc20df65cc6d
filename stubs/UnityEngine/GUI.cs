// Stand-in for Unity: GUI, the immediate-mode GUI (state is kept; what OnGUI draws in a frame's repaint is kept as text
// for the host to print, nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        // One thing drawn: its kind (Box, Label), its place in GUI pixels and its text.
        public sealed class Drawn
        {
            public string kind;
            public Rect position;
            public string text;
        }

        static Matrix4x4 s_matrix = Matrix4x4.identity;
        static Color s_color = Color.white;
        static readonly List<Drawn> s_drawn = new List<Drawn>();

        public static Matrix4x4 matrix
        {
            get { return s_matrix; }
            set { s_matrix = value; }
        }

        public static Color color
        {
            get { return s_color; }
            set { s_color = value; }
        }

        // What the last repaint drew, in the order it was drawn.
        internal static List<Drawn> drawn
        {
            get { return s_drawn; }
        }

        public static void DrawTexture(Rect position, Texture image) { }

        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { }

        public static void Box(Rect position, string text)
        {
            s_drawn.Add(new Drawn { kind = "Box", position = position, text = text });
        }

        public static void Label(Rect position, string text)
        {
            s_drawn.Add(new Drawn { kind = "Label", position = position, text = text });
        }
    }
}
