/*
 * Hidden object scene of the basement. Start blocks play with a tip until
 * 103_zoom_prison_ho_list_found is set. It then builds a 9-item task list and, if the scene is
 * already complete, restores the opened doors and the portal to the pagan temple. OnComplete and
 * OnLeave both record the name plus SUFIX_COMPLETE flag that the basement reads.
 */
using UnityEngine;

public class Scene_107_castle_basement_ho : HiddenObjectScene
{

  [SerializeField] private ActiveZone portalForvard;

  [SerializeField] private CompositionSequence m_animDoors;

  public override void Awake()
  {
    HiddenObjectPanel.SetDescriptionGrid(3, 3);
    base.Awake();

    m_returnLocationID = "107_castle_basement";
    CreateLevelLink(portalForvard, "109_pagan_temple");
    portalForvard.Hide();

    m_animDoors.Stop();
  }

  public override void Start()
  {
    base.Start();
    Screen.AddPageToJournal("map/map_107_109");

    // Without the list, the HO panel is hidden, the inventory is shown, and each click on the
    // blocker repeats the tip.
    if (!GameState.Has("103_zoom_prison_ho_list_found"))
    {
      GenericPanel<HiddenObjectPanel>.Hide();
      GenericPanel<InventoryPanel>.Show();
      m_inputBlocker.Show();

      ShowTip("ho_on_visit_without_note");
      ShowTipOnClick(m_inputBlocker, "ho_on_visit_without_note");
    }

    HOState.ProgressTo(name, 1);

    var tasks = new System.Collections.Generic.List<string>();
    PrepareTaskList(9, tasks);
    StoreTaskList();

    if (GameState.Has(name + SUFIX_COMPLETE))
    {
      m_animDoors.Rewind(true);
      portalForvard.Show();
    }

  }

  public override void OnLeave()
  {
    if (globalTask.complete)
    {
      // Completion is also stored on leave, through SetIfNot, whenever the global task is
      // complete.
      GameState.SetIfNot(name + SUFIX_COMPLETE, true);
    }
    base.OnLeave();
  }

  public override void OnComplete()
  {
    GameState.Set(name + SUFIX_COMPLETE);
    Screen.AddPageToJournal("map/map_107_109");
    m_inputBlocker.Show();
    portalForvard.Show();

    PlayAnimWithSound(m_animDoors, m_sounds["door"], false).onFinish += delegate (CompositionSequence anim) {
      m_inputBlocker.Hide();
    };
  }

  public override Vector2? GlobalHintCandidate()
  {
    if (!base.GlobalHintCandidate().HasValue)
    {
      // When the base has no hint, this points at the forward portal; otherwise the base is called
      // a second time for its value.
      return portalForvard.globalPos;
    }
    return base.GlobalHintCandidate();
  }
}
