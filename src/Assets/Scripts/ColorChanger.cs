/*
 * Animates the color of the renderer's material as a ChangeKey<Color>, blending with Color.Lerp.
 * Each Change overload sets up the keys and returns this for chaining.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColorChanger : ChangeKey<Color> {
	
	protected override Color Value {
		get {
			// Without a renderer or material, reads give white and writes are ignored.
			if (gameObject.renderer == null || gameObject.renderer.material == null) return Color.white;
			return gameObject.renderer.material.color;
		}
		set {
			if (gameObject.renderer == null || gameObject.renderer.material == null) return;
			gameObject.renderer.material.color = value;
		}
	}
	
	protected override Color Interpolate(Color v0, Color v1, float amount) {
		return Color.Lerp(v0, v1, amount);
	}

	protected override ChangeKey<Color> GetPreviousKey() {
		// GetComponent returns the first ColorChanger on the object, which may be this one.
		return gameObject.GetComponent<ColorChanger>();
	}

	public ColorChanger Change(Color from, Color to, float wait, float time, ChangeType type = ChangeType.StartToEnd) {
		Initialize(from, to, wait, time, type);
		return this;
	}

	/// <summary>
	/// Starts from the material's current color.
	/// </summary>
	public ColorChanger Change(Color to, float wait, float time, ChangeType type) {
		Initialize(Value, to, wait, time, type);
		return this;
	}

	public ColorChanger Change(List<Color> keyValues, float wait, float time, ChangeType type) {
		Initialize(keyValues, wait, time, type);
		return this;
	}

}
