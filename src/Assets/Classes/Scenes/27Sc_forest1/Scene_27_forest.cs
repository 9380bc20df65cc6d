/*
 * Forest location with two zooms and two portals. On the first visit it covers the scene with a
 * dark container and text, then fades both out and destroys them. Awake shows the container before
 * base.Awake so it is already up when the visit starts, and Revisit destroys it at once. A cheat
 * key can cut the wait short, and the global hint picks a portal by dressing-room progress.
 */
using System;
using UnityEngine;

public class Scene_27_forest : QuestScene {
    [SerializeField] private ActiveZone m_portal28BastardHome;
    [SerializeField] private ActiveZone m_portal30OldAlley;

    [SerializeField] private ActiveZone m_zoneZoomBag;
    [SerializeField] private ActiveZone m_zoneZoomCart;

    [SerializeField] private Sprite m_layerOpenSack;
    [SerializeField] private Sprite m_layerSack;
    [SerializeField] private Sprite m_layerStuff;

    [SerializeField] private GameContainer m_deepFadeContainer;
    [SerializeField] private LocalizedText m_fadeText;
    [SerializeField] private float m_deepFadeDuration = 3;
    Timer m_fadeTimer;

    public override void Awake() {
        m_deepFadeContainer.Show();

        base.Awake();
        PlayInternoise("27/27_internoise");

        CreateZoomLink(m_zoneZoomBag, "27_zoom_bag");
        CreateFSZoomLink(m_zoneZoomCart, "27_zoom_cart", Cursor.Type.Zoom);

        CreateLevelLink(m_portal28BastardHome, "28_bastartd_home", cursorType: Cursor.Type.MoveRightUp);
        CreateLevelLink(m_portal30OldAlley, "30_old_alley", cursorType: Cursor.Type.MoveUp);
    }

    public override void Start() {
        base.Start();
        Screen.AddPageToJournal("map/map_27_30");

        ValidateLayers();
    }

    public override void OnZoomClose(ZoomScene zoom) {
        base.OnZoomClose(zoom);
        ValidateLayers();
    }

    public override void ValidateLayers() {
        base.ValidateLayers();

        // The open and closed sack are exclusive, and the stuff layer shows only while the bag is
        // open and 27_reed is not in the inventory.
        m_layerOpenSack.visible = GameState.Has("27_zoom_bag_bag_opened");
        m_layerSack.visible = !GameState.Has("27_zoom_bag_bag_opened");
        m_layerStuff.visible = GameState.Has("27_zoom_bag_bag_opened") && !Tools.Have("27_reed");
    }

    protected override void FirstVisit(Scene scene) {
        base.FirstVisit(scene);

        m_deepFadeContainer.Show();
        IngamePanel.HideDynamically();
        GenericPanel<InventoryPanel>.Hide();

        // With the default 3-second duration, the text appears at 0.5 s and is fully in at 1.5 s.
        // At 3 s its 1-second fade-out starts without being waited on, the container fades from
        // 4.5 s to 4.75 s, and both are then destroyed.
        m_fadeText.RunAction(Actions.Sequence.Create(
            Actions.Nop.Create(0.5f),
            Actions.Show.Create(),
            Actions.FadeIn.Create(1f)));

        m_fadeTimer = AddTimer(m_deepFadeDuration, t => {
            m_deepFadeContainer.RunAction(Actions.Sequence.Create(
                Actions.CallFunc.Create(() => {
                    m_fadeText.RunAction(Actions.FadeOut.Create(1f));
                }),
                Actions.Nop.Create(1.5f),
                Actions.FadeOut.Create(.25f),
                Actions.CallFunc.Create(() => {
                    m_fadeText.Destroy();
                    m_deepFadeContainer.Destroy();

                    IngamePanel.ShowDynamically();
                    ShowTip("19_on_first_visit");
                })));
        });
    }

    protected override void Revisit(Scene scene) {
        base.Revisit(scene);

        m_fadeText.Destroy();
        m_deepFadeContainer.Destroy();
    }

    public override void DoUpdate(float timeDelta) {
        base.DoUpdate(timeDelta);
        // Setting timeToFire to 0 makes the fade timer due at once; the null check covers scenes
        // where FirstVisit never created it.
        if (App.CHEATS_ENABLED && Input.GetKeyDown(KeyCode.Space) && m_fadeTimer != null) {
            m_fadeTimer.timeToFire = 0;
        }
    }

    public override Vector2? GlobalHintCandidate() {
        var result = base.GlobalHintCandidate();
        if (result == null) {
            // Order matters: a completed bush dressing points to the old alley, an active dressing
            // session points to the dressing button, and anything else points to the bastard home
            // portal.
            if (DressingRoom.IsCompleteDressing("bush")) {
                result = m_portal30OldAlley.globalPos;
                GameState.Set("is_transition_hinted");
                GameState.Set("is_portal_hinted", m_portal30OldAlley.name);
            } else if(DressingRoom.IsActive) {
                result = IngamePanel.instance.DressingButtonPosition;                
            } else {
                result = m_portal28BastardHome.globalPos;
                GameState.Set("is_transition_hinted");
                GameState.Set("is_portal_hinted", m_portal28BastardHome.name);
            }
        }
        return result;
    }
}
