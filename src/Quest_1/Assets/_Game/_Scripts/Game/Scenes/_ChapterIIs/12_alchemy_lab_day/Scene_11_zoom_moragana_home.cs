/*
 * Runs the zoom of Morgana's home. Using the scissors on the roses plays the flower animation and
 * gives the roses tool; it also reveals two zones, a card and a hidden gem. Taking the card adds a
 * journal page, sets GS_NOTE_FOUND and shows the note. The card and gem tasks are joined in
 * m_composite, and the zoom closes only after both are done, whichever one finishes last.
 */
using System;
using UnityEngine;
		
public class Scene_11_zoom_moragana_home : ZoomSceneWide
{
	public const string GS_NOTE_FOUND = "11_zoom_morgana_home_note_found";
	
	[SerializeField] private ActiveZone m_zoneApplyScissor;
	[SerializeField] private ActiveZone m_zoneFindStone;
	[SerializeField] private ActiveZone m_zoneTakeCard;

	[SerializeField] private Sprite m_layerCard;
	[SerializeField] private Sprite m_layerCardMask;
	[SerializeField] private Sprite m_layerStone;
	
	[SerializeField] private CompositionSequence m_animFlowers;
	
	/// <summary>
	/// Created at the end of Start, after the callbacks that read it are registered. The
	/// note-flight handler reads it only when the flight ends, so it is already assigned by then.
	/// </summary>
	private Task m_composite;
	
	public override void Awake()
	{
		base.Awake();
		
		m_zoneFindStone.Hide();
		m_animFlowers.Stop();
		m_zoneTakeCard.Hide();
		
		m_note.Hide();
		m_note.globalPos -= PositionShift;
	}
		
	public override void Start()
	{
		base.Start();
		
		AddApplyToolTask("10_scissor", m_zoneApplyScissor, task =>
		{
			m_zoneApplyScissor.Hide();
			m_zoneFindStone.Show();
			m_zoneTakeCard.Show();
			
			if (!task.complete)
			{
				// Stays true until TryToAddTool hands out the roses, so the scene stays marked for
				// a visit while the animation is still running.
				isNeededVisit = true;
				
				// Blocks input for the length of the flower animation, so the zones just shown
				// cannot be clicked before it ends.
				m_inputBlocker.Show();
				PlayAnimWithSound(m_animFlowers, "11/11_zoom_morgana_home_flowers").onFinish += action =>
				{
					m_inputBlocker.Hide();
					TryToAddTool();
				};
			}
			else
			{
				// If the task is already complete, the animation jumps straight to its end frame
				// with no sound, and the tool is still offered.
				m_animFlowers.Rewind(immediately: true);
				TryToAddTool();
			}
		},
		"11_zoom_morgana_home_roses");
		
		var card = AddTriggerTask(m_zoneTakeCard, task =>
		{
			if (!task.complete)
			{
				Screen.AddPageToJournal("chapter_04/11_zoom_morgana_home_note");
				
				m_zoneTakeCard.Hide();
				
				m_layerCard.Hide();
				m_layerCardMask.Hide();
				
				GameState.Set(GS_NOTE_FOUND);
				
				m_note.Show();
				m_noteWasVisible = true;
				
				DisableWithoutClosing();
				
				// The zoom closes here only if the gem is already found. Otherwise the gem task's
				// own callback closes it.
				m_note.OnFinishFly += () =>
				{
					if (m_note.Screen != null && m_composite.complete)
						Disable();
				};
			}
		}, Cursor.Type.HandAnimated);
		
		var stone = AddFindGemTask("11_morgana_gem", m_layerStone.gameObject, m_zoneFindStone, task =>
		{
			// This covers the gem being found after the card. The reverse order is handled by the
			// note-flight check on m_composite.
			if (!task.complete && card.complete)
				DisableAt(DisablingTime);
		});
		
		m_composite = MakeCompositeTask(card.name + stone.name, card, stone);
	}
	
	private void TryToAddTool()
	{
		// The Tools.Have guard stops the roses from being added twice when this runs again on a
		// later pass through the apply callback.
		if (!Tools.Have("11_roses"))
		{
			ToolFoundScreen.Show(Tools.Add("11_roses"));
			isNeededVisit = false;
		}
	}
}
