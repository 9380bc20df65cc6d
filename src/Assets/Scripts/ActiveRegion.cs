using UnityEngine;

/// <summary>
/// Invisible region of a screen that reacts to the mouse (enter, leave, move, click) and plays its sound when the mouse enters it.
/// Hidden region is not hit by the mouse.
/// </summary>
public class ActiveRegion : GameElement
{
	[SerializeField]
	private string m_mouseEnterSound = string.Empty;

	private bool m_visible = true;

	public string MouseEnterSound
	{
		get { return m_mouseEnterSound; }
		set { m_mouseEnterSound = value; }
	}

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

	public override void MouseEntered(Vector2 p)
	{
		base.MouseEntered(p);
		if (!string.IsNullOrEmpty(m_mouseEnterSound)) {
			AudioSystem.PlaySound(m_mouseEnterSound);
		}
	}
}
