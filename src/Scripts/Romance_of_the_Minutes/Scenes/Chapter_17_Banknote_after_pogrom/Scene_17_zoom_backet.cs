/*
 * Bucket zoom: raking the sawdust reveals a sign that can be taken as a tool, after which the zoom
 * disables itself.
 */
using UnityEngine;

public class Scene_17_zoom_backet : ZoomSceneTall
{
    public const string GS_SAWDUST_MOVED = "17_zoom_backet_sawdust_moved";

    [SerializeField]
    private ActiveZone m_zoneRakeSign;

    [SerializeField]
    private ActiveZone m_zoneTakeSign;

    [SerializeField]
    private CompositionSequence m_animationRakeSign;

    [SerializeField]
    private Sprite m_layerSign;

    public override void Awake()
    {
        base.Awake();

        m_animationRakeSign.Stop();

        m_zoneTakeSign.Hide();
    }

    public override void Start()
    {
        base.Start();

        AddTriggerTask(m_zoneRakeSign, (task) =>
        {
            m_zoneRakeSign.Hide();
            // The take zone appears in both the fresh and restored cases, so the sign stays
            // reachable after a reload.
            m_zoneTakeSign.Show();

            // Only a fresh rake records GS_SAWDUST_MOVED and blocks input during the animation; a
            // restored task uses Rewind(true) instead.
            if (!task.complete)
            {
                GameState.Set(GS_SAWDUST_MOVED, true);
                m_inputBlocker.Show();

                PlayAnimWithSound(m_animationRakeSign, "17/17_zoom_bucket").onFinish += (CompositionSequence anim) =>
                {
                    m_inputBlocker.Hide();
                };
            }
            else
            {
                m_animationRakeSign.Rewind(true);
            }
        },
        Cursor.Type.HandAnimated);

        AddFindToolTask("17_sign_for_box", m_layerSign.gameObject, m_zoneTakeSign);
    }

    protected override void OnToolFoundFinish(Tool tool)
    {
        base.OnToolFoundFinish(tool);
        // Disables the zoom at DisablingTime once the sign has been found.
        DisableAt(DisablingTime);
    }
}
