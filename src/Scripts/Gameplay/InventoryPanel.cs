/*
 * Runs the in-game inventory strip: it slides open when the mouse nears the bottom edge, shows a
 * scrolling window of tools, and lets the player pick a tool up by click or drag and drop it back.
 * A fixed set of visible slots plus one spare slot is recycled on each scroll, and
 * `m_scrollOffset` records how many tools are hidden to the left. The static `Reload` rebuilds the
 * slots from `Tools.GetAllAlive` through `Clear` then `Load`. Picking a tool up fills
 * `m_activeTool`, its slot and its icon together, and `DropActiveTool` empties all three and
 * raises `onDropTool`.
 */
using UnityEngine;
using System.Collections.Generic;

public class InventoryPanel : GenericPanel<InventoryPanel> {
	public delegate void DropTool(bool goBack);
	public event DropTool onDropTool = null;

	/// <summary>
	/// Spare slot that sits outside the visible row; each scroll brings it in at one end and the
	/// slot leaving the other end becomes the new spare.
	/// </summary>
	public InventorySlot m_extraSlot = null;
	[SerializeField] Button m_buttonScrollLeft = null;
	[SerializeField] Button m_buttonScrollRight = null;

		 
	/// <summary>
	/// Parent object of each visible slot, kept index-aligned with `m_slots` and rebuilt after
	/// every reorder.
	/// </summary>
	List<GameObject> m_slotParents = new List<GameObject>();

	System.Action m_onTakedTool = null;
	[SerializeField] float m_inventoryWidthOpened = 1800;
	[SerializeField] float m_inventoryWidthClosed = 1500;

	/// <summary>
	/// Mouse heights, in screen units from the bottom: below `toggleZone` opens the panel, and once
	/// open it stays open while the mouse is below `closedZone`.
	/// </summary>
	const float toggleZone = 75.0f;
	const float closedZone = 175.0f;

	bool m_scrollingInProgress = false;
	int m_capacity = 0;
	/// <summary>
	/// Number of tools scrolled off to the left; tool `m_currentTools[m_scrollOffset + i]` appears
	/// in visible slot `i`.
	/// </summary>
	int m_scrollOffset = 0;
	bool m_mouseInsideInventory = false;
	bool m_mouseWasInsideInventory = false;

	[SerializeField] Sprite m_btnInventoryLocked = null;
	[SerializeField] Sprite m_btnInventoryUnlocked = null;
	bool m_invLocked = false;

	int m_toolsCount = 0;

	[SerializeField] CompositionSequence m_animInventoryOpen;
	[SerializeField] InventorySlot[] m_slotsEx;
	[SerializeField] ActiveZone m_zoneBlocker;

	[SerializeField] TextButton m_buttonInventory;
	Vector3 m_oldPostextButtonInventary = Vector3.zero;
	public Sprite btnInventoryLocked { get { return m_btnInventoryLocked; } }
	public Sprite btnInventoryUnlocked { get { return m_btnInventoryUnlocked; } }

	Sprite m_toolBacklight = null;
	TextMesh m_title = null;
	List<InventorySlot> m_slots = null;
	Tool m_activeTool = null;
	Sprite m_activeToolIcon = null;
	GameObject m_activeToolIconContainer = null;
	InventorySlot m_activeToolSlot = null;
	float m_dropToolFlyTime = 0.4f;

	void OnAwake() {
		// Reads through `s_instance`, so `Awake` must set it, and create `m_slots`, before calling
		// this.
		m_oldPostextButtonInventary = s_instance.m_buttonInventory.pos;
		// The visible capacity is the number of serialized slots; the scroll code indexes
		// `m_capacity - 2`, so it needs at least two slots.
		m_capacity = m_slotsEx.Length;
		transform.parent = IngamePanel.instance.transform;
		transform.localPosition = new Vector3(0, 0, -500);
		foreach(InventorySlot slot in m_slotsEx)		
			m_slots.Add(slot);		
		foreach (InventorySlot slot in m_slots)
			m_slotParents.Add(slot.transform.parent.gameObject);
		m_extraSlot = GetObject<InventorySlot>("item_slot_ex");
		m_extraSlot.onMouseClick += new System.Action<MouseResponder>(OnSlotClick);
		m_extraSlot.onRightMouseDown += new System.Action<MouseResponder>(OnSlotRightDown);
	

		m_buttonScrollLeft.onMouseClick += new System.Action<MouseResponder>(ScrollRight);
		m_buttonScrollRight.onMouseClick += new System.Action<MouseResponder>(ScrollLeft);

		// The lock state is persisted in `GameState`, so a locked inventory comes back open and
		// locked.
		m_invLocked = GameState.Has("inventory_locked");
		if (m_invLocked) {
			DoOpen();
			LockInventory(btnInventoryUnlocked);
		}
		btnInventoryLocked.visible = m_invLocked;
		btnInventoryUnlocked.visible = !m_invLocked;
			
		btnInventoryLocked.onMouseClick = UnlockInventory;
		btnInventoryLocked.onMouseEnter += (MouseResponder resp)=>AudioSystem.PlaySound("common/mouse_enter");
		btnInventoryUnlocked.onMouseClick = LockInventory;
		btnInventoryUnlocked.onMouseEnter += ( MouseResponder resp )=>AudioSystem.PlaySound( "common/mouse_enter" );

		m_animInventoryOpen.Stop();
		m_zoneBlocker.Hide();
	}
	void OnStart() {
		if (m_invLocked) {
			DoOpen();
			m_animInventoryOpen.Rewind(true);
			m_open = true;
		} 
	}

	/// <summary>
	/// Opens while the mouse is in the zone and closes only on the frame the mouse leaves it, so
	/// `DoClose` is not called every frame while outside.
	/// </summary>
	void OnUpdate(float timeDelta) {
		if (!visible) return;

		Vector3 mousePos = App.mousePosition;
		float mid = App.ScreenWidth / 2.0f;
		bool fitsByX = GetFitsByX(mid);

		bool isInPopupZone = mousePos.y < toggleZone;
		bool isInClosedZone = mousePos.y < closedZone;

		// Example: with a closed panel and the mouse at y 120, the y < 75 test fails and it stays
		// closed; once open, the same point is inside y < 175 and keeps it open.
		m_mouseInsideInventory = fitsByX && (isInPopupZone || (isInClosedZone && m_open));

		if (m_mouseInsideInventory)
			DoOpen();
		else if (m_mouseWasInsideInventory)
			DoClose();
		m_mouseWasInsideInventory = m_mouseInsideInventory;

		if (m_activeToolIconContainer != null) {
			// The dragged icon follows the mouse at a strongly negative z so that it draws in
			// front of the scene.
			Vector3 pos = new Vector3(mousePos.x, mousePos.y, -9990);
			if (m_activeToolIcon != null) {
				// Clamps the icon so that its whole sprite, measured from its hot spot, stays on
				// screen.
				pos.x = Mathf.Clamp(pos.x, m_activeToolIcon.hotSpot.x  - iconSeek.x, App.ScreenWidth - (m_activeToolIcon.width - m_activeToolIcon.hotSpot.x) - iconSeek.x);
				pos.y = Mathf.Clamp(pos.y, m_activeToolIcon.hotSpot.y - iconSeek.y, App.ScreenHeight - (m_activeToolIcon.height - m_activeToolIcon.hotSpot.y) - iconSeek.y);
			}
			m_activeToolIconContainer.transform.position = pos;
		}
	}


	/// <summary>
	/// The accepted horizontal band is centred on the screen and is wider while open. Example: a
	/// screen width of 2048 gives mid 1024, which is band 274..1774 when closed and 124..1924 when
	/// open.
	/// </summary>
	bool GetFitsByX(float mid) {
		Vector3 mousePos = App.mousePosition;
		if (s_instance.m_open)
			return mousePos.x > mid - m_inventoryWidthOpened / 2.0f && mousePos.x < mid + m_inventoryWidthOpened / 2.0f;
		return mousePos.x > mid - m_inventoryWidthClosed / 2.0f && mousePos.x < mid + m_inventoryWidthClosed / 2.0f;
	}

	public bool opened { get { return m_open; } }
	public static void DoOpen() {
		if (s_instance != null && !s_instance.m_open) {	 
			s_instance.m_open = true;
			// Clears any pending close callback so that a close animation cut short cannot move
			// the button back after reopening.
			s_instance.m_animInventoryOpen.onFinish = null;
			s_instance.m_animInventoryOpen.Play();
			instance.m_zoneBlocker.Show();
			AudioSystem.PlaySound("common/inventory_open");
			s_instance.m_buttonInventory.actionManager.RemoveAllActionByType<Actions.LocalMoveTo>();
			// Slides the inventory button down by its own height from its stored rest position;
			// earlier moves are removed first so that two moves never overlap.
			s_instance.m_buttonInventory.RunAction(Actions.LocalMoveTo.Create(0.1f,new Vector3(s_instance.m_oldPostextButtonInventary.x, s_instance.m_oldPostextButtonInventary.y - s_instance.m_buttonInventory.height)));			 
		}
	}
	public static void DoClose() {
		// A locked inventory never closes here.
		if (s_instance != null && s_instance.m_open && !s_instance.m_invLocked) {
			s_instance.m_open = false;
			// The button returns to its rest position only after the backward animation ends.
			s_instance.m_animInventoryOpen.onFinish = (CompositionSequence anim) => 
			{
				s_instance.m_buttonInventory.actionManager.RemoveAllActionByType<Actions.LocalMoveTo>();
				s_instance.m_buttonInventory.RunAction(Actions.LocalMoveTo.Create(0.1f, s_instance.m_oldPostextButtonInventary));
			};
			s_instance.m_animInventoryOpen.PlayBackwards();
			instance.m_zoneBlocker.Hide();
			AudioSystem.PlaySound("common/inventory_close");
		}
	}
	public void LockInventory(MouseResponder responder = null) {
		// A non-null responder means the call came from a button click, and clicks are ignored
		// while a tool is held; direct calls with no responder always go ahead.
		if (responder != null && IngamePanel.IsActiveToolExists()) return;
		AudioSystem.PlaySound("common/inventory_lock");
		GameState.Set("inventory_locked", true);
		m_invLocked = true;
		btnInventoryUnlocked.Hide();
		btnInventoryLocked.Show();
		m_zoneBlocker.Show();
	}
	public void UnlockInventory(MouseResponder responder = null) {
		if (responder != null && IngamePanel.IsActiveToolExists()) return;
		AudioSystem.PlaySound("common/inventory_unlock");
		GameState.Remove("inventory_locked");
		m_invLocked = false;
		btnInventoryUnlocked.Show();
		btnInventoryLocked.Hide();
		m_zoneBlocker.Hide();
	}

	/// <summary>
	/// Shows one more tool from the right. Example: capacity 6, 8 tools, offset 0 gives 8 - 0 &gt;
	/// 6, so the offset becomes 1 and the spare slot shows `m_currentTools[6]`; at offset 2, 8 - 2
	/// &lt;= 6 and it stops.
	/// </summary>
	void ScrollLeft(MouseResponder button = null) {
		if (button != null && IngamePanel.IsActiveToolExists()) return;
		AudioSystem.PlaySound("common/inventory_scroll");
		if (m_scrollingInProgress || m_toolsCount - m_scrollOffset <= m_capacity)
			return;
		// Both buttons stay disabled until `StopScrolling` runs after the 0.5 s move, which also
		// re-enables only the directions still possible.
		m_buttonScrollLeft.Disable();
		m_buttonScrollRight.Disable();
		m_scrollingInProgress = true;
		m_scrollOffset++;

		List<Vector2> destinations = new List<Vector2>();
		// Records each slot's position so that slot i can move to where slot i-1 was.
		for (int i = 1; i < m_capacity; ++i)
			destinations.Add(m_slots[i - 1].pos);
		for (int i = 1; i < m_capacity; ++i) {
			InventorySlot slot = m_slots[i];
			GameObject parent = m_slotParents[i - 1];
			Vector3 destination = destinations[i - 1];
			slot.AttachTo(parent);
			slot.angle = 0.0f;			
			slot.MoveTo(destination, 0.0f, 0.5f);
		}
		InventorySlot fadingOut = m_slots[0];
		fadingOut.Detach();
		// The first slot is detached and slides off to the left edge.
		Vector3 pos = new Vector3(UI.leftSide, -100.0f, fadingOut.z);
		fadingOut.gameObject.AddComponent<LocalPositionChanger>().Change(pos, 0.0f, 0.5f, ChangeType.StartToEnd);
		m_extraSlot.AttachTo(m_slotParents[m_capacity - 1]);
		m_extraSlot.pos = new Vector2(50.0f, -150.0f);
		m_extraSlot.angle = 0.0f;
		m_extraSlot.MoveTo(destinations[m_capacity - 2], 0.0f, 0.5f);
		m_extraSlot.tool = m_currentTools[m_capacity + m_scrollOffset - 1];
		InventorySlot freeSlot = m_slots[0];
		// Rotates the list: visible slots 1..n-1 move down one index, the incoming spare goes
		// last, and the slot that left becomes the spare.
		m_slots = new List<InventorySlot>(m_slots.GetRange(1, m_capacity - 1));
		m_slots.Add(m_extraSlot);
		m_slotParents.Clear();
		foreach (InventorySlot slot in m_slots)
			m_slotParents.Add(slot.transform.parent.gameObject);
		m_extraSlot = freeSlot;
		Invoke("StopScrolling", 0.5f);
	}
	/// <summary>
	/// Mirror of `ScrollLeft`: the offset drops by one and the spare enters at index 0 showing
	/// `m_currentTools[m_scrollOffset]`.
	/// </summary>
	void ScrollRight(MouseResponder button = null) {
		if (button != null && IngamePanel.IsActiveToolExists()) return;
		AudioSystem.PlaySound("common/inventory_scroll");
		if (m_scrollingInProgress || m_scrollOffset < 1)
			return;
		m_buttonScrollLeft .Disable();
		m_buttonScrollRight.Disable();
		m_scrollingInProgress = true;
		m_scrollOffset--;
		List<Vector2> destinations = new List<Vector2>();
		for (int i = 0; i < m_capacity; ++i)
			destinations.Add(m_slots[i].pos);

		m_extraSlot.AttachTo(m_slotParents[0]);
		m_extraSlot.pos = new Vector2(-50.0f, -150.0f);
		m_extraSlot.angle = 0.0f;
		m_extraSlot.MoveTo(destinations[0], 0.0f, 0.5f);
		m_extraSlot.tool = m_currentTools[m_scrollOffset];
		for (int i = 0; i < m_capacity - 1; ++i) {
			InventorySlot slot = m_slots[i];
			GameObject parent = m_slotParents[i + 1];
			Vector3 destination = destinations[i + 1];
			slot.AttachTo(parent);
			slot.angle = 0.0f;
			slot.MoveTo(destination, 0.0f, 0.5f);
		}
		InventorySlot fadingOut = m_slots[m_capacity - 1];
		fadingOut.Detach();
		Vector3 pos = new Vector3(UI.rightSide, -100.0f, fadingOut.z);
		fadingOut.gameObject.AddComponent<LocalPositionChanger>().Change(pos, 0.0f, 0.5f, ChangeType.StartToEnd);
		InventorySlot freeSlot = m_slots[m_capacity - 1];
		m_slots = new List<InventorySlot>(m_slots.GetRange(0, m_capacity - 1));
		m_slots.Insert(0, m_extraSlot);
		m_slotParents.Clear();
		foreach (InventorySlot slot in m_slots)
			m_slotParents.Add(slot.transform.parent.gameObject);
		m_extraSlot = freeSlot;
		Invoke("StopScrolling", 0.5f);
	}

	/// <summary>
	/// Shifts every slot one place right with an empty slot entering at the left, without changing
	/// `m_scrollOffset`.
	/// </summary>
	public void PlayScrollingAnimation() {
		m_scrollingInProgress = true;
		List<Vector2> destinations = new List<Vector2>();
		for (int i = 0; i < m_capacity; ++i) {
			InventorySlot slot = m_slots[i];
			// A slot already moving uses its target position, so a second call mid-animation still
			// lines up with the final layout.
			destinations.Add(slot.destination.HasValue ? slot.destination.Value : slot.pos);
		}
		m_extraSlot.AttachTo(m_slotParents[0]);
		m_extraSlot.pos = new Vector2(-50.0f, -150.0f);
		m_extraSlot.angle = 0.0f;
		m_extraSlot.MoveTo(destinations[0], 0.0f, 0.5f);
		m_extraSlot.tool = null;
		for (int i = 0; i < m_capacity - 1; ++i) {
			InventorySlot slot = m_slots[i];
			GameObject parent = m_slotParents[i + 1];
			Vector3 destination = destinations[i + 1];
			slot.AttachTo(parent);
			slot.angle = 0.0f;
			slot.MoveTo(destination, 0.0f, 0.5f);
		}
		InventorySlot fadingOut = m_slots[m_capacity - 1];
		fadingOut.Detach();
		fadingOut.transform.parent = m_animInventoryOpen.transform;
		fadingOut.MoveTo(new Vector2(UI.rightSide, -100.0f), 0.5f);
		ReenumerateSlotsRight();
		Invoke("StopScrolling", 0.5f);
	}

	void ValidateScrollButtons() {
		m_buttonScrollLeft.enabled = m_scrollOffset > 0;
		// Scrolling is possible while tools remain past the right end of the visible window.
		m_buttonScrollRight.enabled = m_toolsCount - m_scrollOffset > m_capacity;
	}
	void StopScrolling() {
		ValidateScrollButtons();
		m_scrollingInProgress = false;
	}

	void OnClear() {
		m_scrollOffset = 0;
		m_extraSlot.tool = null;
	}
	void OnLoad() {
		// Caches the tool count that the scroll limits are checked against.
		m_toolsCount = m_currentTools.Count;
		ValidateScrollButtons();
	}

	void OnActiveToolClick() {
		AudioSystem.PlaySound("common/inventory_get_tool");
	}
	void OnDropTool(bool goBack = true) {
		if(onDropTool != null)
			onDropTool(goBack);
	}

	void IlluminateToolOn(InventorySlot slot) {
		IlluminateToolOff();
		// Builds a fresh backlight sprite under the slot each time; the earlier backlight and
		// title are destroyed first by `IlluminateToolOff`.
		m_toolBacklight = Sprite.Create("backlight", Shader.Find("evnodor/Sprites/Normal"), (Texture)Resources.Load("gui/common/light"), new Vector2(133, 161));
		m_toolBacklight.hotSpot = new Vector2(m_toolBacklight.width / 2.0f, m_toolBacklight.height / 2.0f);
		m_toolBacklight.Resize();
		m_toolBacklight.transform.parent = slot.transform;
		m_toolBacklight.pos = Vector2.zero;
		m_toolBacklight.z = -10f;
		m_toolBacklight.ignoreMouse = true;
	}
	void IlluminateToolOff() {		
		if (m_title != null)
			Object.DestroyObject(m_title.gameObject);
		if (m_toolBacklight != null)
			m_toolBacklight.Destroy();		
	}
	void CreateToolTitleEx() {
		m_title.renderer.material.color = new Color(151.0f/255.0f, 211.0f/255.0f, 247.0f/255.0f, 1.0f);
	}

	void OnIncompleteToolClick() {
		IngamePanel.ShowTip(Localization.GetString("incomplete_tool", "tips"));
	}

	bool m_open = false;
	public bool Locked { get { return m_invLocked; } }

	/// <summary>
	/// Instant version of the left scroll that sets positions directly and updates the buttons at
	/// once; it returns false when no tool remains past the right end.
	/// </summary>
	public bool FastScrollLeft() {		
		if (m_toolsCount - m_scrollOffset <= m_capacity)
			return false;
		m_buttonScrollLeft.Disable();
		m_buttonScrollRight.Disable();
		m_scrollOffset++;

		List<Vector2> destinations = new List<Vector2>();
		for (int i = 1; i < m_capacity; ++i)
			destinations.Add(m_slots[i - 1].pos);
		for (int i = 1; i < m_capacity; ++i) {
			InventorySlot slot = m_slots[i];
			GameObject parent = m_slotParents[i - 1];
			Vector3 destination = destinations[i - 1];
			slot.AttachTo(parent);
			slot.angle = 0.0f;			
			// Positions are written directly with z set to 0 instead of animated.
			slot.transform.localPosition = new Vector3(destination.x, destination.y, 0.0f);
		}
		InventorySlot fadingOut = m_slots[0];
		fadingOut.Detach();
		fadingOut.transform.parent = m_animInventoryOpen.transform;
		fadingOut.transform.position = new Vector3(UI.leftSide, -100.0f, fadingOut.transform.position.z);
		m_extraSlot.AttachTo(m_slotParents[m_capacity - 1]);
		m_extraSlot.pos = new Vector2(50.0f, -150.0f);
		m_extraSlot.angle = 0.0f;
		m_extraSlot.transform.localPosition = new Vector3(destinations[m_capacity - 2].x, destinations[m_capacity - 2].y, 0.0f);
		m_extraSlot.tool = m_currentTools[m_capacity + m_scrollOffset - 1];
		ReenumerateSlotsLeft();
		ValidateScrollButtons();
		return true;
	}

	/// <summary>
	/// Instant version of the right scroll; returns false when the offset is already 0.
	/// </summary>
	public bool FastScrollRight() {
		if (m_scrollOffset < 1)
			return false;
		m_buttonScrollLeft.Disable();
		m_buttonScrollRight.Disable();
		m_scrollOffset--;
		List<Vector2> destinations = new List<Vector2>();
		for (int i = 0; i < m_capacity; ++i)
			destinations.Add(m_slots[i].pos);

		m_extraSlot.AttachTo(m_slotParents[0]);
		m_extraSlot.pos = new Vector2(-50.0f, -150.0f);
		m_extraSlot.angle = 0.0f;
		m_extraSlot.transform.localPosition = new Vector3(destinations[0].x, destinations[0].y, 0.0f);
		m_extraSlot.tool = m_currentTools[m_scrollOffset];
		for (int i = 0; i < m_capacity - 1; ++i) {
			InventorySlot slot = m_slots[i];
			GameObject parent = m_slotParents[i + 1];
			Vector3 destination = destinations[i + 1];
			slot.AttachTo(parent);
			slot.angle = 0.0f;
			slot.transform.localPosition = new Vector3(destination.x, destination.y, 0.0f);
		}
		InventorySlot fadingOut = m_slots[m_capacity - 1];
		fadingOut.Detach();
		fadingOut.transform.parent = m_animInventoryOpen.transform;
		fadingOut.transform.localPosition = new Vector3(UI.rightSide, -100.0f, fadingOut.transform.position.z);
		ReenumerateSlotsRight();
		ValidateScrollButtons();
		return true;
	}

	/// <summary>
	/// Same list rotation as the tail of `ScrollLeft`, for callers that position slots themselves.
	/// </summary>
	void ReenumerateSlotsLeft() {
		InventorySlot freeSlot = m_slots[0];
		m_slots = new List<InventorySlot>(m_slots.GetRange(1, m_capacity - 1));
		m_slots.Add(m_extraSlot);
		m_slotParents.Clear();
		foreach (InventorySlot slot in m_slots)
			m_slotParents.Add(slot.transform.parent.gameObject);
		m_extraSlot = freeSlot;
	}
	void ReenumerateSlotsRight() {
		InventorySlot freeSlot = m_slots[m_capacity - 1];
		m_slots = new List<InventorySlot>(m_slots.GetRange(0, m_capacity - 1));
		m_slots.Insert(0, m_extraSlot);
		m_slotParents.Clear();
		foreach (InventorySlot slot in m_slots)
			m_slotParents.Add(slot.transform.parent.gameObject);
		m_extraSlot = freeSlot;
	}

	public InventorySlot activeToolSlot { get { return m_activeToolSlot; } }
	/// <summary>
	/// Currently zero; it shifts the clamp range of the dragged icon in `OnUpdate`.
	/// </summary>
	public static Vector2 iconSeek { get {
			Vector2 result = Vector2.zero;
			return result;
		} }
	/// <summary>
	/// Currently zero; it is added to the title position in `CreateToolTitle`.
	/// </summary>
	public static Vector3 titleSeek
	{
		get {
			Vector3 result = Vector3.zero;
			return result;
		}	
	}
	public Tool activeTool { get { return m_activeTool; } }
	public Sprite activeToolIcon { get { return m_activeToolIcon; } }

	System.Collections.Generic.List<Tool> m_currentTools = null;

	public List<InventorySlot> slots { get { return m_slots; } }
	public bool open { get { return m_open; } }

	#region MonoBehavior implementation
	void Awake() {
		s_instance    = this;
		// The list must exist before `OnAwake`, which fills it from the serialized slots.
		m_slots = new List<InventorySlot>();
		OnAwake();
		// Hooks up click handlers only for the visible slots; `OnAwake` hooks up the spare slot
		// itself.
		foreach (InventorySlot slot in m_slots) {
			slot.onMouseClick += new System.Action<MouseResponder>(OnSlotClick);
			slot.onRightMouseDown += new System.Action<MouseResponder>(OnSlotRightDown);
		}
	}
	void Start() {
		// `Reload` fills the slots before `OnStart` can open a locked inventory.
		Reload();

		OnStart();
		SubstituteHDTextures.SubstituteIfHDDevice(this);
	}
	public override void DoUpdate(float timeDelta) {
		// A dragged icon can disappear on its own; its now empty drag container is then destroyed
		// here.
		if (m_activeToolIconContainer != null && m_activeToolIcon == null) {
			Object.DestroyObject(m_activeToolIconContainer);
			m_activeToolIconContainer = null;
		}
		OnUpdate(timeDelta);
	}
	/// <summary>
	/// Builds a standalone copy of the slot's title text under `parent`, placed at the same offset
	/// from the icon as the original plus `titleSeek`, with the original's font, scale, texture and
	/// shader.
	/// </summary>
	void CreateToolTitle(InventorySlot slot, Transform parent, Vector3 titleSeek) {
		TextMesh original = slot.title;
		m_title = new GameObject("toolTitle").AddComponent<TextMesh>();
		m_title.gameObject.AddComponent<MonoBehaviourEx>();
		m_title.transform.parent = parent;
		Vector2 titSeek = slot.title.transform.position - slot.transform.position;
		m_title.transform.position = slot.toolIcon.transform.position + new Vector3( titSeek.x + titleSeek.x, titSeek.y + titleSeek.y, titleSeek.z );
		m_title.text = original.text;
		m_title.font = original.font;
		m_title.anchor = original.anchor;
		m_title.characterSize = original.characterSize;
		m_title.transform.localScale = original.transform.localScale;
		MeshRenderer rnd = m_title.gameObject.GetComponent<MeshRenderer>();
		rnd.castShadows = false;
		rnd.receiveShadows = false;
		rnd.material = m_title.font.material;
		rnd.material.mainTexture = original.renderer.material.mainTexture;
		rnd.material.shader = original.renderer.material.shader;
		CreateToolTitleEx();
	}

	void OnSlotRightDown(MouseResponder slot) {
		DropActiveTool(true, true);
	}

	bool m_toolTakedByClick = false;
	public bool toolTakedByClick { get { return m_toolTakedByClick; } }

	/// <summary>
	/// Click-to-pick mode. A click while a tool is held only drops that tool, and clicking the tool
	/// already held does nothing.
	/// </summary>
	public void OnSlotSingleClick(MouseResponder slotObject) {
		if (DropActiveTool(true, true))
			return;

		if (m_activeTool != null && m_activeTool == (slotObject as InventorySlot).tool) {
			return;
		}

		InventorySlot slot = (InventorySlot) slotObject;
		m_activeTool = slot.tool;
		if (m_activeTool != null) {
			// A multi-piece tool can be picked only when all pieces are found. Example: pieces 3
			// and piecesFound 2 shows the tip and leaves nothing held.
			if (m_activeTool.pieces > 1 && m_activeTool.piecesFound < m_activeTool.pieces) {
				OnIncompleteToolClick();
				m_activeTool = null;
				return;
			}
			IlluminateToolOn(slot);
			OnActiveToolClick();
			// In this mode the icon stays in its slot and is highlighted; there is no drag
			// container.
			m_toolTakedByClick = true;
			m_activeToolSlot = slot;
			m_activeToolIcon = slot.toolIcon;
			Scene.m_dontDropTool = true;
			CreateToolTitle(slot, slot.transform.parent, InventoryPanel.titleSeek);
		} else {
			IlluminateToolOff();
			m_toolTakedByClick = false;
		}		
	}

	static Timer s_prepareDragTimer = null;
	/// <summary>
	/// Turns a press into a drag only if the button is still held 0.2 s later; another press in
	/// that time restarts the same timer instead of adding a second one.
	/// </summary>
	void PrepareSlotClick(MouseResponder slotObject) {
		if (s_prepareDragTimer != null) {
			s_prepareDragTimer.timeToFire = 0.2f;
		} else {
			s_prepareDragTimer = AddTimer(0.2f, (Timer t) => {
				s_prepareDragTimer = null;
				if (slotObject != null && Input.GetMouseButton(0)) {
					// A tool already picked by click is dropped before the drag pickup starts.
					if(toolTakedByClick)
						DropActiveTool();
					OnSlotClick( slotObject );
				}					
			});
		}
	}
	void OnSlotClick(MouseResponder slotObject) {
		if (DropActiveTool(true, true))
			return;

		InventorySlot slot = (InventorySlot)slotObject;
		m_activeTool = slot.tool;
		if (m_activeTool != null) {
			if (m_activeTool.pieces > 1 && m_activeTool.piecesFound < m_activeTool.pieces) {
				OnIncompleteToolClick();
				m_activeTool = null;
			} else {
				OnActiveToolClick();			
				m_activeToolSlot = slot;
				m_activeToolIcon = slot.toolIcon;

				// Drag mode: the icon is moved into a new container at the same world position,
				// and `OnUpdate` then moves that container with the mouse.
				m_activeToolIconContainer = new GameObject("activeToolIconContainer");
				m_activeToolIconContainer.transform.position = m_activeToolIcon.transform.position;
				m_activeToolIcon.transform.parent = m_activeToolIconContainer.transform;
				m_activeToolIcon.transform.localPosition = Vector3.zero;
				App.OverrideCursor(Cursor.Type.Hand);
				Scene.m_dontDropTool = true;
			}
			if (m_activeToolIcon != null) {
				// Stops any fly-back animation still running on the icon so that it does not fight
				// the drag.
				LocalPositionChanger[] cs = m_activeToolIcon.GetComponents<LocalPositionChanger>();
				foreach (LocalPositionChanger c in cs)
					Object.Destroy(c);
			}
		}
	}

	// withSound, animationNeed: other scenes' names for goBack, dynamically
	public bool DropActiveTool(bool goBack = true, bool dynamically = true, bool withSound = true, bool animationNeed = true) {
		// The extra flags are ANDed in, so passing false for either one turns the matching
		// behaviour off.
		goBack = goBack && withSound;
		dynamically = dynamically && animationNeed;
		if (m_activeTool != null) {
			// Return path: the icon goes back under its slot and flies, or snaps, to local (0, 0,
			// -25); while it flies, the tool is flagged as flying until the move finishes.
			if (goBack && m_activeToolIcon != null) {
				m_activeToolIcon.transform.parent = m_activeToolSlot.transform;
				m_activeToolIcon.transform.localRotation = Quaternion.identity;
				if (dynamically) {
					Tool current = m_activeTool;
					current.flying = true;
					LocalPositionChanger position = m_activeToolIcon.gameObject.AddComponent<LocalPositionChanger>().Change(
						new Vector3(0, 0, -25), 0, m_dropToolFlyTime, ChangeType.StartToEnd);
					position.onFinish += () => { current.flying = false; };
				} else{
					m_activeToolIcon.transform.localPosition = new Vector3(0, 0, -25);	
				}

				Actions.ActionManager m = m_activeToolIcon.GetComponent<Actions.ActionManager>();
				if(m != null)
					Object.Destroy(m);
			} else
			if (m_activeTool.pieces <= 1 || m_activeTool.piecesFound >= m_activeTool.pieces) {
				m_activeTool = null;
				Reload();
			}

			if(m_activeToolIconContainer != null && m_activeToolIcon == null) {
				Object.DestroyObject(m_activeToolIconContainer);
				m_activeToolIconContainer = null;
			}
			m_activeTool = null;
			m_activeToolIcon = null;
			m_activeToolSlot = null;
			m_toolTakedByClick = false;
			IlluminateToolOff();
			OnDropTool(goBack);
			App.OverrideCursor(null);
			// Returns true when a tool was held, and click handlers then treat the click as a drop
			// only.
			return true;
		}
		return false;
	}

	public void Clear() {
		// Sends any held tool back to its slot at once, with no animation, before the slots are
		// emptied.
		DropActiveTool(true, false);
		foreach(InventorySlot slot in m_slots)
			slot.tool = null;
		OnClear();
	}
	public void Load(bool withFlyingTools = true) {
		// `Load` does nothing until `Awake` has filled the slots.
		if (m_slots.Count == 0) {
			Debug.Log("slots not ready");
			return;
		}
		if(withFlyingTools)
			m_currentTools = Tools.GetAllAlive();
		else {
			// The non-flying path reuses `m_currentTools`, so an earlier `Load` must already have
			// assigned it.
			m_currentTools.Clear();
			foreach (Tool t in Tools.GetAllAlive())
				if(!t.flying || (t.pieces > 1 && t.piecesFound > 1))
					m_currentTools.Add(t);
		}           
		// After reversing, slot 0 shows the last tool returned by `GetAllAlive`; tools beyond the
		// slot count stay reachable only by scrolling.
		m_currentTools.Reverse();
		int j = 0;
		foreach(Tool t in m_currentTools) {
			if (j == m_slots.Count)
				break;
			m_slots[j].tool = t;
			++j;
		}
		OnLoad();
	}
	public void ResetToolsFlyingState() {
		List<Tool> alive = Tools.GetAllAlive();
		foreach (Tool tool in alive)
			tool.flying = false;
	}
	public static void Reload(bool withFlyingTools = true) {
		if (s_instance != null) {
			s_instance.Clear();
			s_instance.Load(withFlyingTools);
		}
	}
	public Vector3 getFirstSlot() {
		return getPosForSlot(m_slots[0]);
	}
	/// <summary>
	/// Gives the world position of the first empty visible slot, or a fixed fallback position when
	/// every slot holds a tool.
	/// </summary>
	public Vector3 getFreeSlot() {
		foreach (InventorySlot slot in m_slots)
			if (slot.tool == null)
				return getPosForSlot(slot);
		return new Vector3(512.0f, 25.0f, -5750.0f);
	}
	/// <summary>
	/// Matches only by tool name among the visible slots; a tool scrolled out of view returns false
	/// with `pos` at zero.
	/// </summary>
	public bool getSlotForTool(string toolName, out Vector3 pos) {
		pos = Vector3.zero;
		foreach (InventorySlot slot in m_slots)
			if (slot.tool != null && slot.tool.name == toolName) {
				pos = getPosForSlot(slot);
				return true;
			}
		return false;
	}

	Vector3 getPosForSlot(InventorySlot slot) {
		Vector3 pos = slot.transform.position;
		// Moves the point 25 units toward negative z from the slot itself.
		pos.z -= 25.0f;
		return pos;
	}

	public float DropFlyTime { get { return m_dropToolFlyTime; } }

	void OnDrawGizmos() {
		// Outlines the screen rectangle in the editor view.
		Gizmos.color = Color.blue;
		Gizmos.DrawLine(Vector2.zero, new Vector3(App.ScreenWidth, 0));
		Gizmos.DrawLine(new Vector3(App.ScreenWidth, 0), new Vector3(App.ScreenWidth, App.ScreenHeight));
		Gizmos.DrawLine(new Vector3(App.ScreenWidth, App.ScreenHeight), new Vector3(0, App.ScreenHeight));
		Gizmos.DrawLine(new Vector3(0, App.ScreenHeight), Vector2.zero);
		
	}
		#endregion
}
