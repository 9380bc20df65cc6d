/*
 * Zoom on the footpath where taking the cylinder reveals a paper zone, and taking the paper flies
 * a note to the journal and then disables the zoom. The note starts hidden and moved by
 * PositionShift, and a woodlouse animation plays at random.
 */
using UnityEngine;


public class Scene_31_zoom_footpath : ZoomSceneWide
{
	[SerializeField] private ActiveZone m_zoneTakeCylinder;
	[SerializeField] private ActiveZone m_zoneTakePaper;

	[SerializeField] private CompositionSequence m_animWoodlouse;

	[SerializeField] private Sprite m_layerCylinder;
	[SerializeField] private Sprite m_layerNote;

	#region Mono
	public override void Awake()
	{
		base.Awake();
		m_note.Hide();
		m_note.globalPos -= PositionShift;

		m_zoneTakePaper.Hide();

		PlayRandomAnimation(m_animWoodlouse, string.Empty, 0f, 10f, 3f);
	}

	public override void Start()
	{
		base.Start();

		AddFindToolTask("31_cylinder", m_layerCylinder.gameObject, m_zoneTakeCylinder, delegate(Task task)
		{
			m_zoneTakePaper.Show();
		});

		AddTriggerTask(m_zoneTakePaper, delegate(Task task)
		{
			m_zoneTakePaper.Hide();
			m_layerNote.Hide();

			// Replaying an already complete task only hides the layers; the flying note, the
			// disable and the journal page happen only the first time.
			if (!task.complete)
			{
				m_note.Show();
				m_noteWasVisible = true;

				// The zoom is disabled without closing until the note lands; the null check skips
				// DisableAt if the scene object was destroyed before the flight ended.
				DisableWithoutClosing();
				m_note.OnFinishFly += delegate
				{
					if ((this) != null)
					{
						DisableAt(DisablingTime);
					}
				};
				Screen.AddPageToJournal("chapter_04/31_zoom_footpath_note");
			}
		}, Cursor.Type.HandAnimated);
	}

	protected override void FirstVisit(Scene scene)
	{
		base.FirstVisit(scene);
		ShowTip("31_zoom_footpath_on_first_visit");
	}
	#endregion
}
