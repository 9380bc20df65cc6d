/*
 * Rotates relative to the start angle. Each update sets z from that start, so angles beyond 360
 * keep turning (720 spins twice), and a restart turns from wherever the target then is.
 */
using UnityEngine;

namespace Actions {
// Turns the target around z (transform.localEulerAngles.z) by `angle` degrees over `duration`.
public class RotateBy : ActionInterval {
	private float m_angle;
	private float m_start;

	public RotateBy() {
	}

	public bool InitWithDuration( float d, float angle ) {
		m_angle = angle;
		return InitWithDuration(d);
	}

	public override void StartWithTarget( GameObject aTarget ) {
		base.StartWithTarget(aTarget);
		m_start = aTarget.transform.localEulerAngles.z;
	}

	public override void Update( float time ) {
		Vector3 euler = m_target.transform.localEulerAngles;
		// There is no snap at the end: Step's clamped time of 1 gives exactly the start plus the
		// angle.
		euler.z = m_start + m_angle * time;
		m_target.transform.localEulerAngles = euler;
	}

	protected void Copy( RotateBy action ) {
		base.Copy(action);
		action.m_angle = m_angle;
	}

	public static RotateBy Create( float duration, float angle ) {
		RotateBy action = new RotateBy();
		action.InitWithDuration(duration, angle);
		return action;
	}
}

}//namespace
