/*
 * Animates the material float property _Shininess of the object's renderer as a ChangeKey<float>,
 * interpolated by MathHelper.floatIterpolate.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShininessChanger : ChangeKey<float> {
	
	protected override float Value {
		get {
			// Without a renderer or material, reads give 1 and writes are ignored.
			if (gameObject.renderer == null || gameObject.renderer.material == null) return 1.0f;
			return gameObject.renderer.material.GetFloat("_Shininess");
		}
		set {
			if (gameObject.renderer == null || gameObject.renderer.material == null) return;
			gameObject.renderer.material.SetFloat("_Shininess", value);
		}
	}
	
	protected override float Interpolate(float v0, float v1, float amount) {
		return MathHelper.floatIterpolate(v0, v1, amount);
	}

	protected override ChangeKey<float> GetPreviousKey() {
 		return gameObject.GetComponent<ShininessChanger>();
	}

	public ShininessChanger Change(float from, float to, float wait, float time, ChangeType type) {
		Initialize(from, to, wait, time, type);
		return this;
	}
	
	public ShininessChanger Change(float to, float wait, float time, ChangeType type) {
		// Starts from the material's current _Shininess value.
		Initialize(Value, to, wait, time, type);
		return this;
	}
	
	public ShininessChanger Change(List<float> keyValues, float wait, float time, ChangeType type) {
		Initialize(keyValues, wait, time, type);
		return this;
	}

}
