/*
 * Holds serialized grid values for one object: a row, a column, a count, a factor, a go flag and a
 * list of Vector2 path points. All of them are exposed as read/write properties.
 */
using System.Collections.Generic;
using UnityEngine;

public class player : MonoBehaviour
{
    [SerializeField]
    private List<Vector2> m_path;

    //данные что пользователь вводит или заполняет сам
    [SerializeField]
    private int m_rov;

    [SerializeField]
    private int m_colum;

    [SerializeField]
    private int m_count;

    [SerializeField]
    private int factor;

    /// <summary>
    /// Starts true and changes only through IsGo.
    /// </summary>
    private bool m_isgo = true;

    public int Row
    {
        get
        {
            return m_rov;
        }

        set
        {
            m_rov = value;
        }
    }

    public int Factor
    {
        get
        {
            return factor;
        }

        set
        {
            factor = value;
        }
    }

    public int Col
    {
        get
        {
            return m_colum;
        }

        set
        {
            m_colum = value;
        }
    }

    /// <summary>
    /// Appends to the existing path without clearing it; call ClearPath first to replace the path.
    /// </summary>
    public void BildPath(List<Vector2> end)
    {
        foreach (var item in end)
        {
            m_path.Add(item);
        }
    }

    public void ClearPath()
    {
        m_path.Clear();
    }

    public List<Vector2> Path
    {
        get
        {
            return m_path;
        }

        set
        {
            m_path = value;
        }
    }

    public int Count
    {
        get
        {
            return m_count;
        }

        set
        {
            m_count = value;
        }
    }

    /// <summary>
    /// Adds rather than assigns: with Count at 3, SetCount(2) leaves it at 5, and a negative
    /// argument lowers it.
    /// </summary>
    public void SetCount(int a)
    {
        m_count += a;
    }

    public bool IsGo
    {
        get
        {
            return m_isgo;
        }

        set
        {
            m_isgo = value;
        }
    }
}
