/*
 * Zoom where a trigger moves the hand, which reveals the 107_king_seal find zone; finding the seal
 * disables the zoom.
 */
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////

public class Scene_107_zoom_deadman : ZoomSceneWide
{
  public const string GS_HAND_MOVED = "107_zoom_deadman_hand_moved";
  [SerializeField] private ActiveZone m_zoneFindKingSeal;
  [SerializeField] private ActiveZone m_zoneMoveHand;
  [SerializeField] private CompositionSequence m_animHand;
  [SerializeField] private Sprite m_layerKingSeal;

  public override void Awake()
  {
    base.Awake();
    m_zoneFindKingSeal.Hide();
    m_animHand.Stop();
  }

  public override void Start()
  {
    base.Start();

    AddTriggerTask(m_zoneMoveHand, delegate (Task task) { 
      m_zoneMoveHand.Hide();
      m_zoneFindKingSeal.Show();
      // A fresh trigger sets GS_HAND_MOVED, plays the hand animation with input blocked and shows
      // a tip at the end. A completed task just rewinds the animation. Both paths have already
      // revealed the seal zone.
      if (!task.complete)
      {
        GameState.Set(GS_HAND_MOVED);
        m_inputBlocker.Show();
        PlayAnimWithSound(m_animHand, "107/38_zoom_deadman_hand", false).onFinish += delegate(CompositionSequence anim)
        {
          m_inputBlocker.Hide();
          ShowTip("107_zoom_dedman_on_hand_moved");
        };
      }
      else
        m_animHand.Rewind(true);
    }, Cursor.Type.HandAnimated);

    AddFindToolTask("107_king_seal", m_layerKingSeal.gameObject, m_zoneFindKingSeal);
  }

  protected override void OnToolFoundFinish(Tool tool)
  {
    base.OnToolFoundFinish(tool);
    // Disables on any found tool; the king seal is the only find task here.
    DisableAt(DisablingTime);
  }

  protected override void FirstVisit(Scene scene)
  {
    base.FirstVisit(scene);
    ShowTip("107_zoom_dedman_on_first_visit");
  }
}
