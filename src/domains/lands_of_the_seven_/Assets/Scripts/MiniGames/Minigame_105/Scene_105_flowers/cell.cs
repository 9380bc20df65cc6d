/*
 * Stores one board square's row, column and occupancy flag, which the flower minigame stamps and
 * toggles.
 */
using UnityEngine;

public class cell : MonoBehaviourEx {
	[SerializeField]
	private int m_row;
	[SerializeField]
	private int m_column;
	[SerializeField]
	private bool m_isEmpty = true;

	public bool IsEmpty{
		get{ return m_isEmpty;}
		set{ m_isEmpty = value;}
	}

	public int Row{
		get{ return m_row;}
		set{ m_row = value;}
	}

	public int Column{
		get{ return m_column;}
		set{ m_column = value;}
	}
}
