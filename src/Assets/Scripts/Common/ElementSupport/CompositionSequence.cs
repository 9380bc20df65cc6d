using UnityEngine;

using System;
using System.Collections.Generic;

/// <summary>
/// An animation made of layers (the CompositionElements below it, each with its Animator, frames
/// and sub-compositions) played over duration seconds: Play runs the clock forward, PlayBackwards
/// back, and the frame updates (DoUpdate) carry the clock, times speed, down to the layers.
/// At the end (the last frame going forward, the first going backwards) a cyclic sequence starts
/// over; any other one stops there, calls onFinish once and, with destroysOnEnd, destroys itself.
/// Rewind(time) shows the sequence at a time without playing it; Rewind(reverse) at its first frame,
/// or at its last one when reverse is set.
/// </summary>
public class CompositionSequence : CompositionElement
{
	[SerializeField]
	private float m_duration = 0f;

	[SerializeField]
	private bool m_cyclic = false;

	[SerializeField]
	private bool m_destroysOnEnd = false;

	[SerializeField]
	private float m_speed = 1f;

	/// <summary>
	/// When not set, the sequence plays at the normal speed, whatever speed says.
	/// </summary>
	public bool m_speedDefined = false;

	public Action<CompositionSequence> onFinish;

	private float m_time = 0f;
	private bool m_playing = false;
	private bool m_backwards = false;
	private bool m_paused = false;
	private float m_delay = 0f;
	private bool m_delayed = false;

	/// <summary>
	/// An empty composition, driven by the composition it is put in (set manualUpdate to false to
	/// let it play on its own).
	/// </summary>
	public static CompositionSequence Create()
	{
		GameObject go = new GameObject("composition");
		go.AddComponent<Animator>().manualUpdate = true;
		CompositionSequence seq = go.AddComponent<CompositionSequence>();
		seq.manualUpdate = true;
		seq.omitColliderAutoCreation = true;
		seq.ignoreMouse = true;
		return seq;
	}

	#region Properties

	public float duration
	{
		get { return m_duration; }
		set { m_duration = value; }
	}

	public bool cyclic
	{
		get { return m_cyclic; }
		set { m_cyclic = value; }
	}

	public bool destroysOnEnd
	{
		get { return m_destroysOnEnd; }
		set { m_destroysOnEnd = value; }
	}

	public float speed
	{
		get { return m_speed; }
		set { m_speed = value; }
	}

	public bool paused
	{
		get { return m_paused; }
		set { m_paused = value; }
	}

	#endregion

	#region Playing

	/// <summary>
	/// Plays forward: from the start, or on from where it is when it was going backwards.
	/// </summary>
	public void Play()
	{
		m_delayed = false;
		if (m_playing && !m_backwards) {
			return;
		}
		if (!m_playing) {
			Rewind(0f);
		}
		m_backwards = false;
		m_playing = true;
	}

	/// <summary>
	/// Plays backwards: from the end, or back from where it is when it was going forward.
	/// </summary>
	public void PlayBackwards()
	{
		m_delayed = false;
		if (m_playing && m_backwards) {
			return;
		}
		if (!m_playing) {
			Rewind(m_duration);
		}
		m_backwards = true;
		m_playing = true;
	}

	/// <summary>
	/// Plays forward from time.
	/// </summary>
	public void PlayFrom(float time)
	{
		m_delayed = false;
		Rewind(time);
		m_backwards = false;
		m_playing = true;
	}

	/// <summary>
	/// Plays (as Play) after delay seconds.
	/// </summary>
	public void PlayAt(float delay)
	{
		m_delay = delay;
		m_delayed = true;
	}

	/// <summary>
	/// Stops where it is.
	/// </summary>
	public void Stop()
	{
		m_playing = false;
		m_delayed = false;
	}

	public void ShowAndPlay()
	{
		Show();
		Play();
	}

	public void StopAndHide()
	{
		Stop();
		Hide();
	}

	/// <summary>
	/// Shows the sequence at its first frame, or at its last one when reverse is set.
	/// </summary>
	public void Rewind(bool reverse = false, bool immediate = false, bool immediately = false, bool reverseOrder = false)
	{
		// immediate, immediately and reverseOrder are other versions' names for reverse: the end state at once
		Rewind(reverse || immediate || immediately || reverseOrder ? m_duration : 0f);
	}

	public override void Rewind(float time)
	{
		base.Rewind(time);
		m_time = time;
		foreach (CompositionElement layer in layers) {
			layer.Rewind(time);
		}
		ShowLiveLayers();
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);
		if (m_paused) {
			return;
		}
		if (m_delayed) {
			m_delay -= timeDelta;
			if (m_delay > 0f) {
				return;
			}
			Play();
		}
		if (!m_playing) {
			if (manualUpdate) {
				UpdateLayers(timeDelta);	// a plain group of layers inside a composition that plays
			}
			return;
		}
		float step = timeDelta * (m_speedDefined ? m_speed : 1f) * (m_backwards ? -1f : 1f);
		m_time += step;
		UpdateLayers(step);
		bool atEnd = m_backwards ? m_time <= 0f : m_time >= m_duration;
		if (!atEnd) {
			return;
		}
		if (m_cyclic) {
			float time = 0f;
			if (m_duration > 0f) {
				time = m_backwards ? m_time + m_duration : m_time - m_duration;
			}
			Rewind(time);
			return;
		}
		m_playing = false;
		Rewind(m_backwards ? 0f : m_duration);
		if (onFinish != null) {
			onFinish(this);
		}
		if (m_destroysOnEnd) {
			Destroy();
		}
	}

	private void UpdateLayers(float timeDelta)
	{
		foreach (CompositionElement layer in layers) {
			if (layer.manualUpdate) {
				layer.DoUpdate(timeDelta);
			}
		}
		ShowLiveLayers();
	}

	/// <summary>
	/// A visible sequence shows the layers within their life time and hides the others.
	/// </summary>
	private void ShowLiveLayers()
	{
		if (!visible) {
			return;
		}
		foreach (CompositionElement layer in layers) {
			layer.visible = layer.alive;
		}
	}

	#endregion

	#region Building

	/// <summary>
	/// Moves the layers so that the hot spot of the composition sits at its position.
	/// </summary>
	public void CorrectChildPosForHotSpot()
	{
		foreach (CompositionElement layer in layers) {
			layer.pos -= hotSpot;
		}
	}

	/// <summary>
	/// Puts layers under other layers: parentsInfo maps a layer's name to the name of its parent layer.
	/// The layers keep their place on the screen.
	/// </summary>
	public void ResolveParentInfo(Dictionary<string, string> parentsInfo)
	{
		List<CompositionElement> all = GetObjects<CompositionElement>(true);
		foreach (KeyValuePair<string, string> info in parentsInfo) {
			CompositionElement child = all.Find(el => el.name == info.Key);
			CompositionElement parent = all.Find(el => el.name == info.Value);
			if (child != null && parent != null) {
				child.transform.parent = parent.transform;
			}
		}
	}

	/// <summary>
	/// Sets ignoreParentOpacity on this sequence and on every element below it.
	/// </summary>
	public void SetIgnoreParentOpacityRecursively(bool ignore)
	{
		ignoreParentOpacity = ignore;
		foreach (GameElement el in GetObjects<GameElement>(true)) {
			el.ignoreParentOpacity = ignore;
		}
	}

	#endregion
}
