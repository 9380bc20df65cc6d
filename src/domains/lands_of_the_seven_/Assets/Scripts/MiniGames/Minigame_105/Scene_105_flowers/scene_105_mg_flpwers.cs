/*
 * Runs a nine-by-nine flower placement puzzle. Row 0 holds the starting slots and rows 1–8 form
 * the board. Play is blocked until a flower tool is applied, which wires item clicks, dragging and
 * reset. Each dropped item snaps to the nearest free cell within range. From there it claims its
 * column, row and both diagonals as occupied and draws stretched root sprites toward the board
 * edges. The puzzle is won when no item remains on row 0. Positions are saved on leave and
 * restored in Awake, and a seal tool is then found before returning.
 */
using UnityEngine;
using System.Collections.Generic;

public class scene_105_mg_flpwers : MinigameScene {
	/// <summary>
	/// A drop is accepted only within this distance of an empty cell's pos.
	/// </summary>
	private const int M_DISTANS = 40;

	[SerializeField]
	private ActiveZone[] m_cells_0;
	[SerializeField]
	private ActiveZone[] m_cells_1;
	[SerializeField]
	private ActiveZone[] m_cells_2;
	[SerializeField]
	private ActiveZone[] m_cells_3;
	[SerializeField]
	private ActiveZone[] m_cells_4;
	[SerializeField]
	private ActiveZone[] m_cells_5;
	[SerializeField]
	private ActiveZone[] m_cells_6;
	[SerializeField]
	private ActiveZone[] m_cells_7;
	[SerializeField]
	private ActiveZone[] m_cells_8;
	[SerializeField]
	private Sprite[] m_items;
	[SerializeField]
	private Sprite m_root;
	[SerializeField]
	private Button m_reset;
	[SerializeField]
	private Sprite m_tools;
	[SerializeField]
	private CompositionSequence m_animWin;
	[SerializeField]
	private ActiveZone m_zoneApplyFlowers;
	[SerializeField]
	private ActiveZone m_zoneBlocker;
	[SerializeField]
	private ActiveZone m_zoneTools;
	[SerializeField]
	private List<ActiveZone> m_win_pos;

	/// <summary>
	/// Indexed [row, column]. Row 0 holds the starting slots, and rows 1–8 are what SetRoot claims
	/// and what the win positions use.
	/// </summary>
	private ActiveZone[,] m_cells_matrix = new ActiveZone[9, 9];

	public override void Awake() {
		base.Awake();
		m_zoneTools.Hide();
		// Must run before SetstartPosFromItem and SetWinPos, which both read the matrix.
		CreateMatrex();
		SetstartPosFromItem();
		m_returnLocationID = "105_gentlewoman_room";
		SetWinPos();
		// Items 6 and 7 stay hidden until the flower is applied.
		m_items[6].Hide();
		m_items[7].Hide();
		m_animWin.Stop();
	}
	// Use this for initialization
	public override void Start() {
		base.Start();
		// Input stays off until the apply-tool callback below runs.
		readyToPlay = false;
		UpdateMusicAtmosplere();
		GenericPanel<InventoryPanel>.Show();
		GenericPanel<MinigamePanel>.Hide();
		AddApplyToolTask("106_flower", m_zoneApplyFlowers, task => {
			readyToPlay = true;
			m_zoneApplyFlowers.Hide();
			m_zoneBlocker.Hide();
			ClickFromItem();
			m_items[6].Show();
			m_items[7].Show();
			GenericPanel<InventoryPanel>.Hide();
			GenericPanel<MinigamePanel>.Show();
			SetResetBehaviour();
			// The sound is played only while task.complete is false.
			if (!task.complete) {
				PlaySound(m_sounds["apply_tool"]);
			}
		}, "105_mg_flowers_on_flowers_appying_zone", false);

		AddFindToolTask("105_queen_seal", m_tools.gameObject, m_zoneTools);

		// On an earlier completion, the panels are swapped back and the seal zone is shown without
		// replaying the puzzle.
		if (GameState.Has(name + SUFIX_COMPLETE)) {
			m_animWin.Rewind(true);
			GenericPanel<InventoryPanel>.Show();
			GenericPanel<MinigamePanel>.Hide();
			m_zoneTools.Show();
		}
	}

	/// <summary>
	/// Copies each inspector row into the matrix, stamps every cell with its row and column, and
	/// marks it empty. The source arrays are then nulled, so a second call would throw on the null
	/// Length.
	/// </summary>
	private void CreateMatrex() {
		// row 0
		for (int i = 0; i < m_cells_0.Length; i++) {
			m_cells_matrix [0, i] = m_cells_0 [i];
			m_cells_matrix [0, i].GetComponent<cell>().Row = 0;
			m_cells_matrix [0, i].GetComponent<cell>().Column = i;
			m_cells_matrix [0, i].GetComponent<cell>().IsEmpty = true;
		}
		m_cells_0 = null;
		// row 1
		for (int i = 0; i < m_cells_1.Length; i++) {
			m_cells_matrix [1, i] = m_cells_1 [i];
			m_cells_matrix [1, i].GetComponent<cell>().Row = 1;
			m_cells_matrix [1, i].GetComponent<cell>().Column = i;
			m_cells_matrix [1, i].GetComponent<cell>().IsEmpty = true;
		}
		m_cells_1 = null;
		// row 2
		for (int i = 0; i < m_cells_2.Length; i++) {
			m_cells_matrix [2, i] = m_cells_2 [i];
			m_cells_matrix [2, i].GetComponent<cell>().Row = 2;
			m_cells_matrix [2, i].GetComponent<cell>().Column = i;
			m_cells_matrix [2, i].GetComponent<cell>().IsEmpty = true;
		}
		m_cells_2 = null;
		// row 3
		for (int i = 0; i < m_cells_3.Length; i++) {
			m_cells_matrix [3, i] = m_cells_3 [i];
			m_cells_matrix [3, i].GetComponent<cell>().Row = 3;
			m_cells_matrix [3, i].GetComponent<cell>().Column = i;
			m_cells_matrix [3, i].GetComponent<cell>().IsEmpty = true;
		}
		m_cells_3 = null;
		// row 4
		for (int i = 0; i < m_cells_4.Length; i++) {
			m_cells_matrix [4, i] = m_cells_4 [i];
			m_cells_matrix [4, i].GetComponent<cell>().Row = 4;
			m_cells_matrix [4, i].GetComponent<cell>().Column = i;
			m_cells_matrix [4, i].GetComponent<cell>().IsEmpty = true;
		}
		m_cells_4 = null;
		// row 5
		for (int i = 0; i < m_cells_5.Length; i++) {
			m_cells_matrix [5, i] = m_cells_5 [i];
			m_cells_matrix [5, i].GetComponent<cell>().Row = 5;
			m_cells_matrix [5, i].GetComponent<cell>().Column = i;
			m_cells_matrix [5, i].GetComponent<cell>().IsEmpty = true;
		}
		m_cells_5 = null;
		// row 6
		for (int i = 0; i < m_cells_6.Length; i++) {
			m_cells_matrix [6, i] = m_cells_6 [i];
			m_cells_matrix [6, i].GetComponent<cell>().Row = 6;
			m_cells_matrix [6, i].GetComponent<cell>().Column = i;
			m_cells_matrix [6, i].GetComponent<cell>().IsEmpty = true;
		}
		m_cells_6 = null;
		// row 7
		for (int i = 0; i < m_cells_7.Length; i++) {
			m_cells_matrix [7, i] = m_cells_7 [i];
			m_cells_matrix [7, i].GetComponent<cell>().Row = 7;
			m_cells_matrix [7, i].GetComponent<cell>().Column = i;
			m_cells_matrix [7, i].GetComponent<cell>().IsEmpty = true;
		}
		m_cells_7 = null;
		// row 8
		for (int i = 0; i < m_cells_8.Length; i++) {
			m_cells_matrix [8, i] = m_cells_8 [i];
			m_cells_matrix [8, i].GetComponent<cell>().Row = 8;
			m_cells_matrix [8, i].GetComponent<cell>().Column = i;
			m_cells_matrix [8, i].GetComponent<cell>().IsEmpty = true;
		}
		m_cells_8 = null;
	}

	private void ClickFromItem() {
		foreach (Sprite item in m_items) {
			item.onMouseClick += delegate(MouseResponder r) {
				PlaySound(m_sounds["item_action"]);
				if (!IsWin()) {
					// UpItem frees every cell the picked item claims, including cells shared with
					// other items' lines. DownItem on every other item re-marks their claims and
					// reshows their roots, so only the picked item's exclusive cells stay free.
					UpItem(r as Sprite);
					foreach (Sprite it in m_items) {
						if (it != (r as Sprite)) {
							DownItem(it);
						}
					}
					App.DragItem(r as Sprite, vec => {
						PlaySound(m_sounds["item_action"]);
						// Returning true accepts the drop. The item is snapped, its lines are
						// rebuilt, and the win is checked after every accepted drop.
						if (IsChekMove(r as Sprite)) {
							ClearRoots(r as Sprite);
							SetRoot(r as Sprite);
							if (IsWin()) {
								OnComplete();
								PlayAnimWithSound(m_animWin, "105/mg_24").onFinish += finish => {
									m_zoneTools.Show();
								};
							}
							return true;
						} else {
							// On a rejected drop, the item's old claims and roots are restored.
							DownItem(r as Sprite);
							return false;
						}
					}, (vec) => {
						PlaySound(m_sounds["item_action"]);
					});
				}
			};
		}
	}

	private void SetstartPosFromItem() {
		for (int i = 0; i < m_items.Length; i++) {
			if (!GameState.Has(name + "_progress_" + m_items [i].name + "_row")) {
				// if there is no save state
				if (i != 4) {
					m_items [i].pos = m_cells_matrix [0, i].pos;
					m_items [i].GetComponent<item_105_mg_flowers>().Row = 0;
					m_items [i].GetComponent<item_105_mg_flowers>().Column = i;
					m_items [i].GetComponent<item_105_mg_flowers>().OldPos = m_cells_matrix [0, i].pos;
				} else {
					m_items [i].pos = m_cells_matrix [3, 0].pos;
					m_items [i].GetComponent<item_105_mg_flowers>().Row = 3;
					m_items [i].GetComponent<item_105_mg_flowers>().Column = 0;
					m_items [i].GetComponent<item_105_mg_flowers>().OldPos = m_cells_matrix [3, 0].pos;
					ClearRoots(m_items[i]);
					SetRoot(m_items [i]);
				}
				// This marks [0,i] even for item 4, whose start cell is [3,0].
				m_cells_matrix [0, i].GetComponent<cell>().IsEmpty = false;
			} else {
				// if there is save state
				int row = (int)(float)GameState.Get(name + "_progress_" + m_items [i].name + "_row", 0f);
				int col = (int)(float)GameState.Get(name + "_progress_" + m_items [i].name + "_col", 0f);
				m_items [i].pos = m_cells_matrix [row, col].pos;
				// IsChekMove registers the restored item in the grid, with pos already on the
				// saved cell.
				IsChekMove(m_items[i]);
				ClearRoots(m_items[i]);
				SetRoot(m_items [i]);
			}
		}
		// Slot [0,8] is also marked occupied, so nothing can be dropped there.
		m_cells_matrix [0, 8].GetComponent<cell>().IsEmpty = false;
	}

	/// <summary>
	/// Scans rows then columns and takes the first empty cell within M_DISTANS, so scan order
	/// decides between two candidates. On a match, the item snaps to the cell and claims it, its
	/// previous cell [Row, Column] is freed, and the stored row, column and OldPos are updated.
	/// Returns false if no empty cell is in range.
	/// </summary>
	private bool IsChekMove(Sprite element) {
		for (int row = 0; row < 9; row++) {
			for (int col = 0; col < 9; col++) {
				if ((Vector2.Distance(element.pos, m_cells_matrix [row, col].pos) < M_DISTANS) && m_cells_matrix [row, col].GetComponent<cell>().IsEmpty)
				{
					element.pos = m_cells_matrix [row, col].pos;
					m_cells_matrix [row, col].GetComponent<cell>().IsEmpty = false;
					item_105_mg_flowers it = element.GetComponent<item_105_mg_flowers>();
					m_cells_matrix [it.Row, it.Column].GetComponent<cell>().IsEmpty = true;
					it.Row = row;
					it.Column = col;
					it.OldPos = m_cells_matrix [row, col].pos;
					return true;
				}
			}
		}
		return false;
	}

	private void SetRoot(Sprite element){
		item_105_mg_flowers it = element.GetComponent<item_105_mg_flowers>();
		Vector2 pos = Vector2.zero;
		ActiveZone az = null;
		// Old claims are forgotten here without resetting those cells' flags.
		if (it.CellsNotEmty.Count > 0) {
			it.CellsNotEmty.Clear();
		}
		// TOP column
		if (it.Row != 0) {
			for (int i = 1; i < 9; i++) {
				m_cells_matrix [i, it.Column].GetComponent<cell>().IsEmpty = false;
				it.CellsNotEmty.Add (m_cells_matrix [i, it.Column]);
			}
			// Roots are drawn to both ends of the row and column. AddRoot skips a zero distance,
			// so an item already at an end cell gets no root toward it.
			AddRoot (element, Vector2.Distance (element.pos, m_cells_matrix [it.Row, 8].pos), m_cells_matrix [it.Row, 8]);
			AddRoot (element, Vector2.Distance (element.pos, m_cells_matrix [it.Row, 0].pos), m_cells_matrix [it.Row, 0]);
			// LEFT ROW
			for (int i = 0; i < 9; i++) {
				m_cells_matrix [it.Row, i].GetComponent<cell>().IsEmpty = false;
				it.CellsNotEmty.Add (m_cells_matrix [it.Row, i]);
			}
			AddRoot (element, Vector2.Distance (element.pos, m_cells_matrix [8, it.Column].pos), m_cells_matrix [8, it.Column]);
			AddRoot (element, Vector2.Distance (element.pos, m_cells_matrix [1, it.Column].pos), m_cells_matrix [1, it.Column]);
			// LEFT Diagonal
			//		NW
			int x = it.Row;
			int y = it.Column;
			// Each diagonal loop runs at least once at i = 0 on the item's own cell, so pos and az
			// are always set. Example at [3,0]: NW runs to (8,5), SW to (1,2), while SE and NE
			// stop at (3,0), giving distance 0 and no root.
			for (int i = 0; ((x + i < 9) && (y + i < 9)); i++) {
				m_cells_matrix [x + i, y + i].GetComponent<cell>().IsEmpty = false;
				it.CellsNotEmty.Add (m_cells_matrix [x + i, y + i]);
				pos = m_cells_matrix [x + i, y + i].pos;
				az = m_cells_matrix [x + i, y + i];
			}
			AddRoot (element, Vector2.Distance (element.pos, pos), az);

			//		SW
			for (int i = 0; ((x - i > 0) && (y + i < 9)); i++) {
				m_cells_matrix [x - i, y + i].GetComponent<cell>().IsEmpty = false;
				it.CellsNotEmty.Add (m_cells_matrix [x - i, y + i]);
				pos = m_cells_matrix [x - i, y + i].pos;
				az = m_cells_matrix [x - i, y + i];
			}
			AddRoot (element, Vector2.Distance (element.pos, pos), az);
			//		SE
			for (int i = 0; ((x - i > 0) && (y - i >= 0)); i++) {
				m_cells_matrix [x - i, y - i].GetComponent<cell>().IsEmpty = false;
				it.CellsNotEmty.Add (m_cells_matrix [x - i, y - i]);
				pos = m_cells_matrix [x - i, y - i].pos;
				az = m_cells_matrix [x - i, y - i];
			}
			AddRoot (element, Vector2.Distance (element.pos, pos), az);
			//		NE
			for (int i = 0; ((x + i < 9) && (y - i >= 0)); i++) {
				m_cells_matrix [x + i, y - i].GetComponent<cell>().IsEmpty = false;
				it.CellsNotEmty.Add (m_cells_matrix [x + i, y - i]);
				pos = m_cells_matrix [x + i, y - i].pos;
				az = m_cells_matrix [x + i, y - i];
			}
			AddRoot (element, Vector2.Distance (element.pos, pos), az);
		}
	}

	/// <summary>
	/// Frees the item's claimed cells and hides its roots while it is being dragged.
	/// </summary>
	private void UpItem(Sprite element) {
		item_105_mg_flowers it = element.GetComponent<item_105_mg_flowers>();
		if (it.CellsNotEmty.Count > 0) {
			foreach (ActiveZone item in it.CellsNotEmty) {
				item.GetComponent<cell>().IsEmpty = true;
			}
		}
		if (it.Roots.Count > 0) {
			foreach (Sprite root in it.Roots) {
				root.Hide();
			}
		}
	}

	/// <summary>
	/// The inverse of UpItem: it re-marks the claimed cells as occupied and shows the roots again.
	/// </summary>
	private void DownItem(Sprite element) {
		item_105_mg_flowers it = element.GetComponent<item_105_mg_flowers>();
		if (it.CellsNotEmty.Count > 0) {
			foreach (ActiveZone item in it.CellsNotEmty) {
				item.GetComponent<cell>().IsEmpty = false;
			}
		}
		if (it.Roots.Count > 0) {
			foreach (Sprite root in it.Roots) {
				root.Show();
			}
		}
	}

	/// <summary>
	/// Clones the root template, stretches it to the distance, and derives colsCount from the
	/// template's width divided by that distance, truncated. A stretchable spring then ties it
	/// between the item and the target cell. A zero distance is skipped, which also avoids dividing
	/// by zero.
	/// </summary>
	private void AddRoot(Sprite element, float widhts, ActiveZone cell) {
		if (widhts != 0) {
			item_105_mg_flowers it = element.GetComponent<item_105_mg_flowers>();
			Sprite tmp = m_root.Clone();
			float colsPerWidth = tmp.width / widhts;
			tmp.width = widhts;
			tmp.Resize();
			it.Roots.Add (tmp);
			tmp.colsCount = (int)colsPerWidth;
			tmp.HotSpotToCenter();
			tmp.Resize();
			Spring.AddSpring(tmp.gameObject, element.gameObject, cell.gameObject).isStretchable = true;
		}
	}

	/// <summary>
	/// Destroys the item's root clones and empties the list, but leaves cell occupancy alone.
	/// </summary>
	private void ClearRoots(Sprite element) {
		item_105_mg_flowers it = element.GetComponent<item_105_mg_flowers>();
		if (it.Roots.Count > 0) {
			foreach (Sprite root in it.Roots) {
				root.Destroy();
			}
			it.Roots.Clear();
		}
	}

	/// <summary>
	/// The puzzle counts as won once every item is off row 0, wherever it sits on the board.
	/// </summary>
	private bool IsWin() {
		foreach (Sprite item in m_items) {
			if (item.GetComponent<item_105_mg_flowers>().Row == 0) {
				return false;
			}
		}
		return true;
	}

	public override void OnComplete() {
		GenericPanel<InventoryPanel>.Show();
		GenericPanel<MinigamePanel>.Hide();
		// This is cleared before base.OnComplete, and the return is instead scheduled in
		// OnToolFoundFinish.
		m_needReturnToParentLocationOnComplete = false;
		base.OnComplete();
	}

	public override void OnSkip() {
		base.OnSkip();
		// Only rows 1–8 are reset, so the row-0 slots keep their flags. Each item's old cell is
		// freed by IsChekMove when it moves.
		for (int row = 1; row < 9; row++) {
			for (int col = 0; col < 9; col++) {
				m_cells_matrix [row, col].GetComponent<cell>().IsEmpty = true;
			}
		}
		foreach (Sprite item in m_items) {
			ClearRoots(item);
			item.GetComponent<item_105_mg_flowers>().CellsNotEmty.Clear();
		}
		for (int i = 0; i < m_items.Length; i++) {
			// Item i is placed at m_win_pos[i], then snapped, registered and given lines exactly
			// as a manual drop would be.
			m_items[i].pos = m_win_pos[i].pos;
			IsChekMove(m_items[i]);
			ClearRoots(m_items[i]);
			SetRoot(m_items[i]);
		}
		PlayAnimWithSound(m_animWin, "105/mg_24").onFinish += finish => {
			m_zoneTools.Show();
		};
	}

	private void SetResetBehaviour() {
		// Drops the saved positions, clears the board and all lines, then reruns the first-time
		// placement from Awake.
		m_reset.onMouseClick += r => {
			foreach (Sprite item in m_items) {
				GameState.Remove(name + "_progress_" + item.name + "_row");
				GameState.Remove(name + "_progress_" + item.name + "_col");
			}
			for (int row = 1; row < 9; row++) {
				for (int col = 0; col < 9; col++) {
					m_cells_matrix [row, col].GetComponent<cell>().IsEmpty = true;
				}
			}
			foreach (Sprite item in m_items) {
				ClearRoots(item);
				item.GetComponent<item_105_mg_flowers>().CellsNotEmty.Clear();
			}
			SetstartPosFromItem();
		};
	}

	private void SetWinPos() {
		// These are one cell per board row, in columns 7,3,0,2,5,1,6,4. No two share a row, column
		// or diagonal (row−column values −6,−1,3,2,0,5,1,4 and row+column values
		// 8,5,3,6,10,7,13,12 are all distinct), so no item's lines block another.
		m_win_pos.Add(m_cells_matrix [1, 7]);
		m_win_pos.Add(m_cells_matrix [2, 3]);
		m_win_pos.Add(m_cells_matrix [3, 0]);
		m_win_pos.Add(m_cells_matrix [4, 2]);
		m_win_pos.Add(m_cells_matrix [5, 5]);
		m_win_pos.Add(m_cells_matrix [6, 1]);
		m_win_pos.Add(m_cells_matrix [7, 6]);
		m_win_pos.Add(m_cells_matrix [8, 4]);
	}

	//сохраняет прогресс сцены перед ее закрытием
	public override void OnLeave() {
		base.OnLeave();
		foreach (Sprite item in m_items) {
			// Stored as floats and read back with a float-to-int cast in SetstartPosFromItem.
			GameState.Set(name + "_progress_" + item.name + "_row", (float)item.GetComponent<item_105_mg_flowers>().Row);
			GameState.Set(name + "_progress_" + item.name + "_col", (float)item.GetComponent<item_105_mg_flowers>().Column);
		}
	}

	protected override void OnToolFoundFinish(Tool tool) {
		base.OnToolFoundFinish(tool);
		// Once the seal is picked up, the scene waits two seconds and then returns to the parent
		// location.
		AddTimer(2f, t => {
			ReturnToParentLocation();
		});
	}
}
