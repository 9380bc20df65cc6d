using UnityEngine;

namespace Actions {
// Moves the target (transform.localPosition) to `position` over `duration`. Given a Vector2, z is kept.
public class LocalMoveTo : MoveTo {
	public LocalMoveTo() {
	}

	/// <summary>
	/// Overriding this property makes MoveTo's start, blend and end all work in the parent's space.
	/// </summary>
	protected override Vector3 position {
		get {return m_target.transform.localPosition;}
		set {m_target.transform.localPosition = value;}
	}

	public static new LocalMoveTo Create( float duration, Vector3 position ) {
		LocalMoveTo action = new LocalMoveTo();
		action.InitWithDuration(duration, position, false);
		return action;
	}

	public static new LocalMoveTo Create( float duration, Vector2 position ) {
		LocalMoveTo action = new LocalMoveTo();
		// true: the target keeps the z it had at start.
		action.InitWithDuration(duration, position, true);
		return action;
	}
}

}//namespace
