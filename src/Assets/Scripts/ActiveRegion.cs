using UnityEngine;

/// <summary>
/// Invisible region of a screen that reacts to the mouse (enter, leave, move, click) like a zone, and plays its sound
/// when the mouse enters it.
/// </summary>
public class ActiveRegion : ActiveZone
{
	[SerializeField]
	private string m_mouseEnterSound = string.Empty;

	public string MouseEnterSound
	{
		get { return m_mouseEnterSound; }
		set { m_mouseEnterSound = value; }
	}

	public override void MouseEntered(Vector2 p)
	{
		base.MouseEntered(p);
		if (!string.IsNullOrEmpty(m_mouseEnterSound)) {
			AudioSystem.PlaySound(m_mouseEnterSound);
		}
	}
}
