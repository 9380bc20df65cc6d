/// <summary>
/// A default value has null names and available set to false.
/// </summary>
public struct ZoomsInfo
{
	public string zoomName;//название зума
	public string zoneName;//название зоны
	public bool available;//доступен?
}
