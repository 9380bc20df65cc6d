/*
 * Runs the portrait close-up: Awake hides the crown-element and tip zones and stops the rubbing
 * animation, and Start registers three tool tasks (find the dagger, apply the rag, find the crown
 * element). The crown-element zone is shown only inside the rag task's callback, so that search
 * opens up only after the rag is applied. When the rag task is not yet complete, its callback adds
 * a journal page and blocks input while the rub animation plays. When task.complete is already
 * true, it rewinds the animation instead.
 */
using UnityEngine;

public class Scene_09_zoom_portret : ZoomSceneTall
{
    [SerializeField] ActiveZone m_zoneApplyRag1;
    [SerializeField] ActiveZone m_zoneFindCrownElement;
    [SerializeField] ActiveZone m_zoneFindDagger;
    [SerializeField] ActiveZone m_zoneTip;
    [SerializeField] CompositionSequence m_animationRubIcon;
    [SerializeField] CompositionSequence m_animationTakeScissors;
    [SerializeField] Sprite m_layerCrownElement;
    [SerializeField] Sprite m_layerKnife;

    public override void Awake()
    {
        base.Awake();

        m_zoneFindCrownElement.Hide();
        m_animationRubIcon.Stop();
        m_zoneTip.Hide();

        ShowTipOnClick(m_zoneTip, new string[] { "09_portret_after_all_quests", "09_portret_after_all_quests1" });
    }

    public override void Start()
    {
        base.Start();

        RegisterTipOnActiveZonesClick("09_zoom_portret_on_spot_click", new ActiveZone[] {
            m_zoneApplyRag1
        });

        // The dagger sound plays only while the task is not yet complete, so a task that is
        // already done stays silent.
        AddFindToolTask("09_dagger", m_layerKnife.gameObject, m_zoneFindDagger, delegate (Task task)
        {
            if (!task.complete)
            {
                this.PlaySound("09/09_zoom_portret_dagger_out_x264");
            }
        });

        AddApplyToolTask("09_rag", m_zoneApplyRag1, delegate (Task task)
        {
            // These two steps run in both branches, so the zone swap holds whether or not the task
            // was already complete.
            m_zoneApplyRag1.Hide();
            m_zoneFindCrownElement.Show();

            if (!task.complete)
            {
                Screen.AddPageToJournal("chapter_01/09_zoom_portret_note");
                // Input stays blocked until the rub animation's onFinish hides the blocker and
                // shows the cleaning tip, so nothing can be clicked mid-animation.
                m_inputBlocker.Show();
                PlayAnimWithSound(m_animationRubIcon, "09/09_zoom_02").onFinish += delegate (CompositionSequence finish)
                {
                    m_inputBlocker.Hide();
                    this.ShowTip("09_zoom_portret_on_clean");
                };
            }
            else
            {
                // For an already completed task the rub animation is rewound with both Rewind
                // overloads and is not played.
                m_animationRubIcon.Rewind();
                m_animationRubIcon.Rewind(true);
            }
        });

        base.AddFindToolTask("09_crown_element", m_layerCrownElement.gameObject, m_zoneFindCrownElement);
    }

    protected override void FirstVisit(Scene scene)
    {
        base.FirstVisit(scene);
        this.ShowTip("09_zoom_portret_on_first_visit");
    }
}
