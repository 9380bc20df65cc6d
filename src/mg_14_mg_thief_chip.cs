/*
 * Stores a chip's color and the cell it occupies; the puzzle compares the chip's and cell's colors
 * to detect a win, and reads the cell to find the chip's connections.
 */
using UnityEngine;
 
public class thief_14_mg_chip : MonoBehaviour
{
	[SerializeField] private Scene_14_mg_coach.enElementType m_colorChip;
	[SerializeField] private thief_14_mg_cell m_cell;
	
	public Scene_14_mg_coach.enElementType Color{ get{ return m_colorChip; } set{ m_colorChip = value; } }
	public thief_14_mg_cell cell{ get{ return m_cell; } set{ m_cell = value; } }
}
