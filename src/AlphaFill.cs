using UnityEngine;

/// <summary>
/// Put on the camera of a round or square zoom, which draws into a render texture: after the camera
/// has drawn, the alpha of the texture is filled to opaque, so that the zoom shows the picture without
/// holes where the drawn sprites were transparent. Nothing is drawn by the stand-in renderer, so there
/// is nothing to fill.
/// </summary>
public class AlphaFill : MonoBehaviour
{
    private void OnPostRender()
    {
    }
}
