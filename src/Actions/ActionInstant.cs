using UnityEngine;

namespace Actions {
// An action that takes no time: it does its work (Execute) once, at its first step.
public class ActionInstant : SingleAction {
	/// <summary>
	/// Set before Execute runs, so an Update reached again from inside Execute does nothing.
	/// </summary>
	private bool m_done;

	public ActionInstant() {
	}

	public override bool isDone {get {return m_done;}}

	public override void StartWithTarget( GameObject aTarget ) {
		base.StartWithTarget(aTarget);
		// Restarting clears the flag, so Execute runs again.
		m_done = false;
	}

	public override void Step( float dt ) {
		// Any step finishes the action, whatever dt is.
		Update(1.0f);
	}

	public override void Update( float time ) {
		if (m_done)
			return;
		m_done = true;
		Execute();
	}

	protected virtual void Execute() {
	}
}

}//namespace
