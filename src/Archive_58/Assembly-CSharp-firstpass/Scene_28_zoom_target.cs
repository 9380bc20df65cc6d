/*
 * Runs a one-time view zoom. The first click disables the scene without closing it, adds a journal
 * page, sets the inscription flag and plays the paper animation; after that the note flies and the
 * scene disables. On replay the animation is rewound.
 */
using System;
using UnityEngine;

public class Scene_28_zoom_target : ZoomSceneTall
{
	public const string GS_INSCRIPTION_SHOWED = "28_zoom_target_inscription_showed";

	[SerializeField]
	private ActiveZone m_zoneView;

	[SerializeField]
	private CompositionSequence m_animPaperMushroom;

	public override void Awake()
	{
		base.Awake();
		m_note.Hide();
		// The note's global position is offset by PositionShift once, here in Awake.
		m_note.globalPos -= PositionShift;
	}

	public override void Start()
	{
		base.Start();
		m_animPaperMushroom.Stop();
		AddTriggerTask(m_zoneView, delegate(Task task)
		{
			m_zoneView.Hide();
			if (!task.complete)
			{
				DisableWithoutClosing();
				Screen.AddPageToJournal("chapter_04/28_zoom_target_note");
				GameState.Set("28_zoom_target_inscription_showed", true);
				PlayAnimWithSound(m_animPaperMushroom, m_sounds["paper_mushroom"], false).onFinish += delegate
				{
					m_note.Show();
					m_noteWasVisible = true;
					m_note.OnFinishFly += delegate
					{
						Disable();
					};
				};
			}
			else
			{
				m_animPaperMushroom.Rewind(false);
				m_animPaperMushroom.Rewind(true);
			}
		}, Cursor.Type.HandAnimated);
	}
}
