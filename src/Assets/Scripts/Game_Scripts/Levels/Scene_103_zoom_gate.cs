/*
 * Runs the gate zoom. Applying the denture plays the nail-pulling animation, then gives the
 * 103_nail tool and disables the zoom. The courtyard reacts later when that nail is used.
 */
using UnityEngine;

public class Scene_103_zoom_gate : ZoomSceneWide {
  [SerializeField] private ActiveZone m_zoneApplyDenture;
  [SerializeField] private ActiveZone m_zoneNote;
  [SerializeField] private CompositionSequence m_animPullNail;
  [SerializeField] private LocalizedText m_text;
	
	public override void Awake() {
		base.Awake();
		m_animPullNail.Stop();
	}
	
	public override void Start() {
		base.Start();

    m_text.ShoudAutoAlign(true);
    m_text.Autoalign();

		ShowTipOnClick(m_zoneNote, "103_zoom_gate_on_note_click");
		AddApplyToolTask("102_denture", m_zoneApplyDenture, (task) => {
			m_zoneApplyDenture.Hide();
			if (!task.complete) {
				// Marks the scene as still needing a visit until the nail is handed out.
				isNeededVisit = true;
				PlayAnimWithSound(m_animPullNail, "103/zoom_34_date_pull_out_nail")
					.onFinish += (anim) => TryToAddTool();
			} else {
				TryToAddTool();
			}
		}, "103_zoom_gate_on_teeth_applying_zone");
	}
	
	private void TryToAddTool() {
		m_animPullNail.Hide();
		// Prevents adding the nail twice, for example when the completed task is restored on a
		// later visit.
		if (!Tools.Have("103_nail")) {
			ToolFoundScreen.Show(Tools.Add("103_nail"), (findFinish) => DisableAt(DisablingTime));
			isNeededVisit = false;
		}
	}

    protected override void FirstVisit(Scene scene) {
        base.FirstVisit(scene);
        Screen.AddPageToJournal("chapter_05/103_zoom_gate_note");
    }
}
