/*
 * Animates transform.localPosition as a ChangeKey<Vector3> using Vector3.Lerp. The three Change
 * overloads take explicit endpoints, a target reached from the current position, or a key list,
 * and each returns this for chaining.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocalPositionChanger : ChangeKey<Vector3> {

	protected override Vector3 Value {
		get {
			return gameObject.transform.localPosition;
		}
		set {
			gameObject.transform.localPosition = value;
		}
	}

	protected override Vector3 Interpolate(Vector3 v0, Vector3 v1, float amount) {
		return Vector3.Lerp(v0, v1, amount);
	}

	protected override ChangeKey<Vector3> GetPreviousKey() {
		return gameObject.GetComponent<LocalPositionChanger>();
	}

	public LocalPositionChanger Change(Vector3 from, Vector3 to, 
			float wait, float time, ChangeType type) {
		Initialize(from, to, wait, time, type);
		return this;
	}

	public LocalPositionChanger Change(Vector3 to, float wait, 
			float time, ChangeType type = ChangeType.StartToEnd) {
		// Starts from the current local position. The type defaults to StartToEnd.
		Initialize(transform.localPosition, to, wait, time, type);
		return this;
	}

	public LocalPositionChanger Change(List<Vector3> keyValues, 
			float wait, float time, ChangeType type) {
		Initialize(keyValues, wait, time, type);
		return this;
	}
}
