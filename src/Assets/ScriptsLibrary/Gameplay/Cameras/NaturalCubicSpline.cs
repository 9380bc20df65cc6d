/*
 * Fits a smooth curve through 3D points as a chain of cubic segments, solving each axis on its own
 * for the slope at every point, with free ends or as a closed loop. Initialize clears one static
 * segment list and refills it. Curvize, Eval, Tangent, Length and NormLength read that list, so
 * they describe the most recent Initialize or point-taking Curvize call. Only one spline exists at
 * a time.
 */
using System.Collections.Generic;
using UnityEngine;

public static class NaturalCubicSpline
{
	/// <summary>
	/// Segments in input order: Compile adds k for k + 1 points, and CompileClosed adds k + 1,
	/// counting the one back to the first point.
	/// </summary>
	private static List<Cubic> mCubics = new List<Cubic>();

	/// <summary>
	/// http://en.wikipedia.org/wiki/Spline_(mathematics)
	/// </summary>
	private static void Compile(ref List<Vector3> theInput, float granularity)
	{
		// Solves the natural-spline system for slopes D, with rows 2 1 at both ends and 1 4 1
		// inside, by forward elimination and back substitution. Needs at least two points: with
		// one, k - 1 is -1 and indexing throws.
		int k = theInput.Count - 1;
		Vector3[] c1 = new Vector3[k + 1];
		Vector3[] r = new Vector3[k + 1];
		Vector3[] D = new Vector3[k + 1];
		c1[0] = new Vector3(0.5f, 0.5f, 0.5f);
		for (int i = 1; i < k; i++)
		{
			c1[i].x = 1f / (4f - c1[i - 1].x);
			c1[i].y = 1f / (4f - c1[i - 1].y);
			c1[i].z = 1f / (4f - c1[i - 1].z);
		}
		c1[k].x = 1f / (2f - c1[k - 1].x);
		c1[k].y = 1f / (2f - c1[k - 1].y);
		c1[k].z = 1f / (2f - c1[k - 1].z);
		// r is the right-hand side 3 * (next - previous), using one-sided differences at the ends,
		// already divided by the pivots in c1.
		r[0].x = 3f * (theInput[1].x - theInput[0].x) * c1[0].x;
		r[0].y = 3f * (theInput[1].y - theInput[0].y) * c1[0].y;
		r[0].z = 3f * (theInput[1].z - theInput[0].z) * c1[0].z;
		for (int i = 1; i < k; i++)
		{
			r[i].x = (3f * (theInput[i + 1].x - theInput[i - 1].x) - r[i - 1].x) * c1[i].x;
			r[i].y = (3f * (theInput[i + 1].y - theInput[i - 1].y) - r[i - 1].y) * c1[i].y;
			r[i].z = (3f * (theInput[i + 1].z - theInput[i - 1].z) - r[i - 1].z) * c1[i].z;
		}
		r[k].x = (3f * (theInput[k].x - theInput[k - 1].x) - r[k - 1].x) * c1[k].x;
		r[k].y = (3f * (theInput[k].y - theInput[k - 1].y) - r[k - 1].y) * c1[k].y;
		r[k].z = (3f * (theInput[k].z - theInput[k - 1].z) - r[k - 1].z) * c1[k].z;
		D[k] = r[k];
		// Back substitution gives every slope. For two points a distance Δ apart: c1 = 0.5 then
		// 0.667, r = 1.5Δ then Δ, so D = Δ at both ends and the segment is a straight line.
		for (int i = k - 1; i >= 0; i--)
		{
			D[i] = r[i] - Vector3.Scale(c1[i], D[i + 1]);
		}
		for (int i = 0; i < k; i++)
		{
			// Equal neighbours get a constant segment at that point, with zero slope and curvature
			// terms.
			if (theInput[i] == theInput[i + 1])
			{
				mCubics.Add(new Cubic(theInput[i], Vector3.zero, Vector3.zero, Vector3.zero, granularity));
			}
			else
			{
				Vector3 c0 = theInput[i];
				Vector3 c1in = D[i];
				// Chosen so that a + b t + c t^2 + d t^3, with a the point and b = D[i], reaches
				// the next point at t = 1 with slope D[i + 1]. In the two-point example, c and d
				// are both zero.
				Vector3 whatIsThis = new Vector3(3f * (theInput[i + 1].x - theInput[i].x) - 2f * D[i].x - D[i + 1].x,
																				 3f * (theInput[i + 1].y - theInput[i].y) - 2f * D[i].y - D[i + 1].y,
																				 3f * (theInput[i + 1].z - theInput[i].z) - 2f * D[i].z - D[i + 1].z);
				Vector3 d = new Vector3(2f * (theInput[i].x - theInput[i + 1].x) + D[i].x + D[i + 1].x,
																2f * (theInput[i].y - theInput[i + 1].y) + D[i].y + D[i + 1].y,
																2f * (theInput[i].z - theInput[i + 1].z) + D[i].z + D[i + 1].z);
				mCubics.Add(new Cubic(c0, c1in, whatIsThis, d, granularity));
			}
		}
	}

	/// <summary>
	/// Closed loop: every row is 1 4 1, and the first and last rows wrap to the other end, giving a
	/// cyclic system. Lamda holds the eliminated factors and Mu the fill-in in the last column.
	/// alpha, beta and gamma build up the last row as earlier rows are removed from it.
	/// </summary>
	private static void CompileClosed(ref List<Vector3> theInput, float granularity)
	{
		int k = theInput.Count - 1;
		Vector3[] Lamda = new Vector3[k + 1];
		Vector3[] Mu = new Vector3[k + 1];
		Vector3[] R = new Vector3[k + 1];
		Vector3[] x = new Vector3[k + 1];
		Vector3 iMu;
		// first element
		Lamda[1].x = Mu[1].x = iMu.x = 1.0f / 4.0f;
		Lamda[1].y = Mu[1].y = iMu.y = 1.0f / 4.0f;
		Lamda[1].z = Mu[1].z = iMu.z = 1.0f / 4.0f;
		R[0].x = iMu.x*3.0f*(theInput[1].x - theInput[k].x);
		R[0].y = iMu.y*3.0f*(theInput[1].y - theInput[k].y);
		R[0].z = iMu.z*3.0f*(theInput[1].z - theInput[k].z);
		// end elements
		Vector3 alpha;
		Vector3 gamma;
		Vector3 beta = new Vector3(4.0f, 4.0f, 4.0f);                                                                            // corner values

		alpha.x = 3.0f*(theInput[0].x - theInput[k - 1].x);
		alpha.y = 3.0f*(theInput[0].y - theInput[k - 1].y);
		alpha.z = 3.0f*(theInput[0].z - theInput[k - 1].z);
		gamma = new Vector3(1.0f, 1.0f, 1.0f);

		// intermediate elements
		for (int i = 1; i < k; i++)
		{
			Lamda[i + 1].x = iMu.x = 1.0f / (4.0f - Lamda[i].x);
			Lamda[i + 1].y = iMu.y = 1.0f / (4.0f - Lamda[i].y);
			Lamda[i + 1].z = iMu.z = 1.0f / (4.0f - Lamda[i].z);
			Mu[i + 1].x = -iMu.x*Mu[i].x;
			Mu[i + 1].y = -iMu.y*Mu[i].y;
			Mu[i + 1].z = -iMu.z*Mu[i].z;
			R[i].x = iMu.x*(3.0f*(theInput[i + 1].x - theInput[i - 1].x) - R[i - 1].x);
			R[i].y = iMu.y*(3.0f*(theInput[i + 1].y - theInput[i - 1].y) - R[i - 1].y);
			R[i].z = iMu.z*(3.0f*(theInput[i + 1].z - theInput[i - 1].z) - R[i - 1].z);

			// Subtracting gamma times row i - 1 from the last row folds its fill-in into beta and
			// alpha and moves the corner entry one column right as -Lamda[i] * gamma.
			beta -= Vector3.Scale(gamma, Mu[i]);                                                        // adjust end elements for 
			alpha -= Vector3.Scale(gamma, R[i - 1]);                                                    // the current row
			gamma = Vector3.Scale(-Lamda[i], gamma);
		}

		// penultimate element
		beta -= Vector3.Scale(gamma + Vector3.one, Lamda[k] + Mu[k]);              // 11.18
		R[k] = alpha - Vector3.Scale(gamma + Vector3.one, R[k - 1]);               // 11.18 

		// calc last point - article step #5, first point
		x[k].x = R[k].x / beta.x;
		x[k].y = R[k].y / beta.y;
		x[k].z = R[k].z / beta.z;

		// article step #6
		x[k - 1] = R[k - 1] - Vector3.Scale((Lamda[k] + Mu[k]), x[k]);

		// and finally we go back up the matrix to recover the remaining elements.
		for (int i = k - 2; i >= 0; --i)
		{
			x[i] = R[i] - Vector3.Scale(Lamda[i + 1], x[i + 1]) - Vector3.Scale(Mu[i + 1], x[k]);
		}
		// k segments between neighbours, built as in Compile but from the loop slopes x.
		for (int i = 0; i < k; i++)
		{
			if (theInput[i] == theInput[i + 1])
			{
				mCubics.Add(new Cubic(theInput[i], Vector3.zero, Vector3.zero, Vector3.zero, granularity));
			}
			else
			{
				Vector3 c0 = theInput[i];
				Vector3 c1 = x[i];
				Vector3 whatIsThis = new Vector3(3f * (theInput[i + 1].x - theInput[i].x) - 2f * x[i].x - x[i + 1].x,
																					 3f * (theInput[i + 1].y - theInput[i].y) - 2f * x[i].y - x[i + 1].y,
																					 3f * (theInput[i + 1].z - theInput[i].z) - 2f * x[i].z - x[i + 1].z);
				Vector3 d = new Vector3(2f * (theInput[i].x - theInput[i + 1].x) + x[i].x + x[i + 1].x,
																	2f * (theInput[i].y - theInput[i + 1].y) + x[i].y + x[i + 1].y,
																	2f * (theInput[i].z - theInput[i + 1].z) + x[i].z + x[i + 1].z);
				mCubics.Add(new Cubic(c0, c1, whatIsThis, d, granularity));
			}
		}
		//calc last cubic -  segment from the last point to first
		Debug.Log(k);
		// The closing segment uses x[k] and x[0] as end slopes, so the loop stays smooth where it
		// meets the start.
		Vector3 c0_last = theInput[k];
		Vector3 c1_last = x[k];
		Vector3 whatIsThis_last = new Vector3(3f * (theInput[0].x - theInput[k].x) - 2f * x[k].x - x[0].x,
																				 3f * (theInput[0].y - theInput[k].y) - 2f * x[k].y - x[0].y,
																				 3f * (theInput[0].z - theInput[k].z) - 2f * x[k].z - x[0].z);
		Vector3 d_last = new Vector3(2f * (theInput[k].x - theInput[0].x) + x[k].x + x[0].x,
															2f * (theInput[k].y - theInput[0].y) + x[k].y + x[0].y,
															2f * (theInput[k].z - theInput[0].z) + x[k].z + x[0].z);
		mCubics.Add(new Cubic(c0_last, c1_last, whatIsThis_last, d_last, granularity));
	}

	public static void Initialize(List<Vector3> inPoints, float granularity, bool closed)
	{
		mCubics.Clear();
		if (closed)
			CompileClosed(ref inPoints, granularity);
		else
			Compile(ref inPoints, granularity);
	}

	/// <summary>
	/// Samples the existing segments without recompiling. Each is evaluated at 0, 1/granularity, …
	/// up to 1, so granularity 4 gives 5 points per segment and 15 for three segments.
	/// </summary>
	public static List<Vector3> Curvize(float granularity, bool closed)
	{
		List<Vector3> outPoints = new List<Vector3>();
		float moveBy = 1.0f / granularity;
		for (int i = 0; i < CubicCount; ++i)
		{
			float j = 0.0f;
			while (j <= 1.0f)
			{
				outPoints.Add(Eval(i, j));
				j += moveBy;
			}
		}
		return outPoints;
	}

	public static List<Vector3> Curvize(List<Vector3> inPoints, float granularity, bool closed)
	{
		Initialize(inPoints, granularity, closed);
		List<Vector3> outPoints = new List<Vector3>();
		float moveBy = 1.0f / granularity;
		for (int i = 0; i < CubicCount; ++i)
		{
			float j = 0.0f;
			while (j <= 1.0f)
			{
				outPoints.Add(Eval(i, j));
				j += moveBy;
			}
		}
		return outPoints;
	}

	public static int CubicCount
	{
		get { return mCubics.Count; }
	}

	public static Vector3 Eval(int cubic, float time)
	{
		return mCubics[cubic].Eval(time);
	}

	/// <summary>
	/// time in [0, 1] spans all segments. With three segments, 0.5 scales to 1.5, which is segment
	/// 1 at local 0.5. Time 1 scales to 3 and is clamped to segment 2 at local 1.
	/// </summary>
	public static Vector3 Tangent(float time)
	{
		float scaled = time * mCubics.Count;
		int i = Mathf.Min((int)scaled, mCubics.Count - 1);
		return mCubics[i].Tangent(scaled - i);
	}

	public static float Length(int cubic)
	{
		return mCubics[cubic].Length;
	}

	public static float NormLength(int cubic)
	{
		return mCubics[cubic].NormLength;
	}
}
