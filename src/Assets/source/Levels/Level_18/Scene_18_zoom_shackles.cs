/*
 * Runs a close-up where applying "18_nippers" plays a cutting animation and shows a pick-up zone
 * that gives the "18_dumb_mask" tool. Once the found-tool screen finishes, the zoom closes.
 */
using UnityEngine;

public class Scene_18_zoom_shackles : ZoomSceneRound
{
    #region Fields
    [SerializeField] private ActiveZone m_zoneApplyNippers;
    [SerializeField] private ActiveZone m_zoneFindMask;
    [SerializeField] private CompositionSequence m_animApplyNippers;
    [SerializeField] private Sprite m_layerStupidMask;
    #endregion

    #region References
    public override void Awake()
    {
        base.Awake();
        m_zoneFindMask.Hide();
        m_animApplyNippers.Stop();
    }
    
    public override void Start()
    {
        base.Start();

        AddApplyToolTask("18_nippers", m_zoneApplyNippers, (task) =>
        {
            m_zoneApplyNippers.Hide();
            // The pick-up zone, hidden in Awake, appears only after the nippers are applied.
            m_zoneFindMask.Show();
            if (!task.complete)
            {
				m_inputBlocker.Show();
                PlayAnimWithSound(m_animApplyNippers, "18/18_zoom_shackles", false).onFinish += (anim) =>
                {
					m_inputBlocker.Hide();
                };
            }
            else
            {
                // On reload both rewinds run instead of playback, without sound or input blocking.
                m_animApplyNippers.Rewind(false);
                m_animApplyNippers.Rewind(true);
            }
        }, "18_zoom_shackles_on_apply_nippers_zone", false);

        AddFindToolTask("18_dumb_mask", m_layerStupidMask.gameObject, m_zoneFindMask, null);
    }
    
    protected override void OnToolFoundFinish(Tool tool)
    {
        base.OnToolFoundFinish(tool);
        // Closes the zoom after the mask is taken.
        DisableAt(ZoomScene.DisablingTime);
    }
    #endregion
}
