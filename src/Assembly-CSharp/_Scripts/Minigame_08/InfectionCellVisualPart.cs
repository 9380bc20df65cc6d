// InfectionCellVisualPart.cs
//
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The look of an infection cell: one sprite per state (0 plain, 1 a cell the selected element can copy to,
/// 2 a cell it can jump to), only the sprite of the current state shown. The sprites take no clicks: the cell does.
/// </summary>
public class InfectionCellVisualPart : MonoBehaviour
{
	private List<Sprite> m_states = new List<Sprite>();
	private int m_state = -1;

	public void Reinit(List<Sprite> states)
	{
		m_states = states;
		m_state = -1;
		foreach (Sprite sprite in m_states)
		{
			sprite.Hide();
			sprite.ignoreMouse = true;
		}
	}

	public int State
	{
		get { return m_state; }
		set
		{
			if (m_state == value)
			{
				return;
			}
			m_state = value;
			for (int i = 0; i < m_states.Count; ++i)
			{
				m_states[i].visible = i == m_state;
				m_states[i].ignoreMouse = true;
			}
		}
	}
}
