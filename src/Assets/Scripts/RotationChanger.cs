/*
 * Animates the world rotation as a ChangeKey<Quaternion>. It builds the keys from angles about one
 * axis with Quaternion.AngleAxis and blends them with Quaternion.Slerp.
 */
using System.Collections.Generic;
using UnityEngine;

public class RotationChanger : ChangeKey<Quaternion> {

	protected override Quaternion Value {
		get {
			return gameObject.transform.rotation;
		}
		set {
			gameObject.transform.rotation = value;
		}
	}

	protected override Quaternion Interpolate(Quaternion v0, Quaternion v1, float amount) {
		// Slerp takes the shorter arc, so keys of 0 and 270 degrees about one axis turn 90 degrees
		// the other way.
		return Quaternion.Slerp(v0, v1, amount);
	}

	protected override ChangeKey<Quaternion> GetPreviousKey() {
		return gameObject.GetComponent<RotationChanger>();
	}

	public RotationChanger Change(Vector3 axis, float fromDegrees, float toDegrees,
			float wait, float time, ChangeType type) {
		Initialize(Quaternion.AngleAxis(fromDegrees, axis),
			Quaternion.AngleAxis(toDegrees, axis), wait, time, type);
		return this;
	}

	public RotationChanger Change(Vector3 axis, float toDegrees, 
			float wait, float time, ChangeType type) {
		// The start is the whole current rotation, which need not lie on the given axis.
		Initialize(Value, Quaternion.AngleAxis(toDegrees, axis), 
				   wait, time, type);
		return this;
	}

	public RotationChanger Change(Vector3 axis, List<float> keyValuesDegrees, 
			float wait, float time, ChangeType type) {
		// Each angle becomes one key quaternion, in the same order.
		List<Quaternion> keyValues = new List<Quaternion>();
		for (int i = 0; i < keyValuesDegrees.Count; i++) {
			keyValues.Add(Quaternion.AngleAxis(keyValuesDegrees[i], axis));
		}
		Initialize(keyValues, wait, time, type);
		return this;
	}
}
