/*
 * Runs the decipher minigame: applying the paper tool to a zone starts play, the nib's activation
 * toggles whether the current field accepts picks, and each cell's mouse events are routed to
 * whichever field is current. When every field is complete, the scene shows the note, hands out
 * the decipher tool if it is missing and returns to its parent location.
 */
using UnityEngine;

public class Scene_09_mg_single_way : MinigameScene {

	public const string GS_FIRST_GAME_STARTING = "09_mg_single_way_first_game_starting";

	SinglewayField  m_currentField = null;

	[SerializeField]
	SinglewayField[] m_fields = null;

	[SerializeField]
	SinglewayNib    m_nib = null;

	[SerializeField]
	ActiveZone m_zoneApplyPapers;

	[SerializeField]
	Button m_buttonReset;
	
	public override void Awake() {
		base.Awake();
		m_returnLocationID = "09_secret_room";
		m_note.Hide();
	}
	
	public override void Start () {
		base.Start();
		readyToPlay = false;

		GenericPanel<MinigamePanel>.Hide();
		GenericPanel<InventoryPanel>.Show();

		// OnComplete is static and outlives this scene, so OnLeave removes both handlers.
		SinglewayField.OnComplete += CheckComplete;
		SinglewayField.OnComplete += OnCompleteField;
		
		m_buttonReset.onMouseClick += Reset;
		m_buttonReset.Disable();
		
		AddApplyToolTask(
			"08_paper",
			m_zoneApplyPapers,
			(task) => 
			{
				m_zoneApplyPapers.Hide();
				if(!GameState.Has(name + SUFIX_COMPLETE)) {
					PlayMinigame();
				}
				else
				{
					OnComplete();
				}
				
				if(!task.complete)
					PlaySound(m_sounds["apply_paper"]);
			},
			"09_mg_deciphrer_on_paper_applying_zone"
		);

		if(!Tools.AlreadyBeenUsed("08_paper"))
			m_zoneApplyPapers.onMouseUp += (MouseResponder resp) => 
			{
				if(m_nib.IsActive)
					m_nib.Deactivate(resp);
			};
	}

	void PlayMinigame() {
		readyToPlay = true;
		GenericPanel<MinigamePanel>.Show();
		GenericPanel<InventoryPanel>.Hide();
		
		m_nib.OnDeactivate += (nib) => 
		{
			m_buttonReset.Enable();
			if(m_currentField.Opened)
				m_currentField.Ready = false;
		};
		
		m_nib.OnActivate += (nib) => 
		{
			m_buttonReset.Disable();
			if(m_currentField.Opened)
				m_currentField.Ready = true;
		};
		
		foreach(var field in m_fields)
		{
			field.OnStartMinigame();

			if(field.IsComplete == false && m_currentField == null)
			{
				m_currentField = field;
				// Only the first incomplete field opens, and the result of GameState.SetIfNot on
				// the first-game key decides whether it slides in animated; every other field is
				// closed instantly.
				field.Open(GameState.SetIfNot(Scene_09_mg_single_way.GS_FIRST_GAME_STARTING));
			}
			else
				field.Close(false);
			
			// Fires for whichever field finishes opening, making it current and marking it ready
			// if the nib is already active.
			field.OnOpenEnd += (SinglewayField field2) => 
			{
				m_buttonReset.Enable();
				m_currentField = field2;
				if(m_nib.IsActive) field2.Ready = true;
			};
			
			field.OnOpenStart += (SinglewayField field2) => 
			{
				field2.Ready = false;
				m_buttonReset.Disable();
			};
			
			foreach(var item in field.m_cells)
			{
				// Click, press and hover with the left button held all try to take the cell, so
				// dragging across cells extends the chain; picks go to the current field, not
				// necessarily the cell's own.
				item.OnMouseClick += (SinglewayCell item2) => 
				{
					if(m_currentField.OnCellClick(item2))
						ProgressOnField(item2);
				};
				
				item.OnMouseDown += (SinglewayCell item3) => 
				{
					if(m_currentField.OnCellClick(item3))
						ProgressOnField(item3);
				};
				
				item.OnMouseOver += (SinglewayCell item4) => 
				{
					if(Input.GetMouseButton(0) && m_currentField.OnCellClick(item4))
						ProgressOnField(item4);
				};
				
				
				// Runs after the first OnMouseDown handler: if that pick succeeded, the cell is
				// now the last one and passes; otherwise a wrong cell drops the nib.
				item.OnMouseDown += (SinglewayCell item5) => 
				{
					if(!m_currentField.IsCorrect(item5))
						m_nib.Deactivate(null);
				};
				
				item.OnMouseUp += (SinglewayCell item6) => 
				{
					if(!m_currentField.IsCorrect(item6))
						m_nib.Deactivate(null);
				};
				
				item.OnMouseOver += (SinglewayCell item7) => 
				{
					if(m_nib.IsActive && !m_nib.GoingToHome)
						SinglewayCell.Illuminate(item7);
				};
				
				item.OnMouseOut += (SinglewayCell item8) => 
				{
					SinglewayCell.SnuffOut(item8);
				};
			}
		}
	}

	bool ProgressOnField(SinglewayCell item) {
		// Called only after OnCellClick succeeded, so IsCorrect passes for the just-taken cell;
		// end rotation stays enabled for 0.5 seconds around the nib's turn.
		if(m_nib.IsActive && !m_nib.GoingToHome && m_currentField.IsCorrect(item))
		{
			SinglewayNib.EndRotationEnabled = true;
			m_nib.RotateEnd(-1);
			PlaySound(m_sounds["sand"]);
			AddTimer(0.5f, t => SinglewayNib.EndRotationEnabled = false);
			return true;
		}
		return false;
	}

	void Reset(MouseResponder resp) {
		if(m_currentField != null && !m_currentField.IsComplete)
			m_currentField.Reset();
	}
	
	public override void OnSkip() 
	{
		foreach(var field in m_fields)
		{
			field.Skip();
		}
		SetSkipped();
	}
	
	public override void OnComplete() 
	{
		GenericPanel<MinigamePanel>.Hide();
		GenericPanel<InventoryPanel>.Show();
		m_nib.Deactivate(null);
		m_needReturnToParentLocationOnComplete = false;
		base.OnComplete();
		
		m_inputBlocker.Show();
		
		m_buttonReset.Disable();
		IngamePanel.OnBackAction = null;
		m_returnPortal.Hide();
		
		AddTimer(0.5f, t =>
		{
			m_inputBlocker.Hide();
			
			m_note.Show();
			m_noteWasVisible = true;
			Screen.AddPageToJournal("chapter_01/09_mg_decipher_note");
			m_note.OnFinishFly += () => 
			{
				// The note's callback may arrive after the scene is destroyed; Unity's null
				// comparison on this skips the return in that case.
				if(this != null)
				{
					if(!Tools.Have("09_decipher"))
					{
						// A missing decipher tool is added and shown, and the return comes 2
						// seconds after the screen's callback.
						ToolFoundScreen.Show(Tools.Add("09_decipher"), (tfs) => 
							{
								AddTimer(2f, t2 => ReturnToParentLocation());
							}
						);
					}
					else
					{
						ReturnToParentLocation();
					}
				}
			};
		});		
	}
	
	public void CheckComplete(SinglewayField field) 
	{
		foreach(var f in m_fields)
			if(f.IsComplete == false)
				return;
		
		OnComplete();
	}
	
	public void OnCompleteField(SinglewayField field) 
	{
		PlaySound(m_sounds["win"]);
		// Starts the field's paper pulse, which runs until Close clears IlluminationEnabled.
		field.IlluminationEnabled = true;
		field.Illuminate();
		m_nib.Deactivate(null);
	}
	
	public override void OnLeave() {
		base.OnLeave();
		SinglewayField.OnComplete -= CheckComplete;
		SinglewayField.OnComplete -= OnCompleteField;
	}
	
}
