/*
 * Runs the acid bottle close-up as a three-step chain. The candle melts the seal and reveals the
 * open-bottle zone; opening the bottle reveals the pipette zone; the pipette step yields
 * "06_pipette_with_acid" and disables the zoom. Each callback checks task.complete to choose
 * between playing the step with input blocked and quietly restoring its end state.
 */
using System;

using UnityEngine;

public class Scene_06_zoom_acid : ZoomSceneTall {
    public const string GS_CANDLE_APPLYED = "06_zoom_acid_candle_applyed";
    public const string GS_BOTTLE_OPENED = "06_zoom_acid_bottle_opened";

    [SerializeField]
    private ActiveZone m_zoneApplyCandle;
    [SerializeField]
    private ActiveZone m_zoneApplyPipette;
    [SerializeField]
    private ActiveZone m_zoneOpenBottle;

    [SerializeField]
    private CompositionSequence m_animApplyCandle;
    [SerializeField]
    private CompositionSequence m_animOpenBottle;
    [SerializeField]
    private CompositionSequence m_animUsePipette;

    [SerializeField]
    private Sprite m_layerSealingEnd;

    public override void Awake() {
        base.Awake();
        m_layerSealingEnd.Hide();

        m_zoneApplyPipette.Hide();
        m_zoneOpenBottle.Hide();

        m_animApplyCandle.Stop();
        m_animOpenBottle.Stop();
        m_animUsePipette.Stop();
    }

    public override void Start() {
        base.Start();
        // The blocker shows before the animation and hides in onFinish, so no other zone can be
        // clicked mid-animation. The sealing-end layer appears only once the animation is over.
        AddApplyToolTask("04_candle", m_zoneApplyCandle, (Task task) => {
            m_zoneApplyCandle.Hide();
            m_zoneOpenBottle.Show();
            if (!task.complete) {
                m_inputBlocker.Show();
                GameState.Set(GS_CANDLE_APPLYED, true);
                m_animApplyCandle.onFinish += (CompositionSequence a) => {
                    m_inputBlocker.Hide();
                    m_layerSealingEnd.Show();
                };
                PlayAnimWithSound(m_animApplyCandle, "06/06_zoom_acid_1");
            }
            else {
                m_animApplyCandle.Destroy();
                m_layerSealingEnd.Show();
            }
        }, "06_zoom_acid_on_wax_click");

        // The cellar reads GS_BOTTLE_OPENED to remove its cork layer.
        AddTriggerTask(m_zoneOpenBottle, (Task task) => {
            m_zoneOpenBottle.Hide();
            m_zoneApplyPipette.Show();
            if (!task.complete) {
                m_inputBlocker.Show();
                GameState.Set(GS_BOTTLE_OPENED, true);
                m_animOpenBottle.onFinish += (CompositionSequence a) => {
                    m_inputBlocker.Hide();
                };
                PlayAnimWithSound(m_animOpenBottle, "06/06_zoom_acid_2");
            }
            else {
                m_animOpenBottle.Destroy();
            }
        }, Cursor.Type.HandAnimated);

        // isNeededVisit stays true until the filled pipette is handed over, and then the zoom
        // disables itself. On a restored run the tool is added only if it isn't already held, so
        // reopening never gives a second pipette.
        AddApplyToolTask("06_pipette", m_zoneApplyPipette, (Task task) => {
            if (!task.complete) {
                isNeededVisit = true;
                m_animUsePipette.onFinish += (CompositionSequence a) => {
                    ToolFoundScreen.Show(Tools.Add("06_pipette_with_acid"));
                    isNeededVisit = false;
                    DisableAt(ZoomScene.DisablingTime);
                };
                PlayAnimWithSound(m_animUsePipette, "06/06_zoom_acid");
            }
            else {
                if (!Tools.Have("06_pipette_with_acid")) {
                    ToolFoundScreen.Show(Tools.Add("06_pipette_with_acid"));
                    isNeededVisit = false;
                }
                DisableAt(ZoomScene.DisablingTime);
            }
            
            m_zoneApplyPipette.Hide();
        }, "06_zoom_acid_on_opened_bottle_click");
    }
}
