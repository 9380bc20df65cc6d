using UnityEngine;

/// <summary>
/// The game's log lines, written to Unity's log.
/// </summary>
public static class LOG {

    public static void Log(string message) {
        Debug.Log(message);
    }

    public static void LogWarning(string message) {
        Debug.LogWarning(message);
    }

    public static void LogError(string message) {
        Debug.LogError(message);
    }
}
