// Stand-in for Unity: Font, a text font asset (a placeholder with its own material).
namespace UnityEngine
{
    public sealed class Font : Object
    {
        Material m_material;

        public Font()
        {
            name = "";
        }

        public Font(string name)
        {
            this.name = name;
        }

        public Material material
        {
            get
            {
                if (m_material == null)
                {
                    m_material = new Material(Shader.Find("GUI/Text Shader"));
                    m_material.name = "Font Material";
                }
                return m_material;
            }
            set { m_material = value; }
        }
    }
}
