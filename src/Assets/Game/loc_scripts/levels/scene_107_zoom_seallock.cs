/*
 * Seal lock zoom. 107_king_seal and 105_queen_seal are applied as two tasks joined in a composite
 * task. When both are done, the composite sets gs_107_zoom_sealock_grate_opened, which the
 * basement reads to show its floodgate portal and grate animation. After a delay it plays the lock
 * opening and then disables the zoom.
 */
using UnityEngine;

public class Scene_107_zoom_seallock : ZoomSceneTall
{
    private const string GS_107_ZOOM_SEALLOCK_COMPOSITE_TASK = "gs_107_zoom_seallock_composite_task";
    public const string GS_107_ZOOM_SEALOCK_GRATE_OPENED = "gs_107_zoom_sealock_grate_opened";
    /// <summary>
    /// Seconds waited after the composite completes before the lock opening starts.
    /// </summary>
    private const float durationAnimSeal = 1.1f;
    [SerializeField] private ActiveZone m_zoneApplyKingSeal;
    [SerializeField] private ActiveZone m_zoneApplyQueenSeal;
    [SerializeField] private CompositionSequence m_animationApplyKingSeal;
    [SerializeField] private CompositionSequence m_animationApplyQueenSeal;
    [SerializeField] private CompositionSequence m_animationOpenLock;
    private string m_tipKey = string.Empty;

    public override void Awake()
    {
        base.Awake();
        m_animationApplyKingSeal.Stop();
        m_animationApplyQueenSeal.Stop();
        m_animationOpenLock.Stop();
    }

    public override void Start()
    {
        base.Start();
        // Sets m_tipKey before the apply tasks are created, since they receive it as an argument.
        SetTipKey();
        Task applyKingSealTask = AddApplyToolTask("107_king_seal", m_zoneApplyKingSeal, delegate (Task task)
        {
            m_zoneApplyKingSeal.Hide();
            // A fresh application plays the print animation and its sound; a completed one rewinds
            // it.
            if (!task.complete)
            {
                SetTipKey();
                m_animationApplyKingSeal.Play();
                PlaySound("107/38_zoom_seallock_1print", false);
            }
            else
            {
                m_animationApplyKingSeal.Rewind(true);
            }
        }, m_tipKey, false);
        Task applyQueenSealTask = AddApplyToolTask("105_queen_seal", m_zoneApplyQueenSeal, delegate (Task task)
        {
            m_zoneApplyQueenSeal.Hide();
            if (!task.complete)
            {
                SetTipKey();
                m_animationApplyQueenSeal.Play();
                PlaySound("107/38_zoom_seallock_2print", false);
            }
            else
            {
                m_animationApplyQueenSeal.Rewind(true);
            }
        }, m_tipKey, false);


        var compositionSealTask = MakeCompositeTask(GS_107_ZOOM_SEALLOCK_COMPOSITE_TASK, new Task[] { applyKingSealTask, applyQueenSealTask });

        compositionSealTask.onComplete = delegate (Task complete)
        {
            // The flag is set at once, while the lock animation waits on the timer.
            GameState.Set(GS_107_ZOOM_SEALOCK_GRATE_OPENED, true);
            AddTimer(durationAnimSeal, delegate (Timer timer)
            {
                m_animationOpenLock.Play();
                PlaySound("107/38_zoom_seallock_lock_opening", false);
                // Assigned after Play; the zoom disables when the lock animation finishes.
                m_animationOpenLock.onFinish = delegate (CompositionSequence finish)
                {
                    DisableAt(DisablingTime);
                };
            });
        };
    }

    private void SetTipKey()
    {
        // Example: with neither seal used, the general key is chosen; after either one is used,
        // the one-seal variant is chosen.
        m_tipKey = Tools.AlreadyBeenUsed("107_king_seal") || Tools.AlreadyBeenUsed("105_queen_seal") ?
          "107_zoom_seallock_on_seal_applying_zone_if_only_one_seal_found" :
          "107_zoom_seallock_on_seal_applying_zone";
    }
}
