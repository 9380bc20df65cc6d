/*
 * Interpolates a position from where the target is at start to a fixed end, snapping onto the end
 * at time 1.
 */
using UnityEngine;

namespace Actions {
// Moves the target (transform.position) to `position` over `duration`. Given a Vector2, z is kept.
public class MoveTo : ActionInterval {
	protected Vector3 m_end;
	protected bool m_keepZ;
	protected Vector3 m_start;

	public MoveTo() {
	}

	public bool InitWithDuration( float d, Vector3 position, bool keepZ ) {
		m_end = position;
		m_keepZ = keepZ;
		return InitWithDuration(d);
	}

	/// <summary>
	/// Subclasses override this to move in another space; LocalMoveTo uses localPosition.
	/// </summary>
	protected virtual Vector3 position {
		get {return m_target.transform.position;}
		set {m_target.transform.position = value;}
	}

	public override void StartWithTarget( GameObject aTarget ) {
		base.StartWithTarget(aTarget);
		m_start = position;
	}

	public override void Update( float time ) {
		// A Vector2 end arrives with z 0, so keepZ swaps in the start's z: from (0, 0, 5) to (4,
		// 2), the target ends at (4, 2, 5).
		Vector3 end = m_keepZ ? new Vector3(m_end.x, m_end.y, m_start.z) : m_end;
		position = time >= 1.0f ? end : Vector3.Lerp(m_start, end, time);
	}

	protected void Copy( MoveTo action ) {
		base.Copy(action);
		action.InitWithDuration(duration, m_end, m_keepZ);
	}

	public static MoveTo Create( float duration, Vector3 position ) {
		MoveTo action = new MoveTo();
		action.InitWithDuration(duration, position, false);
		return action;
	}

	public static MoveTo Create( float duration, Vector2 position ) {
		MoveTo action = new MoveTo();
		action.InitWithDuration(duration, position, true);
		return action;
	}
}

}//namespace
