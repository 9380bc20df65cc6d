/*
 * Animates transform.localScale as a ChangeKey<Vector3> with Vector3.Lerp. The Change overloads
 * take explicit endpoints, a target reached from the current scale, or a key list, and each
 * returns this for chaining.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScaleChanger : ChangeKey<Vector3> {

	protected override Vector3 Value {
		get {
			return gameObject.transform.localScale;
		}
		set {
			gameObject.transform.localScale = value;
		}
	}

	protected override Vector3 Interpolate(Vector3 v0, Vector3 v1, float amount) {
		return Vector3.Lerp(v0, v1, amount);
	}

	protected override ChangeKey<Vector3> GetPreviousKey() {
		return gameObject.GetComponent<ScaleChanger>();
	}

	public ScaleChanger Change(Vector3 from, Vector3 to, 
			float wait, float time, ChangeType type = ChangeType.StartToEnd) {
		Initialize(from, to, wait, time, type);
		return this;
	}

	public ScaleChanger Change(Vector3 to, float wait, 
			float time, ChangeType type) {
		// Starts from the current local scale.
		Initialize(transform.localScale, to, wait, time, type);
		return this;
	}

	public ScaleChanger Change(List<Vector3> keyValues, 
			float wait, float time, ChangeType type) {
		Initialize(keyValues, wait, time, type);
		return this;
	}
}
