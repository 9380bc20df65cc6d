using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Changes a value of its game object over time, from key to key (two keys: from and to).
/// Waits `wait` seconds, then runs through the keys in `time` seconds as the ChangeType says
/// (EndToStart runs them backwards, PingPong goes there and back in twice the time, the Cycled
/// types repeat forever). A change that ends sets the last value exactly, calls onFinish and
/// removes itself. A newer change of the same kind on the object takes over from the previous
/// one when it starts: the previous one ends where it is.
/// </summary>
public abstract class ChangeKey<T> : MonoBehaviour {

	private List<T> m_keys = new List<T>();
	private float m_wait;
	private float m_time;
	private ChangeType m_type = ChangeType.None;
	private float m_elapsed;
	private bool m_started;
	private bool m_finished = true;

	public Action onFinish;

	protected abstract T Value { get; set; }

	protected abstract T Interpolate(T v0, T v1, float amount);

	protected abstract ChangeKey<T> GetPreviousKey();

	protected void Initialize(T from, T to, float wait, float time, ChangeType type) {
		Initialize(new List<T> { from, to }, wait, time, type);
	}

	protected void Initialize(List<T> keys, float wait, float time, ChangeType type) {
		m_keys = new List<T>(keys);
		m_wait = wait;
		m_time = time;
		m_type = type;
		m_elapsed = 0.0f;
		m_started = false;
		m_finished = m_keys.Count == 0;
	}

	private void Update() {
		if (m_finished) return;
		m_elapsed += Time.deltaTime;
		if (m_elapsed < m_wait) return;
		if (!m_started) {
			m_started = true;
			ChangeKey<T> previous = GetPreviousKey();
			if (previous != null && previous != this) {
				previous.Finish();
			}
		}
		float t = m_time > 0.0f ? (m_elapsed - m_wait) / m_time : float.PositiveInfinity;
		switch (m_type) {
		case ChangeType.StartToEnd:
			if (t >= 1.0f) {
				Value = m_keys[m_keys.Count - 1];
				Finish();
			} else {
				Value = Evaluate(t);
			}
			break;
		case ChangeType.EndToStart:
			if (t >= 1.0f) {
				Value = m_keys[0];
				Finish();
			} else {
				Value = Evaluate(1.0f - t);
			}
			break;
		case ChangeType.PingPong:
			if (t >= 2.0f) {
				Value = m_keys[0];
				Finish();
			} else {
				Value = Evaluate(t < 1.0f ? t : 2.0f - t);
			}
			break;
		case ChangeType.StartToEndCycled:
			Value = Evaluate(Cycle(t, 1.0f));
			break;
		case ChangeType.EndToStartCycled:
			Value = Evaluate(1.0f - Cycle(t, 1.0f));
			break;
		case ChangeType.PingPongCycled:
			t = Cycle(t, 2.0f);
			Value = Evaluate(t < 1.0f ? t : 2.0f - t);
			break;
		default:
			Finish();
			break;
		}
	}

	private static float Cycle(float t, float period) {
		return float.IsInfinity(t) ? 0.0f : t % period;
	}

	private T Evaluate(float amount) {
		int last = m_keys.Count - 1;
		float position = Mathf.Clamp01(amount) * last;
		int i = Mathf.FloorToInt(position);
		if (i >= last) return m_keys[last];
		if (position <= i) return m_keys[i];
		return Interpolate(m_keys[i], m_keys[i + 1], position - i);
	}

	private void Finish() {
		if (m_finished) return;
		m_finished = true;
		Destroy(this);
		if (onFinish != null) {
			onFinish();
		}
	}
}
