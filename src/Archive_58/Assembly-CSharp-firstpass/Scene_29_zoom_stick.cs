/*
 * Applying 29_spear on the zone drops the active tool, plays the cut-off animation and then gives
 * 29_bear_skull, disabling the zoom after its found screen closes. On replay the animation is
 * rewound and the skull is given only if missing.
 */
using UnityEngine;

public class Scene_29_zoom_stick : ZoomSceneRound
{
	[SerializeField]
	private ActiveZone m_zoneApplyLance;

	[SerializeField]
	private CompositionSequence m_animCutOff;

	public override void Awake()
	{
		base.Awake();
	}

	public override void Start()
	{
		base.Start();
		m_animCutOff.Stop();
		AddApplyToolTask("29_spear", m_zoneApplyLance, delegate(Task task)
		{
			m_zoneApplyLance.Hide();
			if (!task.complete)
			{
				// Stays true while the animation plays and is cleared once the skull is added.
				base.isNeededVisit = true;
				GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);
				PlayAnimWithSound(m_animCutOff, m_sounds["cut_off"], false).onFinish += delegate
				{
					ToolFoundScreen.Show(Tools.Add("29_bear_skull"), delegate
					{
						DisableAt(ZoomScene.DisablingTime);
					});
					base.isNeededVisit = false;
				};
			}
			else
			{
				m_animCutOff.Rewind(false);
				m_animCutOff.Rewind(true);
				if (!Tools.Have("29_bear_skull"))
				{
					ToolFoundScreen.Show(Tools.Add("29_bear_skull"), delegate
					{
						DisableAt(ZoomScene.DisablingTime);
					});
					base.isNeededVisit = false;
				}
			}
		}, "29_zoom_stick_on_bear_head_click", true);
	}
}
