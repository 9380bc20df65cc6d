/*
 * Animates the opacity of the GameElement on the same object as a ChangeKey<float>.
 */
using UnityEngine;

public class OpacityChanger : ChangeKey<float> {

	private GameElement m_target;

	private void Start() {
		m_target = gameObject.GetComponent<GameElement>();
	}

	protected override float Value {
		get {
			return m_target.opacity;
		}
		set {
			m_target.opacity = value;
		}
	}

	protected override float Interpolate(float v0, float v1, float amount) {
		// Linear blend: going from 0.2 to 1, an amount of 0.5 gives 0.6.
		return v0 + (v1 - v0) * amount;
	}

	public OpacityChanger Change(float from, float to, 
								 float wait, float time, ChangeType type) {
		// Both Change overloads look up the target again, so they work before Start has run.
		m_target = gameObject.GetComponent<GameElement>();
		Initialize(from, to, wait, time, type);
		return this;
	}

	public OpacityChanger Change(float to, float wait, 
								 float time, ChangeType type = ChangeType.StartToEnd) {
		m_target = gameObject.GetComponent<GameElement>();
		Initialize(m_target.opacity, to, wait, time, type);
		return this;
	}

	protected override ChangeKey<float> GetPreviousKey () {
		return gameObject.GetComponent<OpacityChanger>();
	}

}
