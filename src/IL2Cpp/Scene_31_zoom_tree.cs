/*
 * Zoom on the tree safe, built as a chain where each step unlocks the next: clearing root 1 shows
 * the cylinder zone, and applying the cylinder fits the button panel. Entering the code rotates
 * the handle, and clicking the handle opens the door, whose animation end calls Win to reveal the
 * spiral and the gem. Progress is kept in GameState flags that the stone-tree scene reads to draw
 * its layers, and a task callback that runs on an already complete task rewinds animations to
 * their end instead of playing them. The zoom disables itself once the gem, the spiral part and
 * the note are all collected.
 */
using System;

using UnityEngine;


public class Scene_31_zoom_tree : ZoomSceneTall
{
	private const int VALID_BTN_COUNT = 4;

	public const string GS_SAFE_OPEN          = "31_zoom_tree_safe_open";
	public const string GS_SPRING_PART_1_FOUND = "31_zoom_tree_spring_part_1_found";
	public const string GS_NOTE_FOUND         = "31_zoom_tree_note_found";

	public const string GS_ROOT_1_HIDDEN   = "31_stonetree_root_1_hidden";
	public const string GS_ROOT_2_HIDDEN   = "31_stonetree_root_2_hidden";
	public const string GS_ROOT_3_HIDDEN   = "31_stonetree_root_3_hidden";
	public const string GS_HANDLE_WAS_ROTATED = "31_zoom_tree_handle_rotated";

	[SerializeField] private ActiveZone m_zoneApplyCylinder;
	[SerializeField] private ActiveZone m_zoneTakeSpiral;
	[SerializeField] private ActiveZone m_zoneClearRoots1;
	[SerializeField] private ActiveZone m_zoneClearRoots2;
	[SerializeField] private ActiveZone m_zoneClearRoots3;
	[SerializeField] private ActiveZone m_zoneHandle;
	[SerializeField] private ActiveZone m_zoneFindGem;
	[SerializeField] private ActiveZone m_zoneFindNote;

	[SerializeField] private CompositionSequence m_animButton1;
	[SerializeField] private CompositionSequence m_animButton2;
	[SerializeField] private CompositionSequence m_animButton3;
	[SerializeField] private CompositionSequence m_animButton4;
	[SerializeField] private CompositionSequence m_animButton5;
	[SerializeField] private CompositionSequence m_animButton6;
	[SerializeField] private CompositionSequence m_animButton7;
	[SerializeField] private CompositionSequence m_animButton8;
	[SerializeField] private CompositionSequence m_animButtonSetup;
	[SerializeField] private CompositionSequence m_animHandle;
	[SerializeField] private CompositionSequence m_animOpenDoor;
	[SerializeField] private CompositionSequence m_animRoot1;
	[SerializeField] private CompositionSequence m_animRoot2;
	[SerializeField] private CompositionSequence m_animRoot3;

	[SerializeField] private Sprite m_layerButton4;
	[SerializeField] private Sprite m_layerDoor;
	[SerializeField] private Sprite m_layerKey;
	[SerializeField] private Sprite m_layerSpringStone;
	[SerializeField] private Sprite m_layerPaper;
	[SerializeField] private GameContainer m_springs;

	[SerializeField] private Scene_31_zoom_tree.Button[] m_buttons;

	/// <summary>
	/// Number of presses recorded in m_pressedButtons, from 0 to 4; ResetButtons sets it back to 0.
	/// </summary>
	private int m_lastIndex;

	/// <summary>
	/// The four buttons pressed so far, in order; CheckPass runs once all four slots are filled.
	/// </summary>
	private Scene_31_zoom_tree.Button[] m_pressedButtons = new Scene_31_zoom_tree.Button[4];

	public override void Awake()
	{
		base.Awake();

		m_zoneFindGem.Hide();
		m_zoneTakeSpiral.Hide();

		m_zoneHandle.cursor = Cursor.Type.HandAnimated;
		m_zoneHandle.Hide();
		m_zoneApplyCylinder.Hide();
		m_zoneFindNote.Hide();

		m_layerButton4.Hide();
		m_note.Hide();
		m_note.globalPos -= PositionShift;
	}

	public override void Start()
	{
		base.Start();

		// Win runs only when the door animation finishes, so the spiral and gem zones appear after
		// the door has opened.
		m_animOpenDoor.onFinish += delegate(CompositionSequence action)
		{
			Win();
		};
		m_animOpenDoor.StopAndHide();

		m_animHandle.onFinish += delegate(CompositionSequence action)
		{
			m_zoneHandle.Show();
		};
		m_animHandle.Stop();

		m_animButtonSetup.Stop();
		m_animButton8.Stop();
		m_animButton7.Stop();
		m_animButton6.Stop();
		m_animButton5.Stop();
		m_animButton4.Stop();
		m_animButton3.Stop();
		m_animButton2.Stop();
		m_animButton1.Stop();
		m_animRoot1.Stop();
		m_animRoot2.Stop();
		m_animRoot3.Stop();

		// The buttons stay unclickable until applying the cylinder calls RegisterButtons.
		Array.ForEach(m_buttons, delegate(Scene_31_zoom_tree.Button e)
		{
			e.zone.Hide();
		});

		// If the safe was opened on an earlier visit, the loot zones are shown here instead of
		// waiting for Win.
		if (GameState.Has(GS_SAFE_OPEN))
		{
			m_zoneTakeSpiral.Show();
			m_zoneFindGem.Show();
		}

		m_zoneClearRoots1.cursor = Cursor.Type.HandAnimated;
		// On first play the cylinder zone appears when the root 1 animation finishes; on replay
		// the animation is rewound to its end and the zone is shown at once. The flag lets the
		// stone-tree scene hide the matching root layer.
		AddTriggerTask(m_zoneClearRoots1, delegate(Task task)
		{
			if (!task.complete)
			{
				PlayAnimWithSound(m_animRoot1, m_sounds["root"], false).onFinish += delegate(CompositionSequence anim)
				{
					m_zoneApplyCylinder.Show();
				};
			}
			else
			{
				m_animRoot1.Rewind(true);
				m_zoneApplyCylinder.Show();
			}
			GameState.Set("31_stonetree_root_1_hidden");
			m_zoneClearRoots1.Hide();
		});

		m_zoneClearRoots2.cursor = Cursor.Type.HandAnimated;
		AddTriggerTask(m_zoneClearRoots2, delegate(Task task)
		{
			if (!task.complete)
			{
				PlayAnimWithSound(m_animRoot2, m_sounds["root"], false);
			}
			else
			{
				m_animRoot2.Rewind(true);
				m_zoneApplyCylinder.Show();
			}
			GameState.Set("31_stonetree_root_2_hidden");
			m_zoneClearRoots2.Hide();
		});

		m_zoneClearRoots3.cursor = Cursor.Type.HandAnimated;
		AddTriggerTask(m_zoneClearRoots3, delegate(Task task)
		{
			if (!task.complete)
			{
				PlayAnimWithSound(m_animRoot3, m_sounds["root"], false);
			}
			else
			{
				m_animRoot3.Rewind(true);
				m_zoneApplyCylinder.Show();
			}
			GameState.Set("31_stonetree_root_3_hidden");
			m_zoneClearRoots3.Hide();
		});

		AddApplyToolTask("31_cylinder", m_zoneApplyCylinder, delegate(Task task)
		{
			m_zoneApplyCylinder.Hide();

			if (!task.complete)
			{
				PlayAnimWithSound(m_animButtonSetup, m_sounds["button_setup"], false).onFinish += delegate(CompositionSequence action)
				{
					m_layerButton4.Show();
					m_animButtonSetup.Hide();
				};
			}
			else
			{
				m_animButtonSetup.Rewind(true);
			}

			// If the handle was rotated in an earlier session, code entry is skipped and the
			// handle is shown in its rotated pose; otherwise the buttons become clickable.
			if (!GameState.Has(GS_HANDLE_WAS_ROTATED))
			{
				RegisterButtons();
			}
			else
			{
				m_animHandle.Rewind(true);
				m_zoneHandle.Show();
			}
		}, "31_zoom_tree_on_safe_click_without_cylinder");

		// Opening the door hides the buttons, the door, the handle, the setup and the springs, and
		// shows the note zone; input is blocked only during the first-time door animation.
		AddTriggerTask(m_zoneHandle, delegate(Task task)
		{
			m_zoneHandle.Hide();
			m_zoneFindNote.Show();
			if (!task.complete)
			{
				m_inputBlocker.Show();
				PlayAnimWithSound(m_animOpenDoor, m_sounds["open_door"], false).onFinish += delegate(CompositionSequence anim)
				{
					m_inputBlocker.Hide();
				};
			}
			else
			{
				m_animOpenDoor.Rewind(true);
			}
			HideButtons();
			m_layerDoor.Hide();
			m_animHandle.Hide();
			m_animButtonSetup.Hide();
			m_springs.Hide();
		});

		// The spiral-part flag is set only on first completion, and TryToDisable requires it.
		AddFindToolTask("31_spiral#1", m_layerKey.gameObject, m_zoneTakeSpiral, delegate(Task task)
		{
			if (!task.complete)
			{
				GameState.Set(GS_SPRING_PART_1_FOUND);
			}
		});

		AddFindGemTask("31_gem", m_layerSpringStone.gameObject, m_zoneFindGem);

		AddTriggerTask(m_zoneFindNote, delegate(Task task)
		{
			m_zoneFindNote.Hide();
			m_layerPaper.Hide();

			if (!task.complete)
			{
				Screen.AddPageToJournal("chapter_04/31_ho_scroll_note");
				GameState.Set(GS_NOTE_FOUND);

				m_note.Show();
				m_noteWasVisible = true;
				// The disable check waits until the note finishes flying and is skipped if the
				// note is no longer on a screen.
				m_note.OnFinishFly += delegate()
				{
					if (m_note.Screen != null)
					{
						TryToDisable();
					}
				};
			}
			else
			{
				TryToDisable();
			}
		}, Cursor.Type.HandAnimated);
	}

	/// <summary>
	/// Every found tool, such as the gem or the spiral part, triggers a recheck of whether all
	/// three pickups are done.
	/// </summary>
	protected override void OnToolFoundFinish(Tool tool)
	{
		base.OnToolFoundFinish(tool);
		TryToDisable();
	}

	/// <summary>
	/// Disables only when the gem is held and both the spiral-part and note flags are set; any one
	/// missing keeps the zoom open.
	/// </summary>
	private void TryToDisable()
	{
		if (Tools.Have("31_gem") && GameState.Has(GS_SPRING_PART_1_FOUND) && GameState.Has(GS_NOTE_FOUND))
		{
			DisableAt(DisablingTime);
		}
	}

	/// <summary>
	/// Shows every button and wires its click through the localBtn copy, so each handler keeps its
	/// own button. It marks indexes 0, 1, 4 and 7 as the valid code, so m_buttons needs at least
	/// eight entries.
	/// </summary>
	private void RegisterButtons()
	{
		foreach (var btn in m_buttons)
		{
			Scene_31_zoom_tree.Button localBtn = btn;
			btn.zone.Show();
			btn.zone.cursor = Cursor.Type.HandAnimated;
			btn.zone.onMouseClick += delegate(MouseResponder responder)
			{
				OnButtonClick(localBtn);
			};
		}
		m_buttons[0].isValid = true;
		m_buttons[1].isValid = true;
		m_buttons[4].isValid = true;
		m_buttons[7].isValid = true;
	}

	private void HideButtons()
	{
		foreach (var btn in m_buttons)
		{
			btn.animation.Hide();
		}
	}

	/// <summary>
	/// A clicked zone is hidden, so a button cannot be pressed twice in one attempt, and presses
	/// past four are ignored. Example: pressing 0, 4, 2, 7 fills the slots, and CheckPass then
	/// fails on button 2 and resets.
	/// </summary>
	private void OnButtonClick(Scene_31_zoom_tree.Button btn)
	{
		PlaySound(m_sounds["light"], false);
		btn.zone.Hide();
		btn.animation.Play();

		if (m_lastIndex >= m_pressedButtons.Length)
		{
			return;
		}

		m_pressedButtons[m_lastIndex] = btn;
		m_lastIndex++;
		if (m_lastIndex >= m_pressedButtons.Length)
		{
			CheckPass();
		}
	}

	/// <summary>
	/// Pressed buttons are distinct and exactly four are valid, so passing means pressing 0, 1, 4
	/// and 7 in any order; even then, the attempt resets until 32_zoom_ray_cage_pass_showed is set.
	/// </summary>
	private void CheckPass()
	{
		bool allValid = true;
		foreach (var button in m_pressedButtons)
		{
			if (button == null || !button.isValid)
			{
				allValid = false;
				break;
			}
		}
		if (allValid && GameState.Has("32_zoom_ray_cage_pass_showed"))
		{
			PlayAnimWithSound(m_animHandle, m_sounds["handle"], false);
			GameState.Set(GS_HANDLE_WAS_ROTATED);

			ShowTip("31_zoom_tree_after_correct_password_entered");
		}
		else
		{
			ResetButtons();
		}
	}

	private void Win()
	{
		Array.ForEach(m_buttons, delegate(Scene_31_zoom_tree.Button e)
		{
			e.zone.Hide();
		});
		GameState.Set(GS_SAFE_OPEN, true);
		m_zoneFindGem.Show();
		m_zoneTakeSpiral.Show();
	}

	/// <summary>
	/// Clears the recorded presses so the next four clicks start a new attempt, and makes every
	/// button clickable again.
	/// </summary>
	private void ResetButtons()
	{
		m_lastIndex = 0;
		Array.Clear(m_pressedButtons, 0, 4);

		Array.ForEach(m_buttons, delegate(Scene_31_zoom_tree.Button e)
		{
			e.zone.Show();
		});

		ShowTip("31_zoom_tree_on_safe_door_click_without_password");
	}

	protected override void FirstVisit(Scene scene)
	{
		base.FirstVisit(scene);
		ShowTip("31_zoom_tree_on_first_visit");
	}

	/// <summary>
	/// After the cage pass was shown, hints the first valid button that is still visible in array
	/// order, moving on through 0, 1, 4 and 7 as each is pressed.
	/// </summary>
	public override Vector2? GlobalHintCandidate()
	{
		Vector2? pos = base.GlobalHintCandidate();
		if (!pos.HasValue && GameState.Has("32_zoom_ray_cage_pass_showed"))
		{
			foreach (var buttonScneneTree in m_buttons)
			{
				if (buttonScneneTree.isValid && buttonScneneTree.zone.visible)
				{
					pos = buttonScneneTree.zone.globalPos;
					break;
				}
			}
		}
		return pos;
	}

	/// <summary>
	/// Inspector data for each button; RegisterButtons sets isValid to true for the code buttons.
	/// </summary>
	[Serializable]
	private class Button
	{
		public bool isValid;
		public ActiveZone zone;
		public CompositionSequence animation;
	}
}
