/*
 * Keeps a journal made of three lists: story page names with a cursor for paging, open goal ids,
 * and completed goal ids, each kept free of duplicates. Adding a page or a goal posts a
 * notification. An added page name is held until SortPages turns it into an index in the sorted
 * list. Save writes everything as attributes of one Journal element, with each list joined by
 * commas. Load clears the journal and rebuilds it from that element.
 */
using System;
using System.Collections.Generic;
using System.Xml;

public class Journal
{
    public enum TabType
    {
        Goals,
        Story
    }

    private TabType m_currentTab;

    public TabType currentTab
    {
        get { return m_currentTab; }
        set { m_currentTab = value; }
    }

    private int m_currentPage = 0;
    public int currentPage
    {
        get { return m_currentPage; }
    }

    private List<string> m_pages = new List<string>();

    public List<string> pages
    {
        get { return m_pages; }
    }

    public int pagesCount
    {
        get { return m_pages.Count; }
    }

    private bool m_pagesUpdated = false;
    public bool pagesUpdated
    { 
        get { return m_pagesUpdated; }
        set { m_pagesUpdated = value; }
    }

    /// <summary>
    /// номер страницы для анимации отображения последней добавленной
    /// </summary>
    private int m_lastAddedPageIdx = -1;
    /// <summary>
    /// Sorts with the default string comparer. If a page was added since the last sort, its name is
    /// resolved to its new sorted index and then cleared. Call it after AddPage, because until then
    /// lastAddedPage keeps the old index.
    /// </summary>
    public void SortPages()
    {
        m_pages.Sort();
        if (pagesUpdated)
            if (m_lastAddedPage.Length > 0)
            {
                m_lastAddedPageIdx = m_pages.IndexOf(m_lastAddedPage);
                m_lastAddedPage = string.Empty;
            }
    }
    private string m_lastAddedPage = string.Empty;

    public int lastAddedPage
    { 
        get { return m_lastAddedPageIdx; } 
        set 
        {
            m_lastAddedPageIdx = value;
        }
    }

	private List<string> m_goals = new List<string>();
    public List<string> goals
    {
        get { return m_goals; }
    }
    
	private List<string> m_completeGoals = new List<string>();
	
	public int goalsCount
    {
        get { return m_goals.Count; }
    }

    public List<string> completeGoals { get { return m_completeGoals; } }

    /// <summary>
    /// A name that is already present is ignored and posts nothing. A new name is appended unsorted
    /// and marked as last added.
    /// </summary>
    public void AddPage(string pageName)
    {
        if (m_pages.Contains(pageName))
            return;

        m_pages.Add(pageName);
        m_lastAddedPage = pageName;
        pagesUpdated = true;

        NotificationCenter.Post("JournalAddPage", this);
    }

    public void RemovePage(string pageName)
    {
        if (!m_pages.Contains(pageName))
            return;
        m_pages.Remove(pageName);
    }
    
    
    /// <summary>
    /// A goal that is already open or already completed is not added again, so a completed goal
    /// can't reopen.
    /// </summary>
    public void GoalsAdd(string textId)
    {
		if (!m_goals.Contains(textId) && !m_completeGoals.Contains(textId))
		{
			m_goals.Add(textId);
            NotificationCenter.Post("JournalAddGoal", this);
		}
    }

    /// <summary>
    /// Marks the goal completed. The id stays in the open list, so goals and goalsCount still
    /// include it.
    /// </summary>
    public void GoalsRemove(string textId)
    {
        if (!m_completeGoals.Contains(textId))
            m_completeGoals.Add(textId);
    }

    public bool IsGoalRemoved(string textId)
    {
        return m_completeGoals.Contains(textId);
    }

    /// <summary>
    /// Keeps the cursor within 0..Count-1. On an empty list nothing moves and false is returned.
    /// </summary>
    public bool Next()
    {
        if (m_currentPage < m_pages.Count - 1)
        {
            m_currentPage++;
            return true;
        }
        return false;
    }

    public bool Prev()
    {
        if (m_currentPage > 0)
        {
            m_currentPage--;
            return true;
        }
        return false;
    }

    public int GetPageIndex(string pageName)
    {
        return m_pages.IndexOf(pageName);
    }

	/// <summary>
	/// With 3 pages, indices 3 and -1 return false and leave the cursor where it was.
	/// </summary>
	public bool GoToPage(int index)
    {
        if (index < 0 || index > m_pages.Count - 1)
            return false;
        
        m_currentPage = index;
		return true;
    }	

    /// <summary>
    /// Writes nothing when all three lists are empty, so a later Load finds no element and leaves
    /// the journal cleared. Names are joined with commas, so names must not contain a comma or they
    /// come back split.
    /// </summary>
    public void Save(XmlWriter writer)
    {
        if (m_pages.Count < 1 && m_goals.Count < 1 && m_completeGoals.Count < 1)
            return;

        writer.WriteStartElement("Journal");
        writer.WriteAttributeString("CurrentStoryPage", m_currentPage.ToString());
        writer.WriteAttributeString("LastAddedPage", m_lastAddedPageIdx.ToString());
        writer.WriteAttributeString("pagesUpdated", pagesUpdated.ToString());
        
        // Each name gets a trailing comma that is trimmed afterwards: [a, b] gives "a,b," and then
        // "a,b". An empty list writes no attribute.
        string plist = string.Empty;
        foreach (string page in m_pages)
        {
            plist += page + ",";
        }
        if (plist.Length > 0)
        {
            plist = plist.Substring(0, plist.Length - 1);
            writer.WriteAttributeString("StoryPages", plist);
        }

        plist = string.Empty;
        foreach (string page in m_goals)
        {
            plist += page + ",";
        }
        if (plist.Length > 0)
        {
            plist = plist.Substring(0, plist.Length - 1);
            writer.WriteAttributeString("Goals", plist);
        }

        plist = string.Empty;
        foreach (string page in m_completeGoals)
        {
            plist += page + ",";
        }
        if (plist.Length > 0)
        {
            plist = plist.Substring(0, plist.Length - 1);
            writer.WriteAttributeString("GoalsRemoved", plist);
        }


        writer.WriteEndElement();
    }

    public void Clear()
    {
        m_pages.Clear();
		m_goals.Clear();
        m_completeGoals.Clear();

    	m_currentTab = Journal.TabType.Story;
        m_currentPage = 0;
    }

	/// <summary>
	/// Clears first, so when the element is missing the journal ends up empty on the Story tab. The
	/// saved cursor, index and flag are taken as written.
	/// </summary>
	public void Load(XmlNode node)
	{
        XmlNode journalNode = node.SelectSingleNode("Journal");
        Clear();
        if (journalNode != null)
        {
            m_currentPage = XMLTools.GetAttributeInt(journalNode, "CurrentStoryPage", 0);
            pagesUpdated = XMLTools.GetAttributeBool(journalNode, "pagesUpdated", false);
            m_lastAddedPageIdx = XMLTools.GetAttributeInt(journalNode, "LastAddedPage", -1);

            string plist = XMLTools.GetAttributeString(journalNode, "StoryPages");
            if (plist != string.Empty)
            {
                string[] mfl = plist.Split(new char[] { ',' });
                foreach (string f in mfl)
                {
                    if (!m_pages.Contains(f))
                        m_pages.Add(f);
                }
            }

            // Completed goals are read before open ones, so an id listed in both ends up only as
            // completed.
            plist = XMLTools.GetAttributeString(journalNode, "GoalsRemoved");
            if (plist != string.Empty)
            {
				string[] mfl = plist.Split(new char[] { ',' });
                foreach (string f in mfl)
                {
					if (!m_completeGoals.Contains(f))
	                    m_completeGoals.Add(f);
                }
            }

			plist = XMLTools.GetAttributeString(journalNode, "Goals");
            if (plist != string.Empty)
            {
				string[] mfl = plist.Split(new char[] { ',' });
                foreach (string f in mfl)
                {
					if (!m_goals.Contains(f) && !m_completeGoals.Contains(f))
	                    m_goals.Add(f);
                }
            }
        }
	}

    /// <summary>
    /// Returns the first name in current list order that starts with the prefix, which after
    /// SortPages is the alphabetically first one, or an empty string when none matches. An empty
    /// prefix matches the first page.
    /// </summary>
    public string GetFirstPageOfChapter(string chapterPrefix)
    {
        foreach (string page in m_pages)
        {
            if (page.Length >= chapterPrefix.Length && page.Substring(0, chapterPrefix.Length) == chapterPrefix)
                return page;
        }
        return string.Empty;
    }

    public bool HavePage(string pageName)
    {
        return m_pages.Contains(pageName);
    }

    
}
