/*
 * Rectangular zoom. Child sprites move to layer 20, and a dedicated orthographic camera renders
 * that layer into a render texture the size of zoomSize, shown by a root sprite. The window is
 * offset by PositionShift, while the dimming plane and input blocker are moved back so they stay
 * in place. isPointInside tests the same rectangle, so clicks inside it do not close the zoom.
 * Subclasses choose the size by overriding zoomSize.
 */
using UnityEngine;

public class ZoomSceneSquare : ZoomScene
{
    private RenderTexture m_renderTexture;
    private Sprite m_rootSprite;
  
    /// <summary>
    /// Replaced by zoomSize in Awake and in OnDrawGizmos.
    /// </summary>
    protected Point m_zoomSize = new Point(640, 480);
    
    public ZoomSceneSquare()
    {

    }

    public override void Awake()
    {
        base.Awake();

        // Moves this zoom by the shift, then moves the plane and input blocker back by the same
        // amount so they stay screen-centred.
        y += PositionShift.y;
        x += PositionShift.x;
        m_closeZone.y -= PositionShift.y;
        m_closeZone.x -= PositionShift.x;
        m_inputBlocker.y -= PositionShift.y;
        m_inputBlocker.x -= PositionShift.x;
        
        m_zoomSize = zoomSize;
        
        Sprite[] sprites = GetComponentsInChildren<Sprite>();
        foreach (var sprite in sprites)
        {
            sprite.gameObject.layer = 20;
        }

        var camGo = new GameObject("zoom_cam");
        camGo.transform.parent = transform;

        var camZoom = camGo.AddComponent<Camera>();
        camZoom.orthographic = true;
        // Half the zoom height, so one world unit equals one texture pixel; the default 300×300
        // gives 150.
        camZoom.orthographicSize = m_zoomSize.y / 2;

        // The camera looks at the shifted window centre.
        camZoom.transform.position = new Vector3(App.ScreenWidth / 2f + PositionShift.x, App.ScreenHeight / 2f + PositionShift.y, -999);
        camZoom.far = 11000;

        camZoom.clearFlags = CameraClearFlags.SolidColor;
        camZoom.cullingMask = 1 << 20;
        camZoom.depth = -10;

        m_renderTexture = new RenderTexture(m_zoomSize.x, m_zoomSize.y, 24);
        
        camZoom.targetTexture = m_renderTexture;

        camGo.AddComponent<AlphaFill>();

        var bigSprite = new GameObject("root_sprite");
        bigSprite.transform.parent = transform;
        // Root sprite at the local screen centre, sized to the zoom and hot-spotted at its middle.
        // It shows the render texture and has no collider.
        bigSprite.transform.localPosition = new Vector3(App.ScreenWidth / 2f, App.ScreenHeight / 2f, -900f);

        m_rootSprite = bigSprite.AddComponent<Sprite>();

        m_rootSprite.hotSpot = new Vector2(m_zoomSize.x / 2, m_zoomSize.y / 2);
        m_rootSprite.omitColliderAutoCreation = true;

        m_rootSprite.width = m_zoomSize.x;
        m_rootSprite.height = m_zoomSize.y;

        m_rootSprite.Init(Shader.Find("evnodor/Sprites/Normal"), m_renderTexture);

        camZoom.rect = new Rect(0, 0, 1, 1);
    }

    public override void FadeIn(float to)
    {
        base.FadeIn(to);
        if (m_rootSprite != null)
        {
            m_rootSprite.gameObject.AddComponent<OpacityChanger>().Change(0, to, 0, 0.25f, ChangeType.StartToEnd);
        }
    }

    public override void FadeOut()
    {
        base.FadeOut();
        m_rootSprite.FadeOut();
    }

    /// <summary>
    /// Removes the shift, then tests whether the point lies strictly inside the zoom rectangle
    /// centred on the screen. Example with a 1920×1080 screen, a 300×300 zoom and shift (0, 75):
    /// (960, 615) becomes (960, 540), which lies inside 810..1110 by 390..690. Points on the edge
    /// count as outside.
    /// </summary>
    protected override bool isPointInside(Vector2 point)
    {
        point = new Vector2(point.x - PositionShift.x, point.y - PositionShift.y);
        return point.x < (App.ScreenWidth + m_zoomSize.x)/2 && point.x > (App.ScreenWidth - m_zoomSize.x)/2
            && point.y < (App.ScreenHeight + m_zoomSize.y)/2 && point.y > (App.ScreenHeight - m_zoomSize.y)/2;
    }

    /// <summary>
    /// The render texture created in Awake is released and destroyed here.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        if (m_renderTexture != null)
        {
            m_renderTexture.Release();
            Destroy(m_renderTexture);
            m_renderTexture = null;
        }
    }

	/// <summary>
	/// Reads zoomSize again so the outline uses the subclass size even when Awake has not run. The
	/// outline is centred on the screen without the shift.
	/// </summary>
	void OnDrawGizmos()
	{
        m_zoomSize = zoomSize;

		Gizmos.color = Color.magenta;
		
		Gizmos.DrawLine(new Vector3((App.ScreenWidth - m_zoomSize.x)/2, (App.ScreenHeight - m_zoomSize.y)/2),new Vector3((App.ScreenWidth + m_zoomSize.x)/2, (App.ScreenHeight - m_zoomSize.y)/2));
		Gizmos.DrawLine(new Vector3((App.ScreenWidth + m_zoomSize.x)/2, (App.ScreenHeight - m_zoomSize.y)/2),new Vector3((App.ScreenWidth + m_zoomSize.x)/2, (App.ScreenHeight + m_zoomSize.y)/2));
		Gizmos.DrawLine(new Vector3((App.ScreenWidth + m_zoomSize.x)/2, (App.ScreenHeight + m_zoomSize.y)/2),new Vector3((App.ScreenWidth - m_zoomSize.x)/2, (App.ScreenHeight + m_zoomSize.y)/2));
		Gizmos.DrawLine(new Vector3((App.ScreenWidth - m_zoomSize.x)/2, (App.ScreenHeight + m_zoomSize.y)/2),new Vector3((App.ScreenWidth - m_zoomSize.x)/2, (App.ScreenHeight - m_zoomSize.y)/2));
	}

    /// <summary>
    /// Default size. Subclasses override it to change the camera, texture, sprite and hit area
    /// together.
    /// </summary>
    protected virtual Point zoomSize
    {
        get
        {
            return new Point(300, 300);
        }
    }
}
