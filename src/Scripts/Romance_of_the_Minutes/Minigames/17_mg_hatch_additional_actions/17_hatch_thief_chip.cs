/*
 * Holds per-item data for the hatch puzzle: its color, the cell it occupies and its index, which
 * the scene overwrites with the array slot in Awake.
 */
using UnityEngine;

public class thief_17_item : MonoBehaviour
{
    [SerializeField] private scene_17_mg_hatch.enElementType m_colorChip;

    [SerializeField] private thief_17_cell m_cell;
    [SerializeField] private int m_index_item;

    public scene_17_mg_hatch.enElementType Color { get { return m_colorChip; } set { m_colorChip = value; } }
    public thief_17_cell cell { get { return m_cell; } set { m_cell = value; } }
    public int indexItem { get { return m_index_item; } set { m_index_item = value; } }
}
