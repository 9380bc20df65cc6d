/*
 * Lerps the material's colour from the colour read at start to the target colour, snapping onto it
 * at time 1.
 */
using UnityEngine;

namespace Actions {
// Tints the target's material colour (red, green, blue; the alpha is the opacity's) to `color` over `duration`.
public class TintTo : ActionInterval {
	private Color m_end;
	private Color m_start;

	public TintTo() {
	}

	public bool InitWithDuration( float d, Color color ) {
		m_end = color;
		return InitWithDuration(d);
	}

	public override void StartWithTarget( GameObject aTarget ) {
		base.StartWithTarget(aTarget);
		// Without a renderer, the start is not read and Update does nothing.
		if (aTarget.renderer != null && aTarget.renderer.material != null)
			m_start = aTarget.renderer.material.color;
	}

	public override void Update( float time ) {
		if (m_target.renderer == null || m_target.renderer.material == null)
			return;
		Color c = time >= 1.0f ? m_end : Color.Lerp(m_start, m_end, time);
		// Alpha is taken from the material on each update, so the target colour's alpha is ignored
		// and a FadeIn or FadeOut on the same target keeps control of it.
		c.a = m_target.renderer.material.color.a;
		m_target.renderer.material.color = c;
	}

	protected void Copy( TintTo action ) {
		base.Copy(action);
		action.m_end = m_end;
	}

	public static TintTo Create( float duration, Color color ) {
		TintTo action = new TintTo();
		action.InitWithDuration(duration, color);
		return action;
	}
}

}//namespace
