/*
 * Wide zoom whose only behaviour is a tip shown when its zone is clicked.
 */
using UnityEngine;

public class Scene_24_zoom_schema : ZoomSceneWide {
    [SerializeField] private ActiveZone m_zoneTip = null;

    public override void Awake() {
        base.Awake();
        
        ShowTipOnClick(m_zoneTip, "24_zoom_schema_on_click");
    }
}
