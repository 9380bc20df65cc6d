/*
 * Handles the quiver close-up, where a chain of steps ends with the player receiving the crusher
 * tool. The cover trigger shows only after the lock minigame is complete and before the cover is
 * opened. Opening the cover offers two tool zones, for the handle and the mineral. A composite of
 * those two tasks reveals the handle to turn, which plays the crush animation and then offers the
 * crusher to take. Each task callback has two paths: a first-run path that sets flags, blocks
 * input and plays sound, and a restore path that only sets visuals.
 */
using UnityEngine;

public class Scene_30_zoom_quiver : ZoomSceneTall
{
    /// <summary>
    /// Read by the old alley's ValidateLayers to switch its quiver sprite between closed and
    /// opened.
    /// </summary>
    public const string GS_COVER_OPENED = "30_zoom_quiver_cover_opened";
    public const string GS_HANDLE_TURNED = "30_zoom_quiver_handle_turned";

    [SerializeField] ActiveZone m_zoneApplyCrystals;
    [SerializeField] ActiveZone m_zoneApplyHandle;
    [SerializeField] ActiveZone m_zoneFindGem;
    [SerializeField] ActiveZone m_zoneMgLock;
    [SerializeField] ActiveZone m_zoneTakeCrusher;
    [SerializeField] ActiveZone m_zoneTriggerOpenCover;
    [SerializeField] ActiveZone m_zoneTurnHandle;

    [SerializeField]CompositionSequence m_animBottle;
    [SerializeField]CompositionSequence m_animCover;
    [SerializeField]CompositionSequence m_animCrush;
    [SerializeField]CompositionSequence m_animHandleInsert;
    [SerializeField]CompositionSequence m_animStoneInsert;

    [SerializeField] Sprite m_layerStone;

    [SerializeField] CompositionElement[] m_crushStones;

    public override void Awake()
    {
        base.Awake();

        CreateLockcrackLink(m_zoneMgLock, "30_mg_lock");

        // Every interactive zone except the lock and the gem starts hidden. The cover is stopped
        // but left visible, unlike the other animations.
        m_zoneApplyCrystals.Hide();
        m_zoneApplyHandle.Hide();
        m_zoneTakeCrusher.Hide();
        m_zoneTurnHandle.Hide();
        m_zoneTriggerOpenCover.Hide();

        m_animBottle.StopAndHide();
        m_animCover.Stop();
        m_animCrush.StopAndHide();
        m_animHandleInsert.StopAndHide();
        m_animStoneInsert.StopAndHide();
    }

    public override void Start()
    {
        base.Start();

        ValidateLayers();

        
        // Revealing this zone relies on ValidateLayers, not on this method.
        AddTriggerTask(m_zoneTriggerOpenCover, task =>
        {
            m_zoneTriggerOpenCover.Hide();
            // Both tool zones open together, so the handle and the mineral can be applied in
            // either order.
            m_zoneApplyHandle.Show();
            m_zoneApplyCrystals.Show();
            if(!task.complete)
            {
                GameState.Set(GS_COVER_OPENED);
                m_inputBlocker.Show();

                PlayAnimWithSound(m_animCover, m_sounds["open_cover"]).onFinish += anim =>
                {
                    m_inputBlocker.Hide();
                };
            }
            else
            {
                // Restore path: the cover is set through Rewind(true) rather than played, and no
                // sound or input block is used.
                m_animCover.Rewind(true);
            }
        }, Cursor.Type.HandAnimated);

        var task1 = AddApplyToolTask("32_crusher_handle", m_zoneApplyHandle, task =>
        {
            m_zoneApplyHandle.Hide();

            // The cover composition is hidden once either tool goes in, so each tool callback
            // hides it.
            m_animCover.Hide();

            m_animStoneInsert.Show();

            if(!task.complete)
            {
                m_inputBlocker.Show();

                PlayAnimWithSound(m_animHandleInsert, m_sounds["insert_handle"]).onFinish += anim =>
                {
                    m_inputBlocker.Hide();
                };
            }
            else
            {
                m_animHandleInsert.Show();
                m_animHandleInsert.Rewind(true);
            }
        }, "30_zoom_quiver_affter_handle_place_click");

        var task2 = AddApplyToolTask("31_mineral", m_zoneApplyCrystals, task =>
        {
            m_zoneApplyCrystals.Hide();

            m_animCover.Hide();

            if(!task.complete)
            {
                m_inputBlocker.Show();

                PlayAnimWithSound(m_animStoneInsert, m_sounds["insert_stone"]).onFinish += anim =>
                {
                    m_inputBlocker.Hide();
                };
            }
            else
            {
                m_animStoneInsert.Show();
                m_animStoneInsert.Rewind(true);
            }
        }, "30_zoom_quiver_on_opened_crusher_click");

        // Fires once both tool tasks are complete, whichever finished last. The composite's name
        // is the two task names joined together.
        MakeCompositeTask(task1.name+task2.name, task1, task2).onComplete+= t => 
        {
            m_zoneTurnHandle.Show();
        };

        AddTriggerTask(m_zoneTurnHandle, task =>
        {
            m_zoneTurnHandle.Hide();

            m_zoneTakeCrusher.Show();
            m_animStoneInsert.Hide();
            m_animHandleInsert.Hide();    

            if(!task.complete)
            {
                GameState.Set(GS_HANDLE_TURNED);
                m_inputBlocker.Show();

                // With a crush duration of 2 seconds, the stones are destroyed at 2 s and cyclic
                // is cleared at 5 s, partway through the third pass.
                AddTimer(m_animCrush.duration * 2.5f, t =>
                {
                    m_animCrush.cyclic = false;
                });

                AddTimer(m_animCrush.duration * 1, t =>
                {
                    foreach(var c in m_crushStones)
                        c.Destroy();
                });


                PlayAnimWithSound(m_animCrush, m_sounds["crush"],true).onFinish += anim =>
                {
                    m_inputBlocker.Hide();

                    ShowTip("30_zoom_quiver_on_powder_created");
                };
            }
            else
            {
                m_animCrush.Show();
                m_animCrush.Rewind(true);
            }

        }, Cursor.Type.HandAnimated);

        // First run: adds the journal page, plays the bottle animation and then shows the crusher.
        // Restore path: adds the crusher only if it is not already held, so the tool is never
        // granted twice.
        AddTriggerTask(m_zoneTakeCrusher, task =>
        {
            m_zoneTakeCrusher.Hide();

            m_animCrush.Hide();

            if(!task.complete)
            {
                Screen.AddPageToJournal("chapter_04/30_zoom_quiver_note");
                PlayAnimWithSound(m_animBottle, m_sounds["find_crusher"]).onFinish += anim =>
                {
                    anim.Hide();
                    ToolFoundScreen.Show(Tools.Add("30_crusher"), tfs => OnToolFoundFinish(Tools.Get("30_crusher")));
                };
            }
            else 
            {
                m_animBottle.Hide();
                if(!Tools.Have("30_crusher"))
                {
                    ToolFoundScreen.Show(Tools.Add("30_crusher"), tfs => OnToolFoundFinish(Tools.Get("30_crusher")));
                }
            }
        }, Cursor.Type.HandAnimated);


        // Runs on its own, outside the handle and crusher chain.
        AddFindGemTask("30_gem", m_layerStone.gameObject, m_zoneFindGem);

    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();
        // The cover trigger appears only between the lock's completion and the cover opening.
        m_zoneTriggerOpenCover.visible = GameState.Has("30_mg_lock_complete") && !GameState.Has(GS_COVER_OPENED);
    }

    public override void OnLockClose(LockCrackScene scene)
    {
        base.OnLockClose(scene);
        if(GameState.Has("30_mg_lock_complete"))
        {
            ShowTip("30_zoom_quiver_after_mg_finished");
        }
    }
    /// <summary>
    /// Does not call the base. The zoom closes only once both the gem and the crusher are held,
    /// whichever was found last.
    /// </summary>
    protected override void OnToolFoundFinish(Tool tool)
    {
        if(Tools.Have("30_gem") && Tools.Have("30_crusher")) DisableAt(ZoomScene.DisablingTime);
    }

    public override Vector2? GlobalHintCandidate()
    {
       var hint = base.GlobalHintCandidate();
       return hint;
    }
}
