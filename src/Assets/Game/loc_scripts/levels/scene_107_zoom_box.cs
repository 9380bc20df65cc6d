/*
 * Zoom on a box. The guard pass can be taken at once, while applying 108_axe opens the box and
 * reveals the lever and gem zones. The zoom disables itself once 107_gem, 108_guard_pass and
 * 107_lever are all held.
 */
using UnityEngine;

public class Scene_107_zoom_box : ZoomSceneWide
{
  [SerializeField] private ActiveZone m_zoneApplyAxe;
  [SerializeField] private ActiveZone m_zoneFindGem;
  [SerializeField] private ActiveZone m_zoneFindGuardPass;
  [SerializeField] private ActiveZone m_zoneFindLever;
  [SerializeField] private CompositionSequence m_animationApplyAxe;
  [SerializeField] private Sprite m_layerGuardPass;
  [SerializeField] private Sprite m_layerLever;
  [SerializeField] private Sprite m_layerStone;

  public override void Awake()
  {
    base.Awake();

    // These zones stay hidden until the axe callback shows them.
    m_zoneFindLever.Hide();
    m_zoneFindGem.Hide();
    m_animationApplyAxe.Stop();
  }

  public override void Start()
  {
    base.Start();

    AddFindToolTask("108_guard_pass", m_layerGuardPass.gameObject, m_zoneFindGuardPass,
      delegate(Task task) {
    });
    AddApplyToolTask("108_axe", m_zoneApplyAxe, 
      delegate(Task task) {
        m_zoneApplyAxe.Hide();
        m_zoneFindLever.Show();
        m_zoneFindGem.Show();

        if (!task.complete)
        {
          m_inputBlocker.Show();
          // onFinish is assigned, not added, so it replaces any handler already on the sequence;
          // it releases the input block after the box animation.
          PlayAnimWithSound(m_animationApplyAxe, "107/zoom_38_box", false).onFinish = delegate(CompositionSequence finish)
          {
            m_inputBlocker.Hide();
          };
        }
        else
          m_animationApplyAxe.Rewind(true);
      }, "107_zoom_boxes_on_axe_applying_zone", false);
    AddFindToolTask("107_lever", m_layerLever.gameObject, m_zoneFindLever);
    AddFindGemTask("107_gem", m_layerStone.gameObject, m_zoneFindGem);
  }

  protected override void OnToolFoundFinish(Tool tool)
  {
    base.OnToolFoundFinish(tool);

    // Checked after each found tool; with any of the three missing, the zoom stays open.
    if (Tools.Have("107_gem") && Tools.Have("108_guard_pass") && Tools.Have("107_lever"))
    {
      DisableAt(DisablingTime);
    }
  }
}
