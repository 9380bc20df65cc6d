/*
 * Marks one program slot: Index ties it to an entry of the scene's direction list, and IsEmty
 * tracks whether an arrow is placed there.
 */
using UnityEngine;

public class panel_cell : MonoBehaviour
{
    [SerializeField]
    private int m_index;

    /// <summary>
    /// Stores an arrow sprite for this slot through BtNapr.
    /// </summary>
    [SerializeField]
    private Sprite m_btNapr;

    /// <summary>
    /// Slots begin empty.
    /// </summary>
    [SerializeField]
    private bool m_isEmty = true;

    // переменная для определения в панели    пустого элемента                                                             
    public bool IsEmty
    {
        get
        {
            return m_isEmty;
        }
        set
        {
            m_isEmty = value;
        }
    }

    // индекс для панели
    public int Index
    {
        get
        {
            return m_index;
        }
        set
        {
            m_index = value;
        }
    }

    // переменная для задания конкретной кнопки
    public Sprite BtNapr
    {
        get
        {
            return m_btNapr;
        }
        set
        {
            m_btNapr = value;
        }
    }
}
