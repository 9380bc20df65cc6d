/*
 * A grid of cells printed on a paper layer that slides between a closed position and a play
 * position, letting the player remove cells in one chain where each pick must neighbour the
 * previous one. All fields share a static registry and a static pointer to the open field, so
 * opening one field first closes the other and chains the open onto its OnCloseEnd. A blocker zone
 * over the grid swallows mouse input while Locked. Completion is stored in GameState and announced
 * through the static OnComplete event.
 */
using System.Collections.Generic;
using UnityEngine;

public class SinglewayField : MonoBehaviourEx {
	[SerializeField]
	int m_width = 1;
	[SerializeField]
	int m_height = 1;
	[SerializeField]
	Vector2 m_cellSize = Vector2.one;
	[SerializeField]
	Vector3 m_startPosition = Vector3.zero;
	[SerializeField]
	Vector3 m_gamePosition = Vector3.zero;
	[SerializeField]
	Color m_colorComplete = Color.green;
	[SerializeField]
	Color m_colorIncomplete = Color.red;

	[SerializeField]
	List<SinglewayCell.Index> m_disabledCells;
	[SerializeField]
	public List<SinglewayCell> m_cells;


	[SerializeField]
	float m_closeAndOpenDuration = 0.5f;
	[SerializeField]
	float m_cellFadeOutDuration = 0.5f;

	[SerializeField]
	Sprite m_layerPaper;
	[SerializeField]
	ActiveZone m_zoneOpen;
	[SerializeField]
	ActiveZone m_zoneClose;

	[SerializeField]
	string m_spundOnMovePaper = string.Empty;

	ActiveZone m_zoneBlocker;

	static SinglewayField m_currentOpenedField = null;

	Vector2 m_size = Vector2.zero;
	SinglewayCell m_lastActivatedCell = null;
	static List<SinglewayField> m_allFields = null;

	public event System.Action<SinglewayField> OnCloseEnd;
	public event System.Action<SinglewayField> OnOpenEnd;
	public event System.Action<SinglewayField> OnOpenStart; 

	public bool IlluminationEnabled {
		get;
		set;
	}

	public virtual void Awake() {
		Opened = false;
		// The blocker must exist before Locked is set, because the setter writes to it; it spans
		// the grid plus one unit and sits 100 units back along z from the centre.
		m_zoneBlocker = CreateAZ("zone_field_blocker", transform, (Vector3)Size + Vector3.one, Center + Vector3.back * 100);
		Locked = true;
		Ready = false;
		// Every field that wakes clears the shared open pointer, and the registry is rebuilt
		// lazily after OnDestroy nulls it.
		m_currentOpenedField = null;
		if(m_allFields == null)
			m_allFields = new List<SinglewayField>();
		m_allFields.Add(this);
		m_zoneOpen.Hide();
		m_zoneClose.Hide();
		IlluminationEnabled = false;
	}
		

	public virtual void Start() {
		InitBesides();

		foreach(var cell in m_cells)
			cell.OnFadeOutEnd += OnCellFadeOut;

		m_zoneClose.onMouseEnter += (resp) => 
		{
			App.PushCursor(Cursor.Type.HandAnimated);
		};

		m_zoneClose.onMouseLeave += (resp) => 
		{
			App.PushCursor(Cursor.Type.Default);
		};

		m_zoneClose.onMouseClick += (resp) => 
		{
			m_zoneClose.Hide();
			// Opens the first incomplete field in registration order, which may be a different
			// field from this one.
			foreach(var field in m_allFields)
			{
				if(!field.IsComplete)
				{
					field.Open(true);
					break;
				}
			}
		};

	}

	public void OnStartMinigame() {
		m_zoneOpen.visible = !IsComplete;

		m_zoneOpen.onMouseClick += (resp) => 
		{
			if(!IsComplete)
				Open(true);
		};
	}

	/// <summary>
	/// Links each cell to the cells one step right, left, up and down; Y grows downward, so Top is
	/// Y - 1. Indices outside the grid or on the disabled list are skipped, while an in-grid index
	/// with no matching cell stores null.
	/// </summary>
	void InitBesides() {
		foreach(var item in m_cells)
		{
			SinglewayCell.Index idx = new SinglewayCell.Index(item.ID.X + 1, item.ID.Y);
			if(!IsDisabled(idx)) item.AddBeside(SinglewayCell.BesideType.Right, GetCellByIndex(idx));

			idx = new SinglewayCell.Index(item.ID.X - 1, item.ID.Y);
			if(!IsDisabled(idx)) item.AddBeside(SinglewayCell.BesideType.Left, GetCellByIndex(idx));

			idx = new SinglewayCell.Index(item.ID.X, item.ID.Y - 1);
			if(!IsDisabled(idx)) item.AddBeside(SinglewayCell.BesideType.Top, GetCellByIndex(idx));

			idx = new SinglewayCell.Index(item.ID.X, item.ID.Y + 1);
			if(!IsDisabled(idx)) item.AddBeside(SinglewayCell.BesideType.Bottom, GetCellByIndex(idx));
		}
	}

	public int Width {
		get { return m_width; }
		set { if(value > 0) m_width = value; }
	}

	public int Height {
		get { return m_height; }
		set { if(value > 0) m_height = value; }
	}

	public Vector3 Center {
		get {  
			// Y is negated because the grid extends downward from transform.position at its
			// top-left corner; for example, Size (4, 3) at (10, 5, 0) gives (12, 3.5, 0).
			Vector3 pivot = Size * 0.5f;
			pivot.y = -pivot.y;
			pivot += transform.position;
			return pivot; 
		}
	}

	public void OnDrawGizmos() {
		Vector3 point1 = transform.position,
				point2 = point1 + Vector3.right * Size.x,
				point3 = point2 + Vector3.down  * Size.y,
				point4 = point3 + Vector3.left  * Size.x;

		Gizmos.color = Color.cyan;
		Gizmos.DrawLine(point1, point2);
		Gizmos.DrawLine(point2, point3);
		Gizmos.DrawLine(point3, point4);
		Gizmos.DrawLine(point4, point1);

		foreach(var idx in m_disabledCells)
		{
			// Disabled cell (1, 2) with cell size (1, 1) is drawn centred at (1.5, -2.5) relative
			// to the field.
			Vector3 newPoint = new Vector3(idx.m_x * m_cellSize.x + m_cellSize.x / 2, idx.m_y * m_cellSize.y + m_cellSize.y / 2);
			newPoint.y = -newPoint.y;
			newPoint += transform.position;
			Gizmos.DrawCube(newPoint, Vector3.zero + (Vector3) m_cellSize);
		}
	}

	ActiveZone CreateAZ(string name, Transform parent, Vector3 size, Vector3 position) {
		GameObject go = new GameObject(name);
		ActiveZone az = go.AddComponent<ActiveZone>();
		go.transform.position = position;
		az.transform.parent = parent;
		BoxCollider bc = go.AddComponent<BoxCollider>();
		bc.size = size;
		return az;
	}

	public Vector2 Size {
		get { 
			// Computed from Width, Height and cell size on first read and then cached; later Width
			// or Height changes do not alter it.
			if(m_size == Vector2.zero)
				m_size = new Vector2(Width * m_cellSize.x, Height * m_cellSize.y); 
			return m_size;
		}
	}
	
	public bool Locked {
		// Locked means the blocker does not ignore the mouse, so it intercepts clicks over the
		// grid.
		get { return !m_zoneBlocker.ignoreMouse; }
		set { m_zoneBlocker.ignoreMouse = !value; }
	}

	public Vector2 CellSize {
		get { return m_cellSize; }
	}

	public bool IsDisabled(SinglewayCell.Index idx) {
		// Returns true for listed disabled indices and for anything outside 0..Width-1 by
		// 0..Height-1, such as (-1, 0) or (Width, 0).
		foreach(var i in m_disabledCells)
			if(i.m_x == idx.m_x && i.m_y == idx.m_y)
				return true;
		return idx.X <  0 || 
			   idx.Y <  0 || 
			   idx.X >= Width || 
			   idx.Y >= Height;
	}
	
	protected SinglewayCell GetCellByIndex(SinglewayCell.Index idx) {
		foreach(var item in m_cells)
			if(item.ID.m_x == idx.m_x && item.ID.m_y == idx.m_y)
				return item;
		return null;
	}


	public bool OnCellClick(SinglewayCell c) 
	{
		// A cell is taken only while the nib-driven Ready flag is set and the chain rule holds;
		// true tells the scene to advance the nib.
		if(Ready && IsCorrect(c))
		{
			m_lastActivatedCell = c;
			m_lastActivatedCell.FadeOut(m_cellFadeOutDuration);
			return true;
		}
		return false;
	}
	
	void OnCellFadeOut(SinglewayCell c) 
	{
		// Runs whenever a cell's fade ends; the first time all cells are gone while unlocked, it
		// locks the grid and offers the close zone.
		if(IsComplete && !Locked)
		{
			Locked = true;
			m_zoneClose.Show();
			App.PushCursor(Cursor.Type.HandAnimated);
		}
	}
	
	protected bool CheckComplete() {
		foreach(var cell in m_cells)
			if(cell.IsActive)
				return false;
		return true;
	}

	public bool IsComplete {
		get { 
			// The key is the root name, an underscore, the field name and "_complete". The first
			// time all cells are inactive, the getter records the key and raises OnComplete, so
			// later reads return early from GameState without rescanning.
			if(GameState.Has(Root.name + "_" + name + "_complete"))
				return true; 
			if(CheckComplete())
			{
				SetComplete();
				return true;
			} 
			else
				return false;
		}
	}

	void SetComplete() {
		GameState.Set(Root.name + "_" + name + "_complete");
		if(OnComplete != null)
			OnComplete(this);
	}

	public static event System.Action<SinglewayField> OnComplete;
	
	public void Close(bool withAnim = false) {
		// The flag stays set until the close finishes, so Open will not start a second Close on
		// this field in the meantime.
		m_closingInProcess = true;
		Locked = true;
		if(withAnim)
		{
			AudioSystem.PlaySound(m_spundOnMovePaper);
			RunAction(Actions.Sequence.Create(
				Actions.MoveTo.Create(m_closeAndOpenDuration, m_startPosition),
				Actions.CallFunc.Create(() => 
				{
					// The paper is tinted only after sliding back, and the open zone reappears
					// only for incomplete fields.
					Color targetColor = IsComplete ? m_colorComplete : m_colorIncomplete;
					m_layerPaper.RunAction(
						Actions.Sequence.Create(
							Actions.TintTo.Create(0.25f, targetColor), 
							Actions.CallFunc.Create(() => 
							{
								Opened = false;
								m_zoneOpen.visible = !IsComplete;
								IlluminationEnabled = false;
								if(OnCloseEnd != null) OnCloseEnd(this);
								m_closingInProcess = false;
							})
						)
					);
				})
			));
		}
		else
		{
			Color targetColor = IsComplete ? m_colorComplete : m_colorIncomplete;
			m_layerPaper.material.color = targetColor;
			transform.position = m_startPosition;
			Opened = false;
			m_zoneOpen.visible = !IsComplete;
			IlluminationEnabled = false;
			if(OnCloseEnd != null) OnCloseEnd(this);
			m_closingInProcess = false;
		}
	}
	
	public void Open(bool withAnim = false) {
		if(OnOpenStart != null) OnOpenStart(this);
		// Every field's open zone stays deactivated for the whole transition and is reactivated
		// only when an open finishes.
		foreach(var field in m_allFields)
			field.LockAbilityToOpen();
		
		// If another field is open, this call closes it and returns, and OnOpenNextField reopens
		// this field once that close ends; a field that is already closing is left alone.
		if(m_currentOpenedField != null && m_currentOpenedField.Opened)
		{
			if(!m_currentOpenedField.m_closingInProcess)
			{
				m_currentOpenedField.Close(true);
				m_currentOpenedField.OnCloseEnd += OnOpenNextField;
			}
			return;
		}
		
		m_currentOpenedField = this;
		m_zoneOpen.Hide();
		m_layerPaper.material.color = Color.white;
		if(withAnim)
		{
			AudioSystem.PlaySound(m_spundOnMovePaper);
			RunAction(Actions.Sequence.Create(
				Actions.MoveTo.Create(m_closeAndOpenDuration, m_gamePosition),
				Actions.CallFunc.Create(() => 
				{
					Locked = false;
					Opened = true;
					
					foreach(var field in m_allFields)
						field.UnlockAbilityToOpen();
					if(OnOpenEnd != null) OnOpenEnd(this);
				})
			));
		}
		else
		{
			transform.position = m_gamePosition;
			Locked = false;
			Opened = true;
			
			foreach(var field in m_allFields)
				field.UnlockAbilityToOpen();
			if(OnOpenEnd != null) OnOpenEnd(this);
		}
	}

	bool m_closingInProcess = false;
	/// <summary>
	/// Unsubscribes first so the chain runs once, and clears the open pointer so the nested Open
	/// takes the opening path instead of closing again.
	/// </summary>
	void OnOpenNextField(SinglewayField f) {
		f.OnCloseEnd -= OnOpenNextField;
		m_currentOpenedField = null;
		Open(true);
	}
	
	public bool Ready {
		get;
		set;
	}
	
	public bool Opened {
		get;
		set;
	}
	
	public bool IsCorrect(SinglewayCell c) {
		// The first pick after a reset is free; after that a cell passes only if it neighbours the
		// last taken cell or is that cell.
		if(m_lastActivatedCell != null)
		{
			return m_lastActivatedCell.HaveBesideAs(c) || m_lastActivatedCell == c;
		}
		return true;
	}
	
	public void LockAbilityToOpen() {
		m_zoneOpen.gameObject.SetActive(false);
	}
	
	public void UnlockAbilityToOpen() {
		m_zoneOpen.gameObject.SetActive(true);
	}
	
	public bool PaperVisibility {
		get { return m_layerPaper.visible; }
		set { m_layerPaper.visible = value; }
	}

	public void Skip() {
		// SetComplete raises OnComplete; the paper slides only if the field is open, and is
		// otherwise placed instantly.
		SetComplete();
		Close(Opened);
	}
	
	public void Reset() 
	{
		// Clearing the last cell makes the next pick free again, and faded cells fade back in over
		// 0.25 seconds.
		m_lastActivatedCell = null;
		foreach(var cell in m_cells)
			if(!cell.IsActive)cell.FadeIn();
	}

	public virtual void OnDestroy() 
	{
		// Destroying any one field clears the shared registry, the open pointer and every
		// OnComplete subscriber.
		m_allFields = null;
		m_currentOpenedField = null;
		OnComplete = null;
	}

	public void Illuminate(int directionFactor = 1) {
		if(IlluminationEnabled)
		{
			m_layerPaper.RunAction(
				Actions.Sequence.Create(
					Actions.IlluminateTo.Create(0.5f, Mathf.Clamp(0.3f * directionFactor, 0f, 1f)),
					Actions.CallFunc.Create(() => 
					{
						Illuminate(-directionFactor);
					})
				)
			);
		}
		else
			m_layerPaper.RunAction(Actions.IlluminateTo.Create(0.5f, 0));
	}
}
