/*
 * Drives the cellar room. Awake hides every layer and zone that depends on progress and wires up
 * portals and zoom links. Start registers the click tasks, and ValidateLayers then rebuilds what
 * is visible from GameState flags and tool history. ValidateLayers runs at the end of Start and
 * again each time a zoom closes, so whatever the zoom scenes change (tallow poured, box opened,
 * bottle unsealed, cover removed) reaches this room only through shared flag strings and tool
 * names. GlobalHintCandidate picks a hint target when the base class offers none.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class Scene_06_cellar : QuestScene {
    /// <summary>
    /// The zoom scenes write these two flags and this scene reads them. They must keep the same
    /// strings as the ventilation zoom's constant and the box zoom's private constant.
    /// </summary>
    public const string GS_06_ZOOM_VENTILATION_COVER_OPENED = "06_zoom_ventilation_cover_opened";
    public const string GS_06_ZOOM_BOX_BOX_OPENED = "06_box_opened";
    public const string GS_06_ZOOM_CABINET_OPENED = "06_zoom_cabinet_opened";
    public const string GS_06_CELLAR_DOOR_VIDEO_PLAYED = "06_cellar_dorr_video_played";
    public const string GS_06_TANK_MOVED = "06_tank_moved";

    private const string MOVIE_06_FIRST_VISIT = "06_first_visit";
    private const float MOVIE_DURATION_06_FIRST_VISIT = 21.0f;

    [SerializeField]
    private ActiveZone m_portalBack;
    [SerializeField]
    private ActiveZone m_portalCorridor;
    [SerializeField]
    private ActiveZone m_zoneZoomAcid;
    [SerializeField]
    private ActiveZone m_zoneZoomBox;
    [SerializeField]
    private ActiveZone m_zoneZoomCabinet;
    [SerializeField]
    private ActiveZone m_zoneZoomFloor;
    [SerializeField]
    private ActiveZone m_zoneZoomVentilation;
    [SerializeField]
    private ActiveZone m_zoneMoveTank;
    [SerializeField]
    private ActiveZone m_zoneTryToApplyTallow;
    [SerializeField]
    private ActiveZone m_zoneVentilationUnavailable;
    [SerializeField]
    private ActiveZone m_zoneTankHardToMove;
    [SerializeField]
    private ActiveZone m_zoneOpenCabinet;
    [SerializeField]
    private ActiveZone m_zoneTipOnDoor;

    [SerializeField]
    private Sprite m_layerLiquid;
    [SerializeField]
    private Sprite m_layerPlate;
    [SerializeField]
    private Sprite m_layerVentilationOpen;
    [SerializeField]
    private Sprite m_layerVentilationClosed;
    [SerializeField]
    private Sprite m_layerBoxOpened;
    [SerializeField]
    private Sprite m_layerCabinetOpen;
    [SerializeField]
    private Sprite m_layerBottleCorc;
    [SerializeField]
    private Sprite m_layerBottleSeal;
    [SerializeField]
    private Sprite m_layerBoxLock;

    [SerializeField]
    private CompositionSequence m_animIdle;
    [SerializeField]
    private CompositionSequence m_animLightBg;
    [SerializeField]
    private CompositionSequence m_animRat;
    [SerializeField]
    private CompositionSequence m_animShadows;
    [SerializeField]
    private CompositionSequence m_animCricketLeft;
    [SerializeField]
    private CompositionSequence m_animCricketRight;
    [SerializeField]
    private CompositionSequence m_animDrop1;
    [SerializeField]
    private CompositionSequence m_animDrop2;
    [SerializeField]
    private CompositionSequence m_animDrop3;
    [SerializeField]
    private CompositionSequence m_animaBarrelRightAction;
    [SerializeField]
    private CompositionSequence m_animaBarrelWrongAction;

    /// <summary>
    /// Layers and zones hidden here come back only through ValidateLayers or the tasks registered
    /// in Start, once the matching flag or tool use exists.
    /// </summary>
    public override void Awake() {
        base.Awake();
        m_layerLiquid.Hide();
        m_zoneZoomVentilation.Hide();
        m_layerVentilationOpen.Hide();
        m_zoneMoveTank.Hide();
        m_layerBoxOpened.Hide();
        m_zoneZoomCabinet.Hide();
        m_layerCabinetOpen.Hide();

        m_animIdle.Play();
        m_animLightBg.Play();
        m_animShadows.Play();


        // The correct barrel animation is stopped and hidden until the tank is moved. The wrong
        // one is only stopped, not hidden, because the hard-to-move clicks replay it.
        m_animaBarrelRightAction.StopAndHide();
        m_animaBarrelWrongAction.Stop();

        PlayRandomAnimation(m_animRat, "common/animals/mouses", 0f, 20f, 5f);
        PlayRandomAnimation(m_animCricketLeft, string.Empty, 0f, 10f, 5f);
        PlayRandomAnimation(m_animCricketRight, string.Empty, 0f, 10f, 5f);
        PlayRandomAnimation(m_animDrop1, string.Empty, 0f, 10f, 5f);
        PlayRandomAnimation(m_animDrop2, string.Empty, 0f, 10f, 5f);
        PlayRandomAnimation(m_animDrop3, string.Empty, 0f, 10f, 5f);
        
        CreateLevelLink(m_portalBack, "05_under_house", true, Cursor.Type.MoveDown);
        CreateLevelLink(m_portalCorridor, "07_corridor", Cursor.Type.MoveUp);

        // The ventilation and cabinet zoom zones were hidden above. These links only become
        // reachable once the tank task or the cabinet task shows those zones.
        CreateZoomLink(m_zoneZoomVentilation, "06_zoom_ventilation");
        CreateZoomLink(m_zoneZoomAcid, "06_zoom_acid");
        CreateZoomLink(m_zoneZoomBox, "06_zoom_box");
        CreateZoomLink(m_zoneZoomCabinet, "06_zoom_cabinet");
        CreateZoomLink(m_zoneZoomFloor, "06_zoom_floor");
    }

    public override void Start() {
        base.Start();

        GameState.Remove("06_currently_in_labyrinth");
		Screen.AddPageToJournal("map/map_05_06");
        // Resetting to false on every start means the key exists before ValidateLayers casts its
        // value to bool. It turns true only when the box zoom opens the lid during this stay.
        GameState.Set(GS_06_ZOOM_BOX_BOX_OPENED, false);
        ShowTipOnClick(m_zoneTipOnDoor, "06_tip_on_door");
        // This zone stands in for the ventilation until the tank is moved. It only shows one of
        // two tips, and the move-tank task hides it.
        m_zoneVentilationUnavailable.cursor = Cursor.Type.Zoom;
        m_zoneVentilationUnavailable.onMouseClick += delegate(MouseResponder a) {
            ShowRandomTip("06_ventilation_very_high_1", "06_ventilation_very_high_2");
        };
        // Clicks on the tank before the liquid tallow is poured land here and play the failing
        // barrel animation. ValidateLayers hides this zone once "05_plate_with_liquid_tallow" has
        // been used.
        m_zoneTankHardToMove.onMouseClick += delegate(MouseResponder a) {
            ShowRandomTip("06_tank_hard_to_move_1", "06_tank_hard_to_move_2");
            PlayAnimWithSound(m_animaBarrelWrongAction, "06/06_zone_main");
        };
        m_zoneTankHardToMove.cursor = Cursor.Type.HandAnimated;
        // ValidateLayers shows this zone only after the tallow is poured and while
        // GS_06_TANK_MOVED is unset. If task.complete is false, the move happens now: the flag is
        // set, the animation plays with sound, and it is shown again when it finishes. Otherwise
        // the end state is restored by showing and rewinding the animation with no sound. Both
        // paths destroy the wrong-action animation and swap the unavailable zone for the
        // ventilation zoom.
        AddTriggerTask(m_zoneMoveTank, delegate(Task task) {
            m_zoneMoveTank.Hide();
            UnityEngine.Object.Destroy(m_animaBarrelWrongAction.gameObject);
            if (!task.complete) {
                GameState.Set(GS_06_TANK_MOVED, true);
                PlayAnimWithSound(m_animaBarrelRightAction, "06/06_zone_main_1");
                m_animaBarrelRightAction.onFinish = delegate(CompositionSequence finish) {
                    m_animaBarrelRightAction.Show();
                };
            }
            else {
                m_animaBarrelRightAction.Show();
                m_animaBarrelRightAction.Rewind();
                m_animaBarrelRightAction.Rewind(true);
            }
            m_zoneVentilationUnavailable.Hide();
            m_zoneZoomVentilation.Show();
        }, Cursor.Type.HandAnimated);
        // Opening the cabinet shows its layer and its zoom zone. The flag and the sound happen
        // only on the first, non-restored run.
        AddTriggerTask(m_zoneOpenCabinet, delegate(Task task) {
            m_zoneOpenCabinet.Hide();
            m_layerCabinetOpen.Show();
            m_zoneZoomCabinet.Show();
            if (!task.complete) {
                GameState.Set(GS_06_ZOOM_CABINET_OPENED);
                PlaySound("06/06_open_skaf_x264");
            }
        }, Cursor.Type.HandAnimated);
        // This task has no tool name and no callback, so the zone exists only for its wrong-tool
        // handler. That handler gives a tip only when the held tool is "06_plate_with_tallow"; any
        // other tool, or no tool, gets nothing.
        AddApplyToolTask(string.Empty, m_zoneTryToApplyTallow, null).onWrongTool = delegate(ApplyToolTask task) {
            if (InventoryPanel.instance.activeTool != null && InventoryPanel.instance.activeTool.name == "06_plate_with_tallow") {
                ShowTip("06_on_try_to_apply_tallow_on_candle");
            }
        };
        // Called after every task is registered, so its final corridor check can hide a
        // ventilation zone that the tank task has already shown.
        ValidateLayers();
    }

    /// <summary>
    /// Zoom scenes change GameState and tools, so the room is resynced each time one closes.
    /// </summary>
    public override void OnZoomClose(ZoomScene zoom) {
        base.OnZoomClose(zoom);
        ValidateLayers();
    }

    /// <summary>
    /// Each step reads the current state and only shows, hides or destroys, so repeated calls are
    /// harmless. Layers that get destroyed are null-checked before use.
    /// </summary>
    public override void ValidateLayers() {
        base.ValidateLayers();

        // The liquid-tallow plate is used in the floor zoom. Once it has been used, the liquid
        // shows and the tank switches from hard-to-move to movable.
        if (Tools.AlreadyBeenUsed("05_plate_with_liquid_tallow")) {
            m_layerLiquid.Show();
            if (!GameState.Has(GS_06_TANK_MOVED)) {
                m_zoneMoveTank.Show();
            }
            if (m_zoneTankHardToMove.visible) {
                m_zoneTankHardToMove.Hide();
            }
            // The ventilation layers swap only inside this branch, so the open cover appears only
            // when the tallow has also been poured.
            if (GameState.Has(GS_06_ZOOM_VENTILATION_COVER_OPENED)) {
                m_layerVentilationOpen.Show();
                m_layerVentilationClosed.Hide();
            }
        }

        if (m_layerPlate != null && Tools.Have("06_plate_with_tallow")) {
            m_layerPlate.Destroy();
        }
        // Acid used on the box wire removes the lock layer. When the box zoom has set the opened
        // flag, the flag is cleared at once so the effect plays once per opening. The opened layer
        // shows at full opacity and the floor zoom is hidden; after 0.3 s the layer fades out and
        // the floor zoom returns.
        if (Tools.AlreadyBeenUsed("06_pipette_with_acid")) {
            if (m_layerBoxLock != null) {
                m_layerBoxLock.Destroy();
            }
            if ((bool)GameState.Get(GS_06_ZOOM_BOX_BOX_OPENED)) {
                GameState.Set(GS_06_ZOOM_BOX_BOX_OPENED, false);
                m_layerBoxOpened.Show();
                m_layerBoxOpened.opacity = 1.0f;
                if (m_zoneZoomFloor != null) {
                    m_zoneZoomFloor.Hide();
                }
                AddTimer(0.3f, delegate {
                    m_layerBoxOpened.FadeOutAndHide();
                    if (m_zoneZoomFloor != null) {
                        m_zoneZoomFloor.Show();
                    }
                });
            }
        }
        // Candle use removes the wax seal. The cork goes only if the acid zoom has also recorded
        // the bottle as opened, under its GS_BOTTLE_OPENED string.
        if (Tools.AlreadyBeenUsed("04_candle")) {
            if (m_layerBottleSeal != null) {
                m_layerBottleSeal.Destroy();
            }
            if (GameState.Has("06_zoom_acid_bottle_opened") && m_layerBottleCorc != null) {
                m_layerBottleCorc.Destroy();
            }
        }
        
        // The corridor portal appears only after the corridor has been visited, and the
        // ventilation zoom is then hidden in its favour.
        m_portalCorridor.visible = GameState.Has("07_corridor_visited");
        if (m_portalCorridor.visible) {
            m_zoneZoomVentilation.Hide();
        }
        
    }

    /// <summary>
    /// All resources are named from one key: "06_first_visit.srt" for subtitles,
    /// "movie_voice/06_first_visit" for voice and "movie_sound/06_first_visit" for sound, with a 21
    /// s length.
    /// </summary>
    protected override void FirstVisit(Scene obj) {
        base.FirstVisit(obj);
        PlayDialogMovie(
            MOVIE_06_FIRST_VISIT,
            MOVIE_DURATION_06_FIRST_VISIT,
            MOVIE_06_FIRST_VISIT+".srt",
            "movie_voice/"+MOVIE_06_FIRST_VISIT,
            "movie_sound/"+MOVIE_06_FIRST_VISIT
        );
	}

    protected override void Revisit(Scene scene) {
        base.Revisit(scene);
        // The needed-visit mark is cleared on a return visit when IsSceneNeededVisit reports it
        // for this scene's name.
        if (IsSceneNeededVisit(name)) {
            this.isNeededVisit = false;
        }
    }

    /// <summary>
    /// Checks in order: the base hint, then the box zoom if it is visible and clickable, then the
    /// back portal while "05_bull_head" is neither ready nor used, then the corridor portal once
    /// visited. A portal hint also records that a transition was hinted and which portal. If
    /// nothing applies, null is returned.
    /// </summary>
    public override Vector2? GlobalHintCandidate() {
        Vector2? candidate = base.GlobalHintCandidate();

        if (!candidate.HasValue) {
            if (m_zoneZoomBox.visible && !m_zoneZoomBox.ignoreMouse) {
                candidate = m_zoneZoomBox.globalPos;
            } else if (!Tools.ReadyToUse("05_bull_head") && !Tools.AlreadyBeenUsed("05_bull_head")) {
                candidate = m_portalBack.globalPos;
                GameState.Set("is_transition_hinted");
                GameState.Set("is_portal_hinted", m_portalBack.name);
            }
            else if (GameState.Has("07_corridor_visited")) {
                candidate = m_portalCorridor.globalPos;
                GameState.Set("is_transition_hinted");
                GameState.Set("is_portal_hinted", m_portalCorridor.name);
            }
        }
        return candidate;
    }
}
