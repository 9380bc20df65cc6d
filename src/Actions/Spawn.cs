/*
 * Starts all children together when it starts and maps its time onto each child by that child's
 * own duration, so shorter children end early.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Actions {
// Runs its actions together; its duration is the longest of theirs.
public class Spawn : ActionInterval {
	private List<Action> m_actions = new List<Action>();
	private List<bool> m_finished = new List<bool>();

	public Spawn() {
	}

	public bool InitWithActions( Action[] actions ) {
		m_actions = new List<Action>(actions);
		float d = 0.0f;
		foreach (Action action in m_actions)
			d = Mathf.Max(d, DurationOf(action));
		return InitWithDuration(d);
	}

	public override void StartWithTarget( GameObject aTarget ) {
		base.StartWithTarget(aTarget);
		// The list is rebuilt on each start, so a restarted spawn runs every child again.
		m_finished = new List<bool>();
		foreach (Action action in m_actions) {
			action.StartWithTarget(aTarget);
			m_finished.Add(false);
		}
	}

	public override void Stop() {
		for (int i = 0; i < m_finished.Count; i++)
			if (!m_finished[i])
				m_actions[i].Stop();
		base.Stop();
	}

	public override void Update( float time ) {
		// Durations 1 and 4 give 4 s; time 0.5 is second 2, which finishes the first child and
		// runs the second at 0.5.
		float now = time * m_duration;
		for (int i = 0; i < m_actions.Count && m_target != null; i++) {
			if (m_finished[i])
				continue;
			Action action = m_actions[i];
			float d = DurationOf(action);
			float local = d > 0.0f ? now / d : 1.0f;
			if (local < 1.0f && time < 1.0f) {
				action.Update(local);
			} else {
				// Marking a child finished means it gets Update(1) and Stop only once and is
				// skipped afterwards, including in Stop.
				m_finished[i] = true;
				action.Update(1.0f);
				action.Stop();
			}
		}
	}

	protected void Copy( Spawn action ) {
		base.Copy(action);
		action.InitWithActions(CloneAll(m_actions));
	}

	public static Spawn Create( params Action[] actions ) {
		Spawn spawn = new Spawn();
		spawn.InitWithActions(actions);
		return spawn;
	}
}

}//namespace
