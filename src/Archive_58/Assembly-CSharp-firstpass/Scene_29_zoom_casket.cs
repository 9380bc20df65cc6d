/*
 * Runs a zoom with three finds: the skull tool, a gem and a note, each recording its own
 * game-state flag. ZoomComplete is true once all three flags exist. The skull's found-screen
 * callback and the gem's callback check it and disable the zoom when it holds; the note checks it
 * only on first play. Replays rewind or skip the first-time effects.
 */
using System;
using UnityEngine;

public class Scene_29_zoom_casket : ZoomSceneWide
{
	public const string GS_TOOL_FOUND = "29_zoom_casket_tool_found";

	public const string GS_GEM_FOUND = "29_zoom_casket_gem_found";

	public const string GS_NOTE_FOUND = "29_zoom_casket_note_found";

	[SerializeField]
	private ActiveZone m_zoneFindGem;

	[SerializeField]
	private ActiveZone m_zoneFindNote;

	[SerializeField]
	private ActiveZone m_zoneTakeSkull;

	[SerializeField]
	private CompositionSequence m_animation_scull;

	[SerializeField]
	private Sprite m_layerStone;

	[SerializeField]
	private Sprite m_layerPaper;

	public bool ZoomComplete
	{
		get
		{
			return GameState.Has("29_zoom_casket_tool_found") && GameState.Has("29_zoom_casket_note_found") && GameState.Has("29_zoom_casket_gem_found");
		}
	}

	public override void Awake()
	{
		base.Awake();
		m_animation_scull.Stop();
		m_note.Hide();
		m_note.globalPos -= PositionShift;
	}

	public override void Start()
	{
		base.Start();
		AddTriggerTask(m_zoneTakeSkull, delegate(Task task1)
		{
			m_zoneTakeSkull.Hide();
			if (!task1.complete)
			{
				base.isNeededVisit = true;
				// The flag is set before the animation plays, so ZoomComplete can already count
				// the skull while the tool has not yet been added.
				GameState.Set("29_zoom_casket_tool_found");
				PlayAnimWithSound(m_animation_scull, m_sounds["scull"], false).onFinish += delegate
				{
					AddTool();
				};
			}
			else
			{
				m_animation_scull.Rewind(true);
				// On replay the skull is given only if it is not already held.
				if (!Tools.Have("29_bull_skull"))
				{
					AddTool();
				}
			}
		}, Cursor.Type.HandAnimated);
		AddFindGemTask("29_gem", m_layerStone.gameObject, m_zoneFindGem, delegate(Task task)
		{
			m_zoneFindGem.Hide();
			if (!task.complete)
			{
				GameState.Set("29_zoom_casket_gem_found");
			}
			// Also runs on replay, so a revisit with all three flags set disables the zoom.
			if (ZoomComplete)
			{
				DisableAt(ZoomScene.DisablingTime);
			}
		});
		AddTriggerTask(m_zoneFindNote, delegate(Task task)
		{
			// The paper layer is destroyed rather than hidden, on first play and on replay.
			m_layerPaper.Destroy();
			m_zoneFindNote.Hide();
			if (!task.complete)
			{
				GameState.Set("29_zoom_casket_note_found");
				m_note.Show();
				m_noteWasVisible = true;
				if (ZoomComplete)
				{
					m_note.OnFinishFly += delegate
					{
						// Disables only if the note still has a screen when its flight ends.
						if (m_note.Screen != null)
						{
							Disable();
						}
					};
				}
				Screen.AddPageToJournal("chapter_04/29_camouflage_note");
				DressingRoom.CurrentExample = "bush";
				// The current dressing-room character is switched to bush only once
				// 28_bastartd_home_ho_complete is set.
				if (GameState.Has("28_bastartd_home_ho_complete"))
				{
					GameState.Set("dressing_room_current_character", "bush");
				}
			}
		}, Cursor.Type.HandAnimated);
	}

	private void AddTool()
	{
		ToolFoundScreen.Show(Tools.Add("29_bull_skull"), delegate
		{
			if (ZoomComplete)
			{
				DisableAt(ZoomScene.DisablingTime);
			}
		});
		base.isNeededVisit = false;
	}

	protected override void FirstVisit(Scene scene)
	{
		base.FirstVisit(scene);
		ShowTip("29_zoom_casket_on_virst_visit");
	}
}
