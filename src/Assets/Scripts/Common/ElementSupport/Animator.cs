using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// Key frame animation of the element it is on: for each trace (rotation = GameElement.angle,
/// position = GameElement.pos, scale, opacity) a list of keys (time, value), values between keys
/// are linear, before the first key the first value holds and after the last key the last one.
/// Play starts the clock. On its own the animator ends at its last key (or at the end of its life
/// time), and destroys itself then if destroyOnEnd is set; inside a composition (manualUpdate) the
/// composition drives its clock, and its life time tells when the element is on.
/// </summary>
public class Animator : MonoBehaviourEx
{
	public enum Trace
	{
		Rotation,
		Position,
		Scale,
		Opacity
	}

	private struct Key
	{
		public float time;
		public Vector2 value;
	}

	private List<Key>[] m_traces = new List<Key>[4];
	private float m_time = 0f;
	private bool m_playing = false;
	private bool m_hasLifeTime = false;
	private float m_lifeStart = 0f;
	private float m_lifeEnd = 0f;
	private bool m_destroyOnEnd = false;

	public bool destroyOnEnd
	{
		get { return m_destroyOnEnd; }
		set { m_destroyOnEnd = value; }
	}

	/// <summary>
	/// Clock of the animation; setting it shows the animation at that time.
	/// </summary>
	internal float time
	{
		get { return m_time; }
		set
		{
			m_time = value;
			Apply();
		}
	}

	/// <summary>
	/// End of the animation: the end of its life time, or its last key.
	/// </summary>
	private float duration
	{
		get
		{
			if (m_hasLifeTime) {
				return m_lifeEnd;
			}
			float end = 0f;
			foreach (List<Key> keys in m_traces) {
				if (keys != null && keys.Count > 0) {
					end = Mathf.Max(end, keys[keys.Count - 1].time);
				}
			}
			return end;
		}
	}

	/// <summary>
	/// True while the clock is within the life time (always, when none was set).
	/// </summary>
	internal bool alive
	{
		get { return !m_hasLifeTime || (m_time >= m_lifeStart && m_time <= m_lifeEnd); }
	}

	public void SetLifeTime(float start, float end)
	{
		m_hasLifeTime = true;
		m_lifeStart = start;
		m_lifeEnd = end;
	}

	public void Reserve(Trace trace, int count)
	{
		List<Key> keys = Keys(trace);
		if (keys.Capacity < count) {
			keys.Capacity = count;
		}
	}

	public void SetKey(Trace trace, float time, float value)
	{
		SetKey(trace, time, new Vector2(value, value));
	}

	public void SetKey(Trace trace, float time, Vector2 value)
	{
		List<Key> keys = Keys(trace);
		Key key = new Key();
		key.time = time;
		key.value = value;
		int i = keys.Count;
		while (i > 0 && keys[i - 1].time > time) {
			--i;
		}
		if (i > 0 && keys[i - 1].time == time) {
			keys[i - 1] = key;
		} else {
			keys.Insert(i, key);
		}
	}

	public void Play()
	{
		m_playing = true;
		Apply();
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);
		if (!m_playing) {
			return;
		}
		m_time += timeDelta;
		Apply();
		if (!manualUpdate && m_time >= duration) {
			m_playing = false;
			if (m_destroyOnEnd) {
				UnityEngine.Object.Destroy(this);
			}
		}
	}

	private List<Key> Keys(Trace trace)
	{
		int i = (int)trace;
		if (m_traces[i] == null) {
			m_traces[i] = new List<Key>();
		}
		return m_traces[i];
	}

	private bool Evaluate(Trace trace, out Vector2 value)
	{
		List<Key> keys = m_traces[(int)trace];
		value = Vector2.zero;
		if (keys == null || keys.Count == 0) {
			return false;
		}
		if (m_time <= keys[0].time) {
			value = keys[0].value;
			return true;
		}
		for (int i = 1; i < keys.Count; ++i) {
			if (m_time < keys[i].time) {
				Key a = keys[i - 1];
				Key b = keys[i];
				value = a.value + (b.value - a.value) * ((m_time - a.time) / (b.time - a.time));
				return true;
			}
		}
		value = keys[keys.Count - 1].value;
		return true;
	}

	/// <summary>
	/// Puts the element where its keys say it is at the current time.
	/// </summary>
	private void Apply()
	{
		GameElement element = GetComponent<GameElement>();
		Vector2 v;
		if (Evaluate(Trace.Position, out v)) {
			if (element != null) {
				element.pos = v;
			} else {
				transform.localPosition = new Vector3(v.x, v.y, transform.localPosition.z);
			}
		}
		if (Evaluate(Trace.Rotation, out v)) {
			if (element != null) {
				element.angle = v.x;
			} else {
				transform.localRotation = Quaternion.Euler(0f, 0f, -v.x);
			}
		}
		if (Evaluate(Trace.Scale, out v)) {
			transform.localScale = new Vector3(v.x, v.y, transform.localScale.z);
		}
		if (Evaluate(Trace.Opacity, out v) && element != null) {
			element.opacity = v.x;
		}
	}
}
