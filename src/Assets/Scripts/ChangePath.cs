/*
 * Holds a list of base points for a path and, when curved, a denser list of points sampled from a
 * natural cubic spline through them, and draws both as editor gizmos. Changing IsCurve, IsClosed
 * or Granularity through the properties rebuilds or clears mCurvePoints. Writing the public fields
 * directly does neither.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChangePath : MonoBehaviourEx
{
	public bool mIsCurve;
	
	public bool mIsClosed;

	public List<Vector3> mBasePoints = new List<Vector3>();

	public List<Vector3> mCurvePoints = new List<Vector3>();

	public int pos = -1;
	
	public float mGranularity = 16.0f;
	
	public bool IsCurve {
		get { return mIsCurve; }
		set { mIsCurve = value; 
			if (value){ Curvize(mGranularity, mIsClosed); }
			else { mCurvePoints.Clear(); }
		}
	}
	
	public bool IsClosed {
		get { return mIsClosed; }
		// Setting true rebuilds the curve only when IsCurve is on. Setting false clears the curve
		// points even if IsCurve stays true.
		set { if (value) { if (IsCurve) {  Curvize(mGranularity, value); }}
				else { mCurvePoints.Clear(); } mIsClosed = value; }
	}
	
	public float Granularity {
		get { return mGranularity; }
		// Values below 1 are ignored and the old granularity is kept.
		set { if (value < 1) { return; }
			mGranularity = value; if (IsCurve) { Curvize(mGranularity, mIsClosed); } }
	}

	public void Curvize(float granularity, bool closed) {
		// With fewer than two base points nothing is computed, and any earlier curve points stay.
		if (mBasePoints.Count > 1) {
			mCurvePoints.Clear();
			NaturalCubicSpline.Initialize(mBasePoints, granularity, closed);
			// Example: granularity 16 gives a step of 0.0625, so each spline segment adds 17
			// samples at 0, 0.0625, ..., 1.
			float step = 1.0f / granularity;
			// calc each spine segment
			for (int i = 0; i < NaturalCubicSpline.CubicCount; i++) {
				// calc all pointers between segments
				float pos = 0;
				// This local pos is separate from the field pos that marks the highlighted base
				// point.
				while (pos <= 1.0f) {
					// add pointer to points
					mCurvePoints.Add(NaturalCubicSpline.Eval(i, pos));
					pos += step;
				}
			}
		}
	}

	void OnDrawGizmos () {
		for (int i = 0; i < mBasePoints.Count; i++) {
			// The field pos selects one base point to draw in cyan. A value of -1 highlights none.
			if (pos == i && pos != -1) {
				Gizmos.color = Color.cyan;
				Gizmos.DrawSphere(transform.localToWorldMatrix * mBasePoints[pos], 5.0f);
			} else {
				Gizmos.color = Color.yellow;
				Gizmos.DrawSphere(transform.localToWorldMatrix * mBasePoints[i], 5.0f);
			}
			if (i < mBasePoints.Count - 1) {
				Gizmos.color = Color.green;
				Vector3 p1 = transform.localToWorldMatrix * mBasePoints[i];
				Vector3 p2 = transform.localToWorldMatrix * mBasePoints[i + 1];
				Gizmos.DrawLine(p1, p2);
			}
		}
		for (int i = 0; i < mCurvePoints.Count; i++) {
			if (i < mCurvePoints.Count - 1) {
				Gizmos.color = Color.blue;
				Vector3 p1 = transform.localToWorldMatrix * mCurvePoints[i];
				Vector3 p2 = transform.localToWorldMatrix * mCurvePoints[i + 1];
				Gizmos.DrawLine(p1, p2);
			}
		}
	}

}
