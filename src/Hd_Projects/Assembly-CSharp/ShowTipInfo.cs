/*
 * Cycles through a fixed set of tip strings, giving out one per GetNext call and going back to the
 * first after the last.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShowTipInfo
{
    private int m_index;
    private int m_count;
    private List<string> m_tips;       // list of tips
    
    public ShowTipInfo(string[] tips) 
    {
        m_index = 0;
        m_count = tips.Length;

        m_tips = new List<string>(tips);
    }

    #region Properties
    public int count
    { 
        get { return m_count; } 
    }

    public int index
    {
        get { return m_index; }
        set { m_index = value; }
    }
    
    public List<string> tips
    {
        get { return m_tips; } 
    }
    #endregion

    public string GetNext()
    {
        // A single tip is returned straight away and the index is left alone.
        if (m_count == 1)
            return m_tips[0];

        // Returns the tip at the current index and then moves on, so three tips come out in index
        // order 0, 1, 2, 0. The index property must hold a value from 0 to count-1 before this
        // call.
        string tip = m_tips[m_index];
        m_index++;
        if (m_index >= m_count)
            m_index = 0;
        return tip;
    }

}
