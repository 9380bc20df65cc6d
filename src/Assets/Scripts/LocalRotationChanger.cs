/*
 * Animates only the z Euler angle of the local rotation, in degrees, as a ChangeKey<float>
 * interpolated by MathHelper.floatIterpolate.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocalRotationChanger : ChangeKey<float> {
	protected override float Value {
		get {
			return gameObject.transform.localRotation.eulerAngles.z;
		}
		set {
			// The x and y angles are read back and kept; only z is replaced before the quaternion
			// is rebuilt.
			Vector3 euler = gameObject.transform.localRotation.eulerAngles;
			euler.z = value;
			gameObject.transform.localRotation = Quaternion.Euler(euler);
		}
	}

	protected override float Interpolate(float v0, float v1, float amount) {
		return MathHelper.floatIterpolate(v0, v1, amount);
	}

	protected override ChangeKey<float> GetPreviousKey() {
		return gameObject.GetComponent<LocalRotationChanger>();
	}

	public LocalRotationChanger Change(float fromDegrees, float toDegrees, float wait, float time, ChangeType type) {
		Initialize(fromDegrees, toDegrees, wait, time, type);
		return this;
	}
	
	public LocalRotationChanger Change(float toDegrees, float wait, float time, ChangeType type) {
		// The start comes from eulerAngles.z, which Unity reports in the range 0 to 360, so a
		// rotation of -10 degrees starts at 350.
		Initialize(Value, toDegrees, wait, time, type);
		return this;
	}
	
	public LocalRotationChanger Change(List<float> keyValuesDegrees, float wait, float time, ChangeType type) {
		// The degrees are copied into a new list before Initialize, so the caller's own list is
		// not passed on.
		List<float> keyValues = new List<float>();
		for (int i = 0; i < keyValuesDegrees.Count; i++) {
			keyValues.Add(keyValuesDegrees[i]);
		}
		Initialize(keyValues, wait, time, type);
		return this;
	}
}
