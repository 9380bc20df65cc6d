/*
 * Runs a zoomed basket where three clicks unfold layers of paper and a fourth click collects a
 * note. Each trigger task hides its own zone and paper container and shows the next pair, so only
 * one step can be clicked at a time. Sounds, the note flag, the journal page and the flying note
 * happen only when a task first completes. When a callback runs for a task already complete, only
 * the visibility changes are applied.
 */
#pragma warning disable 0109

using UnityEngine;

public class Scene_101_zoom_basket : ZoomSceneRound
{
    /// <summary>
    /// The den scene reads this same key to decide whether the grid or the labyrinth entrance is
    /// shown.
    /// </summary>
    public const string GS_NOTE_FOUND = "101_zoom_basket_note_found";

    [SerializeField] private ActiveZone m_zoneFindNote;
    [SerializeField] private ActiveZone m_zoneOpenPaper1;
    [SerializeField] private ActiveZone m_zoneOpenPaper2;
    [SerializeField] private ActiveZone m_zoneOpenPaper3;

    [SerializeField] private GameContainer m_containerPaper1;
    [SerializeField] private GameContainer m_containerPaper2;
    [SerializeField] private GameContainer m_containerPaper3;
    [SerializeField] private GameContainer m_containerPaper4;

    public override void Awake()
    {
        base.Awake();

        // The inherited note starts hidden and is shown only by the final step.
        m_note.Hide();
    }

    public override void Start()
    {
        base.Start();

        // Only paper 1 and its zone start out visible, which sets up the chain 1 → 2 → 3 → note.
        m_containerPaper2.Hide();
        m_containerPaper3.Hide();
        m_containerPaper4.Hide();
        m_zoneOpenPaper2.Hide();
        m_zoneOpenPaper3.Hide();
        m_zoneFindNote.Hide();

        // The sound plays only on a first click. A callback for a completed task still advances
        // the papers, so the basket opens at the last reached stage.
        AddTriggerTask(m_zoneOpenPaper1, (action) =>
        {
            if (!action.complete)
            {
            PlaySound(m_sounds["paper"], false);
        }
            m_zoneOpenPaper1.Hide();
            m_zoneOpenPaper2.Show();
            m_containerPaper1.Hide();
            m_containerPaper2.Show();
        }, Cursor.Type.HandAnimated);

        AddTriggerTask(m_zoneOpenPaper2, (action) =>
        {
            if (!action.complete)
            {
            PlaySound(m_sounds["paper"], false);
        }
            m_zoneOpenPaper2.Hide();
            m_zoneOpenPaper3.Show();
            m_containerPaper2.Hide();
            m_containerPaper3.Show();
        }, Cursor.Type.HandAnimated);

        AddTriggerTask(m_zoneOpenPaper3, (action) =>
        {
            if (!action.complete)
            {
            PlaySound(m_sounds["paper"], false);
        }
            m_zoneOpenPaper3.Hide();
            m_zoneFindNote.Show();
            m_containerPaper3.Hide();
            m_containerPaper4.Show();
        }, Cursor.Type.HandAnimated);

        AddTriggerTask(m_zoneFindNote, (task) =>
        {
            // Interaction is disabled before the note appears, so no more clicks reach the basket
            // while it flies.
            DisableWithoutClosing();
            m_zoneFindNote.Hide();
            if (!task.complete)
            {
                GameState.Set(GS_NOTE_FOUND);
                Screen.AddPageToJournal("chapter_05/101_zoom_backet_note");
                m_note.ShowAndFadeIn();
                m_noteWasVisible = true;
                // The zoom closes when the note's flight ends, and only if the note still has a
                // Screen at that point.
                m_note.OnFinishFly += () =>
                {
                    if (m_note.Screen != null)
                    {
                        Close(m_closeButton);
                    }
                };
            }
        }, Cursor.Type.HandAnimated);
    }
}
