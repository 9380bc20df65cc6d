/*
 * A paged help screen: the pages are localized HELP_TEXT_1 to HELP_TEXT_N strings from the
 * main_help table, where N is m_pageCount. The arrow buttons move m_pageIndex and cross-fade the
 * text. Each move re-enables the opposite arrow and disables its own arrow at the end of the
 * range. The OK button or Escape closes the screen.
 */
using UnityEngine;


public class MainMenuHelp : Screen
{
	[SerializeField] ColorPlane m_fade;
	[SerializeField] TextButton m_btnOk;
	[SerializeField] TextMesh m_textMesh;
	[SerializeField] Button    m_btnLeft;
	[SerializeField] Button    m_btnRight;


	int m_pageIndex = 0;
	[SerializeField] int m_pageCount = 1;
	
	public override void Start()
	{
		base.Start();

		m_textMesh.text = GetText("HELP_TEXT_1");
		m_textMesh.AlignWords(1100f);
		
		m_btnLeft.onMouseClick	+= responder => ScrollLeft();
		m_btnRight.onMouseClick	+= responder => ScrollRight();
		m_btnOk.onMouseClick	+= Close;
		
		// With m_pageCount of 1, both arrows start disabled, because index 0 is also the last
		// page.
		if (m_pageIndex == 0)
			m_btnLeft.Disable();
		if (m_pageIndex >= m_pageCount - 1)
			m_btnRight.Disable();
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);
		
		if (Input.GetKeyUp(KeyCode.Escape))
			Close(null);
	}
	
	void ScrollLeft()
	{
		if (m_pageIndex > 0)
		{
			m_btnRight.Enable();
			
			--m_pageIndex;
			// Keys are one-based, so stepping back from index 1 to 0 loads HELP_TEXT_1.
			FlipText( "HELP_TEXT_" + (m_pageIndex + 1).ToString() );

			if(m_pageIndex == 0)
				m_btnLeft.Disable();
		}
	}
	
	void ScrollRight()
	{
		if (m_pageIndex < m_pageCount - 1)
		{
			m_btnLeft.Enable();
			
			++m_pageIndex;
			FlipText( "HELP_TEXT_" + (m_pageIndex +  1).ToString() );
			
			if (m_pageIndex >= m_pageCount - 1)
				m_btnRight.Disable();
		}
	}
	
	void FlipText(string newTextID)
	{
		// The key is resolved before the timer starts, so the closure holds finished text. The
		// text swap waits for the 0.25 s fade-out, and then the text fades back in.
		newTextID = GetText(newTextID);
		
		m_textMesh.FadeOutOldWay(0.25f);
		AddTimer(0.25f, a =>
		{
			m_textMesh.text = newTextID;
			m_textMesh.AlignWords(1100f);
			m_textMesh.FadeInOldWay(1f, 0.25f);
		});
	}
	
	string GetText(string text)
	{
		return Localization.GetString(text, "main_help");
	}
	
	void Close(MouseResponder responder)
	{
		// ignoreMouse is set below on the first close, so a later click or Escape press returns
		// here and does not pop the screen a second time.
		if (m_fade.ignoreMouse)
			return;
		
		if (m_screenStack != null)
			m_screenStack.Pop(this);
		
		m_fade.ignoreMouse = true;
		m_btnOk.Disable();
		m_btnLeft.Disable();
		m_btnRight.Disable();
	}
	
	public override void FadeOut()
	{
		base.FadeOut();
		m_textMesh.FadeOutOldWay(0.25f);
	}
	
	public override void FadeIn(float to)
	{
		base.FadeIn(to);
		m_textMesh.FadeInOldWay(1f, 0.25f);
	}
}
