/// <summary>
/// Pairs a level name and a zone name with an availability flag.
/// </summary>
public struct PortalsInfo
{
	public string levelName;
	public string zoneName;
	public bool available;
}
