/*
 * Door zoom with three skull sockets, each an apply-tool task. Each task plays its skull animation
 * and then, through onFinish, its latch animation. The three tasks form a composite. When all are
 * complete, it sets GS_DOOR_OPEN, which the house scene reads to play its door opening. The zoom
 * is then disabled without closing and closed after five seconds.
 */
using UnityEngine;

public class Scene_28_zoom_door : ZoomSceneTall
{
	public const string GS_DOOR_OPEN			= "28_zoom_door_door_open";
    public const string ZOOM_28_DOOR_COMPOSITION_TASK = "zoom_28_door_composition_task";

    [SerializeField] private ActiveZone			m_zoneApplyBearSkull;
	[SerializeField] private ActiveZone			m_zoneApplyGoatSkull;
	[SerializeField] private ActiveZone			m_zoneApplySomSkull;

	[SerializeField] private CompositionSequence 	m_animationApplyBear;
	[SerializeField] private CompositionSequence 	m_animationApplyBull;
	[SerializeField] private CompositionSequence 	m_animationApplySom;

	[SerializeField] private CompositionSequence 	m_animationLatchFirst;
	[SerializeField] private CompositionSequence 	m_animationLatchSecond;
	[SerializeField] private CompositionSequence 	m_animationLatchThird;

	public override void Awake()
	{
		base.Awake();

		m_animationApplyBear.Stop();
		m_animationApplyBull.Stop();
		m_animationApplySom.Stop();

		m_animationLatchFirst.Stop();
		m_animationLatchSecond.Stop();
		m_animationLatchThird.Stop();
	}
	
	public override void Start()
	{
		base.Start();

		ApplyToolTask taskApplySomSkull = AddApplyToolTask(
			"28_som_skull", 
			m_zoneApplySomSkull, 
			delegate(Task task) {
				m_zoneApplySomSkull.Hide();
				if (!task.complete) {
					PlayAnimWithSound(m_animationApplySom, m_sounds["apply_som"], false)
						.onFinish += delegate(CompositionSequence finish) {
							PlayAnimWithSound(m_animationLatchFirst, m_sounds["latch"], false);
					};
				} else {
					m_animationLatchFirst.Rewind(true);
					m_animationApplySom.Rewind();
					m_animationApplySom.Rewind(true);
				}
			}, "28_zoom_door_on_head_place_click"
		);

		ApplyToolTask taskApplyBearSkull = AddApplyToolTask(
			"29_bear_skull", 
			m_zoneApplyBearSkull, 
			delegate(Task task) {
				m_zoneApplyBearSkull.Hide();
				if (!task.complete) {

				PlayAnimWithSound(m_animationApplyBear, m_sounds["apply_bear"], false)
					.onFinish += delegate(CompositionSequence finish) {
						PlayAnimWithSound(m_animationLatchSecond, m_sounds["latch"], false);
					};
				} else {
					// Here the second latch is played rather than rewound.
					m_animationLatchSecond.Play();
					m_animationApplyBear.Rewind();
					m_animationApplyBear.Rewind(true);
				}
			}, "28_zoom_door_on_head_place_click");

		ApplyToolTask taskApplyBullSkull = AddApplyToolTask(
			"29_bull_skull", 
			m_zoneApplyGoatSkull, 
			delegate(Task task) {
				m_zoneApplyGoatSkull.Hide();

				if (!task.complete) {
					
					PlayAnimWithSound(m_animationApplyBull, m_sounds["apply_bull_head"], false)
						.onFinish += delegate(CompositionSequence finish) {
							PlayAnimWithSound(m_animationLatchThird, m_sounds["latch"], false);
						};
				} else {
					m_animationLatchThird.Rewind(true);
					m_animationApplyBull.Rewind();
					m_animationApplyBull.Rewind(true);
				}
			}, "28_zoom_door_on_head_place_click"
		);

		// onComplete fires once all three skull tasks are complete, whatever order they were done
		// in.
		MakeCompositeTask(ZOOM_28_DOOR_COMPOSITION_TASK, 
		   taskApplySomSkull, taskApplyBearSkull, taskApplyBullSkull)
			.onComplete = delegate(Task complete) {
				GameState.Set(GS_DOOR_OPEN);
				// The zoom is disabled at once but closed only after a five-second timer.
				DisableWithoutClosing();
				AddTimer(5f, delegate(Timer timer) {
					Close(m_closeButton);
				});
		};
	}
}
