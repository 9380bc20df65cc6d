/// <summary>
/// The level "20_zoom_market" (its scene script is not in the tree): its name, for the hints of other levels.
/// </summary>
public static class Scene_20_zoom_market
{
	public const string NAME = "20_zoom_market";
}
