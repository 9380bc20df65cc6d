/*
 * Drives the keep tower room. Awake wires the ambient sounds, the level links and the zoom links.
 * Start registers the hole tip, the rope task and the fuze task. ValidateLayers rebuilds
 * visibility from GameState flags and tool use. Flags set in the roof zoom, chiefly
 * 106_zoom_roof_pin_locked and 106_zoom_roof_anim_input_already_played, decide which rope
 * container shows, so ValidateLayers runs at Start and again whenever a zoom closes.
 * GlobalHintCandidate may send the base hint to a portal and records that choice in GameState.
 */
using UnityEngine;

public class Scene_106_keeptower_room : QuestScene
{
  [SerializeField] private ActiveZone m_portalBack;
  [SerializeField] private ActiveZone m_portalForavard;
  [SerializeField] private ActiveZone m_zoneApplyRope;
  [SerializeField] private ActiveZone m_zoneFindFuze;
  [SerializeField] private ActiveZone m_zoneTipOnHole;
  [SerializeField] private ActiveZone m_zoneZoomGorgulia;
  [SerializeField] private ActiveZone m_zoneZoomMiniTower;
  [SerializeField] private ActiveZone m_zoneZoomRoof;
  [SerializeField] private Sprite m_layerCannonball;
  [SerializeField] private Sprite m_layerFuze;
  [SerializeField] private GameContainer m_layerRope;
  [SerializeField] private GameContainer m_layerRope1;
  [SerializeField] private GameContainer m_layerRopeShort;

  public override void Awake()
  {
    base.Awake();
    // All three rope containers start hidden; ValidateLayers decides which one, if any, appears.
    m_layerRope.Hide();
    m_layerRope1.Hide();
    m_layerRopeShort.Hide();


    PlaySound("106/37_zone_main_idle", true);
    PlaySound("106/37_zone_main_birds", false);

    CreateLevelLink(m_portalForavard, "107_castle_basement", Cursor.Type.MoveUp);
    CreateLevelLink(m_portalBack, "104_mg_balista", true, Cursor.Type.MoveDown);
    CreateZoomLink(m_zoneZoomGorgulia, "106_zoom_gorgulia");
    CreateZoomLink(m_zoneZoomMiniTower, "106_zoom_mini_tower");
    CreateZoomLink(m_zoneZoomRoof, "106_zoom_roof");
  }

  public override void Start()
  {
    base.Start();

    Screen.AddPageToJournal("map/map_102_106");


    ShowTipOnClick(m_zoneTipOnHole, "106_on_hole_click");
  
    // Applying 105_sheets here shows m_layerRope1 and hides the apply zone; ValidateLayers later
    // reads that hidden zone as the sign that the rope is attached.
    AddApplyToolTask("105_sheets", m_zoneApplyRope,
    delegate(Task task) {
      m_layerRope1.Show();
      m_zoneApplyRope.Hide();
    }, "106_on_statue_bottom_click", false);

    AddFindToolTask("106_fuze", m_layerFuze.gameObject, m_zoneFindFuze);
    ValidateLayers();

  }

  public override void OnZoomClose(ZoomScene zoom)
  {
    base.OnZoomClose(zoom);
    // The roof zoom sets the pin and input-animation flags that ValidateLayers reads, so the
    // layers are rebuilt on every return from a zoom.
    ValidateLayers();
  }

  public override void ValidateLayers()
  {
    base.ValidateLayers();

    m_portalForavard.visible = GameState.Has("106_zoom_roof_pin_locked");
    m_layerCannonball.visible = !GameState.Has("106_zoom_roof_pin_locked");
    m_layerRope.visible = GameState.Has("106_zoom_roof_pin_locked");
    m_zoneTipOnHole.visible = !GameState.Has("106_zoom_roof_pin_locked");
    m_layerRopeShort.visible = !GameState.Has("106_zoom_roof_pin_locked") && Tools.AlreadyBeenUsed("105_sheets");
    //short rope
    if (!m_zoneApplyRope.visible)
    {
      m_layerRopeShort.visible = false;
      m_layerRope1.visible = true;
    }
    if (GameState.Has("106_zoom_roof_anim_input_already_played"))
    { 
      m_layerRope1.visible = false;
      m_layerRopeShort.visible = true;
    }
    if (GameState.Has("106_zoom_roof_pin_locked"))
    {
      m_layerRope1.visible = false;
      m_layerRopeShort.visible = false;
    }
  }

  protected override void FirstVisit(Scene scene)
  {
    base.FirstVisit(scene);
    ShowTip("106_on_first_visit");
 
    Screen.AddPageToJournal("chapter_05/106_keeptower_room_note");
    SetNeedToVisitScene("106_zoom_mini_tower");
    SetNeedToVisitScene("106_zoom_roof");
  }

  public override Vector2? GlobalHintCandidate()
  {
    var candidate = base.GlobalHintCandidate();

    if (!candidate.HasValue)
    {
      // When the base has no candidate, the forward portal is hinted only after
      // 107_castle_basement_ho_complete is set; otherwise the result stays empty.
      if (GameState.Has("107_castle_basement_ho_complete"))
      {
        candidate = m_portalForavard.globalPos;
        // Records that a transition hint was chosen and which portal it names, as the branch below
        // also does.
        GameState.Set("is_transition_hinted");
        GameState.Set("is_portal_hinted", m_portalForavard.name);
        
      }
    }
    else if ((candidate ==m_portalForavard.globalPos && candidate.HasValue && Tools.ReadyToUse("108_guard_pass")) || Tools.ReadyToUse("108_bottle_with_water")
      || Tools.ReadyToUse("106_flower") || ((Tools.AlreadyBeenUsed("108_bottle_with_water")) && Tools.ReadyToUse("102_lamp") || 
      (Tools.AlreadyBeenUsed("102_lamp") && !GameState.Has("103_zoom_prison_ho_list_found"))))
    {
      // This branch is reached only when the base returned a position. The base hint is replaced
      // by the back portal in any of these cases: it pointed at the forward portal while
      // 108_guard_pass is ready; 108_bottle_with_water or 106_flower is ready; 102_lamp is ready
      // after the bottle was used; or the lamp was used while 103_zoom_prison_ho_list_found is
      // unset.
      candidate = m_portalBack.globalPos;
      GameState.Set("is_transition_hinted");
      GameState.Set("is_portal_hinted", m_portalBack.name);
    }
    return candidate;
  }

}
