/*
 * Hidden-object scene that returns to the courtyard stables. If the tethering-post note has not
 * been found, the task panel is hidden and input is blocked behind a tip. On completion, and again
 * on leaving if the global task is complete, it sets the name-plus-SUFIX_COMPLETE flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class Scene_15_courtyard_stables_ho : HiddenObjectScene
{
    [SerializeField] CompositionSequence m_raven;

    public override void Awake()
    {
        HiddenObjectPanel.SetDescriptionGrid(4, 3);
        base.Awake();
        m_returnLocationID = "15_courtyard_stables";
    }

    public override void Start()
    {
        base.Start();
        PlayRandomAnimation(8f, 15f, m_raven);

        if (!GameState.Has("15_zoom_tethering_post_note_found"))
        {
            GenericPanel<HiddenObjectPanel>.Hide();
            GenericPanel<InventoryPanel>.Show();
            m_inputBlocker.Show();
            ShowTip("ho_on_visit_without_note");
			ShowTipOnClick(m_inputBlocker, "ho_on_visit_without_note");
        }

        HOState.ProgressTo(name, 1);

        List<string> listTak = new List<string>();
        // Prepares a list of 12 tasks, starting from an empty list, then stores it.
        PrepareTaskList(12, listTak);
        StoreTaskList();
    }

    public override void OnLeave()
    {
        if (globalTask.complete)
        {
            // SetIfNot only sets the completion flag if it is not already set.
            GameState.SetIfNot(name + SUFIX_COMPLETE);
        }
        base.OnLeave();
    }

    public override void OnComplete()
    {
        GameState.Set(name + SUFIX_COMPLETE);
        m_inputBlocker.Show();
        base.OnComplete();
    }
}
