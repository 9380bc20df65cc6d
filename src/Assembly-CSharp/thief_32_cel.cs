/*
 * Stores the gear sprite sitting in one placement cell, or null when that cell is empty.
 */
using UnityEngine;

public class thief_32_cel : MonoBehaviour {
	
	[SerializeField]
	Sprite m_item = null;
	
	public Sprite item{
		get{
			return m_item;
		}
		set{
			m_item = value;
		}
	}
}
