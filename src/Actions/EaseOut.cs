/*
 * Reshapes the time the inner action sees: with rate 2, time 0.25 becomes 0.5, so a rate above 1
 * front-loads the motion while both ends stay at 0 and 1.
 */
using UnityEngine;

namespace Actions {
// Runs its inner action fast first, then slower: time^(1/rate).
public class EaseOut : ActionEase {
	private float m_rate;

	public EaseOut() {
	}

	public bool InitWithAction( ActionInterval action, float rate ) {
		m_rate = rate;
		return InitWithAction(action);
	}

	public override void Update( float time ) {
		m_other.Update(Mathf.Pow(time, 1.0f / m_rate));
	}

	protected void Copy( EaseOut action ) {
		base.Copy(action);
		action.m_rate = m_rate;
	}

	public static EaseOut Create( ActionInterval action, float rate ) {
		EaseOut ease = new EaseOut();
		ease.InitWithAction(action, rate);
		return ease;
	}
}

}//namespace
