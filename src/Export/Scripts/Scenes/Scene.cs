/*
 * Holds the scene's shared constants, visit callbacks and presentation helpers. OnAwake and
 * OnStart, called from Awake and Start, wire the lock-crack observer, the on-top and off-top
 * handlers, and the back button, which points at m_returnLocationID when one is set. The rest
 * covers edge scrolling, with hover speed and inertia updating x every frame, post cards over the
 * fade plane, items flying to the journal, slingshot links, ambient animations replayed on random
 * timers, a radial darkening mask, and additively loaded animation layers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Actions;

public partial class Scene : Screen
{
    /// <summary>
    /// Static, so it survives scene changes; the next scene to start shows one of three dressing
    /// tips and resets it.
    /// </summary>
    public static bool NeedToShowTipAboutDressingComplete { get; set; }

    #region Scene consts
    protected const string TARGET_02_GUARD = "02_guard";
    protected const string TARGET_08_TORCH = "08_torch";
    protected const string TARGET_12_WINDOW = "12_window";
    protected const string TARGET_15_BANDIT = "15_bandit";
    protected const string TARGET_19_WALL = "19_wall";
    protected const string TARGET_21_WALL = "21_wall";
    protected const string TARGET_31_GUARD = "31_guard";

    protected const string TARGET_103_TORCH = "103_torch";
    protected const string TARGET_109_HOOK = "108_hook";

    // game state names of the hint system (set by GlobalHintCandidate, read by IngamePanel)
    protected const string GS_IS_TRANSITION_HINTED = GameState.IS_TRANSITION_HINTED;
    protected const string GS_IS_PORTAL_HINTED = GameState.IS_PORTAL_HINTED;
    protected const string GS_IS_APPLY_TOOL_TASK_HINTED = "is_applytooltask_hinted";
    protected const string TransitionIsHinted = GS_IS_TRANSITION_HINTED;
    protected const string PortalIsHinted = GS_IS_PORTAL_HINTED;
    #endregion Scene consts

    // this scene as a Screen (some scenes write this.Screen.AddPageToJournal(...))
    protected Screen Screen { get { return this; } }

    #region Scrolling
    protected bool m_isFirstVisit;
    Action<Scene> m_onFirstVisit;
    Action<Scene> m_onRevisit;
    /// <summary>
    /// These four static colours are applied to every TextButton of a screen by
    /// UpdateTextButtonsColors.
    /// </summary>
    public static UnityEngine.Color m_textButtonDefaultTextColor = new UnityEngine.Color(109f / 255, 106f / 255, 75f / 255);
    public static UnityEngine.Color m_textButtonOverTextColor = new UnityEngine.Color(170f / 255, 196f / 255, 101f / 255);
    public static UnityEngine.Color m_textButtonDounTextColor = new UnityEngine.Color(185f / 255, 166f / 255, 101f / 255);
    public static UnityEngine.Color m_textButtonDisabledTextColor = new UnityEngine.Color(70f / 255, 72f / 255, 74f / 255);

    protected List<Sprite> m_randomAnimations = new List<Sprite>();
    protected Dictionary<string, AnimationLayer> m_animationLayers = new Dictionary<string, AnimationLayer>();
    protected List<string> m_animationLayersNames = new List<string>();

    const float SCROLL_INERTIA_ACCELERATION = 1.5f;
    const float SCROLL_INERTIA_FRICTION = 0.1f;
    protected const float ZONE_SCROLLED_WIDTH = 100f;
    const float SCROLL_SPEED = 120f;
    GameObject m_fastHint;
    /// <summary>
    /// Set by each hover frame and read by SetupInertia; larger values give a slower inertia start.
    /// </summary>
    float m_scrollRate = 0.3f;
    /// <summary>
    /// -1 while scrolling left, 1 while scrolling right, and 0 once an end action has stopped
    /// inertia.
    /// </summary>
    int m_scrollDirection;
    float m_inertiaScrollDistance;
    bool m_inertiaSetuped;
    #endregion Scrolling

    #region Tips/Notes
    [SerializeField]
    protected PopupNote m_note;
    protected bool m_noteWasVisible;
    /// <summary>
    /// Static, so the wrong-tool tips keep cycling across all scenes.
    /// </summary>
    static ShowTipInfo m_wrongTipInfo = new ShowTipInfo(new string[] { "wrong_tool_1", "wrong_tool_2", "wrong_tool_3" });
    #endregion Tips/Notes

    #region Minigames
    /// <summary>
    /// Static, so the pending lock-crack request is shared by every scene's observer.
    /// </summary>
    static string m_lockCrackScene = string.Empty;
    bool m_lockCrackLoadingInProgress;
    #endregion Minigames

    void OnStart()
    {
        IngamePanel.HideTip();
        DressingBoxOnPanel.UpdateState();

        if (IngamePanel.instance != null) IngamePanel.instance.HideHintIfNeeded();
        // Read before Start marks the scene as visited, so it is true only on the first entry.
        m_isFirstVisit = !((bool)GameState.Get(name + SUFIX_VISITED, false));
        // With this false, the tool-fly callbacks in OnToolFound and OnGemFound leave flying set
        // and skip the inventory reload.
        m_isNeedToReloadInventoryOnToolBeginFly = false;

        SetOnButtonBackAction();
        OnFirstVisit = FirstVisit;
        m_onRevisit = Revisit;

        if (NeedToShowTipAboutDressingComplete)
        {
            ShowRandomTip("dressing_room_complete_1", "dressing_room_complete_2", "dressing_room_complete_3");
            NeedToShowTipAboutDressingComplete = false;
        }

        if (GameState.Has("need_to_open_knowladge_box"))
            IngamePanel.instance.OpenKnowledgeBox(null);

        // The return portal's TransformSynchronizer, if it has one, follows
        // IngamePanel.BottomPortalBackCentralPoint in 2D.
        if (m_returnLocationID != string.Empty)
            if (portals.ContainsKey(m_returnLocationID))
            {
                MouseResponder portal = portals[m_returnLocationID];
                TransformSynchronizer sync = portal.gameObject.GetComponent<TransformSynchronizer>();
                if (sync != null)
                {
                    sync.Parent = IngamePanel.BottomPortalBackCentralPoint;
                    sync.SyncPosition2D = true;
                }
            }
    }

    void OnAwake()
    {
        // Scenes whose direct base type is LockCrackScene don't observe lock-crack starts; every
        // other scene does.
        if (typeof(LockCrackScene) != GetType().BaseType)
            NotificationCenter.AddObserver("MGLockStarted", MGLockStarted);
        onBecameTop += delegate
        {
            // Each time the scene comes back on top, the back button is rebound and a note that
            // was visible is shown again.
            SetOnButtonBackAction();
            if (m_noteWasVisible && m_note != null)
                m_note.Show();
        };
        onResignTop += delegate
        {
            // Going off top removes the zone overlays, hides the note and hides any tip.
            HighlightZones(false);
            if (m_noteWasVisible && m_note != null)
                m_note.Hide();

            IngamePanel.HideTip(true);
        };
    }

    public virtual void SetOnButtonBackAction()
    {
        // Cleared first, so a scene without a return location leaves no back action from an
        // earlier scene.
        IngamePanel.OnBackAction = null;
        if (m_returnLocationID != string.Empty)
        {
            IngamePanel.OnBackAction = delegate { GoToLevel(m_returnLocationID); };
        }

        // Closing the knowledge pieces rebinds the back button to this scene.
        KnowledgePieces.OnClose = SetOnButtonBackAction;
    }

    public static void UpdateTextButtonsColors(Screen scr)
    {
        foreach (TextButton tb in scr.GetComponentsInChildren<TextButton>())
        {
            tb.m_defaultColor = m_textButtonDefaultTextColor;
            tb.m_overColor = m_textButtonOverTextColor;
            tb.m_pressedColor = m_textButtonDounTextColor;
            tb.m_disableColor = m_textButtonDisabledTextColor;
            Debug.Log(tb.m_defaultColor + " = " + m_textButtonDefaultTextColor);
        }
    }

    void OnLeaveEx()
    {
        if (m_scrolled)
        {
            // The edge zones are kept while GlobalHint.NeedCollectGameInfo is set.
            if (m_zoneScrolledLeft != null && !GlobalHint.NeedCollectGameInfo)
                Destroy(m_zoneScrolledLeft.gameObject);

            if (m_zoneScrolledRight != null && !GlobalHint.NeedCollectGameInfo)
                Destroy(m_zoneScrolledRight.gameObject);
        }

        NotificationCenter.RemoveObserver(MGLockStarted);
        DestroyScrollIndicators();
    }

    #region Scrolling
    void SetupInertia()
    {
        // The starting speed is SCROLL_SPEED / m_scrollRate * 1.5: at rate 0.3 it is 120 * 3.33 *
        // 1.5 = 600, and at rate 1 it is 180.
        m_inertiaScrollDistance = (SCROLL_SPEED * (1f / m_scrollRate)) * SCROLL_INERTIA_ACCELERATION;
        m_inertiaSetuped = true;
    }

    void InertiaScroll(float dt)
    {
        if (m_scrollDirection != 0)
        {
            // Friction takes 10% per frame rather than per second: 600 becomes 540, then 486.
            m_inertiaScrollDistance -= m_inertiaScrollDistance * SCROLL_INERTIA_FRICTION;
            float ds = m_inertiaScrollDistance * dt;
            if (m_scrollDirection > 0)
            {
                ds = -ds;
                // Overshooting either limit runs the end action and cancels this step's move, so x
                // never passes the limit through inertia.
                if ((x + ds) < -m_scrollRightDistance)
                {
                    ScrollRightEndAction();
                    ds = 0;
                }
            }
            else if (m_scrollDirection < 0)
            {
                if ((x + ds) > m_scrollLeftDistance)
                {
                    ScrollLeftEndAction();
                    ds = 0;
                }
            }
            x += ds;
        }
    }

    void ScrollSceneLeft(float dt)
    {
        m_scrollDirection = -1;
        m_inertiaSetuped = false;
        m_scrolledLeftEnd = false;
        // The speed depends on how far the scene has scrolled: rate is x / m_scrollLeftDistance,
        // never below 0.3. With distance 400, x 0 gives 120 / 0.3 = 400 units per second, and x
        // 400 gives 120, so scrolling slows near the left limit.
        float ds = (x / m_scrollLeftDistance);
        ds = ds > 0.3f ? ds : 0.3f;
        m_scrollRate = ds;
        ds = x + dt * SCROLL_SPEED * (1f / ds);
        // A step past the limit doesn't move x; the end action hides the left zone instead.
        if (ds > m_scrollLeftDistance)
        {
            ScrollLeftEndAction();
        }
        else
        {
            x = ds;
        }
        // Moving away from the right end shows the right edge zone again.
        if (m_scrolledRightEnd)
        {
            m_zoneScrolledRight.Show();
        }
    }

    void ScrollSceneRight(float dt)
    {
        m_scrollDirection = 1;
        m_inertiaSetuped = false;
        m_scrolledRightEnd = false;
        // Mirrors ScrollSceneLeft, measuring x against -m_scrollRightDistance.
        float ds = (x / -m_scrollRightDistance);
        ds = ds > 0.3f ? ds : 0.3f;
        m_scrollRate = ds;
        ds = x - dt * SCROLL_SPEED * (1f / ds);
        if (ds < -m_scrollRightDistance)
        {
            ScrollRightEndAction();
        }
        else
        {
            x = ds;
        }
        if (m_scrolledLeftEnd)
        {
            m_zoneScrolledLeft.Show();
        }
    }

    protected virtual void ScrollLeftEndAction()
    {
        if (m_zoneScrolledLeft != null)
            m_zoneScrolledLeft.Hide();

        m_scrolledLeftEnd = true;
        m_scrollDirection = 0;
    }

    protected virtual void ScrollRightEndAction()
    {
        if (m_zoneScrolledRight != null)
            m_zoneScrolledRight.Hide();

        m_scrolledRightEnd = true;
        m_scrollDirection = 0;
    }

    bool m_scrolledLeftEnd;
    bool m_scrolledRightEnd;

    void ScrollSceneIfNeeded(float dt)
    {
        if (m_scrolled)
        {
            // The left zone wins when both report mouseOver. Hovering an edge also clears
            // m_inertiaSetuped, so inertia starts again, once, when the hover ends.
            if (m_zoneScrolledLeft.mouseOver)
            {
                ScrollSceneLeft(dt);
            }
            else if (m_zoneScrolledRight.mouseOver)
            {
                ScrollSceneRight(dt);
            }
            else
            {
                if (!m_inertiaSetuped)
                {
                    SetupInertia();
                }

                InertiaScroll(dt);
            }
        }
    }
    #endregion Scrolling

    void OnWrongToolEx(ApplyToolTask task)
    {
        // Wrong-tool tips follow the shared static ShowTipInfo.
        ShowTip(m_wrongTipInfo.GetNext());
        AudioSystem.PlaySound("common/wrong_tool_apply", false);
    }

    protected void DragItem(MouseResponder item, Func<UnityEngine.Vector2, bool> onDragFinish, Action<UnityEngine.Vector2> onDragAbort = null)
    {
        DragItem((GameElement)item, onDragFinish, onDragAbort);
    }

    protected void DragItem(GameElement item, Func<UnityEngine.Vector2, bool> onDragFinish, Action<UnityEngine.Vector2> onDragAbort = null)
    {
        // The sparkle is hidden during the drag and shown again only when onDragFinish returns
        // false.
        HideSparkle(item);
        App.DragItem(item, mp => 
        {
            bool result = onDragFinish(mp);
            if (!result)
            {
                ShowSparkle(item);
            }
            return result;
        }, onDragAbort);
    }

    protected CharacterDialog CreateDialog(params object[] dialogData)
    {
        CharacterDialog d = CharacterDialog.Create(this, dialogData);
        List<DialogFrame> frames = d.frames;
        foreach (DialogFrame f in frames)
        {
            // Each frame's voice comes from "dialogs/" plus the frame's tag.
            f.voice = audioHost.GetVoiceItem("dialogs/" + f.tag);
        }
        return d;
    }

    protected CharacterDialog ShowDialog(Action onFinish, params object[] dialogData)
    {
        CharacterDialog d = CreateDialog(dialogData);
        d.onFinish = onFinish;
        d.Play();
        return d;
    }

    public class PostCard
    {
        public GameElement card;
        public Action onFinish;

        public void Close()
        {

        }
        public void Close(MouseResponder mrsp)
        {
            Close();
        }
    }

    PostCard m_currentPostCard;
    protected virtual void ShowPostCard(GameElement postcard, Action onFinish)
    {
        // Only one post card is tracked; showing another replaces the reference to the previous
        // one.
        m_currentPostCard = new PostCard();
        m_currentPostCard.card = postcard;
        m_currentPostCard.onFinish = onFinish;

        PlaySound("common/open_note", false);
        postcard.FadeIn();
        postcard.gameObject.layer = 0;
        postcard.Show();
        // The card and the fade plane both close the card on click, and the card's mouse-down and
        // mouse-up handlers are removed.
        postcard.onMouseClick = ClosePostCard;
        postcard.cursor = Cursor.Type.HandAnimated;
        postcard.onMouseDown = null;
        postcard.onMouseUp = null;

        // The fade becomes clickable, so a click anywhere around the card also closes it.
        m_fade.FadeIn(0.5f); m_fade.Show();
        m_fade.ignoreMouse = false;
        m_fade.onMouseClick = ClosePostCard;
    }

    public void ClosePostCard(MouseResponder mrsp)
    {
        if (m_currentPostCard != null)
        {
            // Clicks are turned off before the fade-out, so a second click during the fade can't
            // reach the card.
            m_fade.ignoreMouse = true;
            m_currentPostCard.card.ignoreMouse = true;

            m_currentPostCard.card.FadeOutAndHide();
            m_fade.FadeOutAndHide();

            // onFinish runs before the current card is cleared, and a second call with no card
            // does nothing.
            if (m_currentPostCard.onFinish != null)
                m_currentPostCard.onFinish();

            m_currentPostCard = null;
        }
    }

    public virtual void FlyToDiary(GameElement item, string storyPage = "")
    {
        OpacityChanger fi = item.gameObject.GetComponent<OpacityChanger>();
        // Removes every OpacityChanger on the item, one at a time, and resets opacity to 1 so that
        // no running fade fights the flight.
        while (fi != null)
        {
            DestroyImmediate(fi);
            fi = item.gameObject.GetComponent<OpacityChanger>();
            item.opacity = 1;
        }

        Timer timer = item.gameObject.GetComponent<Timer>();
        if (timer != null) timer.enabled = false;

        AudioSystem.PlaySound("common/paper_fly", false);

        item.z = -999;
        item.Detach();

        float t = 1;
        // The path is a 200-point spline that starts at the item and passes toward the screen
        // corners given here, at the item's depth.
        List<UnityEngine.Vector3> poses = BezierSpline.MakeSimpleSpline(
            item.transform.position,
            new UnityEngine.Vector3(App.ScreenWidth, App.ScreenHeight, item.transform.position.z),
            new UnityEngine.Vector3(50, 50, item.transform.position.z),
            new UnityEngine.Vector3(0, App.ScreenHeight, item.transform.position.z),
            200);


        PositionChanger pc = item.gameObject.AddComponent<PositionChanger>();
        // Both the move and the shrink to scale 0 take t = 1 second.
        pc.Change(poses, 0, t, ChangeType.StartToEnd);

        ScaleChanger sc = item.gameObject.AddComponent<ScaleChanger>();
        sc.Change(new UnityEngine.Vector3(0, 0, 1), 0, t, ChangeType.StartToEnd);
        item.gameObject.layer = 0;
        item.AddTimer(t, (Timer t1) =>
        {
            Destroy(t1.gameObject);
            // After the flight the item is destroyed, and a journal page is added only when
            // storyPage isn't empty.
            if (storyPage.Length > 0)
                Profiles.current.journal.AddPage(storyPage);
        });
    }

    //--------------------------------
    // SLINGSHOT
    //--------------------------------

    public void CreateSlingshotLink(ActiveZone portal, string toolname, string targetname, Action onTargetDestroy, Action<Slingshot> onClose, Action ifAllredyComplete = null)
    {
        if (portal != null)
        {
            // A target already destroyed hides the portal and runs ifAllredyComplete. Otherwise a
            // slingshot link is set up: a hidden helper zone with an apply-tool task, the
            // callbacks, and GameState entries for the target's tool and the portal position.
            if (!Slingshot.IsTargetAlreadyDestroyed(targetname))
            {
                GameObject go = new GameObject("slingshot_bg_trigger");
                ActiveZone backPortal = go.AddComponent<ActiveZone>();
                backPortal.transform.parent = transform;
                backPortal.globalPos = portal.globalPos;
                // The helper sits at the portal's position with a zero-size collider, and its task
                // for the slingshot tool has an empty completion callback.
                AddApplyToolTask(toolname, backPortal, task => { });
                if (backPortal.GetComponent<BoxCollider>() != null)
                {
                    backPortal.GetComponent<BoxCollider>().size = Vector3.zero;
                }
                else
                {
                    backPortal.gameObject.AddComponent<BoxCollider>().size = Vector3.zero;
                }

                Slingshot.SetOnTargetDestroy(onTargetDestroy, targetname);
                // A static event: every call adds another close handler.
                Slingshot.OnClose += onClose;
                portal.onMouseUp += LoadSlingshot;
                // SetIfNot keeps the first tool name stored for a target, while the position is
                // rewritten on every call.
                GameState.SetIfNot("slingshot_" + targetname + "_tool_is", toolname);
                GameState.Set("slingshot_" + targetname + "_position_x", portal.globalPos.x);
                GameState.Set("slingshot_" + targetname + "_position_y", portal.globalPos.y);
                if (!portal.userInfo.ContainsKey("levelID"))
                    portal.userInfo.Add("levelID", "slingshot");
                if (!portal.userInfo.ContainsKey("slingshot_current_goal"))
                    portal.userInfo.Add("slingshot_current_goal", targetname);
                portal.cursor = Cursor.Type.Slingshot;
            }
            else
            {
                if (ifAllredyComplete != null)
                    ifAllredyComplete();
                portal.Hide();
            }
        }
    }

    public void LoadSlingshot(MouseResponder portal)
    {
        // The slingshot opens on mouse up only when the held tool's name equals the tool stored
        // for this portal's target.
        if (InventoryPanel.instance.activeTool != null &&
            InventoryPanel.instance.activeTool.name == (string)GameState.Get("slingshot_" + (portal.userInfo["slingshot_current_goal"] as string) + "_tool_is"))
        {
            string levelID = portal.userInfo["levelID"] as string;
            // The target is written to a single global GameState key, so only one slingshot goal
            // is current at a time.
            GameState.Set("slingshot_current_goal", portal.userInfo["slingshot_current_goal"] as string);
            OpenSlingshot(levelID);
        }
    }

    protected void OpenSlingshot(string levelID)
    {
        // The level is loaded additively, so the scene stays loaded below the slingshot.
        Application.LoadLevelAdditive(App.GetLevelName(levelID));
        OnSlingshotOpen();
        m_dontDropTool = true;
    }

    public void OnSlingshotClose(Notification notify)
    {
    }

    protected virtual void OnSlingshotOpen()
    {
    }
    #region Zoom

    protected Action<Scene> OnFirstVisit
    {
        get { return m_onFirstVisit; }
        set { m_onFirstVisit = value; }
    }

    protected virtual void FirstVisit(Scene scene){}

    protected Action<Scene> OnRevisit
    {
        get { return m_onRevisit; }
        set { m_onRevisit = value; }
    }

    protected virtual void Revisit(Scene scene) { }
    #endregion Zoom

    //---------------------------------------
    //                   Tips
    //---------------------------------------

    protected void RegisterTipOnActiveZonesClick(string tip, params ActiveZone[] zone)
    {
        for (int i = 0; i < zone.Length; i++)
        {
            // Each zone shows the tip only on clicks made without a held tool.
            zone[i].onMouseClick += (a) =>
            {
                if (InventoryPanel.instance.activeTool == null)
                    ShowTip(tip);
            };
        }
    }

    protected void PlayRandomAnimation(Sprite anim, string sound, float soundWait, float maxInterval, float minInterval = 0f)
    {
        try
        {
            // GetType() == compares exact types, so subclasses of CompositionSequence are skipped,
            // and CompositionElement is only logged. The first play comes after a random delay
            // between minInterval and maxInterval.
            if (anim.GetType() == typeof(CompositionSequence))
            {
                PlayRandomCompositionSequenceFirst(true, anim as CompositionSequence, sound, soundWait, Randomizer.Float(minInterval, maxInterval), maxInterval, minInterval);
            }
            else if (anim.GetType() == typeof(CompositionElement))
            {
                Debug.Log("Random animation for Composition elements is not ready yet");
            }
        }
        catch
        {
            // Any exception is caught and logged, so a broken animation doesn't stop the caller.
            Debug.LogError("Error with random animation playing");
        }
    }

    protected void PlayRandomAnimationWithWait(Sprite anim, string sound, float soundWait, float animFirstWait, float maxInterval, float minInterval = 0f)
    {
        try
        {
            // Same as PlayRandomAnimation, but the first play waits animFirstWait instead of a
            // random delay.
            if (anim.GetType() == typeof(CompositionSequence))
            {
                PlayRandomCompositionSequenceFirst(true, anim as CompositionSequence, sound, soundWait, animFirstWait, maxInterval, minInterval);
            }
            else if (anim.GetType() == typeof(CompositionElement))
            {
                Debug.Log("Random animation for Composition elements is not ready yet");
            }
        }
        catch
        {
            Debug.LogError("Error with random animation playing");
        }

    }

    private void PlayAnimation(float minInterval, float maxInterval, CompositionSequence anim)
    {
        // Stops the sequence, plays it after a random delay, and calls itself again from onFinish,
        // so the sequence loops on its own timing. onFinish is assigned with =, replacing earlier
        // handlers.
        anim.Stop();
        AddTimer(Randomizer.Float(minInterval, maxInterval), finish =>
        {
            anim.ShowAndPlay();
            anim.onFinish = (finishAnimation) =>
            {
                PlayAnimation(minInterval, maxInterval, anim);
            }; }
        );
    }

    protected void PlayRandomAnimation(float minInterval, float maxInterval, params CompositionSequence[] animations)
    {
        foreach (CompositionSequence animatiom in animations)
        {
            // Each sequence gets its own loop and its own random delays.
            PlayAnimation(minInterval, maxInterval, animatiom);
        }
    }

    protected void PlayRandomAnimationAll(float minInterval, float maxInterval, params CompositionSequence[] animations)
    {
        foreach (CompositionSequence animatiom in animations)
        {
            animatiom.Stop();
        }

        // Only one sequence plays per cycle: all are stopped, one is picked, and the next cycle
        // starts when it finishes.
        int selectAnimation = Randomizer.Int(0, animations.Length - 1);
        AddTimer(Randomizer.Float(minInterval, maxInterval), finishTimer =>
        {
            animations[selectAnimation].ShowAndPlay();
            animations[selectAnimation].onFinish = finishAnimation =>
            {
                PlayRandomAnimationAll(minInterval, maxInterval, animations);
            };
        });
    }

    protected void PlayRandomAnimationAll(float minInterval, float maxInterval, string sound, params CompositionSequence[] animations)
    {
        foreach (CompositionSequence animatiom in animations)
        {
            animatiom.Stop();
        }

        int selectAnimation = Randomizer.Int(0, animations.Length - 1);
        AddTimer(Randomizer.Float(minInterval, maxInterval), finishTimer =>
        {
            animations[selectAnimation].ShowAndPlay();
            // The sound plays once per cycle and is stopped when the chosen animation finishes.
            if (sound != string.Empty)
                PlaySound(sound, false);

            animations[selectAnimation].onFinish = finishAnimation =>
            {
                StopSound(sound);
                PlayRandomAnimationAll(minInterval, maxInterval, sound, animations);
            };
        });
    }

    private void PlayRandomCompositionSequenceFirst(bool isFirst, CompositionSequence anim, string sound, float soundWait, float animFirstWait, float maxInterval, float minInterval = 0f)
    {
        if (anim != null)
        {
            float wait = animFirstWait;
            // On the first call the animation is hidden, added to m_randomAnimations (a duplicate
            // only logs a warning) and waits animFirstWait. Each later call waits a new random
            // interval between minInterval and maxInterval.
            if (isFirst)
            {
                anim.StopAndHide();
                if (!m_randomAnimations.Contains(anim))
                {
                    m_randomAnimations.Add(anim);
                }
                else
                    Debug.LogWarning("Animation " + anim.name + " alredy registered as random animation");
            }
            else
            {
                wait = Randomizer.Float(minInterval, maxInterval);
            }
            AddTimer(wait, t =>
            {
                if (sound != string.Empty)
                {
                    AudioItem ai = null;
                    // The sound can start soundWait seconds after the animation, and each shot is
                    // stopped after anim.duration seconds.
                    if (soundWait != 0)
                    {
                        AddTimer(soundWait, (soundWaitTime) =>
                        {
                            ai = PlaySoundMultiShot(sound);
                            AddTimer(anim.duration, (animDuration) =>
                            {
                                ai.Stop();
                            });
                        });
                    }
                    else
                    {
                        ai = PlaySoundMultiShot(sound);
                        AddTimer(anim.duration, (animDuration) =>
                        {
                            ai.Stop();
                        });
                    }

                }

                // When the animation finishes, it is stopped, rewound and hidden, and the cycle is
                // scheduled again with isFirst false.
                anim.onFinish = a =>
                {
                    if (sound != string.Empty)
                    {
                        StopSound(sound);
                    }
                    anim.Stop();
                    anim.Rewind();
                    anim.Hide();
                    PlayRandomCompositionSequenceFirst(false, anim, sound, soundWait, animFirstWait, maxInterval, minInterval);
                };
                anim.ShowAndPlay();
            });
        }
    }
    //--------------------------------------
    protected Sprite CreateSceneMask(UnityEngine.Vector2 glarePosition, float radius, float startOpacity, string name = "layer_scene_mask")
    {
        // The mask texture covers the whole screen at a quarter of its resolution; the sprite is
        // centred, scaled back up by maskScale, ignores the mouse, is placed at z -499.99 and is
        // attached to the scene.
        UnityEngine.Vector2 maskScale = new UnityEngine.Vector2();
        Sprite mask = Sprite.Create(name, Shader.Find("vexillum/Sprites/Normal"), CreateMask(new UnityEngine.Vector2(App.ScreenWidth, App.ScreenHeight),
            glarePosition, radius, out maskScale));
        mask.HotSpotToCenter();
        mask.transform.position = new UnityEngine.Vector3(App.ScreenWidth / 2f, App.ScreenHeight / 2f, -499.99f);
        mask.ignoreMouse = true;
        mask.scale = maskScale;
        mask.opacity = startOpacity;
        mask.AttachTo(this);

        return mask;
    }

    // Black mask over a screen of the given size: clear at glarePosition, opaque from radius on (OpacityMask).
    // The texture is made at a quarter of that size; maskScale is the scale that stretches it back over the screen.
    private Texture2D CreateMask(UnityEngine.Vector2 size, UnityEngine.Vector2 glarePosition, float radius, out UnityEngine.Vector2 maskScale)
    {
        const int MASK_DOWNSCALE = 4;
        // Example: 1920 × 1080 gives a 480 × 270 texture and maskScale (4, 4). A width of 1366
        // gives CeilToInt(341.5) = 342 and a scale of 1366 / 342 ≈ 3.994.
        int width = Mathf.CeilToInt(size.x / MASK_DOWNSCALE);
        int height = Mathf.CeilToInt(size.y / MASK_DOWNSCALE);
        Texture2D texture = new Texture2D(width, height, TextureFormat.ARGB32, false);
        texture.wrapMode = TextureWrapMode.Clamp;
        for (int j = 0; j < height; j++)
        {
            for (int i = 0; i < width; i++)
            {
                // Each texel is sampled at the screen-space centre of its 4 × 4 block.
                UnityEngine.Vector2 pixel = new UnityEngine.Vector2((i + 0.5f) * MASK_DOWNSCALE, (j + 0.5f) * MASK_DOWNSCALE);
                texture.SetPixel(i, j, new UnityEngine.Color(0f, 0f, 0f, OpacityMask(UnityEngine.Vector2.Distance(pixel, glarePosition), radius)));
            }
        }
        texture.Apply();
        maskScale = new UnityEngine.Vector2(size.x / width, size.y / height);
        return texture;
    }

    private float OpacityMask(float distance, float radius)
    {
        // Beyond radius the mask is fully opaque. Inside it, the opacity is (d/r)^(1 + r/d): with
        // r 100, d 50 gives 0.5^3 = 0.125 and d 25 gives 0.25^5 ≈ 0.001. At d 0, or with radius 0,
        // the opacity is 0.
        if (distance > radius)
            return 1.0f;
        else
            if (radius > 0 && distance > 0)
                return Mathf.Pow(distance / radius, 1f + radius / distance);
            else
                return 0.0f;
    }

    private void OnZoomCloseEx()
    {
        SetOnButtonBackAction();
    }

    // isCyclic: other scenes' name for cyclic
    protected CompositionSequence PlayAnimWithSound(CompositionSequence anim, string sound = "", bool cyclic = false, bool isCyclic = false)
    {
        // isCyclic is an alias; either flag makes the sound loop, and it is stopped when the
        // animation finishes.
        cyclic = cyclic || isCyclic;
        anim.ShowAndPlay();
        if (sound != string.Empty)
        {
            anim.onFinish += a =>
            {
                StopSound(sound);
            };
            PlaySound(sound, cyclic);
        }
        return anim;
    }

    protected void ShowRandomTip(params string[] tips)
    {
        // An empty list shows nothing; otherwise one tip is picked at random.
        int last = tips.Length - 1;
        if (last != -1)
        {
            int index = Randomizer.Int(0, last);
            ShowTip(tips[index]);
        }
    }

    public void LoadAnimationLayer(string name)
    {
        // The static parent is set before the additive load, so the loaded layer attaches to this
        // scene.
        AnimationLayer.parent = gameObject;
        Application.LoadLevelAdditive(App.GetLevelName(name));
        // The name is stored with a null placeholder; Dictionary.Add throws if the same layer is
        // loaded twice.
        m_animationLayers.Add(name, null);
        m_animationLayersNames.Add(name);
    }
}

public static class ScreenExtensions
{
    // AddPageToJournal called on a screen (this.Screen.AddPageToJournal in scenes): the journal is the player's, not the screen's
    public static void AddPageToJournal(this Screen screen, string name)
    {
        // Calls the static Screen.AddPageToJournal with only the name; the screen argument isn't
        // used.
        Screen.AddPageToJournal(name);
    }
}
