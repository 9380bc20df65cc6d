using UnityEngine;

namespace Actions {
// An action that lasts `duration` seconds: Step(dt) advances the elapsed time and calls Update(t) with t in 0..1.
// Containers (Sequence, Spawn, Repeat, ActionEase) drive their inner actions through Update(t) as well.
public class ActionInterval : SingleAction {
	protected float m_elapsed;

	public ActionInterval() {
	}

	public float elapsed {
		get {return m_elapsed;}
	}

	/// <summary>
	/// A zero duration is done after its first step.
	/// </summary>
	public override bool isDone {get {return m_elapsed >= m_duration;}}

	public bool InitWithDuration( float d ) {
		m_duration = d;
		m_elapsed = 0.0f;
		return true;
	}

	public override void StartWithTarget( GameObject aTarget ) {
		base.StartWithTarget(aTarget);
		m_elapsed = 0.0f;
	}

	public override void Step( float dt ) {
		m_elapsed += dt;
		// A zero or negative duration jumps straight to the end (t = 1). For example, duration 2
		// and elapsed 0.5 give t = 0.25, and anything past 2 stays at 1.
		Update(m_duration > 0.0f ? Mathf.Clamp01(m_elapsed / m_duration) : 1.0f);
	}

	protected static Action[] CloneAll( System.Collections.Generic.List<Action> actions ) {
		Action[] clones = new Action[actions.Count];
		for (int i = 0; i < clones.Length; i++)
			clones[i] = actions[i].Clone();
		return clones;
	}

	// Length of any action: an action without a duration of its own takes no time.
	protected static float DurationOf( Action action ) {
		SingleAction single = action as SingleAction;
		return single != null ? single.duration : 0.0f;
	}

	protected void Copy( ActionInterval action ) {
		base.Copy(action);
		// The copy gets this duration with its elapsed time at 0.
		action.InitWithDuration(duration);
	}
}

}//namespace
