/*
 * Resets the object's world rotation to identity every frame, overriding parent rotation.
 */
using UnityEngine;

public class StillRotation : MonoBehaviour
{
	private void Update()
	{
		transform.rotation = Quaternion.identity;
	}
}
