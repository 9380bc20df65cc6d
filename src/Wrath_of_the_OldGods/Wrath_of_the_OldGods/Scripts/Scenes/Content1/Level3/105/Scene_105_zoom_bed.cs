/*
 * Runs the bed zoom as a chain of triggers: move pillow, three rope steps, find the sheets, then
 * take the note. Each handler hides its own zone and shows the next, so the steps run strictly in
 * order. The rope steps swap sheet layers to show the rope growing. The third step reveals the
 * sheet layer that the find task collects. The note step adds a journal page, shows the flying
 * note, and disables the zoom when the flight ends.
 */
using UnityEngine;
using System;

public class Scene_105_zoom_bed : ZoomSceneWide 
{
	public const string GS_PILLOW_MOVED					= "105_zoom_bed_pillow_moved"		;
	public const string GS_ROPE_READY_STAGE_1			= "105_zoom_bed_rope_ready_stage_1"	;
	public const string GS_ROPE_READY_STAGE_2			= "105_zoom_bed_rope_ready_stage_2"	;
	public const string GS_ROPE_READY_STAGE_3			= "105_zoom_bed_rope_ready_stage_3"	;
	public const string GS_NOTE_FOUND					= "105_zoom_bed_note_found"			;

	[SerializeField] ActiveZone m_zoneFindSheets			= null;
	[SerializeField] ActiveZone m_zoneTriggerCreateRope1	= null;
	[SerializeField] ActiveZone m_zoneTriggerCreateRope2	= null;
	[SerializeField] ActiveZone m_zoneTriggerCreateRope3	= null;
	[SerializeField] ActiveZone m_zoneTriggerMovePillow		= null;
	[SerializeField] ActiveZone m_zoneTriggerNote			= null;

	[SerializeField] CompositionSequence m_animationPillow	= null;

	[SerializeField] Sprite m_layerPaper				= null;
	[SerializeField] Sprite m_layerPillow				= null;
	[SerializeField] Sprite m_layerRelatedSheet			= null;
	[SerializeField] Sprite m_layerRelatedSheet2		= null;
	[SerializeField] Sprite m_layerRelatedSheet3		= null;
	[SerializeField] Sprite m_layerSheet1				= null;	
	[SerializeField] Sprite m_layerSheet2				= null;	
	[SerializeField] Sprite m_layerSheet3				= null;
	[SerializeField] Sprite m_layerSheet4				= null;
	
	public override void Awake()
	{
		base.Awake();

		// The note stays hidden until the note trigger, so it is only shown when the player
		// reaches that step.
		m_note					.Hide();

		m_layerRelatedSheet			.Hide();
		m_layerRelatedSheet2		.Hide();
		m_layerRelatedSheet3		.Hide();

		m_zoneFindSheets			.Hide();
		m_zoneTriggerCreateRope1	.Hide();
		m_zoneTriggerCreateRope2	.Hide();
		m_zoneTriggerCreateRope3	.Hide();
		m_zoneTriggerNote			.Hide();

		m_animationPillow			.Stop();
    }

	public override void Start()
	{
		base.Start();

		AddTriggerTask(m_zoneTriggerMovePillow, task =>
		{
			m_zoneTriggerMovePillow	.Hide()							;
			m_layerPillow			.Hide()							;
			m_zoneTriggerCreateRope1.Show()							;

			if (!task.complete)
			{
				GameState				.Set(GS_PILLOW_MOVED)		;

				m_inputBlocker.Show();

				PlayAnimWithSound(m_animationPillow, "105/lok_36_zoom_bed_pillow")
					.onFinish += finish =>
					{ 
						ShowTip ("105_zoom_bed_on_pillow_moved");
						m_inputBlocker.Hide();
					};
			}
			else
			{
				m_animationPillow.Rewind();
			}
		},
		Cursor.Type.HandAnimated);


		AddTriggerTask(m_zoneTriggerCreateRope1, task =>
		{
			m_zoneTriggerCreateRope1.Hide()							;
			m_zoneTriggerCreateRope2.Show()							;
			// In stage 1, sheets 1 and 2 are replaced by related sheet 3. In stage 2, sheet 3 and
			// related sheet 3 give way to related sheet 2. In stage 3, sheet 4 and related sheet 2
			// give way to related sheet.
			m_layerSheet1			.Hide()							;
			m_layerSheet2			.Hide()							;
			m_layerRelatedSheet3	.Show()							;

			if (!task.complete)
			{
				// All three rope steps play the same create_rope entry from m_sounds.
				PlaySound				(m_sounds["create_rope"])	;
				GameState				.Set(GS_ROPE_READY_STAGE_1)	;
			}
			else
			{
			}
		},
		Cursor.Type.HandAnimated);

		AddTriggerTask(m_zoneTriggerCreateRope2, task =>
		{
			m_zoneTriggerCreateRope2.	Hide()						;
			m_zoneTriggerCreateRope3.	Show()						;
			m_layerSheet3			.	Hide()						;
			m_layerRelatedSheet3	.	Hide()						;
			m_layerRelatedSheet2	.	Show()						;

			if (!task.complete)
			{
				PlaySound				(m_sounds["create_rope"])	;
				GameState				.Set(GS_ROPE_READY_STAGE_2)	;
			}
			else
			{
			}
		},
		Cursor.Type.HandAnimated);

		AddTriggerTask(m_zoneTriggerCreateRope3, task =>
		{
			m_zoneTriggerCreateRope3.	Hide()						;
			m_zoneFindSheets		.	Show()						;
			m_layerSheet4			.	Hide()						;
			m_layerRelatedSheet2	.	Hide()						;
			m_layerRelatedSheet		.	Show()						;

			if (!task.complete)
			{
				PlaySound				(m_sounds["create_rope"])	;
				GameState				.Set(GS_ROPE_READY_STAGE_3)	;
			}
			else
			{
			}

		},
		Cursor.Type.HandAnimated);

		AddFindToolTask (
			"105_sheets"		, 
			m_layerRelatedSheet	.gameObject	, 
			m_zoneFindSheets	, 
			task =>
			{
				m_zoneTriggerNote.Show();
			}
		);           		

		AddTriggerTask(m_zoneTriggerNote, task =>
		{
			m_zoneTriggerNote.Hide()						;
			m_layerPaper     .Hide()						;

			if (!task.complete)
			{
				// IsDisabling is set and Disable is hooked to OnFinishFly, so the zoom shuts only
				// after the note has finished flying.
				IsDisabling = true;
				GameState.Set(GS_NOTE_FOUND)				;
				Screen.AddPageToJournal("chapter_05/105_zoom_bed_note");
				m_note							.Show()						;
				m_noteWasVisible = true;
				m_note.OnFinishFly += Disable;
			}
			else
			{
				// When restored after the note, nothing is left to do, so the zoom only disables.
				DisableAt(ZoomScene.DisablingTime);
			}
		},
		Cursor.Type.HandAnimated);
	}
}
