/*
 * Drives the den scene where the player talks to the alchemist, cures Gerbert with the potion,
 * reads the basket note and then enters the water labyrinth or the backstreet. Awake creates the
 * zoom, minigame and level links and hides the revisit zones. Start registers the dialog, tool and
 * grid handlers. ValidateLayers shows or hides zones from game-state flags and tool use; it runs
 * at start, after zooms close and after some dialog movies end. The first visit plays a timed fade
 * over text and then the opening alchemist movie.
 */
#pragma warning disable 0109

using System;
using System.Collections.Generic;
using UnityEngine;


public class Scene_101_order_den : QuestScene
{
    private const string MOVIE_ALCHEMIST = "101_alchemist";
    /// <summary>
    /// Each movie constant is paired with its duration in seconds, and both are passed to
    /// PlayDialogMovie.
    /// </summary>
    private const float MOVIE_DURATION_ALCHEMIST = 63.0f;

    private const string MOVIE_ALCHEMIST_DIALOG = "101_alchemist_dialog";
    private const float MOVIE_DURATION_ALCHEMIST_DIALOG = 24.0f;

    private const string MOVIE_ALCHEMIST_DIALOG_REVISIT = "101_alchemist_dialog_revisit";
    private const float MOVIE_DURATION_ALCHEMIST_DIALOG_REVISIT = 5.0f;

    private const string SUBTITLE_ALCHEMIST_DIALOG = "101_alchemist_dialog_1.srt";
    private const string SUBTITLE_ALCHEMIST_DIALOG_REVISIT = "101_alchemist_dialog_2.srt";

    private const string MOVIE_GERBERT_NIGHT_NEED_CURE = "101_gerbert_night_need_cure";
    private const float MOVIE_DURATION_GERBERT_NIGHT_NEED_CURE = 5.0f;

    private const string MOVIE_GERBERT_NIGHT_AFTER_CURE = "101_gerbert_night_after_cure";
    private const float MOVIE_DURATION_GERBERT_NIGHT_AFTER_CURE = 31.0f;

    private const string MOVIE_GERBERT_NIGHT_AFTER_CURE_REPEAT = "101_gerbert_night_after_cure_repeat";
    private const float MOVIE_DURATION_GERBERT_NIGHT_AFTER_CURE_REPEAT = 6.0f;

    private const string SUBTITLE_GERBERT_DIALOG_1 = "101_gerbert_dialog_1.srt";
    private const string SUBTITLE_GERBERT_DIALOG_2 = "101_gerbert_dialog_2.srt";
    private const string SUBTITLE_GERBERT_DIALOG_3 = "101_gerbert_dialog_3.srt";

    /// <summary>
    /// Public game-state keys that other scenes can reference.
    /// </summary>
    public const string GS_ALCHEMIST_DIALOG_DONE = "101_order_den_alchemist_dialog_done";
    public const string GS_GERBERT_DIALOG_DONE = "101_order_den_gerbert_dialog_done";

    [SerializeField] private ActiveZone m_portalForward;
    [SerializeField] private ActiveZone m_zoneAlchemistDialog;
    [SerializeField] private ActiveZone m_zoneAlchemistDialogRevisit;
    [SerializeField] private ActiveZone m_zoneGerbertDialog;
    [SerializeField] private ActiveZone m_zoneGerbertDialogRevisit;
    [SerializeField] private ActiveZone m_zoneGrid;
    [SerializeField] private ActiveZone m_zoneMgWaterLabirint;
    [SerializeField] private ActiveZone m_zoneZoomBacket;

    [SerializeField] private CompositionSequence m_animGerbert;

    [SerializeField] private GameContainer m_deepFadeContainer;
    /// <summary>
    /// This sets how long the opening fade waits before the fade-out step; the default is 3
    /// seconds.
    /// </summary>
    [SerializeField] private float m_deepFadeDuration = 3.0f;
    [SerializeField] private LocalizedText m_fadeText;
    /// <summary>
    /// This is only set in FirstVisit, so on a revisit it stays null and the cheat key in DoUpdate
    /// does nothing.
    /// </summary>
    private Timer m_fadeTimer;

    public override void Awake()
    {
        base.Awake();

        // The fade container is shown on every wake. Revisit then destroys it, and FirstVisit
        // removes it after the fade.
        m_deepFadeContainer.Show();

        CreateZoomLink(m_zoneZoomBacket, "101_zoom_basket");
        // Once the labyrinth has been skipped, the zone opens its final scene directly instead of
        // the first labyrinth scene.
        if (GameState.Has("101_mg_water_labirint_skipped"))
        {
            CreateMGLink(m_zoneMgWaterLabirint, "101_mg_water_labirint_5", Cursor.Type.Zoom);
        }
        else
        {
            CreateMGLink(m_zoneMgWaterLabirint, "101_mg_water_labirint", Cursor.Type.Zoom);
        }
        CreateLevelLink(m_portalForward, "102_backstreet", Cursor.Type.MoveUp);

        m_zoneAlchemistDialogRevisit.Hide();
        m_zoneGerbertDialogRevisit.Hide();
        if (GameState.Has("102_backstreet_visited"))
        {
            m_animGerbert.Destroy();
        }
    }

    public override void Start()
    {
        base.Start();

        Screen.AddPageToJournal("map/map_102_106");
        PlayInternoise(m_sounds["internoise"]);

        // This task runs for a first click and also for a task already complete. A first click
        // adds the potion note, plays the dialog and gives the potion when the movie ends. When
        // the task is already complete, the potion is given again only if it is not already held.
        AddTriggerTask(m_zoneAlchemistDialog, (task) =>
        {
            m_zoneAlchemistDialog.Hide();
            m_zoneAlchemistDialogRevisit.Show();
            if (!task.complete)
            {
                Screen.AddPageToJournal("chapter_05/101_potion_note");
                var movie = PlayDialogMovie(MOVIE_ALCHEMIST_DIALOG, MOVIE_DURATION_ALCHEMIST_DIALOG, SUBTITLE_ALCHEMIST_DIALOG, "movie_voice/101_alchemist_dialog");
                movie.onFinish += () => ToolFoundScreen.Show(Tools.Add("101_potion"));
            }
            else if (!Tools.Have("101_potion"))
            {
                ToolFoundScreen.Show(Tools.Add("101_potion"));
            }
        }, Cursor.Type.Zoom);

        AddTrigger(m_zoneAlchemistDialogRevisit, (resp) =>
        {
            PlayDialogMovie(MOVIE_ALCHEMIST_DIALOG_REVISIT, MOVIE_DURATION_ALCHEMIST_DIALOG_REVISIT, SUBTITLE_ALCHEMIST_DIALOG_REVISIT, "movie_voice/101_alchemist_dialog_revisit");
        }, Cursor.Type.Zoom, false);

        // Using the potion on Gerbert swaps his zone for the revisit zone and hides the alchemist
        // revisit zone. Only the first run plays the after-cure movie and refreshes layers when it
        // ends. Clicking without the potion routes to GerbertFirstDialog through onNoTool.
        AddApplyToolTask("101_potion", m_zoneGerbertDialog, (task) =>
        {
            m_zoneGerbertDialog.onMouseClick -= GerbertFirstDialog;
            m_zoneGerbertDialog.Hide();
            m_zoneGerbertDialogRevisit.Show();
            m_zoneAlchemistDialogRevisit.Hide();
            if (!task.complete)
            {
                Screen.AddPageToJournal("chapter_05/101_gerbert_note");
                var movie = PlayDialogMovie(MOVIE_GERBERT_NIGHT_AFTER_CURE, MOVIE_DURATION_GERBERT_NIGHT_AFTER_CURE, SUBTITLE_GERBERT_DIALOG_2, "movie_voice/101_gerbert_night_after_cure");
                movie.onFinish += () => ValidateLayers();
            }
        }, false).onNoTool += (task) =>
        {
            GerbertFirstDialog(m_zoneGerbertDialog);
        };

        AddTrigger(m_zoneGerbertDialogRevisit, (resp) =>
        {
            PlayDialogMovie(MOVIE_GERBERT_NIGHT_AFTER_CURE_REPEAT, MOVIE_DURATION_GERBERT_NIGHT_AFTER_CURE_REPEAT, SUBTITLE_GERBERT_DIALOG_3, "movie_voice/101_gerbert_night_after_cure_repeat");
        }, Cursor.Type.Zoom, false);

        // The grid first explains that Gerbert is ill, then gives one of two random hints until
        // the basket note is found. After that ValidateLayers hides the grid.
        AddTrigger(m_zoneGrid, (resp) =>
        {
            if (!Tools.AlreadyBeenUsed("101_potion"))
            {
                ShowTip("101_on_grid_click_while_gerbert_ill");
            }
            else if(!GameState.Has("101_zoom_basket_note_found"))
            {
                ShowRandomTip(new string[] { "101_on_grid_click_while_map_not_found_1", "101_on_grid_click_while_map_not_found_2" });
            }
        }, Cursor.Type.Zoom, false);

        ValidateLayers();
        // The skip-cooldown key is cleared each time the den starts.
        GameState.Remove("101_mg_labirint_skip_cooldown_cach");
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        ValidateLayers();
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();

        // The backstreet exit appears only after the lock-crack minigame is complete.
        m_portalForward.visible = GameState.Has("101_mg_lockcrack_complete");

        m_zoneMgWaterLabirint.visible = !GameState.Has("101_mg_lockcrack_complete") && Tools.AlreadyBeenUsed("101_potion") && GameState.Has("101_zoom_basket_note_found");
        // The grid and the labyrinth zone use opposite conditions, so exactly one of them is
        // visible. The note flag read here is the key that Scene_101_zoom_basket sets as
        // GS_NOTE_FOUND.
        m_zoneGrid.visible = !(Tools.AlreadyBeenUsed("101_potion") && GameState.Has("101_zoom_basket_note_found"));
        m_zoneMgWaterLabirint.visible = Tools.AlreadyBeenUsed("101_potion") && GameState.Has("101_zoom_basket_note_found");
    }

    protected override void FirstVisit(Scene scene)
    {
        base.FirstVisit(scene);
        Screen.AddPageToJournal("chapter_05/101_outro_note");
        GameState.Set("movie_unlock_" + 7);

        IngamePanel.HideDynamically();
        // The text waits 0.5 s, appears, then fades in over 1 s, so it is fully visible at 1.5 s.
        m_fadeText.RunAction(Actions.Sequence.Create(
            Actions.Nop.Create(0.5f),
            Actions.Show.Create(),
            Actions.FadeIn.Create(1.0f)
            ));

        // With the default 3 s duration, the text starts fading at 3 s. The 1.5 s pause then puts
        // removal of the text and container, and the start of the alchemist movie, at 4.5 s.
        m_fadeTimer = AddTimer(m_deepFadeDuration, (t) =>
        {
            m_deepFadeContainer.RunAction(Actions.Sequence.Create(
                Actions.CallFunc.Create(() =>
                {
                    m_fadeText.RunAction(Actions.FadeOut.Create(1.0f));
                }),
                Actions.Nop.Create(1.5f),
                Actions.CallFunc.Create(() =>
                {
                    m_fadeText.Destroy();
                    m_deepFadeContainer.Destroy();
                    Movie movie = PlayDialogMovie(MOVIE_ALCHEMIST, MOVIE_DURATION_ALCHEMIST, "101_alchemist.srt", "movie_voice/101_alchemist", "movie_sound/101_alchemist");
                    movie.onFinish += () =>
                    {
                        ShowTip("101_on_first_visit_movie_finished");
                    };
                })
                ));
        });
    }

    protected override void Revisit(Scene scene)
    {
        base.Revisit(scene);
        // A revisit skips the fade sequence and removes both fade objects at once.
        m_fadeText.Destroy();
        m_deepFadeContainer.Destroy();
    }

    /// <summary>
    /// The need-cure movie plays only when no tool is active or the active tool is not the potion.
    /// It then refreshes the layers.
    /// </summary>
    void GerbertFirstDialog(MouseResponder resp)
    {
        if (GenericPanel<InventoryPanel>.instance.activeTool == null || GenericPanel<InventoryPanel>.instance.activeTool.name != "101_potion")
        {
            Movie movie = PlayDialogMovie(MOVIE_GERBERT_NIGHT_NEED_CURE, MOVIE_DURATION_GERBERT_NIGHT_NEED_CURE, SUBTITLE_GERBERT_DIALOG_1, "movie_voice/101_gerbert_night_need_cure");
            movie.onFinish += () => ValidateLayers();
        }
    }
    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);

        if (App.CHEATS_ENABLED && Input.GetKeyDown(KeyCode.Space))
        {
            if (m_fadeTimer != null)
            {
            // With cheats enabled, Space makes the pending fade timer fire at once, which skips
            // the wait before the movie.
            m_fadeTimer.timeToFire = 0.0f;
        }
        }
    }
}
