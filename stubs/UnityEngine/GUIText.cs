// Stand-in for Unity: GUIText, screen-space text (only for the Component.guiText shortcut; the game does not use it).
namespace UnityEngine
{
    public sealed class GUIText : Behaviour
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public TextAnchor anchor { get; set; } = TextAnchor.UpperLeft;
        public TextAlignment alignment { get; set; } = TextAlignment.Left;
        public Color color { get; set; } = Color.white;
    }
}
