/*
 * Tall valve zoom that needs two tools, in either order: the stopper and the valve. When the valve
 * goes in first, the mechanism appears with the wrong cogwheel animation and the rotate zone.
 * Whichever tool comes second calls Complete, which shows the open trigger. The trigger sets the
 * roof flag, plays the correct rotation and disables the zoom once the rotation is done. DoUpdate
 * changes the stopper zone's depth while the stopper is the active tool.
 */
using UnityEngine;

public class Scene_24_zoom_valve : ZoomSceneTall 
{
    private const string GS_APPLY_ANIMATION_FINISHED = "24_zoom_valve_apply_animation_finished";
    private const string GS_OPEN_ROOF = "24_zoom_valve_open_roof";

    [SerializeField] private ActiveZone m_zoneApplyFixator = null;
    [SerializeField] private ActiveZone m_zoneApplyValve = null;
    [SerializeField] private ActiveZone m_zoneRotateValve = null;
    [SerializeField] private ActiveZone m_zoneTriggerOpen = null;
    [SerializeField] private CompositionSequence m_animCogwheelRotationRight = null;
    [SerializeField] private CompositionSequence m_animCogwheelRotationWrong = null;
    [SerializeField] private CompositionSequence m_animMechanizmApear = null;
    [SerializeField] private Sprite m_layerFixture = null;
    [SerializeField] private Sprite m_layerMechanism = null;
    [SerializeField] private Sprite m_layerMechanism2 = null;
    [SerializeField] private Sprite m_layerMechanismShadow = null;
    [SerializeField] private Sprite m_layerFixtureWood = null;
    
    /// <summary>
    /// Each tool callback checks the other task's complete flag to decide whether the pair is
    /// finished. The stopper's callback reads valve only for a live application, after both fields
    /// are set.
    /// </summary>
    private Task fixator;
    private Task valve;

    public override void Awake() {
        base.Awake();

        m_animMechanizmApear.StopAndHide();
        m_animCogwheelRotationWrong.StopAndHide();
        m_animCogwheelRotationRight.Stop();
        m_layerFixture.Hide();
        m_layerMechanism.Hide();
        m_layerMechanism2.Hide();
        m_layerMechanismShadow.Hide();
        m_zoneRotateValve.Hide();
        m_zoneTriggerOpen.Hide();
    }

    public override void Start() {
        base.Start();
        
        m_layerFixtureWood.renderer.enabled = true;
        
        fixator = AddApplyToolTask("24_stoper", m_zoneApplyFixator, task => {

            m_zoneApplyFixator.Hide();
            m_layerFixture.Show();

            if (!task.complete) {
                
                PlaySound(m_sounds["apply_stoper"]);

                // The stopper arriving second finishes the pair and hides the wrong-rotation
                // animation that the valve branch showed.
                if (valve.complete) {
                    m_animCogwheelRotationWrong.Hide();
                    Complete();
                }
            }
        }, "24_zoom_valve_on_stopper_place_click", false);

        valve = AddApplyToolTask("22_astro_valve", m_zoneApplyValve, task => {
            
            m_zoneApplyValve.Hide();

            if (!task.complete) {
                // The mechanism layers appear only after the appear animation. Only then is the
                // stopper's state checked to choose Complete or the wrong-rotation state.
                PlayAnimWithSound(m_animMechanizmApear, "24/24_zoom_valve_mechanizm_apear").onFinish += sequence => {
                    m_layerMechanism.Show();
                    m_layerMechanism2.Show();
                    m_layerMechanismShadow.Show();
                    
                    if (fixator.complete) {
                        Complete();
                    }
                    else {
                        m_animCogwheelRotationRight.Hide();
                        m_animCogwheelRotationWrong.Show();
                        m_zoneRotateValve.Show();
                    }
                };
            }
            else {
                m_layerMechanism.Show();
                m_layerMechanism2.Show();
                m_layerMechanismShadow.Show();
                
                // When restored on load with both tools applied, it goes to Disable and skips
                // Complete.
                if (fixator.complete) {
                    Disable();
                }
                else {
                    m_animCogwheelRotationRight.Hide();
                    m_animCogwheelRotationWrong.Show();
                    m_zoneRotateValve.Show();
                }
            }
        }, "24_zoom_valve_on_valve_place_click", false);
        
        AddTriggerTask(m_zoneTriggerOpen, task => {
            
            m_zoneTriggerOpen.Show();
            
            if (!task.complete) {
                GameState.Set(GS_OPEN_ROOF);
                PlayAnimWithSound(m_animCogwheelRotationRight, "24/24_zoom_valve_cogwheel_rotation_right");
                // Disabling waits for the rotation animation's duration so the rotation is seen.
                // The restored branch uses the standard ZoomScene delay.
                DisableAt(m_animCogwheelRotationRight.duration);
            }
            else {
                m_animCogwheelRotationRight.Show();
                m_animCogwheelRotationRight.Rewind(true);
                DisableAt(ZoomScene.DisablingTime);            
            }
            
        }, Cursor.Type.HandAnimated);
        
    }

    public override void DoUpdate(float timeDelta) {
        base.DoUpdate(timeDelta);

        // Only the z coordinate changes: -600 while the stopper is the active tool, -500
        // otherwise. x and y come from the zone's pos, so its depth against overlapping zones
        // changes.
        if (GenericPanel<InventoryPanel>.instance.activeTool != null && GenericPanel<InventoryPanel>.instance.activeTool.name == "24_stoper") {
            m_zoneApplyFixator.transform.localPosition = new Vector3(m_zoneApplyFixator.pos.x, m_zoneApplyFixator.pos.y, -600);
        } else {
            m_zoneApplyFixator.transform.localPosition = new Vector3(m_zoneApplyFixator.pos.x, m_zoneApplyFixator.pos.y, -500);
        }
    }

    /// <summary>
    /// ShowAndPlay followed by Stop leaves the correct cogwheel animation visible but halted, until
    /// the open trigger plays it.
    /// </summary>
    private void Complete() {
        m_zoneRotateValve.Hide();
        m_zoneTriggerOpen.Show();
        m_animCogwheelRotationRight.ShowAndPlay();
        m_animCogwheelRotationRight.Stop();
    }
}
