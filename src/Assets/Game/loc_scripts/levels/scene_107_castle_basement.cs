/*
 * Controls the castle basement hub. Awake links to the keep tower, the floodgate, the pagan temple
 * and four zooms; it also links to the hidden object scene until that scene is complete.
 * ValidateLayers maps GameState flags and tool use onto portals and props. It plays the
 * grate-opening animation once, after the seallock zoom sets gs_107_zoom_sealock_grate_opened. It
 * runs at Start and on each zoom close. GlobalHintCandidate picks a portal when the base finds
 * nothing and records it in GameState.
 */
using UnityEngine;

public class Scene_107_castle_basement : QuestScene
{
  public const string GS_DOOR_ANIM_ALREADY_PLAYED = "107_castle_basement_doors_anim_already_played";

  [SerializeField] private ActiveZone m_portal39Floodgate;
  [SerializeField] private ActiveZone m_portal40PaganTemple;
  [SerializeField] private ActiveZone m_portalBack;
  [SerializeField] private ActiveZone m_zoneZoomBox;
  [SerializeField] private ActiveZone m_zoneZoomDeadman;
  [SerializeField] private ActiveZone m_zoneHo;
  [SerializeField] private ActiveZone m_zoneZoomSeallock;
  [SerializeField] private ActiveZone m_zoneZoomWater;
  [SerializeField] private CompositionSequence m_animGrillOpen;
  [SerializeField] private Sprite m_layerLockClose;
  [SerializeField] private Sprite m_layerLockOpened;
  [SerializeField] private Sprite m_layerFlower;
  [SerializeField] private Sprite m_layerBoxOpen;
  [SerializeField] private Sprite m_layerBoard;
  [SerializeField] private Sprite m_layerHandle;
  [SerializeField] private Sprite m_layerStone;
  [SerializeField] private Sprite m_layerPrintTop1;
  [SerializeField] private Sprite m_layerPrintTop2;

  public override void Awake()
  {
    base.Awake();

    PlaySound("107/lok_38_zone_main_water_idle", true);

    CreateLevelLink(m_portalBack, "106_keeptower_room", true, Cursor.Type.MoveDown);
    CreateLevelLink(m_portal39Floodgate, "108_floodgate", Cursor.Type.MoveLeft);
    CreateLevelLink(m_portal40PaganTemple, "109_pagan_temple", Cursor.Type.MoveRight);
    CreateZoomLink(m_zoneZoomWater, "107_zoom_water");
    CreateZoomLink(m_zoneZoomBox, "107_zoom_box");
    CreateZoomLink(m_zoneZoomDeadman, "107_zoom_deadman");

    CreateZoomLink(m_zoneZoomSeallock, "107_zoom_seallock");
    // The HO link is made only while 107_castle_basement_ho_complete is unset; ValidateLayers also
    // hides m_zoneHo after completion.
    if (!GameState.Has("107_castle_basement_ho_complete"))
    {
      CreateLevelLink(m_zoneHo, "107_castle_basement_ho", Cursor.Type.MoveRight);
    }
    m_animGrillOpen.Stop();
    // The opened lock starts hidden; ValidateLayers shows it once the grate flag is set.
    m_layerLockOpened.Hide();
  }

  public override void Start()
  {
    base.Start();
    ValidateLayers();
    Screen.AddPageToJournal("map/map_107_109");
  }

  public override void OnZoomClose(ZoomScene zoom)
  {
    base.OnZoomClose(zoom);
    ValidateLayers();
  }

  public override void ValidateLayers()
  {
    base.ValidateLayers();
    // The floodgate portal appears after the seallock zoom opens the grate, and the pagan temple
    // portal after the HO scene is complete.
    m_portal39Floodgate.visible = GameState.Has("gs_107_zoom_sealock_grate_opened");
    m_portal40PaganTemple.visible = GameState.Has("107_castle_basement_ho_complete"); 
    m_zoneHo.visible = !GameState.Has("107_castle_basement_ho_complete");

    m_layerFlower.visible = !GameState.Has("107_zoom_water_flower_found");
    // The box props appear once 108_axe is used; the handle and stone stay until 107_lever and
    // 107_gem are held.
    m_layerBoxOpen.visible = Tools.AlreadyBeenUsed("108_axe");
    m_layerHandle.visible = Tools.AlreadyBeenUsed("108_axe") && !Tools.Have("107_lever");
    m_layerStone.visible = Tools.AlreadyBeenUsed("108_axe") && !Tools.Have("107_gem");
    m_layerBoard.visible = !Tools.Have("108_guard_pass");
    // Each print shows only when its seal alone is used. King alone shows top 1 and queen alone
    // shows top 2; both or neither show no print.
    m_layerPrintTop1.visible = (Tools.AlreadyBeenUsed("107_king_seal") && !Tools.AlreadyBeenUsed("105_queen_seal"));
    m_layerPrintTop2.visible = (Tools.AlreadyBeenUsed("105_queen_seal") && !Tools.AlreadyBeenUsed("107_king_seal"));

    // When SetIfNot returns true, this is the first validation after the grate opened. The opening
    // animation then plays with input blocked and a tip at the end. Afterwards, the else branch
    // only swaps the lock layers and rewinds. Because ValidateLayers runs on zoom close, returning
    // from the seallock zoom starts it.
    if (GameState.Has("gs_107_zoom_sealock_grate_opened") && GameState.SetIfNot(GS_DOOR_ANIM_ALREADY_PLAYED, true))
    {
      m_layerLockOpened.Show();
      m_layerLockClose.Hide();
      m_inputBlocker.Show();
      PlayAnimWithSound(m_animGrillOpen, "107/lok_38_zone_main_opening", false).onFinish += delegate (CompositionSequence anim) {
        ShowTip("107_on_door_opened");
        m_inputBlocker.Hide();
      };
    }
    else if (GameState.Has(GS_DOOR_ANIM_ALREADY_PLAYED))
    {
      m_layerLockOpened.Show();
      m_layerLockClose.Hide();
      m_animGrillOpen.Rewind(false);
      m_animGrillOpen.Rewind(true);
    }
  }

  protected override void FirstVisit(Scene scene)
  {
    base.FirstVisit(scene);
    ShowTip("107_on_first_visit");

    Screen.AddPageToJournal("chapter_05/107_zoom_deadman_note");
  }

  public override Vector2? GlobalHintCandidate()
  {
    var candidate = base.GlobalHintCandidate();
    if (!candidate.HasValue)
    {
      // Back portal when HaveAlive reports 108_guard_pass or 102_lamp, or when the lamp was used
      // while 103_zoom_prison_ho_list_found is unset.
      if (Tools.HaveAlive("108_guard_pass") || Tools.HaveAlive("102_lamp") ||
            (Tools.AlreadyBeenUsed("102_lamp") && !GameState.Has("103_zoom_prison_ho_list_found")))
      {
        candidate = m_portalBack.globalPos;
        GameState.Set("is_transition_hinted");
        GameState.Set("is_portal_hinted", m_portalBack.name);
      }
      else if (GameState.Has("108_mg_floodgate_cat_lever_turned") && (Tools.AlreadyBeenUsed("105_lever") && Tools.AlreadyBeenUsed("107_lever"))
        && GameState.Has("108_zoom_lever_pass_cylinders") || IsSceneNeededVisit("108_zoom_platform"))
      {
        // Since && binds tighter than ||, this branch is taken in two cases. One is when the cat
        // lever is turned, both levers are used and the cylinders flag is set. The other, on its
        // own, is when 108_zoom_platform still needs a visit.
        candidate = m_portal39Floodgate.globalPos;
        GameState.Set("is_transition_hinted");
        GameState.Set("is_portal_hinted", m_portal39Floodgate.name);
      }
    }
    return candidate;
  }
}
