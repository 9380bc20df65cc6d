/*
 * Barrel zoom where 26_mainland can be found and the cord only gives a tip; once the tool is found
 * the zoom disables after DisablingTime.
 */
using UnityEngine;

public class Scene_26_zoom_barrel : ZoomSceneRound {
	[SerializeField] private ActiveZone m_zoneFindMainland;
    [SerializeField] private ActiveZone m_zoneCord;

    [SerializeField] private Sprite m_layerAustralia;

    public override void Start() {
        base.Start();
        AddFindToolTask("26_mainland", m_layerAustralia.gameObject, m_zoneFindMainland);

        m_zoneCord.onMouseClick += (action) => ShowTip("26_zoom_barrel_on_cords_click");
    }

    protected override void OnToolFoundFinish(Tool tool) {
        base.OnToolFoundFinish(tool);
        DisableAt(DisablingTime);
    }
}
