/*
 * Zoomed grate where the wrench can be found, with a looping groaning sound. The zoom disables
 * itself after the found screen finishes, but only for the wrench.
 */
using UnityEngine;

public class Scene_03_zoom_grate : ZoomSceneRound
{
    [SerializeField]
    private ActiveZone m_zoneFindWrench;
    [SerializeField]
    private Sprite m_layerWrench;

    public override void Start()
    {
        base.Start();
        PlaySound("03/03_zoom_grate_guard_groaning_x264", true);
        AddFindToolTask("03_wrench", m_layerWrench.gameObject, m_zoneFindWrench);
    }

    protected override void OnToolFoundFinish(Tool tool)
    {
        base.OnToolFoundFinish(tool);
        if(tool.name == "03_wrench")
        {
            DisableAt(DisablingTime);
        }
    }
}
