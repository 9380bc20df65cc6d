/*
 * Runs the hole close-up: one trigger opens a door to reveal a note, and a second picks up the
 * note, adds a journal page, plays a dialog movie and then grants the "18_instruction_mask" tool.
 * Each handler either plays the live sequence or, with task.complete set, rebuilds the finished
 * state on reload without animation or movie.
 */
using UnityEngine;

public class Scene_18_zoom_hole : QuestScene
{
    #region Constants
    const string MOVIE_HOLE = "18_hole";
    /// <summary>
    /// Length in seconds passed along with the hole movie.
    /// </summary>
    const float MOVIE_DURATION_HOLE = 14f;

    public const string GS_MOVIE_PLAYED = "18_zoom_hole_movie_played";
    public const string GS_HOLE_OPENED = "18_zoom_hole_hole_opened";
    #endregion

    #region Fields
    [SerializeField] private ActiveZone m_portalBack;
    [SerializeField] private ActiveZone m_zoneFindNote;
    [SerializeField] private ActiveZone m_zoneOpenHole;
    [SerializeField] private CompositionSequence m_animOpenHole;
    [SerializeField] private Sprite m_layerDoor;
    [SerializeField] private Sprite m_layerNote;
    [SerializeField] private Sprite m_layerNote1;
    #endregion

    #region References
    public override void Awake()
    {
        base.Awake();
        m_zoneFindNote.Hide();
        m_layerNote.Hide();
        m_animOpenHole.Stop();

        // Back link to "18_bastard_room" with a move-down cursor.
        CreateLevelLink(m_portalBack, "18_bastard_room", true, Cursor.Type.MoveDown);
    }

    public override void Start()
    {
        base.Start();

        AddTriggerTask(m_zoneOpenHole, (task) =>
        {
            m_zoneOpenHole.Hide();
            // The note zone, hidden in Awake, becomes clickable only after the hole is opened.
            m_zoneFindNote.Show();

            if (!task.complete)
            {
                GameState.Set(GS_HOLE_OPENED, true);
                m_inputBlocker.Show();
                PlayAnimWithSound(m_animOpenHole, m_sounds["open_hole"], false).onFinish += (anim) =>
                {
                    m_inputBlocker.Hide();
                    m_layerDoor.Hide();
                    // Once the door is gone, the separate m_layerNote sprite replaces
                    // m_layerNote1.
                    m_layerNote1.Destroy();
                    m_layerNote.Show();
                    ShowTip("18_zoom_hole_after_opening_hole");
                };
            }
            else
            {
                m_layerDoor.Hide();
                m_layerNote1.Destroy();
                m_layerNote.Show();
            }
        }, Cursor.Type.HandAnimated);

		AddTriggerTask(m_zoneFindNote, (task) =>
        {
            m_layerNote.Destroy();
            m_zoneFindNote.Hide();

            if (!task.complete)
            {
                Screen.AddPageToJournal("chapter_02/18_zoom_hole_note");

                // Plays the dialog movie with its subtitle, voice and sound tracks; the tool is
                // granted only when the movie finishes.
                var movie = PlayDialogMovie(MOVIE_HOLE, MOVIE_DURATION_HOLE, "18_hole.srt", "movie_voice/18_hole", new [] { "movie_sound/18_hole" });
                movie.onFinish += () =>
                {
                    ShowTip("18_zoom_hole_after_video");
                    ToolFoundScreen.Show(Tools.Add("18_instruction_mask"), null);
                    GameState.Set(GS_MOVIE_PLAYED, true);
                };
            }
            else if (!Tools.Have("18_instruction_mask"))
            {
                ToolFoundScreen.Show(Tools.Add("18_instruction_mask"), null);
            }
        }, Cursor.Type.HandAnimated);
    }

    protected override void FirstVisit(Scene scene)
    {
        base.FirstVisit(scene);
        ShowTip("18_zoom_hole_on_first_visit");
    }
    #endregion
}
