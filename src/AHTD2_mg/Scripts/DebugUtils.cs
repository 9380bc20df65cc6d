using UnityEngine;

/// <summary>
/// Log helpers of the mini-game and platform libraries, written to Unity's log.
/// </summary>
public static class DebugUtils
{
	public static void Log(string message)
	{
		Debug.Log(message);
	}

	public static void LogError(string message)
	{
		Debug.LogError(message);
	}
}
