/*
 * Zoom with a tip zone, a spider animation played through PlayRandomAnimation, and a silhouette
 * animation shown only on the first visit.
 */
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////

public class Scene_106_zoom_mini_tower : ZoomSceneTall
{
  [SerializeField] private ActiveZone m_zoneTipSigns;
  [SerializeField] private CompositionSequence m_animationSilhoette;
  [SerializeField] private CompositionSequence m_animationSpider;

  public override void Awake()
  {
    base.Awake();
    m_animationSilhoette.StopAndHide();

  }

  public override void Start()
  {
    base.Start();

    PlayRandomAnimation(3.0f, 9.0f, m_animationSpider);
    
    ShowTipOnClick(m_zoneTipSigns, "106_zoom_window_on_sings_click");
  }

  protected override void FirstVisit(Scene scene)
  {
    base.FirstVisit(scene);
    // Clears the need-visit mark that the keep tower room sets for this zoom on its own first
    // visit.
    isNeededVisit = false;
    Screen.AddPageToJournal("chapter_05/106_zoom_mini_tower_note");
    // The handler is attached before playing so the tip follows the silhouette animation.
    m_animationSilhoette.onFinish += delegate(CompositionSequence anim) {
      ShowTip("106_zoom_window_after_animation");
    };
    m_animationSilhoette.ShowAndPlay();
  }
}
