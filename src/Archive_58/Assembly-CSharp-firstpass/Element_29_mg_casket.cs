/*
 * Holds one movable element on a grid, moved one unit per step, with a sprite and a light
 * animation turned to face its port. The constructor places it, resets both visuals' rotations and
 * turns them from the port vector. ShowLight and HideLight toggle the animation and use
 * m_isAnimationPlaying so that each call acts only on a change of state.
 */
using UnityEngine;

public class Element_29_mg_casket
{
	private Vector2 m_oldPosition;

	private Vector2 m_position;

	public bool isAttached;

	private Vector2 m_portDirection = new Vector2(1f, 1f);

	private Sprite m_sprite;

	private bool m_isAnimationPlaying;

	private float m_radius;

	private float m_size;

	private bool m_isActive;

	private CompositionSequence m_animation;

	public float X
	{
		get
		{
			return m_position.x;
		}
		set
		{
			m_position.x = value;
		}
	}

	public float Y
	{
		get
		{
			return m_position.y;
		}
		set
		{
			// Only the Y setter copies the current position into m_oldPosition before changing it;
			// setting X leaves the old position unchanged.
			m_oldPosition = m_position;
			m_position.y = value;
		}
	}

	public Vector2 oldPosition
	{
		get
		{
			return m_oldPosition;
		}
		set
		{
			m_oldPosition = value;
		}
	}

	public Sprite sprite
	{
		get
		{
			return m_sprite;
		}
		set
		{
			m_sprite = value;
		}
	}

	public BoxCollider box
	{
		get
		{
			return (BoxCollider)m_sprite.collider;
		}
	}

	public Vector2 position
	{
		get
		{
			return m_position;
		}
		set
		{
			m_position = value;
		}
	}

	private float radius
	{
		get
		{
			return m_radius;
		}
		set
		{
			m_radius = value;
		}
	}

	public float size
	{
		get
		{
			return m_size;
		}
		set
		{
			m_size = value;
		}
	}

	public Vector2 portDirection
	{
		get
		{
			return m_portDirection;
		}
		set
		{
			// A value with either component outside -1..1 is ignored, e.g. (2, 0) keeps the
			// previous direction; the constructor writes m_portDirection directly and does not go
			// through this check.
			if (Mathf.Abs(value.x) <= 1f && Mathf.Abs(value.y) <= 1f)
			{
				m_portDirection = value;
			}
		}
	}

	public bool isActive
	{
		get
		{
			return m_isActive;
		}
		set
		{
			m_isActive = value;
		}
	}

	private CompositionSequence Animation
	{
		get
		{
			return m_animation;
		}
		set
		{
			m_animation = value;
		}
	}

	public Element_29_mg_casket(float x, float y, float elementSize, Sprite s, CompositionSequence composS, Vector2 port)
	{
		X = x;
		Y = y;
		size = elementSize;
		m_sprite = s;
		m_animation = composS;
		HideLight();
		// Rotation is overwritten before the relative Rotate calls, so the port turns below start
		// from one fixed value instead of adding to an earlier turn.
		m_sprite.transform.rotation = new Quaternion(0f, 0f, 0f, 0f);
		composS.transform.rotation = new Quaternion(0f, 0f, 0f, 0f);
		m_portDirection = port;
		// Port (1,0) turns -90 degrees, (-1,0) turns 90, (0,-1) turns 180 and (0,1) not at all;
		// the checks are independent, so (1,-1) gets -90 then 180, 90 in total.
		if (m_portDirection.x == 1f)
		{
			sprite.transform.Rotate(0f, 0f, -90f);
			composS.transform.Rotate(0f, 0f, -90f);
		}
		if (m_portDirection.x == -1f)
		{
			sprite.transform.Rotate(0f, 0f, 90f);
			composS.transform.Rotate(0f, 0f, 90f);
		}
		if (m_portDirection.y == -1f)
		{
			sprite.transform.Rotate(0f, 0f, 180f);
			composS.transform.Rotate(0f, 0f, 180f);
		}
	}

	public void MoveLeft()
	{
		X -= 1f;
	}

	public void MoveRight()
	{
		X += 1f;
	}

	public void MoveUp()
	{
		Y += 1f;
	}

	public void MoveDown()
	{
		Y -= 1f;
	}

	public bool ShowLight()
	{
		// Returns true only when this call starts the animation; repeated calls return false until
		// HideLight clears the flag.
		if (!m_isAnimationPlaying)
		{
			Animation.ShowAndPlay();
			m_isAnimationPlaying = true;
			return true;
		}
		return false;
	}

	public void HideLight()
	{
		if (m_isAnimationPlaying)
		{
			Animation.Hide();
			m_isAnimationPlaying = false;
		}
	}
}
