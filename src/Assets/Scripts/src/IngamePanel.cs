/*
 * Runs the in-game HUD overlay through a single static instance. Awake wires the hint, menu, back,
 * strategy guide, diary, dressing room, knowledge box and transition controls, and most click
 * handlers first call IsActiveToolExists, so a click made while an inventory tool is held only
 * drops that tool. A hint starts in OnHintButton, which asks the top Scene for a target, plays the
 * ferret animation, may scroll the scene, and then calls HintCircleFlyToTargetPos; that method
 * flies a sparkle along a Bezier curve into AnimateHintCircle, which pulses the circle and
 * releases the input blocker. The remaining cooldown lives in m_hintCooldown, and UpdateHintFill
 * saves it to GameState on every update while driving the fill sprite, the close animation and the
 * hint button state. Static helpers show and hide tips, the panel itself and the movie letterbox
 * bars, and the hide helpers record which sibling panels were visible so the show helpers can
 * bring them back.
 */
using System;
using System.Collections.Generic;
using Actions;
using UnityEngine;

public class IngamePanel : MouseResponder
{
    /// <summary>
    /// Raised only by OnShowHint, with this panel as the sender.
    /// </summary>
    public event EventHandler<EventArgs> showHint;

    /// <summary>
    /// Full hint cooldown in seconds. UpdateHintFill counts m_hintCooldown down from this value in
    /// real time on CASUAL and at half speed otherwise, so the slower path takes 60 real seconds.
    /// </summary>
    private const float s_HintCooldownTime = 30f;

    /// <summary>
    /// GameState key that UpdateHintFill writes the remaining cooldown to on each call and Awake
    /// reads back, so a reloaded panel resumes the countdown where it stopped.
    /// </summary>
    public const string s_hintCooldownState = "hint_cooldown";

    /// <summary>
    /// Seconds a tip stays on screen before its timer hides it. Showing another tip with the same
    /// line count resets the timer to this value.
    /// </summary>
    private const float c_tipShownTime = 5f;

    //allow to skip cooldown at the next daressing room load
    public const string GS_SKIP_COOLDOWN_TIME_ON_LOAD_DRESSINGROOM = "skip_cooldown_time_on_load_dressingroom";

    /// <summary>
    /// Set in Awake. The static helpers read it and most of them do nothing while it is null.
    /// </summary>
    private static IngamePanel s_instance;
    /// <summary>
    /// True while the panel is on screen. The Hide helpers clear it, the Show helpers set it, and
    /// DoUpdate advances the cooldown only while it is true.
    /// </summary>
    private bool m_visible;

    /// <summary>
    /// How long the hint circle, its inventory copy and the portal cursor copy stay at their
    /// targets before they are hidden or destroyed.
    /// </summary>
    [SerializeField]
    private float m_hintAnimDurationOnTargetPosition = 1.5f;
    /// <summary>
    /// Duration of the sparkle's Bezier flight to the hint target. The same value is used as the
    /// portal cursor delay and the inventory copy's flight time.
    /// </summary>
    [SerializeField]
    private float m_hintAnimDurationOfFlying = 1.5f;
    /// <summary>
    /// Delay that OnHintButton passes to HintCircleFlyToTargetPos before the sparkle starts flying.
    /// </summary>
    [SerializeField]
    private float m_hintAnimFlyingDelay = 1.2f;

    [SerializeField]
    private GameObject m_bottomPortalBackCentralPoint;
    [SerializeField]
    private GameObject m_panelLeft;
    [SerializeField]
    private GameObject m_panelRight;
    [SerializeField]
    private GameObject m_panelRightTop;
    [SerializeField]
    private TextButton m_hintButton;
    [SerializeField]
    private Sprite m_hintFill;
    [SerializeField]
    private Sprite m_hintReady;
    /// <summary>
    /// Pulsing marker placed on the hint target. ShowHintedToolForApply clones it into an inventory
    /// slot.
    /// </summary>
    [SerializeField]

    private Sprite m_hintCircle;
    /// <summary>
    /// Ferret animation played at the start of each hint. Its userInfo also carries the
    /// "inventory_was_locked" flag between OnHintButton and ShowHintedToolForApply.
    /// </summary>
    [SerializeField]
    private CompositionSequence m_animFerretAction;
    /// <summary>
    /// Sparkle that travels to the hint target. It is hidden again when AnimateHintCircle starts.
    /// </summary>
    [SerializeField]
    private Sprite m_layerHintSparcles;
    /// <summary>
    /// Input blocker shown from the start of a hint until AnimateHintCircle's timer ends, and also
    /// by LockAll and UnlockAll.
    /// </summary>
    [SerializeField]
    private ActiveZone m_zoneTotalBlocker;
    [SerializeField]
    private TextButton m_buttonBack;
    [SerializeField]
    private ActiveRegion m_regionKnowledgeBoxPortal;
    [SerializeField]
    private ActiveRegion m_dressingRegion;
    [SerializeField]
    private Sprite m_tipBg;
    [SerializeField]
    private TextMesh m_tipText;
    [SerializeField]
    private Sprite m_tipBgSmall;
    [SerializeField]
    private TextMesh m_tipTextSmall;
    [SerializeField]
    private ColorPlane m_topFade;
    [SerializeField]
    private ColorPlane m_bottomFade;
    [SerializeField]
    private TextButton m_buttonStrategyGuide;
    [SerializeField]
    private TextButton m_menuButton;
    [SerializeField]
    private Sprite m_layerStrategyGuideButtonBg;
    [SerializeField]
    private Sprite m_layerArrow;
    /// <summary>
    /// Hidden for the length of the ferret animation. m_blindWasVisible holds its earlier
    /// visibility so it can be restored afterwards.
    /// </summary>
    [SerializeField]
    private Sprite m_blindMaskBeforeKnowladgeBoxFound;
    /// <summary>
    /// Closing animation that plays after the ferret animation. Outside a hint, UpdateHintFill
    /// scrubs it in step with the remaining cooldown.
    /// </summary>
    [SerializeField]
    private CompositionSequence m_animHintClose;
    [SerializeField]
    private ActiveZone m_zoneOpenDiary;
    [SerializeField]
    private Button m_transitionButton;
    /// <summary>
    /// Visibility of the blind mask saved just before a hint hides it. The ferret animation's
    /// onFinish writes it back.
    /// </summary>
    private bool m_blindWasVisible = true;

    /// <summary>
    /// Back-button action. It is assigned only through the OnBackAction setter and runs from the
    /// back button's click handler.
    /// </summary>
    private Action m_onBackHandler;

    /// <summary>
    /// Delay in seconds between assigning a non-null OnBackAction and enabling the back button.
    /// </summary>
    public static float s_timeToEnableButtonBack = 0.7f;

    private Vector2 m_hintTarget = Vector2.zero;

    /// <summary>
    /// Seconds of cooldown left. Zero means a hint is available, subject to the other checks in
    /// UpdateHintFill.
    /// </summary>
    private float m_hintCooldown;

    /// <summary>
    /// Timer that hides the current tip. HideTip sets it to null, and ShowTip treats null as "no
    /// tip showing".
    /// </summary>
    private Timer m_hideTipTimer;

    /// <summary>
    /// Line count of the last tip. ShowTip compares it with the new tip to decide whether the
    /// background must move and a new timer is needed.
    /// </summary>
    private int m_linesInLastTip;

    /// <summary>
    /// These three flags are overwritten on every Hide or HideDynamically, so a later Show restores
    /// the sibling panels as they were at the most recent hide.
    /// </summary>
    public static bool m_inventoryWasVisible;
    public static bool m_hoPanelWasVisible;
    public static bool m_minigamePanelWasVisible;

    /// <summary>
    /// True from the start of a hint until the circle's onFinish runs. While true, the hint button
    /// stays disabled and UpdateHintFill leaves the close animation alone.
    /// </summary>
    private bool m_ferretInAction = false;

    /// <summary>
    /// Search direction for FindInventorySlot. While true it scrolls the inventory right.
    /// ShowHintedToolForApply resets it to true before each search.
    /// </summary>
    bool scrollLeftCheck = true;

    /// <summary>
    /// Static and never set back to true, so only the first DoUpdate after start-up forces the
    /// ferret animation onto its final frames.
    /// </summary>
    private static bool m_hintAnimNeddRewind = true;

    public static IngamePanel instance
    {
        get { return s_instance; }
    }

    /// <summary>
    /// Registers the singleton, moves the panel to z -5000 and, on non-widescreen displays, shifts
    /// the side panels inward by half the margin between screen and view.
    /// </summary>
    private void Awake()
    {
        s_instance = this;
        m_visible = true;
        transform.position = new Vector3(0, 0, -5000);

        // Example: screenSize.x 1366 and viewSize.x 1024 give a left panel at x 171 and a right
        // panel at x -171. In widescreen both stay at 0.
        float panelLeftPositionX = App.widescreen ? 0 : (App.screenSize.x - UI.viewSize.x)/2;
        float panelRightPositionX = App.widescreen ? 0 : -1 * (App.screenSize.x - UI.viewSize.x) / 2;

        s_instance.m_panelLeft.transform.localPosition = new Vector3 { x = panelLeftPositionX};
        s_instance.m_panelRight.transform.localPosition = new Vector3 { x = panelRightPositionX};

		hintButton.onMouseClick += OnHintButton;
        // A click on the disabled hint button shows the cooldown tip, unless the click was used to
        // drop a held tool.
        hintButton.onDisabledClick += delegate(MouseResponder a) { 
            if (IsActiveToolExists())
                return;

            ShowTip(Localization.GetString("hint_being_cooldowned", "tips")); 
        };

        menuButton.onMouseClick += OnMenuButton;
        
        m_hintCircle.Hide();
        // Clicking the circle hides that circle only.
        m_hintCircle.onMouseClick += delegate(MouseResponder resp) { (resp as Sprite).Hide(); };

        m_layerHintSparcles.Hide();

		// SetIfNot seeds 0 on a fresh game so that the float cast below always has a value.
		GameState.SetIfNot(s_hintCooldownState, 0f);
        m_hintCooldown = (float)GameState.Get(s_hintCooldownState);

        m_tipBg.onMouseClick += HideTip;
        m_tipBg.onRightMouseClick += HideTip;

        m_tipBgSmall.onMouseClick += HideTip;
        m_tipBgSmall.onRightMouseClick += HideTip;

        // A zero delta updates the fill frame and button state from the loaded cooldown without
        // advancing it.
        UpdateHintFill(0f);

        m_hintReady.Hide();

        NotificationCenter.AddObserver("JournalAddPage", OnDiaryRecord);

        // Collectors edition wires the strategy guide button. Any other edition hides it with its
        // background and raises the right-top panel by 80 units.
        if(App.COLLECTORS_EDITION)
        {
            m_buttonStrategyGuide.onMouseClick = OnStrategyGuideButton;
            m_layerArrow.Hide();
        }
        else
        {
            m_buttonStrategyGuide.Hide();
            m_panelRightTop.transform.localPosition = new Vector3(m_panelRightTop.transform.localPosition.x, m_panelRightTop.transform.localPosition.y + 80, m_panelRightTop.transform.localPosition.z);
            m_layerStrategyGuideButtonBg.Hide();
        }

        // The back button disables itself before the handler runs. It is enabled again only by the
        // delayed timer in the OnBackAction setter.
        m_buttonBack.onMouseClick += delegate(MouseResponder responder)
        {
            if (IsActiveToolExists())
                return;

            if (m_onBackHandler != null)
            {
                m_buttonBack.Disable();
                m_onBackHandler();
            }
        };

        // Hides the region and stores the minigame skip cooldown under the skip key before it
        // loads the dressing room level.
        m_dressingRegion.onMouseClick += delegate(MouseResponder a)
        {
            if (IsActiveToolExists())
                return;

            m_dressingRegion.Hide();
            GameState.Set(GS_SKIP_COOLDOWN_TIME_ON_LOAD_DRESSINGROOM, MinigamePanel.skipCooldown);
            App.LoadLevel("dressing_room");
        };

        // do not forget about the order
        m_animFerretAction.StopAndHide();
        m_animHintClose.Rewind(false);
        m_animHintClose.Rewind(true);

        // Opens the journal only when no ThiefJournal instance exists, and hides the zone until
        // ThiefJournal.OnLeaveAction shows it again.
        m_zoneOpenDiary.onMouseClick = delegate(MouseResponder resp)
        {
            if (IsActiveToolExists())
                return;

            if (ThiefJournal.Instance == null)
            {
                DiaryOnPanel.OpenDiary();
                m_zoneOpenDiary.Hide();
                App.LoadScreen("journal");
            }
        };

        m_zoneOpenDiary.onMouseEnter = delegate(MouseResponder resp)
        {
            DiaryOnPanel.MouseOver();
        };

        m_zoneOpenDiary.onMouseLeave = delegate(MouseResponder resp)
        {
            DiaryOnPanel.MouseOut();
        };

        // Plain assignment replaces any earlier handler, and the += then adds CloseDiary, so
        // leaving the journal shows the zone first and closes the diary second.
        ThiefJournal.OnLeaveAction = m_zoneOpenDiary.Show;
        ThiefJournal.OnLeaveAction += DiaryOnPanel.CloseDiary;

        m_transitionButton.onMouseClick += OnTransitionButtonClick;
        m_transitionButton.Hide();

        // These static events get a new subscription each time Awake runs. Both hide the
        // transition button.
        Slingshot.OnStart += delegate(Slingshot s) { m_transitionButton.Hide(); };
        DressingRoom.OnStart += delegate(DressingRoom dresingroom) { m_transitionButton.Hide(); };
    }

    /// <summary>
    /// Has a side effect: when a tool is held, it drops it and returns true. Callers return early
    /// on true, so that click does nothing else.
    /// </summary>
    public static bool IsActiveToolExists()
    {
        if (InventoryPanel.instance.activeTool != null)
        {
            InventoryPanel.instance.DropActiveTool(true, true);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Start runs ValidateStartState and then removes the input blocker.
    /// </summary>
    private void Start()
    {
        ValidateStartState();

        m_zoneTotalBlocker.Hide();
    }

	/// <summary>
	/// Recomputes the hint controls from game state. On HARDCORE the hint button is deactivated;
	/// otherwise it is active only after the ferret has been found and while no minigame panel is
	/// visible. The ferret animation is shown resting on its final frames once found; otherwise it
	/// is hidden and the button disabled. The portal click is assigned with =, so repeated calls
	/// leave a single handler.
	/// </summary>
	public void ValidateStartState()
	{
        if (Profiles.current.options.gameType == GameType.HARDCORE)
        {
            hintButton.gameObject.SetActive(false);
        }
        else if (GameState.Has("01_prison_ferret_found") && !MinigamePanel.visible)
        {            
            hintButton.gameObject.SetActive(true);
            hintButton.Show();            
        }
        else
        {            
            hintButton.gameObject.SetActive(false);
        }

        if (GameState.Has("01_prison_ferret_found"))
        {
            m_animFerretAction.Show();
            m_animFerretAction.Rewind(false);

            RewindHintActionForward();
        }
        else
        {
            m_animFerretAction.Hide();
            hintButton.Disable();
        }

        if (KnowledgeBoxFound)
        {
            // Re-enables an already found knowledge box with false as the second argument. The
            // KnowledgeBoxFound setter passes true on first discovery.
            KnowledgeBoxOnPanel.Enable(null, false);
        }

        m_regionKnowledgeBoxPortal.onMouseClick = OpenKnowledgeBox;
	}

    /// <summary>
    /// Rewinds the ferret sequence, then forces every child element with more than one frame onto
    /// its last frame. For example, a 12-frame element ends on frame 11, and single-frame elements
    /// are left as they are.
    /// </summary>
    private void RewindHintActionForward()
    {
         m_animFerretAction.Rewind(true);
        
        CompositionElement [] childObjects =  m_animFerretAction.gameObject.GetComponentsInChildren<CompositionElement>();
        foreach (CompositionElement child in childObjects)
        {        
            if (child.framesCount > 1)
            {
                child.frame = child.framesCount - 1;                 
            }
        }
    }
    
    /// <summary>
    /// Hides the portal while the knowledge_pieces screen is open. The OnClose handler shows it
    /// again at once if ReadyToOpenSlot is set, or else only after the panel's box raises
    /// OnCloseBox.
    /// </summary>
    public void OpenKnowledgeBox(MouseResponder responder)
    {
        if (IsActiveToolExists())
            return;

        App.LoadScreen("knowledge_pieces");
        m_regionKnowledgeBoxPortal.Hide();

        KnowledgePieces.OnClose += delegate
        {
            if (KnowledgePieces.ReadyToOpenSlot)
            {
                m_regionKnowledgeBoxPortal.Show();
            }
            else
            {
                KnowledgeBoxOnPanel.Instance.OnCloseBox += delegate(KnowledgeBoxOnPanel box)
                {
                    m_regionKnowledgeBoxPortal.Show();
                };
            }
        };
    }

    /// <summary>
    /// Throws if called before any Awake has set the instance.
    /// </summary>
    public static void Reload()
    {
        s_instance.ValidateStartState();
    }

    /// <summary>
    /// While GlobalHint.NeedCollectGameInfo is true, the setter changes nothing. A non-null value
    /// is stored, and the back button is enabled after s_timeToEnableButtonBack (0.7 s) only if a
    /// handler is still set at that moment, so clearing it within the delay keeps the button
    /// disabled. Null disables the button at once.
    /// </summary>
    public static Action OnBackAction
    {
        get
        {
            return instance.m_onBackHandler;
        }

        set
        {
            if(!GlobalHint.NeedCollectGameInfo)
            {
                instance.m_onBackHandler = value;
            }

            if(value != null)
            {
                if(!GlobalHint.NeedCollectGameInfo)
                {
                    instance.AddTimer(s_timeToEnableButtonBack, delegate(Timer t) 
                    { 
                        if(instance.m_onBackHandler != null) 
                        {
                            instance.m_buttonBack.Enable(); 
                        }
                    });
                }
            }
            else 
            {
                if(!GlobalHint.NeedCollectGameInfo)
                {
                    instance.m_buttonBack.Disable();
                }
            }
        }
    }

    protected virtual void OnShowHint(EventArgs e)
    {
        Debug.Log("on show hint");
        if (showHint != null)
            showHint(this, e);
    }

    /// <summary>
    /// The early exits run in this order: an open popup note consumes the click by closing; a held
    /// tool is dropped; an unfinished hidden-object scene with no panel shows a tip instead. After
    /// these checks, the postcard is closed and a target is taken from GlobalHintCandidate when a
    /// global hint is available, or from HintCandidate otherwise.
    /// </summary>
    private void OnHintButton(MouseResponder btn)
    {
        if (PopupNote.Current != null && PopupNote.Current.visible)
        {
            PopupNote.Current.ClosePopup(btn);
            return;
        }
        
        if (IsActiveToolExists())
            return;

        // When the top screen is not a Scene, the click does nothing.
        Scene currentScene = App.screenStack.Top() as Scene;
        if (currentScene != null)
        {
            // Compares the direct base type only, so only direct subclasses of HiddenObjectScene
            // match. The completion check reads the key "<screen name>_complete".
            if ((App.screenStack.Top()).GetType().BaseType == typeof(HiddenObjectScene) && !HiddenObjectPanel.visible && !GameState.Has(App.screenStack.Top().name + "_complete"))
            {
                ShowTip(Localization.GetString("ho_on_visit_without_note", "tips"));
                AudioSystem.PlaySound("common/tip");
                return;
            }

            currentScene.ClosePostCard(null);

            Vector2? hintPosition = 
                GlobalHint.Available 
                ? currentScene.GlobalHintCandidate() 
                : currentScene.HintCandidate()
            ;

            if (hintPosition != null) // there is hint to show
            {
                // The combined length of the ferret and close animations becomes the scene scroll
                // time, so the scene movement lasts as long as both animations.
                float animDuration = m_animFerretAction.duration + m_animHintClose.duration;

                m_zoneTotalBlocker.Show();

                // For an apply-tool hint, the inventory is opened and locked if it was unlocked.
                // The flag stored in the ferret's userInfo, false at this point, tells
                // ShowHintedToolForApply to unlock and close the inventory afterwards. Any earlier
                // entry is removed first so no stale value from a previous hint remains.
                string applytooltaskhinted_tool_name = (string)GameState.Get("is_applytooltask_hinted", string.Empty);
                if (applytooltaskhinted_tool_name != string.Empty)
                {
                    InventoryPanel.DoOpen();

                    if(m_animFerretAction.userInfo.ContainsKey("inventory_was_locked"))
                    {
                        m_animFerretAction.userInfo.Remove("inventory_was_locked");
                    }

                    if (!InventoryPanel.instance.Locked)
                    {
                        m_animFerretAction.userInfo.Add("inventory_was_locked", InventoryPanel.instance.Locked);
                        InventoryPanel.instance.LockInventory(InventoryPanel.instance.btnInventoryUnlocked);                        
                    }
                }

                // When the ferret finishes, the blind mask is restored and the close animation
                // plays. When that finishes, the ferret rests on its final frames and the cooldown
                // starts: 30 s normally, or 0 when the hint was a transition hint, in which case
                // that flag is also cleared.
                m_animFerretAction.onFinish = delegate(CompositionSequence anim)
                {
                    m_blindMaskBeforeKnowladgeBoxFound.visible = m_blindWasVisible;

                    // animation of closing ferret hint happen after facet action
                    m_animHintClose.onFinish = delegate(CompositionSequence animClose)
                    {
                        m_animFerretAction.Rewind(false);
                        RewindHintActionForward();

                        if (!GameState.Has("is_transition_hinted"))
                        {
                            m_hintCooldown = s_HintCooldownTime;
                        }
                        else
                        {
                            m_hintCooldown = 0;
                            GameState.Remove("is_transition_hinted");
                        }
                    };

                    m_animHintClose.ShowAndPlay();
                };

                // Cleared by the onFinish passed to HintCircleFlyToTargetPos below.
                m_ferretInAction = true;
                m_animHintClose.Hide();

                m_blindWasVisible = m_blindMaskBeforeKnowladgeBoxFound.visible;
                m_blindMaskBeforeKnowladgeBoxFound.Hide();

                m_animFerretAction.ShowAndPlay();
                AudioSystem.PlaySound("common/hint_feret");

                hintButton.Disable();

                // A target within half the circle's hotspot x of the left or right edge scrolls
                // the scene fully to that side. For example, with leftSide 0 and hotSpot.x 100, a
                // target at x 40 shifts the scene by scrollLeftDistance minus its x. The circle is
                // offset by the same shift so it ends up over the target once the scene has moved.
                if (currentScene.scrolled)
                {
                    float sceneNewAbsX = 0;
                    
                    if (hintPosition.Value.x < UI.leftSide + m_hintCircle.hotSpot.x * 0.5f)
                    {
                        sceneNewAbsX = currentScene.scrollLeftDistance - currentScene.x;
                    }
                    else if (hintPosition.Value.x > UI.rightSide - m_hintCircle.hotSpot.x * 0.5f)
                    {
                        sceneNewAbsX = -(currentScene.scrollRightDistance + currentScene.x);
                    }
                    
                    if (sceneNewAbsX != 0)
                    {
                        // setting sceneNewAbsX, scrolled flag will be false, which trigger Available to have false
                        currentScene.scrolled = false;

                        // Eases the scene by the shift over the combined animation time. The
                        // onFinish below sets scrolled back to true once the circle's pulse ends.
                        Actions.Action sceneMovingAction = EaseOut.Create(MoveBy.Create(animDuration, new Vector3(sceneNewAbsX, 0, 0)), 2f);
                        m_hintCircle.globalPos = (new Vector3(sceneNewAbsX, 0, (m_hintCircle.transform.position.z)) + (Vector3)hintPosition.Value);

                        HintCircleFlyToTargetPos(delegate { currentScene.scrolled = true; m_ferretInAction = false; }, m_hintAnimFlyingDelay);
                        
                        currentScene.RunAction(sceneMovingAction.Clone()); // start moving scene
                    }
                    else
                    {
                        m_hintCircle.globalPos = hintPosition.Value;
                        HintCircleFlyToTargetPos(delegate { m_ferretInAction = false; }, m_hintAnimFlyingDelay);                        
                    }

                }
                else
                {
                    // Without scrolling the circle goes straight to the target. In the dressing
                    // room the global candidate is used when it exists, with the first candidate
                    // as the fallback.
                    Vector2 newTargetPosition = Vector2.zero;
                    if (App.screenStack.Top().GetType() == typeof(DressingRoom))
                    {
                        hintPosition = currentScene.GlobalHintCandidate() ?? hintPosition;
                    }

                    newTargetPosition = hintPosition.Value;
                    m_hintCircle.globalPos = newTargetPosition;
                    HintCircleFlyToTargetPos(delegate { m_ferretInAction = false; }, m_hintAnimFlyingDelay);                    
                }
            }
            else
            {
                // With no candidate, only a tip and a sound are given, and neither the blocker nor
                // the cooldown is touched.
                if(App.screenStack.Top().GetType() == typeof(DressingRoom))
                {
                    ShowTip(Localization.GetString("dressing_room_hint", "tips"));
                }
                else
                {
                    ShowTip(Localization.GetString("global_hint_empty", "tips"));
                }

                AudioSystem.PlaySound("common/tip");
            }
        }
    }

    /// <summary>
    /// After the delay, a sparkle flies from a fixed start (165 right of the left side, y 200) to
    /// the circle's position, or to a hinted portal if ShowHintCursorOnPortals rewrites the end
    /// point through the ref. Both control points sit at or above the top of the screen, so the
    /// path arcs overhead. An apply-tool copy may start in parallel. A trail particle follows the
    /// sparkle and is destroyed 0.5 s after arrival, when AnimateHintCircle takes over.
    /// </summary>
    private void HintCircleFlyToTargetPos(System.Action onFinish, float delay = 1.2f)
    {
        AddTimer(delay, delegate 
        { 
            Vector3 cursorStartingPoint = new Vector3(UI.leftSide + 165, 200, m_hintCircle.z);
            Vector3 targetPointOnScreen =  m_hintCircle.transform.position;

            ShowHintCursorOnPortals(ref targetPointOnScreen, m_hintAnimDurationOfFlying);

            m_layerHintSparcles.transform.position = cursorStartingPoint;

            BezierConfig cfg = new BezierConfig 
            { 
                endPosition = targetPointOnScreen,
                controlPoint1 = new Vector3(UI.leftSide, App.ScreenHeight + 200, cursorStartingPoint.z),                                
                controlPoint2 = new Vector3(UI.rightSide, App.ScreenHeight, targetPointOnScreen.z),                
            };

            m_layerHintSparcles.Show();
            m_layerHintSparcles.opacity = 1;
            m_layerHintSparcles.PlayAnimation(ChangeType.StartToEndCycled);

            Vector3 finalTargetPointOnScreen = Vector3.zero;
            ShowHintedToolForApply(ref finalTargetPointOnScreen, m_hintAnimDurationOfFlying);

            GameObject trail = (GameObject)Instantiate(Resources.Load("particles/hint_trail"), transform.position, Quaternion.identity);
            trail.transform.parent = m_layerHintSparcles.transform;
            trail.transform.localPosition = new Vector3(0, 0, 1);
            trail.transform.localScale = new Vector3(1, 1, 1);

            m_layerHintSparcles.RunAction(
                Sequence.Create(
                    BezierTo.Create(m_hintAnimDurationOfFlying, cfg),
                    CallFunc.Create(delegate 
                        { 
                            Destroy(trail.gameObject, 0.5f);
                            AnimateHintCircle(onFinish);
                        }
                    )
                )
            );
        });
    }

    /// <summary>
    /// Swaps the sparkle for the pulsing circle. After m_hintAnimDurationOnTargetPosition, onFinish
    /// runs first, then the blocker is released and the circle is hidden.
    /// </summary>
    private void AnimateHintCircle(System.Action onFinish = null)
    {
        m_layerHintSparcles.StopAnimation();
        m_layerHintSparcles.Hide();

        AudioSystem.PlaySound("common/hint");
        m_hintCircle.Show();
        m_hintCircle.opacity = 1;
        m_hintCircle.PlayAnimation(ChangeType.StartToEndCycled);

        AddTimer(m_hintAnimDurationOnTargetPosition, delegate(Timer t)
        { 
            if (onFinish != null)
                onFinish(); 

            m_zoneTotalBlocker.Hide();
            m_hintCircle.Hide();
            m_hintCircle.StopAnimation();
        });
    }

    public Vector2 hintTarget
    {
        get
        {
            return m_hintTarget;
        }

		// Moves the circle's local position only when the value actually changes.
		set
		{
			if (m_hintTarget == value)
				return;

			m_hintCircle.pos = value;
			m_hintTarget = value;
		}
    }

    private void OnStrategyGuideButton(MouseResponder sgButton)
    {
        if (IsActiveToolExists())
            return;

        App.LoadScreen("strategy_guide");
    }

    public void LateUpdate()
    {
        if (!s_instance.enabled)
        {
            LOG.Log("ingame panel was disabled");
        }
    }

    /// <summary>
    /// The cooldown advances only while the panel is visible and no minigame panel is shown. With
    /// cheats enabled and the console closed, R clears the minigame skip cooldown, or otherwise
    /// marks the ferret found, revalidates the controls and clears the hint cooldown.
    /// </summary>
    public override void DoUpdate(float timeDelta)
    {
        if (m_hintAnimNeddRewind)
        {
            m_hintAnimNeddRewind = false;
            RewindHintActionForward();
        }

        if (!MinigamePanel.visible && m_visible)
        {
            UpdateHintFill(timeDelta);
        }

        if (App.CHEATS_ENABLED && Input.GetKeyDown(KeyCode.R) && !Console.visible)
        {
            if (MinigamePanel.visible)
            {
                MinigamePanel.skipCooldown = 0;
            }
            else
            {
                GameState.SetIfNot("01_prison_ferret_found", true);
                instance.ValidateStartState();
                m_hintCooldown = 0;
            }
        }
    }

    /// <summary>
    /// Game types ordered above EXPERT return at once, so their cooldown neither counts down nor
    /// gets saved. For the rest, the countdown is clamped at 0, and the fill frame grows with
    /// elapsed time: with 11 frames and 12 s left, frame = floor(10 * 18 / 30) = 6. At zero the
    /// fill shows its last frame.
    /// </summary>
    private void UpdateHintFill(float timeDelta)
    {
        if (Profiles.current.options.gameType > GameType.EXPERT)
            return;

        bool isCooldown = false;

        if (m_hintCooldown > 0f)
        {
            if (Profiles.current.options.gameType == GameType.CASUAL)
            {
                m_hintCooldown -= timeDelta;
            }
            else
            {
                m_hintCooldown -= timeDelta * 0.5f;
            }
            isCooldown = true;
        }

        if (m_hintCooldown <= 0)
        {
            m_hintCooldown = 0;
            
            // The button is enabled only after the ferret has been found and while no hint is in
            // progress. Otherwise it stays disabled even with no cooldown left.
            if (GameState.Has("01_prison_ferret_found") && !m_ferretInAction)
            {                
                hintButton.Enable();
            }
            
            m_hintFill.frame = m_hintFill.framesCount - 1;

            // True only on the update where a positive cooldown reaches zero, so this runs once
            // per cooldown.
            if (isCooldown)
            {
                BlinkHintReady();
            }
        }
        else
        {
            hintButton.Disable();

            m_hintFill.Show();
            m_hintFill.frame = Mathf.FloorToInt((m_hintFill.framesCount - 1) * (s_HintCooldownTime - m_hintCooldown)/s_HintCooldownTime);
        }

        // Scrubs the close animation in proportion to the remaining cooldown: 30 s left maps to
        // its full duration and 0 s to its start.
        if (!m_ferretInAction)
        {
            m_animHintClose.Rewind(m_hintCooldown * m_animHintClose.duration / s_HintCooldownTime);
        }
        
        GameState.Set(s_hintCooldownState, m_hintCooldown);
    }

    /// <summary>
    /// Maps invProgress to a fill frame. With 11 frames, 0.5 gives frame 5. The value is not
    /// clamped here, so callers keep it between 0 and 1.
    /// </summary>
    public static void UpdateHintFillIdx(float invProgress)
    {
        if (s_instance != null)
        {
            s_instance.m_hintFill.frame = Mathf.FloorToInt((s_instance.m_hintFill.framesCount - 1) * invProgress);
        }
    }

    public static void BlinkHintReady()
    {
        if (s_instance != null)
        {
        }
    }
    
    /// <summary>
    /// The setter does not write GameState. The next UpdateHintFill call stores the new value.
    /// </summary>
    public float hintCooldown
    {
        get 
        {
            return m_hintCooldown;
        }
        set
        {
            m_hintCooldown = value;
        }
    }

    /// <summary>
    /// Also calls UpdateHintFill with zero delta so the button and fill match the current cooldown.
    /// </summary>
    public void HideHint()
    {
        m_hintCircle.Hide();
        UpdateHintFill(0);
    }

    /// <summary>
    /// Unity's Invoke finds HideHint by its string name after 0.75 s, which gives the fade time to
    /// play.
    /// </summary>
    public void HideHintDynamically()
    {
        m_hintCircle.FadeOut();
        Invoke("HideHint", 0.75f);
    }
    
    public void HideHintIfNeeded()
    {
        if (m_hintCircle.visible) 
        {
            HideHintDynamically();
        }
    }

    private void OnMenuButton(MouseResponder btn)
    {
        if (IsActiveToolExists())
            return;

        IngameMenuScreen.DoShow();
    }

    private void OnDiaryClick(MouseResponder diaryButton)
    {
    }

    private void OnDiaryRecord(Notification notify)
    {
    }

    /// <summary>
    /// Uses the wide or small tip controls depending on the screen. The text fades from half to
    /// full alpha over 0.25 s and is wrapped to 1360 minus the side margin; a margin of 342 gives a
    /// width of 1018.
    /// </summary>
    public static void ShowTip(string tip)
    {
        if (s_instance != null)
        {
            TextMesh tipText = App.widescreen ? s_instance.m_tipText : s_instance.m_tipTextSmall;
            Sprite tipBg = App.widescreen ? s_instance.m_tipBg : s_instance.m_tipBgSmall;

            tipText.text = tip;

            Color origColor = tipText.renderer.material.color;
            origColor.a = 1;

            Color tempColor = origColor;
            tempColor.a = 0.5f;

            tipText.gameObject.AddComponent<ColorChanger>().Change(tempColor, origColor, 0f, 0.25f);
            tipText.AlignWords(1360f - (App.screenSize.x - UI.viewSize.x), 100f);

            const float tipBgShift = 30f;
            // Each line moves the background 30 units lower, so two lines place it at ScreenHeight
            // minus 60. A new hide timer is created only when no tip is showing or the line count
            // changed; otherwise the existing timer is reset to 5 s.
            int linesInCurTip = tipText.text.Split(new char[] { '\n' }).Length;

            if (s_instance.m_hideTipTimer == null || s_instance.m_linesInLastTip != linesInCurTip)
            {
                tipBg.gameObject.AddComponent<LocalPositionChanger>().Change(
                (new Vector3(tipBg.pos.x, App.ScreenHeight - tipBgShift * linesInCurTip, -100)), 0f, 0.25f);

                s_instance.m_hideTipTimer = s_instance.gameObject.AddComponent<Timer>();
                s_instance.m_hideTipTimer.Init(c_tipShownTime, HideTip, false);

                s_instance.m_linesInLastTip = linesInCurTip;
            }
            else
            {
                s_instance.m_hideTipTimer.timeToFire = c_tipShownTime;
            }
        }
    }

    /// <summary>
    /// Changes only the remaining time of the current tip's timer, and does nothing when no tip is
    /// showing.
    /// </summary>
    public static void SetHintShownTime(float time)
    {
        if (s_instance && s_instance.m_hideTipTimer != null)
            s_instance.m_hideTipTimer.timeToFire = time;
    }

    /// <summary>
    /// Asks for the timer to be destroyed only when one exists.
    /// </summary>
    public static void HideTip()
    {
        if(s_instance != null)
            HideTip(s_instance.m_hideTipTimer != null);
    }

    /// <summary>
    /// Slides the background 63 units above the top of the screen and clears the timer reference.
    /// The timer path passes false, so Destroy is not called on the Timer that fired.
    /// </summary>
    public static void HideTip(bool destroyTimer)
    {
        const float tipBgShift = 63;

        Sprite tipBg = App.widescreen ? s_instance.m_tipBg : s_instance.m_tipBgSmall;

        tipBg.gameObject.AddComponent<LocalPositionChanger>().Change(
            (new Vector3(tipBg.pos.x, App.ScreenHeight + tipBgShift, -100)), 0f, 0.25f);

        if (destroyTimer && s_instance.m_hideTipTimer != null)
        {
            Destroy(s_instance.m_hideTipTimer);
        }

        s_instance.m_hideTipTimer = null;
    }
	
	/// <summary>
	/// Handler for left and right clicks on either tip background.
	/// </summary>
	private static void HideTip(MouseResponder trigger)
	{
        HideTip(true);
	}

    private static void HideTip(Timer timer)
    {
        HideTip(false);
    }

    /// <summary>
    /// Instant hide: disables this behaviour, moves the panel to (-2000, -2000), records and hides
    /// the inventory, hidden-object and minigame panels, and makes the guide and menu buttons
    /// ignore the mouse. Returns false when there is no instance or the panel is already hidden.
    /// </summary>
    public static bool Hide()
    {
        LOG.Log("hey, you. Check hint and Skip");
        
        if (s_instance != null && s_instance.m_visible)
        {  
            s_instance.enabled = false;
            s_instance.m_visible = false;    

            Vector3 pos = s_instance.transform.localPosition;
            pos.y = -2000;
            pos.x = -2000;
            s_instance.transform.localPosition = pos;

            m_inventoryWasVisible = InventoryPanel.visible;
            if (m_inventoryWasVisible)
                InventoryPanel.Hide();

            m_hoPanelWasVisible = HiddenObjectPanel.visible;
            if (m_hoPanelWasVisible)
                HiddenObjectPanel.Hide();

            m_minigamePanelWasVisible = MinigamePanel.visible;
            if (m_minigamePanelWasVisible)
                MinigamePanel.Hide();

            s_instance.m_buttonStrategyGuide.ignoreMouse = true;
            s_instance.menuButton.ignoreMouse = true;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Mirror of Hide. It does not rerun ValidateStartState, which ShowDynamically does.
    /// </summary>
    public static bool Show()
    {
        if (s_instance != null && !s_instance.m_visible)
        {
            s_instance.enabled = true;
            LOG.Log("ingame_panel enabled");
            s_instance.m_visible = true;

            Vector3 pos = s_instance.transform.localPosition;
            pos.x = 0;
            pos.y = 0;
            s_instance.transform.localPosition = pos;

            if (m_inventoryWasVisible)
                InventoryPanel.Show();

            if (m_hoPanelWasVisible)
                HiddenObjectPanel.Show();

            if (m_minigamePanelWasVisible)
                MinigamePanel.Show();

            s_instance.m_buttonStrategyGuide.ignoreMouse = false;
            s_instance.menuButton.ignoreMouse = false;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Slides the side panels 1000 units off each side over 0.25 s. Unlike Hide, it leaves the
    /// behaviour enabled, so DoUpdate keeps running with m_visible false.
    /// </summary>
    public static bool HideDynamically()
    {
        if (s_instance != null && s_instance.m_visible)
        {
            AudioSystem.PlaySound("hide_inventory_panel");

            s_instance.m_panelLeft.AddComponent<LocalPositionChanger>().Change(
                new Vector3(-1000, 0, -100), 0f, 0.25f);

            s_instance.m_panelRight.AddComponent<LocalPositionChanger>().Change(
                new Vector3(1000, 0, -100), 0f, 0.25f);

            m_inventoryWasVisible = InventoryPanel.visible;
            if (m_inventoryWasVisible)
                InventoryPanel.Hide();

            m_hoPanelWasVisible = HiddenObjectPanel.visible;
            if (m_hoPanelWasVisible)
                HiddenObjectPanel.Hide();

            m_minigamePanelWasVisible = MinigamePanel.visible;
            if (m_minigamePanelWasVisible)
                MinigamePanel.Hide();

            s_instance.m_visible = false;
            s_instance.m_buttonStrategyGuide.ignoreMouse = true;
            s_instance.menuButton.ignoreMouse = true;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Resets the panel to the origin and slides the side panels back to the same margin offsets
    /// Awake computes. It then restores the recorded sibling panels and revalidates the hint
    /// controls.
    /// </summary>
    public static bool ShowDynamically()
    {
        if (s_instance != null && !s_instance.m_visible)
        {
            AudioSystem.PlaySound("show_inventory_panel");

            Vector3 pos = s_instance.transform.localPosition;
            pos.x = 0;
            pos.y = 0;
            s_instance.transform.localPosition = pos;

            float panelLeftPositionX = App.widescreen ? 0 : (App.screenSize.x - UI.viewSize.x)/2;
            float panelRightPositionX = App.widescreen ? 0 : -1f * (App.screenSize.x - UI.viewSize.x) / 2;

            s_instance.m_panelLeft.AddComponent<LocalPositionChanger>().Change(
                new Vector3 { x = panelLeftPositionX}, 0f, 0.25f);

            s_instance.m_panelRight.AddComponent<LocalPositionChanger>().Change(
                new Vector3 { x = panelRightPositionX}, 0f, 0.25f);


            if (m_inventoryWasVisible)
                InventoryPanel.Show();

            if (m_hoPanelWasVisible)
                HiddenObjectPanel.Show();

            if (m_minigamePanelWasVisible)
                MinigamePanel.Show();

            s_instance.m_visible = true;
            s_instance.m_buttonStrategyGuide.ignoreMouse = false;
            s_instance.menuButton.ignoreMouse = false;

            s_instance.ValidateStartState();

            return true;
        }
        return false;
    }

    /// <summary>
    /// Slides the top bar down to the top edge and the bottom bar up to the bottom edge over 0.25
    /// s, giving a letterbox. MovieFadeOut moves both fully off screen.
    /// </summary>
    public static void MovieFadeIn()
    {
        if (s_instance != null)
        {
            s_instance.m_topFade.gameObject.AddComponent<LocalPositionChanger>().Change(
                new Vector3(App.ScreenWidth / 2, App.ScreenHeight - s_instance.m_topFade.height + s_instance.m_topFade.hotSpot.y, -100), 0f, 0.25f);

            s_instance.m_bottomFade.gameObject.AddComponent<LocalPositionChanger>().Change(
                new Vector3(App.ScreenWidth / 2, s_instance.m_bottomFade.hotSpot.y, -100), 0f, 0.25f);
        }
    }

    public static void MovieFadeOut()
    {
        if (s_instance != null)
        {
            s_instance.m_topFade.gameObject.AddComponent<LocalPositionChanger>().Change(
                new Vector3(App.ScreenWidth / 2, App.ScreenHeight + s_instance.m_topFade.hotSpot.y, -100), 0f, 0.25f);

            s_instance.m_bottomFade.gameObject.AddComponent<LocalPositionChanger>().Change(
                new Vector3(App.ScreenWidth / 2, -1f * s_instance.m_bottomFade.height + s_instance.m_bottomFade.hotSpot.y, -100), 0f, 0.25f);
        }
    }

    /// <summary>
    /// Draws the screen rectangle in the editor scene view.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(Vector2.zero, new Vector3(App.ScreenWidth, 0));
        Gizmos.DrawLine(new Vector3(App.ScreenWidth, 0), new Vector3(App.ScreenWidth, App.ScreenHeight));
        Gizmos.DrawLine(new Vector3(App.ScreenWidth, App.ScreenHeight), new Vector3(0, App.ScreenHeight));
        Gizmos.DrawLine(new Vector3(0, App.ScreenHeight), Vector2.zero);
    }

    /// <summary>
    /// Freezes the panel and its children when the application loses focus, and unfreezes them when
    /// focus returns.
    /// </summary>
    void OnApplicationFocus(bool focus) 
    {
        if (!focus)
        {
            Freeze();
        }
        else
        {
            UnFreeze();
        }
    }
    
    /// <summary>
    /// Passes the freeze on to every MonoBehaviourEx under this object. OnUnFreeze walks the same
    /// set.
    /// </summary>
    public override void OnFreeze()
    {
        base.OnFreeze();
        
        MonoBehaviourEx[] m_monoBehs = GetComponentsInChildren< MonoBehaviourEx>();
        
        foreach (var behaviour in m_monoBehs)
        {
            behaviour.Freeze();
        }
    }
    
    public override void OnUnFreeze()
    {
        base.OnUnFreeze();
        
        MonoBehaviourEx[] m_monoBehs = GetComponentsInChildren< MonoBehaviourEx>();
        
        foreach (var behaviour in m_monoBehs)
        {
            behaviour.UnFreeze();
        }
    }
    
    public Button returnButton
    {
        get { return m_buttonBack; }
    }

    /// <summary>
    /// The setter acts only when the value changes. True records the find and enables the box with
    /// animation one second later, which needs a live instance for its timer. False removes the
    /// record and disables the box at once.
    /// </summary>
    public static bool KnowledgeBoxFound
    {
        get 
        {
            return GameState.Has("knowledge_box_found");
        }

        set
        {
            if (value && !KnowledgeBoxFound)
            {
                GameState.Set("knowledge_box_found", true);
                s_instance.AddTimer(1f, delegate { KnowledgeBoxOnPanel.Enable(null, true); });
            }
            else if(!value && KnowledgeBoxFound)
            {
                GameState.Remove("knowledge_box_found");
                KnowledgeBoxOnPanel.Disable();
            }
        }
    }

    public static void DressingButtonShow()
    {
        if (instance != null)
        {
            instance.dressingRegion.Show();
        }
    }

    /// <summary>
    /// Shows the dressing region after the given delay, using this panel's timer.
    /// </summary>
    public static void DressingButtonShow(float time)
    {
        if (instance != null)
        {
            instance.AddTimer(time, delegate(Timer t) { instance.dressingRegion.Show(); });
        }
    }

    public static void DressingButtonHide()
    {
        if (instance != null)
        { 
            instance.dressingRegion.Hide();
        }
    }

    public Vector2 DiaryButtonPosition
    {
        get { return zoneOpenDiary.globalPos; }
    }

    public Vector2 DressingButtonPosition
    {
        get { return dressingRegion.globalPos; }
    }

    public Vector3 KnowladgeBoxPosition
    {
        get { return m_regionKnowledgeBoxPortal.transform.position; }
    }

    public MouseResponder KnowledgeBoxPortal
    {
        get { return m_regionKnowledgeBoxPortal; }
    }

    public Button SGButton
    {
        get { return m_buttonStrategyGuide; }
    }

    public TextButton menuButton
    {
        get { return m_menuButton; }
    }

	public TextButton hintButton
	{
		get { return m_hintButton; }
	}
    
    public ActiveZone zoneOpenDiary
    {
        get { return m_zoneOpenDiary; }
    }

    public ActiveRegion dressingRegion
    {
        get { return m_dressingRegion; }
    }

    /// <summary>
    /// Reads and clears the pending tool name, then scrolls the inventory until that tool's slot is
    /// visible. A 275 by 370 copy of the circle is placed in the slot, and a sparkle copy arcs to
    /// it over delay seconds. On arrival the circle copy pulses for the target duration, then both
    /// copies are destroyed. The slot's world position is returned through the ref.
    /// </summary>
    private void ShowHintedToolForApply(ref Vector3 position, float delay)
    {
        string applytooltaskhinted_tool_name = (string)GameState.Get("is_applytooltask_hinted", string.Empty);

        if (applytooltaskhinted_tool_name != string.Empty)
        {
            GameState.Set("is_applytooltask_hinted", string.Empty);

            scrollLeftCheck = true;
            FindInventorySlot(applytooltaskhinted_tool_name);

            Sprite slot = null;
            slot = InventoryPanel.instance.GetObject<Sprite>("tool_" + applytooltaskhinted_tool_name);
            if (slot != null)
            {
                Sprite m_hintCircleCopy = m_hintCircle.Clone();

                m_hintCircleCopy.transform.parent = slot.transform;
                m_hintCircleCopy.width = 275f;
                m_hintCircleCopy.height = 370f;
                m_hintCircleCopy.HotSpotToCenter();

                m_hintCircleCopy.transform.localPosition = new Vector3(0, 0, -100);
                m_hintCircleCopy.ignoreMouse = true;
                m_hintCircleCopy.Hide();
                m_hintCircleCopy.StopAnimation();

                position = m_hintCircleCopy.transform.position;

                BezierConfig cfg = new BezierConfig 
                { 
                    endPosition = position,
                    controlPoint1 = new Vector3(UI.leftSide, App.ScreenHeight, position.z),
                    controlPoint2 = new Vector3(UI.rightSide, App.ScreenHeight, position.z),
                };

                Sprite m_layerHintSparclesCopy = m_layerHintSparcles.Clone();
                m_layerHintSparclesCopy.RunAction(
                    Sequence.Create(
                        BezierTo.Create(delay, cfg),
                        CallFunc.Create(delegate 
                            {
                                m_layerHintSparclesCopy.StopAnimation();
                                m_layerHintSparclesCopy.Hide();

                                m_hintCircleCopy.Show();
                                m_hintCircleCopy.opacity = 1;
                                m_hintCircleCopy.PlayAnimation(ChangeType.StartToEndCycled);

                                AddTimer(m_hintAnimDurationOnTargetPosition, delegate(Timer t)
                                { 
                                    m_layerHintSparclesCopy.Destroy();
                                    Destroy(m_hintCircleCopy.gameObject); 

                                    // A present key holding false means OnHintButton locked an
                                    // inventory that had been unlocked, so only then is it
                                    // unlocked and closed again.
                                    if (m_animFerretAction.userInfo.ContainsKey("inventory_was_locked") && !((bool)m_animFerretAction.userInfo["inventory_was_locked"]))
                                    {
                                        if (InventoryPanel.instance.Locked)
                                        {
                                            InventoryPanel.instance.UnlockInventory(InventoryPanel.instance.btnInventoryLocked);
                                        }

                                        InventoryPanel.DoClose();
                                    }

                                });
                            }
                        )
                    )
                );

                // The trail outlives the flight by 0.5 s. It is parented to the sparkle copy,
                // which is destroyed when the pulse ends.
                GameObject trail = (GameObject)Instantiate(Resources.Load("particles/hint_trail"), transform.position, Quaternion.identity);
                trail.transform.parent = m_layerHintSparclesCopy.transform;
                trail.transform.localPosition = new Vector3(0, 0, 1);
                trail.transform.localScale = new Vector3(1, 1, 1);
                Destroy(trail, delay + 0.5f);
            }
        }
    }

    /// <summary>
    /// Reads and clears the pending portal name and sends the flight end point to that zone
    /// instead. The y of both the end point and the circle is clamped to a minimum: the full
    /// minLowBound with the inventory open, half of it otherwise. For example, with a bound of 200
    /// and the inventory closed, a zone at y 60 gets its cursor at y 100.
    /// </summary>
    private void ShowHintCursorOnPortals(ref Vector3 position, float cursorShowingDelay)
    {
        string hintedPortalName = (string)GameState.Get("is_portal_hinted", string.Empty);
      
        if (hintedPortalName != string.Empty)
        {
            GameState.Set("is_portal_hinted", string.Empty);
            ActiveZone zone = App.screenStack.Top().GetObject<ActiveZone>(hintedPortalName);


			float finalCursorMinLowBound = InventoryPanel.instance.open ? TouchScreenHint.minLowBound : TouchScreenHint.minLowBound / 2;
			float cursorY = zone.transform.position.y < finalCursorMinLowBound ? finalCursorMinLowBound : zone.transform.position.y;

			m_hintCircle.y = m_hintCircle.transform.position.y < finalCursorMinLowBound ? finalCursorMinLowBound : m_hintCircle.transform.position.y;

            position.x = zone.transform.position.x;
			position.y = cursorY;

			// After the flight, a copy of the zone's cursor appears at the zone, 1.5 times larger
			// on phones. The zone's cursorShowed flag stays true for the target duration, the same
			// time after which the copy is destroyed.
			AddTimer(cursorShowingDelay, delegate(Timer t)
            {
                zone.userInfo["cursorShowed"] = true;

				Sprite cursor =  TouchScreenHint.CopyCursor(App.cursors[zone.cursor], new Vector3(zone.transform.position.x, cursorY, zone.transform.position.z - 100), zone.transform);
                if (App.isPhone)
                {
                    cursor.scale = new Vector2(1.5f, 1.5f);
                }

                cursor.ignoreMouse = true;
                cursor.opacity = 1;

                AddTimer(m_hintAnimDurationOnTargetPosition, delegate(Timer t2)
                { 
                    zone.userInfo["cursorShowed"] = false;
                });

				Destroy(cursor.gameObject, m_hintAnimDurationOnTargetPosition);
            });
        }
    }

    /// <summary>
    /// A zoomed-in scene, with scale x above 1 or y above 1, is first zoomed out, and
    /// ZoomToMinScale returns the duration. The transition starts 0.1 s after that.
    /// </summary>
    private void OnTransitionButtonClick(MouseResponder m)
    {
        if (IsActiveToolExists())
            return;

        Screen currentTopScreen = App.screenStack.Top();

        if (currentTopScreen != null && currentTopScreen is Scene)
        {
            Scene currentScene = currentTopScreen as Scene;

            float animDuration = 0;

            // hide all zooms on menu
            ZoomedScreen zoomedSreen = currentScene.GetComponent<ZoomedScreen>();
            if(zoomedSreen != null)
            {
                if(currentScene.scale.x > 1f || currentScene.y > 1f)
                {
                    animDuration = zoomedSreen.ZoomToMinScale(2f);
                }
            }

            AddTimer(animDuration + 0.1f, delegate(Timer t) 
            { 
                ActivateTransition(currentScene); 
            });
        }
    }

    /// <summary>
    /// Disables the button for 2.5 s and shows a navigation cursor on each eligible portal: not
    /// ignoring the mouse, not using the Zoom cursor, and either without "zoom" in its name or
    /// marked with "&lt;name&gt;_is_fs_zoom" in state. Only when every shown portal lies outside 0
    /// to ScreenWidth does one of them, picked at random, become the scroll target.
    /// </summary>
    private void ActivateTransition(Scene currentScene)
    {
        m_transitionButton.Disable();

        AddTimer(2.5f, delegate(Timer t)
        { 
            m_transitionButton.Enable(); 
        });
                
        Vector2? posPortal = null;
        
        List<ActiveZone> zonesOutsideScrene = new List<ActiveZone>();

        int enabledPortalsAmount = 0;

        foreach (KeyValuePair<string, ActiveZone> portalNamePair in currentScene.portals)
        {
            if (!portalNamePair.Value.ignoreMouse && portalNamePair.Value.cursor != Cursor.Type.Zoom)
            {                                
                if (!portalNamePair.Key.Contains("zoom") || GameState.Has(portalNamePair.Key + "_is_fs_zoom"))
                {
                    TouchScreenHint.ShowNavigationCursor(portalNamePair.Value);
                    enabledPortalsAmount++;

                    if (portalNamePair.Value.transform.position.x < 0 || portalNamePair.Value.transform.position.x > App.ScreenWidth)
                    {
                        zonesOutsideScrene.Add(portalNamePair.Value);
                    }
                }
            }
        }


        if (zonesOutsideScrene.Count != 0 && zonesOutsideScrene.Count == enabledPortalsAmount)
        {
            posPortal = zonesOutsideScrene[Randomizer.Int(0, zonesOutsideScrene.Count - 1)].transform.position;
        }        

        if (posPortal != null && currentScene.scrolled)
        {
            float sceneNewAbsX = 0;
            // The visible window runs from -x to -x + ScreenWidth, and the scene scrolls fully
            // toward the side the portal lies on.
            if (posPortal.Value.x < Mathf.Abs(currentScene.x))
            {
                sceneNewAbsX = currentScene.scrollLeftDistance - currentScene.x;
            }
            else if (posPortal.Value.x > -currentScene.x + App.ScreenWidth)
            {
                sceneNewAbsX = -(currentScene.scrollRightDistance + currentScene.x);
            }

            if (sceneNewAbsX != 0)
            {
                // setting sceneNewAbsX, scrolled flag will be false, which trigger Available to have false
                float animDuration = Mathf.Abs(sceneNewAbsX)/(currentScene.scrollLeftDistance + currentScene.scrollRightDistance);
                currentScene.scrolled = false;
                
                // The duration is the shift's share of the total scroll range. A shift of 400 out
                // of 1000 takes 0.4 s.
                Actions.Action sceneMovingAction = (EaseOut.Create(MoveBy.Create(animDuration, new Vector3(sceneNewAbsX, 0, 0)), 2f));

                Actions.Action completeAction = Sequence.Create(sceneMovingAction, CallFunc.Create(delegate
                {
				    if (currentScene != null)
				    {
					    currentScene.scrolled = true;
				    }
                }));
          
                // The scene runs a clone of the move, while the circle runs the original sequence
                // only as a timer that sets scrolled back to true after the same duration.
                currentScene.RunAction(sceneMovingAction.Clone()); // start moving scene
                m_hintCircle.RunAction(completeAction);
            }
        }
    }

    public static GameObject BottomPortalBackCentralPoint
    {
        get
        {
            if(s_instance != null)
            {
                return s_instance.m_bottomPortalBackCentralPoint;
            }

            return null;
        }
    }

    /// <summary>
    /// Each call makes one scroll step and recurses until the slot exists. It scrolls right while
    /// FastScrollRight returns true, switches to the left when that fails, and stops with a log
    /// once left scrolling also fails.
    /// </summary>
    private void FindInventorySlot(string toolName)
    {
        Sprite slot = InventoryPanel.instance.GetObject<Sprite>("tool_" + toolName);

        if (slot == null)
        {
            if (scrollLeftCheck)
            {
                if (InventoryPanel.instance.FastScrollRight())
                {
                    FindInventorySlot(toolName);
                }
                else
                {
                    scrollLeftCheck = false;
                    FindInventorySlot(toolName);
                }
            }
            else
            {
                if (InventoryPanel.instance.FastScrollLeft())
                {
                    FindInventorySlot(toolName);
                }
                else
                {
                    Debug.Log("ERROR!");
                }
            }
        }
    }

    public static Button TransitionButton
    {
        get { return s_instance != null ? s_instance.m_transitionButton : null; }
    }

    /// <summary>
    /// LockAll and UnlockAll show or hide the input blocker. Both return false when no instance
    /// exists.
    /// </summary>
    public static bool LockAll()
    {
        if(s_instance != null)
        {
            s_instance.m_zoneTotalBlocker.Show();
            return true;
        }
        return false;
    }

    public static bool UnlockAll()
    {
        if(s_instance != null)
        {
            s_instance.m_zoneTotalBlocker.Hide();
            return true;
        }
        return false;
    }
}
