/*
 * Runs the boat zoom as a chain of tool tasks: the cork reveals the scoop zone, the scoop reveals
 * the candle zone, the candle reveals the ring, and finding the ring closes the zoom through
 * OnToolFoundFinish. Each apply callback has two branches. A first use blocks input and plays its
 * animation, while an already completed task jumps straight to the end state by destroying idle
 * animations or rewinding sequences to their full duration. isNeededVisit is raised at the candle
 * step and cleared when the ring is found.
 */
using Actions;
using UnityEngine;

public class Scene_04_zoom_boat : ZoomSceneWide {
	[SerializeField]
	private ActiveZone m_zoneApplyCandle;
	
	[SerializeField]
	private ActiveZone m_zoneApplyCork;
	
	[SerializeField]
	private ActiveZone m_zoneApplyScoop;
	
	[SerializeField]
	private ActiveZone m_zoneFindRing;
	
	[SerializeField]
	private Sprite m_layerRing;
	
	[SerializeField]
	private Sprite m_layerCorkInWax;
	
	[SerializeField]
	private Sprite m_layerCorkNormal;
	
	[SerializeField]
	private Sprite m_layerRingReflection;
	
	[SerializeField]
	private CompositionSequence m_animWaterIdle;
	
	[SerializeField]
	private CompositionSequence m_animCandleUsing;
	
	[SerializeField]
	private CompositionSequence m_animCorkApplying;

	[SerializeField]
	private CompositionSequence m_animWaterOutFlow;
	
	[SerializeField]
	private CompositionSequence m_animBubblesIdle;
	
	[SerializeField]
	private CompositionSequence m_animWaterGlow;
	
	[SerializeField]
	private CompositionSequence m_animWaterLeak;
	
	public override void Awake() {
		base.Awake();
		m_animCandleUsing.StopAndHide();
		m_animCorkApplying.StopAndHide();
		m_animWaterOutFlow.StopAndHide();
		m_animWaterLeak.StopAndHide();
		m_zoneApplyCandle.Hide();
		m_zoneApplyScoop.Hide();
		m_zoneFindRing.Hide();
		m_animCandleUsing.StopAndHide();
		m_layerCorkInWax.Hide();
		m_layerCorkNormal.Hide();
	}

	public override void Start() {
		base.Start();
		PlaySound("04/04_zoom_boat_1", true);
		PlaySound("04/04_zoom_boat_bubbles", true);
		
		AddApplyToolTask("03_cork", m_zoneApplyCork, (task) => {
			m_zoneApplyCork.Hide();
			m_zoneApplyScoop.Show();
			if (!task.complete) {
				m_inputBlocker.Show();
				m_animCorkApplying.destroysOnEnd = true;
				m_animCorkApplying.onFinish += (anim) => {
					m_layerCorkNormal.Detach();
					// applying should be on bottom layer
					m_layerCorkNormal.AttachTo(this);
					m_layerCorkNormal.Show();
					m_inputBlocker.Hide();
					StopSound("04/04_zoom_boat_bubbles");
				};
				PlaySound("04/04_zoom_boat_cork", false);
				m_animCorkApplying.ShowAndPlay();
				
				// About 0.75 into the cork animation, the idle water and bubbles fade out.
				AddTimer(0.75f, (t) => {
					m_animBubblesIdle.FadeOutAndHide();
					m_animWaterIdle.FadeOutAndHide();
				});
				
				
			} else {
				StopSound("04/04_zoom_boat_bubbles");
				m_animBubblesIdle.Destroy();
				m_animWaterIdle.Destroy();
				m_layerCorkNormal.Detach();
				// applying should be on bottom layer
				m_layerCorkNormal.AttachTo(this);
				m_layerCorkNormal.Show();
				m_animCorkApplying.Destroy();
			}
		}, "04_on_water_click_in_zoom_boat").onWrongTool = (task) => {
			if (GenericPanel<InventoryPanel>.instance.activeTool.name == "03_scoop") {
				ShowTip("04_on_water_click_with_scoop_in_zoom_boat");
			} else {
				ShowTip("wrong_tool_1");
			}
		};

		AddApplyToolTask("03_scoop", m_zoneApplyScoop, (task) => {
			m_layerCorkNormal.Destroy();
			m_zoneApplyScoop.Hide();
			m_zoneApplyCandle.Show();
			if (!task.complete) {
				m_inputBlocker.Show();
				// The leak starts invisible and fades in over the second half of the outflow: with
				// a 2-second outflow, it waits 1 and fades for 1.
				m_animWaterLeak.opacity = 0f;
				m_animWaterLeak.ShowAndPlay();
				m_animWaterLeak.RunAction(Sequence.Create(Nop.Create(m_animWaterOutFlow.duration / 2f), Actions.FadeIn.Create(m_animWaterOutFlow.duration / 2f)));
				m_animWaterGlow.Destroy();
				m_animWaterOutFlow.onFinish += (anim) => {
					m_inputBlocker.Hide();
					StopSound("04/04_zoom_boat_1");
					PlaySound("04/04_zoom_boat", true);
				};
				m_animWaterOutFlow.ShowAndPlay();
				PlaySound("04/04_zoom_boat_2", false);
				
			} else {
				StopSound("04/04_zoom_boat_1");
				PlaySound("04/04_zoom_boat", true);
				m_animWaterOutFlow.Show();
				// Rewinding to the full duration shows the outflow's final frame without playing
				// it.
				m_animWaterOutFlow.Rewind(m_animWaterOutFlow.duration);
				m_animWaterLeak.ShowAndPlay();
				m_animWaterGlow.Destroy();
			}
		}, "04_on_water_click_closed_hole");

		AddApplyToolTask("04_candle", m_zoneApplyCandle, (task) => {
			isNeededVisit = true;
			m_zoneApplyCandle.Hide();
			if (!task.complete) {
				GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);
				if (m_zoneApplyCandle != null) {
					// Plain assignment replaces any earlier onFinish handler rather than adding
					// one.
					m_animCandleUsing.onFinish = (a) => {
						m_animWaterLeak.Stop();
						StopSound("04/04_zoom_boat");
						ShowTip("04_ring_fall_in_boat");
						m_zoneFindRing.Show();
					};
					// The leak fades out over the candle animation's own duration, so both end
					// together.
					m_animWaterLeak.RunAction(Actions.FadeOut.Create(m_animCandleUsing.duration));
					m_animCandleUsing.ShowAndPlay();
					PlaySound("04/04_zoom_boat_3", false);
					// The ring sound is delayed 3.267 after the candle animation starts.
					AddTimer(3.267f, (t) => {
						PlaySound(m_sounds["ring"], false);
					});
				}
			} else {
				m_animWaterLeak.StopAndHide();
				StopSound("04/04_zoom_boat");
				m_animCandleUsing.Rewind(m_animCandleUsing.duration);
				m_layerCorkInWax.Show();
				m_layerRing.Show();
				m_zoneFindRing.Show();
				m_zoneApplyCandle.Hide();
			}
		}, "04_on_boat_click_without_water", true);

		// Finding the ring clears isNeededVisit, removes its reflection and adds a journal page.
		AddFindToolTask("04_ring", m_layerRing.gameObject, m_zoneFindRing, (task) => {
			isNeededVisit = false;
			m_layerRingReflection.Destroy();
			Screen.AddPageToJournal("chapter_01/04_catacombs_note");
		});
	}

	protected override void OnToolFoundFinish(Tool tool) {
		base.OnToolFoundFinish(tool);
		// Only the ring closes the zoom, and only after its tool-found screen finishes.
		if (tool.name == "04_ring") {
			DisableAt(ZoomScene.DisablingTime);
		}
	}

}
