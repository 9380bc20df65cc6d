/*
 * Runs one inner action round after round, starting it before each round and stopping it after. A
 * count of zero or more is driven by time through Update. A negative count is driven by elapsed
 * seconds in Step; its duration is infinite and isDone never becomes true.
 */
using UnityEngine;

namespace Actions {
// Runs its action `times` times in a row (a negative count: forever).
public class Repeat : ActionInterval {
	protected SingleAction m_inner;
	protected int m_times;
	protected int m_total;
	private bool m_innerStarted;

	public Repeat() {
	}

	public bool InitWithAction( SingleAction action, int times ) {
		m_inner = action;
		m_times = times;
		return InitWithDuration(times < 0 ? float.PositiveInfinity : action.duration * times);
	}

	public override bool isDone {get {return m_times >= 0 && m_total >= m_times;}}

	public override void StartWithTarget( GameObject aTarget ) {
		base.StartWithTarget(aTarget);
		m_total = 0;
		m_innerStarted = false;
	}

	public override void Stop() {
		if (m_innerStarted)
			m_inner.Stop();
		m_innerStarted = false;
		base.Stop();
	}

	public override void Step( float dt ) {
		if (m_times >= 0) {
			base.Step(dt);
			return;
		}
		m_elapsed += dt;
		float d = m_inner.duration;
		if (d <= 0.0f) {
			FinishRound();	// an instant action: one round a step
			return;
		}
		// Seconds beyond one round finish rounds: with rounds of 0.5 s and 1.2 s elapsed, two
		// rounds finish and the third runs at 0.4.
		while (m_elapsed >= d && m_target != null) {
			FinishRound();
			m_elapsed -= d;
		}
		if (m_target != null) {
			StartRound();
			m_inner.Update(m_elapsed / d);
		}
	}

	public override void Update( float time ) {
		float rounds = time * m_times;
		// With 3 rounds of 2 s, time 0.67 gives rounds 2.0, so two rounds are finished and the
		// third is started at local time 0.
		while (m_total < m_times && (m_total + 1 <= rounds || time >= 1.0f)) {
			FinishRound();
			if (m_target == null)
				return;
		}
		if (m_total < m_times) {
			StartRound();
			m_inner.Update(rounds - m_total);
		}
	}

	private void StartRound() {
		if (!m_innerStarted) {
			m_inner.StartWithTarget(m_target);
			m_innerStarted = true;
		}
	}

	private void FinishRound() {
		StartRound();
		m_inner.Update(1.0f);
		m_inner.Stop();
		m_innerStarted = false;
		m_total++;
	}

	protected void Copy( Repeat action ) {
		base.Copy(action);
		action.InitWithAction((SingleAction)m_inner.Clone(), m_times);
	}

	public static Repeat Create( SingleAction action, int times ) {
		Repeat repeat = new Repeat();
		repeat.InitWithAction(action, times);
		return repeat;
	}
}

}//namespace
