/*
 * Runs a close-up where applying "18_tuning_wrench" plays an opening animation and reveals a
 * pick-up zone that gives the "18_fear_mask" tool. Once the found-tool screen finishes, the zoom
 * closes.
 */
using UnityEngine;

public class Scene_18_zoom_pigeonholes : ZoomSceneTall
{
    #region Fields
    [SerializeField] private ActiveZone m_zoneApplyWrench;
    [SerializeField] private ActiveZone m_zoneTakeDumbMask;
    [SerializeField] private CompositionSequence m_animationApplyWrench;
    [SerializeField] private Sprite m_layerMask;
    #endregion

    #region References
    public override void Awake()
    {
        base.Awake();
        m_zoneTakeDumbMask.Hide();
        m_animationApplyWrench.Stop();
    }
    
    public override void Start()
    {
        base.Start();

        AddApplyToolTask("18_tuning_wrench", m_zoneApplyWrench, (task) =>
        {
            m_zoneApplyWrench.Hide();
            // The pick-up zone, hidden in Awake, appears only after the wrench is applied.
            m_zoneTakeDumbMask.Show();
            if (!task.complete)
            {
                m_inputBlocker.Show();
                PlayAnimWithSound(m_animationApplyWrench, "18/18_zoom_pigeonholes", false).onFinish += (finish) =>
                {
                    m_inputBlocker.Hide();
                };
            }
            else
            {
                // On reload both rewinds run instead of playback, skipping the sound and the input
                // block.
                m_animationApplyWrench.Rewind(false);
                m_animationApplyWrench.Rewind(true);
            }
        }, "18_zoom_pigeonholes_on_apply_wrench_zone", false);

        AddFindToolTask("18_fear_mask", m_layerMask.gameObject, m_zoneTakeDumbMask, null);
    }
    
    protected override void OnToolFoundFinish(Tool tool)
    {
        base.OnToolFoundFinish(tool);
        // Closes the zoom after the mask is taken.
        DisableAt(ZoomScene.DisablingTime);
    }
    #endregion
}
