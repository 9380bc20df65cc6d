/*
 * Runs a zoomed quest scene as a fixed chain of clickable and tool-drop zones. Finishing each step
 * hides its zone and shows the next one, and the chain ends with the "12_medicine" tool being
 * added and a return to m_returnLocationID. Awake resets the animations and layers to a start pose
 * and hides every step zone; Start then registers each step's task. Each task callback has two
 * branches: one plays animations and sounds behind m_inputBlocker when the task is not yet
 * complete, and the other sets up the finished look at once when task.complete is already true.
 * GS_* keys record progress, GS_HOSE_ATTACHED decides whether the hose drag is wired at all,
 * DoUpdate drives the hose drag visuals each frame, and OnLeave undoes the needed-visit mark that
 * Start may set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Actions;

/// <summary>
/// Start wires the steps in this order: find tube, apply recipe, apply both powders, three green
/// and two blue spoon moves, green powder to retort, find and apply the retort, drag the hose, blue
/// powder to retort, swap mortar and scales, apply grass, grind yellow powder, fill the bottle, and
/// finally create the potion.
/// </summary>
public class Scene_12_zoom_alchemy_table_day : QuestScene {
    /// <summary>
    /// Most of these keys are set only in the branch that plays the animation, so a task restored
    /// as already complete leaves them as they were.
    /// </summary>
    public const string GS_RECIPT_WAS_OPENED = "12_zoom_alchemy_table_day_recipt_was_opened";
    public const string GS_GREEN_POWDER_MOVED_FIRST = "12_zoom_alchemy_table_day_green_powder_moved_first";
    public const string GS_GREEN_POWDER_MOVED_SECOND = "12_zoom_alchemy_table_day_green_powder_moved_second";
    public const string GS_GREEN_POWDER_MOVED_THIRD = "12_zoom_alchemy_table_day_green_powder_moved_third";
    public const string GS_BLUE_POWDER_MOVED_FIRST = "12_zoom_alchemy_table_day_blue_powder_moved_first";
    public const string GS_BLUE_POWDER_MOVED_SECOND = "12_zoom_alchemy_table_day_blue_powder_moved_second";
    public const string GS_GREEN_POWDER_MOVED_TO_RETORT = "12_zoom_alchemy_table_day_green_powder_moved_to_retort";
    public const string GS_HOSE_ATTACHED = "12_zoom_alchemy_table_day_hose_attached";
    /// <summary>
    /// This mini-quest flag is paired with m_zoneDragHose in Awake. It is set at start, cleared
    /// when the hot retort is applied (the same step that opens the hose zone), and set again once
    /// the hose is dropped on target.
    /// </summary>
    public const string GS_HOSE_ATTACHED_MQ = "12_zoom_alchemy_table_day_hose_attached_mg";
    public const string GS_BLUE_POWDER_MOVED_TO_RETORT = "12_zoom_alchemy_table_day_blue_powder_moved_to_retort";
    public const string GS_MORTAR_AND_SCALES_EXCHANGED = "12_zoom_alchemy_table_day_mortar_and_scales_exchanged";
    public const string GS_YELLOW_POWDER_CREATED = "12_zoom_alchemy_table_day_yellow_powder_created";
    public const string GS_BOTTLE_FULL = "12_zoom_alchemy_table_day_bottle_full";
    public const string GS_POTION_CREATED = "12_zoom_alchemy_table_day_potion_created";

    public const float HOSE_NORMAL_Z = -144f;
    /// <summary>
    /// This z is applied to the hose every frame while it is dragged; -998 is one unit off the
    /// input blocker's z of -999 set in Awake.
    /// </summary>
    public const float HOSE_IN_DRAG_Z = -998f;
    /// <summary>
    /// This is the distance over which the hose shadow fades: at 0 the shadow is fully opaque, and
    /// at 50 or more it is invisible (see UpdateHoseInDrag).
    /// </summary>
    public const float HOSE_SHADOW_VISIBLE_RADIUS = 50f;
    /// <summary>
    /// This is the largest distance between the dropped hose and m_hoseTargetPosition that still
    /// counts as attached. At 400.0 the hose attaches; at 400.1 it is rejected and the drag zone is
    /// shown again.
    /// </summary>
    public const float HOSE_TARGET_RADIUS = 400f;
    /// <summary>
    /// This many seconds are used for both LocalMoveTo moves in the mortar-and-scales swap, and
    /// again for the timer that releases the input blocker, so input returns when the moves end.
    /// </summary>
    public const float TIME_TO_EXCHANGE_MORTAR_AND_SCALES = 0.25f;

    /// <summary>
    /// SetStartAnimationState puts m_animApplyHerb here. The swap step later moves it to
    /// AnimApplyHerbEndPos, which drops y from 714 to 540 and z from -120 to -479.
    /// </summary>
    private Vector3 AnimApplyHerbStartPos {
        get { return new Vector3 (960, 714, -120); }
    }

    private Vector3 AnimApplyHerbEndPos {
        get { return new Vector3 (960, 540, -479); }
    }

    /// <summary>
    /// The swap step takes m_layerBluePowderToRetortScales to this local position, either through a
    /// LocalMoveTo or, on restore, by direct assignment.
    /// </summary>
    private Vector3 LayerBluePowderToRetortScalesEndPos {
        get { return new Vector3 (41, 162, 200); }
    }

    [SerializeField] ActiveZone m_portalBack;
    [SerializeField] ActiveZone m_zoneApplyGrass;
    [SerializeField] ActiveZone m_zoneApplyPowder;
    [SerializeField] ActiveZone m_zoneApplyGreenRetortHot;
    [SerializeField] ActiveZone m_zoneApplyRecipt;
    [SerializeField] ActiveZone m_zoneCreatePotion;
    [SerializeField] ActiveZone m_zoneCreateYellowPowder;
    [SerializeField] ActiveZone m_zoneDragHose;
    [SerializeField] ActiveZone m_zoneExchangeMortarAndScales;
    [SerializeField] ActiveZone m_zoneFillBottle;
    [SerializeField] ActiveZone m_zoneFindGreenRetort;
    [SerializeField] ActiveZone m_zoneFindTube;
    [SerializeField] ActiveZone m_zoneHideRecipt;
    [SerializeField] ActiveZone m_zoneMoveBluePowder1;
    [SerializeField] ActiveZone m_zoneMoveBluePowder2;
    [SerializeField] ActiveZone m_zoneMoveBluePowderToRetort;
    [SerializeField] ActiveZone m_zoneMoveGreenPowder1;
    [SerializeField] ActiveZone m_zoneMoveGreenPowder2;
    [SerializeField] ActiveZone m_zoneMoveGreenPowder3;
    [SerializeField] ActiveZone m_zoneMoveGreenPowderToRetort;
    [SerializeField] ActiveZone m_zoneOpenRecipt;
    [SerializeField] ActiveZone m_zoneOpenReciptFirst;
    [SerializeField] ActiveZone m_zoneTipReciptWasNoOpened;
    [SerializeField] CompositionSequence m_animApplyHerb;
    [SerializeField] CompositionSequence m_animApplyingOfYellowPowder;
    [SerializeField] CompositionSequence m_animBluePowder1;
    [SerializeField] CompositionSequence m_animBluePowder2;
    [SerializeField] CompositionSequence m_animBluePowderPile1;
    [SerializeField] CompositionSequence m_animBluePowderPile2;
    [SerializeField] CompositionSequence m_animBluePowderToRetort;
    [SerializeField] CompositionSequence m_animBlueSteamMigration;
    [SerializeField] CompositionSequence m_animFillingOfBottle;
    [SerializeField] CompositionSequence m_animGreenBoiledRetortInsert;
    [SerializeField] CompositionSequence m_animGreenLiquidBoilingIdle;
    [SerializeField] CompositionSequence m_animGreenPowder1;
    [SerializeField] CompositionSequence m_animGreenPowder2;
    [SerializeField] CompositionSequence m_animGreenPowder3;
    [SerializeField] CompositionSequence m_animGreenPowderPile1;
    [SerializeField] CompositionSequence m_animGreenPowderPile2;
    [SerializeField] CompositionSequence m_animGreenPowderPile3;
    [SerializeField] CompositionSequence m_animGreenPowderToRetort;
    [SerializeField] CompositionSequence m_animHoseInput;
    [SerializeField] CompositionSequence m_animLeavesGrinding;
    [SerializeField] CompositionSequence m_animPaperBig;
    [SerializeField] CompositionSequence m_animPaperInput;
    [SerializeField] CompositionSequence m_animPaperOpening;
    [SerializeField] CompositionSequence m_animRightLiquid;
    [SerializeField] CompositionSequence m_animRightLiquidIdle;
    [SerializeField] CompositionSequence m_layerGreenPowder1Spoon;
    [SerializeField] CompositionSequence m_layerGreenPowderToRetortScales;
    [SerializeField] CompositionSequence m_layerGreenPowderPile1Spoon;
    [SerializeField] CompositionSequence m_layerGreenPowderPile2Spoon;
    [SerializeField] CompositionSequence m_layerGreenPowderPile3Spoon;
    [SerializeField] Sprite m_layerBluePowderPile1Spoon;
    [SerializeField] CompositionSequence m_layerBluePowderPile2Spoon;
    [SerializeField] CompositionSequence m_layerBluePowderToRetortScales;
    [SerializeField] Sprite m_layerHose;
    [SerializeField] Sprite m_layerHoseShadow;
    [SerializeField] Sprite m_layerBottleMask11;
    [SerializeField] Sprite m_layerLeftTripodCork;
    [SerializeField] Sprite m_layerRetortLeft;
    [SerializeField] Sprite m_layerTripod1Part;
    [SerializeField] Sprite m_layerTripodLeft2;
    [SerializeField] Sprite m_layerTripodLeftShadow;
    [SerializeField] CompositionSequence m_layerFinalBottle;
    [SerializeField] Sprite m_layerFillingOfBottleTripod;
    [SerializeField] Sprite m_layerGreenSmoke;
    [SerializeField] Sprite m_layerTube;
    [SerializeField] CompositionSequence m_layerEmptyBottle;
    [SerializeField] Sprite m_layerGreenPowder;
    [SerializeField] Sprite m_layerGreenPowderShadow;
    [SerializeField] Sprite m_layerBluePowder;
    [SerializeField] Sprite m_layerBluePowderShadow;
    /// <summary>
    /// The dropped hose's global position is measured against this anchor's global position.
    /// </summary>
    [SerializeField] GameElement m_hoseTargetPosition;

    /// <summary>
    /// This is true only between grabbing the hose and the drop or abort callback. UpdateHoseInDrag
    /// reads it to choose between fading the shadow and setting the resting look.
    /// </summary>
    bool m_hoseInDrag = false;
    /// <summary>
    /// Start sets this only when it is this scene that marked the lab scene as needing a visit, so
    /// OnLeave clears that mark and no other.
    /// </summary>
    bool m_isNeedVisitMainScene;

    /// <summary>
    /// Puts the scene into its untouched look before Start wires the tasks. The zones hidden here
    /// are shown again one at a time by the task callbacks.
    /// </summary>
    public override void Awake() {
        base.Awake();

        // The flag starts set, so the hose zone's registered mini-quest flag stays present until
        // the hot retort is applied later in the chain.
        GameState.Set(GS_HOSE_ATTACHED_MQ);
        GlobalHint.RegisterMiniQuestInfo(this.name, m_zoneDragHose.name, GS_HOSE_ATTACHED_MQ, false);

        // This must run before any task callback. Restored tasks in Start only show or rewind the
        // layers they need and rely on everything else already being stopped and hidden here.
        SetStartAnimationState();
        CreateLevelLink(m_portalBack, "12_alchemy_lab_day", true, Cursor.Type.MoveDown);

        m_zoneOpenRecipt.Hide();
        m_zoneHideRecipt.Hide();
        // The blocker gets a fixed z of -999, and HOSE_IN_DRAG_Z is set one unit away from it.
        m_inputBlocker.z = -999;
        m_zoneApplyRecipt.Hide();
        m_zoneApplyPowder.Hide();
        m_zoneMoveGreenPowder1.Hide();
        m_zoneMoveGreenPowder2.Hide();
        m_zoneMoveGreenPowder3.Hide();
        m_zoneTipReciptWasNoOpened.Hide();
        m_zoneOpenReciptFirst.Hide();
        m_zoneMoveBluePowder1.Hide();
        m_zoneMoveBluePowder2.Hide();
        m_zoneMoveGreenPowderToRetort.Hide();
        m_zoneFindGreenRetort.Hide();
        m_zoneApplyGreenRetortHot.Hide();
        m_zoneDragHose.Hide();
        m_zoneMoveBluePowderToRetort.Hide();
        m_zoneExchangeMortarAndScales.Hide();
        m_zoneApplyGrass.Hide();
        m_zoneCreateYellowPowder.Hide();
        m_zoneFillBottle.Hide();
        m_zoneCreatePotion.Hide();
    }

    public override void Start() {
        base.Start();

        // If the lab scene is not already marked as needing a visit, this scene marks it and
        // remembers doing so in m_isNeedVisitMainScene.
        if (!IsSceneNeededVisit("12_alchemy_lab_day")) {
            m_isNeedVisitMainScene = true;
            SetNeedToVisitScene ("12_alchemy_lab_day");
        }

        // Finding the tube opens the recipe drop zone, which is the next step in the chain.
        AddFindToolTask("12_test_tube", m_layerTube.gameObject, m_zoneFindTube, delegate(Task task) {
            m_zoneApplyRecipt.Show();
        });

        // Applying the recipe reveals the recipe-opening zones and the powder drop zone at the
        // same moment, so the powder step can be done before or after the recipe is read.
        AddApplyToolTask("14_recipe", m_zoneApplyRecipt, delegate(Task task) {
            m_zoneApplyRecipt.Hide();
            // While the drop animation plays, the tip zone and m_zoneOpenReciptFirst are shown;
            // when it ends they are hidden and m_zoneOpenRecipt is exposed instead.
            m_zoneTipReciptWasNoOpened.Show();
            m_zoneOpenReciptFirst.Show();
            m_zoneApplyPowder.Show();
            if (!task.complete) {
                m_inputBlocker.Show();
                PlayAnimWithSound(m_animPaperInput, m_sounds["apply_recipt"]).onFinish += delegate(CompositionSequence anim) {
                    m_inputBlocker.Hide();
                    m_zoneOpenReciptFirst.Hide();
                    m_zoneTipReciptWasNoOpened.Hide();
                    m_zoneOpenRecipt.Show();
                    // The recipe opens automatically only when SetIfNot returns true for
                    // GS_RECIPT_WAS_OPENED. Otherwise only the click trigger below is added.
                    if (GameState.SetIfNot(GS_RECIPT_WAS_OPENED)) {
                        OpenReciptAction(m_zoneOpenRecipt);
                    }
                    AddTrigger(m_zoneOpenRecipt, OpenReciptAction, Cursor.Type.HandAnimated);
                };
            }
            else {
                // This is the restore path for a recipe that was already applied. It makes the
                // same zone changes as the end of the animation, but the paper sequence is shown
                // and set with Rewind(true) rather than played.
                m_animPaperInput.Show();
                m_animPaperInput.Rewind(true);
                m_zoneOpenReciptFirst.Hide();
                m_zoneTipReciptWasNoOpened.Hide();
                m_zoneOpenRecipt.Show();
                if (GameState.SetIfNot(GS_RECIPT_WAS_OPENED)) {
                    OpenReciptAction(m_zoneOpenRecipt);
                }
                AddTrigger(m_zoneOpenRecipt, OpenReciptAction, Cursor.Type.HandAnimated);
            }
        }, "12_mg_alchemy_1_on_recipe_applying_zone");

        ShowTipOnClick(m_zoneTipReciptWasNoOpened, new string[] {"12_mg_alchemy_on_location_click"});

        // Closing the recipe plays the big-paper sequence backwards and swaps the hide zone back
        // to the open zone.
        AddTrigger(m_zoneHideRecipt, delegate(MouseResponder resp) {
            m_zoneHideRecipt.Hide();
            m_zoneOpenRecipt.Show();
            m_inputBlocker.Show();
            PlaySound(m_sounds["hide_recipt"]);
            m_animPaperBig.PlayBackwards();
            m_animPaperBig.onFinish += delegate(CompositionSequence anim) {
                // Clearing the handler list stops this close handler from firing again when
                // OpenReciptAction plays the same sequence forward. Without it, handlers would
                // pile up on every open/close cycle.
                m_animPaperBig.onFinish = null;
                m_inputBlocker.Hide();
                m_animPaperBig.Hide();
                m_animPaperInput.Show();
            };
        });

        // The two dust tasks share m_zoneApplyPowder. Each one shows its own piles and powder
        // layers and hides the spoon layers that those piles use later.
        ApplyToolTask first = AddApplyToolTask("12_mineral_dust_first", m_zoneApplyPowder, delegate(Task task) {
            m_animGreenPowderPile1.Show();
            m_animGreenPowderPile2.Show();
            m_animGreenPowderPile3.Show();
            m_layerGreenPowderPile1Spoon.Hide();
            m_layerGreenPowderPile2Spoon.Hide();
            m_layerGreenPowderPile3Spoon.Hide();
            m_layerGreenPowderShadow.Show();
            m_layerGreenPowder.Show();
            if (!task.complete) {
                PlaySound(m_sounds["apply_powder"]);
            }
        }, "12_mg_alchemist_on_apply_powder_zone");
        first.onWrongTool = OnWrongPowder;

        ApplyToolTask second = AddApplyToolTask("12_mineral_dust_second", m_zoneApplyPowder, delegate(Task task) {
            m_animBluePowderPile1.Show();
            m_animBluePowderPile2.Show();
            m_layerBluePowderPile1Spoon.Hide();
            m_layerBluePowderPile2Spoon.Hide();
            m_layerBluePowder.Show();
            m_layerBluePowderShadow.Show();
            if (!task.complete) {
                PlaySound(m_sounds["apply_powder"]);
            }
        }, "12_mg_alchemist_on_apply_powder_zone");
        second.onWrongTool = OnWrongPowder;

        // The composite completes only when both dust tasks are done, in either order, and only
        // then does it open the first spoon step.
        Task both = MakeCompositeTask(first.name + second.name, first, second);
        both.onComplete += delegate(Task task) {
            m_zoneApplyPowder.Hide();
            m_zoneMoveGreenPowder1.Show();
        };

        // Every spoon step follows one pattern. It hides its own zone and shows the next one. When
        // the step is new, it blocks input, plays the take-from-pile animation and then the scale
        // animation, and unblocks input when the last one ends.
        AddTriggerTask(m_zoneMoveGreenPowder1, delegate(Task task) {
            m_zoneMoveGreenPowder1.Hide();
            m_zoneMoveGreenPowder2.Show();
            if (!task.complete) {
                GameState.Set(GS_GREEN_POWDER_MOVED_FIRST);
                m_inputBlocker.Show();
                m_layerGreenPowderPile1Spoon.Show();
                PlayAnimWithSound(m_animGreenPowderPile1, m_sounds["take_powder"]).onFinish += delegate(CompositionSequence anim) {
                    m_animGreenPowderPile1.Hide();
                    // m_layerGreenPowder1Spoon is visible only while the first scale animation
                    // plays and is hidden when that animation ends.
                    m_layerGreenPowder1Spoon.Show();
                    PlaySound(m_sounds["change_scales"]);
                    PlayAnimWithSound(m_animGreenPowder1, m_sounds["apply_powder_to_scales"]).onFinish += delegate(CompositionSequence applyAnim) {
                        m_layerGreenPowder1Spoon.Hide();
                        m_inputBlocker.Hide();
                    };
                };
            }
            else {
                // On restore, the first scale sequence stays visible, because
                // SetStartAnimationState only stopped it, and it is rewound rather than played.
                m_animGreenPowderPile1.Hide();
                m_animGreenPowder1.Rewind(true);
            }
        }, Cursor.Type.HandAnimated);

        AddTriggerTask(m_zoneMoveGreenPowder2, delegate(Task task) {
            m_zoneMoveGreenPowder2.Hide();
            m_zoneMoveGreenPowder3.Show();
            if (!task.complete) {
                GameState.Set(GS_GREEN_POWDER_MOVED_SECOND);
                m_inputBlocker.Show();
                m_layerGreenPowderPile2Spoon.Show();
                PlayAnimWithSound(m_animGreenPowderPile2, m_sounds["take_powder"]).onFinish += delegate(CompositionSequence anim) {
                    m_animGreenPowderPile2.Hide();
                    // The previous step's scale sequence is hidden before the next one plays, so
                    // only one scale state shows at a time; the later spoon steps repeat this.
                    m_animGreenPowder1.Hide();
                    PlaySound(m_sounds["change_scales"]);
                    PlayAnimWithSound(m_animGreenPowder2, m_sounds["apply_powder_to_scales"]).onFinish += delegate(CompositionSequence applyAnim) {
                        m_inputBlocker.Hide();
                    };
                };
            }
            else {
                m_animGreenPowderPile2.Hide();
                m_animGreenPowder1.Hide();
                m_animGreenPowder2.Show();
                m_animGreenPowder2.Rewind(true);
            }
        }, Cursor.Type.HandAnimated);

        AddTriggerTask(m_zoneMoveGreenPowder3, delegate(Task task) {
            m_zoneMoveGreenPowder3.Hide();
            m_zoneMoveBluePowder1.Show();
            if (!task.complete) {
                GameState.Set(GS_GREEN_POWDER_MOVED_THIRD);
                m_inputBlocker.Show();
                m_layerGreenPowderPile3Spoon.Show();
                PlayAnimWithSound(m_animGreenPowderPile3, m_sounds["take_powder"]).onFinish += delegate(CompositionSequence anim) {
                    m_animGreenPowderPile3.Hide();
                    m_animGreenPowder2.Hide();
                    PlaySound(m_sounds["change_scales"]);
                    PlayAnimWithSound(m_animGreenPowder3, m_sounds["apply_powder_to_scales"]).onFinish += delegate(CompositionSequence applyAnim) {
                        m_inputBlocker.Hide();
                    };
                };
            }
            else {
                m_animGreenPowderPile3.Hide();
                m_animGreenPowder2.Hide();
                m_animGreenPowder3.Show();
                m_animGreenPowder3.Rewind(true);
            }
        }, Cursor.Type.HandAnimated);

        AddTriggerTask(m_zoneMoveBluePowder1, delegate(Task task) {
            m_zoneMoveBluePowder1.Hide();
            m_zoneMoveBluePowder2.Show();
            if (!task.complete) {
                GameState.Set(GS_BLUE_POWDER_MOVED_FIRST);
                m_inputBlocker.Show();
                m_layerBluePowderPile1Spoon.Show();
                PlayAnimWithSound(m_animBluePowderPile1, m_sounds["take_powder"]).onFinish += delegate(CompositionSequence anim) {
                    m_animBluePowderPile1.Hide();
                    m_animGreenPowder3.Hide();
                    PlaySound(m_sounds["change_scales"]);
                    PlayAnimWithSound(m_animBluePowder1, m_sounds["apply_powder_to_scales"]).onFinish += delegate(CompositionSequence applyAnim) {
                        m_inputBlocker.Hide();
                    };
                };
            }
            else {
                m_animBluePowderPile1.Hide();
                m_animGreenPowder3.Hide();
                m_animBluePowder1.Show();
                m_animBluePowder1.Rewind(true);
            }
        }, Cursor.Type.HandAnimated);

        AddTriggerTask(m_zoneMoveBluePowder2, delegate(Task task) {
            m_zoneMoveBluePowder2.Hide();
            // The fifth and last spoon move opens the green-powder-to-retort zone.
            m_zoneMoveGreenPowderToRetort.Show();
            if (!task.complete) {
                GameState.Set(GS_BLUE_POWDER_MOVED_SECOND);
                m_inputBlocker.Show();
                m_layerBluePowderPile2Spoon.Show();
                PlayAnimWithSound(m_animBluePowderPile2, m_sounds["take_powder"]).onFinish += delegate(CompositionSequence anim) {
                    m_animBluePowderPile2.Hide();
                    m_animBluePowder1.Hide();
                    PlaySound(m_sounds["change_scales"]);
                    PlayAnimWithSound(m_animBluePowder2, m_sounds["apply_powder_to_scales"]).onFinish += delegate(CompositionSequence applyAnim) {
                        m_inputBlocker.Hide();
                    };
                };
            }
            else {
                m_animBluePowderPile2.Hide();
                m_animBluePowder1.Hide();
                m_animBluePowder2.Show();
                m_animBluePowder2.Rewind(true);
            }
        }, Cursor.Type.HandAnimated);

        // This hides the last blue scale sequence. m_animGreenPowderToRetort was only stopped in
        // SetStartAnimationState, so it stays visible until the green retort is found.
        AddTriggerTask(m_zoneMoveGreenPowderToRetort, delegate(Task task) {
            m_zoneMoveGreenPowderToRetort.Hide();
            m_zoneFindGreenRetort.Show();
            if (!task.complete) {
                GameState.Set(GS_GREEN_POWDER_MOVED_TO_RETORT);
                m_inputBlocker.Show();
                m_animBluePowder2.Hide();
                m_layerGreenPowderToRetortScales.Show();
                PlaySound(m_sounds["change_scales"]);
                PlayAnimWithSound(m_animGreenPowderToRetort, m_sounds["move_green_powder_to_retort"]).onFinish += delegate(CompositionSequence anim) {
                    m_inputBlocker.Hide();
                };
            }
            else {
                m_animBluePowder2.Hide();
                m_layerGreenPowderToRetortScales.Show();
                m_animGreenPowderToRetort.Rewind(true);
            }
        }, Cursor.Type.HandAnimated);

        // Finding the green retort hides the powder-to-retort sequence, shows the retort-insert
        // sequence and opens the hot-retort drop zone.
        AddFindToolTask("12_green_retort", m_zoneFindGreenRetort, delegate(Task task) {
            m_animGreenPowderToRetort.Hide();
            m_animGreenBoiledRetortInsert.Show();
            m_zoneApplyGreenRetortHot.Show();
            m_layerBluePowderToRetortScales.Hide();
            m_layerBluePowderToRetortScales.Show();
        });

        // Applying the hot retort opens the hose step and clears GS_HOSE_ATTACHED_MQ. The boiling
        // idle loop (third argument true) starts after the insert animation, or at once on
        // restore.
        AddApplyToolTask("12_green_retort_hot", m_zoneApplyGreenRetortHot, delegate(Task task) {
            m_zoneApplyGreenRetortHot.Hide();
            m_zoneDragHose.Show();
            GameState.Set(GS_HOSE_ATTACHED_MQ, false);
            if (!task.complete) {
                m_inputBlocker.Show();
                PlayAnimWithSound(m_animGreenBoiledRetortInsert, m_sounds["apply_boiled_retort"]).onFinish += delegate(CompositionSequence anim) {
                    m_inputBlocker.Hide();
                    m_animGreenBoiledRetortInsert.Hide();
                    PlayAnimWithSound(m_animGreenLiquidBoilingIdle, m_sounds["boiled_retort_idle"], true);
                };
            }
            else {
                m_animGreenBoiledRetortInsert.Hide();
                PlayAnimWithSound(m_animGreenLiquidBoilingIdle, m_sounds["boiled_retort_idle"], true);
            }
        }, "12_mg_alchemy_1_on_retort_applying_zone");

        // The drag trigger is registered only while GS_HOSE_ATTACHED is absent. Once the flag is
        // set, the else branch rebuilds the attached look without any drag.
        if (!GameState.Has(GS_HOSE_ATTACHED)) {
            AddTrigger(m_zoneDragHose, delegate(MouseResponder resp) {
                m_zoneDragHose.Hide();
                m_hoseInDrag = true;
                // DragItem receives a drop callback, which returns whether the drop is kept, and
                // an abort callback. Both reset m_hoseInDrag so that UpdateHoseInDrag stops fading
                // the shadow.
                DragItem(m_layerHose, delegate(Vector2 v2) {
                    m_hoseInDrag = false;
                    // A drop farther than HOSE_TARGET_RADIUS from the target shows the zone again
                    // and returns false, so the hose can be grabbed again.
                    if (Vector2.Distance(m_hoseTargetPosition.globalPos, m_layerHose.globalPos) > HOSE_TARGET_RADIUS) {
                        m_zoneDragHose.Show();
                        return false;
                    }
                    // A kept drop sets both hose flags, opens the blue-powder-to-retort step and
                    // plays the liquid transfer, then loops its idle once the transfer finishes.
                    GameState.Set(GS_HOSE_ATTACHED);
                    GameState.Set(GS_HOSE_ATTACHED_MQ);
                    m_zoneMoveBluePowderToRetort.Show();
                    m_inputBlocker.Show();
                    PlaySound(m_sounds["attach_hose"]);
                    m_layerGreenSmoke.Hide();
                    m_animHoseInput.Show();
                    m_animHoseInput.Rewind(true);
                    PlayAnimWithSound(m_animRightLiquid, m_sounds["right_liquid"]).onFinish += delegate(CompositionSequence anim) {
                        m_animRightLiquid.Hide();
                        PlayAnimWithSound(m_animRightLiquidIdle, m_sounds["right_liquid_idle"], true);
                        m_inputBlocker.Hide();
                    };
                    return true;
                }, delegate(Vector2 abortV2) {
                    m_hoseInDrag = false;
                });
            }, Cursor.Type.HandAnimated, true);
        }
        else {
            // This restores an attached hose to the same end state as a successful drop, without
            // the transfer animation or the attach sound.
            m_zoneDragHose.Hide();
            m_zoneMoveBluePowderToRetort.Show();
            m_animRightLiquid.Hide();
            PlayAnimWithSound(m_animRightLiquidIdle, m_sounds["right_liquid_idle"], true);
            m_layerGreenSmoke.Hide();
            m_animHoseInput.Show();
            m_animHoseInput.Rewind(true);
        }

        // Moving the blue powder stops the right-liquid idle sound and hides the green boiling
        // idle at once. The boiled-retort sound and the hose are removed only after the pour, and
        // the steam migration follows.
        AddTriggerTask(m_zoneMoveBluePowderToRetort, delegate(Task task) {
            m_zoneMoveBluePowderToRetort.Hide();
            m_zoneExchangeMortarAndScales.Show();
            StopSound(m_sounds["right_liquid_idle"]);
            m_animGreenLiquidBoilingIdle.Hide();
            if (!task.complete) {
                m_inputBlocker.Show();
                PlaySound(m_sounds["change_scales"]);
                PlayAnimWithSound(m_animBluePowderToRetort, m_sounds["move_blue_powder_to_retort"]).onFinish += delegate(CompositionSequence anum) {
                    StopSound(m_sounds["boiled_retort_idle"]);
                    m_animRightLiquidIdle.Hide();
                    m_animBluePowderToRetort.Hide();
                    m_layerBluePowderToRetortScales.Hide();
                    m_layerBluePowderToRetortScales.Show();
                    m_animHoseInput.Hide();
                    m_layerGreenSmoke.Hide();
                    PlayAnimWithSound(m_animBlueSteamMigration, m_sounds["blue_steam_migration"]).onFinish += delegate(CompositionSequence anim) {
                        m_inputBlocker.Hide();
                    };
                };
            }
            else {
                StopSound(m_sounds["boiled_retort_idle"]);
                m_animRightLiquidIdle.Hide();
                m_layerGreenSmoke.Hide();
                m_animHoseInput.Hide();
                m_animBluePowderToRetort.Rewind(true);
                m_animBluePowderToRetort.Hide();
                m_layerBluePowderToRetortScales.Hide();
                m_layerBluePowderToRetortScales.Show();
                m_animBlueSteamMigration.Show();
                m_animBlueSteamMigration.Rewind(true);
            }
        }, Cursor.Type.HandAnimated);

        // Swaps two objects' positions over TIME_TO_EXCHANGE_MORTAR_AND_SCALES, and a timer of
        // equal length releases input as the moves end.
        AddTriggerTask(m_zoneExchangeMortarAndScales, delegate(Task task) {
            m_zoneExchangeMortarAndScales.Hide();
            m_zoneApplyGrass.Show();
            if (!task.complete) {
                m_inputBlocker.Show();
                GameState.Set(GS_MORTAR_AND_SCALES_EXCHANGED);
                m_animApplyHerb.RunAction(LocalMoveTo.Create(TIME_TO_EXCHANGE_MORTAR_AND_SCALES, AnimApplyHerbEndPos));
                m_layerBluePowderToRetortScales.RunAction(LocalMoveTo.Create(TIME_TO_EXCHANGE_MORTAR_AND_SCALES, LayerBluePowderToRetortScalesEndPos));
                AddTimer(TIME_TO_EXCHANGE_MORTAR_AND_SCALES, delegate(Timer t) {
                    m_inputBlocker.Hide();
                });
            }
            else {
                // On restore the end positions are set directly, because the LocalMoveTo actions
                // run only on the first pass.
                m_animApplyHerb.transform.localPosition = AnimApplyHerbEndPos;
                m_layerBluePowderToRetortScales.transform.localPosition = LayerBluePowderToRetortScalesEndPos;
            }
        }, Cursor.Type.HandAnimated);

        // The grass is applied by playing m_animApplyHerb at its swapped position; on restore it
        // is rewound instead.
        AddApplyToolTask("12_pouch_grass", m_zoneApplyGrass, delegate(Task task) {
            m_zoneApplyGrass.Hide();
            m_zoneCreateYellowPowder.Show();
            if (!task.complete) {
                m_inputBlocker.Show();
                PlayAnimWithSound(m_animApplyHerb, m_sounds["apply_herb"]).onFinish += delegate(CompositionSequence anim) {
                    m_inputBlocker.Hide();
                };
            }
            else {
                m_animApplyHerb.Rewind(true);
            }
        }, "12_mg_alchemist_on_apply_grass_zone");

        // Grinding hides the herb sequence and opens the bottle step.
        AddTriggerTask(m_zoneCreateYellowPowder, delegate(Task task) {
            m_zoneCreateYellowPowder.Hide();
            m_zoneFillBottle.Show();
            m_animApplyHerb.Hide();
            if (!task.complete) {
                GameState.Set(GS_YELLOW_POWDER_CREATED);
                m_inputBlocker.Show();
                PlayAnimWithSound(m_animLeavesGrinding, m_sounds["creating_of_yellow_powder"]).onFinish += delegate(CompositionSequence anim) {
                    m_inputBlocker.Hide();
                };
            }
            else {
                m_animLeavesGrinding.Show();
                m_animLeavesGrinding.Rewind(true);
            }
        }, Cursor.Type.HandAnimated);

        // The tripod, retort and bottle layers are shown in both branches, so a restore has the
        // same static look as a fresh run.
        AddTriggerTask(m_zoneFillBottle, delegate(Task task) {
            m_zoneFillBottle.Hide();
            m_zoneCreatePotion.Show();
            m_animBlueSteamMigration.Hide();
            m_layerBottleMask11.Show();
            m_layerLeftTripodCork.Show();
            m_layerRetortLeft.Show();
            m_layerTripod1Part.Show();
            m_layerTripodLeft2.Show();
            m_layerTripodLeftShadow.Show();
            if (!task.complete) {
                GameState.Set(GS_BOTTLE_FULL);
                m_inputBlocker.Show();
                PlayAnimWithSound(m_animFillingOfBottle, m_sounds["filling_bottle"]).onFinish += delegate(CompositionSequence anim) {
                    m_inputBlocker.Hide();
                };
                m_layerFillingOfBottleTripod.Show();
            }
            else {
                m_animFillingOfBottle.Show();
                m_animFillingOfBottle.Rewind(true);
            }
        }, Cursor.Type.HandAnimated);

        // In the final step the medicine tool is added after the powder animation ends, or at once
        // on restore.
        AddTriggerTask(m_zoneCreatePotion, delegate(Task task) {
            m_zoneCreatePotion.Hide();
            m_animFillingOfBottle.Hide();
            if (!task.complete) {
                GameState.Set(GS_POTION_CREATED);
                PlayAnimWithSound(m_animApplyingOfYellowPowder, m_sounds["apply_yellow_powder"]).onFinish += delegate(CompositionSequence anim) {
                    TryToAddPotionTool();
                };
            }
            else {
                m_animApplyingOfYellowPowder.Show();
                m_animApplyingOfYellowPowder.Rewind(true);
                TryToAddPotionTool();
            }
        }, Cursor.Type.HandAnimated);
    }

    /// <summary>
    /// Both the trigger and the automatic first opening in Start use this. It swaps the open zone
    /// for the hide zone and plays the big paper while input is blocked.
    /// </summary>
    private void OpenReciptAction(MouseResponder resp) {
        m_zoneOpenRecipt.Hide();
        m_zoneHideRecipt.Show();
        m_inputBlocker.Show();
        m_animPaperInput.Hide();
        PlayAnimWithSound(m_animPaperBig, m_sounds["recipt_opening"]).onFinish += delegate(CompositionSequence anim) {
            // Nulling the list keeps the handler one-shot, matching the close handler in Start.
            m_animPaperBig.onFinish = null;
            m_inputBlocker.Hide();
        };
    }

    /// <summary>
    /// Stops and hides nearly every sequence. m_animApplyHerb, m_animGreenPowder1,
    /// m_animGreenPowderToRetort and m_animRightLiquid are only stopped here and stay visible.
    /// m_animApplyHerb is also moved to its start position, which the swap step later changes.
    /// </summary>
    private void SetStartAnimationState() {
        m_animApplyHerb.Stop();
        m_animApplyHerb.transform.localPosition = AnimApplyHerbStartPos;
        m_animApplyingOfYellowPowder.StopAndHide();
        m_animBluePowder1.StopAndHide();
        m_animBluePowder2.StopAndHide();
        m_animBluePowderPile1.StopAndHide();
        m_animBluePowderPile2.StopAndHide();
        m_animBlueSteamMigration.StopAndHide();
        m_animFillingOfBottle.StopAndHide();
        m_animGreenBoiledRetortInsert.StopAndHide();
        m_animGreenLiquidBoilingIdle.StopAndHide();
        m_animGreenPowder1.Stop();
        m_animGreenPowder2.StopAndHide();
        m_animGreenPowder3.StopAndHide();
        m_animGreenPowderPile1.StopAndHide();
        m_animGreenPowderPile2.StopAndHide();
        m_animGreenPowderPile3.StopAndHide();
        m_animGreenPowderToRetort.Stop();
        m_animHoseInput.StopAndHide();
        m_animLeavesGrinding.StopAndHide();
        m_animPaperBig.StopAndHide();
        m_animPaperInput.StopAndHide();
        m_animPaperOpening.StopAndHide();
        m_animRightLiquid.Stop();
        m_animRightLiquidIdle.Hide();
        m_animBluePowderToRetort.StopAndHide();
        m_layerGreenPowder1Spoon.Hide();
        m_layerGreenPowderToRetortScales.Hide();
        m_layerEmptyBottle.Hide();
        m_layerEmptyBottle.Show();
        m_layerGreenPowderShadow.Hide();
        m_layerGreenPowder.Hide();
        m_layerBluePowder.Hide();
        m_layerBluePowderShadow.Hide();
    }

    /// <summary>
    /// A hint from the base class takes priority. Without one, the hint points at the drag zone
    /// while the hose is unattached, and otherwise at the exit portal, recording that a transition
    /// was hinted and which portal it was.
    /// </summary>
    public override Vector2? GlobalHintCandidate() {
        Vector2? v2 = base.GlobalHintCandidate();
        if (!v2.HasValue) {
            if (!GameState.Has(GS_HOSE_ATTACHED)) {
                return m_zoneDragHose.globalPos;
            }
            v2 = m_portalBack.globalPos;
            GameState.Set("is_transition_hinted");
            GameState.Set("is_portal_hinted", m_portalBack.name);
        }
        return v2;
    }

    /// <summary>
    /// The hose visuals are updated only after the "12_green_retort_hot" tool has been used, which
    /// is the same step that opens the hose zone.
    /// </summary>
    public override void DoUpdate(float timeDelta) {
        base.DoUpdate(timeDelta);
        if (Tools.AlreadyBeenUsed("12_green_retort_hot")) {
            UpdateHoseInDrag();
        }
    }

    private void UpdateHoseInDrag() {
        if (m_hoseInDrag) {
            float distance = Vector2.Distance(m_layerHose.globalPos, m_layerHoseShadow.globalPos);
            // Opacity is (50 minus the clamped distance) / 50. For a hose 20 units from its shadow
            // that gives (50 - 20) / 50 = 0.6; at 80 units the distance clamps to 50, giving 0.
            m_layerHoseShadow.opacity = (HOSE_SHADOW_VISIBLE_RADIUS - Mathf.Clamp(distance, 0f, HOSE_SHADOW_VISIBLE_RADIUS)) / HOSE_SHADOW_VISIBLE_RADIUS;
            m_layerHose.transform.SetZ(HOSE_IN_DRAG_Z);
        }
        else {
            // Outside a drag, an attached hose and its shadow are hidden every frame. An
            // unattached hose keeps a fully opaque shadow, which restores it after an aborted or
            // rejected drag.
            if (GameState.Has(GS_HOSE_ATTACHED)) {
                m_layerHose.Hide();
                m_layerHoseShadow.Hide();
            }
            else {
                m_layerHoseShadow.opacity = 1f;
            }
        }
    }

    /// <summary>
    /// Hides the final bottle on every call but grants the medicine only when it is not already
    /// held, so repeated calls cannot add it twice. The grant also sets the completion flag, calls
    /// GoToLevelAt(2f, m_returnLocationID) when the found screen closes, and marks the library
    /// ruins scene as needing a visit.
    /// </summary>
    private void TryToAddPotionTool() {
        m_layerFinalBottle.Hide();
        if (!Tools.Have("12_medicine")) {
            GameState.Set(this.name + SUFIX_COMPLETE);
            ToolFoundScreen.Show(Tools.Add("12_medicine"), delegate(ToolFoundScreen tfs) {
                GoToLevelAt(2f, m_returnLocationID);
            });
            SetNeedToVisitScene("13_library_ruins");
        }
    }

    /// <summary>
    /// This static check works without a scene instance and reads the completion key by its literal
    /// name.
    /// </summary>
    public static bool IsComplete {
        get { return GameState.Has ("12_zoom_alchemy_table_day_complete"); }
    }

    /// <summary>
    /// Both dust tasks share one drop zone, so a tip appears only for an active tool other than the
    /// two dusts. A dust rejected by the other dust's task, or having no active tool, shows
    /// nothing.
    /// </summary>
    private void OnWrongPowder(ApplyToolTask task) {
        if (InventoryPanel.instance.activeTool != null &&
            InventoryPanel.instance.activeTool.name != "12_mineral_dust_first" &&
            InventoryPanel.instance.activeTool.name != "12_mineral_dust_second") {
            ShowRandomTip("wrong_tool_1", "wrong_tool_2", "wrong_tool_3");
        }
    }

    /// <summary>
    /// Removes the lab's needed-visit key only if Start set it, and does so before the base cleanup
    /// runs.
    /// </summary>
    public override void OnLeave() {
        if (m_isNeedVisitMainScene) {
            GameState.Remove("12_alchemy_lab_dayis_needed_visit");
        }

        base.OnLeave();
    }
}
