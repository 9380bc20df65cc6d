using UnityEngine;

public static class MathHelper {

	public static bool IsSame(float a, float b, float eps = 0.001f) {
		return Mathf.Abs(a - b) <= eps;
	}

	public static bool IsSame(Vector2 a, Vector2 b, float eps) {
		return Vector2.Distance(a, b) <= eps;
	}

	public static bool IsSame(Vector3 a, Vector3 b, float eps) {
		return Vector3.Distance(a, b) <= eps;
	}

	public static float floatIterpolate(float v0, float v1, float amount) {
		return v0 + (v1 - v0) * amount;
	}

	/// <summary>
	/// The point, brought within `radius` of the center (a point farther away is moved onto the circle).
	/// </summary>
	public static Vector2 GetContainedPoint(Vector2 center, Vector2 point, float radius) {
		Vector2 offset = point - center;
		if (offset.magnitude <= radius) {
			return point;
		}
		return center + offset.normalized * radius;
	}

	/// <summary>
	/// Direction from `from` to `to` in degrees, 0..360, clockwise from the x axis (as GameElement.angle).
	/// </summary>
	public static float GetAndleDeg(Vector2 from, Vector2 to) {
		Vector2 d = to - from;
		float angle = -Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg;
		return angle < 0 ? angle + 360f : angle;
	}

	public static float GetAndleDeg(GameObject from, GameObject to) {
		return GetAndleDeg((Vector2)from.transform.position, (Vector2)to.transform.position);
	}
}
