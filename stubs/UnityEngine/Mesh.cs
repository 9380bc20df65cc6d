// Stand-in for Unity: Mesh, vertex data (kept as given; bounds computed from the vertices).
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        Vector3[] m_vertices = new Vector3[0];
        Vector2[] m_uv = new Vector2[0];
        int[] m_triangles = new int[0];
        Color[] m_colors = new Color[0];

        public Mesh()
        {
            name = "";
        }

        public Vector3[] vertices
        {
            get { return (Vector3[])m_vertices.Clone(); }
            set { m_vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }
        public Vector2[] uv
        {
            get { return (Vector2[])m_uv.Clone(); }
            set { m_uv = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }
        public int[] triangles
        {
            get { return (int[])m_triangles.Clone(); }
            // Unity checks that each index names an existing vertex and recalculates the bounds
            // when triangles are assigned; this setter stores any indices and leaves bounds
            // unchanged.
            set { m_triangles = value == null ? new int[0] : (int[])value.Clone(); }
        }
        public Color[] colors
        {
            get { return (Color[])m_colors.Clone(); }
            set { m_colors = value == null ? new Color[0] : (Color[])value.Clone(); }
        }
        public int vertexCount { get { return m_vertices.Length; } }

        public Bounds bounds { get; set; }

        public void RecalculateBounds()
        {
            if (m_vertices.Length == 0)
            {
                bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            Bounds b = new Bounds(m_vertices[0], Vector3.zero);
            for (int i = 1; i < m_vertices.Length; i++) b.Encapsulate(m_vertices[i]);
            bounds = b;
        }

        public void Clear()
        {
            m_vertices = new Vector3[0];
            m_uv = new Vector2[0];
            m_triangles = new int[0];
            m_colors = new Color[0];
            bounds = new Bounds(Vector3.zero, Vector3.zero);
        }
    }
}
