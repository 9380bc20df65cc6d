/*
 * Builds two screen windows. ZoomSceneWide sets a position shift before calling the base Awake,
 * then adds a border sprite, a close button parented to that border, and a looping chain animation
 * produced by the static factories. Inside that animation, a frame-based chain sequence plays once
 * for 2 seconds; its finish handler reveals a hidden swinging chain element rewound to the
 * 2-second mark. MovieScreen plays a video sprite and finishes once, by duration timer or skip
 * button. It hides the cursor half a second after the last mouse movement and advances loaded
 * subtitles on each DoUpdate.
 */
using System;
using System.IO;
using System.Collections.Generic;

using UnityEngine;

/**
 * @brief Window with scene zoom animation
 */
public class ZoomSceneWide : ZoomSceneSquare
{
    /// <summary>
    /// Static, so every ZoomSceneWide instance shares one border and one close-button texture; each
    /// is loaded from WebPTexturesCache on the first Awake that finds it null and reused after
    /// that.
    /// </summary>
    private static Texture s_borderTexture = null;
    private static Texture s_closeButtonTexture;

    public override void Awake()
    {
        PositionShift = new Vector2(0f, 50f);

        base.Awake();

        /// Border
        GameObject borderGameObject = new GameObject("zoom_border");
        borderGameObject.transform.parent = transform;
        Sprite borderSprite = borderGameObject.AddComponent<Sprite>();
        borderSprite.ignoreMouse = true;

        if (s_borderTexture == null)
        {
            s_borderTexture = WebPTexturesCache.GetTextureEx("gui/zoom/zoom_wide");
        }

        borderSprite.Init(null, s_borderTexture);
        // Size and hot spot are both set before Resize() so the sprite is rebuilt with the final
        // values; the world position places the border at z -990.
        borderSprite.size = new Vector2(988f, 679f);
        borderSprite.hotSpot = new Vector2(502f, 334f);
        borderSprite.Resize();
        borderGameObject.transform.position = new Vector3(974.920f, 537.949f, -990f);
        m_border = borderSprite;

        // The shift is added after the absolute position is set, so with (0, 50) the border moves
        // 50 on y and 0 on x.
        m_border.y += PositionShift.y;
        m_border.x += PositionShift.x;

        /// Close button
        if (s_closeButtonTexture == null)
        {
            s_closeButtonTexture = WebPTexturesCache.GetTextureEx("gui/zoom/close_button");
        }

        // Close is assigned with = and replaces any existing click handler, while the two sound
        // handlers below are added with +=.
        m_closeButton = Button.Create("close_button", null, s_closeButtonTexture, new Vector2(84f, 116f));
        m_closeButton.onMouseClick = Close;

        m_closeButton.onMouseEnter += (MouseResponder resp) => {
            PlaySound("common/mouse_enter", false);
        };

        m_closeButton.onMouseDown += (MouseResponder resp) => {
            PlaySound("common/mouse_down", false);
        };

        // Parenting to the border makes the close button follow the border, including the
        // PositionShift offset, so its localPosition is relative to the border rather than the
        // window.
        m_closeButton.transform.parent = m_border.transform;
        m_closeButton.transform.localPosition = new Vector3(464.330f, 253.0349f, -9f);

        /// Animation
        CompositionSequence animationWindow = CreateCompositionzoom_horizontal();
        m_animationWindow = animationWindow;

        if (this != null)
        {
            animationWindow.transform.parent = transform;
        }

        animationWindow.name                = "_window_animation";
        // With the composition's 1257 by 838 size the hot spot is (628.5, 419). The composition is
        // centred on screen and its children are corrected for that hot spot, then x is overridden
        // to 943 and z is set one unit below the border's -990.
        animationWindow.hotSpot             = new Vector2(animationWindow.width / 2f, animationWindow.height / 2f);
        animationWindow.pos                 = new Vector2(App.ScreenWidth / 2, App.ScreenHeight / 2);
        animationWindow.CorrectChildPosForHotSpot();
        animationWindow.z = -991;
        animationWindow.x = 943;
        animationWindow.manualUpdate        = false;
    }

    /// <summary>
    /// Overrides the base class's zoom size with a fixed 950 by 650 for this wide layout.
    /// </summary>
    protected override Point zoomSize
    {
        get { return new Point(950, 650); }
    }

    /// Animator for object [chain_4] type <b>Layer 2D</b>
    public static CompositionSequence CreateCompositionzoom_horizontal()
    {
        CompositionSequence composition = CompositionSequence.Create();
        // The outer animation lasts 4 seconds and is cyclic, so chain_4's 0-4 second rotation
        // track repeats.
        float compositionDuration        = 4f;
        composition.duration             = compositionDuration;
        composition.width                = 1257f;
        composition.height               = 838f;
        composition.cyclic               = true;
        CompositionElement item          = null;
        Animator animator                = null;
        // Each item gets the current depth, and the depth then drops by the item's
        // CompositionElement count plus one. If that count is 0 the next item gets -2; if it is 3
        // the next gets -5, so no two siblings or their children share a depth.
        float currentDepth               = -1f;
        // Stays empty in this factory, so ResolveParentInfo at the end has no entries to link
        // here.
        Dictionary<string, string> parentElementsCreationInfo = new Dictionary<string, string>();

        // "chain"
        item = CreateCompositionItem
        (
            "gui/zoom/zoom_wide/chain", "chain_4", parentElementsCreationInfo
        );

        item.name = "chain_4";
        item.transform.parent       = composition.transform;
        item.z                      = currentDepth;
        currentDepth -= item.GetObjects<CompositionElement>(true).Count + 1;
        item.size                   = new Vector2(109f, 446f);
        item.hotSpot                = new Vector2(59.5f, 414f);
        item.Resize();
        item.pos                    = new Vector2(1120f, 751f);
        item.scale                  = new Vector2(0.760f, 0.800f);

        animator = item.gameObject.GetComponent<Animator>();
        // The lifetime matches the 4-second composition. Rotation rises from 0 to about 1.0 at 1
        // second, returns to 0 at 1.967, falls to -0.825 at 2.967 and ends at 0 at 4, so the loop
        // closes at its starting angle.
        animator.SetLifeTime(0, 4);
        // Rotation
        animator.SetKey(Animator.Trace.Rotation, 0f, 0f);
        animator.SetKey(Animator.Trace.Rotation, 0.267f, 0.456f);
        animator.SetKey(Animator.Trace.Rotation, 0.533f, 0.767f);
        animator.SetKey(Animator.Trace.Rotation, 1f, 1.002f);
        animator.SetKey(Animator.Trace.Rotation, 1.5f, 0.767f);
        animator.SetKey(Animator.Trace.Rotation, 1.733f, 0.456f);
        animator.SetKey(Animator.Trace.Rotation, 1.967f, 0f);
        animator.SetKey(Animator.Trace.Rotation, 2.167f, -0.415f);
        animator.SetKey(Animator.Trace.Rotation, 2.5f, -0.716f);
        animator.SetKey(Animator.Trace.Rotation, 2.967f, -0.825f);
        animator.SetKey(Animator.Trace.Rotation, 3.467f, -0.716f);
        animator.SetKey(Animator.Trace.Rotation, 3.8f, -0.415f);
        animator.SetKey(Animator.Trace.Rotation, 4f, 0f);
        // Hidden from the start; only the chain_3 finish handler below makes it visible.
        item.opacity = 0f;

        // A separate local is needed because item is reassigned on the next line, and the lambda
        // captures the variable, not its value; capturing item would give chain_3 instead of
        // chain_4.
        CompositionElement chainCopy = item;

        item = CreateCompositionchain();
        // When the one-shot chain sequence ends, chain_4 is shown, rewound to 2 seconds (the
        // length of chain_3's lifetime) and played, so it picks up mid-cycle instead of from 0.
        item.GetComponent<CompositionSequence>().onFinish += delegate(CompositionSequence sequence)
        {
            chainCopy.opacity = 1;
            chainCopy.Rewind(2f);
            chainCopy.GetComponent<Animator>().Play();
        };
        // Marked to be destroyed at its end and not set cyclic, so the frame-based chain runs a
        // single time per window.
        item.GetComponent<CompositionSequence>().destroysOnEnd = true;
        item.name = "chain_3";
        item.transform.parent       = composition.transform;
        item.z                      = currentDepth;
        currentDepth -= item.GetObjects<CompositionElement>(true).Count + 1;
        item.hotSpot                = new Vector2(139.5f, 223f);
        // Uses the same 0.76 by 0.8 scale as chain_4 so the two pieces line up at the handoff.
        item.pos                    = new Vector2(1090.5f, 598f);
        item.scale                  = new Vector2(0.760f, 0.800f);

        animator = item.gameObject.GetComponent<Animator>();
        animator.SetLifeTime(0, 2);
        animator.Play();

        ResolveParentInfo(parentElementsCreationInfo, composition);

        // Played before returning, so callers receive an already running animation.
        composition.Play();
        return composition;
    }

    /// Animator for object [chain] type <b>Sequence2D</b>
    public static CompositionSequence CreateCompositionchain()
    {
        CompositionSequence composition = CompositionSequence.Create();
        // 2 seconds, the same length as chain_4's rewind point in the handler above.
        float compositionDuration = 2f;
        composition.duration = compositionDuration;
        composition.width = 279f;
        composition.height = 446f;
        CompositionElement item = null;
        Animator animator = null;
        float currentDepth = -1f;
        Dictionary<string, string> parentElementsCreationInfo = new Dictionary<string, string>();

        // Each entry pairs a layer with the next-numbered layer, linking Layer 1 through Layer 6.
        // The pairs are applied by ResolveParentInfo at the end, after every named item exists.
        parentElementsCreationInfo.Add("chain_0000_Layer_1_1", "chain_0001_Layer_2_2");
        parentElementsCreationInfo.Add("chain_0001_Layer_2_2", "chain_0002_Layer_3_3");
        parentElementsCreationInfo.Add("chain_0002_Layer_3_3", "chain_0003_Layer_4_4");
        parentElementsCreationInfo.Add("chain_0003_Layer_4_4", "chain_0004_Layer_5_5");
        parentElementsCreationInfo.Add("chain_0004_Layer_5_5", "chain_0005_Layer_6_6");
        item = CreateCompositionItem
        (
            "gui/zoom/zoom_wide/chain_[00-14]", "chain_00_14_7", parentElementsCreationInfo
        );

        item.name = "chain_00_14_7";
        item.transform.parent = composition.transform;
        item.z = currentDepth;
        currentDepth -= item.GetObjects<CompositionElement>(true).Count + 1;
        // The 1395 by 1338 sheet holds 15 frames in 5 columns and 3 rows, so each frame is 279 by
        // 446, the same as this composition's size.
        item.framesCount = 15;
        item.autoPlayType = ChangeType.StartToEndCycled;
        // 15 frames at 30 FPS make one 0.5-second pass, matching the 0-0.5 second lifetime.
        // Opacity stays 1 until 0.49 seconds and drops to 0 at 0.5.
        item.FPS = 30;
        item.size = new Vector2(1395f, 1338f);
        item.colsCount = 5;
        item.rowsCount = 3;
        item.FitToFrame();
        item.hotSpot = new Vector2(139.5f, 223f);
        item.Resize();
        item.pos = new Vector2(139.5f, 223f);

        animator = item.gameObject.GetComponent<Animator>();
        animator.SetLifeTime(0, 0.5f);
        animator.SetKey(Animator.Trace.Opacity, 0, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.49f, 1f);
        animator.SetKey(Animator.Trace.Opacity, 0.5f, 0f);
        animator.Play();

        item = CreateCompositionItem
        (
            "gui/zoom/zoom_wide/chain_0005_Layer-6", "chain_0005_Layer_6_6", parentElementsCreationInfo
        );

        item.name = "chain_0005_Layer_6_6";
        item.transform.parent = composition.transform;
        item.z = currentDepth;
        currentDepth -= item.GetObjects<CompositionElement>(true).Count + 1;
        item.size = new Vector2(34f, 82f);
        item.hotSpot = new Vector2(8.5f, 71f);
        item.Resize();
        item.pos = new Vector2(179f, 417f);
        // The starting angle equals the first rotation key at 0.5 seconds, so there is no jump
        // when this piece takes over.
        item.angle = -3.408f;

        animator = item.gameObject.GetComponent<Animator>();
        animator.SetLifeTime(0, 2);
        animator.SetKey(Animator.Trace.Rotation, 0.5f, -3.408f);
        animator.SetKey(Animator.Trace.Rotation, 0.667f, -0.844f);
        animator.SetKey(Animator.Trace.Rotation, 1f, -2.421f);
        animator.SetKey(Animator.Trace.Rotation, 1.6f, -1.904f);
        animator.SetKey(Animator.Trace.Rotation, 1.733f, -1.835f);
        animator.SetKey(Animator.Trace.Rotation, 2f, 0f);
        // The inverse of the sprite-sheet opacity track: hidden until 0.49 seconds and fully
        // visible at 0.5, so the jointed pieces replace the frame animation at the half-second
        // mark.
        animator.SetKey(Animator.Trace.Opacity, 0, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.49f, 0f);
        animator.SetKey(Animator.Trace.Opacity, 0.5f, 1f);
        animator.Play();

        item = CreateCompositionItem
        (
            "gui/zoom/zoom_wide/chain_0004_Layer-5", "chain_0004_Layer_5_5", parentElementsCreationInfo
        );

        item.name = "chain_0004_Layer_5_5";
        item.transform.parent = composition.transform;
        item.z = currentDepth;
        currentDepth -= item.GetObjects<CompositionElement>(true).Count + 1;
        item.size = new Vector2(19f, 71f);
        item.hotSpot = new Vector2(8.5f, 64.5f);
        item.Resize();
        item.pos = new Vector2(27.5f, 370.5f);
        item.angle = 3.311f;

        animator = item.gameObject.GetComponent<Animator>();
        animator.SetLifeTime(0, 2);
        animator.SetKey(Animator.Trace.Rotation, 0.5f, 3.311f);
        animator.SetKey(Animator.Trace.Rotation, 0.667f, 7.642f);
        animator.SetKey(Animator.Trace.Rotation, 0.833f, -2.842f);
        animator.SetKey(Animator.Trace.Rotation, 1f, 3.002f);
        animator.SetKey(Animator.Trace.Rotation, 1.3f, 5.790f);
        animator.SetKey(Animator.Trace.Rotation, 1.6f, 2.283f);
        animator.SetKey(Animator.Trace.Rotation, 1.733f, 1.281f);
        // Like every jointed layer here, its last rotation key is 0 at 2 seconds, so all pieces
        // come to rest at the moment the sequence finishes.
        animator.SetKey(Animator.Trace.Rotation, 2f, 0f);
        animator.Play();

        item = CreateCompositionItem
        (
            "gui/zoom/zoom_wide/chain_0003_Layer-4", "chain_0003_Layer_4_4", parentElementsCreationInfo
        );

        item.name = "chain_0003_Layer_4_4";
        item.transform.parent = composition.transform;
        item.z = currentDepth;
        currentDepth -= item.GetObjects<CompositionElement>(true).Count + 1;
        item.size = new Vector2(17f, 247f);
        item.hotSpot = new Vector2(8f, 240.5f);
        item.Resize();
        item.pos = new Vector2(10f, 384.5f);
        item.angle = -4.287f;

        animator = item.gameObject.GetComponent<Animator>();
        animator.SetLifeTime(0, 2);
        animator.SetKey(Animator.Trace.Rotation, 0.5f, -4.287f);
        animator.SetKey(Animator.Trace.Rotation, 0.667f, 10.851f);
        animator.SetKey(Animator.Trace.Rotation, 0.833f, 7.039f);
        animator.SetKey(Animator.Trace.Rotation, 1f, -2.123f);
        animator.SetKey(Animator.Trace.Rotation, 1.3f, 4.741f);
        animator.SetKey(Animator.Trace.Rotation, 1.6f, 1.661f);
        animator.SetKey(Animator.Trace.Rotation, 1.733f, 0.781f);
        animator.SetKey(Animator.Trace.Rotation, 2f, 0f);
        animator.Play();

        item = CreateCompositionItem
        (
            "gui/zoom/zoom_wide/chain_0002_Layer-3", "chain_0002_Layer_3_3", parentElementsCreationInfo
        );

        item.name = "chain_0002_Layer_3_3";
        item.transform.parent = composition.transform;
        item.z = currentDepth;
        currentDepth -= item.GetObjects<CompositionElement>(true).Count + 1;
        item.size = new Vector2(16f, 87f);
        item.hotSpot = new Vector2(8.5f, 81f);
        item.Resize();
        item.pos = new Vector2(9.5f, 370f);
        item.angle = -2.308f;

        animator = item.gameObject.GetComponent<Animator>();
        animator.SetLifeTime(0, 2);
        animator.SetKey(Animator.Trace.Rotation, 0.5f, -2.308f);
        animator.SetKey(Animator.Trace.Rotation, 0.667f, 1.203f);
        animator.SetKey(Animator.Trace.Rotation, 0.833f, 12.233f);
        animator.SetKey(Animator.Trace.Rotation, 1f, -3.378f);
        animator.SetKey(Animator.Trace.Rotation, 1.3f, -0.813f);
        animator.SetKey(Animator.Trace.Rotation, 1.6f, -1.63f);
        animator.SetKey(Animator.Trace.Rotation, 1.733f, -1.863f);
        animator.SetKey(Animator.Trace.Rotation, 2f, 0f);
        animator.Play();

        item = CreateCompositionItem
        (
            "gui/zoom/zoom_wide/chain_0001_Layer-2", "chain_0001_Layer_2_2", parentElementsCreationInfo
        );

        item.name = "chain_0001_Layer_2_2";
        item.transform.parent = composition.transform;
        item.z = currentDepth;
        currentDepth -= item.GetObjects<CompositionElement>(true).Count + 1;
        item.size = new Vector2(21f, 160f);
        item.hotSpot = new Vector2(9f, 152.5f);
        item.Resize();
        item.pos = new Vector2(8f, 370.5f);
        item.angle = -5.588f;

        animator = item.gameObject.GetComponent<Animator>();
        animator.SetLifeTime(0, 2);
        animator.SetKey(Animator.Trace.Rotation, 0.5f, -5.588f);
        animator.SetKey(Animator.Trace.Rotation, 0.667f, -14.723f);
        animator.SetKey(Animator.Trace.Rotation, 0.767f, 1.156f);
        animator.SetKey(Animator.Trace.Rotation, 1f, -6.749f);
        animator.SetKey(Animator.Trace.Rotation, 1.067f, -13.765f);
        animator.SetKey(Animator.Trace.Rotation, 1.3f, -3.973f);
        animator.SetKey(Animator.Trace.Rotation, 1.367f, -0.002f);
        animator.SetKey(Animator.Trace.Rotation, 1.6f, -1.43f);
        animator.SetKey(Animator.Trace.Rotation, 1.733f, -2.001f);
        animator.SetKey(Animator.Trace.Rotation, 2f, 0f);
        animator.Play();

        item = CreateCompositionItem
        (
            "gui/zoom/zoom_wide/chain_0000_Layer-1", "chain_0000_Layer_1_1", parentElementsCreationInfo
        );

        item.name = "chain_0000_Layer_1_1";
        item.transform.parent = composition.transform;
        item.z = currentDepth;
        currentDepth -= item.GetObjects<CompositionElement>(true).Count + 1;
        item.size = new Vector2(36f, 81f);
        item.hotSpot = new Vector2(17.5f, 72.5f);
        item.Resize();
        item.pos = new Vector2(10.5f, 357.5f);
        item.angle = -10.474f;

        animator = item.gameObject.GetComponent<Animator>();
        animator.SetLifeTime(0, 2);
        animator.SetKey(Animator.Trace.Rotation, 0.5f, -10.474f);
        animator.SetKey(Animator.Trace.Rotation, 0.667f, -13.475f);
        animator.SetKey(Animator.Trace.Rotation, 0.767f, 19.557f);
        animator.SetKey(Animator.Trace.Rotation, 1f, 5.718f);
        animator.SetKey(Animator.Trace.Rotation, 1.067f, -19.959f);
        animator.SetKey(Animator.Trace.Rotation, 1.3f, -1.558f);
        animator.SetKey(Animator.Trace.Rotation, 1.367f, 7.307f);
        animator.SetKey(Animator.Trace.Rotation, 1.6f, 2.088f);
        animator.SetKey(Animator.Trace.Rotation, 1.733f, 0f);
        animator.SetKey(Animator.Trace.Rotation, 1.8f, -2f);
        animator.SetKey(Animator.Trace.Rotation, 2f, 0f);
        animator.Play();

        // Runs only after all six layers are created, because the map refers to them by name.
        ResolveParentInfo(parentElementsCreationInfo, composition);

        composition.Play();
        return composition;
    }
}

/**
 * @brief Base class for screen with simple movie playback
 */
public class MovieScreen : Screen
{
    [SerializeField] protected Sprite m_video;
    private   MovieSubtitles m_subtitles = null;
    private   TextMesh s_subtitleTextObject = null;
    /// <summary>
    /// Centred horizontally at y 33 and z -250; it is read once when the subtitle text object is
    /// created.
    /// </summary>
    protected Vector3 m_subtitleTextPos = new Vector3(App.ScreenWidth / 2, 33, -250);

    protected Font	  m_subtitleFont = null;
    /// <summary>
    /// This default is replaced with 7.2 in OnAwake, before any subtitle object can use it.
    /// </summary>
    private   float	  m_subtitleFontSize = 20f;

    /// <summary>
    /// Set by FinishMovie so its body runs once, even when both the duration timer and the skip
    /// button trigger it.
    /// </summary>
    private   bool        m_finishing = false;
    protected Action      m_onFinish;

    protected bool        m_autohideCursor = true;
    /// <summary>
    /// Exists while a hide countdown is pending and is reset to null when the cursor is hidden.
    /// </summary>
    private   Timer       m_cursorHideTimer = null;

    /// <summary>
    /// Zero means no auto-finish; a subclass must set a positive value before MovieScreen.Awake
    /// runs for the finish timer to be added.
    /// </summary>
    protected float       m_duration = 0f;

    protected Button      m_skipButton = null;

    private void OnAwake()
    {
        m_subtitleFont = Resources.Load("gui/font/maiandra") as Font;
        m_subtitleFontSize = 7.2f;

        m_skipButton = Button.Create("button_skip", null, WebPTexturesCache.GetTextureEx("gui/common/button_skip"), new Vector2(74f, 52f));
        m_skipButton.transform.parent = transform;
        m_skipButton.transform.localPosition = new Vector3(975f, 736f, -400f);
    }

    public override void Awake()
    {
        base.Awake();

        if (m_duration > 0f)
        {
            // Calls FinishMovie once m_duration seconds have passed.
            AddTimer(m_duration, delegate(Timer timer)
            {
                FinishMovie();
            });

        }

        // Runs after the timer setup but before the skip button checks, because m_skipButton is
        // created inside OnAwake.
        OnAwake();

        if (m_skipButton != null)
        {
            // FinishMovie's optional MouseResponder parameter lets it serve directly as the click
            // handler.
            m_skipButton.onMouseClick += FinishMovie;

            m_skipButton.onMouseEnter += delegate(MouseResponder a)
            {
                // Hovering the skip button shows the cursor again; the hide timer also skips
                // hiding while the button reports mouseOver.
                if (m_autohideCursor)
                {
                    App.OverrideCursor(null);
                }
            };
        }

        if (m_autohideCursor)
        {
            App.OverrideCursor(Cursor.Type.None);
        }

        if (m_video != null)
        {
            m_video.ignoreMouse = true;
            // The video is stopped first and then played.
            m_video.StopVideo();
            m_video.PlayVideo(false);
        }
        else
        {
            DebugUtils.Log("MovieScreen::Awake : video sprite not assigned.");
        }
    }

    /// <summary>
    /// The flag is set after pausing and before m_onFinish runs, so a second call from the timer or
    /// button returns early. The video is only paused here, not stopped.
    /// </summary>
    protected void FinishMovie(MouseResponder trigger = null)
    {
        if (m_finishing)
        {
            return;
        }

        if (m_video != null)
        {
            m_video.PauseVideo();
        }

        m_finishing = true;

        if (m_onFinish != null)
        {
            m_onFinish();
        }
    }

    public override void MouseMoved(Vector2 mp)
    {
        base.MouseMoved(mp);

        AutohideCursor();
    }

    public override void MouseEntered(Vector2 mp)
    {
        base.MouseEntered(mp);

        AutohideCursor();
    }

    /// <summary>
    /// Every mouse move shows the cursor and the skip button, then either creates a 0.5-second
    /// timer or resets the pending one to 0.5. Moves at 0 and 0.3 seconds therefore hide the cursor
    /// at about 0.8 seconds.
    /// </summary>
    private void AutohideCursor()
    {
        if (m_autohideCursor)
        {
            App.OverrideCursor(null);
            
            if (m_skipButton != null)
            {
                m_skipButton.Show();
            }

            // Unity's object-to-bool conversion treats a missing or destroyed Timer as false.
            if (!m_cursorHideTimer)
            {
                m_cursorHideTimer = gameObject.AddComponent<Timer>();
                m_cursorHideTimer.Init(0.5f, delegate(Timer timer)
                {
                    // Returning here keeps the timer reference set, so the next mouse move resets
                    // its countdown instead of adding another Timer component.
                    if (m_finishing || (m_skipButton != null && m_skipButton.mouseOver))
                    {
                        return;
                    }

                    // Cleared so the next mouse movement creates a fresh timer.
                    m_cursorHideTimer = null;
                    App.OverrideCursor(Cursor.Type.None);

                }, false);
            }
            else
            {
                m_cursorHideTimer.timeToFire = 0.5f;
            }
        }
    }

    protected void LoadSubtitles(string fileName)
    {
        // The MovieSubtitles instance is created once and reused on later calls.
        if (m_subtitles == null)
        {
            m_subtitles = new MovieSubtitles();
        }

        // Looked up under the localization root, e.g. root "en" and file "intro" load "en/intro"
        // from Resources.
        TextAsset textFile = Resources.Load(Localization.rootDirectory + "/" + fileName) as TextAsset;
        if (textFile != null && m_subtitles.Load(textFile.bytes))
        {
            // The text object is created only when the asset exists and parses.
            CreateSubtitleTextObject();
        }
        else
        {
            Debug.Log("cannot parse subtitles : " + fileName);
        }

        // Prepare and both callbacks are set up whether or not loading succeeded.
        m_subtitles.Prepare();
        // Hiding only disables the renderer, so the same TextMesh is reused for each subtitle.
        m_subtitles.onSubtitleHide = delegate(MovieSubtitles.Subtitle sub)
        {
            s_subtitleTextObject.renderer.enabled = false;
        };
        m_subtitles.onSubtitleShow = delegate(MovieSubtitles.Subtitle sub)
        {
            s_subtitleTextObject.renderer.enabled = true;
            s_subtitleTextObject.text = sub.text;
            // Wrapped using the screen width minus 100.
            s_subtitleTextObject.AlignWords(App.ScreenWidth - 100);
        };
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);

        if (m_subtitles != null)
        {
            // Subtitle timing advances only through this call; nothing is shown before
            // LoadSubtitles has run.
            m_subtitles.Update(timeDelta);
        }
    }

    private void CreateSubtitleTextObject()
    {
        // Built at most once per screen and parented to it so it goes away with the screen.
        if(s_subtitleTextObject == null)
        {
            GameObject textObject = new GameObject();
            textObject.name = "Subtitle text";
            s_subtitleTextObject = textObject.AddComponent<TextMesh>();
            s_subtitleTextObject.transform.parent = transform;
            s_subtitleTextObject.transform.position = m_subtitleTextPos;
            MeshRenderer meshRenderer = GameObjectExtensions.GetComponent<MeshRenderer>(textObject);
			meshRenderer.castShadows = false;
            meshRenderer.receiveShadows = false;
            
            if(m_subtitleFont != null)
            {
                 s_subtitleTextObject.font = m_subtitleFont;
            }
			 
			// Must follow the font assignment so the renderer uses the chosen font's material;
			// with no m_subtitleFont the TextMesh's existing font is used.
			meshRenderer.material = s_subtitleTextObject.font.material;   
            s_subtitleTextObject.characterSize = m_subtitleFontSize;
            s_subtitleTextObject.anchor = TextAnchor.MiddleCenter;
            s_subtitleTextObject.alignment = TextAlignment.Center; 
        }
    }

    public override void FadeOut()
    {
        base.FadeOut();

        if (s_subtitleTextObject != null)
        {
            // Fades the subtitle over 0.25 seconds alongside the screen's own fade.
            s_subtitleTextObject.FadeOutOldWay(0.25f);
        }
    }
}
