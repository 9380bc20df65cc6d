/*
 * Bed close-up where three wool pieces come off in a fixed order before the 18_tuning_wrench can
 * be taken, after which the zoom closes. AddWoolTask builds each step: its trigger hides its own
 * zone and shows the next. So zone 1 leads to zone 2, zone 2 leads to zone 3, and zone 3 leads to
 * the take-tool zone.
 */
using UnityEngine;

public class Scene_18_zoom_bed : ZoomSceneRound
{
    public const string GS_WOOL_REMOVED_1 = "18_zoom_bed_wool_removed_1";
    public const string GS_WOOL_REMOVED_2 = "18_zoom_bed_wool_removed_2";
    public const string GS_WOOL_REMOVED_3 = "18_zoom_bed_wool_removed_3";
    
    [SerializeField]
    private Sprite m_layerTool;

    [SerializeField]
    private ActiveZone m_zoneTakeTool;
    [SerializeField]
    private ActiveZone m_zoneRemoveWool1;
    [SerializeField]
    private ActiveZone m_zoneRemoveWool2;
    [SerializeField]
    private ActiveZone m_zoneRemoveWool3;
    
    [SerializeField]
    private CompositionSequence m_animationRemoveWool1;
    [SerializeField]
    private CompositionSequence m_animationRemoveWool2;
    [SerializeField]
    private CompositionSequence m_animationRemoveWool3;

    public override void Awake()
    {
        base.Awake();

        m_animationRemoveWool1.Stop();
        m_animationRemoveWool2.Stop();
        m_animationRemoveWool3.Stop();
        // Only the first wool zone is active at first; the chain of tasks reveals the rest.
        m_zoneTakeTool.Hide();
        m_zoneRemoveWool2.Hide();
        m_zoneRemoveWool3.Hide();
    }

    public override void Start()
    {
        base.Start();
        AddWoolTask(m_zoneRemoveWool1, m_zoneRemoveWool2, m_animationRemoveWool1, GS_WOOL_REMOVED_1);
        AddWoolTask(m_zoneRemoveWool2, m_zoneRemoveWool3, m_animationRemoveWool2, GS_WOOL_REMOVED_2);
        AddWoolTask(m_zoneRemoveWool3, m_zoneTakeTool, m_animationRemoveWool3, GS_WOOL_REMOVED_3);
        AddFindToolTask("18_tuning_wrench", m_layerTool.gameObject, m_zoneTakeTool);
    }

    private Task AddWoolTask(ActiveZone trg, ActiveZone next, CompositionSequence anim, string gs)
    {
        return AddTriggerTask(trg, delegate(Task task)
        {
            trg.Hide();
            next.Show();
            // The zone swap runs before this check, so a restored task also moves the chain on.
            // Only the live path plays the animation, blocking input until it ends and then
            // removing the sequence; the restored path destroys the sequence at once.
            if (!task.complete)
            {
                GameState.Set(gs, true);
                m_inputBlocker.Show();
                PlaySoundMultiShot("18/18_zoom_bed_piece");
                anim.onFinish = delegate
                {
                    m_inputBlocker.Hide();
                };
                anim.destroysOnEnd = true;
                anim.Play();
            }
            else
            {
                anim.Destroy();
            }
        }, Cursor.Type.HandAnimated);
    }

    protected override void OnToolFoundFinish(Tool tool)
    {
        base.OnToolFoundFinish(tool);
        DisableAt(DisablingTime);
    }
}
