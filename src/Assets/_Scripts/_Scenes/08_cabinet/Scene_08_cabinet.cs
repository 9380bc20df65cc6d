/*
 * Drives the cabinet location. Awake puts the zones and animations in a default state and wires
 * the zoom, minigame, HO and level links. Start and every zoom close then call ValidateLayers,
 * which reads GameState and tool flags to show or hide sprites and zones and to play the one-time
 * reveals. Each reveal is guarded by a SetIfNot flag: the first qualifying pass plays the
 * animation or movie, and later passes jump to the end state. Closing the door unlocks the inner
 * zones, and shooting the torch with the slingshot runs ValidateSecretRoom, which opens the
 * passage to the hidden-object scene; completing that scene shows the portal to the secret room.
 */
using System;
using UnityEngine;

public class Scene_08_cabinet : QuestScene
{
    /// <summary>
    /// Guards the one-time torch and shelf sequence in ValidateSecretRoom; once it is set, later
    /// passes restore the opened state directly.
    /// </summary>
    public const string GS_PORTAL_HO_OPENED = "08_portal_to_09_secret_room_opened";
    public const string GS_DOOR_MOVIE_ALREADY_PLAYED = "08_door_movie_already_played";

    /// <summary>
    /// Set the first time the cult-logo minigame is seen complete, so the niche emanation animation
    /// plays only once.
    /// </summary>
    public const string GS_NICHE_OPENED = "08_niche_opened";

    /// <summary>
    /// Set during the first door-movie pass of ValidateLayers; the zone block further down tests
    /// the same key by its literal string, so the two must stay equal.
    /// </summary>
    public const string GS_DOOR_CLOSED = "08_door_closed";
    /// <summary>
    /// Read both as a presence flag and as a boolean value; while it is unset, Start enables the
    /// slingshot particles and the torch zone stays clickable.
    /// </summary>
    public const string GS_SLINGSHOT_TORCH_DESTROYED = "slingshot_08_torch_destroyed";
    const string MOVIE_DOOR = "08_door";
    /// <summary>
    /// Passed to PlayDialogMovie together with the movie name, the subtitle file and the voice and
    /// sound paths.
    /// </summary>
    const float MOVIE_DURATION_DOOR = 7.0f;

#pragma warning disable 649
    //#zones
    [SerializeField] private ActiveZone m_zoneHoPortal;
    [SerializeField] private ActiveZone m_zoneZoomDoor;
    [SerializeField] private ActiveZone m_zoneZoomPig;

    [SerializeField] private ActiveZone m_zoneZoomBook;
    [SerializeField] private ActiveZone m_zoneZoomSecret;
    [SerializeField] private ActiveZone m_zoneZoomWindow;
    [SerializeField] private ActiveZone m_zoneZoomWeapon;
    [SerializeField] private ActiveZone m_zoneSlingshotTorch;
    [SerializeField] private ActiveZone m_portalSecretRoom;
    [SerializeField] private ActiveZone m_zoneMgCultLogo;
    [SerializeField] private ActiveZone m_portalForvard;



    //#animations
    [SerializeField] private CompositionSequence m_animBoom;
    [SerializeField] private CompositionSequence m_animDoorIdle;
    [SerializeField] private CompositionSequence m_animIdle;
    [SerializeField] private CompositionSequence m_animSecretDoorOpening;
    [SerializeField] private CompositionSequence m_animSky;
    [SerializeField] private CompositionSequence m_animStickIdle;
    [SerializeField] private CompositionSequence m_animTorchFarAction;
    [SerializeField] private CompositionSequence m_animTorchFarIdleFirst;
    [SerializeField] private CompositionSequence m_animTorchFarIdleSecond;
    [SerializeField] private CompositionSequence m_animTorchNeighborAction;
    [SerializeField] private CompositionSequence m_animTorchNeighborIdleFirst;
    [SerializeField] private CompositionSequence m_animTorchNeighborIdleSecond;
    [SerializeField] private CompositionSequence m_animTorchNeighborStart;
    [SerializeField] private CompositionSequence m_animationEmanation;


    //#layers
    [SerializeField] private Sprite m_layerBookClose;
    [SerializeField] private Sprite m_layerBookHole;
    [SerializeField] private Sprite m_layerBookOpen;
    [SerializeField] private Sprite m_layerDoorNote;
    [SerializeField] private Sprite m_layerDoorLight;
    [SerializeField] private Sprite m_layerDoorOpened;
    [SerializeField] private Sprite m_layerHogMask;
    [SerializeField] private Sprite m_layerHogNote;
    [SerializeField] private Sprite m_layerFlameBottle;
    [SerializeField] private Sprite m_layerRopeInWindow;
    [SerializeField] private Sprite m_layerWindowClose;
    [SerializeField] private Sprite m_layerWindowOpen;
    [SerializeField] private Sprite m_layerLockPartOpen;
    [SerializeField] private Sprite m_layerLockWithKnife;
    [SerializeField] private Sprite m_layerLockWithoutKnife;
    [SerializeField] private Sprite m_layerWeapon;
#pragma warning restore 649

    /// <summary>
    /// Latches true while the molotov is the active tool, so DoUpdate auto-scrolls only once per
    /// selection; it is cleared as soon as another tool or no tool is active.
    /// </summary>
    bool m_flameToolIsActivated;

    public override void Awake()
    {
        base.Awake();

        // The secret zoom and the secret-room portal start hidden; ValidateLayers reveals them
        // only when the game state allows.
        m_zoneZoomSecret.Hide();
        m_portalSecretRoom.Hide();
        m_animationEmanation.Stop();
        m_animDoorIdle.StopAndHide();
        m_animIdle.ShowAndPlay();
        m_animSecretDoorOpening.Stop();
        m_animSky.ShowAndPlay();
        m_animStickIdle.ShowAndPlay();
        m_animTorchFarAction.StopAndHide();
        // Only the first far-torch idle plays at start; ValidateSecretRoom switches in the action
        // clips and second idles after the torch is shot.
        m_animTorchFarIdleFirst.ShowAndPlay();
        m_animTorchFarIdleSecond.StopAndHide();
        m_animTorchNeighborAction.StopAndHide();
        m_animTorchNeighborIdleFirst.StopAndHide();
        m_animTorchNeighborIdleSecond.StopAndHide();
        m_animTorchNeighborStart.Stop();
        m_animBoom.StopAndHide();

        // Each zone is linked to the scene it opens; the minigame link uses the zoom cursor, and
        // both level links use the move-up cursor.
        CreateZoomLink(m_zoneZoomDoor, "08_zoom_door");
        CreateZoomLink(m_zoneZoomPig, "08_zoom_pig");
        CreateMGLink(m_zoneMgCultLogo, "08_mg_kult_logo", Cursor.Type.Zoom);
        CreateZoomLink(m_zoneZoomBook, "08_zoom_book");
        CreateZoomLink(m_zoneZoomSecret, "08_zoom_secret");
        CreateZoomLink(m_zoneZoomWindow, "08_zoom_window");
        CreateZoomLink(m_zoneZoomWeapon, "08_zoom_weapon");
        CreateLevelLink(m_portalSecretRoom, "09_secret_room", Cursor.Type.MoveUp);
        CreateHOLink(m_zoneHoPortal, "08_cabinet_ho");
        CreateLevelLink(m_portalForvard, "10_order_den", Cursor.Type.MoveUp);

        // The HO portal stays hidden until the shelf animation in ValidateSecretRoom finishes, or
        // until a revisit restores it.
        m_zoneHoPortal.Hide();

    }

    public override void Start()
    {
        base.Start();
        Screen.AddPageToJournal("map/map_07_08");

        // A click on the torch zone only shows a tip; the slingshot link below handles shooting
        // with the molotov, calling OnTorchFired on a hit and OnCloseSlingshot on close.
        RegisterTipOnActiveZonesClick("08_on_torch_click", m_zoneSlingshotTorch);

        CreateSlingshotLink(m_zoneSlingshotTorch, "08_molotov", Scene_08_cabinet.TARGET_08_TORCH,
            OnTorchFired, OnCloseSlingshot);
        // Runs after every link exists, so the initial visibility matches the saved progress.
        ValidateLayers();

        // Until the door zoom has been visited, the view starts offset by m_scrollLeftDistance.
        if (!GameState.Has("08_zoom_door_visited"))
            transform.SetX(m_scrollLeftDistance);

        // Shows green particles fading to fully transparent for the slingshot while the torch
        // target still stands.
        if (!GameState.Has(Scene_08_cabinet.GS_SLINGSHOT_TORCH_DESTROYED))
            Slingshot.EnableParticles(new Color(0.0f, 1.0f, 0.0f, 0.5f), new Color(0.0f, 1.0f, 0.0f, 0.0f));
    }

    protected override void FirstVisit(Scene obj)
    {
        base.FirstVisit(obj);
        // The first-visit tip waits 1.5 seconds after arrival.
        AddTimer(1.5f, delegate (Timer t)
        {
            ShowTip("08_cabinet_first_visit");
        });
        Screen.AddPageToJournal("chapter_01/08_cabinet_shoot_note");
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        // Zooms change GameState and tools, so each close re-syncs the cabinet layers.
        ValidateLayers();
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();

        if (GameState.Has("08_zoom_weapon_right_halberd_moved"))
        {
            m_layerWeapon.Hide();
        }

        // This key equals Scene_08_zoom_book.GS_BOOK_OPENED; the open and closed book layers are
        // kept mutually exclusive.
        m_layerBookClose.visible = !GameState.Has("08_zoon_book_book_opened");
        m_layerBookHole.visible = GameState.Has("08_zoom_book_page_turned");
        m_layerBookOpen.visible = !m_layerBookClose.visible;
        m_layerDoorNote.visible = !GameState.Has("08_zoom_door_paper_found");
        m_layerHogMask.visible = Tools.Have("08_fang"); ;
        m_layerHogNote.visible = !GameState.Has("08_zoom_pig_paper_found");
        m_layerFlameBottle.visible = !Tools.Have("08_molotov");
        m_layerRopeInWindow.visible = false;
        // The window state comes from a 06 flag; the open-window and partly-open-lock layers show
        // together, and the closed-window layer shows otherwise.
        m_layerWindowClose.visible = !GameState.Has("06_zoom_window_window_opened");
        m_layerWindowOpen.visible = !m_layerWindowClose.visible;
        m_layerLockPartOpen.visible = !m_layerWindowClose.visible;
        // The knife shows in the lock only after the dagger was used and until the window opens;
        // while the dagger is unused, the empty-lock layer shows instead.
        m_layerLockWithoutKnife.visible = !Tools.AlreadyBeenUsed("09_dagger");
        m_layerLockWithKnife.visible = Tools.AlreadyBeenUsed("09_dagger") && !GameState.Has("06_zoom_window_window_opened");

        if (GameState.Has("08_mg_kult_logo_complete"))
        {
            m_zoneMgCultLogo.Hide();
            // The first pass after the minigame completes plays the emanation and shows the secret
            // zoom when it finishes; later passes rewind the animation and show the zoom unless it
            // was disabled.
            if (GameState.SetIfNot(GS_NICHE_OPENED, true))
            {
                m_animationEmanation.onFinish += delegate
                {
                    m_zoneZoomSecret.Show();
                };
                PlayAnimWithSound( m_animationEmanation, "08/08_zone_main_seif" );

            }
            else
            {
                m_zoneZoomSecret.visible = !GameState.Has("08_zoom_secret_disabled");
                m_animationEmanation.Rewind();
            }
        }

        if (GameState.Has("08_zoom_door_disabled"))
        {
            // The first pass after the door zoom is disabled plays the door movie, sets
            // GS_DOOR_CLOSED, swaps the stick idle for the door idle and hides the light and
            // opened-door sprites.
            if (GameState.SetIfNot(GS_DOOR_MOVIE_ALREADY_PLAYED, true))
            {
                Screen.AddPageToJournal("map/map_07_08");
                Screen.AddPageToJournal("chapter_01/08_cabinet_looking_door_note");

                Movie door = PlayDialogMovie(MOVIE_DOOR, MOVIE_DURATION_DOOR,
                    "08_door.srt", "movie_voice/08_door",
                    new string[] { "movie_sound/08_door" });
                // The tip and the random door-idle loop, started with bounds 8 and 15, begin only
                // after the movie ends.
                door.onFinish += delegate
                {
                    ShowTip("08_after_door_movie");
                    m_animDoorIdle.Show();
                    PlayRandomAnimationAll(8f, 15f, "08/08_door_idle", m_animDoorIdle);
                };
                // Setting this here lets the zone block further down in the same pass already see
                // the door as closed and show the inner zones.
                GameState.Set(GS_DOOR_CLOSED, true);
                m_animStickIdle.StopAndHide();
                PlayInternoise("08/08_cabinet_zones");
                m_layerDoorLight.Hide();
                m_layerDoorOpened.Hide();
            }
            else
            {
                // On a revisit, a visible stick idle (Awake shows it) means this scene instance
                // has not yet applied the closed-door visuals, so they are applied once here.
                if (m_animStickIdle.visible)
                {
                    m_animStickIdle.StopAndHide();
                    m_animDoorIdle.Show();
                    PlayRandomAnimationAll(8f, 15f, "08/08_door_idle", m_animDoorIdle);
                    PlayInternoise("08/08_cabinet_zones");
                    m_layerDoorLight.Hide();
                    m_layerDoorOpened.Hide();
                }
            }
        }

        // Before the door closes, all inner zones are hidden; afterwards each one shows until its
        // own disabled, destroyed or complete flag is set.
        if (!GameState.Has("08_door_closed"))
        {
            m_zoneZoomBook.Hide();
            m_zoneZoomPig.Hide();
            m_zoneZoomWeapon.Hide();
            m_zoneZoomWindow.Hide();
            m_zoneSlingshotTorch.Hide();
            m_zoneMgCultLogo.Hide();
        }
        else
        {
            m_zoneZoomBook.visible = !GameState.Has("08_zoom_book_disabled");
            m_zoneZoomPig.visible = !GameState.Has("08_zoom_pig_disabled");
            m_zoneZoomWeapon.visible = !GameState.Has("08_zoom_weapon_disabled");
            m_zoneZoomWindow.visible = !GameState.Has("08_zoom_window_disabled");
            // Uses Get with a false default, so a missing key counts as not destroyed.
            m_zoneSlingshotTorch.visible = !(bool)GameState.Get(GS_SLINGSHOT_TORCH_DESTROYED, false);
            m_zoneMgCultLogo.visible = !GameState.Has("08_mg_kult_logo_complete");
        }

        // Runs before the portal lines, so a revisit restores the torch and shelf state first.
        ValidateSecretRoom();

        // The secret-room portal appears only once the HO scene is complete; from that point
        // ValidateSecretRoom also hides the HO portal.
        m_portalSecretRoom.visible = GameState.Has("08_cabinet_ho_complete");
        m_portalForvard.visible = GameState.Has("06_zoom_window_window_opened");
    }

    /// <summary>
    /// Slingshot hit callback: it hides the target, plays the explosion with its sound and
    /// re-checks the secret room at once, so the reveal starts without waiting for a zoom close.
    /// </summary>
    void OnTorchFired()
    {
        m_zoneSlingshotTorch.Hide();
        m_animBoom.ShowAndPlay();
        PlaySound("08/loc_08_main_explosion_bulls_eye");
        ValidateSecretRoom();
    }

    /// <summary>
    /// Acts only once GS_SLINGSHOT_TORCH_DESTROYED is true. The first time, it chains the reveal:
    /// when the neighbor start clip finishes, the shelf opens (showing the HO portal at its end),
    /// and both torches play their action clips and then switch to their second idles. Later calls
    /// jump straight to those end states.
    /// </summary>
    void ValidateSecretRoom()
    {
        if ((bool)GameState.Get(GS_SLINGSHOT_TORCH_DESTROYED, false))
        {
            if (GameState.SetIfNot(GS_PORTAL_HO_OPENED, true))
            {
                // Handlers are added with += each time this branch runs; the SetIfNot guard limits
                // that to one pass.
                m_animTorchNeighborStart.onFinish += delegate (CompositionSequence animTorchNeighborStart)
                {
                    Screen.AddPageToJournal("map/map_07_08");
                    animTorchNeighborStart.Hide();
                    m_animSecretDoorOpening.onFinish += delegate (CompositionSequence animSecretDoorOpening)
                    {
                        m_zoneHoPortal.Show();
                    };
                    PlayAnimWithSound(m_animSecretDoorOpening, "08/08_cabinet_zones_shelf" );

                    m_animTorchFarAction.onFinish += delegate (CompositionSequence animTorchFarAction)
                    {
                        animTorchFarAction.Hide();
                        m_animTorchFarIdleSecond.ShowAndPlay();
                    };
                    m_animTorchFarAction.ShowAndPlay();
                    m_animTorchFarIdleFirst.StopAndHide();

                    m_animTorchNeighborAction.onFinish += delegate (CompositionSequence animTorchNeighborAction)
                    {
                        animTorchNeighborAction.Hide();
                        m_animTorchNeighborIdleSecond.ShowAndPlay();
                    };
                    m_animTorchNeighborAction.ShowAndPlay();
                };
                m_animTorchNeighborStart.ShowAndPlay();
            }
            else
            {
                m_animTorchNeighborStart.StopAndHide();
                m_animSecretDoorOpening.Rewind();
                m_animTorchFarAction.StopAndHide();
                m_animTorchFarIdleFirst.StopAndHide();
                m_animTorchFarIdleSecond.ShowAndPlay();
                m_animTorchNeighborAction.StopAndHide();
                m_animTorchNeighborIdleSecond.ShowAndPlay();
                // On a revisit, the HO portal stays clickable until the HO scene is complete.
                m_zoneHoPortal.visible = !GameState.Has("08_cabinet_ho_complete");
            }
        }

    }

    /// <summary>
    /// When the slingshot closes, restores the back-button action and turns off the target
    /// particles.
    /// </summary>
    void OnCloseSlingshot(Slingshot sl)
    {
        SetOnButtonBackAction();

        Slingshot.DisableParticles();
    }

    protected override void OnSlingshotOpen()
    {
        base.OnSlingshotOpen();

        // Scrolls to -m_scrollLeftDistance, the mirror of the Start offset, over 0.5 seconds.
        ScrollTo(-m_scrollLeftDistance, 0.5f);
    }

    /// <summary>
    /// Hint priority after the base candidate: first the HO portal if it is shown and clickable;
    /// else the secret-room portal while Tools.HaveAlive(Decipher) is false; else the window zoom
    /// whenever Decipher is alive.
    /// </summary>
    public override Nullable<Vector2> GlobalHintCandidate()
    {
        Nullable<Vector2> candidate = base.GlobalHintCandidate();

        if (!candidate.HasValue && m_zoneHoPortal.visible && !m_zoneHoPortal.ignoreMouse)
        {
            candidate = m_zoneHoPortal.globalPos;
        }
        else if (!candidate.HasValue && m_portalSecretRoom.visible && !m_portalSecretRoom.ignoreMouse && !Tools.HaveAlive(Tools.Item.Decipher))
        {
            candidate = m_portalSecretRoom.globalPos;
        }
        else if (!candidate.HasValue && Tools.HaveAlive(Tools.Item.Decipher))
        {
            candidate = m_zoneZoomWindow.globalPos;
        }
        return candidate;
    }

    public override void OnLeave()
    {
        // Detaches OnCloseSlingshot from the Slingshot.OnClose event before the base leave logic
        // runs.
        Slingshot.OnClose -= OnCloseSlingshot;
        base.OnLeave();
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
        
        // Identifies the molotov by comparing the active tool's name.
        if (GenericPanel<InventoryPanel>.instance.activeTool!=null && GenericPanel<InventoryPanel>.instance.activeTool.name=="08_molotov")
        {
            // Scrolls only when the input blocker is free, x is not already within 1 unit of
            // -scrollLeftDistance, and the molotov was not already active on the previous frame.
            if (!m_inputBlocker.visible && !MathHelper.IsSame(x, -scrollLeftDistance, 1f) && !m_flameToolIsActivated)
            {

                // The condition above requires a hidden blocker, so this saved value is false and
                // the callback hides the blocker again when the scroll ends.
                bool inpBlockerWasVisibled = m_inputBlocker.visible;

                m_inputBlocker.Show();
                ScrollTo(-scrollLeftDistance, 0.5f, () =>
                {
                    m_inputBlocker.visible = inpBlockerWasVisibled;
                });
                    
            }
            // Set even when no scroll was needed, so holding the tool never triggers a second
            // scroll.
            m_flameToolIsActivated = true;
        }
        else
        {
            m_flameToolIsActivated = false;
        }
    }
}
