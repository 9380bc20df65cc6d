/*
 * Runs the chest zoom with four tasks: picking up the note, taking the box, finding the gem and
 * finding the spatula. The box reveals the gem zone and starts the ray animations; the gem stops
 * the rays, reveals the spatula and may start a knowledge-box tutorial. All four are joined in a
 * composite task whose completion disables the zoom. TryToClose is called when the note finishes
 * flying or a tool-found screen ends, and closes the zoom only once that composite is complete.
 */
using System.Collections.Generic;
using UnityEngine;

public class Scene_04_zoom_chest : ZoomSceneWide {
	[SerializeField]
	private ActiveZone m_zoneFindGem;
	
	[SerializeField]
	private ActiveZone m_zoneFindSpatula;
	
	[SerializeField]
	private ActiveZone m_zoneNote;
	
	[SerializeField]
	private ActiveZone m_zoneTriggerBox;
	
	[SerializeField]
	private Sprite m_layerBox;
	
	[SerializeField]
	private Sprite m_layerFullBox;
	
	[SerializeField]
	private Sprite m_layerGem;
	
	[SerializeField]
	private Sprite m_layerScrollPaper;
	
	[SerializeField]
	private Sprite m_layerSpatula;

	public const string GS_NOTE_FOUND = "04_zoon_chest_note_found";
	
	[SerializeField]
	private CompositionSequence m_animRays1;
	
	[SerializeField]
	private CompositionSequence m_animRays2;
	
	[SerializeField]
	private CompositionSequence m_animRays3;

	private Task m_composit;

	private const string COMPOSITE_TASK_TOTAL_COMPLETE = "04_zoon_chest_complsite_task_total_complete";
	
	public override void Awake() {
		base.Awake();
		m_note.Hide();
		m_note.globalPos -= PositionShift;
		m_zoneFindGem.Hide();
		m_zoneFindSpatula.Hide();
		m_layerFullBox.Hide();
	}
	
	public override void Start() {
		base.Start();
		Task scrollFindTask = AddTriggerTask(m_zoneNote, (task) => {
			m_zoneNote.Hide();
			if (!task.complete) {
				Screen.AddPageToJournal("chapter_01/04_zoom_chest_note");
				m_note.Show();
				m_noteWasVisible = true;
				m_note.OnFinishFly += () => {
					// Closing is attempted only while the note still belongs to a screen.
					if (m_note.Screen != null) {
						TryToClose();
					}
				};
				GameState.Set(GS_NOTE_FOUND, true);
			}
			m_layerScrollPaper.Destroy();
		}, Cursor.Type.HandAnimated);
		
		Task boxTask = AddTriggerTask(m_zoneTriggerBox, (task) => {
			m_zoneTriggerBox.Hide();
			m_layerBox.Destroy();
			// The static flag makes the box fly to the panel only once. It travels to the left UI
			// edge at y -200, keeping its z, with input blocked until the flight callback runs.
			if (!IngamePanel.KnowledgeBoxFound) {
				m_layerFullBox.Show();
				m_inputBlocker.Show();
				ToolFoundScreen.FlyToPanel(m_layerFullBox, 1f, new Vector3(UI.leftSide, -200f, m_layerFullBox.transform.position.z), (tfs) => {
					m_inputBlocker.Hide();
				}, true, true, true);
				IngamePanel.KnowledgeBoxFound = true;
			}
			
			PlayRandomAnimationWithWait(m_animRays1, string.Empty, 0f, 2f, 5f, 2f);
			PlayRandomAnimationWithWait(m_animRays2, string.Empty, 0f, 1f, 5f, 2f);
			PlayRandomAnimationWithWait(m_animRays3, string.Empty, 0f, 1.5f, 5f, 2f);
			
			m_zoneFindGem.Show();
		}, Cursor.Type.HandAnimated);
		
		Task gemTask = AddFindGemTask("04_gem", m_layerGem.gameObject, m_zoneFindGem, (task) => {
			m_animRays1.gameObject.SetActive(false);
			m_animRays2.gameObject.SetActive(false);
			m_animRays3.gameObject.SetActive(false);
			m_zoneFindSpatula.Show();
			AddTutorial();
		});
		
		Task spatulaTask = AddFindToolTask("04_spatula", m_layerSpatula.gameObject, m_zoneFindSpatula);
		m_composit = MakeCompositeTask(COMPOSITE_TASK_TOTAL_COMPLETE, spatulaTask, scrollFindTask, boxTask, gemTask);
		m_composit.onComplete += (task) => {
			DisableWithoutClosing();
		};
		
	}
	
	private void TryToClose() {
		// If the note or a tool pickup finishes before all four tasks are done, the zoom stays
		// open.
		if (m_composit.complete) {
			DisableAt(ZoomScene.DisablingTime);
		}
	}
	
	protected override void OnToolFoundFinish(Tool tool) {
		base.OnToolFoundFinish(tool);
		// The Unity null check skips closing if this scene was already destroyed when the callback
		// arrives.
		if (this != null) {
			TryToClose();
		}
	}
	
	private void AddTutorial() {
		// The tutorial is skipped when it is already complete or when no ingame panel exists.
		if (Tutorial2.isComplete) {
			return;
		}
		Tutorial2 tutorial = Tutorial2.instance;
		if (IngamePanel.instance == null) {
			return;
		}
		tutorial.availablesResponders.Add(IngamePanel.instance.menuButton);
		Vector2 position = new Vector2(960, 400);
		
		var step = new Tutorial2Step {
			number = 15,
			actionText = "04_knowledge_box_action",
			text = "04_knowledge_box_text",
			position = position,
			scene = this,
			arrows = new List<Vector2> {{IngamePanel.instance.KnowladgeBoxPosition}},
			availableObjects = new HashSet<Tutorial2Step.TutorialActionObject>{new Tutorial2Step.TutorialActionObject {
				alredyUsed = false, 
				displayAction = Tutorial2Step.DisplayAction.None,
				stepAction = Tutorial2Step.StepAction.None,
				element = IngamePanel.instance.KnowledgeBoxPortal
			}}
		};
		// Clicks on the knowledge box portal are forwarded to the step as its action.
		IngamePanel.instance.KnowledgeBoxPortal.onMouseClick += step.OnElementAction;
		tutorial.RegisterTutorialStep(step);
		tutorial.Start(this, false);
	}
}
