using UnityEngine;

/// <summary>
/// The game's input: Unity's mouse and keys, plus the touch gestures of the touch-screen builds
/// (pinch zoom, multi-finger taps). Scripts in the global namespace reach Unity's input through it.
/// Without a touch screen there are no touches, so no gesture is ever reported.
/// </summary>
public static class Input {

    private static readonly Vector2[] s_noTouches = new Vector2[0];

    #region Unity input

    public static Vector3 mousePosition {
        get { return UnityEngine.Input.mousePosition; }
    }

    public static int touchCount {
        get { return UnityEngine.Input.touchCount; }
    }

    public static bool GetMouseButton(int button) {
        return UnityEngine.Input.GetMouseButton(button);
    }

    public static bool GetMouseButtonDown(int button) {
        return UnityEngine.Input.GetMouseButtonDown(button);
    }

    public static bool GetMouseButtonUp(int button) {
        return UnityEngine.Input.GetMouseButtonUp(button);
    }

    public static bool GetKeyDown(KeyCode key) {
        return UnityEngine.Input.GetKeyDown(key);
    }

    public static bool GetKeyUp(KeyCode key) {
        return UnityEngine.Input.GetKeyUp(key);
    }

    #endregion

    #region Gestures

    /// <summary>
    /// Positions of the touches of the last multi-tap, in the order the fingers came down.
    /// </summary>
    public static Vector2[] touchPositions {
        get {
            Touch[] touches = UnityEngine.Input.touches;
            if(touches.Length == 0) {
                return s_noTouches;
            }
            Vector2[] positions = new Vector2[touches.Length];
            for(int i = 0; i < touches.Length; ++i) {
                positions[i] = touches[i].position;
            }
            return positions;
        }
    }

    /// <summary>
    /// True when tapCount taps of fingersCount fingers have just been made
    /// (phase -1: any phase of the touches).
    /// </summary>
    public static bool MultiTap(int fingersCount, int tapCount, int phase) {
        Touch[] touches = UnityEngine.Input.touches;
        if(touches.Length != fingersCount) {
            return false;
        }
        foreach(Touch t in touches) {
            if(t.tapCount < tapCount || (phase != -1 && (int)t.phase != phase)) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Two-finger pinch: factor is the change of the distance between the fingers since the last frame
    /// (1 = no change).
    /// </summary>
    public static bool ZoomGestur(out float factor) {
        float delta;
        return ZoomGestur(out factor, out delta);
    }

    /// <summary>
    /// Two-finger pinch: factor as above, delta the change of the angle between the fingers in degrees.
    /// </summary>
    public static bool ZoomGestur(out float factor, out float delta) {
        factor = 1.0f;
        delta = 0.0f;

        Touch[] touches = UnityEngine.Input.touches;
        if(touches.Length != 2) {
            return false;
        }
        if(touches[0].phase != TouchPhase.Moved && touches[1].phase != TouchPhase.Moved) {
            return false;
        }

        Vector2 now = touches[1].position - touches[0].position;
        Vector2 before = (touches[1].position - touches[1].deltaPosition) - (touches[0].position - touches[0].deltaPosition);
        if(before.magnitude <= 0.0f) {
            return false;
        }
        factor = now.magnitude / before.magnitude;
        delta = Mathf.DeltaAngle(Mathf.Atan2(before.y, before.x) * Mathf.Rad2Deg, Mathf.Atan2(now.y, now.x) * Mathf.Rad2Deg);
        return true;
    }

    #endregion
}
