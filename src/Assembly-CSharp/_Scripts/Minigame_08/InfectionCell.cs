// InfectionCell.cs
//
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A cell of the infection field (mini-game 08). It may hold a team element; its besides are the cells
/// around it (the eight neighbours). An element copies itself to a beside cell, or jumps to a cell two
/// steps away (a cell that shares a beside with its own); where it lands it turns the elements of the
/// other team in the besides into its own team. A locked cell (the game is over) takes no clicks.
/// </summary>
public class InfectionCell : GameElement
{
	private int m_column;
	private int m_row;
	private InfectionTeamElement m_element;
	private InfectionCellVisualPart m_visualPart;
	private List<InfectionCell> m_besides = new List<InfectionCell>();
	private bool m_locked = false;

	public new Action<InfectionCell> onMouseClick;

	/// <summary>
	/// The cell of column i and row j of a field: cells go right by shift.x and down by shift.y,
	/// the cell's centre in the middle of its size.
	/// </summary>
	public static InfectionCell Create(int i, int j, Vector2 shift, Vector2 size, Transform parent)
	{
		GameObject obj = new GameObject("cell_" + i + "_" + j);
		obj.transform.parent = parent;
		obj.transform.localPosition = new Vector3((i + 0.5f) * shift.x, (j + 0.5f) * shift.y, 0f);

		BoxCollider collider = obj.AddComponent<BoxCollider>();
		collider.size = new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), 0f);

		InfectionCell cell = obj.AddComponent<InfectionCell>();
		cell.m_column = i;
		cell.m_row = j;
		return cell;
	}

	public int column
	{
		get { return m_column; }
	}

	public int row
	{
		get { return m_row; }
	}

	/// <summary>
	/// The element in the cell. An element put in a cell becomes its child, keeping its place on screen,
	/// so that it can move to the cell's centre.
	/// </summary>
	public InfectionTeamElement Element
	{
		get { return m_element; }
		set
		{
			m_element = value;
			if (m_element != null)
			{
				m_element.transform.parent = transform;
			}
		}
	}

	public bool Empty
	{
		get { return m_element == null; }
	}

	public bool Locked
	{
		get { return m_locked; }
		set { m_locked = value; }
	}

	public InfectionCellVisualPart VisualPart
	{
		get { return m_visualPart; }
	}

	public List<InfectionCell> Besides
	{
		get { return m_besides; }
	}

	public void AddVisualPart(InfectionCellVisualPart visualPart)
	{
		m_visualPart = visualPart;
	}

	public void AddBeside(InfectionCell cell)
	{
		if (cell != this && !m_besides.Contains(cell))
		{
			m_besides.Add(cell);
		}
	}

	/// <summary>
	/// True when the cell is one of the besides of this one (one step: the element copies itself there).
	/// </summary>
	public bool HaveBesideAs(InfectionCell cell)
	{
		return m_besides.Contains(cell);
	}

	/// <summary>
	/// True when the cell and this one have a beside in common (two steps at most: the element can jump there).
	/// </summary>
	public bool HaveCommonBesideWith(InfectionCell cell)
	{
		if (cell == this)
		{
			return false;
		}
		foreach (InfectionCell beside in m_besides)
		{
			if (beside.HaveBesideAs(cell))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The element of this cell takes over the elements of the other teams in the besides.
	/// </summary>
	public void InfectBesides()
	{
		if (m_element == null)
		{
			return;
		}
		InfectionTeamElement.Team team = m_element.CurrentTeam;
		foreach (InfectionCell beside in m_besides)
		{
			InfectionTeamElement other = beside.Element;
			if (other != null && other.CurrentTeam != team && other.CurrentTeam != InfectionTeamElement.Team.None)
			{
				other.CurrentTeam = team;
				other.AnimateInfection();
			}
		}
	}

	/// <summary>
	/// Empties the cell for a new game: its element goes away, the cell is unlocked and shown plain.
	/// </summary>
	public void Clear()
	{
		if (m_element != null)
		{
			Destroy(m_element.gameObject);
			m_element = null;
		}
		m_locked = false;
		if (m_visualPart != null)
		{
			m_visualPart.State = 0;
		}
	}

	public override void LeftMouseClick(Vector2 mp)
	{
		base.LeftMouseClick(mp);
		if (!m_locked && onMouseClick != null)
		{
			onMouseClick(this);
		}
	}
}
