using UnityEngine;

public static class TransformExtensions
{
	/// <summary>
	/// Sets the world x of the object.
	/// </summary>
	public static void SetX(this Transform transform, float x)
	{
		Vector3 p = transform.position;
		p.x = x;
		transform.position = p;
	}

	/// <summary>
	/// Sets the world z of the object.
	/// </summary>
	public static void SetZ(this Transform transform, float z)
	{
		Vector3 p = transform.position;
		p.z = z;
		transform.position = p;
	}

	public static void SetLocalY(this Transform transform, float y)
	{
		Vector3 p = transform.localPosition;
		p.y = y;
		transform.localPosition = p;
	}

	/// <summary>
	/// Scales the object so that its scale in the world is scale.
	/// </summary>
	public static void SetGlobalScale(this Transform transform, Vector3 scale)
	{
		Vector3 parentScale = transform.parent != null ? transform.parent.lossyScale : Vector3.one;
		transform.localScale = new Vector3(scale.x / parentScale.x, scale.y / parentScale.y, scale.z / parentScale.z);
	}
}
