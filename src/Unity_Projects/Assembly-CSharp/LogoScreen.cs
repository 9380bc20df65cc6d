/*
 * Splash screen that finishes when the logo is clicked, or after m_duration seconds if that value
 * is positive. Finish acts only once: it runs m_onFinish, then loads m_nextLevel if one is set.
 */
using System;
using UnityEngine;

public class LogoScreen : Screen 
{
	protected bool m_finishing;
	protected Action m_onFinish;
	protected Timer m_endTimer;
	[SerializeField]
	protected Sprite m_logo;
	[SerializeField]
	protected float m_duration = -1;
	[SerializeField]
	private string m_nextLevel = string.Empty;
	
	public override void Awake()
	{
		base.Awake();
		InitTimer();
		m_logo.onMouseClick += new Action<MouseResponder>(Finish);
	}
	
	protected void InitTimer()
	{
		if (m_duration > 0)
		{
			m_endTimer = AddTimer(m_duration,
				delegate(Timer timer)
			    {
					m_endTimer = null;
					Finish();
				});
		}
		
	}

	protected virtual void Finish(MouseResponder mrsp = null)
	{
		if (m_finishing)
			return;
		m_finishing = true;
		
		if (m_onFinish != null)
			m_onFinish();
	
		if (m_nextLevel.Length > 0)
			App.LoadLevelWithoutAnim(m_nextLevel);
	}
}
