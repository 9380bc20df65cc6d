/// <summary>
/// Handles the water zoom: applying the halberd cuts the grass and reveals a zone hiding the hand.
/// Triggering that zone plays two animations before adding the 04_hand tool and disabling the
/// scene. Each callback has a fresh path with animation, and an already complete path that only
/// destroys the animations and applies the end state.
/// </summary>
public class Scene_04_zoom_water : ZoomSceneTall
{
    [UnityEngine.SerializeField]
    private ActiveZone m_zoneApplyHalberd;
    [UnityEngine.SerializeField]
    private ActiveZone m_zoneFindHand;

    [UnityEngine.SerializeField]
    private CompositionSequence m_animGetHand1;
    [UnityEngine.SerializeField]
    private CompositionSequence m_animGetHand2;
    [UnityEngine.SerializeField]
    private CompositionSequence m_animHackingGrass;
    [UnityEngine.SerializeField]
    private CompositionSequence m_animGrassIdle;

    public override void Awake()
    {
        base.Awake();
        
        // The hand zone stays hidden until the halberd task runs.
        m_zoneFindHand.Hide();
        m_animHackingGrass.Stop();
        m_animGetHand1.Stop();
        m_animGetHand2.Stop();
    }

    public override void Start()
    {
        base.Start();

        AddApplyToolTask("04_halberd", m_zoneApplyHalberd, delegate(Task task)
        {
            m_zoneApplyHalberd.Hide();
            m_zoneFindHand.Show();

            // The input blocker stays shown for the whole grass animation and is hidden from its
            // onFinish handler.
            if (!task.complete)
            {
                m_inputBlocker.Show();
                m_animGrassIdle.Destroy();

                m_animHackingGrass.onFinish += delegate
                {
                    m_inputBlocker.Hide();
                };

                PlayAnimWithSound(m_animHackingGrass, "04/04_zoom_water");
            }
            else
            {
                m_animGrassIdle.Destroy();
                m_animHackingGrass.Destroy();
            }
        }, "04_on_hand_click_in_zoom_water");

        AddTriggerTask(m_zoneFindHand, delegate(Task task)
        {
            m_zoneFindHand.Hide();

            if(!task.complete)
            {
                isNeededVisit = true;

                // Both animations destroy themselves at their end; the tool is added only when the
                // second one finishes, and the scene disables after the tool screen's callback.
                m_animGetHand1.destroysOnEnd = true;
                m_animGetHand2.destroysOnEnd = true;

                m_animGetHand2.onFinish += delegate(CompositionSequence a)
                {
                    ToolFoundScreen.Show(Tools.Add("04_hand"), delegate(ToolFoundScreen tfs)
                    {
                        DisableAt(DisablingTime);
                    });
                    isNeededVisit = false;
                };

                m_animGetHand1.Play();
                m_animGetHand2.Play();
                PlaySound("04/04_zoom_water_1");
            }
            else 
            {
                m_animGetHand1.Destroy();
                m_animGetHand2.Destroy();

                // Checks Tools.Have so a restored complete task doesn't add the hand a second
                // time.
                if (Tools.Have("04_hand"))
                {
                    DisableAt(DisablingTime);
                }
                else
                {
                    ToolFoundScreen.Show(Tools.Add("04_hand"), delegate(ToolFoundScreen tfs)
                    {
                        DisableAt(DisablingTime);
                    });
                    isNeededVisit = false;
                }
            }
        }, Cursor.Type.HandAnimated);
    }
}
