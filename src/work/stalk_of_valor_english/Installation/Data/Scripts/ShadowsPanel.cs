using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The panel of silhouettes of a dressing hidden-object scene (level "shadows_panel"): the shadow of every item
/// to find is put in a slot of the panel, rows of slots one under the other; only the top row of the strip is
/// on screen, the others are below the screen edge until the strip is scrolled to them. A found item flies to
/// its shadow; the set is complete when every item of the scene is found.
/// </summary>
public class ShadowsPanel : GenericPanel<ShadowsPanel>
{
	private const float SCROLL_SPEED = 600.0f;

	// the slots take the place of the hidden-object panel's task list
	[SerializeField]
	private Vector2 m_firstSlot = new Vector2(664.0f, 76.0f);
	[SerializeField]
	private float m_slotWidth = 128.0f;
	[SerializeField]
	private float m_rowHeight = 152.0f;
	[SerializeField]
	private int m_slotsInRow = 6;

	private Transform m_slots;
	private DressingScene m_scene;
	private List<DressingItem> m_items = new List<DressingItem>();
	private float m_scrollTarget = 0.0f;
	private Action m_onScrolled;

	public static ShadowsPanel Instance
	{
		get { return s_instance; }
	}

	/// <summary>
	/// True when every item of the current dressing scene has been found.
	/// </summary>
	public static bool CurrentDressingSetComplete
	{
		get
		{
			if (s_instance == null || s_instance.m_scene == null || s_instance.m_items.Count == 0)
			{
				return false;
			}
			foreach (DressingItem item in s_instance.m_items)
			{
				if (item != null && !item.AlreadyFound)
				{
					return false;
				}
			}
			return true;
		}
	}

	public override void Awake()
	{
		base.Awake();
		s_instance = this;

		GameObject slots = new GameObject("slots");
		slots.transform.parent = transform;
		slots.transform.localPosition = Vector3.zero;
		m_slots = slots.transform;

		HideThis();
	}

	/// <summary>
	/// Puts the shadows of the scene's items in the slots, in the order of the items.
	/// </summary>
	public void CreateSlots(DressingScene scene)
	{
		ClearSlots(scene);

		m_scene = scene;
		m_items = new List<DressingItem>(scene.GetComponentsInChildren<DressingItem>());
		for (int i = 0; i < m_items.Count; ++i)
		{
			DressingItem item = m_items[i];
			item.Index = i;
			Sprite shadow = item.Shadow;
			if (shadow == null)
			{
				continue;
			}
			float z = shadow.transform.localPosition.z;
			shadow.transform.parent = m_slots;
			shadow.transform.localPosition = new Vector3(m_firstSlot.x + (i % m_slotsInRow) * m_slotWidth,
			                                             m_firstSlot.y - (i / m_slotsInRow) * m_rowHeight, z);
		}

		m_scrollTarget = 0.0f;
		m_onScrolled = null;
		m_slots.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Scrolls the strip to the row of the item's shadow, then calls back.
	/// </summary>
	public void ScrollToShowItemShadow(DressingItem item, Action onShown)
	{
		m_scrollTarget = (item.Index / m_slotsInRow) * m_rowHeight;
		m_onScrolled = onShown;
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);

		Vector3 pos = m_slots.localPosition;
		if (pos.y != m_scrollTarget)
		{
			pos.y = Mathf.MoveTowards(pos.y, m_scrollTarget, SCROLL_SPEED * timeDelta);
			m_slots.localPosition = pos;
		}
		if (pos.y == m_scrollTarget && m_onScrolled != null)
		{
			Action onScrolled = m_onScrolled;
			m_onScrolled = null;
			onScrolled();
		}
	}

	// the shadows of another scene (one that was left) go away
	private void ClearSlots(DressingScene scene)
	{
		if (m_scene == scene)
		{
			return;
		}
		List<GameObject> old = new List<GameObject>();
		foreach (Transform child in m_slots)
		{
			old.Add(child.gameObject);
		}
		foreach (GameObject obj in old)
		{
			obj.transform.parent = null;
			Destroy(obj);
		}
	}
}
