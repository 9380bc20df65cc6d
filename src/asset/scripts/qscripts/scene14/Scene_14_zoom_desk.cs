/*
 * Handles a desk zoom: a page is turned, then 12_coal is applied to the left and right pages to
 * reveal a help note. Both coal tasks use the same tool. Each task is created multi-use only while
 * the other page is not yet done, and finishing one page clears the other task's ToolIsMultiuse
 * flag. A composite of both coal tasks sets the help-found flag and adds a journal page when both
 * finish live.
 */
using UnityEngine;

public class Scene_14_zoom_desk : ZoomSceneWide
{
    #region Global states
    public const string GS_MG_BOOKS_SHELF_HELP_FOUND = "14_zoom_desk_mg_books_shelf_help_found";
    public const string GS_PAGE_MOVED = "14_zoom_desk_page_moved";
    public const string GS_RIGHT_PAGE_DONE = "14_zoom_desk_right_page_done";
    public const string GS_LEFT_PAGE_DONE = "14_zoom_desk_left_page_done";
    #endregion Global states

    [SerializeField] private ActiveZone m_zoneApplyCoalLeft;
    [SerializeField] private ActiveZone m_zoneApplyCoalRight;
    [SerializeField] private ActiveZone m_zoneFindHelp;
    [SerializeField] private ActiveZone m_zoneMovePage;

    [SerializeField] private CompositionSequence m_animLeftCoal;
    [SerializeField] private CompositionSequence m_animMovePage;
    [SerializeField] private CompositionSequence m_animRightCoal;

    /// <summary>
    /// Kept as fields so each coal callback can reach the other task's multi-use flag and
    /// completion state.
    /// </summary>
    private ApplyToolTask m_leftCoal;
    private ApplyToolTask m_rightCoal;

    public override void Awake()
    {
        base.Awake();
        m_zoneFindHelp.Hide();
        m_zoneApplyCoalLeft.Hide();
        m_zoneApplyCoalRight.Hide();
        m_animLeftCoal.Stop();
        m_animRightCoal.Stop();
        m_animMovePage.Stop();
    }

    public override void Start()
    {
        base.Start();
        // Turning the page reveals both coal zones. The already-complete path rewinds the page
        // animation instead of playing it.
        AddTriggerTask(m_zoneMovePage, delegate(Task task)
            {
                m_zoneMovePage.Hide();
                m_zoneApplyCoalLeft.Show();
                m_zoneApplyCoalRight.Show();
                if (!task.complete)
                {
                    GameState.Set(GS_PAGE_MOVED);
                    m_inputBlocker.Show();
                    PlayAnimWithSound(m_animMovePage, "14/14_zoom_05_desk_page_turn_1").onFinish +=
                        anim => m_inputBlocker.Hide();
                }
                else
                {
                    m_animMovePage.Rewind();
                    m_animMovePage.Rewind(true);
                }
            }, Cursor.Type.HandAnimated);

        // The last argument is true only while the left page is not done. For example, on a reload
        // with only the left page done, this task is created with false.
        m_rightCoal = AddApplyToolTask("12_coal", m_zoneApplyCoalRight, delegate(Task task)
        {
            m_zoneApplyCoalRight.Hide();
            if (!task.complete)
            {
                // Now only the left page remains, so the left task's multi-use flag is cleared.
                m_leftCoal.ToolIsMultiuse = false;
                GameState.Set(GS_RIGHT_PAGE_DONE);
                m_inputBlocker.Show();
                PlayAnimWithSound(m_animRightCoal, "14/14_zoom_05_desk_coal2_1")
                    .onFinish += anim =>
                    {
                        m_inputBlocker.Hide();
                        // The help tip shows only after the second page finishes, whichever side
                        // that is.
                        if(m_leftCoal.complete)
                        {
                            ShowTip("14_zoom_desk_on_help_ready");
                        }
                    };
            }
            else
            {
                m_animRightCoal.Rewind();
                m_animRightCoal.Rewind(true);
            }
        }, "14_zoom_desk_on_apply_coal_zone", !GameState.Has(GS_LEFT_PAGE_DONE));

        // Mirrors the right-page task with the sides swapped.
        m_leftCoal = AddApplyToolTask("12_coal", m_zoneApplyCoalLeft, delegate(Task task)
            {
                m_zoneApplyCoalLeft.Hide();
                if (!task.complete)
                {
                    m_rightCoal.ToolIsMultiuse = false;
                    GameState.Set(GS_LEFT_PAGE_DONE);
                    m_inputBlocker.Show();
                    PlayAnimWithSound(m_animLeftCoal, "14/14_zoom_05_desk_coal1_1")
                        .onFinish +=
                        anim =>
                        {
                            m_inputBlocker.Hide();
                            if(m_rightCoal.complete)
                            {
                                ShowTip("14_zoom_desk_on_help_ready");
                            }
                        };
                }
                else
                {
                    m_animLeftCoal.Rewind();
                    m_animLeftCoal.Rewind(true);
                }
            }, "14_zoom_desk_on_apply_coal_zone", !GameState.Has(GS_RIGHT_PAGE_DONE));

        // The name is built from both task names. The composite completes once both pages are
        // done.
        var CoalTask = MakeCompositeTask(m_rightCoal.name + m_leftCoal.name,
            new Task[] { m_rightCoal, m_leftCoal });
        CoalTask.onComplete += delegate(Task task)
        {
            // The flag and the journal page are set only on live completion, not when the
            // composite is restored as already complete.
            if (!task.complete)
            {
                GameState.Set(GS_MG_BOOKS_SHELF_HELP_FOUND);
                this.Screen.AddPageToJournal("chapter_02/14_zoom_desk_note");
            }
        };
    }  
}
