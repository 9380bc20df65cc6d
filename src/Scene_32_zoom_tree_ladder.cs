/*
 * Ends the chapter at the tree ladder. Applying the grow tool plays its animation and reveals the
 * cultists zone. Clicking that zone sets the unlock and se_complete flags and plays the final
 * movie, after which the main menu loads.
 */
using UnityEngine;

public class Scene_32_zoom_tree_ladder : ZoomSceneTall
{
    private const string MOVIE_FINAL = "32_kinder_jail";
    private const float MOVIE_DURATION_FINAL = 21;
    private const string MOVIE_SUBTITLES = "32_final.srt";

    private const string GS_32_ZOOM_TREE_LADDER_SAW_VIDEO = "32_zoom_tree_ladder_saw_video";


    [SerializeField]
    private ActiveZone m_zoneApplyGrow;

    [SerializeField]
    private ActiveZone m_zoneClickCultists;

    [SerializeField]
    private CompositionSequence m_animationApplyGrow;

    public override void Awake()
    {
        base.Awake();

        m_animationApplyGrow.Stop();
        // The cultists zone stays hidden until the grow tool has been applied.
        m_zoneClickCultists.Hide();
    }

    public override void Start()
    {
        base.Start();

        AddApplyToolTask("27_grow_up", m_zoneApplyGrow, (task) =>
        {
            m_zoneApplyGrow.Hide();
            m_zoneClickCultists.Show();

            if (!task.complete)
            {
                m_inputBlocker.Show();
                PlayAnimWithSound(m_animationApplyGrow, m_sounds["apply_grow"], false).onFinish += (finish) =>
                {
                    m_inputBlocker.Hide();
                    ShowTip("32_zoom_tree_ladder_after_animation_finished");
                };
            }
            else
            {
                // On restore, the grow animation is rewound and not replayed.
                m_animationApplyGrow.Rewind(false);
                m_animationApplyGrow.Rewind(true);
            }

        }, "32_zoom_tree_ladder_on_mushrooms_click", false);

        AddTriggerTask(m_zoneClickCultists, (task) =>
        {
            m_zoneClickCultists.Hide();

            // On restore, the movie is skipped and the main menu loads at once; on first
            // completion, the flags are set and the final movie plays.
            if (!task.complete)
            {
                // The concatenation yields the flag name movie_unlock_9.
                GameState.Set("movie_unlock_" + 9);
                GameState.Set("se_complete");

                Movie movie = PlayDialogMovie(MOVIE_FINAL, MOVIE_DURATION_FINAL, MOVIE_SUBTITLES, "movie_voice/32_kinder_jail", "movie_sound/32_kinder_jail");
                movie.onFinish += () =>
                {
                    // This runs only after the final movie finishes, and it hides the panel before
                    // the main menu loads.
                    IngamePanel.HideDynamically();
                    App.LoadLevel("main_menu");
                };
            }
            else
                App.LoadLevel("main_menu");

        }, Cursor.Type.Zoom);
    }

    protected override void FirstVisit(Scene scene)
    {
        base.FirstVisit(scene);
        Screen.AddPageToJournal("chapter_04/32_zoom_tree_ladder");
    }
}
