/*
 * The knob rides an arc, and an optional number sprite shows the value in tenths.
 */
using UnityEngine;

public class ArcSlider : ScrollBar
{
	[SerializeField] Sprite m_spriteNumbers = null;
	
	protected override void UpdateKnobPosition()
	{
		// At Value 0.5 the knob sits at x 0, y 15, the top of the arc. At Value 0 or 1 it sits at
		// x -range/2 or +range/2, y 0. At Value 0.55 the number frame is 5.
		float x = Value - 0.5f;
		float f = x * Mathf.PI;
	
		slider.x = x * range;
		slider.y = 15 * Mathf.Cos(f);
	
		if (m_spriteNumbers != null)
			m_spriteNumbers.frame = (int)(Value * 10f);
	}
}
