/*
 * Forces the object's layer back to the serialized value on every update, undoing any change made
 * elsewhere.
 */
using UnityEngine;

public class LayerFixator : MonoBehaviourEx
{
    [SerializeField]
    private int m_layer;

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate (timeDelta);

        gameObject.layer = m_layer;
    }
}
