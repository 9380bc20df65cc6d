/*
 * Water-wheel close-up where two cogwheels, 11_cogwheel_1 and 12_cogwheel_2, are applied to the
 * same zone in either order. Awake shows only the stopped centre wheel and stops both gear
 * animations. Each first application plays its gear animation with a sound. The handler of
 * whichever gear finishes while the other cogwheel is already used shows the running-wheel and axe
 * layers and schedules disabling. Repeat passes restore end states without animation. The
 * composite task hides the zone and disables the scene without closing once both tasks are
 * complete.
 */
using UnityEngine;

public class Scene_11_zoom_water_wheel : ZoomSceneWide
{
	[SerializeField]
	private ActiveZone m_zoneApplyWheel;

	[SerializeField]
	private CompositionSequence m_animBigGear;

	[SerializeField]
	private CompositionSequence m_animSmallGear;

	[SerializeField]
	private Sprite m_layerBigWheelPlayed;

	[SerializeField]
	private Sprite m_layerCenterWheelStoped;

	[SerializeField]
	private Sprite m_layerCentralWheelPlayed;

	[SerializeField]
	private CompositionSequence m_layerSmallWheelPlayed;

	[SerializeField]
	private Sprite m_layerAxe;

	[SerializeField]
	private Sprite m_layerAxeOver;

	[SerializeField]
	private Sprite m_layerAxeOverShadow;

	[SerializeField]
	private Sprite m_layerAxeShadow;

	public override void Awake()
	{
		base.Awake();
		m_layerBigWheelPlayed.Hide();
		m_layerCentralWheelPlayed.Hide();
		m_layerCenterWheelStoped.Show();
		m_layerSmallWheelPlayed.Hide();
		m_layerAxe.Hide();
		m_layerAxeOver.Hide();
		m_layerAxeOverShadow.Hide();
		m_layerAxeShadow.Hide();
		m_animBigGear.Stop();
		m_animSmallGear.Stop();
	}

	public override void Start()
	{
		base.Start();
		PlaySound("11/11_zoom_water_wheel_wheel_rotation", true);
		Task task1 = AddApplyToolTask("11_cogwheel_1", m_zoneApplyWheel, delegate(Task task)
		{
			if (!task.complete)
			{
				// The handler is attached before Play, so it is in place when the animation ends.
				m_animBigGear.onFinish += delegate(CompositionSequence anim)
				{
					anim.Hide();
					m_layerBigWheelPlayed.Show();
					m_layerCenterWheelStoped.Hide();
					m_layerCentralWheelPlayed.Show();
					// Example: if 12_cogwheel_2 was already used, this handler finishes the whole
					// machine now; otherwise the small gear's handler does it later.
					if (Tools.AlreadyBeenUsed("12_cogwheel_2"))
					{
						m_animSmallGear.Hide();
						m_layerSmallWheelPlayed.Show();
						m_layerAxe.Show();
						m_layerAxeOver.Show();
						m_layerAxeOverShadow.Show();
						m_layerAxeShadow.Show();
						DisableAt(DisablingTime);
					}
				};
				m_animBigGear.Play();
				PlaySound("11/11_zoom_water_wheel_big_gear");
			}
			else
			{
				m_animBigGear.Hide();
				m_layerBigWheelPlayed.Show();
				m_layerCenterWheelStoped.Hide();
				m_layerCentralWheelPlayed.Show();
			}
		}, "11_zoom_water_wheel_on_apply_wheel_zone_1", false);
		Task task2 = AddApplyToolTask("12_cogwheel_2", m_zoneApplyWheel, delegate(Task task)
		{
			if (!task.complete)
			{
				m_animSmallGear.onFinish += delegate(CompositionSequence anim)
				{
					// Mirrors the big-gear handler and also shows the big-gear layers, so the
					// final state is the same whichever cogwheel goes in last.
					if (Tools.AlreadyBeenUsed("11_cogwheel_1"))
					{
						m_animBigGear.Hide();
						anim.Hide();
						m_layerBigWheelPlayed.Show();
						m_layerCenterWheelStoped.Hide();
						m_layerCentralWheelPlayed.Show();
						m_layerSmallWheelPlayed.Show();
						m_layerAxe.Show();
						m_layerAxeOver.Show();
						m_layerAxeOverShadow.Show();
						m_layerAxeShadow.Show();
						DisableAt(DisablingTime);
					}
				};
				m_animSmallGear.Play();
				PlaySound("11/11_zoom_water_wheel_small_gear");
			}
			else
			{
				m_animSmallGear.Rewind();
				m_animSmallGear.Rewind(true);
			}
		}, "11_zoom_water_wheel_on_apply_wheel_zone_2", false);
		// Fires once both tasks are complete; hiding the shared zone stops further tool drops on
		// it.
		MakeCompositeTask(task1.name + task2.name, task1, task2).onComplete += delegate
		{
			m_zoneApplyWheel.Hide();
			DisableWithoutClosing();
		};
	}
}
