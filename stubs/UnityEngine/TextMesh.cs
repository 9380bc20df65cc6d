// Stand-in for Unity: TextMesh, 3D text; nothing is drawn, but its MeshRenderer's bounds are an estimate of the text's size.
using System.Text.RegularExpressions;

namespace UnityEngine
{
    [RequireComponent(typeof(MeshRenderer))]
    public sealed class TextMesh : Component
    {
        static readonly Regex s_richTextTag = new Regex("</?(b|i|size|color|material|quad)(=[^>]*)?>", RegexOptions.IgnoreCase);

        public string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public float characterSize { get; set; } = 1f;
        public float lineSpacing { get; set; } = 1f;
        public float offsetZ { get; set; }
        public TextAnchor anchor { get; set; } = TextAnchor.UpperLeft;
        public TextAlignment alignment { get; set; } = TextAlignment.Left;
        public float tabSize { get; set; } = 4f;
        public bool richText { get; set; } = true;
        public Color color { get; set; } = Color.white;

        // The text's box in local space: a character is half as wide as the font size, a line as high;
        // placed around the object's origin as the anchor says.
        internal Bounds LocalBounds()
        {
            string s = text ?? "";
            if (richText) s = s_richTextTag.Replace(s, "");
            string[] lines = s.Replace("\r\n", "\n").Split('\n');
            int longest = 0;
            foreach (string line in lines)
            {
                int n = 0;
                foreach (char c in line) n += c == '\t' ? (int)tabSize : 1;
                if (n > longest) longest = n;
            }
            float size = (fontSize > 0 ? fontSize : 10) * characterSize;
            float w = longest * size * 0.5f;
            float h = s.Length == 0 ? 0f : size * (1f + (lines.Length - 1) * lineSpacing);

            float left, top;
            switch (anchor)
            {
                case TextAnchor.UpperLeft: case TextAnchor.MiddleLeft: case TextAnchor.LowerLeft: left = 0f; break;
                case TextAnchor.UpperRight: case TextAnchor.MiddleRight: case TextAnchor.LowerRight: left = -w; break;
                default: left = -w / 2f; break;
            }
            switch (anchor)
            {
                case TextAnchor.UpperLeft: case TextAnchor.UpperCenter: case TextAnchor.UpperRight: top = 0f; break;
                case TextAnchor.LowerLeft: case TextAnchor.LowerCenter: case TextAnchor.LowerRight: top = h; break;
                default: top = h / 2f; break;
            }
            return new Bounds(new Vector3(left + w / 2f, top - h / 2f, offsetZ), new Vector3(w, h, 0f));
        }
    }
}
