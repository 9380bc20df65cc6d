/*
 * Runs the burning-building scene, wiring its exits and zooms and deriving every layer from
 * game-state flags and held tools. Start loops the fire sound and sets up a zone that plays the
 * intro movie once and swaps the ladder for the burning ladder. ValidateLayers runs on Start and
 * again after each zoom closes, so changes made inside zooms show up here. The goose keeps playing
 * a random idle until the goose zoom unlocks the cage. The next validation then plays the goose
 * running off once and reopens that zoom. GlobalHintCandidate adds scene-specific hint targets
 * when the base finds none.
 */
using System;
using Screens;
using UnityEngine;

public class Scene_25_burnig_building : QuestScene
{
    //Game state
    public const string GS_ANIM_GOOSE_PLAYED = "25_burning_building_anim_goose_played";
    public const string GS_FIRST_VIDEO_ALREADY_PLAYED = "25_burning_building_first_video_already_played";

    [SerializeField]
    private ActiveZone m_zoneZoomGoose;
    [SerializeField]
    private ActiveZone m_zoneMaket;
    [SerializeField]
    private ActiveZone m_zoneRack;
    [SerializeField]
    private ActiveZone m_zoneStairs;
    [SerializeField]
    private ActiveZone m_zoneStoreroom;
    [SerializeField]
    private ActiveZone m_zonePlayVideo;
    [SerializeField]
    private ActiveZone m_portal26Tunel;
    [SerializeField]
    private ActiveZone m_portalBack;
    //Animations
    [SerializeField]
    private CompositionSequence m_animGooseClose;
    [SerializeField]
    private CompositionSequence m_animGooseRun;
    [SerializeField]
    private CompositionSequence m_animOpenBoothDoors;
    [SerializeField]
    private CompositionSequence m_animOpenCageDoor;
    //Layers
    [SerializeField]
    private Sprite m_layerCageDoor1;
    [SerializeField]
    private Sprite m_layerFeather;
    [SerializeField]
    private Sprite m_layerHatchClosed;
    [SerializeField]
    private Sprite m_layerHatchOpened;
    [SerializeField]
    private Sprite m_layerRaysBegin;
    [SerializeField]
    private Sprite m_layerRaysEnd;
    [SerializeField]
    private Sprite m_layerRowlock;
    [SerializeField]
    private Sprite m_layerScroll;
    [SerializeField]
    private Sprite m_layerTrash1;
    [SerializeField]
    private Sprite m_layerTrash2;
    [SerializeField]
    private Sprite m_layerLadder;
    [SerializeField]
    private Sprite m_layerLadderFire;
    [SerializeField]
    private Sprite m_layerFeatherCage;
    [SerializeField]
    private Sprite m_layerStone;

    /// <summary>
    /// Played with a fixed 6-second duration, MOVIE_DURATION_25_FIRST_VISIT, through
    /// PlayMovieWithSound.
    /// </summary>
    private const string MOVIE_25_FIRST_VISIT = "25_first_visit";
    private const float MOVIE_DURATION_25_FIRST_VISIT = 6f;

    public override void Awake()
    {
        base.Awake();

        this.CreateLevelLink(this.m_portalBack, "22_university_park", true, Cursor.Type.MoveDown);
        this.CreateLevelLink(this.m_portal26Tunel, "26_tunel", Cursor.Type.MoveUp);
        this.CreateZoomLink(this.m_zoneZoomGoose, "25_zoom_goose");
        this.CreateFSZoomLink(this.m_zoneMaket, "25_zoom_maket", Cursor.Type.Zoom);
        this.CreateZoomLink(this.m_zoneRack, "25_zoom_rack");
        this.CreateZoomLink(this.m_zoneStairs, "25_zoom_stairs");
        this.CreateZoomLink(this.m_zoneStoreroom, "25_zoom_storeroom");

        // The idle goose plays from the start, while the run and cage-door animations stay hidden
        // until their flags are set in ValidateLayers.
        this.m_animGooseClose.ShowAndPlay();
        this.m_animGooseRun.StopAndHide();
        this.m_animOpenBoothDoors.Stop();
        this.m_animOpenCageDoor.StopAndHide();

        // The burning ladder appears only after the intro movie has played, or on a completed-task
        // pass.
        this.m_layerLadderFire.Hide();
    }

    public override void Start()
    {
        base.Start();

        this.PlaySound("25/25_fire_idle", true);

        Screen.AddPageToJournal("map/map_25_26");

        this.AddTriggerTask(this.m_zonePlayVideo, task =>
        {
            this.m_zonePlayVideo.Hide();

            // On the first trigger, the journal note and movie flag are recorded before the movie
            // plays, and the ladder swap waits for the movie to finish. When the task is already
            // complete, the swap is applied immediately without replaying the movie.
            if (task.complete == false)
            {
                Screen.AddPageToJournal("chapter_03/25_burnig_building_note");

                GameState.Set(GS_FIRST_VIDEO_ALREADY_PLAYED, true);

                this.PlayMovieWithSound(MOVIE_25_FIRST_VISIT, MOVIE_DURATION_25_FIRST_VISIT, "movie_sound/25_first_visit")
                    .onFinish = () =>
                    {
                        // The movie's sound is stopped explicitly at the end of the movie.
                        this.StopSound("movie_sound/25_first_visit");
                        this.m_layerLadder.Hide();
                        this.m_layerLadderFire.Show();
                        this.ShowTip("25_after_video_stairs_viewed");
                    };
            }
            else
            {
                this.m_layerLadder.Hide();
                this.m_layerLadderFire.Show();
            }

            Screen.AddPageToJournal("map/map_25_26");
        }, Cursor.Type.MoveUp);

        this.ValidateLayers();
    }

    /// <ValidateLayers>
    public override void OnZoomClose(ZoomScene zoom)
    {
        // Revalidating here is what makes flags set inside a zoom take effect. One example is the
        // cage unlock, which starts the goose run.
        base.OnZoomClose(zoom);
        this.ValidateLayers();
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();

        // This literal is the same key as Scene_25_zoom_goose.GS_UNLOCK_CAGE.
        if (!GameState.Has("25_zoom_goose_unlock_cage_clicked"))
        {
            this.PlayAnimationGoose();
        }
        else
        {
            // The run plays only once, and afterwards the goose zoom is reopened. Later
            // validations just show the run animation in its rewound state.
            if(!GameState.Has(GS_ANIM_GOOSE_PLAYED))
            {
                GameState.Set(GS_ANIM_GOOSE_PLAYED, true);
                this.PlayAnimWithSound(this.m_animGooseRun, "25/25_goose_run", false)
                    .onFinish += (finish) =>
                    {
                        this.OpenZoom(m_zoneZoomGoose);
                    };
            }
            else
            {
                this.m_animGooseRun.Show();
                this.m_animGooseRun.Rewind(true);
            }

            // After the cage is unlocked, the idle goose is deactivated so that it and the run
            // animation are never visible together.
            if (this.m_animGooseClose != null)
                this.m_animGooseClose.gameObject.SetActive(false);
        }

        this.m_layerCageDoor1.visible = !GameState.Has("25_zoom_maket_door_opened");
        this.m_layerFeather.visible = false;
        // The closed hatch shows only between opening the storeroom door and opening the hatch.
        // After that it is replaced by the opened hatch.
        this.m_layerHatchClosed.visible = GameState.Has("25_zoom_storeroom_open_door_clicked") && !GameState.Has("25_zoom_storeroom_open_hatch_clicked");
        this.m_layerHatchOpened.visible = GameState.Has("25_zoom_storeroom_open_hatch_clicked");
        this.m_layerRaysBegin.visible = !GameState.Has("25_zoom_maket_lock_opened");
        this.m_layerRaysEnd.visible = GameState.Has("25_zoom_maket_lock_opened");
        this.m_layerRowlock.visible = !Tools.Have("25_oarlock");
        this.m_layerScroll.visible = !GameState.Has("25_zoom_maket_paper_opened");
        this.m_layerTrash1.visible = !GameState.Has("25_zoom_rack_clear_trash_clicked");
        this.m_layerTrash2.visible = !GameState.Has("25_zoom_rack_clear_trash_clicked");
        // The feather lies in the cage only after it has fallen in the goose zoom and before the
        // quill is picked up.
        this.m_layerFeatherCage.visible = !Tools.Have("25_quill") && GameState.Has("gs_25_zoom_goose_feather_fell");
        this.m_layerStone.visible = !Tools.Have("25_gem");

        // Once the booth door has been opened in the storeroom zoom, the door animation is rewound
        // here to reflect the opened state.
        if(GameState.Has("25_zoom_storeroom_open_door_clicked"))
        {
            this.m_animOpenBoothDoors.Rewind(false);
            this.m_animOpenBoothDoors.Rewind(true);
        }

        if(GameState.Has("25_zoom_maket_door_opened"))
        {
            this.m_animOpenCageDoor.Show();
            this.m_animOpenCageDoor.Rewind(true);
        }

        // The maket zoom stays clickable until the castl tool is held.
        this.m_zoneMaket.visible = !Tools.Have("25_castl");
        // Opening the hatch swaps the storeroom zoom for the tunnel exit. The two zones are driven
        // by the same flag with opposite values.
        this.m_portal26Tunel.visible = GameState.Has("25_zoom_storeroom_open_hatch_clicked");
        this.m_zoneStoreroom.visible = !GameState.Has("25_zoom_storeroom_open_hatch_clicked");
    }

    /// <summary>
    /// Waits a random Randomizer.Byte(0, 3) seconds, then plays the idle goose once and calls
    /// itself from onFinish. For example, a delay of 2 gives 2 s of stillness, one animation, then
    /// a new random delay.
    /// </summary>
    private void PlayAnimationGoose()
    {
        AddTimer(Randomizer.Byte(0, 3), t =>
        {
            PlayAnimWithSound(this.m_animGooseClose, "25/25_zoom_goose_goose", false).onFinish = finish =>
                this.PlayAnimationGoose();
        });
    }
    /// </ValidateLayers>

    protected override void FirstVisit(Scene scene)
    {
        // The storeroom zoom is flagged as needing a visit from the first arrival.
        base.FirstVisit(scene);

        this.SetNeedToVisitScene("25_zoom_storeroom");
        this.ShowTip("25_on_first_visit");
    }

    /// <GlobalHintCandidate>
    public override Vector2? GlobalHintCandidate()
    {
        // Scene-specific targets are used only when the base returns null, so base hints take
        // priority.
        Vector2? point = base.GlobalHintCandidate();

        if(point == null)
        {
            // The hint points at the way back when the flag or stars zooms still need a visit, or
            // when both the lens and the ocular are held. In every case it records the transition
            // and the hinted zone's name in game state.
            if (this.IsSceneNeededVisit("19_zoom_flag") ||
                this.IsSceneNeededVisit("24_zoom_stars") ||
                (Tools.Have("25_lens") && Tools.Have("25_ocular")))
            {
                point = this.m_portalBack.globalPos;
                GameState.Set("is_transition_hinted");
                GameState.Set("is_portal_hinted", this.m_portalBack.name);
            }
            else if(GameState.Has("24_zoom_stars_button_clicked") && !GameState.Has("25_zoom_maket_lock_opened"))
            {
                point = this.m_zoneMaket.globalPos;
                GameState.Set("is_transition_hinted");
                GameState.Set("is_portal_hinted", this.m_zoneMaket.name);
            }
        }
        return point;
    }
    /// </GlobalHintCandidate>
}
