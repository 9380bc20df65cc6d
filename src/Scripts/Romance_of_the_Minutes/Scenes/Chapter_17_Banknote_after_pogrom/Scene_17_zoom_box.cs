/*
 * Box zoom that opens in stages: removing the cloth reveals the lock minigame, a cracked lock
 * makes the open-box zone appear, and opening the box reveals a hook tool and a stone gem. The
 * zoom disables itself once the composite of those two find tasks completes. Each trigger writes
 * its GameState flag only on first completion, and the stable reads GS_CLOTH_REMOVED and
 * GS_BOX_OPENED to draw the box.
 */
using UnityEngine;

public class Scene_17_zoom_box : ZoomSceneWide
{
    public const string GS_CLOTH_REMOVED = "17_zoom_box_cloth_removed";
    public const string GS_BOX_OPENED = "17_zoom_box_box_opened";

    [SerializeField]
    private ActiveZone m_zoneMgLock;

    [SerializeField]
    private ActiveZone m_zoneRemoveFabric;

    [SerializeField]
    private ActiveZone m_zoneOpenBox;

    [SerializeField]
    private ActiveZone m_zoneTakeHook;

    [SerializeField]
    private ActiveZone m_zoneTakeStone;

    [SerializeField]
    private CompositionSequence m_animationOpenBox;

    [SerializeField]
    private CompositionSequence m_animationRemoveFabric;

    [SerializeField]
    private Sprite m_layerHook;

    [SerializeField]
    private Sprite m_layerStone;

    public override void Awake()
    {
        base.Awake();

        // Link to the lock minigame; its zone stays hidden until the cloth is gone.
        CreateLockcrackLink(m_zoneMgLock, "17_mg_lock");

        m_animationOpenBox.Stop();
        m_animationRemoveFabric.Stop();

        m_zoneOpenBox.Hide();
        m_zoneTakeHook.Hide();
        m_zoneTakeStone.Hide();

        m_zoneMgLock.Hide();
    }

    public override void Start()
    {
        base.Start();

        AddTriggerTask(m_zoneRemoveFabric, (task) =>
        {
            m_zoneRemoveFabric.Hide();
            // The lock zone is offered only while "17_mg_lock_complete", the lock scene's
            // GS_CRACKED value, is unset.
            m_zoneMgLock.visible = !GameState.Has("17_mg_lock_complete");

            if (!task.complete)
            {
                GameState.Set(GS_CLOTH_REMOVED, true);
                
                // Fresh removal plays the fabric animation, then destroys it, unblocks input and
                // shows a tip. The blocker is shown right after the animation starts.
                PlayAnimWithSound(m_animationRemoveFabric, "17/17_zoom_box_fabric").onFinish = (CompositionSequence finish) =>
                {
                    m_inputBlocker.Hide();
                    Destroy(m_animationRemoveFabric.gameObject);

                    ShowTip("17_zoom_box_on_cloth_moved");
                };

                m_inputBlocker.Show();
            }
            else
            {
                // Restore path: the fabric animation object is destroyed without playing.
                Destroy(m_animationRemoveFabric.gameObject);
            }
        },
        Cursor.Type.HandAnimated);

        AddTriggerTask(m_zoneOpenBox, (task) =>
        {
            m_zoneOpenBox.Hide();
            // The hook and stone zones open in both the fresh and restored cases.
            m_zoneTakeStone.Show();
            m_zoneTakeHook.Show();

            if (!task.complete)
            {
                GameState.Set(GS_BOX_OPENED, true);
                m_inputBlocker.Show();

                PlayAnimWithSound(m_animationOpenBox, "17/17_zoom_box_open_box").onFinish += (CompositionSequence finishOpenBox) =>
                {
                    m_inputBlocker.Hide();
                };
            }
            else
            {
                m_animationOpenBox.Rewind(true);
            }
        },
        Cursor.Type.HandAnimated);

        Task gemTask = AddFindGemTask("17_stone", m_layerStone.gameObject, m_zoneTakeStone);
        Task toolTask = AddFindToolTask("17_hook", m_layerHook.gameObject, m_zoneTakeHook);

        // The composite task is named by joining both task names and is built from both tasks; its
        // onComplete disables the zoom.
        Task compositeTask = MakeCompositeTask(gemTask.name + toolTask.name, gemTask, toolTask);
        compositeTask.onComplete = (Task task) => 
        {
            Disable();
        };

        ValidateLayers();
    }

    public override void ValidateLayers()
    {
        // Shows the open-box zone once the lock is cracked while the box is still closed; this is
        // how the lock minigame's result reaches the box.
        if (GameState.Has("17_mg_lock_complete") && !GameState.Has(GS_BOX_OPENED))
        {
            m_zoneOpenBox.Show();
        }

        base.ValidateLayers();
    }
}
