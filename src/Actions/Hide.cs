/*
 * Hides through GameElement.Hide when the target has one, else by switching off its renderer;
 * without either it does nothing.
 */
using UnityEngine;

namespace Actions {
// Hides the target, at once.
public class Hide : ActionInstant {
	public Hide() {
	}

	protected override void Execute() {
		GameElement element = m_target.GetComponent<GameElement>();
		if (element != null)
			element.Hide();
		else if (m_target.renderer != null)
			m_target.renderer.enabled = false;
	}

	public static Hide Create() {
		return new Hide();
	}
}

}//namespace
