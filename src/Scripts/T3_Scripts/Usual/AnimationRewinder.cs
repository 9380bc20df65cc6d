/*
 * Scrubs a composition sequence by dragging a control zone around an anchor. Start hooks a drag on
 * mouse down; both drag callbacks pass the anchor position, the zone position and 50 to
 * MathHelper.GetContainedPoint to constrain the zone. DoUpdate turns the anchor-to-zone angle into
 * a fraction of a full turn and rewinds the animation to that fraction of its duration, so 90
 * degrees gives 0.25 of the duration.
 */
using UnityEngine;

public class AnimationRewinder : MonoBehaviourEx 
{
    [SerializeField]
    private GameObject m_anchor;
    [SerializeField]
    private ActiveZone m_zoneControlItem;
    [SerializeField]
    private CompositionSequence m_anim;

    private float m_prevAngle;

    public void Start()
    {
        m_zoneControlItem.onMouseDown += delegate(MouseResponder resp)
        {
            App.DragItem(m_zoneControlItem, delegate(Vector2 v)
            {
                m_zoneControlItem.globalPos = MathHelper.GetContainedPoint(m_anchor.transform.position, m_zoneControlItem.globalPos, 50f);
                return true;
            }, delegate(Vector2 v)
            {
                m_zoneControlItem.globalPos = MathHelper.GetContainedPoint(m_anchor.transform.position, m_zoneControlItem.globalPos, 50f);
            }, false);
        };
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
        if(m_anim.visible && m_zoneControlItem.visible)
        {
            m_anim.Rewind(GetAndle(m_anchor, m_zoneControlItem.gameObject) * m_anim.duration);
            // 0.05 of a turn is 18 degrees. m_prevAngle starts at 0, so the first sound plays once
            // the fraction differs from 0 by more than 0.05.
            if (Mathf.Abs(GetAndle(m_anchor, m_zoneControlItem.gameObject) - m_prevAngle) > 0.05f)
            {
                m_prevAngle = GetAndle(m_anchor, m_zoneControlItem.gameObject);
                gameObject.GetComponent<Scene>().PlaySoundMultiShot("24/24_zoom_valve_manual_rotation");
            }
        }
    }

    private float GetAndle(GameObject anchor, GameObject item) 
    {
        return MathHelper.GetAndleDeg(anchor, item) / 360;
    }

}
