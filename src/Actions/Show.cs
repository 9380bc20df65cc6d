using UnityEngine;

namespace Actions {
// Makes the target visible, at once.
public class Show : ActionInstant {
	public Show() {
	}

	protected override void Execute() {
		// A GameElement shows itself; otherwise only the renderer is turned on.
		GameElement element = m_target.GetComponent<GameElement>();
		if (element != null)
			element.Show();
		else if (m_target.renderer != null)
			m_target.renderer.enabled = true;
	}

	public static Show Create() {
		return new Show();
	}
}

}//namespace
