using UnityEngine;

public static class ScreenShot
{
    private static RenderTexture s_targetTexture;
    private static Camera s_camera;
    private static int s_cameraInstanceID = -1;

    /// <summary>
    /// Turns the layer name into a single-layer culling mask, so only objects on that layer appear
    /// in the shot.
    /// </summary>
    public static RenderTexture Make(Camera camera, int width, int height, RenderTextureFormat textureFormat, string layerNameForShot = "ScreenShot") {
        return Make(camera, width, height, textureFormat, 1 << LayerMask.NameToLayer(layerNameForShot));
    }

    public static RenderTexture Make(Camera camera, int width, int height, RenderTextureFormat textureFormat, int cullingMask) {
        // One texture with a 16-bit depth buffer is kept and reused; it is recreated only when the
        // requested size or format differs from the cached one.
        if (s_targetTexture == null || s_targetTexture.format != textureFormat || s_targetTexture.width != width || s_targetTexture.height != height)
            s_targetTexture = new RenderTexture(width, height, 16, textureFormat);

        // The hidden camera is rebuilt when it has been destroyed or a different source camera is
        // passed, matched by instance ID.
        if (s_camera == null || camera.GetInstanceID() != s_cameraInstanceID) {
            if (s_camera != null)
                Object.Destroy(s_camera.gameObject);
            s_camera = new GameObject("camera_for_screen_shot").AddComponent<Camera>();
            // Kept inactive so it draws only through the explicit Render call below.
            s_camera.gameObject.SetActive(false);
            s_cameraInstanceID = camera.GetInstanceID();
        }
        s_camera.transform.position = camera.transform.position;
        s_camera.transform.rotation = camera.transform.rotation;
        s_camera.CopyFrom(camera);
        // Set after CopyFrom so the copied settings do not replace the mask and target.
        s_camera.cullingMask = cullingMask;
        s_camera.targetTexture = s_targetTexture;

        s_camera.Render();
        // Callers share this texture, so the next shot with the same size and format overwrites
        // it.
        return s_targetTexture;
    }

    public static RenderTexture Make(int width, int height, RenderTextureFormat textureFormat, string layerNameForShot = "ScreenShot") {
        return Make(App.instance.camera, width, height, textureFormat, layerNameForShot);
    }

    public static RenderTexture Make(RenderTextureFormat textureFormat, string layerNameForShot = "ScreenShot") {
        return Make(App.instance.camera, App.ScreenWidth, App.ScreenHeight, textureFormat, layerNameForShot);
    }

    public static RenderTexture MakeScreenShot(string layerNameForShot = "ScreenShot") {
        return Make(RenderTextureFormat.ARGB32, layerNameForShot);
    }
}
