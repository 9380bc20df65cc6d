/*
 * Handles the cabinet close-up. The pipette can be picked up at any time, but the knife zone
 * appears only after the magnet is applied, and finding the knife disables the zoom.
 */
using UnityEngine;

public class Scene_06_zoom_cabinet : ZoomSceneWide {
    [SerializeField]
    private ActiveZone m_zoneFindPipette;
    [SerializeField]
    private ActiveZone m_zoneApplyMagnete;
    [SerializeField]
    private ActiveZone m_zoneFindKnife;
    
    [SerializeField]
    private CompositionSequence m_animApplyingMagnet;

    [SerializeField]
    private Sprite m_layerPipette;
    [SerializeField]
    private Sprite m_layerKnife;

    public override void Awake() {
        base.Awake();
        m_animApplyingMagnet.Stop();
        m_zoneFindKnife.Hide();
    }

    public override void Start() {
        base.Start();
        AddFindToolTask("06_pipette", m_layerPipette.gameObject, m_zoneFindPipette);
        // Chooses between animating and restoring by whether "07_magnet" was already used, not by
        // task.complete. The animation removes itself when it ends, and the tip follows once input
        // is unblocked.
        AddApplyToolTask("07_magnet", m_zoneApplyMagnete, delegate(Task task) {
            m_zoneApplyMagnete.Hide();
            m_zoneFindKnife.Show();
            if (!Tools.AlreadyBeenUsed("07_magnet")) {
                m_inputBlocker.Show();
                m_animApplyingMagnet.destroysOnEnd = true;
                m_animApplyingMagnet.onFinish += delegate(CompositionSequence a) {
                    m_inputBlocker.Hide();
                    ShowTip("06_zoom_cabinet_after_magnete_used");
                };
                PlayAnimWithSound(m_animApplyingMagnet, "06/06_zoom_01");
            } else {
                m_animApplyingMagnet.Destroy();
            }
        }, "06_zoom_cabinet_on_metal_click");
        AddFindToolTask("06_knife", m_layerKnife.gameObject, m_zoneFindKnife);
    }

    /// <summary>
    /// Only the knife ends the zoom; taking the pipette leaves it open.
    /// </summary>
    protected override void OnToolFoundFinish(Tool tool) {
        base.OnToolFoundFinish(tool);
        if (tool.name == "06_knife") {
            DisableAt(ZoomScene.DisablingTime);
        }
    }
}
