/*
 * Stores one serialized enTypCell value, read and written through Type.
 */
using UnityEngine;

public class pole_cell : MonoBehaviour
{
    [SerializeField]
    private enTypCell m_type;

    public enTypCell Type
    {
        get
        {
            return m_type;
        }

        set
        {
            m_type = value;
        }
    }
}
