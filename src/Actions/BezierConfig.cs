using UnityEngine;

namespace Actions{
	/// <summary>
	/// End point and two control points; the start point is not stored here.
	/// </summary>
	public struct BezierConfig {
		public Vector3 endPosition; 
		public Vector3 controlPoint1; // контрольные точки определяющие траекторию полета
		public Vector3 controlPoint2; // контрольные точки определяющие траекторию полета
	}
}
