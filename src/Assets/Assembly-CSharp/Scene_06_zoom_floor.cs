/*
 * Handles the floor close-up. Picking up the plate with tallow opens a zone where the
 * liquid-tallow plate can be poured. That use is what the cellar's ValidateLayers checks to show
 * the liquid and make the tank movable.
 */
using UnityEngine;

public class Scene_06_zoom_floor : ZoomSceneWide {
    [SerializeField]
    private ActiveZone m_zoneFindPlateWithTallow;
    [SerializeField]
    private ActiveZone m_zoneApplyPlateWithLiquidTallow;

    [SerializeField]
    private Sprite m_layerPlate;
    
    [SerializeField]
    private CompositionSequence m_animToPourLiquid;

    public override void Awake() {
        base.Awake();
        m_zoneApplyPlateWithLiquidTallow.Hide();
        m_animToPourLiquid.Stop();
    }

    public override void Start() {
        base.Start();
        AddFindToolTask("06_plate_with_tallow", m_layerPlate.gameObject, m_zoneFindPlateWithTallow, delegate(Task task) {
            m_zoneFindPlateWithTallow.Hide();
            m_zoneApplyPlateWithLiquidTallow.Show();
        });
        AddApplyToolTask("05_plate_with_liquid_tallow", m_zoneApplyPlateWithLiquidTallow, delegate(Task task) {
            m_zoneApplyPlateWithLiquidTallow.Hide();
            if (!task.complete) {
                // The disable is timed to the pour animation's duration so the zoom ends as the
                // pour finishes. A restored run uses the standard disabling time instead.
                DisableAt(m_animToPourLiquid.duration);
                PlayAnimWithSound(m_animToPourLiquid, "06/06_zoom_floor");
            } else {
                m_animToPourLiquid.Rewind(true);
                DisableAt(ZoomScene.DisablingTime);
            }
        }, "06_tank_hard_to_move_1")
            .onWrongTool = delegate(ApplyToolTask task) {
            if (InventoryPanel.instance.activeTool.name == "06_plate_with_tallow") {
                ShowTip("06_zoom_floor_plate_with_tallow_applyed");
            } else {
                ShowTip("wrong_tool_1");
            }
        };

    }
}
