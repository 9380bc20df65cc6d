using UnityEngine;

/// <summary>
/// Invisible clickable zone of a scene (its collider is the zone): level and zoom links, portals, triggers, tasks.
/// Hidden zone is not hit by the mouse.
/// </summary>
public class ActiveZone : GameElement
{
	private bool m_visible = true;

	public override bool visible
	{
		get { return m_visible; }
		set
		{
			if (m_visible != value) {
				m_visible = value;
				Renderer r = base.renderer;
				if (r != null) {
					r.enabled = value;
				}
				ignoreMouse = !value;
				if (onToggleVisible != null) {
					onToggleVisible(this);
				}
			}
		}
	}

	public override bool HitTest(RaycastHit hit)
	{
		return m_visible && base.HitTest(hit);
	}
}
