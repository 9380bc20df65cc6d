using UnityEngine;

/// <summary>
/// Debug information about the running game (on app_root): what the mouse ray hit in the last frame
/// (App fills it when cheats are on) and the global play timer, which runs while s_globalTimerEnabled
/// (menus and the pause stop it).
/// </summary>
public class DebugInformer : MonoBehaviour {

    public static bool s_globalTimerEnabled = true;

    private static float s_globalTime = 0.0f;

    public RaycastHit[] rayHits = new RaycastHit[0];

    /// <summary>
    /// Seconds of play counted while the global timer was enabled.
    /// </summary>
    public static float globalTime {
        get { return s_globalTime; }
    }

    private void Update() {
        if(s_globalTimerEnabled) {
            s_globalTime += Time.deltaTime;
        }
    }
}
