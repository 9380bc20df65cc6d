using UnityEngine;

using System;

/// <summary>
/// Calls back after a time: once (then the timer component goes away) or every period when repeating.
/// Counts in DoUpdate, so a frozen or disabled timer waits. timeToFire can be changed while it waits.
/// </summary>
public class Timer : MonoBehaviourEx
{
	private float m_timeToFire = 0f;
	private float m_period = 0f;
	private bool m_repeat = false;
	private bool m_fired = false;
	private Action<Timer> m_onFire;

	public void Init(float time, Action<Timer> callback, bool repeat = false)
	{
		m_timeToFire = time;
		m_period = time;
		m_repeat = repeat;
		m_fired = false;
		m_onFire = callback;
	}

	/// <summary>
	/// Seconds left before the timer fires.
	/// </summary>
	public float timeToFire
	{
		get { return m_timeToFire; }
		set { m_timeToFire = value; }
	}

	public override void DoUpdate(float timeDelta)
	{
		if (m_fired) {
			return;
		}
		m_timeToFire -= timeDelta;
		if (m_timeToFire > 0f) {
			return;
		}
		if (m_repeat) {
			m_timeToFire += m_period > 0f ? m_period : 0f;
			if (m_timeToFire < 0f) {
				m_timeToFire = 0f;
			}
		} else {
			m_fired = true;
			UnityEngine.Object.Destroy(this);
		}
		if (m_onFire != null) {
			m_onFire(this);
		}
	}
}
