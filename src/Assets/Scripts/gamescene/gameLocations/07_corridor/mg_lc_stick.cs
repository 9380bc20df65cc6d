/*
 * Adds each input delta to m_angles with x negated, and rotates the stick by one sixth of that
 * delta about its parent's axes; for example, a delta of (12,6) turns it 1° about X and −2° about
 * Y.
 */
using UnityEngine;

public class mg_lc_stick : GameContainer
{
	public Vector3 angles = Vector3.zero;
	public Vector3 m_angles = Vector3.zero;


	public void RotateByZ(Vector2 angles)
	{
		m_angles.x += -angles.x;
		m_angles.y +=  angles.y;

		Quaternion rotation1 = Quaternion.Euler(new Vector3(angles.y/6, -angles.x/6, 0));

		transform.localRotation = rotation1 * transform.localRotation;
	}
}
