/// <summary>
/// The level "19_zoom_flag" (its scene script is not in the tree): its name, for the hints of other levels.
/// </summary>
public static class Scene_19_zoom_flag
{
	public const string NAME = "19_zoom_flag";
}
