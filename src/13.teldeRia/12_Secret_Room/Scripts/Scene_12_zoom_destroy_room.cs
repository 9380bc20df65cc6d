/*
 * Zoom scene holding one findable item: Start registers the flask's find task, and the first visit
 * plays its animation with sound, blocking input until onFinish fires. Revisits rewind the
 * animation instead, and finding the tool schedules the scene to close.
 */
using UnityEngine;


public class Scene_12_zoom_destroy_room : ZoomSceneTall {

	[SerializeField] private ActiveZone m_zoneTakeFlask;
	[SerializeField] private CompositionSequence m_animFlask;


	public override void Start(){base.Start();
		AddFindToolTask("12_hallucinations_puder", m_animFlask.gameObject, m_zoneTakeFlask);
	}

	protected override void FirstVisit(Scene scene){ base.FirstVisit(scene);
		m_inputBlocker.Show();
		PlayAnimWithSound(m_animFlask, "12/12_destr_ledder").onFinish += delegate(CompositionSequence anim) {
			m_inputBlocker.Hide();
		};
	}

	protected override void Revisit(Scene scene){ base.Revisit(scene);
		m_animFlask.Rewind();
		m_animFlask.Rewind(true);
	}

	protected override void OnToolFoundFinish(Tool tool){ base.OnToolFoundFinish(tool);
		DisableAt(DisablingTime);
	}
}
