/*
 * Interpolates localScale from the scale read at start to the target scale, and snaps onto it at
 * time 1.
 */
using UnityEngine;

namespace Actions {
// Scales the target (transform.localScale) to `scale` over `duration`; a single number scales x and y.
public class ScaleTo : ActionInterval {
	private Vector3 m_end;
	private bool m_uniform;
	private Vector3 m_start;

	public ScaleTo() {
	}

	public bool InitWithDuration( float d, Vector3 scale, bool uniform ) {
		m_end = scale;
		m_uniform = uniform;
		return InitWithDuration(d);
	}

	public override void StartWithTarget( GameObject aTarget ) {
		base.StartWithTarget(aTarget);
		m_start = aTarget.transform.localScale;
	}

	public override void Update( float time ) {
		// The single-number form builds (s, s, s) but keeps the start's z: from (1, 1, 1), a scale
		// of 2 ends at (2, 2, 1).
		Vector3 end = m_uniform ? new Vector3(m_end.x, m_end.y, m_start.z) : m_end;
		m_target.transform.localScale = time >= 1.0f ? end : Vector3.Lerp(m_start, end, time);
	}

	protected void Copy( ScaleTo action ) {
		base.Copy(action);
		// The uniform flag travels with the copy, so the copy keeps z the same way.
		action.InitWithDuration(duration, m_end, m_uniform);
	}

	public static ScaleTo Create( float duration, Vector3 scale ) {
		ScaleTo action = new ScaleTo();
		action.InitWithDuration(duration, scale, false);
		return action;
	}

	public static ScaleTo Create( float duration, float scale ) {
		ScaleTo action = new ScaleTo();
		action.InitWithDuration(duration, new Vector3(scale, scale, scale), true);
		return action;
	}
}

}//namespace
