/*
 * Offers one find-tool task for 05_rope_hook on the rope layer, and disables the zoom at
 * DisablingTime once the found-tool handling finishes.
 */
using UnityEngine;

public class Scene_05_zoom_boat
  :
  ZoomSceneWide
{
  [SerializeField] private ActiveZone m_zoneZoomFindRope;
  [SerializeField] private Sprite m_layerRope;

  public override void Start() {
    base.Start();
    AddFindToolTask("05_rope_hook", m_layerRope.gameObject, m_zoneZoomFindRope);
  }

  protected override void OnToolFoundFinish(Tool tool) {
    base.OnToolFoundFinish (tool);
    DisableAt(DisablingTime);
  }
}
