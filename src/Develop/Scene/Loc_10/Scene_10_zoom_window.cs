/*
 * Runs a tall window close-up that behaves differently by day and by night. By day, a paper flight
 * animation plays once, and later visits jump straight to its idle end state. Taking the paper
 * shows the note and reveals the mini crowbar. At night, only a gem under a stone can be found,
 * and finding it disables the scene. Any tool-found screen schedules the scene to close.
 */
using UnityEngine;

public class Scene_10_zoom_window : ZoomSceneTall
{
	public const string GS_PAPER_FLEW = "10_zoom_window_paper_flew";
	public const string GS_PAPER_FOUND = "10_zoom_window_paper_found";

	//---------------------------------------
	//  LAYERS
	//---------------------------------------

	[SerializeField] ActiveZone m_zoneFindCrowbar;
	[SerializeField] ActiveZone m_zoneFindPaper;
	[SerializeField] ActiveZone m_zoneStone;

	[SerializeField] CompositionSequence m_animationPaperFlight;
	[SerializeField] CompositionSequence m_animationDayIdle;
	[SerializeField] CompositionSequence m_paperDayFinalPng;
	[SerializeField] CompositionSequence m_animationNightIdle;

	[SerializeField] Sprite m_layerCrowbar;
	[SerializeField] Sprite m_layerStone;
	
	//---------------------------------------
	//  INITIALIZATION
	//---------------------------------------
	
	public override void Awake()
	{
		base.Awake();

		m_note.Hide();
		// The note is shifted by PositionShift when the scene starts, which offsets its position
		// by that amount.
		m_note.globalPos -= PositionShift;
		m_animationDayIdle.StopAndHide();

		if(GameState.Get<bool>("10_location_in_night",false))
		{
			m_animationPaperFlight.StopAndHide();
			m_layerCrowbar.Hide();
			m_zoneFindPaper.Hide();
			m_zoneFindCrowbar.Hide();
		}
		else 
		{ 
			// By day the flight animation is stopped but stays visible, so Start can either play
			// it or hide it.
			m_animationPaperFlight.Stop();
			m_animationNightIdle.StopAndHide();

			m_zoneFindPaper.Hide();
			m_zoneFindCrowbar.Hide();

			m_layerStone.Hide();
			m_zoneStone.Hide();
		}
	}
	
	public override void Start()
	{ 
		base.Start();

		if(GameState.Get<bool>("10_location_in_night",false))
		{
			PlaySound("10/10_zoom_window_night", true);

			AddFindGemTask("10_gem", m_layerStone.gameObject, m_zoneStone, 
				(task)=>
				{
					m_zoneStone.Hide();
					DisableAt(DisablingTime);
				});
		}
		else
		{
			// The flight plays only on the call where SetIfNot returns true. Otherwise the scene
			// is set straight to the state the flight's finish handler would leave.
			if(GameState.SetIfNot(GS_PAPER_FLEW,true))
			{
				PlayAnimWithSound(m_animationPaperFlight,"10/loc_10_zoom_window").onFinish += 
					(finish)=>
					{ 
						PlaySound("10/10_zoom_window_day", true);
						finish.Hide();
						m_animationDayIdle.ShowAndPlay();
						m_zoneFindPaper.Show();
						ShowTip("10_zoom_window_on_paper_already_flyed");
					};
			}
			else
			{
				PlaySound("10/10_zoom_window_day", true);
				m_animationPaperFlight.Hide();
				m_animationDayIdle.ShowAndPlay();
				m_zoneFindPaper.Show();
			}
			
			AddTriggerTask(m_zoneFindPaper,
				(task) =>
				{
					m_zoneFindPaper.Hide();
					m_paperDayFinalPng.Hide();
					m_zoneFindCrowbar.Show();

					// The journal page, the note and the paper-found flag are set only the first
					// time; later runs just restore which zones are visible.
					if(!task.complete)
					{
						Screen.AddPageToJournal("chapter_02/10_zoom_window_note");
						m_note.Show();
						m_noteWasVisible = true;

						GameState.Set(GS_PAPER_FOUND,true);
					}
					
				}, Cursor.Type.HandAnimated);

			AddFindToolTask("10_mini_crowbar", m_layerCrowbar.gameObject, m_zoneFindCrowbar, 
				(task) =>
				{
					// On a revisit after the crowbar was already taken, the close-up closes at
					// once.
					if(task.complete)
					{ Close(m_closeZone); }
				});
		}

	}

	protected override void OnToolFoundFinish(Tool tool)
	{ 
		base.OnToolFoundFinish(tool);
		CloseAt(DisablingTime);
	}
}
