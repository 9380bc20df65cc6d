/*
 * Drives the table close-up in two modes picked by the "10_location_in_night" flag. By day,
 * clicking the Gerbert zone plays his movie and grants one of three chainlet pieces. The note then
 * flies in, and the sponge can be picked up. Once the chainlet flag, the sponge and the note flag
 * are all present, CheckComplete returns the player to "10_order_den". By night, the climbing
 * glove, the glue and the final glove pickup unlock one after another through zones that each step
 * hides and shows.
 */
using System;
using UnityEngine;

public class Scene_10_zoom_table : QuestScene
{
	//---------------------------------------
	//  MOVIES
	//---------------------------------------

	const string MOVIE_GERBERT = "10_gerbert_at_table";
	const float MOVIE_DURATION_GERBERT = 25.535f;
	const string MOVIE_GERBERT_REPEAT = "10_gerbert_at_table_repeat";
	const float MOVIE_DURATION_GERBERT_REPEAT = 8.0f;

	//---------------------------------------
	//  GAME STATES
	//---------------------------------------

	public const string GS_GERBERT_MOVIE_PLAYED = "10_zoom_table_gerbert_movie_played";
	/// <summary>
	/// Set by AddTool; together with the sponge and GS_NOTE_ALREADY_FOUND it is one of the three
	/// conditions CheckComplete tests.
	/// </summary>
	public const string GS_CHAINLET_FOUND = "10_zoom_table_chainlet_found";
	public const string GS_NOTE_ALREADY_FOUND = "10_order_den_note_already_found";

	//---------------------------------------
	//  LAYERS
	//---------------------------------------

	[SerializeField] ActiveZone m_portalBack;
	[SerializeField] ActiveZone m_zoneFindSponge;
	[SerializeField] ActiveZone m_zoneGerbert;
	[SerializeField] ActiveZone m_zoneApplyGlue;
	[SerializeField] ActiveZone m_zoneTakeGlove;
	[SerializeField] ActiveZone m_zoneApplyGlove;

	[SerializeField] Sprite m_layerSponge;
	[SerializeField] Sprite m_layerGlove;
	[SerializeField] Sprite m_layerGlove2;
	[SerializeField] Sprite m_layerGlue;
	[SerializeField] Sprite m_layerChainlet;
	[SerializeField] Sprite m_layerGerbertDay;

	//---------------------------------------
	//  INITIALIZATION
	//---------------------------------------

	public override void Awake()
	{
		// The night music is chosen before base.Awake is called, so it is already in place while
		// the base initialization runs.
		if(GameState.Get<bool>("10_location_in_night",false))
		{ m_musicAtmosphere = Screen.MusicAtmosphere.Night; }
		
		base.Awake();

		CreateLevelLink(m_portalBack, "10_order_den", pit:Cursor.MoveDown);

		// The glue layer and take-glove zone start hidden in both modes; only the night glue step
		// shows them.
		m_layerGlue.Hide();
		m_zoneTakeGlove.Hide();
		// Night hides every day-only object, including the Gerbert zone, so its trigger can never
		// fire at night; day hides the night glove objects.
		if(GameState.Get<bool>("10_location_in_night",false))
		{
			m_layerSponge.Hide();
			m_zoneFindSponge.Hide();
			m_zoneGerbert.Hide();
			m_layerChainlet.Hide();
			m_layerGerbertDay.Hide();
		}              
		else
		{
			m_layerGlove.Hide();
		    m_zoneApplyGlove.Hide();
		}
		
		// The apply-glue zone appears only after the glove is applied, and the note appears only
		// through AddNote.
		m_zoneApplyGlue.Hide();
		m_layerGlove2.Hide();
		m_note.Hide();
	}

	public override void Start()
	{
		base.Start();

		if(GameState.Get<bool>("10_location_in_night",false))
		{
			Screen.AddPageToJournal("chapter_04/10_zoom_tabel_glove_note");
		}

		if(!GameState.Get<bool>("10_location_in_night",false))
		{
			// The callback runs both on the first click and when the task is already complete, so
			// each branch below restores a different stage of progress.
			AddTriggerTask(m_zoneGerbert,
				(task) =>
				{
					// The click handler is reassigned on every run. Later clicks replay the short
					// repeat movie until "dressing_room_nurse_complete" exists, and after that
					// they only show a tip.
					m_zoneGerbert.onMouseClick = (resp)=>
					{
						if(!GameState.Has("dressing_room_nurse_complete"))
						{ PlayDialogMovie(MOVIE_GERBERT_REPEAT, MOVIE_DURATION_GERBERT_REPEAT, "10_gerbert_at_table_repeat.srt", "movie_voice/10_gerbert_at_table_repeat", ""); }
						else
						{ ShowTip("10_zoom_table_after_chaging_dress"); }
					};

					if(!task.complete)
					{
						Screen.AddPageToJournal("chapter_02/10_zoom_tabel_gerbert_note");

						GameState.Set(GS_GERBERT_MOVIE_PLAYED,true);

						var movie = PlayDialogMovie(MOVIE_GERBERT, MOVIE_DURATION_GERBERT, "10_gerbert_at_table.srt", "movie_voice/10_gerbert_at_table", "");
						// The chainlet piece is granted only after the long movie finishes, not
						// when it starts.
						movie.onFinish += AddTool;
					}
					else if(!GameState.Has(GS_CHAINLET_FOUND))
					{
						// The task is complete but the chainlet flag is missing, so the piece is
						// granted now instead.
						AddTool();
					}
					else if(!GameState.Has(GS_NOTE_ALREADY_FOUND))
					{
						// The chainlet was already granted but the note was not, so the note is
						// shown after a 0.5 s delay.
						AddTimer(0.5f, (tim)=>{ AddNote(); });
						m_note.OnFinishFly += CheckComplete;
					}

					// The chainlet layer is hidden in every branch, because the chainlet has
					// either been granted or is being granted.
					m_layerChainlet.Hide();
				},Cursor.Type.Zoom);	

			AddFindToolTask("10_sponge", m_layerSponge.gameObject, m_zoneFindSponge);
		}
		else
		{
			// Glue and glove

			AddApplyToolTask("26_climbing_glove", m_zoneApplyGlove, 
				(task) => 
				{ 
					// The glove step reveals the glue zone, the glue step reveals the take-glove
					// zone, and taking the glove hides the applied-glove sprite; this order is the
					// only path through the night puzzle.
					m_layerGlove2.Show();
					m_zoneApplyGlove.Hide();
					m_zoneApplyGlue.Show();

					if(!task.complete)
					{ ShowTip("10_zoom_table_night_after_apply_glove"); }
				
				}, "10_zoom_table_night_on_apply_glove_zone", false);

			AddApplyToolTask("12_glu_glove", m_zoneApplyGlue, 
				(task) => 
				{ 
					m_zoneApplyGlue.Hide();
					m_layerGlue.Show();
					m_zoneTakeGlove.Show();

					if(!task.complete)
					{ PlaySound(m_sounds["apply_glue"], false); }
					
				}, "10_zoom_table_night_on_apply_glue_zone", false);

			AddFindToolTask("10_glove", m_layerGlove.gameObject, m_zoneTakeGlove, 
				(task)=>
				{
					m_layerGlove2.Hide();
				});
		}
	}

	/// <summary>
	/// The chainlet is a three-piece tool. If a piece was already collected elsewhere, the count
	/// goes up (for example, 1 becomes 2); otherwise the tool is created with 1 of 3 pieces found.
	/// </summary>
	private void AddTool()
	{
		var tool = Tools.Get("10_chainlet");
		if(tool != null)
		{ tool.piecesFound++; }
		else
		{
			tool = Tools.Add("10_chainlet");
			tool.pieces = 3;
			tool.piecesFound = 1;
		}

		GameState.Set(GS_CHAINLET_FOUND,true);

		// The note is added only after the found-tool screen closes, and CheckComplete is then
		// attached to the note's fly-in finish.
		ToolFoundScreen.Show(tool, 
			(tfs)=>
			{
				AddNote();
				m_note.OnFinishFly += CheckComplete;
			});
	}

	/// <summary>
	/// Besides showing the note, this sets the dressing-room example to "nurse". It also makes the
	/// nurse the current character, but only if "10_order_den_ho_complete" is already set.
	/// </summary>
	private void AddNote()
	{
		Screen.AddPageToJournal("chapter_02/10_nun_note");
		DressingRoom.CurrentExample = "nurse";

		if(GameState.Has("10_order_den_ho_complete"))
		{ GameState.Set("dressing_room_current_character","nurse"); }
		
		GameState.Set(GS_NOTE_ALREADY_FOUND);
		m_note.Show();	
		m_noteWasVisible = true;
	}

	/// <summary>
	/// Called both after the note lands and after any tool-found screen, so the leave timer starts
	/// whichever of the three conditions is met last.
	/// </summary>
	private void CheckComplete()
	{
		if(GameState.Has(GS_CHAINLET_FOUND) && Tools.Have("10_sponge") && GameState.Has(GS_NOTE_ALREADY_FOUND))
		{
			AddTimer(0.5f, (tim)=> { GoToLevel("10_order_den"); });
		}
	}

	protected override void OnToolFoundFinish(Tool tool)
	{ 
		base.OnToolFoundFinish(tool);
		CheckComplete();
	}

	protected override void FirstVisit(Scene scene)
	{
		base.FirstVisit(scene);
	}

	/// <summary>
	/// If the base finds nothing to hint, the hint points at the back portal, and the transition
	/// and portal-hinted states are recorded.
	/// </summary>
	public override Vector2? GlobalHintCandidate()
	{
		var result = base.GlobalHintCandidate();
		if(!result.HasValue)
		{
			result = m_portalBack.globalPos;
			GameState.Set(HintQueue.GSTransitionHinted);
			GameState.Set(HintQueue.GSPortalHinted,m_portalBack.name);
		}
		return result;
	}
}
