// Stand-in for Unity: Renderer, the component that would draw an object (keeps its materials, flags and world bounds).
namespace UnityEngine
{
    public class Renderer : Component
    {
        bool m_enabled = true;
        Material m_sharedMaterial;
        int m_instancedFor;   // instance id of the renderer that owns m_sharedMaterial as its own copy (0: none)

        public bool enabled
        {
            get { return m_enabled; }
            set { m_enabled = value; }
        }

        public bool castShadows { get; set; } = true;
        public bool receiveShadows { get; set; } = true;

        // The material this renderer would draw with when none was given (none for a plain renderer).
        internal virtual Material DefaultMaterial() { return null; }

        public Material sharedMaterial
        {
            get
            {
                if (m_sharedMaterial == null)
                {
                    Material def = DefaultMaterial();
                    if (def != null) m_sharedMaterial = def;
                }
                return m_sharedMaterial;
            }
            set
            {
                m_sharedMaterial = value;
                m_instancedFor = 0;
            }
        }

        // Unity: the first access makes a copy of the shared material that belongs to this renderer
        // (a copy made by Instantiate makes its own on its first access).
        public Material material
        {
            get
            {
                if (m_instancedFor != GetInstanceID() || m_sharedMaterial == null)
                {
                    Material source = sharedMaterial;
                    Material copy = source != null ? new Material(source) : new Material(Shader.Find("Diffuse"));
                    copy.name = (source != null ? source.name : "Default-Diffuse") + " (Instance)";
                    m_sharedMaterial = copy;
                    m_instancedFor = GetInstanceID();
                }
                return m_sharedMaterial;
            }
            set
            {
                m_sharedMaterial = value;
                m_instancedFor = GetInstanceID();
            }
        }

        public Material[] sharedMaterials
        {
            get
            {
                Material m = sharedMaterial;
                return m == null ? new Material[0] : new Material[] { m };
            }
            set { sharedMaterial = value != null && value.Length > 0 ? value[0] : null; }
        }

        public Material[] materials
        {
            get { return new Material[] { material }; }
            set { material = value != null && value.Length > 0 ? value[0] : null; }
        }

        // World-space, axis-aligned bounds of what this renderer draws.
        public Bounds bounds { get { return ComputeBounds(); } }

        internal virtual Bounds ComputeBounds()
        {
            return new Bounds(transform.position, Vector3.zero);
        }

        // The world-space box around a local-space box, through the object's transform.
        internal Bounds LocalToWorld(Bounds local)
        {
            Matrix4x4 m = transform.localToWorldMatrix;
            Vector3 mn = local.min, mx = local.max;
            Bounds world = new Bounds(m.MultiplyPoint3x4(mn), Vector3.zero);
            for (int i = 1; i < 8; i++)
            {
                Vector3 corner = new Vector3((i & 1) != 0 ? mx.x : mn.x, (i & 2) != 0 ? mx.y : mn.y, (i & 4) != 0 ? mx.z : mn.z);
                world.Encapsulate(m.MultiplyPoint3x4(corner));
            }
            return world;
        }
    }
}
