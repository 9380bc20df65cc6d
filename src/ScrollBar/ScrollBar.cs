/*
 * Turns drags of the knob into a Value in [0..1]: a mouse-down on the knob sets the hand cursor
 * and has App track the mouse, each tracked position sets Value, and each change of Value moves
 * the knob.
 */
using UnityEngine;

/// <summary>
/// Scroll bar: a slider knob dragged along the bar, Value is in range [0..1].
/// </summary>
public class ScrollBar : GameElement
{
	[SerializeField]
	private Sprite m_slider = null;
	[SerializeField]
	private float m_range = 200f; // length of the knob way

	private float m_value = -1f;

	public Sprite slider
	{
		get { return m_slider; }
		set { m_slider = value; }
	}

	public float range
	{
		get { return m_range; }
		set { m_range = value; }
	}

	public float Value
	{
		get { return m_value; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (m_value != v) {
				m_value = v;
				UpdateKnobPosition();
			}
		}
	}

	public virtual void Start()
	{
		m_slider.onMouseDown += responder => {
			App.OverrideCursor(Cursor.Type.Hand);
			App.TrackMouse(UpdateTracking, FinishTracking);
		};
	}

	private void UpdateTracking(Vector2 mp)
	{
		// The bar's centre maps to 0.5: with range 200, a mouse 50 units right of it gives 50 /
		// 200 + 0.5 = 0.75, and anything past 100 units is clamped to 1 by the setter.
		Value = (mp.x - base.transform.position.x) / m_range + 0.5f;
	}

	private void FinishTracking(Vector2 mp)
	{
		App.OverrideCursor(null);
	}

	protected virtual void UpdateKnobPosition()
	{
		m_slider.x = (m_value - 0.5f) * m_range;
	}
}
