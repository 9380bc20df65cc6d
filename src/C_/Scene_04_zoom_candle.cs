/*
 * Runs the candle zoom, where applying 04_spatula yields 04_candle. A first use plays the removal
 * animation, then adds the candle and closes the zoom once the tool-found screen finishes. A
 * completed task without the candle in hand grants it immediately; otherwise the zoom just closes.
 */
using UnityEngine;

public class Scene_04_zoom_candle : ZoomSceneRound {
	[SerializeField]
	private ActiveZone m_zoneApplySpoon;
	
	[SerializeField]
	private CompositionSequence m_animCandleIdle;
	
	[SerializeField]
	private CompositionSequence m_animCandleRemoving;
	
	public override void Awake() {
		base.Awake();
		m_animCandleRemoving.StopAndHide();
	}
	
	public override void Start() {
		base.Start();
		PlaySound("04/04_zoom_candel", true);
		AddApplyToolTask("04_spatula", m_zoneApplySpoon, (task) => {
			m_zoneApplySpoon.Hide();
			if (!task.complete) {
				isNeededVisit = true;

				m_animCandleIdle.Destroy();
				m_animCandleRemoving.onFinish += (a) => {
					ToolFoundScreen.Show(Tools.Add("04_candle"), (tfs) => {
						DisableAt(ZoomScene.DisablingTime);
					});
					// The zoom is disabled at once but closed only from the tool-found callback.
					DisableWithoutClosing();
					isNeededVisit = false;
				};
				PlaySound("04/04_zoom_candel_1", false);
				m_animCandleRemoving.ShowAndPlay();
				
			} else if (!Tools.Have("04_candle")) {
				m_animCandleRemoving.Destroy();
				m_animCandleIdle.Destroy();
				ToolFoundScreen.Show(Tools.Add("04_candle"), (tfs) => {
					DisableAt(ZoomScene.DisablingTime);
				});
				DisableWithoutClosing();
				isNeededVisit = false;
			} else {
				DisableAt(ZoomScene.DisablingTime);
				isNeededVisit = false;
			}
		}, "04_on_candle_click");
	}
}
