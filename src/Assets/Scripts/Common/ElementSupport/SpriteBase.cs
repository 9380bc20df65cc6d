using UnityEngine;

/// <summary>
/// A flat rectangle drawn by a MeshRenderer: size (one frame, in pixels) and hot spot (the point of the
/// rectangle, from its lower left corner, that sits at the object's position). Resize builds the mesh;
/// a MeshCollider on that mesh is added when the object has no collider, unless omitColliderAutoCreation
/// is set.
/// </summary>
public class SpriteBase : GameElement
{
	public const string DEFAULT_SHADER = "vexillum/Sprites/Normal";

	[SerializeField]
	protected Vector2 m_size = Vector2.zero;

	[SerializeField]
	protected Vector2 m_hotSpot = Vector2.zero;

	[SerializeField]
	protected bool m_omitColliderAutoCreation = false;

	/// <summary>
	/// The same mesh object is held by the filter and, when present, by the MeshCollider.
	/// </summary>
	protected Mesh m_mesh;

	public override void Awake()
	{
		base.Awake();
		CreateRenderer();
	}

	/// <summary>
	/// Gives the object the mesh filter, renderer and material it is drawn with, when it has none.
	/// </summary>
	protected void CreateRenderer()
	{
		MeshFilter filter = GetComponent<MeshFilter>();
		if (filter == null) {
			filter = gameObject.AddComponent<MeshFilter>();
		}
		if (m_mesh == null) {
			// Reuses a mesh already on the filter, so a mesh set up in the scene or prefab is
			// kept.
			m_mesh = filter.sharedMesh;
			if (m_mesh == null) {
				m_mesh = new Mesh();
				m_mesh.name = name;
				filter.sharedMesh = m_mesh;
			}
		}
		Renderer r = GetComponent<Renderer>();
		// Any existing renderer is kept; only a newly added one has its shadows turned off.
		if (r == null) {
			r = gameObject.AddComponent<MeshRenderer>();
			r.castShadows = false;
			r.receiveShadows = false;
		}
		if (r.sharedMaterial == null) {
			// Shader.Find finds only shaders included in the build.
			r.sharedMaterial = new Material(Shader.Find(DEFAULT_SHADER));
		}
	}

	#region Geometry

	/// <summary>
	/// Setting size or hotSpot does not rebuild the mesh; Resize does.
	/// </summary>
	public Vector2 size
	{
		get { return m_size; }
		set { m_size = value; }
	}

	public float width
	{
		get { return m_size.x; }
		set { m_size.x = value; }
	}

	public float height
	{
		get { return m_size.y; }
		set { m_size.y = value; }
	}

	public Vector2 hotSpot
	{
		get { return m_hotSpot; }
		set { m_hotSpot = value; }
	}

	public void HotSpotToCenter()
	{
		// For example, size (64,32) gives hot spot (32,16), which centres the rectangle on the
		// object.
		m_hotSpot = m_size / 2f;
		Resize();
	}

	public bool omitColliderAutoCreation
	{
		get { return m_omitColliderAutoCreation; }
		set { m_omitColliderAutoCreation = value; }
	}

	/// <summary>
	/// Rebuilds the rectangle from size and hotSpot (a collider on the mesh follows it).
	/// </summary>
	public void Resize()
	{
		// Resize needs the mesh and the filter; this creates them when they are missing.
		CreateRenderer();
		// For example, size (64,32) with hot spot (16,8) spans x from -16 to 48 and y from -8 to
		// 24.
		float left = -m_hotSpot.x;
		float bottom = -m_hotSpot.y;
		float right = m_size.x - m_hotSpot.x;
		float top = m_size.y - m_hotSpot.y;
		m_mesh.vertices = new Vector3[] {
			new Vector3(left, bottom, 0f),
			new Vector3(right, bottom, 0f),
			new Vector3(right, top, 0f),
			new Vector3(left, top, 0f)
		};
		m_mesh.uv = FrameUV();
		// Vertices are set first because uv and triangles must match their count and indices.
		// Triangles 0-2-1 and 0-3-2 are clockwise looking along +z, the side Unity draws as front.
		m_mesh.triangles = new int[] { 0, 2, 1, 0, 3, 2 };
		m_mesh.RecalculateBounds();
		GetComponent<MeshFilter>().sharedMesh = m_mesh;
		FitCollider();
	}

	/// <summary>
	/// Texture coordinates of the corners (lower left, lower right, upper right, upper left).
	/// </summary>
	protected virtual Vector2[] FrameUV()
	{
		return new Vector2[] {
			new Vector2(0f, 0f),
			new Vector2(1f, 0f),
			new Vector2(1f, 1f),
			new Vector2(0f, 1f)
		};
	}

	/// <summary>
	/// Gives the object a MeshCollider (it takes the rectangle mesh, changed in place) when it has no collider.
	/// </summary>
	private void FitCollider()
	{
		Collider existing = GetComponent<Collider>();
		// With omit set, an existing collider is still refitted; only creating one is skipped.
		if (!m_omitColliderAutoCreation && existing == null) {
			gameObject.AddComponent<MeshCollider>();
		} else {
			MeshCollider meshCollider = existing as MeshCollider;
			if (meshCollider != null && meshCollider.sharedMesh == m_mesh) {
				// Setting the mesh again makes the MeshCollider rebuild from the changed vertices;
				// it does not follow changes made in place.
				meshCollider.sharedMesh = null;
				meshCollider.sharedMesh = m_mesh;
			}
		}
	}

	#endregion

	#region Look

	public Material material
	{
		get { return renderer != null ? renderer.sharedMaterial : null; }
		set { renderer.sharedMaterial = value; }
	}

	/// <summary>
	/// Colour of the material (its alpha is replaced by the opacity when drawn).
	/// </summary>
	public Color color
	{
		// Goes through sharedMaterial, so it changes every object that uses the same material.
		get { return material.color; }
		set { material.color = value; }
	}

	#endregion
}
