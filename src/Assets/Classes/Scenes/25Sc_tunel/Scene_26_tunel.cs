/*
 * Tunnel location that links to the calculations minigame, four zooms and the burning building,
 * and redraws its layers from inventory and game state. Start and each zoom close call
 * ValidateLayers, so every layer is recomputed from flags rather than tracked. The rope fire
 * animation is played once and rewound on later starts.
 */
using System;
using UnityEngine;

public class Scene_26_tunel : QuestScene {
    public const string GS_HANDLE_APPLIED = "26_zoom_oaklock_handle_applied";
    public const string GS_TABLE_DOWN= "26_mg_fuse_table_down";
    public const string GS_ROPE_BURNED = "26_rope_burned";

    [SerializeField] private ActiveZone m_zoneMgFuze;
    [SerializeField] private ActiveZone m_zoneZoomBarrel;
    [SerializeField] private ActiveZone m_zoneZoomCampfire;
    [SerializeField] private ActiveZone m_zoneZoomOaklock;
    [SerializeField] private ActiveZone m_zoneZoomNishe;
    [SerializeField] private ActiveZone m_portalBack;

    [SerializeField] private CompositionSequence m_animRopeFire;

    [SerializeField] private Sprite m_layerChestClose;
    [SerializeField] private Sprite m_layerChestOpen;
    [SerializeField] private Sprite m_layerHandle;
    [SerializeField] private Sprite m_layerScoop;
    [SerializeField] private Sprite m_layerCastle1;
    [SerializeField] private Sprite m_layerCastle2;
    [SerializeField] private Sprite m_layerCastle3;
    [SerializeField] private Sprite m_layerCastle4;
    [SerializeField] private Sprite m_layerCastle5;
    [SerializeField] private Sprite m_layerTopEmpty;
    [SerializeField] private Sprite m_layerMeatWithTower;
    [SerializeField] private Sprite m_layerMeatWithoutTower;

    private Vector2? m_layerTopEmptyBasePos;

    public override void Awake() {
        base.Awake();

        CreateMGLink(m_zoneMgFuze, "26_mg_calculations", Cursor.Type.Zoom);
        CreateZoomLink(m_zoneZoomBarrel, "26_zoom_barrel");
        CreateZoomLink(m_zoneZoomCampfire, "26_zoom_campfire");
        CreateZoomLink(m_zoneZoomOaklock, "26_zoom_oaklock");
        CreateZoomLink(m_zoneZoomNishe, "26_zoom_nishe");
        CreateLevelLink(m_portalBack, "25_burnig_building", isPaired: true, cursorType: Cursor.Type.MoveDown);

        m_animRopeFire.Stop();
    }

    public override void Start() {
        base.Start();

        PlayInternoise("26/26_internoise");

        ValidateLayers();

        Screen.AddPageToJournal("map/map_25_26");

        // GameState.SetIfNot picks the branch: Play runs only on the call where it returns true,
        // and every other start calls Rewind(true) instead.
        if (GameState.SetIfNot(GS_ROPE_BURNED, true)) {
            m_animRopeFire.Play();
        } else {
            m_animRopeFire.Rewind(true);    
        }
    }

    public override void OnZoomClose(ZoomScene zoom) {
        base.OnZoomClose(zoom);
        ValidateLayers();
    }

    public override void ValidateLayers() {
        base.ValidateLayers();

        // Meat and tower swap once 26_librarium is in the inventory; the chest layers follow the
        // key that Scene_26_mg_lockcrack stores as GS_COMPLETE.
        m_layerMeatWithoutTower.visible = Tools.Have("26_librarium");
        m_layerMeatWithTower.visible = !m_layerMeatWithoutTower.visible;

        m_layerChestOpen.visible = GameState.Has("26_mg_lockcrack_complete");
        m_layerChestClose.visible = !m_layerChestOpen.visible;

        m_layerScoop.visible = !Tools.Have("26_spade");
        m_layerHandle.visible = Tools.AlreadyBeenUsed("25_oarlock");

        // One castle layer per figure used in the calculations minigame; layer 3 follows 25_castl
        // and layer 4 follows 26_alchemik.
        m_layerCastle1.visible = Tools.AlreadyBeenUsed("25_univer");
        m_layerCastle2.visible = Tools.AlreadyBeenUsed("26_librarium");
        m_layerCastle4.visible = Tools.AlreadyBeenUsed("26_alchemik");
        m_layerCastle3.visible = Tools.AlreadyBeenUsed("25_castl");
        m_layerCastle5.visible = Tools.AlreadyBeenUsed("26_king");

        // The key matches Scene_26_mg_calculations.GS_TABLE_UNLOCKED. The starting position is
        // cached once so repeated calls do not add up: with a base y of 300, every call sets y to
        // 230, never 160.
        if (GameState.Has("26_mg_calculations_table_unlocked")) {
            if (m_layerTopEmptyBasePos == null) m_layerTopEmptyBasePos = m_layerTopEmpty.pos;
            m_layerTopEmpty.pos = m_layerTopEmptyBasePos.Value + new Vector2(0, -70);
        }
    }

    protected override void FirstVisit(Scene scene) {
        base.FirstVisit(scene);
        ShowTip("26_on_first_visit");
        Screen.AddPageToJournal("chapter_03/26_tunel_note");
    }

    public override Vector2? GlobalHintCandidate() {
        // Without a base hint the back portal is offered and recorded as the hinted transition.
        var result = base.GlobalHintCandidate();
        if (result == null) {
            result = m_portalBack.globalPos;
            GameState.Set("is_transition_hinted");
            GameState.Set("is_portal_hinted", m_portalBack.name);
        }
        return result;
    }
}
