/*
 * Lets the mouse drag a Screen's position and keeps the scaled content covering a width-by-height
 * area. After release the motion carries on with inertia that fades away. The owner must call
 * Update every frame. A press records the pointer offset, each held frame moves the screen and
 * records speed and direction, and release hands over to inertia.
 */
using UnityEngine;

public class DragScreen
{
	#region vars

	private Screen m_target;
	private Vector2 m_prevPosition = Vector2.zero;
	private Vector2 m_direction = Vector2.zero;

	private Vector2 m_startDragPosition;
	
	private	float m_width;
	private	float m_height;
	
	private bool m_startDrag;
	private float m_dragSpeed;
	/// <summary>
	/// Share of speed lost each frame during inertia; the property clamps it to 0..1.
	/// </summary>
	private float m_inertiaFriction = 0.3f;

	private bool m_limitedDragByBound = true;

	#endregion

	#region initialization

	public DragScreen(Screen target)
	{
		m_target = target;
		m_width = App.ScreenWidth;
		m_height = App.ScreenHeight;
	}
	
	public DragScreen (Screen target, float width, float height)
	{
		m_target = target;
		m_width = width;
		m_height = height;
	}

	public DragScreen(Screen target, float width, float height, bool limitedDragByBound, float inertiaFriction)
		:this(target, width, height)
	{
		m_limitedDragByBound = limitedDragByBound;
		this.inertiaFriction = inertiaFriction;
	}
	#endregion

	public float inertiaFriction
	{
		get { return m_inertiaFriction; }
		set { m_inertiaFriction = Mathf.Clamp01(value); }
	}
	
	public void Update()
	{
		if (App.trackingMouse) return;
		
		int n = 1;
		
		if (Input.GetMouseButtonDown(0) && n == 1) 
		{
			m_startDrag = true;
			// Offset of the pointer from the screen origin, so the same point stays under the
			// cursor while dragging.
			m_startDragPosition = new Vector2(App.mousePosition.x - m_target.pos.x, App.mousePosition.y - m_target.pos.y);
			m_prevPosition = m_target.pos;
		}

		if (Input.GetMouseButton(0) && m_startDrag && n == 1)
		{
			m_target.pos = new Vector2(App.mousePosition.x - m_startDragPosition.x, App.mousePosition.y - m_startDragPosition.y);
			CorrectByBound();

			// Speed is the distance moved this frame, measured after the bounds correction.
			m_dragSpeed = (m_prevPosition - m_target.pos).magnitude;
			m_direction = (m_target.pos - m_prevPosition).normalized;
			m_prevPosition = m_target.pos;
		}

		if (Input.GetMouseButtonUp(0) || n > 1)
		{
			m_startDrag = false;
		}

		if (!m_startDrag)
		{
			UseInertia();
		}
	}

	private bool CorrectByBound()
	{	
		bool isChange = false;
		if (m_limitedDragByBound)
		{
			// Content size is the area size times scale, and the position is kept between area
			// minus content and 0. Example: width 1000 at scale 1.5 gives 1500, so x stays in
			// -500..0. Returns whether anything was clamped.
			float width = m_width * m_target.scale.x;
			float height = m_height * m_target.scale.y;

			if (m_target.pos.x > 0)
			{	
				m_target.x = 0;
				isChange = true;
			}
			else if (m_target.pos.x + width < m_width)
			{	
				m_target.x = m_width - width;
				isChange = true;
			}
			
			if (m_target.pos.y > 0)
			{	
				m_target.y = 0;
				isChange = true;
			}
			else if (m_target.pos.y + height < m_height)
			{	
				m_target.y = m_height - height;
				isChange = true;
			}

			return isChange;
		}
		else
		{
			return isChange;
		}
	}
	
	private void UseInertia()
	{
		if (m_dragSpeed > 0)
		{
			// Speed shrinks by the friction share each frame: 10 with friction 0.3 becomes 7, then
			// 4.9. Reaching a bound stops the inertia at once.
			m_dragSpeed = m_dragSpeed - m_dragSpeed * inertiaFriction;
			m_target.pos += m_direction * m_dragSpeed;
			
			if (m_dragSpeed < 0 || CorrectByBound())
			{
				m_dragSpeed = 0;
			}
		}
	}
}
