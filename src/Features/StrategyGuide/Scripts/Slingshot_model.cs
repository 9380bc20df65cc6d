/*
 * Sets the local rotation to exactly the given Euler angles, discarding any earlier rotation.
 */
using UnityEngine;

public class Slingshot_model : MonoBehaviour
{
    public Vector3 angles = Vector3.zero;

    public void RotateTo(Vector3 angles)
    {
        transform.localRotation = new Quaternion(0, 0, 0, 1);
        Quaternion val = Quaternion.Euler(angles);
        transform.localRotation = val * transform.localRotation;
    }
}
