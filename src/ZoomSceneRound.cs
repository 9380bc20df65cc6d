/*
 * Round zoom. Child sprites move to layer 20, and a dedicated orthographic camera renders that
 * layer into a 450×450 render texture. That texture is drawn on a 50-vertex disc at the screen
 * centre, under a round border that carries a close button. The fades extend the base ones to the
 * disc and the border, and OnDestroy frees the texture, material and mesh created in Awake.
 */
using UnityEngine;

public class ZoomSceneRound : ZoomScene
{
    RenderTexture m_renderTexture;
    Material m_material;
    Mesh m_mesh;
    GameObject m_bigSprite;
    GameObject m_zoomBorder;

    static Texture s_borderTexture = null;
    static Texture s_closeButtonTexture = null;

    public ZoomSceneRound()
    {
    }

    public override void Awake()
    {
        // Set before base.Awake so the shared setup already sees no offset.
        PositionShift = Vector2.zero;
        base.Awake();
 

        Sprite[] sprites = GetComponentsInChildren<Sprite>();
        foreach (var sprite in sprites)
        {
            sprite.gameObject.layer = 20;
        }

        var camGo = new GameObject("zoom_cam");
        camGo.transform.parent = transform;
        
        var camZoom = camGo.AddComponent<Camera>();
        camZoom.orthographic = true;
        // Half of the 450-pixel texture height, so one world unit maps to one texture pixel.
        camZoom.orthographicSize = 225;

        camZoom.transform.position = new Vector3(App.ScreenWidth / 2, App.ScreenHeight / 2, -999);
        camZoom.far = 11000;

        camZoom.clearFlags = CameraClearFlags.SolidColor;
        // Only layer 20 is rendered, and depth -10 makes this camera draw before cameras with
        // higher depth.
        camZoom.cullingMask = 1 << 20;
        camZoom.depth = -10;

        // Square 450×450 target with a 24-bit depth buffer; aspect 1 matches it.
        m_renderTexture = new RenderTexture(450, 450, 24);
        camZoom.aspect = 1;
        
        camZoom.targetTexture = m_renderTexture;

        camGo.AddComponent<AlphaFill>();
        
        m_bigSprite = new GameObject("root_sprite");
        m_bigSprite.transform.parent = transform;
        m_bigSprite.transform.localPosition = new Vector3(App.ScreenWidth / 2, App.ScreenHeight / 2, -900f);

		MeshFilter meshfil = m_bigSprite.AddComponent<MeshFilter>(); 
		Mesh mesh = new Mesh();
		m_mesh = mesh;
        
		// Disc outline with radius 225, which fills the 450-pixel texture. Vertex i sits at angle
		// i/50·2π, and its UV maps the unit circle into the 0..1 range. For example, i = 0 gives
		// position (225, 0) and UV (1, 0.5).
		int vertexCount = 50;
		
		float radius = 225;
		
		var vertices = new Vector3[vertexCount];
		var uv = new Vector2[vertexCount];
		
		for (var i = 0; i < vertexCount; i++ )
		{
			var a = 1.0f*i/vertexCount*2*Mathf.PI;
			var cos = Mathf.Cos(a);
			var sin = Mathf.Sin(a);
			vertices[i] = (new Vector2(radius*cos,radius*sin));
			uv[i] = new Vector2(0.5f*(1+cos),0.5f*(1+sin));
		}
		mesh.vertices = vertices;
		mesh.uv = uv;
		
		// Triangle fan from vertex 0: the 48 triangles (0,1,2), (0,2,3) … (0,48,49) cover the
		// 50-sided polygon.
		var trianglesCount = vertexCount - 2;
		var triangles = new int[trianglesCount*3];
		for (var i = 0; i < trianglesCount; i++)
		{
			triangles[i*3] = 0;
			triangles[i*3+1] = i + 1;
			triangles[i*3+2] = i + 2;
		}
		mesh.triangles = triangles;
		mesh.RecalculateBounds();
		var bounds = mesh.bounds;
		// Bounds centre is forced to the origin, which is the disc centre.
		bounds.center = Vector3.zero;
		mesh.bounds = bounds;
		meshfil.mesh = mesh;
		
        MeshRenderer meshren = m_bigSprite.AddComponent<MeshRenderer>();
        m_material = new Material(Shader.Find("evnodor/Sprites/Normal"));
        meshren.material = m_material;
        
        // When GlobalHint.NeedCollectGameInfo is set, the disc gets no render texture.
        if (!GlobalHint.NeedCollectGameInfo)
        {
            meshren.material.mainTexture = m_renderTexture;
        }
        
        m_zoomBorder = new GameObject("zoom_border");
        m_zoomBorder.transform.parent = transform;

        Sprite bg = m_zoomBorder.AddComponent<Sprite>();
        bg.ignoreMouse = true;

        // Cached in a static field, so the texture is loaded once and shared by every round zoom.
        if (s_borderTexture == null)
        {
            s_borderTexture = WebPTexturesCache.GetTextureEx("gui/zoom/zoom_round");
        }

        bg.Init(null, s_borderTexture);
        
        // The border is 497×482 with its hot spot in the middle. It is placed at a fixed world
        // position at z -990, in front of the disc at -900.
        bg.size = new Vector2(497, 482);
        bg.hotSpot = new Vector2(245.5f, 238f);
        bg.Resize();
		
        m_zoomBorder.transform.position = new Vector3(957.2f, 537.1143f, -990f);
        


        if (s_closeButtonTexture == null)
        {
            s_closeButtonTexture = WebPTexturesCache.GetTextureEx("gui/zoom/round_close_button");
        }
		
		m_bigSprite.AddComponent<GameElement>();

        // Button clicks call Close with the button as responder, so the pointer-inside test does
        // not apply. The button is a child of the border and moves with it.
        m_closeButton = Button.Create("close_button", null, s_closeButtonTexture, new Vector2(58, 64));
        m_closeButton.onMouseClick = Close;
        m_closeButton.onMouseEnter += ((MouseResponder resp) => {
            PlaySound("common/mouse_enter", false);
        });
        m_closeButton.onMouseDown += ((MouseResponder resp) => {
            PlaySound("common/mouse_down", false);
        });
        m_closeButton.transform.parent = m_zoomBorder.transform;
        m_closeButton.transform.localPosition = new Vector3(181.2966f, 149.6685f, -10f);
    }
    
    public override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Disc and border fade from their current opacity to 0 over 0.5 s, alongside the base parts.
    /// </summary>
    public override void FadeOut()
    {
        base.FadeOut();
        m_bigSprite.gameObject.AddComponent<OpacityChanger>().Change(m_bigSprite.GetComponent<GameElement>().opacity, 0, 0, 0.5f, ChangeType.StartToEnd);
        m_zoomBorder.gameObject.AddComponent<OpacityChanger>().Change(m_zoomBorder.GetComponent<GameElement>().opacity, 0, 0, 0.5f, ChangeType.StartToEnd);
    }

    /// <summary>
    /// Disc and border fade in over 0.25 s, against 0.5 s for the base parts.
    /// </summary>
    public override void FadeIn(float to)
    {
        base.FadeIn(to);
        if (m_bigSprite != null)
        {
            m_bigSprite.gameObject.AddComponent<OpacityChanger>().Change(0, to, 0, 0.25f, ChangeType.StartToEnd);
        }
        if (m_zoomBorder != null)
        {
            m_zoomBorder.gameObject.AddComponent<OpacityChanger>().Change(0, to, 0, 0.25f, ChangeType.StartToEnd);
        }
    }

	/// <summary>
	/// The texture, material and mesh were created with new in Awake and are not freed along with
	/// the GameObject, so they are released and destroyed here.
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
		if (m_material != null)
		{
			Destroy(m_material);
			m_material = null;
		}
		if (m_mesh != null)
		{
			Destroy(m_mesh);
			m_mesh = null;
		}
	}

	/// <summary>
	/// Editor outline of the disc: 51 points, the last equal to the first, give 50 segments around
	/// the screen centre at radius 225.
	/// </summary>
	void OnDrawGizmos()
	{
		Gizmos.color = Color.magenta;

		var lines = 50;
		
		var center = new Vector2(App.ScreenWidth / 2, App.ScreenHeight / 2);
		
		var radius = 225;

		Vector3 last = Vector3.zero;
		for (var i = 0; i <= lines; i++ )
		{
			var a = 1.0f*i/lines*2*Mathf.PI;
			var point = (Vector3)(center + new Vector2(radius*Mathf.Cos(a),radius*Mathf.Sin(a)));

			if (i > 0) {
				Gizmos.DrawLine(last,point);
			}

			last = point;
		}
	}
}
