// Stand-in for Unity: Material, a shader plus its named properties (colour, textures, floats); nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        Color m_color = Color.white;
        Texture m_mainTexture;
        // Other named properties; the dictionaries belong to the material whose id is m_propertiesOwner
        // (a copy made by Instantiate takes its own before changing them).
        Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
        Dictionary<string, float> m_floats = new Dictionary<string, float>();
        Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
        int m_propertiesOwner;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = "";
            m_propertiesOwner = GetInstanceID();
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_color = source.m_color;
            m_mainTexture = source.m_mainTexture;
            m_colors = new Dictionary<string, Color>(source.m_colors);
            m_floats = new Dictionary<string, float>(source.m_floats);
            m_textures = new Dictionary<string, Texture>(source.m_textures);
            m_propertiesOwner = GetInstanceID();
        }

        void OwnProperties()
        {
            if (m_propertiesOwner == GetInstanceID()) return;
            m_colors = new Dictionary<string, Color>(m_colors);
            m_floats = new Dictionary<string, float>(m_floats);
            m_textures = new Dictionary<string, Texture>(m_textures);
            m_propertiesOwner = GetInstanceID();
        }

        public Shader shader { get; set; }

        public Color color
        {
            get { return m_color; }
            set { m_color = value; }
        }

        public Texture mainTexture
        {
            get { return m_mainTexture; }
            set { m_mainTexture = value; }
        }

        // A colour never set reads as white (the default of Unity's colour properties).
        public Color GetColor(string propertyName)
        {
            if (propertyName == "_Color") return m_color;
            Color c;
            return m_colors.TryGetValue(propertyName, out c) ? c : Color.white;
        }
        public void SetColor(string propertyName, Color color)
        {
            if (propertyName == "_Color")
            {
                m_color = color;
                return;
            }
            OwnProperties();
            m_colors[propertyName] = color;
        }

        public float GetFloat(string propertyName)
        {
            float f;
            return m_floats.TryGetValue(propertyName, out f) ? f : 0f;
        }
        public void SetFloat(string propertyName, float value)
        {
            OwnProperties();
            m_floats[propertyName] = value;
        }

        public Texture GetTexture(string propertyName)
        {
            if (propertyName == "_MainTex") return m_mainTexture;
            Texture t;
            return m_textures.TryGetValue(propertyName, out t) ? t : null;
        }
        public void SetTexture(string propertyName, Texture texture)
        {
            if (propertyName == "_MainTex")
            {
                m_mainTexture = texture;
                return;
            }
            OwnProperties();
            m_textures[propertyName] = texture;
        }

        public bool HasProperty(string propertyName)
        {
            // Here HasProperty never looks at the shader: _Color and _MainTex always count, and so
            // does any name once a value is set for it. Unity answers from the properties the
            // shader declares, so results differ when the shader lacks a property or one was never
            // set.
            return propertyName == "_Color" || propertyName == "_MainTex"
                || m_colors.ContainsKey(propertyName) || m_floats.ContainsKey(propertyName) || m_textures.ContainsKey(propertyName);
        }
    }
}
