/*
 * Tower window close-up. Clicking the tip zone shows a tip and adds a journal page, and the figure
 * animation runs on random timing, with an added wait on the first visit only.
 */
using UnityEngine;

public class Scene_102_zoom_tower_window : ZoomSceneTall
{
	[SerializeField] private CompositionSequence m_animHuman;
	[SerializeField] private ActiveZone m_zoneTip;

	public override void Start ()
	{
		base.Start ();

		AddTrigger (m_zoneTip, delegate(MouseResponder resp) {
			ShowTip("102_zoom_window_after_animation");
			Screen.AddPageToJournal("chapter_05/102_zoom_tower_window_note");
		}, Cursor.Type.Zoom, false);
	}

	protected override void FirstVisit (Scene scene)
	{
		base.FirstVisit (scene);
		PlayRandomAnimationWithWait (m_animHuman, string.Empty, 0, 3, 10, 3);
	}

	protected override void Revisit (Scene scene)
	{
		base.Revisit (scene);
		PlayRandomAnimation (m_animHuman, string.Empty, 0, 10, 3);
	}
}
