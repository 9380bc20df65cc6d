using UnityEngine;

/// <summary>
/// One piece of a spline: a + b*s + c*s^2 + d*s^3 for s in 0..1.
/// Its length is measured along `granularity` straight steps.
/// </summary>
public class Cubic
{
	private Vector3 a;
	private Vector3 b;
	private Vector3 c;
	private Vector3 d;
	private float mLength;

	public Cubic(Vector3 a, Vector3 b, Vector3 c, Vector3 d, float granularity)
	{
		this.a = a;
		this.b = b;
		this.c = c;
		this.d = d;
		int steps = Mathf.Max(1, Mathf.RoundToInt(granularity));
		Vector3 prev = Eval(0f);
		for (int i = 1; i <= steps; i++)
		{
			Vector3 next = Eval((float)i / steps);
			mLength += Vector3.Distance(prev, next);
			prev = next;
		}
	}

	public Vector3 Eval(float s)
	{
		return ((d * s + c) * s + b) * s + a;
	}

	public Vector3 Tangent(float s)
	{
		return (3f * d * s + 2f * c) * s + b;
	}

	public float Length
	{
		get { return mLength; }
	}

	/// <summary>
	/// Length of the piece as a share of the straight line between its ends (1 for a straight piece).
	/// </summary>
	public float NormLength
	{
		get
		{
			float chord = Vector3.Distance(Eval(0f), Eval(1f));
			return chord > 0f ? mLength / chord : 1f;
		}
	}
}
