/*
 * Main room linked to its seven close-ups and back to the stable; its sprite visibility is rebuilt
 * from GameState flags and the tool inventory. ValidateLayers runs at Start and after every zoom
 * closes, so a change made inside a zoom (lever switched, hatch or shield opened, masks placed)
 * appears here on return. ValidateMasks also places the shield masks when the 18_zoom_cult_sing
 * zoom closes. Switching the lever leads to a one-time balk-down movie and exposes the log zone,
 * whose trigger plays the balk-out movie and marks the window zoom for a visit. After the hole
 * movie has played, the hole zoom, the stable portal and the back action are removed.
 */
using UnityEngine;

public class Scene_18_bastard_room : QuestScene
{
    public const string GS_APPLYING_LEVER = "18_bastard_room_applying_lever";
    public const string GS_18_BASTARD_ROOM_THREW_LOG = "18_bastard_room_threw_log";
    public const string MOVIE_BALK_DOWN = "18_balk_down";
    public const float MOVIE_DURATION_BALK_DOWN = 3f;
    public const string MOVIE_BALK_OUT = "18_balk_out";
    public const float MOVIE_DURATION_BALK_OUT = 3f;
    
    [SerializeField]
    private Sprite m_layerBoard;
    [SerializeField]
    private Sprite m_layerCoverClosed;
    [SerializeField]
    private Sprite m_layerCoverOpened;
    [SerializeField]
    private Sprite m_layerHandsOnTheScield;
    [SerializeField]
    private Sprite m_layerLadderInFloorHole;
    [SerializeField]
    private Sprite m_layerLeverDown;
    [SerializeField]
    private Sprite m_layerLeverOnTheScield;
    [SerializeField]
    private Sprite m_layerLeverUp;
    [SerializeField]
    private Sprite m_layerMaskAngryOnSchield;
    [SerializeField]
    private Sprite m_layerMaskAngryOnWindow;
    [SerializeField]
    private Sprite m_layerMaskDumbOnTheFloor;
    [SerializeField]
    private Sprite m_layerMaskDumbOnTheScield;
    [SerializeField]
    private Sprite m_layerMaskFearInCorner;
    [SerializeField]
    private Sprite m_layerMaskFearOnRheScield;
    [SerializeField]
    private Sprite m_layerNoteOnTheScield;
    [SerializeField]
    private Sprite m_layerSchieldOpened;
    [SerializeField]
    private Sprite m_layerShieldWithoutMasks;
    [SerializeField]
    private Sprite m_layerNippers;
    [SerializeField]
    private Sprite m_layerHatchOpened;
    [SerializeField]
    private Sprite m_layerHatchClosed;
    [SerializeField]
    private Sprite m_layerInstruction;
    
    [SerializeField]
    private ActiveZone m_portal_17_Stable;
    [SerializeField]
    private ActiveZone m_zoneZoomLever;
    [SerializeField]
    private ActiveZone m_zoneZoomShackles;
    [SerializeField]
    private ActiveZone m_zoneZoomPigeonholes;
    [SerializeField]
    private ActiveZone m_zoneZoomHole;
    [SerializeField]
    private ActiveZone m_zoneZoomCultSing;
    [SerializeField]
    private ActiveZone m_zoneZoomBed;
    [SerializeField]
    private ActiveZone m_zoneZoomWindow;
    [SerializeField]
    private ActiveZone m_zoneDownLog;
    [SerializeField]
    private ActiveZone m_zoneFindNippers;
    [SerializeField]
    private ActiveZone m_zoneTipOnBalkUpped;
    [SerializeField]
    private CompositionSequence m_animationDownLog;
    [SerializeField]
    private CompositionSequence m_animationThrowLog;

    public override void Awake()
    {
        base.Awake();

        CreateZoomLink(m_zoneZoomLever, "18_zoom_lever");
        CreateZoomLink(m_zoneZoomShackles, "18_zoom_shackles");
        CreateZoomLink(m_zoneZoomPigeonholes, "18_zoom_pigeonholes");
        CreateFSZoomLink(m_zoneZoomHole, "18_zoom_hole", Cursor.Type.Zoom);
        CreateZoomLink(m_zoneZoomCultSing, "18_zoom_cult_sing");
        CreateZoomLink(m_zoneZoomBed, "18_zoom_bed");
        CreateLevelLink(m_portal_17_Stable, "17_stable", true, Cursor.Type.MoveDown);
        CreateZoomLink(m_zoneZoomWindow, "18_zoom_window");

        // Both log animations start stopped and the log zone starts hidden; ValidateLayers reveals
        // them once the lever flag is set.
        m_animationDownLog.Stop();
        m_animationThrowLog.StopAndHide();
        m_zoneDownLog.Hide();
        m_zoneDownLog.cursor = Cursor.Type.HandAnimated;

        m_animationDownLog.SetIgnoreParentOpacityRecursively(true);
        m_animationThrowLog.SetIgnoreParentOpacityRecursively(true);

        // The hatch starts closed; ValidateLayers swaps in the opened sprite once
        // 18_zoom_hole_hole_opened is set.
        m_layerHatchOpened.Hide();
    }

    public override void Start()
    {
        base.Start();
        Screen.AddPageToJournal("map/map_17_18");
        PlaySound("18/18_zone_main", true);
        ShowTipOnClick(m_zoneTipOnBalkUpped, "18_on_balk_upped_click");
        // Layers are validated on entry as well as on each zoom close, so a saved state shows as
        // soon as the room opens.
        ValidateLayers();

        AddTriggerTask(m_zoneDownLog, delegate(Task task)
        {
            // Both branches reach the same end state: the throw animation shown, the down
            // animation and zone hidden, and the Rewind(false)/Rewind(true) pair applied. The live
            // path applies that pair only after the balk-out movie ends.
            m_animationThrowLog.Show();
            m_animationDownLog.Hide();
            m_zoneDownLog.Hide();
            if (!task.complete)
            {
                // Setting this flag makes ValidateLayers hide the log zone again on every later
                // check.
                GameState.Set(GS_18_BASTARD_ROOM_THREW_LOG, true);
                SetNeedToVisitScene("18_zoom_window");

                Movie movie = PlayMovieWithSound(MOVIE_BALK_OUT, 3f, "movie_sound/18_balk_out");
                // Delegate.Combine appends this handler to whatever is already on movie.onFinish,
                // so it does not replace it.
                movie.onFinish = (Action)System.Delegate.Combine(movie.onFinish, new Action(delegate
                {
                    ShowTip("18_after_balk_get_out");
                    m_animationThrowLog.Rewind(false);
                    m_animationThrowLog.Rewind(true);
                }));
            }
            else
            {
                m_animationThrowLog.Rewind(false);
                m_animationThrowLog.Rewind(true);    
            }
        }, Cursor.Type.HandAnimated);

        // The nippers can be picked up from the start, whatever state the lever and log are in.
        AddFindToolTask("18_nippers", m_layerNippers.gameObject, m_zoneFindNippers);
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        // Masks are repositioned only when the cult sing zoom closes, since the positions are read
        // from its state keys; layers are rechecked after any zoom closes.
        if (zoom.name == "18_zoom_cult_sing")
            ValidateMasks();
        ValidateLayers();
    }

    public void ValidateMasks()
    {
        // These are three shield slots. The angry and fear masks take the slots stored in
        // GameState, and the dumb mask fills the one left over.
        Vector2 angerPosLeft = new Vector2(1150.5f, 501.0f);
        Vector2 angerPosCenter = new Vector2(1185f, 525.5f);
        Vector2 angerPosRight = new Vector2(1217.5f, 499.0f);

        // Example: angry "left" and fear "right" puts the dumb mask in the center, while angry
        // "left" with any other fear value puts fear in the center and dumb on the right. An empty
        // or unknown angry value leaves every mask where it is.
        switch (GameState.Get("18_zoom_cult_sing_angry_mask_position", string.Empty).ToString())
        {
            case "left":
                m_layerMaskAngryOnSchield.globalPos = angerPosLeft;
                if (GameState.Get("18_zoom_cult_sing_fear_mask_position", string.Empty).ToString() == "right")
                {
                    m_layerMaskFearOnRheScield.globalPos = angerPosRight;
                    m_layerMaskDumbOnTheScield.globalPos = angerPosCenter;
                }
                else
                {
                    m_layerMaskFearOnRheScield.globalPos = angerPosCenter;
                    m_layerMaskDumbOnTheScield.globalPos = angerPosRight;
                }
                break;
            case "right":
                m_layerMaskAngryOnSchield.globalPos = angerPosRight;
                if (GameState.Get("18_zoom_cult_sing_fear_mask_position", string.Empty).ToString() == "left")
                {
                    m_layerMaskFearOnRheScield.globalPos = angerPosLeft;
                    m_layerMaskDumbOnTheScield.globalPos = angerPosCenter;
                }
                else
                {
                    m_layerMaskFearOnRheScield.globalPos = angerPosCenter;
                    m_layerMaskDumbOnTheScield.globalPos = angerPosLeft;
                }
                break;
            case "center":
                m_layerMaskAngryOnSchield.globalPos = angerPosCenter;
                if (GameState.Get("18_zoom_cult_sing_fear_mask_position", string.Empty).ToString() == "left")
                {
                    m_layerMaskFearOnRheScield.globalPos = angerPosLeft;
                    m_layerMaskDumbOnTheScield.globalPos = angerPosRight;
                }
                else
                {
                    m_layerMaskFearOnRheScield.globalPos = angerPosRight;
                    m_layerMaskDumbOnTheScield.globalPos = angerPosLeft;
                }
                break;
            default: break;
        }
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();

        if (GameState.Has("18_zoom_lever_lever_switched"))
        {
            m_zoneDownLog.Show();
            m_zoneTipOnBalkUpped.Hide();
            // When SetIfNot on GS_APPLYING_LEVER returns true the balk-down movie plays and its
            // end rewinds the down animation. Any other time, including each later zoom close, the
            // animation is just rewound.
            if (GameState.SetIfNot(GS_APPLYING_LEVER, true))
            {
                Movie movie = PlayMovieWithSound(MOVIE_BALK_DOWN, 3f, "movie_sound/18_balk_down");
                movie.onFinish = (Action)System.Delegate.Combine(movie.onFinish, new Action(delegate
                {
                    m_animationDownLog.Rewind(false);
                    m_animationDownLog.Rewind(true);
                    ShowTip("18_after_balk_down");
                }));
            }
            else
            {
                m_animationDownLog.Rewind(false);
                m_animationDownLog.Rewind(true);
            }
        }

        // This check must come after the lever block, which shows the log zone unconditionally; a
        // thrown log then keeps the zone hidden.
        if (GameState.Has(GS_18_BASTARD_ROOM_THREW_LOG))
            m_zoneDownLog.Hide();

        if (GameState.Has("18_zoom_hole_hole_opened"))
        {
            m_layerHatchClosed.Hide();
            m_layerHatchOpened.Show();
            // The instruction stays visible in the open hatch until the 18_instruction_mask tool
            // is in the inventory.
            m_layerInstruction.visible = !Tools.Have("18_instruction_mask");
        }

        m_layerLeverDown.visible = GameState.Has("18_zoom_lever_lever_switched");
        // The raised lever shows only after the 18_lever tool has been used and before the switch
        // flag is set. Before that use, neither lever sprite shows.
        m_layerLeverUp.visible = !GameState.Has("18_zoom_lever_lever_switched") && Tools.AlreadyBeenUsed("18_lever");
        m_layerMaskAngryOnWindow.visible = !Tools.Have("18_anger_mask");
        m_layerMaskDumbOnTheFloor.visible = !Tools.Have("18_dumb_mask");
        m_layerMaskFearInCorner.visible = !Tools.Have("18_fear_mask");
        m_zoneZoomHole.visible = !GameState.Has("18_zoom_hole_movie_played");
        m_portal_17_Stable.visible = !GameState.Has("18_zoom_hole_movie_played");
        // The cover closes once the lever is switched or the hole movie has played, and the open
        // cover is always its complement.
        m_layerCoverClosed.visible = GameState.Has("18_zoom_lever_lever_switched") || GameState.Has("18_zoom_hole_movie_played");
        m_layerCoverOpened.visible = !m_layerCoverClosed.visible;
        // Each mask shows on the shield after its tool has been used, until the shield hole opens
        // and the opened-shield and hands sprites take over.
        m_layerMaskAngryOnSchield.visible = Tools.AlreadyBeenUsed("18_anger_mask") && !GameState.Has("18_zoom_cult_sing_hole_opened");
        m_layerMaskDumbOnTheScield.visible = Tools.AlreadyBeenUsed("18_dumb_mask") && !GameState.Has("18_zoom_cult_sing_hole_opened");
        m_layerMaskFearOnRheScield.visible = Tools.AlreadyBeenUsed("18_fear_mask") && !GameState.Has("18_zoom_cult_sing_hole_opened");
        m_layerNoteOnTheScield.visible = Tools.AlreadyBeenUsed("18_instruction_mask");
        m_layerHandsOnTheScield.visible = GameState.Has("18_zoom_cult_sing_hole_opened");
        m_layerLeverOnTheScield.visible = GameState.Has("18_zoom_cult_sing_hole_opened") && !Tools.Have("18_lever");
        m_layerSchieldOpened.visible = GameState.Has("18_zoom_cult_sing_hole_opened");
        m_layerShieldWithoutMasks.visible = !GameState.Has("18_zoom_cult_sing_hole_opened");
        m_layerLadderInFloorHole.visible = !GameState.Has("18_zoom_hole_movie_played");
    }

    protected override void FirstVisit(Scene scene)
    {
        base.FirstVisit(scene);
        ShowTip("18_on_first_visit");
        Screen.AddPageToJournal("chapter_02/18_bastard_room_note");
    }

    public override void SetOnButtonBackAction()
    {
        // After the hole movie the back action is cleared instead of set, in line with the stable
        // portal being hidden.
        if (!GameState.Has("18_zoom_hole_movie_played"))
        {
            base.SetOnButtonBackAction();
        }
        else
        {
            IngamePanel.OnBackAction = null;
        }
    }

    public override Vector2? GlobalHintCandidate()
    {
        Vector2? res = base.GlobalHintCandidate();
        // When the base class offers no hint, the cult sing zoom is offered instead, and
        // is_transition_hinted is set each time this fallback is taken.
        if (!res.HasValue)
        {
            res = m_zoneZoomCultSing.globalPos;
            GameState.Set("is_transition_hinted");
        }
        return res;
    }
}
