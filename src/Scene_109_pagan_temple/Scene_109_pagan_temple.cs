/*
 * Sets up the temple scene: a link back to the castle basement, zoom links to the hook and stick
 * close-ups, click tips, and a slingshot target whose hit drops the boat hook through a two-stage
 * animation. ValidateLayers recomputes what the scene shows from the tool inventory and the
 * slingshot state, after start and again after each zoom closes, so progress made inside a zoom
 * appears on return. The first visit adds a journal note and plays an intro movie, followed by a
 * tip.
 */
using UnityEngine;
using System;

public class Scene_109_pagan_temple : QuestScene {
    private const string MOVIE_FIRST_VISIT = "109_first_visit";
    private const float MOVIE_DURATION_FIRST_VISIT = 50f;

    [SerializeField] private ActiveZone m_portalBack;
    [SerializeField] private ActiveZone m_zoneBastardTip;
    [SerializeField] private ActiveZone m_zoneRayTip;
    [SerializeField] private ActiveZone m_zoneSlingshot;
    [SerializeField] private ActiveZone m_zoneZoomHook;
    [SerializeField] private ActiveZone m_zoneZoomStick;
    [SerializeField] private CompositionSequence m_animBoatHookEnd;
    [SerializeField] private CompositionSequence m_animBoatHookStart;
    [SerializeField] private Sprite m_layerBoatHookStick;
    [SerializeField] private Sprite m_layerStick;

    public override	void	Awake() {
        base.Awake();
        CreateLevelLink(m_portalBack, "107_castle_basement", easyTargetPos: Cursor.Type.MoveDown);
        CreateZoomLink(m_zoneZoomHook, "109_zoom_hook");
        CreateZoomLink(m_zoneZoomStick, "109_zoom_stick");
        // The hook zoom stays hidden until the slingshot target is hit, and both slingshot
        // callbacks below reveal it.
        m_zoneZoomHook.Hide();
        m_animBoatHookEnd.StopAndHide();
        m_animBoatHookStart.Stop();
    }

    public override	void	Start() {
        base.Start();
        Screen.AddPageToJournal("map/map_107_109");
        ShowTipOnClick(m_zoneSlingshot, "109_on_slingshot_zone");
        ShowTipOnClick(m_zoneBastardTip, "109_on_bastard_click");
        ShowTipOnClick(m_zoneRayTip, "109_on_ray_click");

        // The first callback runs the live hit: input stays blocked from the start of the fall
        // animation until the end animation finishes. The second callback sets the same end state
        // with no animation, jumping the end sequence straight to its final frame.
        CreateSlingshotLink(m_zoneSlingshot,
                            "108_whizzbang",
                            TARGET_109_HOOK,
                            new Action(() => {
                                    m_zoneZoomHook.Show();
                                    m_zoneSlingshot.Hide();
                                    m_inputBlocker.Show();
                                    m_animBoatHookStart.Play();
                                    PlaySound("109/lok_40_Pagan_Temple_falling");
                                    m_animBoatHookStart.onFinish += (anim) => {
                                            anim.Hide();
                                            m_animBoatHookEnd.ShowAndPlay();
                                            m_animBoatHookEnd.onFinish += (anim2) => {
                                                    m_inputBlocker.Hide();
                                                };
                                        };
                                }),
                            SetOnButtonBackAction,
                            new Action(() => {
                                    m_zoneZoomHook.Show();
                                    m_zoneSlingshot.Hide();
                                    m_animBoatHookStart.Hide();
                                    m_animBoatHookEnd.Show();
                                    m_animBoatHookEnd.Rewind(immediate: true);
                                }));
        ValidateLayers();
    }

    public override void OnZoomClose(ZoomScene zoom) {
        base.OnZoomClose(zoom);
        ValidateLayers();
    }

    public override void ValidateLayers() {
        base.ValidateLayers();
        // Example: after the hit but before the hook is picked up in its zoom, the hook is not
        // held and the target is destroyed, so the end animation shows. Once the hook is held, the
        // end animation hides. Getting the gaff hides both stick layers.
        m_layerStick.visible = !Tools.Have("109_gaff");
        m_layerBoatHookStick.visible = Tools.AlreadyBeenUsed("109_hook") && !Tools.Have("109_gaff");
        m_animBoatHookEnd.visible = !Tools.Have("109_hook") && Slingshot.IsTargetAlreadyDestroyed(TARGET_109_HOOK);
    }

    protected override void FirstVisit(Scene scene) {
        base.FirstVisit(scene);
        Screen.AddPageToJournal("chapter_05/109_pagan_temple_note");
        Movie movie = PlayDialogMovie(MOVIE_FIRST_VISIT, MOVIE_DURATION_FIRST_VISIT, "109_first_visit.srt", "movie_voice/109_first_visit", "movie_sound/109_first_visit");
        movie.onFinish += () => {
            ShowTip("109_on_first_visit");
        };
    }

    private void SetOnButtonBackAction(Slingshot sl) {
        SetOnButtonBackAction();
    }

    public override void OnLeave() {
        // Removes this handler from Slingshot.OnClose so it no longer runs once the scene has been
        // left.
        Slingshot.OnClose -= SetOnButtonBackAction;
        base.OnLeave();
    }

    public override global::UnityEngine.Vector2? GlobalHintCandidate() {
        global::UnityEngine.Vector2? v = base.GlobalHintCandidate();
        // When the base finds no hint target, points the hint at the back portal and records that
        // a transition hint was given for this scene.
        if (!v.HasValue)
        {
            v = m_portalBack.globalPos;
            GameState.Set("is_transition_hinted");
            GameState.Set("is_portal_hinted", name);
        }
        return v;
    }
}
