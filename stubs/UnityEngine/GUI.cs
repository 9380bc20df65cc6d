// Stand-in for Unity: GUI, the immediate-mode GUI (state is kept, draw calls do nothing).
namespace UnityEngine
{
    public static class GUI
    {
        static Matrix4x4 s_matrix = Matrix4x4.identity;
        static Color s_color = Color.white;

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

        public static void DrawTexture(Rect position, Texture image) { }

        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { }
    }
}
