/*
 * Turns to an absolute angle by the shortest way: Mathf.DeltaAngle at start gives a signed step
 * between -180 and 180, and the end snaps onto the requested angle.
 */
using UnityEngine;

namespace Actions {
// Turns the target around z (transform.eulerAngles.z) to `angle` degrees over `duration`, the short way round.
public class RotateTo : ActionInterval {
	private float m_angle;
	private float m_start;
	private float m_delta;

	public RotateTo() {
	}

	public bool InitWithDuration( float d, float angle ) {
		m_angle = angle;
		return InitWithDuration(d);
	}

	/// <summary>
	/// LocalRotateTo overrides this to use local angles.
	/// </summary>
	protected virtual Vector3 eulerAngles {
		get {return m_target.transform.eulerAngles;}
		set {m_target.transform.eulerAngles = value;}
	}

	public override void StartWithTarget( GameObject aTarget ) {
		base.StartWithTarget(aTarget);
		m_start = eulerAngles.z;
		// From 350 to 10 the step is +20, not -340, so the target passes through 360.
		m_delta = Mathf.DeltaAngle(m_start, m_angle);
	}

	public override void Update( float time ) {
		Vector3 euler = eulerAngles;
		euler.z = time >= 1.0f ? m_angle : m_start + m_delta * time;
		eulerAngles = euler;
	}

	protected void Copy( RotateTo action ) {
		base.Copy(action);
		action.m_angle = m_angle;
	}

	public static RotateTo Create( float duration, float angle ) {
		RotateTo action = new RotateTo();
		action.InitWithDuration(duration, angle);
		return action;
	}
}

}//namespace
