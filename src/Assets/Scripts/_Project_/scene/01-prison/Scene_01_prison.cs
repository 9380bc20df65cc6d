/*
 * Runs the prison cell room: Awake hides the items and zones, starts the ambient critter and drip
 * loops, wires the chain hover reactions and links each zone to its zoom or to the corridor level.
 * Start adds a fading light patch over the window until the intro video has played. The window
 * trigger plays that video once, then reveals the zooms and items and sets up the tutorial.
 * ValidateLayers rebuilds every item layer's visibility from GameState and inventory flags after
 * Start and after each zoom closes, and plays the gate opening once the lock is cracked.
 * ValidateTutorialState moves the shared Tutorial2 back to the step that matches the puzzle
 * progress.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Scene 01_prison
/// </summary>
public class Scene_01_prison : QuestScene
{
    /// <summary>
    /// звук открывания двери всегда будет цикличен, при этом шаги куколки не будут зацикливаться. в приоритете частых звуков будет лежать
    /// звук падающих капель. как только капли перестают падать - появляются шаги куколки.
    /// </summary>
    private const bool FALG_SOUND_OPEN_DOOR_CYCLIC = false;

    /// <summary>
    /// максимальное время принудительного проигрывания случайной анимации.
    /// </summary>
    private const float TIMER_RANDOM_ANIMS_MAX_INTERVAL = 30;

    /// <summary>
    /// минимальное время принудительного проигрывания случайной анимации.
    /// </summary>
    private const float TIMER_RANDOM_ANIMS_MIN_INTERVAL = 8;

    /// <summary>
    /// время ожидания между проигрыванием случайных анимаций.
    /// </summary>
    private const float TIMER_RANDOM_ANIMS_WAIT = 0;

    /// <summary>
    /// Время
    /// </summary>
    private const float TIMER_SHOW_TIP_ON_FIRST_VISIT = 1;

    /// <summary>
    /// время до показа подсказки после синематографического эпизода
    /// </summary>
    private const float TIMER_TO_SHOW_TFS = 1;

    /// <summary>
    /// время проигрывания эффекта появления/распада луча света в окне
    /// </summary>
    private const float TIMER_WINDOW_MASK_ANIM_DURATION = 2.5f;

    /// <summary>
    /// время ожидания перед началом анимации луча света в окне
    /// </summary>
    private const float TIMER_WINDOW_MASK_ANIM_WAITING = 1;

    /// <summary>
    /// время задержки появления луча после захода сцены
    /// </summary>
    private const float TIMER_WINDOW_MASK_WAITING = 0.5f;

    /// <summary>
    /// Конечная прозрачность луча света из окна
    /// </summary>
    private const float WINDOW_MASK_END_OPACITY = .8f;

    /// <summary>
    /// Радиус луча света из окна
    /// </summary>
    private const float WINDOW_MASK_RADIUS = 150;

    /// <summary>
    /// Начальная прозрачность луча света из окна
    /// </summary>
    private const float WINDOW_MASK_START_OPACITY = 0;

    #region GS


    /// <summary>
    /// Set the first time the window trigger runs. Start, ValidateLayers and the trigger read it to
    /// pick first-run or restored behaviour, and the needle and package layers stay hidden until it
    /// is set.
    /// </summary>
    public const string GS_INTRO_VIDEO_PLAYED = "01_intro_video_played";

    /// <summary>
    /// Only read in this class. Once set, ValidateLayers hides the lock zone and the closed-lock
    /// layer and drives the gate animation.
    /// </summary>
    public const string GS_LOCK_CRACHED = "01_zoom_lock_cracked";

    /// <summary>
    /// Passed to SetIfNot so the gate opening with its sound plays on one validation only. Later
    /// validations take the rewind branch instead.
    /// </summary>
    public const string GS_PRISON_GATE_ANIMATION_PLAYED = "01_prison_gate_animation_played";

    #endregion GS

    /// <summary>
    /// Same movie key that Start passes to PlayDialogMovie as a literal.
    /// </summary>
    private const string MOVIE_WINDOW = "01_window";

    /// <summary>
    /// Same length in seconds that Start passes to PlayDialogMovie as a literal.
    /// </summary>
    private const float MOVIE_DURATION_WINDOW = 12f;

    /// <summary>
    /// Zoom link to the lock. Shown when the window video ends, or on restore while the lock zoom
    /// is not complete, and hidden once the lock is cracked.
    /// </summary>
    [SerializeField]
    ActiveZone m_zoneMgLock;

    [SerializeField]
    ActiveZone m_zoneZoomGraffiti;

    #region region

    [SerializeField]
    ActiveZone m_zoneZoomMattress;

    [SerializeField]
    ActiveZone m_zoneZoomNote;

    /// <summary>
    /// Stays hidden until the gate animation finishes. After that it is visible only while
    /// "01_zoom_stairs_disabled" is unset.
    /// </summary>
    [SerializeField]
    ActiveZone m_zoneZoomStairs;

    [SerializeField]
    ActiveZone m_zoneZoomStraw;

    [SerializeField]
    ActiveZone m_zoneZoomWater;

    #endregion region

    /// <summary>
    /// The left and right chain zones swing their chains on hover, see the handlers in Awake.
    /// </summary>
    [SerializeField]
    ActiveZone m_zoneChainLeft;

    [SerializeField]
    ActiveZone m_zoneChainRight;

    /// <summary>
    /// Corridor exit. Visible only after the gate has opened and the stairs zoom has been disabled,
    /// so it takes the stairs zoom's place.
    /// </summary>
    [SerializeField]
    ActiveZone m_portal02PrisonCorridor;

    /// <summary>
    /// Зона окна. При наведении показывает видео съемки за решеткой
    /// </summary>
    [SerializeField]
    ActiveZone m_zoneLookInWindow;

    #region region

    /// <summary>
    /// Ambient loops started in Awake through PlayRandomAnimation. The chain, gate and ferret
    /// sequences are driven by hand instead.
    /// </summary>
    [SerializeField]
    CompositionSequence m_animBug1;

    [SerializeField]
    CompositionSequence m_animBug2;

    [SerializeField]
    CompositionSequence m_animChainLeft;

    [SerializeField]
    CompositionSequence m_animChainRight;

    [SerializeField]
    CompositionSequence m_animDrop1;

    [SerializeField]
    CompositionSequence m_animDrop2;

    [SerializeField]
    CompositionSequence m_animDrop3;

    /// <summary>
    /// Stopped in Awake and played through PlayAnimWithSound the first time the lock is found
    /// cracked.
    /// </summary>
    [SerializeField]
    CompositionSequence m_animGate;

    [SerializeField]
    CompositionSequence m_animSpider;

    [SerializeField]
    CompositionSequence m_animWoodLouse1;

    [SerializeField]
    CompositionSequence m_animWoodLouse2;

    /// <summary>
    /// Shown and looping only while the bottle piece has been used and the ferret is not yet found.
    /// </summary>
    [SerializeField]
    CompositionSequence m_animFerretIdle;

    [SerializeField]
    CompositionSequence m_animBird;

    #endregion region

    #region layers

    /// <summary>
    /// Слой верхнего угла с запиской
    /// </summary>
    [SerializeField]
    Sprite m_layerPaper;

    /// <summary>
    /// Слой свертка
    /// </summary>
    [SerializeField]
    Sprite m_layerPackage;

    /// <summary>
    /// Слой с пакетиком
    /// </summary>
    [SerializeField]
    Sprite m_layerBag;

    /// <summary>
    /// Слой с бутылкой
    /// </summary>
    [SerializeField]
    Sprite m_layerBottle;

    /// <summary>
    /// Слой с ложкой
    /// </summary>
    [SerializeField]
    Sprite m_layerSpoon;

    /// <summary>
    /// левая спица для открывания замка
    /// </summary>
    [SerializeField]
    Sprite m_layerNeedleLeft;

    /// <summary>
    /// правая спица для открывания замка
    /// </summary>
    [SerializeField]
    Sprite m_layerNeedleRight;

    /// <summary>
    /// Слой с обрывком записки
    /// </summary>
    [SerializeField]
    Sprite m_layerSnippet;

    #endregion

    #region locks

    /// <summary>
    /// Hidden once GS_LOCK_CRACHED is set.
    /// </summary>
    [SerializeField]
    Sprite m_lockClosed;

    /// <summary>
    /// Hidden once "01_zoom_lock_spoon_used" is set.
    /// </summary>
    [SerializeField]
    Sprite m_lockCover;

    #endregion locks

    #region background

    /// <summary>
    /// Visible while the stone is not in the inventory and either the bottle layer is showing or
    /// the bottle piece is held.
    /// </summary>
    [SerializeField]
    Sprite m_layerStone;

    #endregion background

    /// <summary>
    /// луч из окна.
    /// </summary>
    Sprite m_layerWindowMask;

    #region ctor

    /// <summary>
    /// Marks the graffiti and stairs zooms as needing a visit and shows the first-visit tip after
    /// one second, the same value as TIMER_SHOW_TIP_ON_FIRST_VISIT.
    /// </summary>
    protected override void FirstVisit( Scene obj )
    {
        base.FirstVisit( obj );

        SetNeedToVisitScene( "01_zoom_graffiti" );
        SetNeedToVisitScene( "01_zoom_stairs" );
        AddTimer( 1.0f, ( t ) =>
        {
            ShowTip( "01_first_visit" );
        } );
    }

    #endregion

    /// <summary>
    /// Puts the room into its initial state before Start runs. Start and ValidateLayers then show
    /// what the saved progress allows.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        m_layerPaper.Hide();
        m_portal02PrisonCorridor.Hide();
        m_layerBottle.Hide();
        m_animFerretIdle.StopAndHide();
        m_layerSpoon.Hide();
        m_zoneZoomNote.Hide();
        m_layerBag.Hide();
        m_layerPackage.Hide();
        m_layerPaper.Hide();
        m_zoneZoomStairs.Hide();
        m_layerNeedleLeft.Hide();
        m_layerNeedleRight.Hide();

        // Keeps the gate and chains at rest until a hover or the lock event plays them.
        m_animGate.Stop();
        m_animChainLeft.Stop();
        m_animChainRight.Stop();

        //=== randoms

        PlayRandomAnimation( m_animBug1, string.Empty, TIMER_RANDOM_ANIMS_WAIT, TIMER_RANDOM_ANIMS_MAX_INTERVAL, TIMER_RANDOM_ANIMS_MIN_INTERVAL );
        // Each ambient loop gets no initial wait and fires at random gaps. The gap bounds are 30
        // and 8 seconds, passed in that order.
        PlayRandomAnimation( m_animBug2, string.Empty, TIMER_RANDOM_ANIMS_WAIT, TIMER_RANDOM_ANIMS_MAX_INTERVAL, TIMER_RANDOM_ANIMS_MIN_INTERVAL );
        PlayRandomAnimation( m_animDrop1, string.Empty, TIMER_RANDOM_ANIMS_WAIT, TIMER_RANDOM_ANIMS_MAX_INTERVAL, TIMER_RANDOM_ANIMS_MIN_INTERVAL );
        PlayRandomAnimation( m_animDrop2, string.Empty, TIMER_RANDOM_ANIMS_WAIT, TIMER_RANDOM_ANIMS_MAX_INTERVAL, TIMER_RANDOM_ANIMS_MIN_INTERVAL );
        PlayRandomAnimation( m_animDrop3, string.Empty, TIMER_RANDOM_ANIMS_WAIT, TIMER_RANDOM_ANIMS_MAX_INTERVAL, TIMER_RANDOM_ANIMS_MIN_INTERVAL );
        PlayRandomAnimation( m_animSpider, string.Empty, TIMER_RANDOM_ANIMS_WAIT, TIMER_RANDOM_ANIMS_MAX_INTERVAL, TIMER_RANDOM_ANIMS_MIN_INTERVAL );
        PlayRandomAnimation( m_animWoodLouse1, string.Empty, TIMER_RANDOM_ANIMS_WAIT, TIMER_RANDOM_ANIMS_MAX_INTERVAL, TIMER_RANDOM_ANIMS_MIN_INTERVAL );
        PlayRandomAnimation( m_animWoodLouse2, string.Empty, TIMER_RANDOM_ANIMS_WAIT, TIMER_RANDOM_ANIMS_MAX_INTERVAL, TIMER_RANDOM_ANIMS_MIN_INTERVAL );
        // The bird uses tighter bounds of 8 and 8 - 3 = 5 seconds, so it shows up more often than
        // the other critters.
        PlayRandomAnimation( m_animBird, string.Empty, TIMER_RANDOM_ANIMS_WAIT, TIMER_RANDOM_ANIMS_MIN_INTERVAL, TIMER_RANDOM_ANIMS_MIN_INTERVAL - 3 );

        //===

        m_zoneChainLeft.onMouseEnter += ( a ) =>
        {
            // Hiding the zone stops repeated hovers from restarting the swing. The timer brings it
            // back halfway through, so a 2 second swing blocks hovers for 1 second.
            m_zoneChainLeft.Hide();
            AddTimer( m_animChainLeft.duration / 2, ( t ) =>
            {
                m_zoneChainLeft.Show();
            } );
            PlayAnimWithSound( m_animChainLeft, "01/chain_1", false );
        };
        m_zoneChainRight.onMouseEnter += ( a ) =>
        {
            // Same hover pattern as the left chain, with its own sound.
            m_zoneChainRight.Hide();
            AddTimer( m_animChainRight.duration / 2, ( t ) =>
            {
                m_zoneChainRight.Show();
            } );
            PlayAnimWithSound( m_animChainRight, "01/chain_2", false );
        };

        //=== link to zooms

        CreateZoomLink( m_zoneZoomGraffiti, "01_zoom_graffiti" );
        CreateZoomLink( m_zoneZoomMattress, "01_zoom_mattress" );
        CreateZoomLink( m_zoneZoomNote, "01_zoom_note" );
        CreateZoomLink( m_zoneZoomStraw, "01_zoom_straw" );
        CreateZoomLink( m_zoneZoomWater, "01_zoom_water" );
        CreateZoomLink( m_zoneMgLock, "01_zoom_lock" );
        CreateZoomLink( m_zoneZoomStairs, "01_zoom_stairs" );
        // The corridor exit uses the move-up cursor instead of a zoom cursor.
        CreateLevelLink( m_portal02PrisonCorridor, "02_prison_corridor", Cursor.Type.MoveUp );

        // The zones are hidden after their links are created. The links stay wired, but the zones
        // cannot be clicked until the window video ends or the restore branch in Start shows them.
        m_zoneZoomGraffiti.Hide();
        m_zoneZoomMattress.Hide();
        m_zoneZoomNote.Hide();
        m_zoneZoomStraw.Hide();
        m_zoneZoomWater.Hide();
        m_portal02PrisonCorridor.Hide();
        m_zoneMgLock.Hide();
    }

    public override void Start()
    {
        base.Start();
        // The light patch guides the player to the window only before the intro video.
        if ( !GameState.Has( GS_INTRO_VIDEO_PLAYED ) )
        {
            // After 0.5 s a mask of radius 150 is placed at the window at opacity 0. The
            // OpacityChanger then waits 1 s and fades it to 0.8 over 2.5 s, so it is fully shown
            // about 4 s after Start.
            AddTimer( TIMER_WINDOW_MASK_WAITING, t =>
            {
                m_layerWindowMask = CreateSceneMask( m_zoneLookInWindow.globalPos, WINDOW_MASK_RADIUS, WINDOW_MASK_START_OPACITY, "layer_scene_mask" );
                var changer = m_layerWindowMask.gameObject.AddComponent<OpacityChanger>();
                changer.Change( WINDOW_MASK_END_OPACITY, TIMER_WINDOW_MASK_ANIM_WAITING, TIMER_WINDOW_MASK_ANIM_DURATION, ChangeType.StartToEnd );
            } );
        }

        // Trigger on the window zone with a zoom cursor. The task's complete flag tells a first
        // activation apart from a restored one.
        AddTriggerTask( m_zoneLookInWindow,
            ( task ) =>
            {
                // Runs on both paths, so the journal gets the window movie page on every
                // activation.
                Screen.AddPageToJournal( "chapter_01/01_prison_movie_note" );

                // The window can be looked into only once, so its zone is removed on both paths.
                m_zoneLookInWindow.Hide();

                if ( !task.complete )
                {
                    // Set before the movie starts, so the flag is already stored while the video
                    // plays.
                    GameState.Set( GS_INTRO_VIDEO_PLAYED, true );
                    // Plays the 12 second window movie with its subtitle file, voice track and
                    // sound track.
                    var video = PlayDialogMovie( "01_window", 
                        12.0f, "01_window.srt", "movie_voice/01_window", "movie_sound/01_window" );
                    video.onFinish += () =>
                    {
                        ShowTip( "01_after_video_in_window" );

                        // Removes the window light created by the Start timer, then opens up the
                        // room: the zoom zones and the first item layers.
                        m_layerWindowMask.Destroy();
                        m_zoneZoomGraffiti.Show();
                        m_zoneZoomMattress.Show();
                        m_zoneZoomNote.Show();
                        m_zoneZoomStraw.Show();
                        m_zoneZoomWater.Show();
                        m_zoneMgLock.Show();

                        m_layerBag.Show();
                        m_layerNeedleLeft.Show();
                        m_layerNeedleRight.Show();
                        m_layerPackage.Show();
                        // The tutorial begins only after the video, once the zones it points at
                        // are visible.
                        AddTutorial();
                    };
                }
                else
                {
                    // Restored path: the tutorial is set up again. Each zoom zone stays visible
                    // until its own disabled flag is set, and the lock zone until the lock zoom is
                    // complete.
                    AddTutorial();
                    m_zoneZoomGraffiti.Show();
                    m_zoneZoomMattress.visible = !GameState.Has( "01_zoom_mattress_disabled" );
                    m_zoneZoomNote.visible = !GameState.Has( "01_zoom_note_disabled" );
                    m_zoneZoomStraw.visible = !GameState.Has( "01_zoom_straw_disabled" );
                    m_zoneZoomWater.visible = !GameState.Has( "01_zoom_water_disabled" );
                    m_zoneMgLock.visible = !GameState.Has( "01_zoom_lock_complete" );
                }
            }, Cursor.Type.Zoom );

        // Layers are checked last, after the trigger setup, so they match the saved progress.
        ValidateLayers();
    }

    public override void OnZoomClose( ZoomScene zoom )
    {
        base.OnZoomClose( zoom );

        // Closing a zoom may have changed flags or inventory, so every layer is checked again.
        ValidateLayers();
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();

        // The bag shows once the package is opened and stays until the sleeping pill is taken.
        m_layerBag.visible = !Tools.Have( "01_sleeping_pill" ) && GameState.Has( "01_zoom_note_package_opened" );
        // GameState.Get returns an object holding a float. It is rounded and compared to 3, so the
        // bottle appears once three pieces of straw are removed, for example a stored 2.6 rounds
        // to 3, and it stays until the bottle piece is picked up.
        m_layerBottle.visible = Mathf.RoundToInt( ( float ) GameState.Get( "01_zoom_straw_removed_straw", 0.0f ) ) == Mathf.RoundToInt( 3 ) && !Tools.Have( "01_piece_of_bottle" );
        // The ferret appears after the bottle piece is used and goes away once it has been found.
        if ( Tools.AlreadyBeenUsed( "01_piece_of_bottle" ) && !GameState.Has( "01_prison_ferret_found" ) )
        {
            m_animFerretIdle.ShowAndPlay();
        }
        else
        {
            m_animFerretIdle.StopAndHide();
        }
        // The needles and the package appear only after the intro video. Each needle leaves when
        // its stud is opened, and the package leaves when it is opened.
        m_layerNeedleLeft.visible = !GameState.Has( "01_zoom_note_left_stud_open" ) && GameState.Has( GS_INTRO_VIDEO_PLAYED );
        m_layerNeedleRight.visible = !GameState.Has( "01_zoom_note_right_stud_open" ) && GameState.Has( GS_INTRO_VIDEO_PLAYED );
        m_layerPackage.visible = !GameState.Has( "01_zoom_note_package_opened" ) && GameState.Has( GS_INTRO_VIDEO_PLAYED );
        // The paper shows between opening the package and finding the note.
        m_layerPaper.visible = GameState.Has( "01_zoom_note_package_opened" ) && !GameState.Has( "01_zoom_note_note_found" );
        // The spoon shows after the bottle piece is used, until the spoon is taken.
        m_layerSpoon.visible = Tools.AlreadyBeenUsed( "01_piece_of_bottle" ) && !Tools.Have( "01_spoon" );
        // The snippet shows until the bottle piece is used.
        m_layerSnippet.visible = !Tools.AlreadyBeenUsed( "01_piece_of_bottle" );
        m_lockClosed.visible = !GameState.Has( GS_LOCK_CRACHED );
        m_lockCover.visible = !GameState.Has( "01_zoom_lock_spoon_used" );
        m_layerStone.visible = !Tools.Have( "01_stone" ) && ( m_layerBottle.visible || Tools.Have( "01_piece_of_bottle" ) );
        if ( GameState.Has( GS_LOCK_CRACHED ) )
        {
            m_zoneMgLock.Hide();
            // On the true result of SetIfNot the gate plays its opening with sound, and the stairs
            // zoom is shown only when that animation finishes.
            if ( GameState.SetIfNot( GS_PRISON_GATE_ANIMATION_PLAYED, true ) )
            {
                m_animGate.Play();
                var anim = PlayAnimWithSound( m_animGate, "01/01_open_door", false );
                anim.onFinish += ( anim2 ) =>
                {
                    m_zoneZoomStairs.Show();
                };
            }
            else
            {
                m_animGate.Rewind( false );
                m_animGate.Rewind( true );
                // With the gate already open, the stairs zoom and the corridor exit depend on the
                // same flag with opposite values, so exactly one of them is visible.
                m_zoneZoomStairs.visible = !GameState.Has( "01_zoom_stairs_disabled" );
                m_portal02PrisonCorridor.visible = GameState.Has( "01_zoom_stairs_disabled" );
            }
        }
        // Runs after the layers so the tutorial checks read the state just settled.
        ValidateTutorialState();
    }

    public override void OnBecameTop()
    {
        // When this scene is on top again and the tutorial is unfinished, the tutorial is bound
        // back to it and its step is checked again.
        base.OnBecameTop();

        if ( !Tutorial2.isComplete )
        {
            Tutorial2.instance.SetCurrentScene( this );
            ValidateTutorialState();
        }
    }

    /// <summary>
    /// At tutorial step 5, the hint step registered in AddTutorial, the hint points at the note
    /// zone until the note is found, then at the lock zone. These use pos, while the portal uses
    /// globalPos.
    /// </summary>
    public override Vector2? GlobalHintCandidate()
    {
        if ( !Tutorial2.isComplete && Tutorial2.currentStep == 5 )
        {
            if ( !GameState.Has( "01_zoom_note_note_found" ) )
            {
                return m_zoneZoomNote.pos;
            }
            else
            {
                return m_zoneMgLock.pos;
            }
        }

        Vector2? globalHintCandidate = base.GlobalHintCandidate();

        // With no hint from the base class and the exit visible, the hint goes to the corridor
        // portal and records that a transition was hinted, and by which portal.
        if ( !globalHintCandidate.HasValue && m_portal02PrisonCorridor.visible )
        {
            globalHintCandidate = m_portal02PrisonCorridor.globalPos;
            GameState.Set( "is_transition_hinted" );
            GameState.Set( "is_portal_hinted", m_portal02PrisonCorridor.name );
        }

        return globalHintCandidate;
    }

    /// <summary>
    /// Registers three tutorial steps, numbered 0, 5 and 8, on the shared Tutorial2 and starts it
    /// for this scene. It does nothing if the tutorial is complete or no IngamePanel exists.
    /// </summary>
    void AddTutorial()
    {
        if ( Tutorial2.isComplete )
        {
            return;
        }

        var tutorial = Tutorial2.instance;

        if ( IngamePanel.instance == null )
        {
            return;
        }

        var isNoted = GameState.Has( "01_zoom_note_note_found" );

        // These menu and inventory controls are allowed to respond while the tutorial runs.
        tutorial.availablesResponders.Add( IngamePanel.instance.menuButton );
        tutorial.availablesResponders.Add( InventoryPanel.instance.btnInventoryLocked );
        tutorial.availablesResponders.Add( InventoryPanel.instance.btnInventoryUnlocked );

        // Step 0 waits for a click on the straw zoom. The arrow points at screen position (1550,
        // 342).
        var step1 = new Tutorial2Step
        {
            number = 0,
            actionText = "01_zoom_action",
            text = "01_zoom",
            position = new Vector2( 948, 593 ),
            arrows = new List<Vector2> { new Vector2( 1550, 342 ) },
            scene = this,
            availableObjects = new HashSet<Tutorial2Step.TutorialActionObject>()
            {
                new Tutorial2Step.TutorialActionObject()
                {
                    alredyUsed = false,
                    displayAction = Tutorial2Step.DisplayAction.None,
                    stepAction = Tutorial2Step.StepAction.None,
                    element = m_zoneZoomStraw
                }
            },
        };
        // The straw zone's click is forwarded to the step, so the tutorial can react to it.
        m_zoneZoomStraw.onMouseClick += step1.OnElementAction;

        // Step 5 waits for a click on the hint button. Its arrow sits 50 units from the left side
        // and 50 from the bottom.
        var step2 = new Tutorial2Step
        {
            number = 5,
            actionText = "01_hint_action",
            text = "01_hint",
            position = new Vector2( 837, 572 ),
            arrows = new List<Vector2> { new Vector2( UI.leftSide + 50, 50 ) },
            scene = this,
            availableObjects = new HashSet<Tutorial2Step.TutorialActionObject>()
            {
                new Tutorial2Step.TutorialActionObject()
                {
                    alredyUsed = false,
                    displayAction = Tutorial2Step.DisplayAction.None,
                    stepAction = Tutorial2Step.StepAction.None,
                    element = IngamePanel.instance.hintButton
                }
            }

        };

        step2.onStart += ( step ) =>
        {
            // The hint cooldown is cleared when the step starts, so the button can be pressed at
            // once.
            IngamePanel.instance.hintCooldown = 0.0f;
        };

        step2.onFinish += ( step ) =>
        {
            // ValidateTutorialState reads this flag to stop sending the player back to the hint
            // step.
            GameState.Set( "01_tutorial_hint_finish", true );
        };
        IngamePanel.instance.hintButton.onMouseClick += step2.OnElementAction;

        // Step 8 waits for a click on the diary zone, with the arrow near the top right corner.
        var step3 = new Tutorial2Step
        {
            number = 8,
            actionText = "01_diary_action",
            text = "01_diary",
            position = new Vector2( 1106, 566 ),
            arrows = new List<Vector2> { new Vector2( UI.rightSide - 50, UI.viewSize.y - 100 ) },
            scene = this,
            availableObjects = new HashSet<Tutorial2Step.TutorialActionObject>()
            {
                new Tutorial2Step.TutorialActionObject()
                {
                    alredyUsed = false,
                    displayAction = Tutorial2Step.DisplayAction.None,
                    stepAction = Tutorial2Step.StepAction.None,
                    element = IngamePanel.instance.zoneOpenDiary
                }
            }
        };

        step3.onFinish += ( step ) =>
        {
            // Once set, this flag stops ValidateTutorialState from reverting to the diary step.
            GameState.Set( "01_tutorial_journal_complete", true );
        };
        IngamePanel.instance.zoneOpenDiary.onMouseClick += step3.OnElementAction;

        tutorial.RegisterTutorialStep( step1 );
        tutorial.RegisterTutorialStep( step2 );
        tutorial.RegisterTutorialStep( step3 );
        // Starts the tutorial only after all three steps are registered.
        tutorial.Start( this, true );

        ValidateTutorialState();
    }

    /// <summary>
    /// Moves the tutorial back to a step that still applies. Step 1 goes back to 0, and step 9 goes
    /// back to 8 and stops. Steps 4 and 10 go to 5 while the hint step is unfinished and its
    /// conditions hold. Any step up to 8 goes to 8 once the note is found but the journal step is
    /// not done.
    /// </summary>
    void ValidateTutorialState()
    {
        if ( Tutorial2.isComplete )
        {
            return;
        }
        Tutorial2.instance.SetCurrentScene( this );

        if ( Tutorial2.currentStep == 1 )
        {
            Tutorial2.instance.RevertStep( 0 );
        }

        // The early return skips every later check for step 9.
        if ( Tutorial2.currentStep == 9 )
        {
            Tutorial2.instance.RevertStep( 8 );
            return;
        }

        // Case: step 4, ferret found, note not found, hint unfinished. The player has made
        // progress without the note, so the hint step is replayed.
        if ( Tutorial2.currentStep == 4 &&
             !GameState.Has( "01_zoom_note_note_found" ) &&
             GameState.Has( "01_prison_ferret_found" ) &&
             !GameState.Has( "01_tutorial_hint_finish" ) )
        {
            Tutorial2.instance.RevertStep( 5 );
        }
        else if ( Tutorial2.currentStep == 10 || Tutorial2.currentStep == 4 )
        {
            // Case: step 4 or 10, note and ferret found, lock not cracked, hint unfinished. This
            // also goes back to the hint step.
            if ( GameState.Has( "01_zoom_note_note_found" ) && GameState.Has( "01_prison_ferret_found" ) && !GameState.Has( Scene_01_prison.GS_LOCK_CRACHED ) && !GameState.Has( "01_tutorial_hint_finish" ) )
            {
                Tutorial2.instance.RevertStep( 5 );
            }
        }

        // Finding the note before finishing the journal step sends the tutorial to the diary step.
        if ( Tutorial2.currentStep <= 8 && GameState.Has( "01_zoom_note_note_found" ) && !GameState.Has( "01_tutorial_journal_complete" ) )
        {
            Tutorial2.instance.RevertStep( 8 );
        }
    }


}
