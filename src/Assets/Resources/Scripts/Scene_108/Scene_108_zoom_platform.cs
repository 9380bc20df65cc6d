/*
 * Handles the platform zoom. Applying the gaff plays a skeleton animation and then grants the axe;
 * applying the empty bottle grants a bottle with water. Each tool-found callback disables the zoom
 * once the player holds both results, so whichever arrives second closes it.
 */
using UnityEngine;

public class Scene_108_zoom_platform : ZoomSceneTall
{
	[SerializeField] ActiveZone m_zoneApplyBottle = null;
	[SerializeField] ActiveZone m_zoneApplyGaff = null;
	[SerializeField] CompositionSequence m_animationApplyGaff = null;
	[SerializeField] CompositionSequence m_animationApplyGaffAux = null;

	//-----------------------------------------------------------------------
	public override void Awake()
	{
		base.Awake();

		m_animationApplyGaff.Stop();
		m_animationApplyGaffAux.Stop();
	}

	public override void Start()
	{
		base.Start();

		AddApplyToolTask("109_gaff", m_zoneApplyGaff, task =>
		{
			m_zoneApplyGaff.Hide();

			if (task.complete == false)
			{
				// The axe is granted only after the skeleton animation finishes.
				isNeededVisit = true;
				m_animationApplyGaffAux.Play();

				PlayAnimWithSound(m_animationApplyGaff, "108/lok_39_zoom_skeleton", false)
					.onFinish += finish =>
					{
						TryToAddAxeTool();
					};
			}
			else
			{
				// When a completed task is revisited, the animations are rewound in place, and the
				// axe is added again only if it is missing.
				m_animationApplyGaff.Rewind(reverse: true);
				m_animationApplyGaffAux.Rewind(reverse: true);

				if (Tools.Have("108_axe") == false)
					TryToAddAxeTool();
			}
		},
		"108_zoom_platform_on_gaff_applying_zone");

		AddApplyToolTask("103_empty_sphere_bottle", m_zoneApplyBottle, task =>
		{
			m_zoneApplyBottle.Hide();

			if (task.complete == false)
			{
				ToolFoundScreen.Show(Tools.Add("108_bottle_with_water"), toolFoundFinish =>
				{
					if (Tools.Have("108_axe"))
						DisableAt(DisablingTime);
				});
			}
		},
		"108_zoom_platform_on_bottle_applying_zone");
	}

	private void TryToAddAxeTool()
	{
		ToolFoundScreen.Show(Tools.Add("108_axe"), toolFoundFinish =>
		{
			if (Tools.Have("108_bottle_with_water"))
				DisableAt(DisablingTime);
		});
	}
}
