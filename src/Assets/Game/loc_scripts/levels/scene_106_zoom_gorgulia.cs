/*
 * Zoom holding a flower piece and a gem as two find tasks; once both are collected, it disables
 * itself.
 */
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////

public class Scene_106_zoom_gorgulia : ZoomSceneRound
{ 
    public const string GS_FLOWED_PIECE_1_FOUND = "106_zoom_gorgulia_flower_piece_1_found";

    [SerializeField] private ActiveZone m_zoneFindGem;
    [SerializeField] private ActiveZone m_zoneTakeFlower;
    [SerializeField] private Sprite m_layerFlower;
    [SerializeField] private Sprite m_layerStone;

  public override void Start()
  {
    base.Start();

    AddFindToolTask("106_flower#1", m_layerFlower.gameObject, m_zoneTakeFlower, delegate(Task task) {
        // Sets the piece flag only when the task is not yet complete; OnToolFoundFinish checks
        // this flag rather than a tool id for the flower.
        if(!task.complete){
            GameState.Set(GS_FLOWED_PIECE_1_FOUND);
        }
    }); // Название Тура отличается из-за использования одного тура в разных местах

    AddFindGemTask("106_gem", m_layerStone.gameObject, m_zoneFindGem);
  }

  protected override void OnToolFoundFinish(Tool tool)
  {
    base.OnToolFoundFinish(tool);

    // Both conditions must hold, so finding just one item leaves the zoom open.
    if (Tools.Have("106_gem") && GameState.Has(GS_FLOWED_PIECE_1_FOUND))
    {
      DisableAt(DisablingTime);
    }
  }

}
