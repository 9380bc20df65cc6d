/*
 * Holds one cell's index, color, fill state and placement data for the chip puzzle; a chip placed
 * here takes its scale, rotation and position shift.
 */
using UnityEngine;
 
public class thief_14_mg_cell : MonoBehaviourEx
{
	[SerializeField] private int m_index;
	[SerializeField] private Scene_14_mg_coach.enElementType m_colorCell;
	/// <summary>
	/// The coach scene resets this for every cell in SetStartPos.
	/// </summary>
	[SerializeField] private bool m_isEmpty;
    [SerializeField] private float m_zRotation;
    [SerializeField] private Vector2 m_targetScale = Vector2.one;
    [SerializeField] private Vector2 m_targetPositionShift = Vector2.zero;
	public int index{ get { return m_index;} set  {m_index = value;} }
	public Scene_14_mg_coach.enElementType Color{ get{ return m_colorCell; } set{ m_colorCell = value; } }
	public bool isempty{ get{ return m_isEmpty; } set{ m_isEmpty = value; } }
	public Vector2 TargetScale
    {
        get
        {
            return m_targetScale;
        }
    }
    public Vector2 TargetShift
    {
        get
        {
            return m_targetPositionShift;
        }
    }
    public float ZRotation
    {
        get
        {
            return m_zRotation;
        }
    }
    /// <summary>
    /// Local x,y plus the same shift that SetPos adds to chip positions, e.g. (300,200) with shift
    /// (0,-20) gives (300,180); snapping and connection end points use it.
    /// </summary>
    public Vector2 CalibratedPos
    {
        get
        {
            return new Vector2(transform.localPosition.x, transform.localPosition.y) + m_targetPositionShift;
        }
    }
}
