/*
 * Main stable location. It wires zoom, level and minigame links, a horse that reacts to clicks
 * until the latch locks it in, and a trigger that plays the bandit movie. Each trigger task checks
 * task.complete, so restoring a task that is already done applies its end state without sound or
 * GameState writes. ValidateLayers maps flags set by the zooms and the hatch minigame onto layer
 * and zone visibility, and it runs at Start and whenever a zoom closes. The global hint points at
 * the latch first.
 */
using UnityEngine;

public class Scene_17_stable : QuestScene
{
    /// <summary>
    /// Set when the latch is closed; GlobalHintCandidate reads it.
    /// </summary>
    public const string GS_HORSE_LOCKED = "17_horse_locked";
    public const string GS_BANDIT_MOVIE_PLAYED = "17_stable_bandit_movie_played";
    
    private const string MOVIE_BANDIT = "17_bandit";
    /// <summary>
    /// Length in seconds passed to PlayDialogMovie.
    /// </summary>
    private const float MOVIE_DURATION_BANDIT = 31f;

    [SerializeField]
    private ActiveZone m_portal_16_Park;

    [SerializeField]
    private ActiveZone m_portal_18_bastard_room;

    [SerializeField]
    private ActiveZone m_zoneZoomBag;

    [SerializeField]
    private ActiveZone m_zoneZoomDoor;

    [SerializeField]
    private ActiveZone m_zoneZoomBox;

    [SerializeField]
    private ActiveZone m_zoneZoomBacket;

    [SerializeField] 
    private ActiveZone m_zonePushHorse;

    [SerializeField]
    private ActiveZone m_zoneTriggerBanditMovie;

    [SerializeField]
    private ActiveZone m_zoneLatch;

    [SerializeField]
    private ActiveZone m_zoneZoomMane;

    [SerializeField]
    private ActiveZone m_zoneBlocker;

    [SerializeField]
    private ActiveZone m_zoneMgHatch;

    [SerializeField]
    private CompositionSequence m_animationAngryHorse;

    [SerializeField]
    private CompositionSequence m_animationLatch;

    [SerializeField]
    private CompositionSequence m_animationHorseIdle;

    [SerializeField]
    private Sprite m_layerBoxClosed;

    [SerializeField]
    private Sprite m_layerBoxOpen;

    [SerializeField]
    private Sprite m_layerDrapedDown;

    [SerializeField]
    private Sprite m_layerDrapedOnBox;

    [SerializeField]
    private GameContainer m_layerBandit;

    public override void Awake()
    {
        base.Awake();

        m_animationAngryHorse.StopAndHide();
        m_animationLatch.Stop();

        CreateZoomLink(m_zoneZoomBag, "17_zoom_bag");
        CreateFSZoomLink(m_zoneZoomDoor, "17_zoom_door", Cursor.Type.Zoom);
        CreateZoomLink(m_zoneZoomBox, "17_zoom_box");
        CreateZoomLink(m_zoneZoomBacket, "17_zoom_backet");

        CreateLevelLink(m_portal_16_Park, "16_park", true, Cursor.Type.MoveDown);
        // This portal and the hatch minigame zone swap visibility in ValidateLayers once
        // "17_mg_hatch_complete" is set.
        CreateLevelLink(m_portal_18_bastard_room, "18_bastard_room", Cursor.Type.MoveUp);

        CreateZoomLink(m_zoneZoomMane, "17_zoom_mane");

        CreateMGLink(m_zoneMgHatch, "17_mg_hatch", Cursor.Type.Zoom);

        // Hidden here, but ValidateLayers, run at the end of Start, sets its visibility from
        // GameState.
        m_zoneZoomDoor.Hide();
    }

    public override void Start()
    {
        base.Start();

        Screen.AddPageToJournal("map/map_17_18");

        PlaySound("17/17_zone_main", true);

        // Clicks on the blocker show a tip; the latch task hides the blocker.
        ShowTipOnClick(m_zoneBlocker, "17_on_location_click_while_horse_free");

        m_zonePushHorse.cursor = Cursor.Type.HandAnimated;
        // Hides the idle horse and its click zone while the angry animation runs, then restores
        // both on finish, so the reaction cannot restart midway.
        m_zonePushHorse.onMouseClick = (MouseResponder clickHorse) =>
        {
            m_animationHorseIdle.Hide();
            m_zonePushHorse.Hide();

            PlayAnimWithSound(m_animationAngryHorse, "17/17_zone_main_horse_evil").onFinish += (CompositionSequence finish) =>
            {
                m_animationAngryHorse.Hide();

                m_animationHorseIdle.Show();
                m_zonePushHorse.Show();
            };
        };

        AddTriggerTask(m_zoneLatch, (task) =>
        {
            m_zoneLatch.Hide();
            m_zoneBlocker.Hide();

            // On first completion, records the lock and blocks input until the latch animation
            // ends. After that the horse can no longer be clicked.
            if (!task.complete)
            {
                GameState.Set(GS_HORSE_LOCKED, true);
                
                m_inputBlocker.Show();

                PlayAnimWithSound(m_animationLatch, "17/17_zone_main_doors").onFinish += (CompositionSequence finish) =>
                {
                    m_inputBlocker.Hide();

                    m_zonePushHorse.Hide();
                };
            }
            else
            {
                // Restore path: Rewind(true) sets up the latch animation without playing it, and
                // the horse zone is hidden as well.
                m_animationLatch.Rewind(true);
                m_zonePushHorse.Hide();
            }
        },
        Cursor.Type.HandAnimated);

        AddTriggerTask(m_zoneTriggerBanditMovie, (task) =>
        {
            m_zoneTriggerBanditMovie.Hide();
            // The door zoom is shown whenever this trigger fires, whether fresh or restored.
            m_zoneZoomDoor.Show();

            if (!task.complete)
            {
                GameState.Set(GS_BANDIT_MOVIE_PLAYED);
                m_layerBandit.Show();
                // The subtitle file and voice path go with the bandit movie. The bandit layer
                // stays visible afterwards through GS_BANDIT_MOVIE_PLAYED.
                PlayDialogMovie(MOVIE_BANDIT, MOVIE_DURATION_BANDIT, "17_bandit_1.srt", "movie_voice/17_bandit");
            }
        },
        Cursor.Type.Zoom);

        ValidateLayers();
    }

    /// <summary>
    /// Revalidates on return so that flags set inside a zoom take effect here.
    /// </summary>
    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        ValidateLayers();
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();

        // The door zoom is offered until its tool flag is set.
        m_zoneZoomDoor.visible = !GameState.Has("17_zoom_door_tools_15_element_4_found");

        m_layerBoxClosed.visible = !GameState.Has("17_zoom_box_box_opened");
        m_layerBoxOpen.visible = GameState.Has("17_zoom_box_box_opened");
        m_layerDrapedDown.visible = GameState.Has("17_zoom_box_cloth_removed");
        m_layerDrapedOnBox.visible = !GameState.Has("17_zoom_box_cloth_removed");

        m_zoneMgHatch.visible = !GameState.Has("17_mg_hatch_complete");
        m_portal_18_bastard_room.visible = GameState.Has("17_mg_hatch_complete");

        m_layerBandit.visible = GameState.Has(GS_BANDIT_MOVIE_PLAYED);
    }

    protected override void FirstVisit(Scene scene)
    {
        base.FirstVisit(scene);

        ShowTip("17_on_first_visit");
    }
    public override Vector2? GlobalHintCandidate()
    {
        var point = base.GlobalHintCandidate();

        // Until the horse is locked, the latch overrides whatever the base hint found. After that,
        // the park portal is the fallback only when the base returns null, and the transition-hint
        // flags are recorded.
        if (!GameState.Has(GS_HORSE_LOCKED))
        {
            point = m_zoneLatch.globalPos;
        } else
        // either zoom or location didn't provide us with hotspots
        if (point == null)
	    {        
            point = m_portal_16_Park.globalPos;
            GameState.Set("is_transition_hinted");
            GameState.Set("is_portal_hinted", m_portal_16_Park.name);
	    }

        return point;
    }
}
