/*
 * Runs the stones puzzle as a strict chain. The crusher reveals the first spear zone, and each of
 * the three spear strikes reveals the next zone and plays the next kick animation. Each step sets
 * a GameState flag: the kinder jail reads the first-spear flag to open its cell and the
 * stones-clear flag to lower the right cage. On restore, the handlers skip sounds and tips and
 * show only the latest animation, hiding the earlier ones.
 */
using UnityEngine;

public class Scene_32_zoom_stone : ZoomSceneWide
{
    public const string GS_STONES_CLEAR = "32_zoom_stones_clear";
    public const string GS_SPEAR_APPLYED_FIRST = "32_zoom_stone_spear_applyed_first";
    public const string GS_SPEAR_APPLYED_SECOND = "32_zoom_stone_spear_applyed_second";
    public const string GS_SPEAR_APPLYED_THIRD = "32_zoom_stone_spear_applyed_third";


    [SerializeField]
    private ActiveZone m_zoneApplyCrusher;

    [SerializeField]
    private ActiveZone m_zoneApplyPike;

    [SerializeField]
    private ActiveZone m_zoneApplyPikeSecond;

    [SerializeField]
    private ActiveZone m_zoneApplyPikeThird;

    [SerializeField]
    private CompositionSequence m_animationPourPowder;

    [SerializeField]
    private CompositionSequence m_animationKick_1_2;

    [SerializeField]
    private CompositionSequence m_animationKick_2_3;

    [SerializeField]
    private CompositionSequence m_animationKick_3_4;

    public override void Awake()
    {
        base.Awake();

        // Only the crusher zone starts active; each later zone is revealed by the handler of the
        // step before it.
        m_zoneApplyPike.Hide();
        m_zoneApplyPikeSecond.Hide();
        m_zoneApplyPikeThird.Hide();
        m_animationPourPowder.Stop();

        m_animationKick_1_2.StopAndHide();
        m_animationKick_2_3.StopAndHide();
        m_animationKick_3_4.StopAndHide();
    }

    public override void Start()
    {
        base.Start();

        AddApplyToolTask("30_crusher", m_zoneApplyCrusher, (task) =>
        {
            m_zoneApplyCrusher.Hide();
            m_zoneApplyPike.Show();

            if (!task.complete)
            {
                // Input stays blocked during the powder animation and is released in onFinish,
                // together with the tip.
                m_inputBlocker.Show();
                PlayAnimWithSound(m_animationPourPowder, m_sounds["powder"], false).onFinish += (finish) =>
                {
                    ShowTip("32_zoom_shoopping_cart_after_powder_applyed");
                    m_inputBlocker.Hide();
                };
            }
            else
                m_animationPourPowder.Rewind(true);

        }, "32_zoom_shopping_cart_on_click", false);

        AddApplyToolTask("29_spear", m_zoneApplyPike, (task) =>
        {
            m_zoneApplyPike.Hide();
            m_zoneApplyPikeSecond.Show();

            if (!task.complete)
            {
                // This flag switches the kinder jail cell from its closed layer to its open one.
                GameState.Set(GS_SPEAR_APPLYED_FIRST);
                m_animationPourPowder.Hide();
                m_inputBlocker.Show();
                PlayAnimWithSound(m_animationKick_1_2, m_sounds["kick_1"], false).onFinish += (finish) =>
                {
                    m_inputBlocker.Hide();
                };
            }
            else
            {
                // Restore hides the powder and shows the first kick animation rewound, matching
                // the state right after the first strike.
                m_animationPourPowder.Hide();
                m_animationKick_1_2.Show();
                m_animationKick_1_2.Rewind(true);
            }

        }, "32_zoom_shopping_cart_on_stones_click", true);

        AddApplyToolTask("29_spear", m_zoneApplyPikeSecond, (task) =>
        {
            m_zoneApplyPikeSecond.Hide();
            m_zoneApplyPikeThird.Show();

            if (!task.complete)
            {
                GameState.Set(GS_SPEAR_APPLYED_SECOND);
                m_animationKick_1_2.Hide();
                m_inputBlocker.Show();
                PlayAnimWithSound(m_animationKick_2_3, m_sounds["kick_2"], false).onFinish += (finish) =>
                {
                    ShowTip("32_zoom_shopping_cart_first_view_at_cage");
                    m_inputBlocker.Hide();
                };
            }
            else
            {
                m_animationKick_1_2.Hide();
                m_animationKick_2_3.Show();
                m_animationKick_2_3.Rewind(true);
            }

        },
          "32_zoom_shopping_cart_on_stones_click", true);

        AddApplyToolTask("29_spear", m_zoneApplyPikeThird, (task) =>
        {
            m_zoneApplyPikeThird.Hide();
            // The zoom is disabled but stays open until the last kick ends; then CloseAt closes it
            // after DisablingTime.
            DisableWithoutClosing();

            if (!task.complete)
            {
                GameState.Set(GS_SPEAR_APPLYED_THIRD);
                m_animationKick_1_2.Hide();
                m_animationKick_2_3.Hide();
                PlayAnimWithSound(m_animationKick_3_4, m_sounds["kick_3"], false).onFinish += (finish) =>
                {
                    ShowTip("32_after_right_cage_down");
                    CloseAt(DisablingTime);
                };

                // This is set right after the final kick starts, not in onFinish, so the flag is
                // already set while the animation is still running.
                GameState.Set(GS_STONES_CLEAR, true);
            }

            else
            {
                // Restore shows only the last kick animation and hides the two earlier ones.
                m_animationKick_1_2.Hide();
                m_animationKick_2_3.Hide();
                m_animationKick_3_4.Show();
                m_animationKick_3_4.Rewind(true);
            }
        },
           "32_zoom_shopping_cart_on_stones_click", false);
    }
}
