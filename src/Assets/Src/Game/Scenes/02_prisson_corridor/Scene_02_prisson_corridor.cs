/*
 * Corridor room whose progress is gated by shooting the guard with the slingshot. Until
 * GS_GUARD_DESTROYED is set, only the back portal and the slingshot zone are usable. The first
 * visit plays a movie and then opens the slingshot, and OnGuardDestroy reveals the 03_dedlock
 * portal and the three zoom links. ValidateLayers redraws the room from GameState flags and Tools
 * written by the zoom scenes; it runs at Start, on each zoom close and after the guard is shot.
 * Tutorial steps 12 and 14 are built here and tied to Tutorial2's shared currentStep.
 */
using System;
using UnityEngine;

public class Scene_02_prisson_corridor : QuestScene
{
    /// <summary>
    /// The new modifier hides an inherited member of the same name, so code in this class reads
    /// this key.
    /// </summary>
    public new const string GS_GUARD_DESTROYED = "slingshot_02_guard_destroyed";
    public const string GS_SLINGSHOT_MOVIE_PLAYED = "02_slingshot_movie_played";
    public const string GS_MOVIE_SLINGSHOT_FINISHED = "02_slingshot_movie_finished";

    private const string MOVIE_SLINGSHOT = "02_slingshot";
    /// <summary>
    /// Durations passed with the movie names; the guard-shot pair is stored into Slingshot's static
    /// fields in Start.
    /// </summary>
    private const float MOVIE_DURATION_SLINGSHOT = 35.0f;

    private const string MOVIE_GUARD_SHOT = "02_guard_shot";
    private const float MOVIE_DURATION_GUARD_SHOT = 6.0f;

    #pragma warning disable 649
    [SerializeField]
    private ActiveZone m_portalBack;
    [SerializeField]
    private ActiveZone m_portal03Dedlock;
    [SerializeField]
    private ActiveZone m_zoneZoomCostume;
    [SerializeField]
    private ActiveZone m_zoneZoomGuard;
    [SerializeField]
    private ActiveZone m_zoneZoomWaterpipe;
    [SerializeField]
    private ActiveZone m_zoneSlingshot;
    [SerializeField]
    private ActiveZone m_zoneGuardNotSleepTip;

    [SerializeField]
    private CompositionSequence m_animCockroach;
    [SerializeField]
    private CompositionSequence m_animGuardSleep;
    [SerializeField]
    private CompositionSequence m_animGuardStandIdle;
    [SerializeField]
    private CompositionSequence m_animMouse;
    
    [SerializeField]
    private Sprite m_layerCoverOpen;
    [SerializeField]
    private Sprite m_layerCoverClose;
    [SerializeField]
    private Sprite m_layerBottle;
    [SerializeField]
    private Sprite m_layerBottleDown;
    [SerializeField]
    private Sprite m_layerBagWithNoteClosed;
    [SerializeField]
    private Sprite m_layerBagWithNoteOpened;
    [SerializeField]
    private Sprite m_layerBagWithRopeClosed;
    [SerializeField]
    private Sprite m_layerBagWithRopeOpened;
    [SerializeField]
    private Sprite m_layerNoteInBag;
    [SerializeField]
    private Sprite m_layerNoteOutOfBag;
    [SerializeField]
    private Sprite m_layerRope;
    #pragma warning restore 649

    private Tutorial2Step step13;

    protected override void FirstVisit(Scene obj)
    {
        base.FirstVisit(obj);
        var movie = PlayMovieWithSound(MOVIE_SLINGSHOT, MOVIE_DURATION_SLINGSHOT, new [] { "movie_sound/02_slingshot" });
        // The slingshot opens only after the movie ends, and GS_MOVIE_SLINGSHOT_FINISHED records
        // that, so Revisit can tell whether it still has to open it.
        movie.onFinish += delegate {
            GameState.Set(GS_MOVIE_SLINGSHOT_FINISHED);
            ShowTip("02_after_brother_video");
            LoadSlingshot();
        };
    }

    private void LoadSlingshot()
    {
        GameState.SetIfNot("slingshot_02_guard_tool_is", "01_sleeping_pill");

        GameState.Set("slingshot_02_guard_position_x", m_zoneSlingshot.globalPos.x);
        GameState.Set("slingshot_02_guard_position_y", m_zoneSlingshot.globalPos.y);
        // The goal comes from the zone's userInfo. When it is missing, TARGET_02_GUARD is stored
        // there first, so both branches copy the same userInfo entry into GameState.
        if (m_zoneSlingshot.userInfo.ContainsKey("slingshot_current_goal"))
        {
            GameState.Set("slingshot_current_goal", m_zoneSlingshot.userInfo["slingshot_current_goal"] as string);
        }
        else
        {
            m_zoneSlingshot.userInfo.Add("slingshot_current_goal", TARGET_02_GUARD);
            GameState.Set("slingshot_current_goal", m_zoneSlingshot.userInfo["slingshot_current_goal"] as string);
        }
        Debug.Log("before open slingshot");
        OpenSlingshot("slingshot");
    }

    protected override void Revisit(Scene scene) {
        base.Revisit(scene);
        // SetIfNot returning true for the finished flag means FirstVisit's movie handler had not
        // set it, so the slingshot is opened on this revisit instead.
        if (GameState.SetIfNot(GS_MOVIE_SLINGSHOT_FINISHED, true)) LoadSlingshot();
    }
    
    public override void Awake()
    {
        base.Awake();

        CreateLevelLink(m_portalBack, "01_prison", true, Cursor.Type.MoveDown);
        CreateLevelLink(m_portal03Dedlock, "03_dedlock", Cursor.Type.MoveLeft);

        CreateZoomLink(m_zoneZoomCostume, "02_zoom_costume");
        CreateZoomLink(m_zoneZoomGuard, "02_zoom_guard");
        CreateZoomLink(m_zoneZoomWaterpipe, "02_zoom_waterpipe");

        PlayRandomAnimation(m_animCockroach, string.Empty, 0f, 40f, 15f);
        PlayRandomAnimation(m_animMouse, "02/02_prison_corridor_mouse", 0.5f, 40f, 15f);
        PlayInternoise("02/02_prison_corridor_idle");
    }

    public override void Start()
    {
        AddTutorial();
        base.Start();

        Screen.AddPageToJournal("map/map_01_04");

        m_zoneGuardNotSleepTip.onMouseClick += ShowTipIfGuardNotSleep;

        // With the guard already shot, the slingshot and tip zones are hidden. Otherwise the
        // portal and zoom links stay hidden until OnGuardDestroy shows them.
        if (GameState.Has(GS_GUARD_DESTROYED))
        {
            m_zoneGuardNotSleepTip.Hide();
            m_zoneSlingshot.Hide();
        }
        else
        {
            m_portal03Dedlock.Hide();
            m_zoneZoomCostume.Hide();
            m_zoneZoomGuard.Hide();
            m_zoneZoomWaterpipe.Hide();
            // Slingshot's static fields take this room's guard-shot movie, duration and sound
            // before the link is created.
            Slingshot.s_shotVideo = MOVIE_GUARD_SHOT;
            Slingshot.s_shotVideoDuration = MOVIE_DURATION_GUARD_SHOT;
            Slingshot.s_shotVideoSound = "movie_sound/02_guard_shot";
            CreateSlingshotLink(m_zoneSlingshot, "01_sleeping_pill", TARGET_02_GUARD, OnGuardDestroy, SetOnButtonBackAction);
        }

        Slingshot.OnStart += OnSlingshotStart;
        AddTriggerTask(m_zoneSlingshot, delegate (Task task) 
        {
            // The first click, where SetIfNot returns true, plays the slingshot movie again and
            // shows its tip when it ends. Later clicks with task.complete false show the guard tip
            // directly.
            if (GameState.SetIfNot(GS_SLINGSHOT_MOVIE_PLAYED, true))
            {
                var movie = PlayMovieWithSound(MOVIE_SLINGSHOT, MOVIE_DURATION_SLINGSHOT, new [] { "movie_sound/02_slingshot" });
                movie.onFinish += delegate {
                    ShowTip("02_after_brother_video");
                };
                RegisterTipOnActiveZonesClick("02_on_guard_click", m_zoneSlingshot);
            }
            else if (!task.complete)
            {
                RegisterTipOnActiveZonesClick("02_on_guard_click", m_zoneSlingshot);
                ShowTip("02_on_guard_click");
            }


            m_zoneSlingshot.Show();
        }, Cursor.Type.Slingshot);

        ValidateLayers();
    }

    void ShowTipIfGuardNotSleep(MouseResponder responder)
    {
        // Builds the tip key by dropping the last character of 02_actives_click_1 and appending
        // Randomizer.Int(1, 2); a result of 2 gives 02_actives_click_2.
        ShowTip("02_actives_click_1".Remove("02_actives_click_1".Length - 1) + Randomizer.Int(1, 2).ToString());
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        // Zoom scenes change GameState and Tools, so the room's layers are recomputed whenever a
        // zoom closes.
        ValidateLayers();
    }
        

    public override void ValidateLayers()
    {
        base.ValidateLayers();

        // Each pair of layers is complementary. For example, once 02_corkscrew is in Tools,
        // m_layerBottle is hidden and m_layerBottleDown is shown.
        m_layerBottle.visible = !Tools.Have("02_corkscrew");
        m_layerBottleDown.visible = !m_layerBottle.visible;
        m_layerCoverClose.visible = !GameState.Has("02_zoom_waterpipe_open_cover");
        m_layerCoverOpen.visible = !m_layerCoverClose.visible;

        // The guard's sleeping sequence plays only after GS_GUARD_DESTROYED is set. Before that,
        // the standing sequence plays and the slingshot and tip zones are visible.
        m_zoneSlingshot.visible = !GameState.Has(GS_GUARD_DESTROYED);
        if (GameState.Has(GS_GUARD_DESTROYED))
        {
            m_animGuardSleep.ShowAndPlay();
            m_animGuardStandIdle.StopAndHide();
        }
        else
        {
            m_animGuardSleep.StopAndHide();
            m_animGuardStandIdle.ShowAndPlay();
        }

        m_zoneGuardNotSleepTip.visible = !GameState.Has(GS_GUARD_DESTROYED);

        m_layerBagWithNoteClosed.visible = !GameState.Has("02_zoom_costume_bag_with_note_opened");
        m_layerBagWithNoteOpened.visible = GameState.Has("02_zoom_costume_bag_with_note_opened");
        m_layerBagWithRopeClosed.visible = !GameState.Has("02_zoom_costume_bag_with_rope_opened");
        m_layerBagWithRopeOpened.visible = GameState.Has("02_zoom_costume_bag_with_rope_opened");

        // These follow the costume zoom's flags. An opened rope bag with the rope not yet in Tools
        // shows the rope. An opened note bag with the note not yet out shows the note inside. A
        // note that is out but not yet found shows it outside the bag.
        m_layerRope.visible = GameState.Has("02_zoom_costume_bag_with_rope_opened") &&
            !Tools.Have("02_dirty_rope");
        m_layerNoteInBag.visible = GameState.Has("02_zoom_costume_bag_with_note_opened")  && !GameState.Has("02_zoom_costume_out_of_bag");
        m_layerNoteOutOfBag.visible = GameState.Has("02_zoom_costume_out_of_bag") && !GameState.Has("02_zoom_costume_note_found");
    }

    private void OnGuardDestroy()
    {
        // Acts only when GS_GUARD_DESTROYED is already set as the callback runs. It then redraws
        // the room, opens the portal and zoom links, and adds the tutorial step for the portal.
        if (GameState.Has(GS_GUARD_DESTROYED))
        {
            ShowTip("02_after_shot");
            ValidateLayers();
            m_portal03Dedlock.Show();
            m_zoneZoomCostume.Show();
            m_zoneZoomGuard.Show();
            m_zoneZoomWaterpipe.Show();
            Screen.AddPageToJournal("map/map_01_04");
            AddTutorial();
        }

    }

    private void AddTutorial()
    {
        if (Tutorial2.isComplete) return;
        Tutorial2 tutorial = Tutorial2.instance;
        if (IngamePanel.instance == null) return;

        // Moves the shared step counter to 14 when it is at 13, or at 12 with the guard already
        // shot. Any other value is left unchanged, and step 14 is then registered without
        // starting.
        if (Tutorial2.currentStep == 13) Tutorial2.currentStep = 14;
        if (Tutorial2.currentStep == 12 && GameState.Has(GS_GUARD_DESTROYED))
        {
            Tutorial2.currentStep = 14;
        }
        tutorial.availablesResponders.Add(IngamePanel.instance.menuButton);
        GenericPanel<InventoryPanel>.instance.DropActiveTool();
        tutorial.availablesResponders.Remove(GenericPanel<InventoryPanel>.instance.btnInventoryLocked);
        tutorial.availablesResponders.Remove(GenericPanel<InventoryPanel>.instance.btnInventoryUnlocked);

        Tutorial2Step step14;
        step14 = new Tutorial2Step
        {
            number = 14,
            actionText = "01_move_to_location_action",
            text = "01_move_to_location",
            position = new Vector3(875.0f, 426.0f),
            arrows = new System.Collections.Generic.List<Vector2>{ new Vector2(1040.0f, 837.0f) },
            availableObjects = new System.Collections.Generic.HashSet<Tutorial2Step.TutorialActionObject> {
                new Tutorial2Step.TutorialActionObject{
                    alredyUsed = false,
                    displayAction = Tutorial2Step.DisplayAction.None,
                    stepAction = Tutorial2Step.StepAction.None,
                    element = m_portal03Dedlock
                }
                
            },
            scene = this,
        };

        m_portal03Dedlock.onMouseClick += step14.OnElementAction;
        tutorial.RegisterTutorialStep(step14);

        if (Tutorial2.currentStep == 14) tutorial.Start(this);
    }

    void SetOnButtonBackAction(Slingshot sl)
    {
        SetOnButtonBackAction();
    }

    void OnSlingshotStart(Slingshot s)
    {
        // Builds step 12 only while the slingshot is not active and the tutorial is unfinished;
        // its text key reuses the MOVIE_SLINGSHOT string.
        if (!s.IsActive && !Tutorial2.isComplete)
        {
            Tutorial2Step step12;
            step12 = new Tutorial2Step
            {
                number = 12,
                actionText = "02_slingshot_action",
                text = MOVIE_SLINGSHOT,
                position = new Vector2(690.0f, 700.0f),
                scene = this,
            };
                
            MouseResponder tool = null;
            // Scans every inventory slot for 01_sleeping_pill. With several matches the last one
            // wins, and with none tool stays null.
            foreach (InventorySlot slot in GenericPanel<InventoryPanel>.instance.slots)
            {
                if (slot.tool != null && slot.tool.name == "01_sleeping_pill")
                {
                    tool = slot;
                }
            }
            step12.availableObjects.Add(new Tutorial2Step.TutorialActionObject {
                alredyUsed = false,
                displayAction = Tutorial2Step.DisplayAction.None,
                stepAction = Tutorial2Step.StepAction.None,
                element = tool
            });
            // The arrow sits over the slot's x position at a fixed y of 60, and only a found slot
            // gets the click hook. The action object above is added even when tool is null.
            if (tool != null)
            {
                step12.arrows.Add(new Vector2(tool.transform.position.x, 60.0f));
                tool.onMouseClick += step12.OnElementAction;
            }
            step12.onStart += delegate(Tutorial2Step step) {
                GenericPanel<InventoryPanel>.instance.LockInventory();
                InventoryPanel.DoOpen();
            };
            Tutorial2.instance.RegisterTutorialStep(step12);
            Tutorial2.instance.Start(this);
        }
    }

    public override void OnLeave()
    {
        // Both handlers are on static Slingshot events, which keep references to this scene until
        // they are removed here.
        Slingshot.OnClose -= this.SetOnButtonBackAction;
        Slingshot.OnStart -= this.OnSlingshotStart;

        base.OnLeave();
    }


    public override Vector2? GlobalHintCandidate()
    {
        // The base hint wins. Only when it returns null is the 03_dedlock portal offered, provided
        // 03_mg_channels still needs a visit or 04_catacombs_visited is set, and the hint is then
        // recorded in GameState.
        Vector2? globalHintCandidate = base.GlobalHintCandidate();

        if (globalHintCandidate == null)
        {
            if (IsSceneNeededVisit("03_mg_channels") || GameState.Has("04_catacombs_visited"))
            {
                globalHintCandidate = m_portal03Dedlock.globalPos;
                GameState.Set("is_transition_hinted");
                GameState.Set("is_portal_hinted", m_portal03Dedlock.name);
            }
        }
        return globalHintCandidate;
    }
}
