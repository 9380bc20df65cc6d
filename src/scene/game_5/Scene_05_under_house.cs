/*
 * Runs the scene under the house, where the cellar portal sits behind a blocker zone that stays
 * visible until the "fishman" dressing is complete. The first click on the blocker sets
 * GS_CELLAR_TRIED, plays a short movie, reveals the scene's zones and starts a two-step tutorial.
 * The barrel and three boxes each move once: box 3 reveals box 2, box 2 reveals box 1, and box 1
 * reveals the boxes zoom. ValidateLayers rebuilds layer and zone visibility from GameState and
 * Tools, and runs after Start, after each zoom closes and after the first blocker movie. First
 * visits and revisits fade in a mask around the blocker while the cellar has not been tried.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Scene_05_under_house : QuestScene
{
    /// <summary>
    /// Game state keys, each set once the matching object's move animation has been started, so a
    /// later load restores the moved pose.
    /// </summary>
    public const string GS_BARREL_MOVED = "5_barrel_moved";
    public const string GS_BOX_1_MOVED = "5_box_1_moved";
    public const string GS_BOX_2_MOVED = "5_box_2_moved";
    public const string GS_BOX_3_MOVED = "5_box_3_moved";
    /// <summary>
    /// Set on the first blocker click; Start checks it to decide whether to hide every other zone
    /// and to skip the movie branch.
    /// </summary>
    public const string GS_CELLAR_TRIED = "05_under_house_cellar_tryed";

    private const string MOVIE_FIRST_VISIT = "05_first_visit";
    private const float MOVIE_DURATION_FIRST_VISIT = 50f;
    private const string MOVIE_NO_DRESS = "05_enter_to_cellar_marla_no_dress";
    private const string MOVIE_SUBTITLE_NO_DRESS = "05_marla_no_dress.srt";
    private const float MOVIE_DURATION_NO_DRESS = 9f;
    /// <summary>
    /// Factor that speeds up the looping "begin" idle so it reaches its end sooner. It is divided
    /// back out once that idle finishes.
    /// </summary>
    private const float ANIMATIN_SPEED = 4f;

    [SerializeField] private ActiveZone m_portal06Cellar;
    [SerializeField] private ActiveZone m_zoneHO;

    [SerializeField] private ActiveZone m_zoneZoomBoxes;
    [SerializeField] private ActiveZone m_zoneZoomLamp;
    [SerializeField] private ActiveZone m_zoneZoomLedder;
    [SerializeField] private ActiveZone m_zoneZoomBoat;

    [SerializeField] private ActiveZone m_zonePortalBlocker;

    [SerializeField] private ActiveZone m_zoneMoveBarrel;
    [SerializeField] private ActiveZone m_zoneMoveBox1;
    [SerializeField] private ActiveZone m_zoneMoveBox2;
    [SerializeField] private ActiveZone m_zoneMoveBox3;

    [SerializeField] private CompositionSequence m_animBarrelMoving;
    [SerializeField] private CompositionSequence m_animBarrelIdleBegin;
    [SerializeField] private CompositionSequence m_animBarrelIdleEnd;
    [SerializeField] private CompositionSequence m_animBoxMoving1;
    [SerializeField] private CompositionSequence m_animBoxMoving2;
    [SerializeField] private CompositionSequence m_animBoxMoving3;

    [SerializeField] private CompositionSequence m_animBoxIdleBegin1;
    [SerializeField] private CompositionSequence m_animBoxIdleBegin2;
    [SerializeField] private CompositionSequence m_animBoxIdleBegin3;
    [SerializeField] private CompositionSequence m_animBoxIdleEnd1;
    [SerializeField] private CompositionSequence m_animBoxIdleEnd2;
    [SerializeField] private CompositionSequence m_animBoxIdleEnd3;

    [SerializeField] private Sprite m_layerRope;
    [SerializeField] private Sprite m_layerPlate;
    [SerializeField] private Sprite m_layerToolBullHead;
    [SerializeField] private Sprite m_layerWardrobeDoorOpened;

    [SerializeField] private Sprite m_layerEmptyStone;
    [SerializeField] private Sprite m_layerBagClosed1;
    [SerializeField] private Sprite m_layerBagClosed2;
    [SerializeField] private Sprite m_layerNote;
    [SerializeField] private Sprite m_layerBoot;
    /// <summary>
    /// Not serialized: created at runtime by CreateSceneMask in the FirstVisit or Revisit timer,
    /// and destroyed when the no-dress movie ends.
    /// </summary>
    private Sprite m_layerMask;

    /// <summary>
    /// Scroll tutorial step; null until AddTutorial builds it, which is why the scroll-end
    /// overrides check it.
    /// </summary>
    private Tutorial2Step step14;
    /// <summary>
    /// Parent and local position of the tutorial display, saved when step14 starts and restored
    /// when it finishes.
    /// </summary>
    private Transform m_oldParent;
    private Vector3 m_oldPosition = Vector3.zero;

    private const float TIMER_WINDOW_MASK_WAITING = 0.5f;
    private const float WINDOW_MASK_END_OPACITY = 0.8f;
    private const float WINDOW_MASK_RADIUS = 200;
    private const float WINDOW_MASK_START_OPACITY = 0f;

    private const float TIMER_WINDOW_MASK_ANIM_DURATION = 2.5f;
    private const float TIMER_WINDOW_MASK_ANIM_WAITING = 1f;

    public override void Awake()
    {
        base.Awake();

        // These three zones start hidden because only the box chain reveals them: box 3 shows box
        // 2, box 2 shows box 1, and box 1 shows the boxes zoom.
        m_zoneMoveBox2.Hide();
        m_zoneMoveBox1.Hide();
        m_zoneZoomBoxes.Hide();

        // setLinks
        CreateLevelLink(m_portal06Cellar, "06_cellar", Cursor.Type.MoveUp);

        CreateZoomLink(m_zoneZoomBoxes, "05_zoom_boxes");
        CreateZoomLink(m_zoneZoomLamp, "05_zoom_lamp");
        CreateZoomLink(m_zoneZoomLedder, "05_zoom_ledder");
        CreateZoomLink(m_zoneZoomBoat, "05_zoom_boat");
        CreateFSZoomLink(m_zoneHO, "05_under_house_ho", Cursor.Type.Zoom);
    }

    public override void Start()
    {
        base.Start();
        Screen.AddPageToJournal("map/map_05_06");
        // ValidateLayers runs first because it sets visibility on m_zoneHO and the portal; the
        // Hide calls after it override that, so only the blocker stays clickable before the cellar
        // is tried.
        if (!GameState.Has(GS_CELLAR_TRIED))
        {
            ValidateLayers();
            m_zoneHO.Hide();
            m_zoneMoveBarrel.Hide();
            m_zoneMoveBox1.Hide();
            m_zoneMoveBox2.Hide();
            m_zoneMoveBox3.Hide();
            m_zoneZoomBoat.Hide();
            m_zoneZoomBoxes.Hide();
            m_zoneZoomLamp.Hide();
            m_zoneZoomLedder.Hide();
            m_portal06Cellar.Hide();
        }
        // Held false here and set true only inside the blocker callback, after the movie or at
        // once if the task is already complete.
        scrolled = false;
        AddTriggerTask(m_zonePortalBlocker, (task) =>
        {
            // First-time path: it records the attempt, adds the journal note and plays the
            // no-dress movie. Everything else waits for the movie to finish.
            if (!task.complete)
            {
                Screen.AddPageToJournal("chapter_01/05_fisher_note");
                GameState.Set(GS_CELLAR_TRIED, true);
                var movie = PlayDialogMovie(MOVIE_NO_DRESS, MOVIE_DURATION_NO_DRESS, MOVIE_SUBTITLE_NO_DRESS, "movie_voice/05_enter_to_cellar_marla_no_dress", new[]
                {
                    "movie_sound/05_enter_to_cellar_marla_no_dress",
                });
                movie.onFinish += () =>
                   {
                       AddTutorial();
                       // The fading window mask is no longer needed once the player has tried the
                       // cellar, so it is removed here.
                       m_layerMask.Destroy();
                       ShowTip("05_on_try_to_go_to_cellar_if_no_dresing");
                       scrolled = true;
                       m_zoneHO.Show();
                       // Box 2, box 1 and the boxes zoom are left out on purpose; the box chain
                       // shows them as each earlier box moves.
                       m_zoneMoveBarrel.Show();
                       m_zoneMoveBox3.Show();
                       m_zoneZoomBoat.Show();
                       m_zoneZoomLamp.Show();
                       m_zoneZoomLedder.Show();
                       ValidateLayers();
                       // Replaces the click handler so later clicks only repeat the tip and do not
                       // rerun the trigger task.
                       m_zonePortalBlocker.onMouseClick = responder => {
                           ShowTip("05_on_try_to_go_to_cellar_if_no_dresing");
                           return;
                       };
                   };
            }
            else
            {
                // Already-complete path: it rebuilds the tutorial and the tip-only blocker click
                // without replaying the movie.
                AddTutorial();
                m_zonePortalBlocker.onMouseClick = responder => {
                    ShowTip("05_on_try_to_go_to_cellar_if_no_dresing");
                    return;
                };
                scrolled = true;
            }

        }, Cursor.Type.MoveUp);

        // The barrel passes null for toShow, so it reveals nothing. The three box calls form the
        // reveal chain, ending at the boxes zoom.
        AddBoxTrigger(m_zoneMoveBarrel, m_animBarrelIdleBegin, m_animBarrelMoving, m_animBarrelIdleEnd, null, GS_BARREL_MOVED);
        AddBoxTrigger(m_zoneMoveBox3, m_animBoxIdleBegin3, m_animBoxMoving3, m_animBoxIdleEnd3, m_zoneMoveBox2, GS_BOX_3_MOVED);
        AddBoxTrigger(m_zoneMoveBox2, m_animBoxIdleBegin2, m_animBoxMoving2, m_animBoxIdleEnd2, m_zoneMoveBox1, GS_BOX_2_MOVED);
        AddBoxTrigger(m_zoneMoveBox1, m_animBoxIdleBegin1, m_animBoxMoving1, m_animBoxIdleEnd1, m_zoneZoomBoxes, GS_BOX_1_MOVED);

        if (GameState.Has(GS_CELLAR_TRIED))
        {
            ValidateLayers();
        }
    }

    /// <summary>
    /// Sets one movable object to its resting loop and attaches a one-shot trigger. On a fresh
    /// trigger it plays begin (sped up), then move, then end idle, and shows toShow when move
    /// finishes. When the task is already complete it jumps straight to the end idle and shows
    /// toShow at once.
    /// </summary>
    private void AddBoxTrigger(ActiveZone trigger, CompositionSequence beginIdle, CompositionSequence animMove, CompositionSequence endIdle, ActiveZone toShow, string gs)
    {
        beginIdle.ShowAndPlay();
        animMove.StopAndHide();
        endIdle.StopAndHide();

        AddTriggerTask(trigger, (task) =>
        {
            // The trigger hides itself in both branches, so each object can be moved at most once.
            trigger.Hide();
            if (!task.complete)
            {
                // The flag is saved before the animation plays, so leaving mid-animation still
                // restores the moved state.
                GameState.Set(gs, true);
                beginIdle.speed *= ANIMATIN_SPEED;
                PlaySound("05/lok_05_main_barrel");

                beginIdle.onFinish += (animBegin) =>
                    {
                        beginIdle.speed /= ANIMATIN_SPEED;
                        // The move handler is attached inside the begin handler and before
                        // ShowAndPlay on the next lines, so it is in place before the move
                        // sequence can finish.
                        animMove.onFinish += (move) =>
                        {
                            if (toShow != null)
                            {
                                toShow.Show();
                                // Only the last box in the chain reveals the boxes zoom, so the
                                // "finished" tip appears once, after the third box moves.
                                if (toShow == m_zoneZoomBoxes)
                                {
                                    ShowTip("05_boxes_moving_finished");
                                }
                            }

                            move.Hide();
                            endIdle.m_speedDefined = false;
                            endIdle.ShowAndPlay();
                        };
                        animBegin.StopAndHide();
                        animMove.ShowAndPlay();
                    };
                // Turning off looping lets the sped-up begin idle reach its end, so the onFinish
                // handler above can fire.
                beginIdle.cyclic = false;
                beginIdle.m_speedDefined = true;
            }
            else
            {
                // Restore path: the begin and move sequences are destroyed outright, since the
                // object should appear already moved.
                beginIdle.Destroy();
                animMove.Destroy();
                endIdle.ShowAndPlay();
                if (toShow != null)
                {
                    toShow.Show();
                }
            }
        }, Cursor.Type.HandAnimated);
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        ValidateLayers();
    }

    /// <summary>
    /// Called repeatedly, so each line sets visibility from current state rather than toggling it.
    /// </summary>
    public override void ValidateLayers()
    {
        base.ValidateLayers();



        m_layerWardrobeDoorOpened.visible = GameState.Has("06_zoom_cabinet_opened");
        // ZOOM_LAMP
        m_layerRope.visible = !Tools.Have("05_rope_hook");
        // The plate shows only between two events: after the tallow plate has been used and before
        // the liquid-tallow plate is in the inventory.
        m_layerPlate.visible = Tools.AlreadyBeenUsed("06_plate_with_tallow") && !Tools.Have("05_plate_with_liquid_tallow");

        // ZOOM_LEDDER
        m_layerEmptyStone.visible = !Tools.AlreadyBeenUsed("07_symbol");
        // The bull head tool appears once the symbol has been used and disappears after it is
        // picked up; the empty stone covers the time before the symbol is used.
        m_layerToolBullHead.visible = Tools.AlreadyBeenUsed("07_symbol") && !GameState.Has("05_zoom_ledder_get_tool_05_bull_head");

        m_zoneHO.visible = !GameState.Has("05_under_house_ho_complete");
        // ZOOM_BAGS
        m_layerBagClosed1.visible = !GameState.Has("05_ho_bags_opened_coal");
        m_layerBagClosed2.visible = !GameState.Has("05_ho_bags_opened_beet");

        //ZOOM_BOAT
        m_layerNote.visible = !GameState.Has("05_zoom_ledder_note_found");
        // The blocker and the portal are exact opposites. Before the fishman dressing is complete
        // the blocker is visible and the portal is not; after it, the reverse.
        m_zonePortalBlocker.visible = !GameState.Has("dressing_room_<name>_complete".Replace("<name>", "fishman"));
        m_portal06Cellar.visible = !m_zonePortalBlocker.visible;

        // This flag can hide the boxes zoom even after box 1 has revealed it.
        if (GameState.Has("05_zoom_boxes_disabled"))
        {
            m_zoneZoomBoxes.Hide();
        }

        // Once both the hidden-object scene and the note are done, the dressing room's current
        // character is set to fishman.
        if (GameState.Has("05_under_house_ho_complete") && GameState.Has("05_zoom_ledder_note_found"))
        {
            GameState.Set("dressing_room_current_character", "fishman");
        }

        if (DressingItem.IsAlreadyFound("05_under_house_ho", "boot_1"))
        {
            m_layerBoot.Hide();
        }

        ValidateTutorialState();
    }

    /// <summary>
    /// After the intro movie it starts the ambient loop and fades in the window mask around the
    /// blocker. It reuses an existing mask; otherwise it waits TIMER_WINDOW_MASK_WAITING (0.5 s)
    /// and creates one with radius 200 at start opacity 0.
    /// </summary>
    protected override void FirstVisit(Scene obj)
    {
        base.FirstVisit(obj);
        var movie = PlayDialogMovie(MOVIE_FIRST_VISIT, MOVIE_DURATION_FIRST_VISIT, "05_first_visit.srt", "movie_voice/05_first_visit", new[]
                {
                    "movie_sound/05_first_visit",
                    "movie_music/05_first_visit"
                });
        movie.onFinish += () =>
             {
                 PlayInternoise("05/05_zone_main");
                 if (m_layerMask != null)
                 {
                     m_layerMask.gameObject.AddComponent<OpacityChanger>().Change(WINDOW_MASK_END_OPACITY, 1.00f, TIMER_WINDOW_MASK_ANIM_DURATION, ChangeType.StartToEnd);
                 }
                 else
                 {
                     AddTimer(TIMER_WINDOW_MASK_WAITING, (t) =>
                     {
                         m_layerMask = CreateSceneMask(m_zonePortalBlocker.globalPos, WINDOW_MASK_RADIUS, WINDOW_MASK_START_OPACITY);
                         m_layerMask.gameObject.AddComponent<OpacityChanger>().Change(WINDOW_MASK_END_OPACITY, 1.00f, TIMER_WINDOW_MASK_ANIM_DURATION, ChangeType.StartToEnd);
                     });
                 }
             };
    }

    /// <summary>
    /// The mask is only rebuilt while the cellar has not been tried; after that, revisits play just
    /// the ambient loop.
    /// </summary>
    protected override void Revisit(Scene scene)
    {
        base.Revisit(scene);

        PlayInternoise("05/05_zone_main");

        if (!GameState.Has(GS_CELLAR_TRIED))
        {
            AddTimer(TIMER_WINDOW_MASK_WAITING, (t) =>
            {
                m_layerMask = CreateSceneMask(m_zonePortalBlocker.globalPos, WINDOW_MASK_RADIUS, WINDOW_MASK_START_OPACITY);
                m_layerMask.gameObject.AddComponent<OpacityChanger>().Change(WINDOW_MASK_END_OPACITY, 1.00f, TIMER_WINDOW_MASK_ANIM_DURATION, ChangeType.StartToEnd);
            });
        }
    }


    protected override void ScrollLeftEndAction()
    {
        base.ScrollLeftEndAction();
        // Scroll ends count as tutorial actions only while the tutorial runs and the scroll step
        // exists.
        if (!Tutorial2.isComplete && step14 != null)
        {
            step14.OnElementAction(m_zoneScrolledLeft);
        }
    }

    protected override void ScrollRightEndAction()
    {
        base.ScrollRightEndAction();
        if (!Tutorial2.isComplete && step14 != null)
        {
            step14.OnElementAction(m_zoneScrolledRight);
        }
    }

#region attaching tips
    /// <summary>
    /// Builds and starts the scroll step (number 17) and the dress step (number 20). It returns
    /// early if the tutorial is already complete or no in-game panel exists. The menu and inventory
    /// buttons are added as allowed responders so they stay usable during the tutorial.
    /// </summary>
    private void AddTutorial()
    {
        if (Tutorial2.isComplete)
        {
            return;
        }

        var tutorial = Tutorial2.instance;

        if (IngamePanel.instance == null)
        {
            return;
        }


        scrolled = true;

        tutorial.availablesResponders.Add(IngamePanel.instance.menuButton);
        tutorial.availablesResponders.Add(InventoryPanel.instance.btnInventoryLocked);
        tutorial.availablesResponders.Add(InventoryPanel.instance.btnInventoryUnlocked);






        // The two arrows point 100 units in from each screen edge. The step is met through
        // m_zoneScrolledLeft or m_zoneScrolledRight, which the scroll-end overrides forward.
        step14 = new Tutorial2Step
        {
            number = 17,
            actionText = "05_scroll_action",
            text = "05_scroll",
            position = new Vector2(960f, 540f),
            scene = this,
            arrows = new List<Vector2>{ 
                new Vector2(UI.rightSide - 100, 540f), 
                new Vector2(UI.leftSide + 100, 540f)
            },
            availableObjects = new HashSet<Tutorial2Step.TutorialActionObject>
            {
                new Tutorial2Step.TutorialActionObject
                {
                    alredyUsed = false,
                    displayAction = Tutorial2Step.DisplayAction.None,
                    stepAction = Tutorial2Step.StepAction.None,
                    element = m_zoneScrolledLeft
                },
                new Tutorial2Step.TutorialActionObject
                {
                    alredyUsed = false,
                    displayAction = Tutorial2Step.DisplayAction.None,
                    stepAction = Tutorial2Step.StepAction.None,
                    element = m_zoneScrolledRight
                },
            },
        };

        step14.onStart += (step) =>
        {
            // While the step runs, the display is moved under the in-game panel; onFinish puts
            // back the parent and local position saved here.
            m_oldParent = tutorial.display.transform.parent;
            m_oldPosition = tutorial.display.transform.localPosition;
            tutorial.display.transform.parent = IngamePanel.instance.transform;
        };

        step14.onFinish += (step) =>
        {
            x = 0;
            tutorial.display.transform.parent = m_oldParent;
            tutorial.display.transform.localPosition = m_oldPosition;
        };


        var step16 = new Tutorial2Step
        {
            number = 20,
            actionText = "05_dress_action",
            text = "05_dress",
            position = new Vector2(UI.rightSide - 450, 450),
            scene = this,
            arrows = new List<Vector2> { new Vector2(UI.rightSide - 50, 100) },
            availableObjects = new HashSet<Tutorial2Step.TutorialActionObject>
            {
                new Tutorial2Step.TutorialActionObject
                {
                    alredyUsed = false,
                    displayAction = Tutorial2Step.DisplayAction.None,
                    stepAction = Tutorial2Step.StepAction.None,
                    element = IngamePanel.instance.dressingRegion
                }
            },
        };

        // Starting the dress step scrolls the scene back to 0.
        step16.onStart += (step) =>
        {
            ScrollTo(0);
        };

        // Clicks on the dressing region are forwarded to the dress step so it can register the
        // action.
        IngamePanel.instance.dressingRegion.onMouseClick += step16.OnElementAction;
        tutorial.RegisterTutorialStep(step14);
        tutorial.RegisterTutorialStep(step16);
        // Both steps are registered before Start, and the state check right after can revert to
        // step 20 if its conditions already hold.
        tutorial.Start(this);
        ValidateTutorialState();
    }

    private void ValidateTutorialState()
    {
        if (Tutorial2.isComplete)
        {
            return;
        }
        // Only at step 19: when both the hidden-object dressing scene and the note are done, it
        // calls RevertStep(20).
        if (Tutorial2.currentStep == 19)
        {
            if (DressingScene.IsComplete("05_under_house_ho") &&
                GameState.Has("05_zoom_ledder_note_found"))
            {
                Tutorial2.instance.RevertStep(20);
            }
        }
    }

    /// <summary>
    /// Returns the base hint if there is one. Otherwise it points at the dressing button while the
    /// fishman dressing is incomplete, and at the cellar portal once it is complete.
    /// </summary>
    public override Vector2? GlobalHintCandidate()
    {
        var hint = base.GlobalHintCandidate();
        if (!hint.HasValue && !DressingRoom.IsCompleteDressing("fishman"))
        {
            hint = IngamePanel.instance.DressingButtonPosition;
        }
        else if (!hint.HasValue)
        {
            hint = m_portal06Cellar.globalPos;
        }
        return hint;
    }
#endregion
}
