// Stand-in for Unity: MeshRenderer, the renderer of a MeshFilter's mesh or of a TextMesh; its bounds follow what it shows.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
        // A text mesh's renderer always has a material (the one the text would be drawn with).
        internal override Material DefaultMaterial()
        {
            TextMesh text = GetComponent<TextMesh>();
            if (text == null) return null;
            Material m = new Material(Shader.Find("GUI/Text Shader"));
            m.name = "Font Material";
            return m;
        }

        internal override Bounds ComputeBounds()
        {
            TextMesh text = GetComponent<TextMesh>();
            if (text != null)
                return LocalToWorld(text.LocalBounds());
            MeshFilter filter = GetComponent<MeshFilter>();
            if (filter != null && filter.sharedMesh != null)
                return LocalToWorld(filter.sharedMesh.bounds);
            return base.ComputeBounds();
        }
    }
}
