/*
 * Tracks one sector's base and current slot and turns its sprite 60 degrees per slot. Its two
 * light layers show only while it sits on its base slot. An animated turn marks the sector active
 * until the rotation ends, then raises onNormalized.
 */
using UnityEngine;
using System;

public class SunSector
{
	public event Action onNormalized;

	private Sprite m_sprite;

	private Sprite m_light;

	private Sprite m_lightSector;

	private int m_basePosition;

	private int m_currentPosition;

	private float m_rotationAngle;

	/// <summary>
	/// Sprite z at construction. GrowSector offsets it by -100 during an animated turn, and
	/// NormalizeSector restores it.
	/// </summary>
	private float m_baseZ;

	private bool m_isActive;

	private Sprite Sprite
	{
		get{ return m_sprite; }
		set{ m_sprite = value; }
	}

	public float rotationAngle
	{
		get{ return m_rotationAngle; }
		set{ m_rotationAngle = value; }
	}

	//--------------------------------------------------------------------------
	public SunSector(Sprite sprite, Sprite light, Sprite lightSector, int basePosition)
	{
		m_sprite = sprite;
		m_basePosition = basePosition;
		m_currentPosition = m_basePosition;
		m_baseZ = m_sprite.z;
		m_light = light;
		m_lightSector = lightSector;

		// Always true here, since the current slot starts at the base slot, so the lights start
		// shown.
		if(IsOnBasePosition())
		{
			m_light.ShowAndFadeIn();
			m_lightSector.ShowAndFadeIn();
		}else
		{
			m_light.FadeOutAndHide();
			m_lightSector.FadeOutAndHide();
		}
	}

	//--------------------------------------------------------------------------
	public bool CheckPosition()
	{
		return m_basePosition == m_currentPosition? true : false;
	}

	//--------------------------------------------------------------------------
	public void NormalizeSector()
	{
		m_sprite.z = m_baseZ;
		if(onNormalized != null) onNormalized();
	}

	//--------------------------------------------------------------------------
	public void GrowSector()
	{
		m_sprite.z = m_baseZ - 100f;
	}

	//--------------------------------------------------------------------------
	public bool IsActive()
	{
		return m_isActive;
	}

	//--------------------------------------------------------------------------
	public bool IsOnBasePosition()
	{
		return m_basePosition == m_currentPosition;
	}

	//--------------------------------------------------------------------------
	public void RotateToPosition(int position, float time)
	{
		m_isActive = true;

		// Дискретизация: нужны только значения кратные 60
		m_rotationAngle = (m_currentPosition - position) * 60;

		// Wraps the step into -180..180 so the sector turns the short way: slot 0 to 4 gives -240,
		// which becomes 120. A step of exactly 180 is kept.
		if(Mathf.Abs(m_rotationAngle) > 180)
			m_rotationAngle = (-1) * 360 * Mathf.Sign(m_rotationAngle) + m_rotationAngle;

		// Instant turn: the angle is set directly and the sector is free again at once, with no
		// onNormalized.
		if(time <= 0)
		{
			m_sprite.transform.localEulerAngles = new Vector3(m_sprite.transform.localRotation.x, 
			                                                  m_sprite.transform.localRotation.y, 
			                                                  -m_sprite.angle + m_rotationAngle);
			m_isActive = false;
		}else
		{
			GrowSector();
            Rotate(m_sprite.gameObject, -m_sprite.angle + m_rotationAngle, time, NormalizeSector);
		}

		// Set after Rotate starts, so Rotate's opening check sees the old slot and fades the
		// lights if the sector is leaving its base. Its finish callback then sees the new slot.
		m_currentPosition = position;

		if(time <= 0)
		{
			if(IsOnBasePosition())
			{
				m_light.ShowAndFadeIn();
				m_lightSector.ShowAndFadeIn();
			}else
			{
				m_light.FadeOutAndHide();
				m_lightSector.FadeOutAndHide();
			}
		}
	}

	public void Rotate(GameObject obj, float angleTo, float time, Action onFinish = null)
	{
		if(IsOnBasePosition())
		{
			m_light.FadeOutAndHide();
			m_lightSector.FadeOutAndHide();
		}

		// A new changer component is added on each call. m_isActive is cleared only after the
		// callback and the light update.
		LocalRotationChanger rotationChanger = obj.AddComponent<LocalRotationChanger>();
		rotationChanger.Change(angleTo, 0, time, ChangeType.StartToEnd).onFinish += delegate() 
		{
			if(onFinish != null) onFinish();

			if(IsOnBasePosition())
			{
				m_light.ShowAndFadeIn();
				m_lightSector.ShowAndFadeIn();
			}else
			{
				m_light.FadeOutAndHide();
				m_lightSector.FadeOutAndHide();
			}

			m_isActive = false;
		};
	}
}
