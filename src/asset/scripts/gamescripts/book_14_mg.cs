/*
 * Stores a serialized 2D position that WinPos reads and writes.
 */
using UnityEngine;

public class book_14_mg : MonoBehaviour 
{
    [SerializeField] private Vector2 m_winPos;

    public Vector2 WinPos { get { return m_winPos; } set { m_winPos = value; } }
}
