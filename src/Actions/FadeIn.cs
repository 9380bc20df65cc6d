using UnityEngine;

namespace Actions {
// Fades the target in, opacity 0 to 1, over `duration`.
public class FadeIn : ActionInterval {
	public FadeIn() {
	}

	public override void Update( float time ) {
		// Time runs from 0 to 1, so the opacity equals the time.
		SetOpacity(m_target, time);
	}

	// A game element has its own opacity; anything else fades through its material colour alpha.
	internal static void SetOpacity( GameObject target, float opacity ) {
		// A GameElement's own opacity comes first. Otherwise Unity's renderer.material gives the
		// object its own material instance.
		GameElement element = target.GetComponent<GameElement>();
		if (element != null) {
			element.opacity = opacity;
		} else if (target.renderer != null && target.renderer.material != null) {
			Color c = target.renderer.material.color;
			c.a = opacity;
			target.renderer.material.color = c;
		}
	}

	public static FadeIn Create( float duration ) {
		FadeIn action = new FadeIn();
		action.InitWithDuration(duration);
		return action;
	}
}

}//namespace
