/*
 * Zoom scene with two finds in a fixed order: Awake hides the receipt's take zone, and the ash
 * task's callback shows it again. Only finding the receipt closes the scene.
 */
using UnityEngine;

public class Scene_12_zoom_table : ZoomSceneTall {

	[SerializeField] private ActiveZone m_zoneTakeAsh;
	[SerializeField] private ActiveZone m_zoneTakeResiptGlu;

	[SerializeField] private Sprite m_layerAsh;
	[SerializeField] private Sprite m_layerPaper;

	public override void Awake(){base.Awake();
		m_zoneTakeResiptGlu.Hide();
	}

	public override void Start(){base.Start();
		AddFindToolTask("12_ash", m_layerAsh.gameObject, m_zoneTakeAsh, delegate(Task task) {
			m_zoneTakeResiptGlu.Show();
		});
		AddFindToolTask("12_resipt_glu", m_layerPaper.gameObject, m_zoneTakeResiptGlu, delegate(Task task) {
			// Once the receipt task is complete the scene closes; otherwise this callback adds the
			// table note page to the journal.
			if (task.complete) {
				Disable();
			} else {
				Screen.AddPageToJournal("chapter_04/12_zoom_table_note");  //Screen - это неверно, но другого метода попапа в журнал нет, а он нужен для интермьюта в конце
			}
		});
	}

	protected override void OnToolFoundFinish(Tool tool){ base.OnToolFoundFinish(tool);
		if (tool.name == "12_resipt_glu") {
			DisableAt(DisablingTime);
		}
	}
}
