using UnityEngine;

namespace Actions {
// Fades the target out, opacity 1 to 0, over `duration`.
public class FadeOut : ActionInterval {
	public FadeOut() {
	}

	public override void Update( float time ) {
		// The mirror of FadeIn: time 0.25 gives opacity 0.75, and the action ends fully
		// transparent.
		FadeIn.SetOpacity(m_target, 1.0f - time);
	}

	public static FadeOut Create( float duration ) {
		FadeOut action = new FadeOut();
		action.InitWithDuration(duration);
		return action;
	}
}

}//namespace
