/*
 * Runs the chest zoom. The pin trigger plays the opening animation and reveals the note trigger
 * and the pin find zone. The pin, note and gem tasks are also merged into a composite task. The
 * zoom is disabled once all three are done. This is checked in four places: the note handler, the
 * gem handler, the composite's onComplete and OnToolFoundFinish. Whichever action comes last
 * starts the disabling.
 */
using UnityEngine;
using System;

public class Scene_105_zoom_chest : ZoomSceneWide 
{
	public const string GS_PIN_OPENED	= "105_zoom_chest_pin_opened";
	public const string GS_NOTE_FOUND	= "105_zoom_chest_note_found";

	[SerializeField] ActiveZone m_zoneFindGem            = null;
	[SerializeField] ActiveZone m_zoneFindPin            = null;
	[SerializeField] ActiveZone m_zoneTriggerNote        = null;
	[SerializeField] ActiveZone m_zoneTriggerOpenPin 	 = null;

	[SerializeField] CompositionSequence m_animOpening   = null;

	[SerializeField] Sprite  m_layerStone                = null;
	[SerializeField] Sprite  m_layerPaper                = null;
	[SerializeField] Sprite  m_layerPin                      = null;

	private Task m_compositeTask;
	/// <summary>
	/// This field is assigned after the note task is registered. The note handler reads it when it
	/// runs, so the field must already be set by then.
	/// </summary>
	private Task gem;


	public override void Awake()
	{
		base.Awake();

		m_zoneFindPin    .Hide()    ;
		m_zoneTriggerNote.Hide()    ;
        m_animOpening    .Stop()    ;
        
        m_note.Hide();
        m_note.globalPos -= PositionShift;
	}

	public override void Start()
	{
		base.Start();
		
		AddTriggerTask(m_zoneTriggerOpenPin, task =>
		{
			m_zoneTriggerOpenPin.Hide();
			m_zoneTriggerNote.Show();
			m_zoneFindPin.Show();

			if (!task.complete)
			{
				GameState					.Set(GS_PIN_OPENED);
				
				m_inputBlocker.Show();

				PlayAnimWithSound(m_animOpening, "105/zoom_36_chest")
					.onFinish += anim =>
					{ 
						ShowTip("105_zoom_chest_on_pin_first_click");
						m_inputBlocker .Hide();
					};
			}
			else
			{
				m_animOpening.Rewind(false);
				m_animOpening.Rewind(true);
			}
		},
		Cursor.Type.HandAnimated);

		Task pin = AddFindToolTask("105_barrette", m_layerPin.gameObject, m_zoneFindPin, null);

		Task note = AddTriggerTask(m_zoneTriggerNote, task =>
		{
			m_zoneTriggerNote.Hide();
			m_layerPaper.Destroy();
		
			if (!task.complete)
			{
				GameState.Set(GS_NOTE_FOUND);
				
				// If the note is the last of the three, the zoom disables when the note's flight
				// ends; otherwise the note is only shown.
				if (pin.complete && gem.complete)
				{
					IsDisabling = true;
					m_note.OnFinishFly += Disable;
				}

				m_note.Show();
				m_noteWasVisible = true;				
			}
			else
			{
			}
		},
		Cursor.Type.HandAnimated);

		gem = AddFindGemTask("105_gem", m_layerStone.gameObject, m_zoneFindGem, task =>
		{
			// This covers the case where the gem is the last of the three to be found.
			if (note.complete && pin.complete)
			{
				Debug.Log("Gem");
				DisableAt(ZoomScene.DisablingTime);
			}
		});

		// The composite's name is the three task names joined together, and it completes only from
		// these three tasks.
		m_compositeTask = MakeCompositeTask(pin.name + note.name + gem.name, pin, note, gem);

		m_compositeTask.onComplete += task =>
		{
			if (task.complete)
			{
				Debug.Log("CompositionTask");
				DisableAt(ZoomScene.DisablingTime);
			}
		};
	}

	protected override void OnToolFoundFinish(Tool tool)
	{
		base.OnToolFoundFinish(tool);

		// After the pin or gem flight finishes, the zoom disables if all three tasks are already
		// complete.
		if (m_compositeTask.complete)
		{
			Debug.Log("OnToolFoundFinish");
			DisableAt(ZoomScene.DisablingTime);
		}
	}

	protected override void FirstVisit(Scene scene)
	{
		// On the first visit, a journal page is added and the chest tip is shown.
		base.FirstVisit(scene);

		Screen.AddPageToJournal	("chapter_05/105_zoom_chest_helme_note");
		ShowTip					("105_zoom_chest_on_first_visit");
	}
}
