/*
 * Runs a two-step lever close-up: applying "18_lever" inserts the lever and shows a switch zone,
 * and clicking the switch sets GS_LEVER_SWITCHED, plays the chain animation and then closes the
 * zoom. Each handler also rebuilds its end state without sound or input blocking when
 * task.complete is set on reload.
 */
using UnityEngine;

public class Scene_18_zoom_lever : ZoomSceneTall
{
    #region Constants
    public const string GS_LEVER_SWITCHED = "18_zoom_lever_lever_switched";
    #endregion

    #region Fields
    [SerializeField] private ActiveZone m_zoneApplyLever;
    [SerializeField] private ActiveZone m_zoneSwitchLever;
    [SerializeField] private CompositionSequence m_animChainStart;
    [SerializeField] private CompositionSequence m_animLeverInsert;
    #endregion

    #region References
    public override void Awake()
    {
        base.Awake();
        m_zoneSwitchLever.Hide();
        m_animChainStart.StopAndHide();
        m_animLeverInsert.Stop();
    }

    public override void Start()
    {
        base.Start();

        AddApplyToolTask("18_lever", m_zoneApplyLever, (task) =>
        {
            m_zoneApplyLever.Hide();
            // The switch zone, hidden in Awake, can only be used after the lever is applied.
            m_zoneSwitchLever.Show();
            if (!task.complete)
            {
                m_inputBlocker.Show();
                PlayAnimWithSound(m_animLeverInsert, "18/18_zoom_lever_apply_lever", false).onFinish += (anim) =>
				{
					m_inputBlocker.Hide();
				};
            }
            else
            {
                // On reload the animation is rewound instead of played, so no sound or input block
                // occurs.
                m_animLeverInsert.Rewind(true);
            }
        }, "18_zoom_lever_on_apply_lever_zone", false);

        AddTriggerTask(m_zoneSwitchLever, (task) =>
        {
            m_zoneSwitchLever.Hide();
            // The insert animation is destroyed before the chain animation takes its place.
            m_animLeverInsert.Destroy();

            if (!task.complete)
            {
                GameState.Set(GS_LEVER_SWITCHED, true);
                PlayAnimWithSound(m_animChainStart, "18/18_zoom_lever_chain_start_3", false).onFinish += (anim) =>
                {
                    // The zoom closes only after the chain animation ends.
                    DisableAt(ZoomScene.DisablingTime);
                };
            }
            else
            {
                m_animChainStart.Show();
                m_animChainStart.Rewind(true);
                // Reloading after the lever was switched closes the zoom at once.
                DisableAt(ZoomScene.DisablingTime);
            }
        }, Cursor.Type.HandAnimated);
    }
    #endregion
}
