/// <summary>
/// Enumerates type of program change of value.
/// </summary>
public enum ChangeType : int
{
	/// <summary>
	/// Start to end change type.
	/// </summary>
	StartToEnd,
	/// <summary>
	/// Cyclyc start to end change type.
	/// </summary>
	StartToEndCycled,
	/// <summary>
	/// PingPong change type.
	/// </summary>
	PingPong,
	/// <summary>
	/// Cyclic PingPong change type.
	/// </summary>
	PingPongCycled,
	/// <summary>
	/// End to start change type.
	/// </summary>
	EndToStart,
	/// <summary>
	/// Cyclic end to start change type.
	/// </summary>
	EndToStartCycled,
	/// <summary>
	/// Hasn't any changes.
	/// </summary>
	None,
}
