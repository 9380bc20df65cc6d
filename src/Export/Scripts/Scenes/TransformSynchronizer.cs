using UnityEngine;

/// <summary>
/// Keeps the position of its object in step with the Parent object (x and y when SyncPosition2D, z is kept).
/// </summary>
public class TransformSynchronizer : MonoBehaviour
{
    private GameObject m_parent;
    private bool m_syncPosition2D;

    public GameObject Parent
    {
        get { return m_parent; }
        set { m_parent = value; }
    }

    public bool SyncPosition2D
    {
        get { return m_syncPosition2D; }
        set { m_syncPosition2D = value; }
    }

    void LateUpdate()
    {
        if (m_parent == null || !m_syncPosition2D)
            return;

        Vector3 parentPos = m_parent.transform.position;
        transform.position = new Vector3(parentPos.x, parentPos.y, transform.position.z);
    }
}
