using UnityEngine;

namespace Actions {
// Turns the target around z (transform.localEulerAngles.z) to `angle` degrees over `duration`, the short way round.
public class LocalRotateTo : RotateTo {
	public LocalRotateTo() {
	}

	/// <summary>
	/// Local angles, so the short way round is worked out from the local z.
	/// </summary>
	protected override Vector3 eulerAngles {
		get {return m_target.transform.localEulerAngles;}
		set {m_target.transform.localEulerAngles = value;}
	}

	public static new LocalRotateTo Create( float duration, float angle ) {
		LocalRotateTo action = new LocalRotateTo();
		action.InitWithDuration(duration, angle);
		return action;
	}
}

}//namespace
