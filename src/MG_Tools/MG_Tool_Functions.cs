using UnityEngine;

namespace MG_Tools
{
	/// <summary>
	/// Small helpers of the mini-games.
	/// </summary>
	public static class MG_Tool_Functions
	{
		/// <summary>
		/// True when a and b differ by eps at most.
		/// </summary>
		public static bool IsSame(this float a, float b, float eps)
		{
			return Mathf.Abs(a - b) <= eps;
		}

		/// <summary>
		/// True when the points are less than distance apart.
		/// </summary>
		public static bool IsNear(Vector2 a, Vector2 b, float distance)
		{
			return (a - b).magnitude < distance;
		}

		/// <summary>
		/// The vector turned by angle (radians) around the z axis.
		/// </summary>
		public static Vector3 RotateVector3ByZ(Vector3 v, float angle)
		{
			float cos = Mathf.Cos(angle);
			float sin = Mathf.Sin(angle);
			return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
		}

		/// <summary>
		/// True when the point of the screen (game coordinates) is on the object's collider, looking along z.
		/// </summary>
		public static bool MeshCast(GameObject obj, Vector2 point)
		{
			Collider collider = obj.GetComponent<Collider>();
			if (collider == null)
			{
				return false;
			}
			RaycastHit hit;
			return collider.Raycast(new Ray(new Vector3(point.x, point.y, -100000f), Vector3.forward), out hit, float.PositiveInfinity);
		}
	}
}
