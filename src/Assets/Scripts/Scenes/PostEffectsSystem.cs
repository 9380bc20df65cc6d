using UnityEngine;

/// <summary>
/// Full-screen effects drawn over the camera image (on app_root). The water drop is the punishment
/// for clicking at random in a hidden-object scene: it runs at the given screen point until stopped.
/// Nothing is drawn; the state of the effect is kept.
/// </summary>
public class PostEffectsSystem : MonoBehaviour
{
    private static bool s_waterDropActive = false;
    private static Vector3 s_waterDropPosition = Vector3.zero;

    public static bool waterDropActive
    {
        get { return s_waterDropActive; }
    }

    public static Vector3 waterDropPosition
    {
        get { return s_waterDropPosition; }
    }

    public static void DropWater(Vector3 position)
    {
        s_waterDropPosition = position;
        s_waterDropActive = true;
    }

    public static void StopWaterDrop()
    {
        s_waterDropActive = false;
    }
}
