/*
 * Renders every child of this object on layer 24 with its own orthographic camera into a render
 * texture, and shows that texture on one sprite in the main scene. Awake builds the camera,
 * texture and sprite from the serialized position and size, so those fields must be set before
 * Awake runs. Start can then move the layer and its sprite under the shared static parent, and
 * OnDrawGizmos outlines the screen and the sprite area in the editor.
 */
using UnityEngine;
public class AnimationLayer : MonoBehaviourEx
{
	/// <summary>
	/// Shared by every AnimationLayer; when set before Start, each layer and its sprite are moved
	/// under it.
	/// </summary>
	public static GameObject parent = null;
	[SerializeField]
	private bool m_constructorMode = true;
	[SerializeField]
	private Sprite m_bg;
	[SerializeField]
	private Vector2 m_spritePosition = new Vector2(960f, 540f);
	[SerializeField]
	private Vector2 m_spriteSize = new Vector2(1920f, 1080f);
	private RenderTexture m_renderTexture;
	protected Sprite m_rootSprite;
	protected Camera m_animCamera;
	public virtual void Awake()
	{
		GameObject camGO = new GameObject("3d_cam");
		camGO.transform.parent = transform;
		m_animCamera = camGO.AddComponent<Camera>();
		m_animCamera.orthographic = true;
		// Half the height gives a view m_spriteSize.y units tall: with a 1080-high texture one
		// world unit maps to one texture pixel, and the camera takes the texture's aspect, so
		// 1920x1080 gives a view 1920 units wide.
		m_animCamera.orthographicSize = m_spriteSize.y/2;
		m_animCamera.transform.position = new Vector3(m_spritePosition.x, m_spritePosition.y, -999);
		m_animCamera.far = 2000;
		m_animCamera.clearFlags = CameraClearFlags.SolidColor;
		// Only layer 24 is drawn; SetLayerInChildren below puts the content there.
		m_animCamera.cullingMask = 1 << 24;
		// Cameras render in ascending depth, so this one runs before any camera with a higher
		// depth in the same frame.
		m_animCamera.depth = -10;
		m_renderTexture = new RenderTexture((int) m_spriteSize.x, (int) m_spriteSize.y, 24);
		m_animCamera.targetTexture = m_renderTexture;
		GameObject rootGO = new GameObject("anim_sprite");
		rootGO.transform.parent = transform;
		rootGO.transform.localPosition = new Vector3(m_spritePosition.x, m_spritePosition.y, -900);
		m_rootSprite = rootGO.AddComponent<Sprite>();
		// A hot spot at half the size makes the sprite's position its centre, lined up with the
		// camera's x and y.
		m_rootSprite.hotSpot = new Vector2(m_spriteSize.x/2, m_spriteSize.y/2);
		m_rootSprite.omitColliderAutoCreation = true;
		m_rootSprite.width = m_spriteSize.x;
		m_rootSprite.height = m_spriteSize.y;
		m_rootSprite.Init(Shader.Find("vexillum/Sprites/Normal"), m_renderTexture);
		m_animCamera.rect = new Rect(0,0,1,1);
		if (!m_constructorMode && m_bg != null)
		{
			m_bg.Destroy();
		}
		// Every descendant, including the new camera and sprite objects, goes to layer 24; the
		// sprite is then moved back to layer 0, otherwise the camera would render its own output
		// texture.
		SetLayerInChildren(transform, 24);
		rootGO.layer = 0;
	}
	/// <summary>
	/// Recurses depth-first over all descendants; root itself keeps its layer.
	/// </summary>
	private void SetLayerInChildren(Transform root, int layer)
	{
		if (root.childCount > 0)
		{
			for (int i = 0; i < root.childCount; i++)
			{
				root.GetChild(i).gameObject.layer = layer;
				SetLayerInChildren(root.GetChild(i).transform, layer);
			}
		}
	}
	public virtual void Start()
	{
		if (parent != null)
		{
			transform.parent = parent.transform;
			// After the layer moves under parent, the sprite moves too and becomes a sibling of
			// the layer rather than its child.
			m_rootSprite.transform.parent = parent.transform;
			m_animCamera.transform.parent = transform;
		}
	}
	public void OnDrawGizmos()
	{
		Gizmos.DrawLine(Vector3.zero, new Vector3(App.ScreenWidth, 0, 0));
		Gizmos.DrawLine(new Vector3(App.ScreenWidth, 0, 0), new Vector3(App.ScreenWidth, App.ScreenHeight, 0));
		Gizmos.DrawLine(new Vector3(App.ScreenWidth, App.ScreenHeight, 0), new Vector3(0, App.ScreenHeight, 0));
		Gizmos.DrawLine(new Vector3(0, App.ScreenHeight, 0), Vector3.zero);
		Gizmos.color = Color.magenta;
		// Before Awake, as in edit mode, there is no sprite, so the outline comes from the
		// serialized position and size at z -300; afterwards it follows the sprite, using the hot
		// spot as half extents.
		if (m_rootSprite == null)
		{
			Gizmos.DrawLine(new Vector3(m_spritePosition.x - m_spriteSize.x / 2, m_spritePosition.y - m_spriteSize.y / 2, -300), new Vector3(m_spritePosition.x + m_spriteSize.x / 2, m_spritePosition.y - m_spriteSize.y / 2, -300));
			Gizmos.DrawLine(new Vector3(m_spritePosition.x + m_spriteSize.x / 2, m_spritePosition.y - m_spriteSize.y / 2, -300), new Vector3(m_spritePosition.x + m_spriteSize.x / 2, m_spritePosition.y + m_spriteSize.y / 2, -300));
			Gizmos.DrawLine(new Vector3(m_spritePosition.x + m_spriteSize.x / 2, m_spritePosition.y + m_spriteSize.y / 2, -300), new Vector3(m_spritePosition.x - m_spriteSize.x / 2, m_spritePosition.y + m_spriteSize.y / 2, -300));
			Gizmos.DrawLine(new Vector3(m_spritePosition.x - m_spriteSize.x / 2, m_spritePosition.y + m_spriteSize.y / 2, -300), new Vector3(m_spritePosition.x - m_spriteSize.x / 2, m_spritePosition.y - m_spriteSize.y / 2, -300));
		}
		else
		{
			Gizmos.DrawLine(new Vector3(m_rootSprite.transform.position.x - m_rootSprite.hotSpot.x, m_rootSprite.transform.position.y - m_rootSprite.hotSpot.y, m_rootSprite.transform.position.z), new Vector3(m_rootSprite.transform.position.x + m_rootSprite.hotSpot.x, m_rootSprite.transform.position.y - m_rootSprite.hotSpot.y, m_rootSprite.transform.position.z));
			Gizmos.DrawLine(new Vector3(m_rootSprite.transform.position.x + m_rootSprite.hotSpot.x, m_rootSprite.transform.position.y - m_rootSprite.hotSpot.y, m_rootSprite.transform.position.z), new Vector3(m_rootSprite.transform.position.x + m_rootSprite.hotSpot.x, m_rootSprite.transform.position.y + m_rootSprite.hotSpot.y, m_rootSprite.transform.position.z));
			Gizmos.DrawLine(new Vector3(m_rootSprite.transform.position.x + m_rootSprite.hotSpot.x, m_rootSprite.transform.position.y + m_rootSprite.hotSpot.y, m_rootSprite.transform.position.z), new Vector3(m_rootSprite.transform.position.x - m_rootSprite.hotSpot.x, m_rootSprite.transform.position.y + m_rootSprite.hotSpot.y, m_rootSprite.transform.position.z));
			Gizmos.DrawLine(new Vector3(m_rootSprite.transform.position.x - m_rootSprite.hotSpot.x, m_rootSprite.transform.position.y + m_rootSprite.hotSpot.y, m_rootSprite.transform.position.z), new Vector3(m_rootSprite.transform.position.x - m_rootSprite.hotSpot.x, m_rootSprite.transform.position.y - m_rootSprite.hotSpot.y, m_rootSprite.transform.position.z));
		}
	}
}
