/*
 * Handles a close-up holding a note and tweezers, with the tweezers zone hidden until the note
 * zone is clicked. Finding the note sets a GameState flag and flies the note out, while taking the
 * tweezers plays an animation and adds the item. The scene disables itself only once both the flag
 * is set and the tweezers are held, and the check runs from whichever of the two finishes last.
 */
using System;
using UnityEngine;

public class Scene_07_zoom_window : ZoomSceneTall
{
	[SerializeField]
	private ActiveZone m_zoneFindNote;

	[SerializeField]
	private ActiveZone m_zoneFindTweezers;

	[SerializeField]
	private CompositionSequence m_animTakeTweezers;

	[SerializeField]
	private Sprite m_layerRoll;

	public const string GS_HO_NOTE_FOUND = "07_zoom_window_ho_note_found";

	public override void Awake()
	{
		base.Awake();
		m_animTakeTweezers.Stop();
		m_note.Hide();
		// Shifts the note by PositionShift before it is faded in.
		m_note.globalPos -= PositionShift;
		m_zoneFindTweezers.Hide();
	}

	public override void Start()
	{
		base.Start();
		AddTriggerTask(m_zoneFindTweezers, delegate(Task task)
		{
			m_zoneFindTweezers.Hide();
			if (!task.complete)
			{
				isNeededVisit = true;
				PlaySound("07/07_zoom_window_take_tweezers_x264");
				// The take animation removes itself when done, and the tool screen opens from its
				// onFinish.
				m_animTakeTweezers.destroysOnEnd = true;
				m_animTakeTweezers.onFinish += delegate
				{
					ToolFoundScreen.Show(Tools.Add("07_tweezers"), delegate
					{
						if (GameState.Has("07_zoom_window_ho_note_found"))
						{
							DisableAt(ZoomScene.DisablingTime);
						}
					});
					isNeededVisit = false;
				};
				m_animTakeTweezers.Play();
			}
			else
			{
				m_animTakeTweezers.Destroy();
				if (!Tools.Have("07_tweezers"))
				{
					ToolFoundScreen.Show(Tools.Add("07_tweezers"), delegate
					{
						if (GameState.Has("07_zoom_window_ho_note_found"))
						{
							DisableAt(ZoomScene.DisablingTime);
						}
					});
					isNeededVisit = false;
				}
				else if (GameState.Has("07_zoom_window_ho_note_found"))
				{
					DisableAt(ZoomScene.DisablingTime);
				}
			}
		}, Cursor.Type.HandAnimated);
		AddTriggerTask(m_zoneFindNote, delegate(Task task)
		{
			m_layerRoll.Destroy();
			m_zoneFindNote.Hide();
			m_zoneFindTweezers.Show();
			if (!task.complete)
			{
				GameState.Set("07_zoom_window_ho_note_found");
				m_note.OnFinishFly += delegate
				{
					// Disables the scene right after the note's flight if the tweezers were
					// already taken.
					if (Tools.Have("07_tweezers") && m_note.Screen != null)
					{
						Disable();
					}
				};
				m_note.ShowAndFadeIn();
				m_noteWasVisible = true;
			}
			else if (Tools.Have("07_tweezers"))
			{
				DisableAt(ZoomScene.DisablingTime);
			}
		}, Cursor.Type.HandAnimated);
	}
}
