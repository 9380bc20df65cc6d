/*
 * Runs the main observatory room. Awake wires the zoom, level and minigame links and resets zones
 * and animations to a neutral state. Start registers the sphere and explosion trigger tasks and
 * then calls ValidateLayers, which OnZoomClose calls again because zooms change the GameState
 * flags it reads. ValidateLayers turns those flags and the inventory into the visibility of
 * layers, zones and animation poses. Once the valve flag is set and before the explosion, it
 * reveals the explosion zone under a dimming mask and hides the other zones, keeping their
 * visibility in userInfo["was_visible"]. The explosion trigger restores that visibility and
 * removes the mask.
 */
#pragma warning disable 109

using System;
using UnityEngine;

public class Scene_24_observatory : QuestScene 
{
    /// <summary>
    /// GameState keys for this scene. The telescope, roof and tip flags are set through SetIfNot in
    /// ValidateLayers so that their one-time actions run once.
    /// </summary>
    public const string GS_UNIVERSITY_EXPLODED                   = "24_observatory_university_exploded";
    public const string GS_TELESCOPE_ZOOM_OPENED_AFTER_STARS     = "24_observatory_telescope_zoom_opened_after_stars";
    public const string GS_ROOF_ANIM_ALREADY_PLAYED              = "24_observatory_roof_anim_already_played";
    public const string GS_TIP_MANHOLE_FIXTURE_FELL_DONE = "24_observatory_tip_manhole_fixture_fell_done";
    /// <summary>
    /// Set by the sphere trigger. ValidateLayers shows the planets minigame zone only while this
    /// flag is set and the minigame is not complete.
    /// </summary>
    public const string GS_SPHERE_OPENED = "24_observatory_sphere_opened";

    private const string MOVIE_EXPLOSION = "24_univer_explouse_without_scope";
    private const float MOVIE_DURATION_EXPLOSION = 9f;

    [SerializeField] private ActiveZone m_portalBack = null;
    [SerializeField] private ActiveZone m_zoneExplosionMovie = null;
    [SerializeField] private ActiveZone m_zoneMgPlanets = null;
    [SerializeField] private ActiveZone m_zoneShereOpen = null;
    [SerializeField] private ActiveZone m_zoneZoomAstrolog = null;
    [SerializeField] private ActiveZone m_zoneZoomBookDesk = null;
    [SerializeField] private ActiveZone m_zoneManhole = null;
    [SerializeField] private ActiveZone m_zoneZoomSchema = null;
    [SerializeField] private ActiveZone m_zoneZoomTelescope = null;
    [SerializeField] private ActiveZone m_zoneZoomValve = null;
    
    [SerializeField] private CompositionSequence m_animMiddleGround = null;
    [SerializeField] private CompositionSequence m_animPlateDown = null;
    [SerializeField] private CompositionSequence m_animRoofTurn = null;
    [SerializeField] private CompositionSequence m_animSphere = null;

    [SerializeField] private Sprite m_layerFixture = null;
    [SerializeField] private Sprite m_layerTeapot = null;
    [SerializeField] private Sprite m_layerLens = null;
    [SerializeField] private Sprite m_layerTelescopePart = null;
    [SerializeField] private GameContainer m_containerTelescopePosition1 = null;
    [SerializeField] private GameContainer m_containerTelescopePosition2 = null;
    
    /// <summary>
    /// Created when the explosion zone is revealed and destroyed after the explosion movie starts.
    /// It stays null until then, and the null check in ValidateLayers relies on that.
    /// </summary>
    private Sprite m_layerMask = null;
    
    public override void Awake()
    {
        base.Awake();

        CreateFSZoomLink(m_zoneZoomAstrolog, "24_zoom_astrolog", Cursor.Type.Zoom);
        CreateZoomLink(m_zoneZoomBookDesk, "24_zoom_book_desk");
        CreateZoomLink(m_zoneManhole, "24_zoom_manhole");
        CreateZoomLink(m_zoneZoomTelescope, "24_zoom_telescope");
        CreateZoomLink(m_zoneZoomValve, "24_zoom_valve");
        CreateZoomLink(m_zoneZoomSchema, "24_zoom_schema");

        CreateLevelLink(m_portalBack, "23_astrolog_tower", true, Cursor.Type.MoveDown);
        CreateMGLink(m_zoneMgPlanets, "24_mg_planets", Cursor.Type.Zoom);

        // These zones and animations start hidden or stopped. ValidateLayers, called from Start,
        // decides their real state from GameState.
        m_zoneExplosionMovie.Hide();

        m_animMiddleGround.Stop();
        m_animPlateDown.Stop();
        m_animRoofTurn.Stop();

        m_zoneMgPlanets.Hide();

        m_animSphere.Stop();
    }
    
    public override void Start()
    {
        base.Start();

        // The first activation sets the sphere flag and blocks input until the sphere animation
        // finishes. When the task is already complete on load, the animation is rewound to its end
        // pose instead of being played.
        AddTriggerTask(m_zoneShereOpen, task => {
            m_zoneShereOpen.Hide();
            m_zoneMgPlanets.visible = !GameState.Has("24_mg_planets_complete");

            if (!task.complete) { 
                GameState.Set(GS_SPHERE_OPENED);
                m_inputBlocker.Show();
                PlayAnimWithSound(m_animSphere, "24/24_zone_main_table").onFinish += (anim => m_inputBlocker.Hide());
            }
            else {
                m_animSphere.Rewind(true);
            }

        }, Cursor.Type.HandAnimated);

        // Fires only after ValidateLayers has shown this zone. It does that only after the roof
        // has turned and before the explosion flag is set.
        AddTriggerTask(m_zoneExplosionMovie, task => {

            m_zoneExplosionMovie.Hide();
            
            if (!task.complete) {
                Screen.AddPageToJournal("chapter_03/24_univer_explouse_note");
                GameState.Set(GS_UNIVERSITY_EXPLODED);
                
                // If the kettle is still held when the explosion happens, scene 22's window zoom
                // is marked as needing a visit.
                if (Tools.HaveAlive("24_kettle")) {
                    SetNeedToVisitScene("22_zoom_window");
                } 

                var movie = PlayMovieWithSound(
                    MOVIE_EXPLOSION,
                    MOVIE_DURATION_EXPLOSION,
                    new string[] {"movie_sound/24_univer_explouse_without_scope"}
                );

                movie.onFinish += () => {
                    ShowTip("24_after_univesity_bang_video_viewed");
                };

                // Restores the visibility stored by ValidateLayers. The zone can only be shown
                // inside the branch that also stores these keys, so they exist by the time this
                // runs.
                m_zoneZoomAstrolog.visible = (bool)m_zoneZoomAstrolog.userInfo["was_visible"];
                m_zoneZoomBookDesk.visible = (bool)m_zoneZoomBookDesk.userInfo["was_visible"];
                m_zoneZoomTelescope.visible = (bool)m_zoneZoomTelescope.userInfo["was_visible"];
                m_zoneZoomSchema.visible = (bool)m_zoneZoomSchema.userInfo["was_visible"];
                m_portalBack.visible = (bool)m_portalBack.userInfo["was_visible"];
                m_zoneMgPlanets.visible = (bool)m_zoneMgPlanets.userInfo["was_visible"];
                m_zoneShereOpen.visible = (bool)m_zoneShereOpen.userInfo["was_visible"];

                // Undoes the lock-down from ValidateLayers. The back action was cleared there, and
                // the mask is no longer needed once the explosion flag is set.
                SetOnButtonBackAction();
                m_layerMask.Destroy();
            }
        }, Cursor.Type.Zoom);

        // Runs after the trigger tasks are registered, so the restored state is drawn from the
        // flags the tasks may already have set.
        ValidateLayers();
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        ValidateLayers();
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();
        
        // After the stars button is clicked, only the second telescope container stays. Before
        // that, the first one shows the lens and ocular parts once those tools have been used.
        if (GameState.Has("24_zoom_stars_button_clicked")) {
            m_containerTelescopePosition1.Hide();
        }
        else {
            m_containerTelescopePosition2.Hide(); 
            m_layerLens.visible = Tools.AlreadyBeenUsed("25_lens");
            m_layerTelescopePart.visible = Tools.AlreadyBeenUsed("25_ocular");
        }

        // SetIfNot gates the tip, so it is shown on the first validation after the fixture falls
        // and never again.
        if (GameState.Has("24_zoom_manhole_fixture_fell")
            && GameState.SetIfNot(GS_TIP_MANHOLE_FIXTURE_FELL_DONE)) {
            ShowTip("24_after_hatch_opened");
        }
        
        // The fixture lies in the room after it falls, until the stopper is picked up.
        // Rewind(bool) snaps both animations to the pose that matches the fall flag.
        m_layerFixture.visible = !Tools.Have("24_stoper") && GameState.Has("24_zoom_manhole_fixture_fell");
        m_animMiddleGround.Rewind(GameState.Has("24_zoom_manhole_fixture_fell"));
        m_animPlateDown.Rewind(GameState.Has("24_zoom_manhole_fixture_fell"));

        // A one-time automatic opening of the telescope zoom on the first validation after the
        // stars button was pressed.
        if (GameState.Has("24_zoom_stars_button_clicked")
            && GameState.SetIfNot(GS_TELESCOPE_ZOOM_OPENED_AFTER_STARS)) {
            OpenZoom(m_zoneZoomTelescope);
        }
        
        m_zoneZoomAstrolog.visible = !GameState.Has("24_zoom_astrolog_4_found");
        
        m_zoneMgPlanets.visible = !GameState.Has("24_mg_planets_complete") 
                                  && GameState.Has(GS_SPHERE_OPENED);
        
        m_layerTeapot.visible = !Tools.Have("24_kettle");

        // The valve state is set but the university has not exploded yet, so the room locks down
        // to the explosion zone.
        if (GameState.Has("24_zoom_valve_disabled") && !GameState.Has(GS_UNIVERSITY_EXPLODED)) {
            
            // The first time, the roof turn plays, and the explosion zone, the tip and the mask
            // appear only when it finishes.
            if (GameState.SetIfNot(GS_ROOF_ANIM_ALREADY_PLAYED)) {
                PlayAnimWithSound(m_animRoofTurn, "24/24_roof_turn").onFinish += anim => {
                    ShowTip("24_after_roof_rotation");
                    m_zoneExplosionMovie.Show();
                    m_layerMask = CreateSceneMask(
                        m_zoneExplosionMovie.globalPos, 300f, 0f, "layer_scene_mask");

                    // An OpacityChanger drives the mask's opacity over time here, while the replay
                    // branch sets 0.7 at once.
                    m_layerMask.gameObject.AddComponent<OpacityChanger>().Change(0.7f, 0, 1f, ChangeType.StartToEnd);
                };
            }
            else {
                // On later validations the roof is snapped to its end pose without playing. A mask
                // is created only if none exists, because ValidateLayers runs after every zoom
                // closes.
                m_animRoofTurn.Rewind();
                m_animRoofTurn.Rewind(true);
                m_zoneExplosionMovie.Show();
                if (m_layerMask == null) {
                    m_layerMask = CreateSceneMask(
                        m_zoneExplosionMovie.globalPos, 300f, 0f, "layer_scene_mask");
                    m_layerMask.opacity = 0.7f;
                }
            }

            // Visibility is stored only on the first pass. Later passes would otherwise overwrite
            // the stored values with the hidden state set below. One key check stands for all
            // seven zones because they are always stored together.
            bool saveVisibility = !m_zoneZoomAstrolog.userInfo.ContainsKey("was_visible");
            if (saveVisibility) m_zoneZoomAstrolog.userInfo.Add("was_visible", m_zoneZoomAstrolog.visible);
            m_zoneZoomAstrolog.Hide();
            if (saveVisibility) m_zoneZoomBookDesk.userInfo.Add("was_visible", m_zoneZoomBookDesk.visible);
            m_zoneZoomBookDesk.Hide();
            if (saveVisibility) m_zoneZoomTelescope.userInfo.Add("was_visible", m_zoneZoomTelescope.visible);
            m_zoneZoomTelescope.Hide();
            if (saveVisibility) m_zoneZoomSchema.userInfo.Add("was_visible", m_zoneZoomSchema.visible);
            m_zoneZoomSchema.Hide();
            if (saveVisibility) m_portalBack.userInfo.Add("was_visible", m_portalBack.visible);
            m_portalBack.Hide();
            if (saveVisibility) m_zoneMgPlanets.userInfo.Add("was_visible", m_zoneMgPlanets.visible);
            m_zoneMgPlanets.Hide();
            if (saveVisibility) m_zoneShereOpen.userInfo.Add("was_visible", m_zoneShereOpen.visible);
            m_zoneShereOpen.Hide();
            
            // Clearing the back action keeps the player in the room until the explosion trigger
            // calls SetOnButtonBackAction.
            IngamePanel.OnBackAction = null;
        }
        else if (GameState.Has(GS_ROOF_ANIM_ALREADY_PLAYED)) {
            m_animRoofTurn.Rewind();
            m_animRoofTurn.Rewind(true);
        }
    }

    protected override void FirstVisit(Scene scene)
    {
        base.FirstVisit(scene);

        ShowTip("24_on_first_visit");		
        Screen.AddPageToJournal("chapter_03/24_observatory_note");
    }

    /// <summary>
    /// If the base class offers no hint, it points at the exit portal and records that a transition
    /// was hinted.
    /// </summary>
    public override Vector2? GlobalHintCandidate()
    {
        var result = base.GlobalHintCandidate();
        
        if (result == null)
        {   
            result = m_portalBack.globalPos;
            GameState.Set("is_transition_hinted");
            GameState.Set("is_portal_hinted", m_portalBack.name);
        }

        return result; 
    }
}
