/*
 * Defines touch event data and a movie base for mobile players that turns a touch-ended message
 * carrying a count into TouchEventArgs, treats a two-finger touch as a skip and then notifies
 * touchesEnded subscribers.
 */
using System;
using UnityEngine;

public class TouchEventArgs : EventArgs
{
	private int m_touchCount;		
	public TouchEventArgs(int aTouchCount) 
	{
		m_touchCount = aTouchCount;
  	}
	
	public int touchCount 
	{
		get { return m_touchCount; }
	}
}

public abstract class MobileMovie : Movie 
{
	/// <summary>
	/// Takes the count as text, and Convert.ToInt32 throws FormatException on non-numeric text.
	/// </summary>
	private void TouchesEnded(string touchCount)
	{
		OnTouchEnded(new TouchEventArgs( Convert.ToInt32(touchCount)));
	}

	public static MobileMovie Create(string movieName, CancelMovieAction cancelMovieAction, bool pauseGame)
	{
		return null;
	}
	
	public abstract void PlayWithOutStartEndExtension();
	
	public abstract void ShowDialogGUI();
	
	public abstract void CreateTip(string text, Color color, TextAlignment alignment, Vector2 offset, string fontName, int fontSize);
	
    public event MovieEventHandler<TouchEventArgs> touchesEnded;
	
	protected virtual void OnTouchEnded(TouchEventArgs e)
	{
		// Skipped runs before any subscriber hears of the touch.
		if (e.touchCount == 2)
			Skipped();	
		
		if (touchesEnded != null) 
		{
			touchesEnded(this, e);
		}   
	}    

}
