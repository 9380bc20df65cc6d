/*
 * Moves the target along a cubic curve that starts wherever the target is when the action starts,
 * bends towards the two control points of the config and ends on its end position.
 */
using UnityEngine;

namespace Actions {
// Flies the target (transform.position) along a cubic Bezier curve to config.endPosition over `duration`.
public class BezierTo : ActionInterval {
	private BezierConfig m_config;
	private Vector3 m_start;

	public BezierTo() {
	}

	public bool InitWithDuration( float d, BezierConfig config ) {
		m_config = config;
		return InitWithDuration(d);
	}

	public override void StartWithTarget( GameObject aTarget ) {
		base.StartWithTarget(aTarget);
		m_start = aTarget.transform.position;
	}

	public override void Update( float time ) {
		if (time >= 1.0f) {
			m_target.transform.position = m_config.endPosition;
			return;
		}
		float u = 1.0f - time;
		// These are the cubic's Bernstein weights; at time 0.5 they are 1/8, 3/8, 3/8 and 1/8 for
		// the start, the two control points and the end.
		m_target.transform.position = u * u * u * m_start
			+ 3.0f * u * u * time * m_config.controlPoint1
			+ 3.0f * u * time * time * m_config.controlPoint2
			+ time * time * time * m_config.endPosition;
	}

	protected void Copy( BezierTo action ) {
		base.Copy(action);
		action.m_config = m_config;
	}

	public static BezierTo Create( float duration, BezierConfig config ) {
		BezierTo action = new BezierTo();
		action.InitWithDuration(duration, config);
		return action;
	}
}

}//namespace
