/// <summary>
/// Holds an object name with a named ready state and its bool value.
/// </summary>
public struct MiniQuestsInfo
{
	public string objectName;
	public string readyStateName;
	public bool readyStateValue;
}
