using System;
using UnityEngine;

/// <summary>
/// One sound (a clip from Resources) on its own game object, usually a child of the screen that plays it.
/// It runs for the length of its clip, loops when cyclic, and calls onFinish when it comes to its end.
/// Its volume is its own volume times the volume of its category (asked from the function given at creation),
/// times its fade; the AudioSystem mute silences it. It stops running while frozen (the screen under a zoom).
/// </summary>
public class AudioItem : MonoBehaviourEx
{
	public const float FADE_TIME = 1.0f;

	public Action<AudioItem> onFinish;

	private Func<float> m_categoryVolume;
	private AudioClip m_clip;
	private float m_length = 0.0f;
	private float m_volume = 1.0f;
	private float m_fade = 1.0f;
	private float m_fadeSpeed = 0.0f;
	private float m_time = 0.0f;
	private float m_delay = -1.0f;
	private bool m_cyclic = false;
	private bool m_playing = false;
	private bool m_paused = false;

	public static AudioItem Create(string resourceName, GameObject parent, Func<float> categoryVolume)
	{
		GameObject go = new GameObject(resourceName);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
			go.transform.localPosition = Vector3.zero;
		}
		AudioItem item = go.AddComponent<AudioItem>();
		item.m_categoryVolume = categoryVolume;
		item.m_clip = Resources.Load(resourceName, typeof(AudioClip)) as AudioClip;
		if (item.m_clip != null)
		{
			item.m_length = item.m_clip.length;
		}
		return item;
	}

	#region properties
	public float volume
	{
		get { return m_volume; }
		set { m_volume = Mathf.Clamp01(value); }
	}

	/// <summary>
	/// What would be heard: own volume, category volume, fade and mute together.
	/// </summary>
	public float outputVolume
	{
		get
		{
			if (AudioSystem.muted)
			{
				return 0.0f;
			}
			float category = m_categoryVolume != null ? m_categoryVolume() : 1.0f;
			return m_volume * category * m_fade;
		}
	}

	public bool cyclic
	{
		get { return m_cyclic; }
		set { m_cyclic = value; }
	}

	public bool IsPlaying
	{
		get { return m_playing && !m_paused; }
	}

	// clips come from Resources at creation, they are ready at once
	public bool IsClipReady
	{
		get { return true; }
	}

	// frozen with its screen (MonoBehaviourEx.Freeze): it does not run, so the sound waits
	public bool frozen
	{
		get { return m_frozen; }
	}

	public float length
	{
		get { return m_length; }
		set { m_length = value; }
	}

	public float time
	{
		get { return m_time; }
		set { m_time = Mathf.Clamp(value, 0.0f, m_length); }
	}

	public float CurrentTime
	{
		get { return m_time; }
	}
	#endregion

	public void Play()
	{
		m_playing = true;
		m_paused = false;
		m_time = 0.0f;
		m_delay = -1.0f;
		m_fade = 1.0f;
		m_fadeSpeed = 0.0f;
	}

	/// <summary>
	/// Starts the sound after delay seconds.
	/// </summary>
	public void PlayAt(float delay)
	{
		Stop();
		m_delay = Mathf.Max(0.0f, delay);
	}

	public void Stop()
	{
		m_playing = false;
		m_paused = false;
		m_time = 0.0f;
		m_delay = -1.0f;
		m_fadeSpeed = 0.0f;
	}

	public void Pause()
	{
		if (m_playing)
		{
			m_paused = true;
		}
	}

	/// <summary>
	/// Goes on from where the sound is: resumes it when paused, starts it when it is not playing.
	/// </summary>
	public void Continue()
	{
		if (m_playing)
		{
			m_paused = false;
		}
		else
		{
			Play();
		}
	}

	public void FadeIn()
	{
		FadeIn(FADE_TIME);
	}

	public void FadeIn(float duration)
	{
		m_fade = 0.0f;
		m_fadeSpeed = duration > 0.0f ? 1.0f / duration : float.MaxValue;
	}

	/// <summary>
	/// Lowers the sound to silence in duration seconds, then stops it.
	/// </summary>
	public void FadeOut(float duration)
	{
		m_fadeSpeed = duration > 0.0f ? -1.0f / duration : -float.MaxValue;
	}

	/// <summary>
	/// Takes the sound off its parent, so that it outlives the screen that played it.
	/// </summary>
	public void Detach()
	{
		transform.parent = null;
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);

		if (m_delay >= 0.0f)
		{
			m_delay -= timeDelta;
			if (m_delay <= 0.0f)
			{
				Play();
			}
			return;
		}

		if (!m_playing || m_paused)
		{
			return;
		}

		if (m_fadeSpeed != 0.0f)
		{
			m_fade = Mathf.Clamp01(m_fade + m_fadeSpeed * timeDelta);
			if (m_fadeSpeed > 0.0f && m_fade >= 1.0f)
			{
				m_fadeSpeed = 0.0f;
			}
			else if (m_fadeSpeed < 0.0f && m_fade <= 0.0f)
			{
				Stop();
				return;
			}
		}

		m_time += timeDelta;
		if (m_time >= m_length)
		{
			if (m_cyclic)
			{
				m_time = m_length > 0.0f ? m_time % m_length : 0.0f;
			}
			else
			{
				m_time = m_length;
				m_playing = false;
				if (onFinish != null)
				{
					onFinish(this);
				}
			}
		}
	}
}
