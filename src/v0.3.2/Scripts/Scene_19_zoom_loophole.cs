/// <summary>
/// The level "19_zoom_loophole" (its scene script is not in the tree): its name, for the hints of other levels.
/// </summary>
public static class Scene_19_zoom_loophole
{
	public const string NAME = "19_zoom_loophole";
}
