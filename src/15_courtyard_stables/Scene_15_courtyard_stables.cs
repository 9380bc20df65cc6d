/*
 * Runs the courtyard stables location. Awake wires the zoom, hidden-object and park links. Start
 * then checks GS_BANDIT_DESTROYED. Until the bandit is shot, the zooms, the hidden-object entry
 * and the portal are hidden, and the bandit zone is set up as a slingshot target; OnBanditDestroy
 * later switches the scene to its post-bandit layout. ValidateLayers runs at start and after every
 * zoom closes. It matches sprites to inventory and state flags, and it opens the gate once the
 * hidden-object scene is complete, which reveals the park portal. A timer-driven butterfly loop
 * runs for as long as the scene is open, and GlobalHintCandidate picks a zone to hint in a fixed
 * priority order.
 */
using UnityEngine;

public class Scene_15_courtyard_stables : QuestScene
{
    //Имена состояний
    public const string GS_BANDIT_DESTROYED = "slingshot_15_bandit_destroyed";

    /// <summary>
    /// Written once through SetIfNot in ValidateLayers; once present, later validations show the
    /// portal without playing the gate animation again.
    /// </summary>
    public const string GS_GATE_FORVARD_OPENED = "15_courtyard_stables_gate_forvard_opened";

    //Имена роликов
    private const string MOVIE_COACH = "14_coach";
    /// <summary>
    /// Passed with MOVIE_COACH to PlayDialogMovie in FirstVisit.
    /// </summary>
    private const float MOVIE_DURATION_COACH = 36f;
    /// <summary>
    /// Copied into the static Slingshot fields in Start before the slingshot link is created.
    /// </summary>
    public const string MOVIE_BANDIT_SLEEP = "15_bandit_sleep";
    public const float MOVIE_DURATION_BANDIT_SLEEP = 7.0f;

    //Порталы
    [SerializeField] ActiveZone m_portal16Park;

    //Запуск слингшота
    [SerializeField] ActiveZone m_zoneBandit;

    //Переход в МО
    [SerializeField] ActiveZone m_zoneHo;

    /// <summary>
    /// Stays visible while the bandit is awake and shows a tip on click; it is hidden in both the
    /// restored and the just-destroyed bandit paths.
    /// </summary>
    [SerializeField] ActiveZone m_zoneStartBlocker;

    //Нажатие на свет в окне
    [SerializeField] ActiveZone m_zoneTipLightWindow;

    // клик на масляные бабочки
    [SerializeField] ActiveZone m_zoneTouchButter;

    // калитка
    [SerializeField] ActiveZone m_zoneZoomDoor;

    // эмаль
    [SerializeField] ActiveZone m_zoneZoomNameplate;

    //Зум коновязи
    [SerializeField] ActiveZone m_zoneZoomTetheringPost;

    [SerializeField] CompositionSequence m_animGatesOpening;
    [SerializeField] CompositionSequence m_animationBirds;
    [SerializeField] CompositionSequence m_animationButterFlyIn;
    [SerializeField] CompositionSequence m_animationButterFlyOut;
    [SerializeField] CompositionSequence m_animationButterIdle;
    [SerializeField] CompositionSequence m_animationFlyPath;
    [SerializeField] CompositionSequence m_animationRabbitRun;
    [SerializeField] CompositionSequence m_animationRatRun;
    [SerializeField] CompositionSequence m_animationRaven;
    //Слои
    [SerializeField] Sprite m_layerBanditSitting;
    [SerializeField] Sprite m_layerBanditStanding;
    [SerializeField] Sprite m_layerWhip;
    [SerializeField] Sprite m_layerMakewara;
    [SerializeField] Sprite m_layerScroll;
    [SerializeField] Sprite m_layerHatckCover;
    [SerializeField] Sprite m_layerTool;

    /// <summary>
    /// Holds the idle timer that sends the butterfly away after 4; the click handler destroys it so
    /// that this timer and the click do not both start a fly-out.
    /// </summary>
    private Timer m_startButter;

    public override void Awake()
    {
        base.Awake();
        m_zoneTouchButter.Hide();
        m_zoneTouchButter.cursor = Cursor.Type.HandAnimated;

        m_animGatesOpening.Stop();
        m_animationButterFlyIn.Stop();
        m_animationButterIdle.StopAndHide();
        m_animationButterFlyOut.StopAndHide();

        CreateZoomLink(m_zoneZoomTetheringPost, "15_zoom_tethering_post");
        CreateZoomLink(m_zoneZoomNameplate, "15_zoom_nameplate");
        CreateZoomLink(m_zoneZoomDoor, "15_zoom_door");
        CreateLevelLink(m_portal16Park, "16_park", null);
        CreateHOLink(m_zoneHo, "15_courtyard_stables_ho");

        m_layerMakewara.Hide();
        m_layerBanditSitting.Hide();

        m_note.Hide();
    }
    public override void Start()
    {
        base.Start();
        Screen.AddPageToJournal("map/map_15_16");
        PlaySound("15/15_zone_main", true);

        ShowTipOnClick(m_zoneTipLightWindow, "15_on_light_window_click");

        if (GameState.Has(GS_BANDIT_DESTROYED))
        {
            m_zoneBandit.Hide();
            m_zoneStartBlocker.Hide();
            m_layerBanditSitting.Show();
            m_layerBanditStanding.Hide();
            // The hidden-object entry is visible only until its completion flag is set.
            m_zoneHo.visible = !GameState.Has("15_courtyard_stables_ho_complete");
        }
        else
        {
            // In the awake-bandit branch the portal is hidden here, but the ValidateLayers call
            // below sets its final visibility from the gate flags.
            m_portal16Park.Hide();

            m_zoneTouchButter.Hide();
            m_zoneHo.Hide();
            m_zoneZoomDoor.Hide();
            m_zoneZoomNameplate.Hide();
            m_zoneZoomTetheringPost.Hide();
            ShowTipOnClick(m_zoneStartBlocker, "15_while_bandit_no_sleep");
            
            Slingshot.s_shotVideo = MOVIE_BANDIT_SLEEP;
            Slingshot.s_shotVideoSound = "movie_sound/15_bandit_sleep";
            Slingshot.s_shotVideoDuration = MOVIE_DURATION_BANDIT_SLEEP;
            CreateSlingshotLink(m_zoneBandit,
               "13_sleepy_shell", TARGET_15_BANDIT, OnBanditDestroy, SetOnButtonBackAction, null);
            // Slingshot.OnStart is a static event, so it keeps a reference to this scene until
            // OnLeave removes the handler.
            Slingshot.OnStart += OnSlingShotStart;
        }

        ValidateLayers();

        PlayRandomAnimation(5f, 20f,
            m_animationBirds,
            m_animationFlyPath,
            m_animationRabbitRun
        );

        PlayRandomAnimation(m_animationRaven, "15/15_zone_main_raven", 0, 20f, 5f);
        PlayRandomAnimation(m_animationRatRun, "15/15_zone_main_rat", 0, 20f, 5f);
        
        RunDelegateRandom(8f, 12f, () =>
        {
            PlaySound("15/15_zone_main_horse1");
        });
        RunDelegateRandom(8f, 12f, () =>
        {
            PlaySound("15/15_zone_main_horse2");
        });
        RunDelegateRandom(8f, 12f, () =>
        {
            PlaySound("15/15_zone_main_horse3");
        });

        // Clicking the butterfly hides its zone, cancels the pending idle timer and plays the
        // fly-out, whose finish handler starts a new cycle.
        m_zoneTouchButter.onMouseClick = (touchButter) =>
        {
            m_zoneTouchButter.Hide();
            //пересташ биться таймер
            Destroy(m_startButter);
            m_animationButterFlyOut.ShowAndPlay();
            m_animationButterIdle.StopAndHide();
            m_animationButterFlyOut.onFinish = (finish) =>
            {
                RandomAnimationButter();
            };
        };
        // Starts the first butterfly cycle; each later cycle is started from a fly-out finish
        // handler.
        RandomAnimationButter();
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        // Zooms can use or hand out items, so the sprites are re-synced every time a zoom closes.
        ValidateLayers();
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();

        // Each sprite follows one item: it stays visible until the tool is used or the flag is
        // set, while the makewara sprite is the reverse and appears only once the whip has been
        // used.
        m_layerWhip.visible = !Tools.AlreadyBeenUsed("16_backsword");
        m_layerMakewara.visible = Tools.AlreadyBeenUsed("15_whip");
        m_layerScroll.visible = !GameState.Has("15_zoom_tethering_post_note_found");
        m_layerHatckCover.visible = !Tools.AlreadyBeenUsed("16_wrench");
        m_layerTool.visible = !GameState.Has("15_zoom_nameplate_mg_element_found");

        // The first validation after the hidden-object scene is complete sets the gate flag and
        // plays the opening, and the portal appears when it finishes. Every later call sees the
        // flag already set and takes the else-if branch instead.
        if (GameState.Has("15_courtyard_stables_ho_complete") &&
            GameState.SetIfNot(GS_GATE_FORVARD_OPENED))
        {
            PlayAnimWithSound(m_animGatesOpening).onFinish += (anim) =>
            {
                m_portal16Park.Show();
            };
        }
        else if (GameState.Has(GS_GATE_FORVARD_OPENED))
        {
            m_portal16Park.Show();
            // This is the path taken when the gate opened on an earlier validation; it rewinds the
            // sequence rather than playing it.
            m_animGatesOpening.Rewind(false);
            m_animGatesOpening.Rewind(true);
        }
        else
        {
            m_portal16Park.Hide();
        }
    }

    /// <summary>
    /// Passed to CreateSlingshotLink as the success callback. It applies the same layout as the
    /// destroyed branch of Start, shows the zoom zones, and sets the flag so that later visits
    /// restore this state.
    /// </summary>
    void OnBanditDestroy()
    {
        m_layerBanditSitting.Show();
        m_layerBanditStanding.Hide();
        m_zoneHo.visible = !GameState.Has("15_courtyard_stables_ho_complete");
        m_zoneZoomDoor.Show();
        m_zoneZoomNameplate.Show();
        m_zoneZoomTetheringPost.Show();
        m_zoneStartBlocker.Hide();
        m_zoneBandit.Hide();
        GameState.Set(GS_BANDIT_DESTROYED);
        ShowTip("15_on_bandit_destroyed");
    }

    /// <summary>
    /// The steps are nested. The coach movie plays first; when it finishes, the note is shown; when
    /// the note finishes flying, the journal page and the plans tool are added; the tip appears
    /// after the tool screen closes.
    /// </summary>
    protected override void FirstVisit(Scene scene)
    {
        base.FirstVisit(scene);
        Screen.AddPageToJournal("chapter_02/15_movie_note");
        var movie = PlayDialogMovie(MOVIE_COACH, MOVIE_DURATION_COACH,
            "14_coach.srt",
            "movie_voice/14_coach", "");
        movie.onFinish += () =>
        {
            m_note.Show();
            m_noteWasVisible = true;
            m_note.OnFinishFly += () =>
            {
                Screen.AddPageToJournal("chapter_02/15_cult_plane_note");
                ToolFoundScreen.Show(Tools.Add("14_plans_cultists"), (tfs) =>
                {
                    ShowTip("15_on_first_visit");
                });
            };
        }; 
    }

    /// <summary>
    /// If the plans tool is not in the inventory on a later visit, it is granted here with its
    /// journal page, so the item is still obtained when the first-visit chain did not reach
    /// Tools.Add.
    /// </summary>
    protected override void Revisit(Scene scene)
    {
        base.Revisit(scene);
        if (!Tools.Have("14_plans_cultists"))
        {
            ToolFoundScreen.Show(Tools.Add("14_plans_cultists"), (tfs) =>
            {
            });
            Screen.AddPageToJournal("chapter_02/15_cult_plane_note");
        }
    }

    /// <summary>
    /// Each cycle waits Randomizer.Byte(1, 15), flies the butterfly in and shows the clickable zone
    /// with the idle loop. After 4 it flies out unless clicked first, and the fly-out finish calls
    /// this method again. Every handler is assigned with = so handlers do not pile up across
    /// cycles.
    /// </summary>
    private void RandomAnimationButter()
    {
        AddTimer(Randomizer.Byte(1, 15), (timer) =>
        {
            m_animationButterFlyIn.ShowAndPlay();
            m_animationButterFlyIn.onFinish = (finishFlyIn) =>
            {
                m_zoneTouchButter.Show();
                m_animationButterFlyIn.StopAndHide();
                m_animationButterIdle.ShowAndPlay();
                // Stored so the click handler in Start can destroy it before it fires.
                m_startButter = AddTimer(4, (butterFly) =>
                {
                    m_zoneTouchButter.Hide();
                    m_animationButterIdle.StopAndHide();
                    m_animationButterFlyOut.ShowAndPlay();
                    m_animationButterFlyOut.onFinish = (butterFlyOut) =>
                    {
                        RandomAnimationButter();
                    };
                });
            };
        });
    }

    /// <summary>
    /// Overload whose signature matches the slingshot callback; it forwards to the parameterless
    /// base method.
    /// </summary>
    private void SetOnButtonBackAction(Slingshot sl)
    {
        SetOnButtonBackAction();
    }

    private void OnSlingShotStart(Slingshot s)
    {
    }

    public override void OnLeave()
    {
        // The Slingshot events are static, so the handlers are removed before the scene is left.
        Slingshot.OnClose -= SetOnButtonBackAction;
        Slingshot.OnStart -= OnSlingShotStart;
        base.OnLeave();
    }

    /// <summary>
    /// Uses the base hint when there is one. Otherwise it tries, in order: the hidden-object entry
    /// once the note is found, the tethering post, the door, the nameplate, and the park portal.
    /// Each match records the zone name in the hint flags, and null is returned if no case matches.
    /// </summary>
    public override Vector2? GlobalHintCandidate()
    {
        var res = base.GlobalHintCandidate();
        if (res == null)
        {
            if (GameState.Has("15_zoom_tethering_post_note_found") && !GameState.Has("15_courtyard_stables_ho_complete"))
            {
                res = m_zoneHo.globalPos;
                GameState.Set("is_transition_hinted");
                GameState.Set("is_portal_hinted", m_zoneHo.name);
            }
            else if ((m_zoneZoomTetheringPost.visible && !GameState.Has("15_zoom_tethering_post_note_found"))
                || Tools.HaveAlive("16_backsword"))
            {
                res = m_zoneZoomTetheringPost.globalPos;
                GameState.Set("is_transition_hinted");
                GameState.Set("is_portal_hinted", m_zoneZoomTetheringPost.name);
            }
            else if (m_zoneZoomDoor.visible &&
                    (Tools.HaveAlive("17_sign_for_box")
                    || (!GameState.Has("15_zoom_door_mg_element_2_found"))
                    || (Tools.AlreadyBeenUsed("17_sign_for_box")) && !Tools.Have("15_money")))
            {
                res = m_zoneZoomDoor.globalPos;
                GameState.Set("is_transition_hinted");
                GameState.Set("is_portal_hinted", m_zoneZoomDoor.name);
            }
            else if (m_zoneZoomNameplate.visible &&
                    (Tools.HaveAlive("16_wrench")
                    || (Tools.AlreadyBeenUsed("16_wrench"))
                    && ((!Tools.Have("15_stone"))
                    || (!GameState.Has("15_zoom_nameplate_mg_element_found")))))
            {
                res = m_zoneZoomNameplate.globalPos;
                GameState.Set("is_transition_hinted");
                GameState.Set("is_portal_hinted", m_zoneZoomNameplate.name);
            }
            else if (m_portal16Park.visible)
            {
                res = m_portal16Park.globalPos;
                GameState.Set("is_transition_hinted");
                GameState.Set("is_portal_hinted", m_portal16Park.name);
            }
        }
        Debug.Log(res);
        return res;
    }
}
