// Stand-in for Unity: LineRenderer, a polyline through given points (kept; bounds cover the points).
namespace UnityEngine
{
    public sealed class LineRenderer : Renderer
    {
        Vector3[] m_positions = new Vector3[2];

        public bool useWorldSpace { get; set; } = true;
        /// <summary>
        /// Widths and colours here change only through SetWidth and SetColors, unlike Unity, where
        /// startWidth, endWidth, startColor and endColor can also be assigned directly.
        /// </summary>
        public float startWidth { get; private set; } = 1f;
        public float endWidth { get; private set; } = 1f;
        public Color startColor { get; private set; } = Color.white;
        public Color endColor { get; private set; } = Color.white;
        /// <summary>
        /// Read-only in this stub, unlike Unity, where assigning positionCount resizes the point
        /// list.
        /// </summary>
        public int positionCount { get { return m_positions.Length; } }

        // The array is replaced, never changed in place: a copy made by Instantiate shares it until then.
        public void SetVertexCount(int count)
        {
            if (count < 0) count = 0;
            Vector3[] positions = new Vector3[count];
            System.Array.Copy(m_positions, positions, System.Math.Min(count, m_positions.Length));
            m_positions = positions;
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            Vector3[] positions = (Vector3[])m_positions.Clone();
            positions[index] = position;
            m_positions = positions;
        }

        public Vector3 GetPosition(int index) { return m_positions[index]; }

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }

        public void SetColors(Color start, Color end)
        {
            startColor = start;
            endColor = end;
        }

        internal override Bounds ComputeBounds()
        {
            if (m_positions.Length == 0) return base.ComputeBounds();
            Bounds b = new Bounds(m_positions[0], Vector3.zero);
            for (int i = 1; i < m_positions.Length; i++) b.Encapsulate(m_positions[i]);
            return useWorldSpace ? b : LocalToWorld(b);
        }
    }
}
