/*
 * Runs the barrel zoom. Applying the steel sphere hides the apply zone, reveals the shaft and gem
 * find zones, and plays the ball animations followed by the crystal opening, with input blocked
 * until the crystal finishes. Once both the gem and the shaft are in the inventory, the zoom
 * disables itself.
 */
using UnityEngine;

public class Scene_103_zoom_barrel : ZoomSceneTall {
    public const string GS_GATE_OPENED = "103_zoom_barrel_gate_opened";

    [SerializeField]
    private ActiveZone
        m_zoneApplySphere, m_zoneFindGem, m_zoneFindShaft;
    [SerializeField]
    private CompositionSequence[]
        m_animation_bol;
    [SerializeField]
    private CompositionSequence
        m_animation_cristal;
    [SerializeField]
    private Sprite
        m_layerShaft, m_layerStone;

    public override void Awake() {
        base.Awake();
        m_zoneFindShaft.Hide();
        m_zoneFindGem.Hide();

        // The balls start stopped and hidden; the sphere task shows them.
        foreach (var i in m_animation_bol) {
            i.StopAndHide();
        }
        m_animation_cristal.Stop();
    }

    public override void Start() {
        base.Start();
        AddApplyToolTask("104_steel_sphere", m_zoneApplySphere, (task) => {
            m_zoneApplySphere.Hide();
            m_zoneFindShaft.Show();
            m_zoneFindGem.Show();

            if (!task.complete) {
                m_inputBlocker.Show();
                foreach (var i in m_animation_bol) {
                    i.Show();
                    PlayAnimWithSound(i, "103/lok_34_zoom_barrel_ball1");
                }

                // The finish chain is: the first ball's finish starts the crystal, and the
                // crystal's finish unblocks input. Assigning with = replaces any handler set
                // earlier.
                m_animation_bol[0].onFinish = (finish) => PlayAnimWithSound(m_animation_cristal, "103/lok_34_zoom_barrel_opening");
                m_animation_cristal.onFinish = (f) => m_inputBlocker.Hide();
            } else {
                // For an already completed task, the balls and crystal are rewound without sound
                // or an input block.
                foreach (var i in m_animation_bol) {
                    i.Show();
                    i.Rewind();
                }
                m_animation_cristal.Rewind();
            }
        }, "103_zoom_barrel_on_balls_applying_zone");

        AddFindToolTask("103_shaft", m_layerShaft.gameObject, m_zoneFindShaft);
        AddFindGemTask("103_gem", m_layerStone.gameObject, m_zoneFindGem);
    }

    protected override void OnToolFoundFinish(Tool tool) {
        base.OnToolFoundFinish(tool);
        // This is checked after each found tool, so it fires on whichever of the two is found
        // second.
        if (Tools.Have("103_gem") && Tools.Have("103_shaft")) {
            DisableAt(DisablingTime);
        }
    }
}
