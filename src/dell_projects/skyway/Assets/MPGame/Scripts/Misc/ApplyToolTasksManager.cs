/// <summary>
/// Records a zone name, a tool name and whether that pairing is available.
/// </summary>
public struct ApplyToolTasksInfo
{
	public string zoneName;
	public string toolName;
	public bool available;
}
