/*
 * Runs the strategy guide screen. Awake reads chapters and pages from the external localization
 * kit when present, else from the bundled XML, and sets PAGE_COUNT before Start builds the menu.
 * Start wires the arrows and buttons and reopens any page saved in GameState. Pages are built
 * lazily and cached in m_pages by index; only the current page, its neighbours and a page still
 * fading out are kept.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class StrategyGuideScreen : Screen
{
	private readonly Vector3 PAGE_POS = new Vector3(App.ScreenWidth / 2, App.ScreenHeight /2, -200);
	
#pragma warning disable 0649 	
	[SerializeField] private ArrowsSwitcher m_arrowsSwitcher;
	[SerializeField] private TextMesh m_pageIndexText;
	[SerializeField] private Button m_btnHome;
	[SerializeField] private Button m_btnClose;		
	[SerializeField] private SGChapters m_chapters;
#pragma warning restore 0649 
	
	private SGXmlParser m_parser;
	
	private Dictionary<int, SGPageView> m_pages = new Dictionary<int, SGPageView>();
	
	private List<SGPageInfo> m_pagesInfo = new List<SGPageInfo>();
	
	private Dictionary<string, int> m_chaptersInfo = new Dictionary<string, int>();

	/// <summary>
	/// Static so that SGChapters can grey out chapters past it; in demo mode it is 1.
	/// </summary>
	public static int PAGE_COUNT;
	
	bool m_shadowsPanelWasOpened;
	
	static string s_returnLevelId = string.Empty;
	
	public override void Awake()
	{
		base.Awake();
		
		if (Localization.extLocKit != null)
		{
			SGXmlParser.Parse(Localization.extLocKit.SelectNodes("Localization/strategy_guide/chapter"), m_chaptersInfo, m_pagesInfo);
		}
		else
		{
			m_parser = new SGXmlParser();
			m_parser.Parse(m_chaptersInfo, m_pagesInfo);
		}
		
		PAGE_COUNT = App.DEMO ? 1 : m_pagesInfo.Count;
	}
	
	public override void Start()
	{
		base.Start();
		
		IngamePanel.HideDynamically();
		
		// Remembered so that closing restores the panel only if it was open.
		m_shadowsPanelWasOpened = ShadowsPanel.visible;
		ShadowsPanel.Hide();
		
		m_arrowsSwitcher.cycledScroll = true;
		m_chapters.Init(m_chaptersInfo);
		m_arrowsSwitcher.itemsCount = PAGE_COUNT;
		// A missing target page is loaded with its neighbours while the old page is kept, so the
		// old page can fade out as the new one fades in.
		m_arrowsSwitcher.onToggle += (oldIndex, newIndex) => { 
			if (!m_pages.ContainsKey(newIndex))
			{
				LoadPages(newIndex, oldIndex);
			}
			
			SwitchPages(m_pages[newIndex], m_pages[oldIndex]);
			
			m_pageIndexText.text = (newIndex + 1).ToString();	
		};
		
		
		m_btnHome.onMouseClick += (a) =>
		{			
			GameState.Remove("sg_page_index");
			m_chapters.Show();
			HideCurrentPage();
		};
		
		m_btnClose.onMouseClick += (a) =>
		{
			// The index is saved only while a page, not the menu, is open, and GameState stores it
			// as a float.
			if (!m_chapters.isShowd) 
			{
				GameState.Set("sg_page_index", (float)m_arrowsSwitcher.currIndex);
			}
			
			PlaySound("common/sg_close");

			if (m_screenStack != null) 
			{
				IngamePanel.ShowDynamically();

				if (m_shadowsPanelWasOpened)
				{
					ShadowsPanel.Show();
				}

				m_screenStack.Pop(this);
			}			
		};
		
		// -1 means no saved page, so the chapter menu stays up.
		int index = (int)((float)GameState.Get("sg_page_index", -1f));
		if (index != -1) 
		{
			LoadPages(index);
			ShowPage(index);
			m_chapters.Hide();
		}
		else
		{
			HideCurrentPage();
		}
	}
	
	public void ShowPage(int index)
	{
		// With -1 as the old index, no page is kept: every cached page is destroyed and the page
		// is rebuilt with its neighbours. Opacity 1 undoes earlier fades, and the z shift is
		// reversed by HideCurrentPage.
		LoadPages(index, -1);
		SGPageView page = m_pages[index];
		page.opacity = 1;
		page.Show();
		page.z -= 1;
		m_pageIndexText.renderer.enabled = true;
		m_pageIndexText.text = (index + 1).ToString();	
		m_arrowsSwitcher.Show();
		PlaySound("common/sg_click_button");
	}
	
	void HideCurrentPage()
	{
		SGPageView page;
		if (m_pages.TryGetValue(m_arrowsSwitcher.currIndex, out page))
		{
			page.Hide();
			page.z += 1;
		}
			
		m_arrowsSwitcher.Hide();
		m_pageIndexText.renderer.enabled = false;		
	}
	#region Load page methods
	
	SGPageView LoadPage(string text, string[] imageNames)
	{
		GameObject go = new GameObject("page");
		SGPageView page = go.AddComponent<SGPageView>();
		page.transform.parent = transform;	
		page.transform.localPosition = PAGE_POS; 
		page.LoadResources(text, imageNames);
		page.Init();
		page.Hide();
		
		return page;
	}
	
	void LoadPages(int index, int oldIndex)
	{
		SGPageView oldPage;
		m_pages.TryGetValue(oldIndex, out oldPage);
		
		foreach (SGPageView item in m_pages.Values) 
		{
			if (item != oldPage)
			{
				Destroy(item.gameObject);
			}
		}
	
		m_pages.Clear();

		if (oldPage != null)
		{
			m_pages.Add(oldIndex, oldPage);
		}
		
		LoadPages(index);
	}
	
	/// <summary>
	/// Loads the page and its existing neighbours: index 5 loads 4 to 6, index 0 loads 0 and 1, and
	/// the last page loads its predecessor and itself.
	/// </summary>
	void LoadPages(int index)
	{
		int indexPlus = index + 1;
		int indexMinus = index - 1;
		
		if (indexMinus < 0)
		{
			indexMinus = 0;
		}
		
		for (int i = indexMinus ; i <= indexPlus ; i++) 
		{
			if (i < m_pagesInfo.Count)
			{
				if (!m_pages.ContainsKey(i))
				{
					m_pages.Add(i, LoadPage(m_pagesInfo[i].text, m_pagesInfo[i].imageNames.ToArray()));
				}
			}
			else
			{
				break;
			}
		}
		
		m_arrowsSwitcher.currIndex = index;
	}
	
	#endregion
	
	void SwitchPages(SGPageView toShow, SGPageView toHide)
	{
		toShow.z -= 10;
		toHide.z += 10;
		
		toShow.Show();
		
		toShow.FadeIn();
		toHide.FadeOut();
		
		// After the fade, a timer hides the outgoing page. It skips the page while an
		// OpacityChanger is still attached or when it is again the page at currIndex.
		AddTimer(SGPageView.SHOW_HIDE_PAGE_TIME, (t) => 
		{
			if (toHide != null && toHide.GetComponent<OpacityChanger>() == null && m_arrowsSwitcher.currIndex < m_pages.Count && m_pages[m_arrowsSwitcher.currIndex] != toHide)
			{
				toHide.Hide();
			}
		});
	}
	
	public override void FadeIn(float to)
	{
		base.FadeIn(to);
		
		foreach (SGPageView page in m_pages.Values) 
		{
			page.FadeIn(to);
		}
	}
	
	public override void FadeOut()
	{
		base.FadeOut();
		
		foreach (SGPageView page in m_pages.Values) 
		{
			page.FadeOut();
		}
		
		TextMesh txt = m_arrowsSwitcher.GetObject<TextMesh>(string.Empty);

		if (txt != null)
		{
			txt.FadeOutOldWay(0.25f);
		}
	}
	
	
	public static void Load()
	{
		s_returnLevelId = FindMainSceneName();

		Application.LoadLevelAdditive(App.GetLevelName("strategy_guide"));
	}
	
	/// <summary>
	/// Pops each top screen that is not a Scene, or is a ZoomScene, and returns the first remaining
	/// Scene's name. Returns an empty string once Top returns null.
	/// </summary>
	private static string FindMainSceneName()
	{
		Screen topScreen = App.screenStack.Top();
		
		if (topScreen != null)
		{
			if (topScreen is Scene && !(topScreen is ZoomScene))
			{
				return topScreen.name;
			}
			else
			{
				App.screenStack.Pop();
				return FindMainSceneName();
			}
		}
		else
		{
			return string.Empty;
		}
	}
}
