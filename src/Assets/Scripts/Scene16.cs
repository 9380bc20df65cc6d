/*
 * Runs the park location and its five zoom views as one puzzle chain that talks only through
 * GameState flags and the Tools inventory. Breaking the arrow in the wood sledge zoom gives
 * "16_piece_arrow"; applying it on the statue gives "16_rings"; the plinth gives "16_rope" and the
 * bench gives "16_backsword". The horses zoom takes the rope and then "15_whip", after which the
 * park's ValidateLayers unlocks the door that leads to the stables. Most task callbacks branch on
 * task.complete: the false branch plays the animation and sets state, and the true branch jumps
 * straight to the finished look.
 */
using System;
using UnityEngine;

//================================================================================================
public class Scene_16_park : QuestScene
//================================================================================================
{
    #region Constants
    //------------------------------------------------------------------------
    public  const   string  GS_DOOR_OPENED      = "16_park_door_opened";
    /// <summary>
    /// Set once by ValidateLayers after the whip has been used; the door zone is clickable only
    /// while this flag is set and GS_DOOR_OPENED is not.
    /// </summary>
    public  const   string  GS_DOOR_UNLOCKED    = "16_park_door_unlocked";
    //------------------------------------------------------------------------
    #endregion

    [SerializeField]    private ActiveZone          m_zoneZoomMakeware;
    /// <summary>
    /// Each zoom zone is linked to a zoom scene by name in Awake.
    /// </summary>
    [SerializeField]    private ActiveZone          m_zoneZoomWoodSledge;
    [SerializeField]    private ActiveZone          m_zoneZoomPlinth;
    /// <summary>
    /// Hidden by ValidateLayers once the whip has been used, so the horses zoom can no longer be
    /// entered.
    /// </summary>
    [SerializeField]    private ActiveZone          m_zoneZoomHorses;
    [SerializeField]    private ActiveZone          m_zoneZoomStatue;
    [SerializeField]    private ActiveZone          m_zoneZoomBench;
    [SerializeField]    private ActiveZone          m_portalBack;
    /// <summary>
    /// Hidden in Awake and shown only by the door trigger, so the stables stay unreachable until
    /// the door has been opened.
    /// </summary>
    [SerializeField]    private ActiveZone          m_portalStables;

    /// <summary>
    /// Hidden in Awake; ValidateLayers recomputes its visibility from the two door flags.
    /// </summary>
    [SerializeField]    private ActiveZone                  m_zoneOpenDoor;
    /// <summary>
    /// Looping horse animation; it is stopped and hidden once the rope is used or the door unlocks,
    /// and the static m_hors sprite takes its place.
    /// </summary>
    [SerializeField]    private CompositionSequence         m_horseIdle;
    [SerializeField]    private CompositionSequence         m_animIdle;
    /// <summary>
    /// Stopped in Awake, shown by ValidateLayers on unlock, and played or rewound by the door
    /// trigger.
    /// </summary>
    [SerializeField]    private CompositionSequence         m_animOpenDoors;
    /// <summary>
    /// The five bird sequences are handed together to one PlayRandomAnimation call in Start.
    /// </summary>
    [SerializeField]    private CompositionSequence         m_animRandomBird1;
    [SerializeField]    private CompositionSequence         m_animRandomBird2;
    [SerializeField]    private CompositionSequence         m_animRandomBird3;
    [SerializeField]    private CompositionSequence         m_animRandomBird4;
    [SerializeField]    private CompositionSequence         m_animRandomBird5;

    [SerializeField]    private CompositionSequence         m_animRopeTense;
    [SerializeField]    private CompositionSequence         m_animRopeEnd;
    /// <summary>
    /// Played once with the "log_up" sound when the door first unlocks; on later validations it is
    /// only rewound.
    /// </summary>
    [SerializeField]    private CompositionSequence         m_animUp;

    /// <summary>
    /// Hidden by ValidateLayers once the rope has been used, when the m_leftRope and m_rightRope
    /// sprites replace it.
    /// </summary>
    [SerializeField]    private Sprite                      m_layerRope6;
    [SerializeField]    private Sprite                      m_layerKnife;
    [SerializeField]    private Sprite                      m_layerRightPlate;
    /// <summary>
    /// Hidden once the rope is in the inventory; nothing in this class shows it again.
    /// </summary>
    [SerializeField]    private Sprite                      m_layerRope;
    [SerializeField]    private Sprite                      m_layerShadowPlate;
    [SerializeField]    private Sprite                      m_layerRopeOnStone1;
    [SerializeField]    private Sprite                      m_layerRopeOnStone2;
    [SerializeField]    private Sprite                      m_layerRopeOnStone3;
    [SerializeField]    private Sprite                      m_layerChain;

    /// <summary>
    /// Rope pieces hidden in Awake and shown together once "16_rope" has been used.
    /// </summary>
    [SerializeField]    private Sprite[]                    m_leftRope;
    [SerializeField]    private Sprite                      m_rightRope;
    [SerializeField]    private Sprite                      m_hors;
    /// <summary>
    /// Made visible only in the branch where the door was already unlocked on an earlier
    /// validation.
    /// </summary>
    [SerializeField]    private Sprite                      m_makevara;
    //------------------------------------------------------------------------
    public Scene_16_park()
    {}
    //------------------------------------------------------------------------
    #region Unity
    //------------------------------------------------------------------------
    public override void Awake()
    {
        base.Awake();

        // Every left rope sprite starts hidden; ValidateLayers shows them again when the rope has
        // been used.
        foreach (Sprite l in m_leftRope)
            l.Hide();

        m_rightRope.Hide();

        m_hors.Hide();
        // The horse starts in its idle loop; ValidateLayers may replace it straight away when
        // Start calls it.
        m_horseIdle.ShowAndPlay();

        m_portalStables.Hide();
        m_zoneOpenDoor.Hide();
        
        m_animUp.Stop();
        
        m_animOpenDoors.Stop();
        m_animIdle.Play();

        m_animRopeTense.Hide();
        
        m_layerRopeOnStone1.Hide();
        m_layerRopeOnStone2.Hide();
        m_layerRopeOnStone3.Hide();

        // The horses zone uses CreateFSZoomLink, while every other zone here uses CreateZoomLink.
        CreateZoomLink(m_zoneZoomMakeware,      "16_zoom_makeware");
        CreateZoomLink(m_zoneZoomWoodSledge,    "16_zoom_wood_sledge");
        CreateZoomLink(m_zoneZoomPlinth,        "16_zoom_plinth");
        CreateFSZoomLink(m_zoneZoomHorses,      "16_zoom_horses");
        CreateZoomLink(m_zoneZoomStatue,        "16_zoom_statue");
        CreateZoomLink(m_zoneZoomBench,         "16_zoom_bench");

        // The back portal passes an extra true argument that the stables link does not.
        CreateLevelLink(m_portalBack,   "15_courtyard_stables",true,Cursor.Type.MoveDown);
        CreateLevelLink(m_portalStables,"17_stable",Cursor.Type.MoveUp);
    }
    //------------------------------------------------------------------------
    public override void Start()
    {
        base.Start();
  
        PlayInternoise("16/16_internoise");
        
        // Runs on every Start, not just the first visit.
        Screen.AddPageToJournal("map/map_15_16");

        // One scheduler picks among the five bird sequences, with 2 and 15 passed as its bounds.
        PlayRandomAnimation(2, 15, m_animRandomBird1, m_animRandomBird2, m_animRandomBird3, m_animRandomBird4, m_animRandomBird5);

        // Both branches hide the door zone and show the stables portal. The branch taken when
        // task.complete is false plays the opening; the true branch snaps the doors to their final
        // state.
        AddTriggerTask(m_zoneOpenDoor, task =>
            {
                m_zoneOpenDoor.Hide();
                m_portalStables.Show();
            
                if(!task.complete)
                {
                    // Setting the flag first means a later ValidateLayers keeps the door zone
                    // hidden even if this scene is left during the animation.
                    GameState.Set(GS_DOOR_OPENED);
                    // Blocks clicks while the doors open; the onFinish handler below is the only
                    // place that unblocks them.
                    m_inputBlocker.Show();
               
                    PlayAnimWithSound(m_animOpenDoors,"16/16_zone_main_open_doors").onFinish += (anim) =>
                    {
                        m_inputBlocker.Hide();
                    };
                }
                else
                {
                    // The doors are rewound twice, with false and then true, to put them straight
                    // into their final state.
                    m_animOpenDoors.Rewind(false);
                    m_animOpenDoors.Rewind(true);
                }
            },Cursor.Type.HandAnimated);

        // Runs after the trigger task is registered, so layers reflect the current flags and
        // inventory on entry.
        ValidateLayers();
    }
    //------------------------------------------------------------------------
    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        // Zoom scenes change Tools and GameState, so the park layers are recomputed each time one
        // closes.
        ValidateLayers();
    }
    //------------------------------------------------------------------------
    public override void ValidateLayers()
    {
        base.ValidateLayers();
        
        // "15_whip" is applied in the horses zoom; the door logic below depends on it.
        if (Tools.AlreadyBeenUsed("15_whip"))
        {
            // A true result is handled as the first unlock, which plays the lift animation and the
            // tip. Later calls take the else branch and show the end state without animating.
            if (GameState.SetIfNot(GS_DOOR_UNLOCKED))
            {
                m_animOpenDoors.Show();
                
                m_hors.Show();
                PlayAnimWithSound(m_animUp , m_sounds["log_up"]).onFinish += (anim) =>
                {
                    ShowTip("16_on_door_opened");
                };
                // The idle loop is swapped for the static horse sprite shown above.
                m_horseIdle.StopAndHide();
            }
            else
            {
                m_animUp.Rewind();
                m_makevara.visible = true;
            }
        }

        // Example: unlocked and not yet opened gives true; after opening, or before unlock, it
        // gives false.
        m_zoneOpenDoor.visible = !GameState.Has(GS_DOOR_OPENED) && GameState.Has(GS_DOOR_UNLOCKED);

        m_zoneZoomHorses.visible = !Tools.AlreadyBeenUsed("15_whip");

        m_layerKnife.visible = !Tools.Have("16_backsword");
        
        // Both plate layers depend on the same bench flag, so they always appear or vanish
        // together.
        m_layerRightPlate.visible = !GameState.Has(Scene_16_zoom_bench.GS_PLATE_MOVED);
        m_layerShadowPlate.visible = !GameState.Has(Scene_16_zoom_bench.GS_PLATE_MOVED);

        m_layerChain.visible = !Tools.Have("16_rings");

        // Of the three rope-on-stone layers, ValidateLayers sets only this one visible.
        m_layerRopeOnStone3.visible = Tools.AlreadyBeenUsed("16_rope");

        // This only hides the layer, so once hidden it stays hidden while this scene runs.
        if (Tools.Have("16_rope"))
            m_layerRope.Hide();

        // The used rope shows the full left and right rope and hides m_layerRope6. It also
        // replaces the horse animation, the same way the unlock branch above does.
        if(Tools.AlreadyBeenUsed("16_rope"))
        {
            foreach (Sprite l in m_leftRope)
                l.Show();

            m_rightRope.visible = true;
            m_layerRope6.visible = false;

            m_horseIdle.StopAndHide();
            m_hors.Show();
        }
    }
    //------------------------------------------------------------------------
    protected override void FirstVisit(Scene scene)
    {
        base.FirstVisit(scene);
        ShowTip("16_on_first_visit");
        // The makivara note page is added once, together with the first-visit tip.
        Screen.AddPageToJournal("chapter_02/16_makivara_note");
    }
    //------------------------------------------------------------------------
    public override Vector2? GlobalHintCandidate()
    {
        // Null is returned when no hint applies.
        Vector2? pos = null;

        // When the rings and rope are used and the whip is still held according to HaveAlive, the
        // hint points straight at the horses zoom, where the whip is applied next.
        if(Tools.AlreadyBeenUsed("16_rings") && Tools.HaveAlive("15_whip") && Tools.AlreadyBeenUsed("16_rope"))
        {
            pos = m_zoneZoomHorses.globalPos;
            // Records that a transition hint was given, and through which zone name, for other
            // code reading GameState.
            GameState.Set("is_transition_hinted");
            GameState.Set("is_portal_hinted", m_zoneZoomHorses.name);
        }
        else
        {
            // The base candidate takes priority; the stables portal is used only when the base
            // finds nothing.
            pos = base.GlobalHintCandidate();

            if(!pos.HasValue)
            {
                // Points at the stables if "17_zoom_mane" still needs a visit or the
                // "18_bastard_room_visited" flag is set.
                if(this.IsSceneNeededVisit("17_zoom_mane") || GameState.Has("18_bastard_room_visited"))
                {
                    pos = m_portalStables.globalPos;
                    GameState.Set("is_transition_hinted");
                    GameState.Set("is_portal_hinted", m_portalStables.name);
                }
            }
        }
        return pos;
    }
    #endregion
}
//================================================================================================
public class Scene_16_zoom_bench : ZoomSceneWide
//================================================================================================
{
    #region Constants
    //------------------------------------------------------------------------
    public const string GS_PLATE_MOVED      = "16_zoom_bench_plate_moved";
    /// <summary>
    /// Set when the backsword is first taken.
    /// </summary>
    public const string GS_BACKSWORD_MOVED  = "16_zoom_bench_backsword_moved";
    //------------------------------------------------------------------------
    #endregion

    [SerializeField]    private ActiveZone          m_zoneTakeBacksword;
    /// <summary>
    /// Destroyed by the trigger in both branches, before the branch is chosen.
    /// </summary>
    [SerializeField]    private CompositionSequence m_animationButterfly;
    [SerializeField]    private CompositionSequence m_animationTakeBacksword;
    /// <summary>
    /// Hidden in Awake and played only on the first take, together with the knife animation.
    /// </summary>
    [SerializeField]    private CompositionSequence m_animationFlyButterfly;
    //------------------------------------------------------------------------
    #region Unity
    //------------------------------------------------------------------------
    public override void Awake()
    {
        base.Awake();

        m_animationFlyButterfly.Hide();
        // Stopped so it waits on its first frame until the trigger plays it.
        m_animationTakeBacksword.Stop();
    }
    //------------------------------------------------------------------------
    public override void Start()
    {
        base.Start();

        // The false branch animates and then grants the tool; the true branch rewinds and grants
        // it at once if it is missing.
        AddTriggerTask(m_zoneTakeBacksword ,task =>
            {
                m_zoneTakeBacksword.Hide();
               
                Destroy(m_animationButterfly.gameObject);
               
                if(!task.complete)
                {
                    // Marks the zoom as still needing a visit until TryToAddTool actually adds the
                    // backsword.
                    this.isNeededVisit = true;
                    GameState.Set(GS_BACKSWORD_MOVED);
               
                    // The backsword is added only when the knife animation finishes, not when the
                    // zone is clicked.
                    PlayAnimWithSound(m_animationTakeBacksword , "16/16_zoom_bench_knife").onFinish += (finish) =>
                                                                                                       {
                                                                                                         TryToAddTool();
                                                                                                       };

                    m_animationFlyButterfly.ShowAndPlay();
                }
                else
                {
                    // The restore path calls TryToAddTool directly, so a missing backsword is
                    // granted again without replaying the animation.
                    m_animationTakeBacksword.Rewind();
                    TryToAddTool();
                }
            } , Cursor.Type.HandAnimated);
    }
    //------------------------------------------------------------------------
    private void TryToAddTool()
    {
        // The Have check stops a second copy being added. When the sword is already held,
        // isNeededVisit is left as it was.
        if(!Tools.Have("16_backsword"))
        {
            ToolFoundScreen.Show(Tools.Add("16_backsword") , action =>
            {
               // The zoom disables itself only after the tool-found screen reports back.
               DisableAt(ZoomScene.DisablingTime);
            });
            this.isNeededVisit = false;
        }
    }
    //------------------------------------------------------------------------
    #endregion
}
//================================================================================================
public class Scene_16_zoom_horses : QuestScene
//================================================================================================
{
    #region Constants
    
    //------------------------------------------------------------------------
    public const string GS_16_ZOOM_HORSES_LIFT_MAKEWARE = "gs_16_zoom_horses_lift_makeware";
    //------------------------------------------------------------------------
    #endregion

    [SerializeField]    private ActiveZone              m_zoneApplyWhip;
    /// <summary>
    /// Returns to the park through a level link set up in Awake.
    /// </summary>
    [SerializeField]    private ActiveZone              m_portalBack;
    [SerializeField]    private ActiveZone              m_zoneApplyRope;
    /// <summary>
    /// Hidden until the rope is applied; it then catches clicks and explains whether the whip step
    /// is ready.
    /// </summary>
    [SerializeField]    private ActiveZone              m_zoneWhipBlocker;
    /// <summary>
    /// Stopped and hidden in Awake; on the first whip use it is set to destroy itself when it ends.
    /// </summary>
    [SerializeField]    private CompositionSequence     m_animationApplyHorsewip;

    /// <summary>
    /// Shown once the rope is applied, both on the first apply and on restore.
    /// </summary>
    [SerializeField]    private Sprite                  m_layerRope;

    //------------------------------------------------------------------------
    public Scene_16_zoom_horses()
    {}
    //------------------------------------------------------------------------
    #region Unity
    //------------------------------------------------------------------------
    public override void Awake()
    {
        base.Awake();

        // The rope layer, whip zone and blocker all start hidden and appear only through the rope
        // task.
        m_layerRope.Hide();
        m_zoneApplyWhip.Hide();
        m_zoneWhipBlocker.Hide();
        
        CreateLevelLink(m_portalBack,"16_park" ,true,Cursor.Type.MoveDown);

        m_animationApplyHorsewip.StopAndHide();
    }
    //------------------------------------------------------------------------
    public override void Start()
    {
        base.Start();

        // The blocker's tip-on-click is registered here, before the rope task adds its own click
        // handler to the same zone.
        this.ShowTipOnClick(this.m_zoneWhipBlocker , "16_zoom_horses_on_location_click_while_rope_not_ready");
        
        // This callback has no task.complete check, so the first apply and a restore reach the
        // same visible state.
        AddApplyToolTask("16_rope", m_zoneApplyRope, task =>
            {
                m_layerRope.Show();
                m_zoneApplyRope.Hide();
                // Example: rings already used makes the whip zone visible; otherwise it stays
                // hidden and the blocker answers clicks.
                m_zoneApplyWhip.visible = Tools.AlreadyBeenUsed("16_rings");

                m_zoneWhipBlocker.Show();
                // The blocker gets the Zoom cursor while it is active.
                m_zoneWhipBlocker.cursor = Cursor.Type.Zoom;
                // The tip is chosen at click time, so it follows rings being used after the rope
                // was applied.
                m_zoneWhipBlocker.onMouseClick += (resp) =>
                {
                    if(!Tools.AlreadyBeenUsed("16_rings"))
                    {
                        ShowTip("16_zoom_horses_on_location_click_while_rope_not_ready");
                    }
                    else
                    {
                        ShowTip("16_zoom_horses_on_location_click_when_rope_ready");
                    }
                };
            },"16_zoom_horses_on_first_visit");

        // The false branch sets the lift flag, plays the whip animation and leaves the scene; the
        // true branch destroys the animation object.
        this.AddApplyToolTask("15_whip" , m_zoneApplyWhip , task =>
        {
            m_zoneApplyWhip.Hide();

            if(!task.complete)
            {
                GameState.Set(GS_16_ZOOM_HORSES_LIFT_MAKEWARE);
                // Set before playback so the sequence removes itself once it ends.
                this.m_animationApplyHorsewip.destroysOnEnd = true;

                this.PlaySound(this.m_sounds["horse"]);
                PlayAnimWithSound(this.m_animationApplyHorsewip , "16/16_zoom_horses_whip").onFinish += (anim) =>
                                                                                                         {
                                                                                                            // Instead of closing the zoom, this loads the level
                                                                                                            // stored in m_returnLocationID.
                                                                                                            App.LoadLevel(this.m_returnLocationID);    
                                                                                                         };
            }
            else
            {
                Destroy(this.m_animationApplyHorsewip.gameObject);
            }
        } , "16_zoom_horses_on_location_click_when_rope_ready");
    }

    //------------------------------------------------------------------------
    protected override void FirstVisit(Scene scene)
    {
        base.FirstVisit(scene);
        ShowTip("16_zoom_horses_on_first_visit");
    }
    #endregion
}
//================================================================================================
public class Scene_16_zoom_makeware : ZoomSceneTall
//================================================================================================
{
    /// <summary>
    /// Consumes "16_rings"; it is hidden once the rings are applied.
    /// </summary>
    [SerializeField]    private ActiveZone      m_zoneApplyRings;
    /// <summary>
    /// Hidden in Awake and shown when the rings task runs.
    /// </summary>
    [SerializeField]    private GameContainer   m_layerRings;
    [SerializeField]    private ActiveRegion    m_regionMakewara;

    //------------------------------------------------------------------------
    #region Unity
    //------------------------------------------------------------------------
    public override void Awake()
    {
        base.Awake();

        m_layerRings.Hide();
    }
    //------------------------------------------------------------------------
    public override void Start()
    {
        base.Start();

        // The makeware region answers clicks with one of two tip keys.
        this.ShowTipOnClick(this.m_regionMakewara , "16_zoom_makeware_on_makeware_click_1" , "16_zoom_makeware_on_makeware_click_2");

        // The rings sound plays only on the first apply. Both branches then hide the zone, show
        // the rings and disable the zoom.
        AddApplyToolTask("16_rings", m_zoneApplyRings, task =>
            {
                if(!task.complete)
                {
                    PlaySound(m_sounds["apply_rings"]);
                }
           
                m_zoneApplyRings.Hide();
                m_layerRings.Show();
           
                DisableAt(ZoomScene.DisablingTime);
            }, "16_zoom_makeware_on_apply_rings_zone");
    }
    //------------------------------------------------------------------------
    #endregion
}
//================================================================================================
public class Scene_16_zoom_plinth : ZoomSceneTall
//================================================================================================
{
    /// <summary>
    /// The zone for taking the rope, used by the find-tool task together with the m_layerRope
    /// object.
    /// </summary>
    [SerializeField]    private ActiveZone          m_zoneTakeRope;
    [SerializeField]    private CompositionSequence m_animationRat;
    [SerializeField]    private CompositionSequence m_animationButterfly;
    [SerializeField]    private CompositionSequence m_animationRubRope;
    /// <summary>
    /// Hidden in Awake and shown in Start only if the rope has already been used.
    /// </summary>
    [SerializeField]    private CompositionSequence m_animRightRope;

    [SerializeField]    private Sprite              m_layerRope;

    //------------------------------------------------------------------------
    #region Unity
    //------------------------------------------------------------------------
    public override void Awake()
    {
        base.Awake();

        // The rub-rope animation waits stopped unless Start finds the rope already used.
        m_animationRubRope.Stop();
        m_animRightRope.Hide();
    }
    //------------------------------------------------------------------------
    public override void Start()
    {
        base.Start();

        // The butterfly and rat share one random scheduler, with 4 and 15 passed as its bounds.
        PlayRandomAnimation(4, 15, m_animationButterfly, m_animationRat);

        // Checked once in Start, so a rope used while this zoom is open is not reflected until its
        // next Start.
        if (Tools.AlreadyBeenUsed("16_rope"))
        {
            m_animationRubRope.Play();
            m_animRightRope.Show();
        }

        // On the first find the zoom disables itself without closing; OnToolFoundFinish then
        // closes it.
        AddFindToolTask("16_rope", m_layerRope.gameObject, m_zoneTakeRope, task =>
            {
                if(!task.complete)
                {
                    this.DisableWithoutClosing();
                }
            });
    }
    //------------------------------------------------------------------------
    protected override void OnToolFoundFinish(Tool tool)
    {
        base.OnToolFoundFinish(tool);
        // Any tool found here closes the zoom after ZoomScene.DisablingTime.
        CloseAt(ZoomScene.DisablingTime);
    }
    //------------------------------------------------------------------------
    protected override void FirstVisit(Scene scene)
    {
        base.FirstVisit(scene);

        ShowTip("16_zoom_plinth_on_first_visit");
    }
    #endregion
}
//================================================================================================
public class Scene_16_zoom_statue : ZoomSceneRound
//================================================================================================
{
    /// <summary>
    /// Consumes "16_piece_arrow" and is hidden by the apply task in both branches.
    /// </summary>
    [SerializeField]    private ActiveZone              m_zoneApplyArrow;
    [SerializeField]    private CompositionSequence     m_animationApplyArrow;
    [SerializeField]    private CompositionSequence     m_animationBug;
    [SerializeField]    private CompositionSequence     m_animationButterFly;
    /// <summary>
    /// Moved under the "arrow_2" sprite by the timer in the apply task.
    /// </summary>
    [SerializeField]    private CompositionSequence     m_animationChain;
    //------------------------------------------------------------------------
    #region Unity
    //------------------------------------------------------------------------
    public override void Awake()
    {
        base.Awake();
        // The arrow animation stays hidden until the piece arrow is applied.
        m_animationApplyArrow.StopAndHide();
    }
    //------------------------------------------------------------------------
    public override void Start()
    {
        base.Start();

        // The bug and butterfly share one random scheduler, with 4 and 12 passed as its bounds.
        PlayRandomAnimation(4 , 12 , m_animationBug , m_animationButterFly);

        AddApplyToolTask("16_piece_arrow", m_zoneApplyArrow, task =>
            {
                m_zoneApplyArrow.Hide();
               
                if(!task.complete)
                {
                    // Set while the arrow animation runs; TryToAddTool clears it again.
                    this.isNeededVisit = true;

                    m_animationApplyArrow.ShowAndPlay();
               
                    // After the 0.533 timer, the chain is re-parented to the arrow_2 sprite so it
                    // moves with that transform.
                    AddTimer(0.533f , endTimer =>
                    {
                         m_animationChain.transform.parent = GetObject<Sprite>("arrow_2", true).transform;
                    });

                    // The handler is attached after ShowAndPlay starts the sequence; the rings are
                    // granted only when it finishes.
                    m_animationApplyArrow.onFinish += (finish) =>
                                                      {
                                                         TryToAddTool();
                                                      };
                }
                else
                {
                    // The restore path skips the animation and grants the rings at once if they
                    // are missing.
                    m_animationApplyArrow.Destroy();
                    TryToAddTool();
                }

            }, "16_zoom_statue_on_apply_arrow_zone");
    }
    //------------------------------------------------------------------------
        private void TryToAddTool()
        {
            // Cleared before the Have check, so it ends false even when the rings are already
            // held.
            this.isNeededVisit = false;
            
            if(!Tools.Have("16_rings"))
            {
                // The zoom disables itself only after the tool-found screen reports back.
                ToolFoundScreen.Show(Tools.Add("16_rings") , tfs =>
                {
                   DisableAt(ZoomScene.DisablingTime);
                });
            }
        }
        #endregion

}
//================================================================================================
public class Scene_16_zoom_wood_sledge : ZoomSceneWide
//================================================================================================
{
    #region Constants
    //------------------------------------------------------------------------
    public const string GS_ARROW_BREAK      = "16_zoom_wood_sledge_arrow_break";
    //------------------------------------------------------------------------
    #endregion

    [SerializeField]    private ActiveZone              m_zoneApplyPoker;
    /// <summary>
    /// The first step; it is hidden when triggered and reveals the poker zone.
    /// </summary>
    [SerializeField]    private ActiveZone              m_zoneTakePieceArrow;
    /// <summary>
    /// Hidden in Awake and shown only by the hook task, then used by the wrench find task.
    /// </summary>
    [SerializeField]    private ActiveZone              m_zoneTakeWrench;
 
    [SerializeField]    private CompositionSequence     m_animationApplyPoker;
    [SerializeField]    private CompositionSequence     m_animationBreakArrow;
    /// <summary>
    /// Stopped by a timer during the break animation.
    /// </summary>
    [SerializeField]    private CompositionSequence     m_animationLaceIdle;

    #region Unity
    //------------------------------------------------------------------------
    public override void Awake()
    {
        base.Awake();

        // Both later-step zones start hidden and are revealed in order by the two tasks.
        this.m_zoneApplyPoker.Hide();
        this.m_zoneTakeWrench.Hide();
    
        this.m_animationApplyPoker.Stop();
        this.m_animationBreakArrow.Stop();

        // The inherited note starts hidden and is moved back by PositionShift. It is shown only
        // after the piece arrow's tool-found screen closes.
        this.m_note.Hide();
        this.m_note.globalPos -= this.PositionShift;
    }
    //------------------------------------------------------------------------
    public override void Start()
    {
        base.Start();

        // Both branches hide the arrow zone and reveal the poker zone, so the hook step is
        // available either way.
        AddTriggerTask(m_zoneTakePieceArrow, task =>
            {

                m_zoneTakePieceArrow.Hide();
                m_zoneApplyPoker.Show();

                if(!task.complete)
                {
                    this.isNeededVisit = true;
                    // The flag is stored before the animation, so the break counts as done even if
                    // the zoom closes early.
                    GameState.Set(GS_ARROW_BREAK);
                    
                    // Input stays blocked until the break animation finishes.
                    m_inputBlocker.Show();
                    PlayAnimWithSound(this.m_animationBreakArrow, "16/16_zoom_wood_sledge_paper").onFinish += (finsh) =>
                                                                                                              {
                                                                                                                 // At the end of the break: the journal gets the note
                                                                                                                 // page, the piece arrow is added, and the note
                                                                                                                 // appears when the tool-found screen closes.
                                                                                                                 Screen.AddPageToJournal("chapter_02/16_woodsledge_note");
                                                                                                                 ToolFoundScreen.Show( Tools.Add("16_piece_arrow") , (finish) =>
                                                                                                                     {
                                                                                                                        m_note.Show();
                                                                                                                        m_noteWasVisible = true;
                                                                                                                     });
                                                                                                                 // These run right after the screen is shown, without
                                                                                                                 // waiting for its callback.
                                                                                                                 isNeededVisit = false;
                                                                                                                 m_inputBlocker.Hide();
                                                                                                              };
                    // The lace idle animation is stopped 0.56 into the break.
                    AddTimer(0.56f , timer =>
                    {
                       m_animationLaceIdle.Stop();
                    });
                }
                else
                {
                    // The restore grants the piece arrow only if it is missing and never shows the
                    // note.
                    m_animationBreakArrow.Rewind();
                    if(!Tools.Have("16_piece_arrow"))
                    {
                        ToolFoundScreen.Show(Tools.Add("16_piece_arrow"));
                        isNeededVisit = false;
                    }
                }
            } , Cursor.Type.HandAnimated);

        // Applying "17_hook" on the poker zone swaps it for the wrench zone in both branches; the
        // poker animation plays only the first time.
        AddApplyToolTask("17_hook", m_zoneApplyPoker, task =>
        {
            m_zoneApplyPoker.Hide();
            m_zoneTakeWrench.Show();

            if(!task.complete)
            {
                // Input stays blocked until the poker animation finishes.
                this.m_inputBlocker.Show();
                PlayAnimWithSound(this.m_animationApplyPoker, "16/16_zoom_wood_sledge_poker_wrench").onFinish += (anim) =>
                                                                                                                 {
                                                                                                                    m_inputBlocker.Hide();
                                                                                                                 };
            }
            else
            {
                m_animationApplyPoker.Rewind();
            }
        }, "16_zoom_wood_sledge_on_apply_hook_zone");

        // The wrench is tied to the poker animation's object and the wrench zone revealed above.
        this.AddFindToolTask("16_wrench", this.m_animationApplyPoker.gameObject, this.m_zoneTakeWrench);
    }

    protected override void OnToolFoundFinish(Tool tool)
    {
        base.OnToolFoundFinish(tool);

        // Only the wrench disables this zoom; the piece arrow's tool-found screen leaves it open.
        if(tool.name == "16_wrench")
        {
            DisableAt(ZoomScene.DisablingTime);
        }
    }
    #endregion
}
