using UnityEngine;

/// <summary>
/// A textured rectangle. The texture may be a sheet of frames (colsCount x rowsCount cells, read left to
/// right, top to bottom); frame is the one shown, and PlayAnimation steps through the frames at FPS.
/// An animation set in autoPlayType starts with the sprite. A sprite whose texture is a movie plays it
/// with PlayVideo.
/// </summary>
public class Sprite : SpriteBase
{
	[SerializeField]
	protected Texture m_texture;

	[SerializeField]
	protected int m_colsCount = 1;

	[SerializeField]
	protected int m_rowsCount = 1;

	[SerializeField]
	protected int m_framesCount = 1;

	[SerializeField]
	protected int m_frame = 0;

	[SerializeField]
	protected float m_FPS = 24f;

	[SerializeField]
	protected ChangeType m_autoPlayType = ChangeType.None;

	[SerializeField]
	protected bool m_hitTestBoundsOnly = false;

	[SerializeField]
	private string m_hdTexturePath;

	[SerializeField]
	private string m_webpTexturePath = string.Empty;

	protected FrameChanger m_frameChanger;

	/// <summary>
	/// A sprite placed with a texture and no size takes one frame of its texture, as Init sizes it.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
		if (m_size == Vector2.zero && m_texture != null) {
			FitToFrame();
			Resize();
		}
	}

	public virtual void Start()
	{
		if (m_autoPlayType != ChangeType.None) {
			PlayAnimation(m_autoPlayType);
		}
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);
		if (m_frameChanger != null) {
			int f = m_frameChanger.DoUpdate(m_frame, timeDelta);
			if (f != m_frame) {
				frame = f;
			}
		}
	}

	/// <summary>
	/// Sets the material (shader; the default sprite shader when null) and the texture; the size becomes
	/// the size of one frame of the texture.
	/// </summary>
	public void Init(Shader shader, Texture texture)
	{
		CreateRenderer();
		renderer.sharedMaterial = new Material(shader != null ? shader : Shader.Find(DEFAULT_SHADER));
		this.texture = texture;
		FitToFrame();
		Resize();
	}

	#region Creation

	public static Sprite Create(string name, Shader shader, Texture texture)
	{
		GameObject go = new GameObject(name);
		Sprite sprite = go.AddComponent<Sprite>();
		sprite.Init(shader, texture);
		return sprite;
	}

	public static Sprite Create(string name, Shader shader, Texture texture, Vector2 size)
	{
		Sprite sprite = Create(name, shader, texture);
		sprite.size = size;
		sprite.Resize();
		return sprite;
	}

	public static Sprite Create(string name, Shader shader, Texture texture, Vector2 hotSpot, Vector2 size)
	{
		Sprite sprite = Create(name, shader, texture);
		sprite.hotSpot = hotSpot;
		sprite.size = size;
		sprite.Resize();
		return sprite;
	}

	/// <summary>
	/// A copy of this sprite beside it (same parent, place, look and frames).
	/// </summary>
	public Sprite Clone()
	{
		GameObject go = new GameObject(name + "(clone)");
		go.transform.parent = transform.parent;
		go.transform.localPosition = transform.localPosition;
		go.transform.localScale = transform.localScale;
		go.transform.localRotation = transform.localRotation;

		Sprite sprite = go.AddComponent<Sprite>();
		sprite.Init(material.shader, texture);
		sprite.material.color = material.color;
		sprite.m_colsCount = m_colsCount;
		sprite.m_rowsCount = m_rowsCount;
		sprite.width = width;
		sprite.height = height;
		sprite.hotSpot = hotSpot;
		sprite.framesCount = framesCount;
		sprite.frame = frame;
		sprite.FPS = FPS;
		sprite.gameObject.layer = gameObject.layer;
		sprite.autoPlayType = autoPlayType;
		sprite.enabled = enabled;
		sprite.Resize();
		sprite.visible = visible;
		return sprite;
	}

	public override GameElement CloneElement()
	{
		return Clone();
	}

	#endregion

	#region Texture

	public Texture texture
	{
		get { return m_texture; }
		set
		{
			m_texture = value;
			CreateRenderer();
			renderer.sharedMaterial.mainTexture = value;
		}
	}

	public string hdTexturePath
	{
		get { return m_hdTexturePath; }
		set { m_hdTexturePath = value; }
	}

	public string webpTexturePath
	{
		get { return m_webpTexturePath; }
		set { m_webpTexturePath = value; }
	}

	/// <summary>
	/// Takes the texture from webpTexturePath; the size becomes one frame of it.
	/// </summary>
	public void loadWebPTexture()
	{
		Texture2D tex = WebPTexturesCache.GetTextureEx(m_webpTexturePath);
		if (tex != null) {
			texture = tex;
			FitToFrame();
		}
	}

	/// <summary>
	/// Back to the sprite's own texture (the one at webpTexturePath, none without it).
	/// </summary>
	public void resetTexture()
	{
		if (!string.IsNullOrEmpty(m_webpTexturePath)) {
			loadWebPTexture();
			Resize();
		} else {
			texture = null;
		}
	}

	/// <summary>
	/// Hits are tested against the sprite's rectangle only.
	/// </summary>
	public bool hitTestBoundsOnly
	{
		get { return m_hitTestBoundsOnly; }
		set { m_hitTestBoundsOnly = value; }
	}

	#endregion

	#region Frames

	public int colsCount
	{
		get { return m_colsCount; }
		set
		{
			m_colsCount = Mathf.Max(1, value);
			m_framesCount = m_colsCount * m_rowsCount;
			FitToFrame();
		}
	}

	public int rowsCount
	{
		get { return m_rowsCount; }
		set
		{
			m_rowsCount = Mathf.Max(1, value);
			m_framesCount = m_colsCount * m_rowsCount;
			FitToFrame();
		}
	}

	public int framesCount
	{
		get { return m_framesCount; }
		set { m_framesCount = value; }
	}

	public int frame
	{
		get { return m_frame; }
		set
		{
			m_frame = Mathf.Clamp(value, 0, Mathf.Max(0, m_framesCount - 1));
			if (m_mesh != null) {
				m_mesh.uv = FrameUV();
			}
		}
	}

	public float FPS
	{
		get { return m_FPS; }
		set { m_FPS = value; }
	}

	/// <summary>
	/// Animation started with the sprite (None: no animation).
	/// </summary>
	public ChangeType autoPlayType
	{
		get { return m_autoPlayType; }
		set { m_autoPlayType = value; }
	}

	/// <summary>
	/// Size of one frame of the texture.
	/// </summary>
	public void FitToFrame()
	{
		if (m_texture != null) {
			m_size = new Vector2((float)m_texture.width / m_colsCount, (float)m_texture.height / m_rowsCount);
		}
	}

	protected override Vector2[] FrameUV()
	{
		int col = m_frame % m_colsCount;
		int row = m_frame / m_colsCount;
		float u0 = (float)col / m_colsCount;
		float u1 = (float)(col + 1) / m_colsCount;
		float v1 = 1f - (float)row / m_rowsCount;
		float v0 = 1f - (float)(row + 1) / m_rowsCount;
		return new Vector2[] {
			new Vector2(u0, v0),
			new Vector2(u1, v0),
			new Vector2(u1, v1),
			new Vector2(u0, v1)
		};
	}

	/// <summary>
	/// Steps through all frames at FPS, from the current frame, as type says; the returned changer tells
	/// when a non-cyclic animation ends (onFinish).
	/// </summary>
	public FrameChanger PlayAnimation(ChangeType type)
	{
		if (m_frameChanger == null) {
			m_frameChanger = new FrameChanger();
		}
		m_frameChanger.Stop();
		m_frameChanger.onFinish = null;
		m_frameChanger.startFrame = 0;
		m_frameChanger.endFrame = Mathf.Max(0, m_framesCount - 1);
		m_frameChanger.fps = m_FPS;
		m_frameChanger.mode = type;
		m_frameChanger.Play();
		return m_frameChanger;
	}

	public FrameChanger PlayAnimation()
	{
		return PlayAnimation(ChangeType.StartToEnd);
	}

	public void StopAnimation()
	{
		if (m_frameChanger != null) {
			m_frameChanger.Stop();
		}
	}

	#endregion

	#region Video

	/// <summary>
	/// Plays the movie the sprite shows (when its texture is a movie).
	/// </summary>
	public void PlayVideo(bool loop)
	{
		MovieTexture movie = m_texture as MovieTexture;
		if (movie != null) {
			movie.loop = loop;
			movie.Play();
		}
	}

	public void PauseVideo()
	{
		MovieTexture movie = m_texture as MovieTexture;
		if (movie != null) {
			movie.Pause();
		}
	}

	public void StopVideo()
	{
		MovieTexture movie = m_texture as MovieTexture;
		if (movie != null) {
			movie.Stop();
		}
	}

	#endregion
}
