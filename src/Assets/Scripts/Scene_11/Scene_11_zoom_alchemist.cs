/*
 * Drives the alchemist close-up. A back link returns to the night street, and clicking the dialog
 * zone plays a subtitled, voiced movie. The first click plays the 22-second full dialogue; once
 * the completion flag is set, later clicks play the 6-second repeat. Every click also adds the
 * alchemist journal page.
 */
using UnityEngine;

public class Scene_11_zoom_alchemist : QuestScene
{
	private const string MOVIE_ALCHEMIST = "11_alchemist_dialog";

	private const float MOVIE_DURATION_ALCHEMIST = 22f;

	private const string MOVIE_ALCHEMIST_REPEAT = "11_alchemist_dialog_repeat";

	private const float MOVIE_DURATION_ALCHEMIST_REPEAT = 6f;

	private const string GS_FIRST_DIALOGUE_COMPLETE = "11_street_night_first_dialogue_complete";

	private const string DIALOG_FIRST = "11_street_night_fst_dlg.srt";

	private const string DIALOG_SECOND = "11_street_night_sec_dlg.srt";

	[SerializeField]
	private ActiveZone m_portalBack;

	[SerializeField]
	private ActiveZone m_zoneDialog;

	public override void Awake()
	{
		base.Awake();
		CreateLevelLink(m_portalBack, "11_street_night", true, Cursor.Type.MoveDown);
	}

	public override void Start()
	{
		base.Start();
		m_zoneDialog.cursor = Cursor.Type.Zoom;
		AddTrigger(m_zoneDialog, delegate
		{
			if (!GameState.Has("11_street_night_first_dialogue_complete"))
			{
				PlayDialogMovie("11_alchemist_dialog", 22f, "11_street_night_fst_dlg.srt", "movie_voice/11_alchemist_dialog");
			}
			else
			{
				PlayDialogMovie("11_alchemist_dialog_repeat", 6f, "11_street_night_sec_dlg.srt", "movie_voice/11_alchemist_dialog_repeat");
			}
			Screen.AddPageToJournal("chapter_04/11_zoom_alchemist");
			// Set after the movie is chosen, so the flag only changes which movie plays on later
			// clicks.
			GameState.SetIfNot("11_street_night_first_dialogue_complete", true);
		});
	}
}
