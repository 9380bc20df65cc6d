/*
 * Minigame scene that opens with the inventory panel up so the green retort can be applied. The
 * apply callback hides the retort zone, reveals the mineral zone, swaps back to the minigame panel
 * and reports completion. A tool found afterward also reports completion.
 */
using UnityEngine;

public class Scene_12_mg_secret : MinigameScene {

	[SerializeField] private ActiveZone m_zoneApplyGreenRetort;
	[SerializeField] private ActiveZone m_zoneFindMineral1;


	public override void Awake() { base.Awake();
		m_returnLocationID = "12_alchemy_lab_day";
		m_zoneFindMineral1.Hide();
	}

	public override void Start() { base.Start();
		GenericPanel<MinigamePanel>.Hide();
		GenericPanel<InventoryPanel>.Show();

		AddApplyToolTask("12_green_retort", m_zoneApplyGreenRetort, delegate(Task task) {
			m_zoneApplyGreenRetort.Hide();
			m_zoneFindMineral1.Show();

			GenericPanel<MinigamePanel>.Show();
			GenericPanel<InventoryPanel>.Hide();

			OnComplete();
		}, false);
	}

	protected override void OnToolFoundFinish (Tool tool) { base.OnToolFoundFinish (tool);
		OnComplete ();
	}
}
