using UnityEngine;

namespace Actions {
// Does nothing for `duration` seconds: a pause inside a sequence.
public class Nop : ActionInterval {
	public Nop() {
	}

	/// <summary>
	/// With no Update override only time passes, which delays the next action in a Sequence.
	/// </summary>
	public static Nop Create( float duration ) {
		Nop action = new Nop();
		action.InitWithDuration(duration);
		return action;
	}
}

}//namespace
