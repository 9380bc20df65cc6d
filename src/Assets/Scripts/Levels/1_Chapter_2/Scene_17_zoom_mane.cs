/*
 * Mane close-up where the 17_scallop tool is applied three times in a row, each stroke playing the
 * next slice of one shared animation, m_animationApplyScallop. Zone 1 reveals zone 2 and zone 2
 * reveals zone 3. The third stroke ends in AddToolElement, which records the flag, adds a
 * 15_element piece and shows the tool-found screen before the zoom closes. In each callback the
 * live branch animates with input blocked, and the restore branch jumps the animation to the point
 * that stroke reaches.
 */
using UnityEngine;

public class Scene_17_zoom_mane : ZoomSceneTall
{
    public const string GS_SCALLOP_APPLYED_1 = "17_zoom_mane_scallop_applyed_1";    
    public const string GS_SCALLOP_APPLYED_2 = "17_zoom_mane_scallop_applyed_2";    
    public const string GS_TOOL_15_ELEMENT_3_FOUND = "17_zoom_mane_tools_15_element_3_found";
    
    [SerializeField]
    private ActiveZone m_zoneApplyScallop1;
    [SerializeField]
    private ActiveZone m_zoneApplyScallop2;
    [SerializeField]
    private ActiveZone m_zoneApplyScallop3;

    [SerializeField]
    private CompositionSequence m_animationApplyScallop;
    [SerializeField]
    private CompositionSequence m_animationFly;
    [SerializeField]
    private CompositionSequence m_animScallop;
    
    public override void Awake()
    {
        base.Awake();

        // Only the first zone starts active, because the task callbacks reveal the later ones; the
        // animation waits, stopped, for the first stroke.
        m_animationApplyScallop.Stop();
        m_zoneApplyScallop3.Hide();
        m_zoneApplyScallop2.Hide();
    }

    public override void Start()
    {
        base.Start();
        PlayRandomAnimation(4, 10f, m_animationFly);

        AddApplyToolTask("17_scallop", m_zoneApplyScallop1, delegate(Task task)
        {
            m_zoneApplyScallop1.Hide();
            m_zoneApplyScallop2.Show();

            if (!task.complete)
            {
                PlaySound(m_sounds["combing_1"], false);
                m_inputBlocker.Show();
                // The first stroke plays from the start, and this timer stops it after 0.667 s,
                // the same mark that the restore branch rewinds to.
                AddTimer(0.667f, delegate
                {
                    m_animScallop.Hide();
                    m_animationApplyScallop.Stop();
                    m_inputBlocker.Hide();
                });
                m_animationApplyScallop.Play();
            }
            else
            {
                m_animScallop.Hide();
                m_animationApplyScallop.Rewind(0.667f);
            }
        },
        "17_zoom_mane_on_apply_scallop_zone", true
        );

        AddApplyToolTask("17_scallop", m_zoneApplyScallop2, delegate(Task task)
        {
            m_zoneApplyScallop2.Hide();
            m_zoneApplyScallop3.Show();

            if (!task.complete)
            {
                PlaySound(m_sounds["combing_2"], false);
                m_inputBlocker.Show();
                // The second stroke resumes at 0.667 s and runs for 1.037 s, so it stops near 1.70
                // s; a restored task instead rewinds straight to 1.73 s.
                AddTimer(1.037f, delegate
                {
                    m_animScallop.Hide();
                    m_animationApplyScallop.Stop();
                    m_inputBlocker.Hide();
                });
                m_animScallop.Show();
                m_animationApplyScallop.PlayFrom(0.667f);
            }
            else
            {
                m_animScallop.Hide();
                m_animationApplyScallop.Rewind(1.73f);
            }
        },
        "17_zoom_mane_on_apply_scallop_zone", true
        );

        AddApplyToolTask("17_scallop", m_zoneApplyScallop3, delegate(Task task)
        {
            m_zoneApplyScallop3.Hide();

            if (!task.complete)
            {
                // isNeededVisit stays true while the last stroke plays, and AddToolElement clears
                // it once the piece is given.
                isNeededVisit = true;
                PlaySound(m_sounds["combing_3"], false);
                m_animScallop.Show();
                m_animationApplyScallop.PlayFrom(1.73f);
                m_animationApplyScallop.onFinish = delegate
                {
                    AddToolElement();
                };
            }
            else
            {
                m_animationApplyScallop.Rewind(true);
                // A completed task whose reward flag was never stored still grants the piece here.
                if (!GameState.Has(GS_TOOL_15_ELEMENT_3_FOUND))
                    AddToolElement();
            }
        },
        "17_zoom_mane_on_apply_scallop_zone", false
        );
    }

    private void AddToolElement()
    {
        // The flag is set first, so the restore branch of the third task finds it and does not
        // call this again. The piece count is raised only after the screen has been shown.
        GameState.Set(GS_TOOL_15_ELEMENT_3_FOUND);
        if (!Tools.Have("15_element"))
            ToolFoundScreen.Show(Tools.Add("15_element"), delegate
            {
                DisableAt(DisablingTime);
            });
        else
            ToolFoundScreen.Show(Tools.Get("15_element"), delegate
            {
                DisableAt(DisablingTime);
            });
        
        Tools.Get("15_element").piecesFound++;
        isNeededVisit = false;
    }
}
