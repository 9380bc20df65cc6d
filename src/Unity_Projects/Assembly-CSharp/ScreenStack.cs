/*
 * Keeps an ordered list of screens whose last entry is the top. Screens join through the
 * ScreenStarted notification. A push places the new screen 1000 z units below the current top, can
 * freeze that top, and tells both screens of the change. A pop destroys the screen, then unfreezes
 * the new top and tells it so.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenStack
{
	List<Screen> m_screens;

	public ScreenStack()
	{
		m_screens = new List<Screen>();

		NotificationCenter.AddObserver("ScreenStarted", ScreenStarted);
	}

	public void Push( Screen screen )
	{
		Push(screen, true);
	}
	
	public void Push( Screen screen, bool freezePrevious)
	{
		int zDepth = 0;
		Screen top = Top();
		
		if (top != null)
		{
			// Each push sits 1000 units lower in z: a top at -1000 puts the next screen at -2000,
			// and the first screen goes to 0.
			zDepth = (int) (top.transform.position.z) - 1000;
		}
		
		screen.transform.position = new Vector3(screen.transform.position.x, screen.transform.position.y, zDepth);
		
		if (top != null)
		{
			if (freezePrevious)
				top.Freeze();

			top.OnResignTop();
		}
		
		m_screens.Add(screen);
		screen.screenStack = this;
		screen.FadeIn ();
		screen.OnEnter();
	}
	
	public void Pop()
	{
		Screen screen = Top ();
		// On an empty stack Pop does nothing.
		if (screen)
			Pop(screen);
	}
	
	public void Pop( Screen screen )
	{
		screen.OnLeave();
		Remove(screen);
		screen.screenStack = null;
		screen.Destroy();
		
		Screen prevScreen = Top();
		
		if (prevScreen != null)
		{
			prevScreen.UnFreeze();
			prevScreen.OnBecameTop();
		}
	}
	
	public void Remove( Screen screen )
	{
		m_screens.Remove(screen);
	}

	public Screen Top()
	{
		if (m_screens.Count > 0) 
			return m_screens [m_screens.Count - 1];
		
		return null;
	}
	
	public void Clear()
	{
		// Clear destroys every screen without unfreezing any of them or calling OnBecameTop.
		foreach(Screen screen in m_screens)
		{
			screen.OnLeave();
			screen.screenStack = null;
			screen.Destroy();
		}
		
		m_screens.Clear();
	}

	private void ScreenStarted(Notification notify)
	{
		Screen screen = notify.sender as Screen;
		// Each screen decides through freezesStackOnPush whether the screen below it freezes.
		Push(screen, screen.freezesStackOnPush);
	}
	
	public bool ScreenIsInStack(Screen screen)
	{
		return m_screens.Contains(screen);
	}
	
	public bool ScreenIsInStack(string screenName)
	{
		return m_screens.Exists(screen => screen.name == screenName);
	}

	public bool Contains( Screen scr )
	{
		return m_screens.Contains(scr);
	}
}
