/*
 * Zoomed barrel opened by applying the corkscrew. The first application plays the cork animation
 * and disables the zoom two seconds later; a completed task disables it immediately. The main
 * scene then reacts to the corkscrew having been used.
 */
using UnityEngine;

public class Scene_03_zoom_barrel_big : ZoomSceneTall
{
    [SerializeField]
    private ActiveZone m_zoneApplyCorkscrew;
    [SerializeField]
    private CompositionSequence m_animOpenBarrel;
    #region Constants

    public const string GS_03_ZOOM_BARREL_BIG_OPENED = "03_zoom_barrel_big_opened";

    #endregion

    public override void Awake()
    {
        base.Awake();
        m_animOpenBarrel.Stop();
    }
    public override void Start()
    {
        base.Start();
        AddApplyToolTask("02_corkscrew", m_zoneApplyCorkscrew, task =>
        {
            m_zoneApplyCorkscrew.Hide();
            if(!task.complete)
            {
                DisableWithoutClosing();
                PlayAnimWithSound(m_animOpenBarrel, "03/03_zoom_barrel_big_open_cork", false)
                    .ShowAndPlay();
                DisableAt(2f);
            }
            else
            {
                Disable();
            }
        }, "03_on_cork_click", false);
    }
}
