/*
 * Keeps a static list of tool names that count as gems, built once by Create. IsGem and List read
 * this list, and GemElement.GetToolNameByPosition scans it in the order the names were added.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GemsList
{
    private static Boolean m_listCreated = false;
    private static List<String> m_gemsList = null;

    public static void Create()
    {
        // Repeated calls do nothing, so the list is built only once.
        if (!m_listCreated)
        {
            m_listCreated = true;
            m_gemsList = new List<String>();

            m_gemsList.Add("01_stone");
            m_gemsList.Add("04_gem");
            m_gemsList.Add("08_gem");
            m_gemsList.Add("10_gem");
            m_gemsList.Add("11_gem");
            m_gemsList.Add("11_morgana_gem");
            m_gemsList.Add("14_gem");
            m_gemsList.Add("15_stone");
            m_gemsList.Add("17_stone");
            m_gemsList.Add("19_gem");
            m_gemsList.Add("21_gem");
            m_gemsList.Add("23_gem");
            m_gemsList.Add("25_gem");
            m_gemsList.Add("26_gem");
            m_gemsList.Add("29_gem");
            m_gemsList.Add("30_gem");
            m_gemsList.Add("31_gem");
            m_gemsList.Add("32_gem");
            m_gemsList.Add("102_gem");
            m_gemsList.Add("103_gem");
            m_gemsList.Add("104_gem");
            m_gemsList.Add("105_gem");
            m_gemsList.Add("106_gem");
            m_gemsList.Add("107_gem");
            m_gemsList.Add("109_gem");
        }
    }

    public static Boolean IsGem(String toolName)
    {
        // Before Create, every name is reported as not a gem and a message is logged.
        if (m_listCreated)
        {
            return m_gemsList.Contains(toolName);
        }
        else
        {
            Debug.Log("Gems list not created");    
            return false;
        }
    }

    public static Boolean IsGem(Tool tool)
    {
        // A null tool is not a gem; otherwise the tool's name is checked.
        if (tool != null)
        {
            return IsGem(tool.name);
        }
        return false;
    }
    
    public static IEnumerable<String> List
    {
        // Null until Create runs.
        get { return m_gemsList; }
    }
}
