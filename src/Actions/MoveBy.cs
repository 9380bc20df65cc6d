/*
 * Moves relative to where the target is when the action starts; a delta of (2, 0, 0) over 1 s from
 * (1, 1, 0) puts it at (2, 1, 0) halfway and at (3, 1, 0) at the end.
 */
using UnityEngine;

namespace Actions {
// Moves the target (transform.position) by `delta` over `duration`.
public class MoveBy : ActionInterval {
	protected Vector3 m_delta;
	protected Vector3 m_start;

	public MoveBy() {
	}

	public bool InitWithDuration( float d, Vector3 delta ) {
		m_delta = delta;
		return InitWithDuration(d);
	}

	public override void StartWithTarget( GameObject aTarget ) {
		base.StartWithTarget(aTarget);
		m_start = aTarget.transform.position;
	}

	public override void Update( float time ) {
		m_target.transform.position = m_start + m_delta * time;
	}

	protected void Copy( MoveBy action ) {
		base.Copy(action);
		action.m_delta = m_delta;
	}

	public static MoveBy Create( float duration, Vector3 delta ) {
		MoveBy action = new MoveBy();
		action.InitWithDuration(duration, delta);
		return action;
	}
}

}//namespace
