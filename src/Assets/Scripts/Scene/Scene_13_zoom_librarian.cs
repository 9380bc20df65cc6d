/*
 * Runs a close-up of a librarian: the player triggers a first dialog, then applies "12_medicine"
 * to the librarian to receive two tools. Awake starts the looping idle animations, hides the pill
 * zone and links the back portal. Start registers three handlers that pass control along: the
 * dialog trigger reveals the pill zone, a click handler covers clicks without the medicine, and
 * the apply-tool task hides the zone and hands out "13_sleepy_shell" and "13_tables". When a task
 * is already complete, its movies are skipped and only missing tools are granted.
 */
using UnityEngine;

public class Scene_13_zoom_librarian : QuestScene
{
	private const string MOVIE_LIBRARIAN_DIALOG_1 = "13_zoom_librarium_dialog_1";
	private const string MOVIE_LIBRARIAN_DIALOG_2 = "13_zoom_librarium_dialog_2";
	private const string MOVIE_LIBRARIAN_DIALOG_3 = "13_zoom_librarium_dialog_3";

	private const float MOVIE_DURATION_LIBRARIAN_DIALOG_1 = 17f;
	private const float MOVIE_DURATION_LIBRARIAN_DIALOG_2 = 12f;
	private const float MOVIE_DURATION_LIBRARIAN_DIALOG_3 = 35f;

	public const string GS_DIALOG_ALREADY_PLAYED = "13_zoom_librarian_dialog_already_played";
	public const string GS_MEDICINE_APPLYED_ON_LIBMAN = "13_zoom_librarian_medicime_applyed_on_libman";

	[SerializeField]
	private ActiveZone m_portalBack = null;
	[SerializeField]
	private ActiveZone m_zoneApplyPill = null;
	[SerializeField]
	private ActiveZone m_zoneDialog = null;
	[SerializeField]
	private CompositionSequence m_animIdle = null;
	[SerializeField]
	private CompositionSequence m_animLibrarianIdle = null;
	[SerializeField]
	private CompositionSequence m_animLightIdle = null;

	public override void Awake()
	{
		base.Awake();
		m_animIdle.Play();
		m_animLibrarianIdle.Play();
		m_animLightIdle.Play();
		// The pill zone stays hidden until the dialog trigger reveals it, so the medicine cannot
		// be applied before the first dialog.
		m_zoneApplyPill.Hide();
		CreateLevelLink(m_portalBack, "13_library_ruins", true, Cursor.Type.MoveDown);
	}

	public override void Start()
	{
		base.Start();
		PlaySound("13/13_zoom_librarium", true);
		AddTriggerTask(m_zoneDialog, (task) =>
		{
			m_zoneDialog.Hide();
			// When task.complete is true, the dialog already played on an earlier visit, so only
			// the pill zone is restored and no movie is replayed.
			if (!task.complete)
			{
				Screen.AddPageToJournal("chapter_02/13_zoom_librarian_note");
				GameState.Set(GS_DIALOG_ALREADY_PLAYED, true);
				var movie = PlayDialogMovie(MOVIE_LIBRARIAN_DIALOG_1, MOVIE_DURATION_LIBRARIAN_DIALOG_1, "13_zoom_librarium_dialog_1.srt", "movie_voice/13_librarium_main", "movie_sound/13_zoom_librarium_dialog");
				movie.onFinish += () =>
				{
					m_zoneApplyPill.Show();
					ShowTip("13_zoom_librarian_after_first_dialog");
				};
			}
			else
			{
				m_zoneApplyPill.Show();
			}
		}, Cursor.Type.Zoom);

		m_zoneApplyPill.onMouseClick += (responder) => {
			var activeTool = InventoryPanel.instance.activeTool;
			// This condition reduces to "no tool held, or a tool other than 12_medicine". Clicks
			// while holding the medicine are left to the apply-tool task, so the repeat dialog
			// plays only for empty-handed or wrong-tool clicks.
			if (activeTool != null && activeTool.name != "12_medicine" || activeTool == null)
			{
				PlayDialogMovie(MOVIE_LIBRARIAN_DIALOG_2, MOVIE_DURATION_LIBRARIAN_DIALOG_2, "13_zoom_librarium_dialog_2.srt", "movie_voice/13_librarium_main_repeat", "movie_sound/13_zoom_librarium_dialog");
			}
		};
		
		AddApplyToolTask("12_medicine", m_zoneApplyPill, (task) =>
		{
			m_zoneApplyPill.Hide();
			if (!task.complete)
			{
				isNeededVisit = true;
				// The active tool is dropped only while the alchemist medicine flag is absent; the
				// same flag also decides the last argument of AddApplyToolTask below.
				if (!GameState.Has("12_alchemy_lab_day_medicine_applyed_on_alchemist"))
				{
					InventoryPanel.instance.DropActiveTool(true, true);
				}
				GameState.Set(GS_MEDICINE_APPLYED_ON_LIBMAN);
				var movie = PlayDialogMovie(MOVIE_LIBRARIAN_DIALOG_3, MOVIE_DURATION_LIBRARIAN_DIALOG_3, "13_zoom_librarium_dialog_3.srt", "movie_voice/13_librarium_potion", "movie_sound/13_zoom_librarium_dialog");
				movie.onFinish += () =>
				{
					// The return button stays disabled through both tool screens.
					// ValidateBackButton re-shows it when the second screen closes.
					IngamePanel.instance.returnButton.Disable();
					ToolFoundScreen.Show(Tools.Add("13_sleepy_shell"), (tfs) =>
					{
						m_inputBlocker.Show();
						// Input is blocked for 2 seconds between the shell screen and the tables
						// screen.
						AddTimer(2, (t) =>
						{
							m_inputBlocker.Hide();
							ToolFoundScreen.Show(Tools.Add("13_tables"), (action) =>
							{
								ValidateBackButton();
							});
							isNeededVisit = false;
						});
					});
				};
			}
			else 
			{
				// On a revisit with a complete task, a missing shell leads to the shell screen and
				// then to the tables screen if tables are also missing. If only tables are
				// missing, only that screen is shown. If both tools are held, nothing happens.
				if (!Tools.Have("13_sleepy_shell"))
				{
					ToolFoundScreen.Show(Tools.Add("13_sleepy_shell"), (tfs) =>
					{
						if (!Tools.Have("13_tables"))
						{
							m_inputBlocker.Show();
							AddTimer(2, (t) =>
							{
								m_inputBlocker.Hide();
								ToolFoundScreen.Show(Tools.Add("13_tables"), (action) =>
								{
									ValidateBackButton();
								});
							});
						}
					});
				}
				else if (!Tools.Have("13_tables"))
				{
					ToolFoundScreen.Show(Tools.Add("13_tables"), (action) =>
					{
						ValidateBackButton();
					});
					isNeededVisit = false;
				}
			}
		}, !GameState.Has("12_alchemy_lab_day_medicine_applyed_on_alchemist"));
	}

	protected override void FirstVisit(Scene scene)
	{
		base.FirstVisit(scene);
		ShowTip("13_zoom_librarian_on_first_visit");
	}
	
	public override void OnToolFound(Task task)
	{
		base.OnToolFound(task);
	}
	
	/// <summary>
	/// Only shows the button and never hides it, so it must run after both tools have been added.
	/// </summary>
	private void ValidateBackButton()
	{
		if (Tools.Have("13_tables") && Tools.Have("13_sleepy_shell")) {
			IngamePanel.instance.returnButton.Show();
		}
	}

	/// <summary>
	/// When the base supplies no hint, falls back to the back portal's position and records in
	/// GameState that a transition hint was given and which portal it was.
	/// </summary>
	public override Vector2? GlobalHintCandidate()
	{
		Vector2? position = base.GlobalHintCandidate();
		if(!position.HasValue)
		{
			position = m_portalBack.globalPos;
			GameState.Set("is_transition_hinted");
			GameState.Set("is_portal_hinted", m_portalBack.name);
		}
		return position;
	}
}
