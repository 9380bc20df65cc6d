/*
 * Runs a ladder zoom. Applying 14_oiler plays a rust animation and reveals two lock zones, each
 * lock opens with a click, and once both are open a final click lifts the ladder. Live clicks set
 * GameState flags and play animations; tasks that are already complete go straight to their end
 * state instead. The live final step disables the scene without closing it and closes it after
 * DisablingTime when the mount animation ends. A restored final step only schedules the disable.
 */
using UnityEngine;

public class Scene_14_zoom_ladder : ZoomSceneTall
{
    #region Global states
    public const string GS_LEDDER_LIFTED = "14_zoom_ladder_ladder_lifted";
    public const string GS_UNLOCKED_TOP = "14_zoom_ladder_unlocked_top";
    public const string GS_UNLOCKED_BOTTOM = "14_zoom_ladder_unlocked_bottom";
    #endregion Global states

    [SerializeField] private ActiveZone m_zoneApplyOiler;
    [SerializeField] private ActiveZone m_zoneOpenLock;
    [SerializeField] private ActiveZone m_zoneUnlockBottom;
    [SerializeField] private ActiveZone m_zoneUnlockTop;

    [SerializeField] private CompositionSequence m_animLockTop;
    [SerializeField] private CompositionSequence m_animMount;
    [SerializeField] private CompositionSequence m_animLockBottom;
    [SerializeField] private CompositionSequence m_animRust;

    [SerializeField] private Sprite m_layerLadderPlank;
    [SerializeField] private Sprite m_layerMount;
    
    public override void Awake()
    {
        base.Awake();
        m_zoneOpenLock.Hide();
		m_zoneUnlockTop.Hide();
		m_zoneUnlockBottom.Hide();
        // Every zone except the oiler zone starts hidden, and the mount animation stays hidden
        // until it plays.
        m_animMount.StopAndHide();
        m_animLockTop.Stop();
        m_animLockBottom.Stop();
        m_animRust.Stop();
    }

    public override void Start()
    {
        base.Start();
        AddApplyToolTask("14_oiler", m_zoneApplyOiler, delegate(Task task)
            {
                m_zoneApplyOiler.Hide();
	            m_zoneUnlockTop.Show();
	            m_zoneUnlockBottom.Show();
                if(!task.complete)
                {
                    m_inputBlocker.Show();
                    PlayAnimWithSound(m_animRust, string.Empty).onFinish += anim => m_inputBlocker.Hide();
                }
                else
                {
                    m_animRust.Destroy();
                }
            }, "14_zoom_ladder_on_oiler_applying_zone");

        // The two locks open independently, and the composite below waits for both.
        Task Unlock1STRUSTY = AddTriggerTask(m_zoneUnlockTop, delegate(Task task)
            {
                m_zoneUnlockTop.Hide();
                if (!task.complete)
                {
                    GameState.Set(GS_UNLOCKED_TOP, true);
                    // The handler that hides the input blocker is attached before Play.
                    m_animLockTop.onFinish += anim => m_inputBlocker.Hide();
                    m_animLockTop.Play();
                    PlaySoundMultiShot("14/14_zoom_ledder_lock");
                }
                else
                {
                    m_animLockTop.Rewind();
                    m_animLockTop.Rewind(true);
                }
            }, Cursor.Type.HandAnimated);

        Task Unlock2NDRUSTY = AddTriggerTask(m_zoneUnlockBottom, delegate(Task task)
            {
                m_zoneUnlockBottom.Hide();
                if (!task.complete)
                {
                    GameState.Set(GS_UNLOCKED_BOTTOM, true);
                    m_animLockBottom.onFinish += anim => m_inputBlocker.Hide();
                    m_animLockBottom.Play();
                    PlaySoundMultiShot("14/14_zoom_ledder_lock");
                }
                else
                {
                    m_animLockBottom.Rewind();
                    m_animLockBottom.Rewind(true);
                }
            }, Cursor.Type.HandAnimated);

        // Once both locks are open, this reveals the zone that lifts the ladder and, on live
        // completion, shows the input blocker.
        MakeCompositeTask
            (Unlock1STRUSTY.name + Unlock2NDRUSTY.name, new[] { Unlock1STRUSTY, Unlock2NDRUSTY })
            .onComplete += delegate(Task task)
            {
                m_zoneOpenLock.Show();
                if(!task.complete) { m_inputBlocker.Show(); }
            };

        AddTriggerTask(m_zoneOpenLock, delegate (Task task)
            {
                m_zoneOpenLock.Hide();
                // The plank and mount layers are hidden in both paths; the mount animation or the
                // restored state replaces them.
                m_layerLadderPlank.Hide();
                m_layerMount.Hide();
                if (!task.complete)
                {
                    // Disables the scene at once but keeps it open; the mount animation's finish
                    // handler then calls CloseAt with DisablingTime.
                    DisableWithoutClosing();
                    GameState.Set(GS_LEDDER_LIFTED, true);
                    PlayAnimWithSound(m_animMount, "14/14_zoom_ledder_mount").onFinish += 
                        anim => CloseAt(DisablingTime);
                }
                else
                {
                    DisableAt(DisablingTime);
                }
            }, Cursor.Type.HandAnimated);
    }
}
