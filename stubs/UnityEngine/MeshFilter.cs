// Stand-in for Unity: MeshFilter, the component holding an object's mesh.
namespace UnityEngine
{
    public sealed class MeshFilter : Component
    {
        Mesh m_sharedMesh;
        int m_instancedFor;   // instance id of the filter that owns m_sharedMesh as its own copy (0: none)

        // Unity hands out a copy owned by this filter on first access of `mesh`.
        public Mesh mesh
        {
            get
            {
                if (m_instancedFor != GetInstanceID())
                {
                    // The copy takes only these fields; Unity's copy keeps the whole mesh, normals
                    // included.
                    Mesh copy = new Mesh();
                    if (m_sharedMesh != null)
                    {
                        copy.name = m_sharedMesh.name + " Instance";
                        copy.vertices = m_sharedMesh.vertices;
                        copy.uv = m_sharedMesh.uv;
                        copy.triangles = m_sharedMesh.triangles;
                        copy.colors = m_sharedMesh.colors;
                        copy.bounds = m_sharedMesh.bounds;
                    }
                    m_sharedMesh = copy;
                    m_instancedFor = GetInstanceID();
                }
                return m_sharedMesh;
            }
            set
            {
                m_sharedMesh = value;
                m_instancedFor = GetInstanceID();
            }
        }

        public Mesh sharedMesh
        {
            get { return m_sharedMesh; }
            set { m_sharedMesh = value; m_instancedFor = 0; }
        }
    }
}
