/*
 * Chains actions by mapping its own time onto the current child. Each child is started just before
 * its first update and is finished with Update(1) and Stop before the next one starts. Instant
 * children have no duration and finish the moment they are reached.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Actions {
// Runs its actions one after another; its duration is the sum of theirs.
public class Sequence : ActionInterval {
	private List<Action> m_actions = new List<Action>();
	private int m_current;
	private bool m_currentStarted;

	public Sequence() {
	}

	public bool InitWithActions( Action[] actions ) {
		m_actions = new List<Action>(actions);
		float d = 0.0f;
		foreach (Action action in m_actions)
			d += DurationOf(action);
		return InitWithDuration(d);
	}

	/// <summary>
	/// The sequence is done once every child has been finished, not by elapsed time.
	/// </summary>
	public override bool isDone {get {return m_current >= m_actions.Count;}}

	public override void StartWithTarget( GameObject aTarget ) {
		base.StartWithTarget(aTarget);
		m_current = 0;
		m_currentStarted = false;
	}

	public override void Stop() {
		// Finished children were stopped as they ended, so only a started current one needs
		// stopping.
		if (m_currentStarted && m_current < m_actions.Count)
			m_actions[m_current].Stop();
		m_currentStarted = false;
		base.Stop();
	}

	public override void Update( float time ) {
		// Durations 1, 0 and 2 give 3 s; time 0.5 is second 1.5, which finishes the first two
		// children and runs the third at 0.25.
		float now = time * m_duration;
		float start = 0.0f;
		for (int i = 0; i < m_current; i++)
			start += DurationOf(m_actions[i]);
		// finish every action whose time is over, then bring the current one to its local time
		while (m_current < m_actions.Count) {
			Action action = m_actions[m_current];
			if (!m_currentStarted) {
				action.StartWithTarget(m_target);
				m_currentStarted = true;
			}
			float d = DurationOf(action);
			float local = d > 0.0f ? (now - start) / d : 1.0f;
			if (local < 1.0f && time < 1.0f) {
				action.Update(Mathf.Max(0.0f, local));
				return;
			}
			action.Update(1.0f);
			action.Stop();
			start += d;
			m_current++;
			m_currentStarted = false;
			if (m_target == null)	// the last function stopped this sequence
				return;
		}
	}

	protected void Copy( Sequence action ) {
		base.Copy(action);
		action.InitWithActions(CloneAll(m_actions));
	}

	public static Sequence Create( params Action[] actions ) {
		Sequence sequence = new Sequence();
		sequence.InitWithActions(actions);
		return sequence;
	}
}

}//namespace
