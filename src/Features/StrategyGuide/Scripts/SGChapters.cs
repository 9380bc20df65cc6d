/*
 * Builds the guide's chapter menu: one clickable TextMesh title per chapter, laid out in two
 * columns under this element, each mapped to its chapter's first page index. Clicking an enabled
 * title hides the menu and asks the StrategyGuideScreen on the parent transform to show that page.
 * Init must run first, because Show, Hide and the fades act only on the titles it created. Show
 * and Hide also switch the home button the opposite way.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class SGChapters : GameElement 
{
	private const float SEEK = 50;
	
	[SerializeField] private Button m_btnHome;
	
	/// <summary>
	/// Keys are the titles that Show, Hide and the fades walk over; values are each chapter's first
	/// page index.
	/// </summary>
	private Dictionary<TextMesh, int> m_indexator = new Dictionary<TextMesh, int>();
	
	private bool m_isShowed = true;
	public bool isShowd 
	{
		get { return m_isShowed; } 
		set	{ m_isShowed = value; } 
	}
	
	public void Init(Dictionary<string, int> chaptersInfo) 
	{
		int i = 0;
		foreach(KeyValuePair<string, int> item in chaptersInfo) 
		{	
			CreateChapterReference(item.Key, GetNewPosition(i, chaptersInfo.Count), item.Value);
			i++;
		}
		
		m_btnHome.Hide();
	}	
	
	/// <summary>
	/// All titles but the last fill a left column and then a right one, and the last is centred
	/// below. For count 5, line is 1: indices 0 and 1 go to x -240 at y 150 and 100, and indices 2
	/// and 3 go to x 240 at the same heights. Index 4 uses row (5+1)/2 = 3, so it sits at x 0, y 0.
	/// </summary>
	Vector2 GetNewPosition(int index, int count) 
	{	
		int deltaX = 0;
		if (index >= 0 && index < count - 1) 
		{
			int line = count / 2 - 1;
			if (index > line) 
			{
				index -= line + 1;
				deltaX = 240;
			}
			else 
			{
				deltaX = -240;
			}
		}
		else 
		{
			index = (count + 1) / 2;
		}
		
		return new Vector2(deltaX, 150 - SEEK * index);
	}
	
	void CreateChapterReference(string chapterName, Vector2 textPos, int chapterIndex)
	{
		TextMesh text = new GameObject("text").AddComponent<TextMesh>();	
		GameElement item = text.gameObject.AddComponent<GameElement>();
		text.gameObject.AddComponent<MeshRenderer>();

		Font font = Resources.Load("gui/font/trajanbold") as Font;		
		text.font = font;
		text.text = chapterName;
		text.renderer.sharedMaterial = font.material;
		text.anchor = TextAnchor.MiddleCenter;
		text.characterSize = 12;
		
		item.AttachTo(gameObject);
		item.transform.localPosition = new Vector3(textPos.x, textPos.y, -1);

		// The collider lets the title receive the mouse events wired below.
		item.gameObject.AddComponent<BoxCollider>();
		
		// Chapters that start at or past PAGE_COUNT are drawn grey and get no handlers, so in demo
		// mode, where PAGE_COUNT is 1, only a chapter starting at page 0 opens.
		if (chapterIndex < StrategyGuideScreen.PAGE_COUNT)
		{
			//Set callbacks
			text.renderer.material.color = new Color(1, 1, 1);
			item.onMouseEnter += OnTextMouseEnter;
			item.onMouseLeave += OnTextMouseLeave;
			item.onMouseClick += OnTextMouseClick;	
		}
		else
		{
			text.renderer.material.color = new Color(0.6f, 0.6f, 0.6f);
		}
		
		m_indexator.Add(text, chapterIndex);
	}
	
	void OnTextMouseEnter(MouseResponder text)
	{
		TextMesh item = text.GetComponent<TextMesh>();	
		item.renderer.material.color = new Color(1, 0.5f, 0.5f);
		AudioSystem.PlaySound("main_menu/button_enter");
	}
	
	void OnTextMouseLeave(MouseResponder text)
	{
		TextMesh item = text.GetComponent<TextMesh>();	
		item.renderer.material.color = new Color(1, 1, 1);
	}
	
	void OnTextMouseClick(MouseResponder text)
	{
		StrategyGuideScreen thisScreen = gameObject.transform.parent.GetComponent<StrategyGuideScreen>();
		Hide();
		thisScreen.ShowPage(m_indexator[text.GetComponent<TextMesh>()]);
		AudioSystem.PlaySound("main_menu/button_click");
	}
	
	
	public override void FadeIn(float to)
	{
		base.FadeIn(to);
		foreach (TextMesh text in m_indexator.Keys) 
		{
			text.FadeInOldWay(1, 0.25f);
		}	
	}
	
	public override void FadeOut()
	{
		base.FadeOut();
		foreach (TextMesh text in m_indexator.Keys)
		{
			text.FadeOutOldWay(0.25f);
		}	
	}
	
	public void Show()
	{
		m_isShowed = true;
		foreach (TextMesh text in m_indexator.Keys) 
		{
			text.renderer.enabled = true;
			text.GetComponent<GameElement>().ignoreMouse = false;
		}	
		
		m_btnHome.Hide();
	}		
	
	public void Hide()
	{
		m_isShowed = false;
		foreach (TextMesh text in m_indexator.Keys) 
		{
			text.renderer.enabled = false;
			text.GetComponent<GameElement>().ignoreMouse = true;
		}	
		
		m_btnHome.Show();
	}
}
