using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The diary screen (level "journal"), opened from the diary on the in-game panel. It shows the pages of the
/// player's journal one at a time, in two parts: the chapters (the notes of the story) and the map. It opens on
/// the part and page of the last page added (Screen.AddPageToJournal), or on the last page of the part.
/// Page pictures are the textures "journal/&lt;page name&gt;"; a page made of layers is also a prefab there, holding
/// its DiaryPageLogic, which shows the layers the player has reached.
/// </summary>
public class ThiefJournal : Screen
{
    public const string PART_CHAPTERS = "chapters";
    public const string PART_MAP = "map";
    private const string MAP_PREFIX = "map/";
    private const string PAGES_FOLDER = "journal/";

    [SerializeField]
    private JournalPicture m_page;
    [SerializeField]
    private Button m_buttonNext;
    [SerializeField]
    private Button m_buttonPrev;
    [SerializeField]
    private Button m_buttonClose;
    [SerializeField]
    private ActiveZone m_tabChapters;
    [SerializeField]
    private ActiveZone m_tabMap;

    /// <summary>
    /// The journal shown now; cleared on leave or destroy, but only if it is still this one.
    /// </summary>
    private static ThiefJournal s_instance;
    private static Action s_onLeaveAction;
    /// <summary>
    /// These statics outlive the screen, so the part and page to open on are kept between openings.
    /// </summary>
    private static bool s_haveNewPage = false;
    private static string s_currentDiaryPart = PART_CHAPTERS;
    private static string s_pageName = string.Empty;
    private static string s_mapName = string.Empty;

    private List<string> m_pages = new List<string>();
    /// <summary>
    /// -1 when the part has no pages.
    /// </summary>
    private int m_index = -1;
    private GameObject m_pageLayers;

    #region static properties
    public static ThiefJournal Instance
    {
        get { return s_instance; }
    }

    /// <summary>
    /// Called when the journal is left (the in-game panel shows its diary again).
    /// </summary>
    public static Action OnLeaveAction
    {
        get { return s_onLeaveAction; }
        set { s_onLeaveAction = value; }
    }

    /// <summary>
    /// A page was added since the journal was last opened.
    /// </summary>
    public static bool HaveNewPage
    {
        get { return s_haveNewPage; }
        set { s_haveNewPage = value; }
    }

    /// <summary>
    /// The part the journal opens on: PART_CHAPTERS or PART_MAP.
    /// </summary>
    public static string CurrentDiaryPart
    {
        get { return s_currentDiaryPart; }
        set { s_currentDiaryPart = value; }
    }

    /// <summary>
    /// The map page the journal opens on ("map/map_07_08").
    /// </summary>
    public static void SetMapNameByNumber(string pageName)
    {
        s_mapName = pageName;
    }

    /// <summary>
    /// The chapter page the journal opens on ("chapter_01/03_dedlock_dialog_note").
    /// </summary>
    public static void SetPageNameByNumber(string pageName)
    {
        s_pageName = pageName;
    }
    #endregion

    /// <summary>
    /// The page shown, empty when the part has no page.
    /// </summary>
    public string currentPage
    {
        get { return m_index >= 0 && m_index < m_pages.Count ? m_pages[m_index] : string.Empty; }
    }

    public override void Awake()
    {
        base.Awake();
        s_instance = this;
    }

    public override void Start()
    {
        base.Start();

        // ShowPage clamps the index, so stepping past either end stays on the first or last page.
        m_buttonNext.onMouseClick += button => ShowPage(m_index + 1);
        m_buttonPrev.onMouseClick += button => ShowPage(m_index - 1);
        m_buttonClose.onMouseClick += button => Close();
        m_tabChapters.onMouseClick += zone => OpenPart(PART_CHAPTERS);
        m_tabMap.onMouseClick += zone => OpenPart(PART_MAP);

        if (IngamePanel.instance != null)
        {
            // While the journal is open, the in-game panel's back action closes it.
            IngamePanel.OnBackAction = Close;
        }

        // Opening the journal counts as having seen every new page.
        s_haveNewPage = false;
        if (Profiles.current != null)
        {
            Profiles.current.journal.pagesUpdated = false;
        }

        OpenPart(s_currentDiaryPart);
    }

    /// <summary>
    /// Shows a part of the journal, on its remembered page.
    /// </summary>
    public void OpenPart(string part)
    {
        s_currentDiaryPart = part;
        bool map = part == PART_MAP;

        m_pages = new List<string>();
        if (Profiles.current != null)
        {
            foreach (string page in Profiles.current.journal.pages)
            {
                // Map pages are those whose names start with "map/"; all other pages are chapters.
                if (page.StartsWith(MAP_PREFIX) == map)
                {
                    m_pages.Add(page);
                }
            }
        }
        // Sorted by name, so numbered names such as "chapter_01/03_..." come in order.
        m_pages.Sort();

        // Opens on the remembered page, or on the last page when that page is unset or not in this
        // part. With no pages this is -1, which ShowPage handles.
        int index = m_pages.IndexOf(map ? s_mapName : s_pageName);
        ShowPage(index >= 0 ? index : m_pages.Count - 1);
    }

    public void ShowPage(int index)
    {
        // Layers belong to one page, so they are dropped before another page is shown, even when
        // the part is empty.
        if (m_pageLayers != null)
        {
            Destroy(m_pageLayers);
            m_pageLayers = null;
        }

        if (m_pages.Count == 0)
        {
            m_index = -1;
            m_page.Hide();
            m_buttonPrev.Hide();
            m_buttonNext.Hide();
            return;
        }

        m_index = Mathf.Clamp(index, 0, m_pages.Count - 1);
        string page = m_pages[m_index];
        // The page shown becomes the one each part opens on next time.
        if (s_currentDiaryPart == PART_MAP)
        {
            s_mapName = page;
        }
        else
        {
            s_pageName = page;
        }

        // The texture and the layer prefab share one name; loading by type picks each. A missing
        // texture loads as null.
        m_page.texture = Resources.Load(PAGES_FOLDER + page, typeof(Texture)) as Texture;
        m_page.Show();
        GameObject layers = Resources.Load(PAGES_FOLDER + page, typeof(GameObject)) as GameObject;
        // Only a prefab that carries DiaryPageLogic is shown as layers.
        if (layers != null && layers.GetComponent<DiaryPageLogic>() != null)
        {
            m_pageLayers = Instantiate(layers) as GameObject;
            m_pageLayers.transform.parent = m_page.transform;
            // Offset -1 in z from the page, so the layers do not share its depth.
            m_pageLayers.transform.localPosition = new Vector3(0f, 0f, -1f);
        }
        m_buttonPrev.visible = m_index > 0;
        m_buttonNext.visible = m_index < m_pages.Count - 1;
    }

    public void Close()
    {
        App.screenStack.Pop(this);
    }

    public override void OnLeave()
    {
        base.OnLeave();
        if (s_instance == this)
        {
            s_instance = null;
        }
        // Runs on every leave, after the instance has been cleared.
        if (s_onLeaveAction != null)
        {
            s_onLeaveAction();
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        if (s_instance == this)
        {
            s_instance = null;
        }
    }
}
