/*
 * A single lock in the gate minigames, drawn either as a closed handle with an optional shadow or
 * as an open handle. A click flips this lock and every connected lock. The puzzle is solved by
 * finding the clicks that leave all locks open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class mg_108_lock : MonoBehaviourEx
{
	private bool m_isOpen = false;

	/// <summary>
	/// Each entry must carry an mg_108_lock component; a lock listed twice flips twice and ends up
	/// unchanged.
	/// </summary>
	[SerializeField] private List<ActiveZone> m_conections = null;
	[SerializeField] private Sprite m_handle = null;
	[SerializeField] private Sprite m_handleShadow = null;
	[SerializeField] private Sprite m_open_handle = null;

	//-----------------------------------------------------------------------
	public bool IsOpen
	{
		get { return m_isOpen; }
		set { m_isOpen = value; }
	}

	//-----------------------------------------------------------------------
	public List<ActiveZone> Connections
	{
		get { return m_conections; }
		set { m_conections = value; }
	}

	//-----------------------------------------------------------------------
	public void Change()
	{
		// Toggles the flag and swaps the sprites to match the new value; the shadow sprite is
		// optional.
		if (m_isOpen)
		{
			m_isOpen = !m_isOpen;

			m_open_handle.Hide();
			m_handle.Show();
			if (m_handleShadow != null)
				m_handleShadow.Show();
		}
		else
		{
			m_isOpen = !m_isOpen;

			m_open_handle.Show();
			m_handle.Hide();
			if (m_handleShadow != null)
				m_handleShadow.Hide();
		}
	}

	//-----------------------------------------------------------------------
	public void ChangeOnClick(Action onFinish = null)
	{
		Change();

		if (m_conections.Count != 0)
		{
			foreach (ActiveZone other in m_conections)
				other.GetComponent<mg_108_lock>().Change();
		}

		// onFinish runs after all flips, so a win check inside it sees the final state.
		if (onFinish != null)
			onFinish();
	}

	//-----------------------------------------------------------------------
	public void HideOpenHandle()
	{
		// Only hides the open sprite; setting IsOpen is left to the caller.
		m_open_handle.Hide();
	}

	//-----------------------------------------------------------------------
	public void ShowHandle()
	{
		m_handle.Show();
		if (m_handleShadow != null)
			m_handleShadow.Show();
	}
}
