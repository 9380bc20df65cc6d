/*
 * Handles a close-up where applying the tweezers yields the 07_symbol item. The first application
 * plays an animation and hands over the item when it ends; a later run hands it over at once if it
 * is not already held. The scene disables itself after the found-item screen closes.
 */
using UnityEngine;

public class Scene_07_zoom_vase : ZoomSceneTall
{
	[SerializeField]
	private ActiveZone m_zoneApplyTweezers;

	[SerializeField]
	private CompositionSequence m_animationApplyTweezers;

	[SerializeField]
	private CompositionSequence m_animSpark;

	public override void Awake()
	{
		base.Awake();
		m_animationApplyTweezers.Stop();
		PlayRandomAnimation(m_animSpark, string.Empty, 0f, 8f, 4f);
	}

	public override void Start()
	{
		base.Start();
		AddApplyToolTask("07_tweezers", m_zoneApplyTweezers, delegate(Task task)
		{
			m_zoneApplyTweezers.Hide();
			if (!task.complete)
			{
				// isNeededVisit stays true until TryToAddTool hands out the symbol.
				isNeededVisit = true;
				PlayAnimWithSound(m_animationApplyTweezers, "07/07_zoom_vase").onFinish += delegate
				{
					TryToAddTool();
				};
			}
			else
			{
				TryToAddTool();
			}
		}, "07_zoom_vase_on_symbol_click");
	}

	private void TryToAddTool()
	{
		m_animationApplyTweezers.Destroy();
		if (!Tools.Have("07_symbol"))
		{
			ToolFoundScreen.Show(Tools.Add("07_symbol"), delegate
			{
				DisableAt(ZoomScene.DisablingTime);
			});
			isNeededVisit = false;
		}
	}
}
