/*
 * Animates transform.localRotation as a ChangeKey<Quaternion> with Slerp. One Change overload
 * turns an angle about an axis into a target rotation in local, parent or world terms; the others
 * take quaternions directly.
 */
using System.Collections.Generic;
using UnityEngine;

public class RotationChanger3D : ChangeKey<Quaternion> {

	protected override Quaternion Value {
		get {
			return gameObject.transform.localRotation;
		}
		set {
			gameObject.transform.localRotation = value;
		}
	}
	
	protected override Quaternion Interpolate(Quaternion v0, Quaternion v1, float amount) {
		return Quaternion.Slerp(v0, v1, amount);
	}

	protected override ChangeKey<Quaternion> GetPreviousKey()
	{
		return gameObject.GetComponent<RotationChanger3D>();
	}

	public RotationChanger3D Change(float angle, Vector3 axis, float wait, 
		float time, TransformSpace relativeTo, ChangeType type) {
		Quaternion rotation = Quaternion.AngleAxis(angle, axis);
		// A TransformSpace value not listed here leaves the plain AngleAxis rotation as the
		// target.
		switch (relativeTo) {
		case TransformSpace.Local:
			// Multiplying on the right applies the turn about the axis in the object's own frame.
			rotation = gameObject.transform.localRotation * rotation;
			break;
		case TransformSpace.Parent:
			// Multiplying on the left applies the turn about the axis in the parent's frame.
			rotation = rotation * gameObject.transform.localRotation;
			break;
		case TransformSpace.World:
			// Only the immediate parent's local rotation is combined in; higher ancestors are not
			// included.
			Quaternion parent = transform.localRotation;
			if (transform.parent != null) {
				parent = transform.parent.localRotation * parent;
			}
			rotation = transform.localRotation * Quaternion.Inverse(parent) * rotation * parent;
			break;
		}
		// Every case starts from the current local rotation.
		Initialize(gameObject.transform.localRotation,
			rotation,  wait, time, type);
		return this;
	}

	public RotationChanger3D Change(Quaternion q0, Quaternion q1, float wait, 
		float time, ChangeType type) {
		Initialize(q0, q1, wait, time, type);
		return this;
	}

	public RotationChanger3D Change(Quaternion q0, float wait, 
		float time, ChangeType type) {
		Initialize(Value, q0, wait, time, type);
		return this;
	}

	public RotationChanger3D Change(List<Quaternion> keyValuesDegrees, 
			float wait, float time, ChangeType type) {
		// The given quaternions are copied unchanged into a new list.
		List<Quaternion> keyValues = new List<Quaternion>();
		for (int i = 0; i < keyValuesDegrees.Count; i++) {
			keyValues.Add(keyValuesDegrees[i]);
		}
		Initialize(keyValues, wait, time, type);
		return this;
	}
}
