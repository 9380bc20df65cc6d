/*
 * Per-flower state for the board minigame: current grid row and column, last snapped position, the
 * cells its lines claim, and the root sprites drawn along those lines. The scene fills and clears
 * both lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class item_105_mg_flowers : MonoBehaviourEx {
	[SerializeField]
	private int m_row;

	[SerializeField]
	private int m_column;

	[SerializeField]
	private List<ActiveZone> m_cells_not_emty;

	[SerializeField]
	private List<Sprite> m_roots;

	[SerializeField]
	private Vector2 m_old_pos = Vector2.zero;

	public int Row{
		get{ return m_row;}
		set{ m_row = value;}
	}

	public int Column{
		get{ return m_column;}
		set{ m_column = value;}
	}

	public Vector2 OldPos{
		get{ return m_old_pos;}
		set{ m_old_pos = value;}
	}

	public List<ActiveZone> CellsNotEmty{
		get{ return m_cells_not_emty;}
		set{ m_cells_not_emty = value;}
	}

	public List<Sprite> Roots{
		get{ return m_roots;}
		set{ m_roots = value;}
	}
}
