// Stand-in for Unity: Gizmos, the editor's debug drawing (editor only: the draw calls do nothing).
namespace UnityEngine
{
    public static class Gizmos
    {
        static Color s_color = Color.white;

        public static Color color
        {
            get { return s_color; }
            set { s_color = value; }
        }

        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
