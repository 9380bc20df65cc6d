/*
 * Clickable item in a dressing scene that flies to its shadow slot and attaches to it. On click,
 * StartGoToShadow turns off input and the collider and shows the scene blocker. If the shadow sits
 * above y 0 it flies at once; otherwise it first asks ShadowsPanel to scroll the shadow into view.
 * FlyToShadow records the find in GameState under the prefix plus scene and item names, so Start
 * re-attaches already found items without animation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DressingItem : Sprite
{
	// save this state as completed when items found
	public const string DRESSING_ITEM_FOUND_PREFIX = "dressing_item_found_";

	// on first fly to shadow timr
	public const float TIME_TO_FLY = 1f;

	/// <summary>
	/// Raised on every Ready assignment, even when the value is unchanged.
	/// </summary>
	public event Action<DressingItem> OnChangeReadyState;
	
	[SerializeField] private Sprite m_shadow;

	[SerializeField] private DressingScene m_currentScene;

	[SerializeField] private bool m_ready = true;

	private Vector3 _marginShadow = new Vector3(-8, 8, 0);

	public override void Start()
	{
		base.Start();

		// A found item is attached straight to its shadow and its click is disabled, so it cannot
		// be collected twice.
		if(AlreadyFound)
		{
			m_ignoreMouse = true;
			AttachToShadow();
			scale = Vector2.one;
		}

		m_onLeftMouseClick += StartGoToShadow;
	}

	public void StartGoToShadow(MouseResponder resp)
	{
		resp.ignoreMouse = true;
		m_omitColliderAutoCreation = true;
		Destroy(GetComponent<MeshCollider>());
        m_currentScene.BlockerVisibility = true;

		if (Shadow.globalPos.y > 0) {
			FlyToShadow();
		} else {
            // The callback re-checks the scene, so nothing flies once the item has no scene.
            ShadowsPanel.Instance.ScrollToShowItemShadow(this, delegate() {
                if (m_currentScene != null) {
                    FlyToShadow();
                }
            });
		}
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate (timeDelta);

		// Debug aid. Space toggles a magenta tint; while tinted, the item turns green when its
		// shadow is above y 0, meaning a click would fly directly, and magenta otherwise.
		if (App.CHEATS_ENABLED) {
			if (Input.GetKeyDown(KeyCode.Space)) {
				if (renderer.sharedMaterial.color != Color.white)
					renderer.sharedMaterial.color = Color.white;
				else
					renderer.sharedMaterial.color = Color.magenta;
			}

			if (renderer.sharedMaterial.color == Color.magenta || renderer.sharedMaterial.color == Color.green) {
				if (Shadow.globalPos.y > 0)
					renderer.sharedMaterial.color = Color.green;
				else
					renderer.sharedMaterial.color = Color.magenta;
			}
		}
	}
	
    public void FlyToShadow()
    {
    	// The find is saved before the flight starts, so it counts even if the animation is
    	// interrupted.
    	GameState.Set(DRESSING_ITEM_FOUND_PREFIX + m_currentScene.name + name);

		CurrentScene.PlaySoundMultiShot("common/dressing_ho_find_object");

        FlyToPanel(this, TIME_TO_FLY, m_shadow.transform.position, m_shadow.transform.localScale, delegate(ToolFoundScreen tfs) {
        	AttachToShadow();
            m_currentScene.BlockerVisibility = false;
        });
    }

	/// <summary>
	/// Animates any element along a Bezier curve from its position to targetPos while scaling to
	/// targetScale over time seconds. The z value is set to the target depth first. When time
	/// elapses, any Sprite on the object is hidden and made unclickable before the callback, which
	/// receives null. A particle trail follows the animated transform and is destroyed by its own
	/// timer after the same time.
	/// </summary>
	public static void FlyToPanel(GameElement obj, float time, Vector3 targetPos, Vector3 targetScale, Action<ToolFoundScreen> onFinishCallback)
	{
		obj.Detach();

		float globalZ = targetPos.z;

		obj.z = globalZ;

		// Для HOS-сцены
		Transform animatedParent;
		// For a CompositionSequence, the first element's transform is used as the start point and
		// as the trail parent, falling back to the object itself when it has none.
		if (obj is CompositionSequence) {
			var objects = obj.GetObjects<CompositionElement>(false);
			animatedParent = objects.Count > 0 ? objects[0].transform : obj.transform;
		} else {
			animatedParent = obj.transform;
		}

		List<Vector3> spline = BezierSpline.MakeSimpleSpline(
			animatedParent.position,
			new Vector3(1680, 1080, globalZ),
			targetPos,
			new Vector3(240, 1080, globalZ),
			200);
		
		obj.gameObject.AddComponent<PositionChanger>().Change(spline, 0.0f, time, ChangeType.StartToEnd);
		obj.gameObject.AddComponent<ScaleChanger>().Change(targetScale, 0.0f, time, ChangeType.StartToEnd);

		obj.AddTimer(time, delegate(Timer timer) {
			var s = obj.GetComponent<Sprite>();
			if (s != null) {
				s.Hide();
				s.ignoreMouse = true;
			}
			if (onFinishCallback != null)
				onFinishCallback(null);
		});

		GameObject trailObject = GameObject.Instantiate(Resources.Load("particles/ho_trail"), animatedParent.position, Quaternion.identity) as GameObject;
		trailObject.transform.parent = animatedParent;
		trailObject.transform.localPosition = new Vector3(0, 0, 1);
		trailObject.transform.localScale = new Vector3(1, 1, 1);

		Timer trailTimer = trailObject.AddComponent<Timer>();
		trailTimer.Init(time, delegate(Timer t) {
			GameObject.Destroy(t.gameObject);
		});
	}
	
	/// <summary>
	/// Parents the item to its shadow just in front of it (local z -1) and shows it again after the
	/// fly timer hid it. With the default margin (-8, 8), the shadow is shifted by (4, -4) and then
	/// the item by (-4, 4).
	/// </summary>
	private void AttachToShadow()
	{
		AttachTo(m_shadow);
		transform.localPosition = new Vector3() {z = -1};

		m_shadow.globalPos -= new Vector2(_marginShadow.x/2, _marginShadow.y/2);
		globalPos += new Vector2(_marginShadow.x/2, _marginShadow.y/2);

		// Keeps the item visible regardless of the shadow's opacity.
		ignoreParentOpacity = true;
		
		Show();
	}
	
	// Properties

	public int Index { get; set; }
	public Sprite Shadow
	{
		get
		{
			return m_shadow;
		}
		set
		{
			m_shadow = value;
		}
	}
	public DressingScene CurrentScene
	{
		get
		{
			return m_currentScene;
		}
		set
		{
			m_currentScene = value;
		}
	}

	public bool AlreadyFound
	{
		get
		{
			return GameState.Has(DRESSING_ITEM_FOUND_PREFIX + m_currentScene.name + name);
		}
	}
	public static bool IsAlreadyFound(string sceneName, string itemName)
	{
		return GameState.Has(DRESSING_ITEM_FOUND_PREFIX + sceneName + itemName);
	}

	public bool Ready
	{
		get
		{
			return m_ready;
		}
		set
		{
			m_ready = value;

			if (OnChangeReadyState != null)
				OnChangeReadyState(this);
		}
	}
}
