/*
 * Runs the zoomed prison cell: a Gerbert dialog, a slingshot shot that puts out the torch, a lamp
 * that lights a circle around the pointer, and the lock pick that frees him. Each step is a task
 * whose callback hides its own zone and shows the next one, so the chain runs dialog, slingshot,
 * lamp zone, dark dialog, unlock zone. On the task.complete branch a callback shows the same zones
 * without replaying the movie or setting state. m_flagLampEnabled is shared between the lamp
 * callback and DoUpdate, which then moves m_planeCenter, the plane Awake attaches the mask to,
 * under the pointer.
 */
using System;
using UnityEngine;

public class Scene_103_zoom_prison : QuestScene
{
	private const string MOVIE_GERBERT_DIALOG_MAIN = "103_gerbert_dialog_main";
	private const float MOVIE_DURATION_GERBERT_DIALOG_MAIN = 9f;
	private const string MOVIE_GERBERT_DIALOG_REPEAT = "103_gerbert_dialog_repeat";
	private const float MOVIE_DURATION_GERBERT_DIALOG_REPEAT = 8f;
	private const string MOVIE_GERBERT_DIALOG_AFTER_GETTING_JIMMY = "103_gerbert_dialog_after_getting_jimmy";
	private const float MOVIE_DURATION_GERBERT_DIALOG_AFTER_GETTING_JIMMY = 13f;
	private const string MOVIE_GERBERT_DIALOG_AFTER_GUARD_KNOCKOUT = "103_gerbert_dialog_after_guard_knockuot";
	private const float MOVIE_DURATION_GERBERT_DIALOG_AFTER_GUARD_KNOCKOUT = 11f;
	private const string MOVIE_GERBERT_DIALOG_WAITING_FOR_JIMMIES = "103_gerbert_dialog_waiting_for_jimmies";
	private const float MOVIE_DURATION_GERBERT_DIALOG_WAITING_FOR_JIMMIES = 7.5f;

	private const string SUBTITLES_GERBERT_DIALOG_1 = "103_prison_gerbert_dlg_1.srt";
	private const string SUBTITLES_GERBERT_DIALOG_REPEAT = "103_prison_gerbert_dlg_2.srt";
	private const string SUBTITLES_GERBERT_DIALOG_IN_DARK_1 = "103_prison_gerb_dlg_dark_1.srt";
	private const string SUBTITLES_GERBERT_DIALOG_IN_DARK_2 = "103_prison_gerb_dlg_dark_2.srt";
	private const string SUBTITLES_GERBERT_DIALOG_IN_DARK_3 = "103_prison_gerb_dlg_dark_3.srt";

	public const string GS_GERBERT_DIALOG_LOCKED_VISITED = "103_zoom_prison_gerbert_dialog_locked_visited";
	public const string GS_GERBERT_DIALOG_IN_DARK_VISITED = "103_zoom_prison_gerbert_dialog_in_dark_visited";
	public const string GS_HO_LIST_FOUND = "103_zoom_prison_ho_list_found";

	public const string MOVIE_SHOT = "103_prison_shot";
	public const float MOVIE_DURATION_SHOT = 15f;

	//static values
	[SerializeField] ActiveZone m_portalBack; 

	//scene elements
	[SerializeField] ActiveZone m_zoneApplyLamp;
	[SerializeField] ActiveZone m_zoneGerbertDialog;
	[SerializeField] ActiveZone m_zoneGerbertDialogInDark;
	[SerializeField] ActiveZone m_zoneGerbertDialogInDarkFinal;
	[SerializeField] ActiveZone m_zoneGerbertDialogRevisit;
	[SerializeField] ActiveZone m_zoneSlingshot;
	[SerializeField] ActiveZone m_zoneUnlockGerbert;

	//animations
	[SerializeField] CompositionSequence m_animTorchFire;
	[SerializeField] CompositionSequence m_animRatRunLeft;
	[SerializeField] CompositionSequence m_animRatRunRight;
	[SerializeField] CompositionSequence m_animGerbertStandIdle;
	/// <summary>
	/// Not serialized: built in Awake by CreateSceneMask and kept hidden until the lamp is applied.
	/// </summary>
	Sprite m_layerMask;
	[SerializeField] Sprite m_layerGuard;
	[SerializeField] Sprite m_layerGerbertSit;
	
	[SerializeField] GameObject m_planeCenter;
	[SerializeField] ColorPlane m_planeBlack;

	/// <summary>
	/// Set by the lamp callback; from then on DoUpdate repositions m_planeCenter every frame.
	/// </summary>
	bool m_flagLampEnabled = false;

	public override void Awake()
	{
		base.Awake();

		//sounds
		PlaySound ("103/34_zoom_prison_torch", true);
		
		//portal
		CreateLevelLink(m_portalBack, "103_castle_courtyard", true, Cursor.Type.MoveDown);

		//scene mask
		m_layerMask = CreateSceneMask(new Vector2(App.ScreenWidth/2f, App.ScreenHeight/2f),300,1f,"layer_scene_mask");
		// DoUpdate later places m_planeCenter at this same z of -490.
		m_layerMask.transform.position = new Vector3(App.ScreenWidth/2f,App.ScreenHeight/2f, -490);
		m_layerMask.Hide();
		m_layerMask.AttachTo(m_planeCenter);

		// Zones later in the chain start hidden; each is shown by the callback of the step before
		// it.
		m_zoneApplyLamp.Hide();
		m_zoneSlingshot.Hide();
		m_zoneUnlockGerbert.Hide();

		//visible zones
		m_zoneGerbertDialogRevisit.Hide();
		m_zoneGerbertDialogInDark.Hide();
		m_zoneGerbertDialogInDarkFinal.Hide();

		//anim
		m_animRatRunLeft.Stop();
		m_animRatRunRight.Stop();
		m_animGerbertStandIdle.StopAndHide();
		PlayRandomAnimationAll(5,20,"common/animals/mouses",new CompositionSequence[2] { m_animRatRunLeft, m_animRatRunRight});

		m_note.Hide();
	}

	public override void Start()
	{
		base.Start();

		// First step of the chain. On the first run it records the visit, adds the journal page
		// and plays the main dialog; the bottle and the next zones appear only when the movie
		// finishes.
		AddTriggerTask(m_zoneGerbertDialog, delegate(Task task)
		{
			m_zoneGerbertDialog.Hide();
			
			if(!task.complete)
			{
				//note
				Screen.AddPageToJournal("chapter_05/103_zoom_prison_gerbert_note");

				//states
				GameState.Set(GS_GERBERT_DIALOG_LOCKED_VISITED);
				var movie = PlayDialogMovie(MOVIE_GERBERT_DIALOG_MAIN, MOVIE_DURATION_GERBERT_DIALOG_MAIN, SUBTITLES_GERBERT_DIALOG_1, "movie_voice/103_gerbert_dialog_main");
				// Appends to any existing onFinish handler instead of replacing it.
				movie.onFinish = movie.onFinish + delegate() {

					ToolFoundScreen.Show(Tools.Add("103_empty_sphere_bottle"));
					m_zoneGerbertDialogRevisit.Show();
					m_zoneSlingshot.Show();

				};
			}
			else
			{
				// On the complete branch the bottle is added only if it is not already held, so
				// running this branch does not give a second one.
				if(!Tools.Have("103_empty_sphere_bottle"))
					ToolFoundScreen.Show(Tools.Add("103_empty_sphere_bottle"));

				m_zoneGerbertDialogRevisit.Show();
				m_zoneSlingshot.Show();
			}
		}, Cursor.Type.Zoom);


		// A plain trigger with no task, so the repeat dialog can be played any number of times
		// until a slingshot callback hides the zone.
		AddTrigger(m_zoneGerbertDialogRevisit, delegate(MouseResponder resp){
			PlayDialogMovie(MOVIE_GERBERT_DIALOG_REPEAT, MOVIE_DURATION_GERBERT_DIALOG_REPEAT, SUBTITLES_GERBERT_DIALOG_REPEAT, "movie_voice/103_gerbert_dialog_repeat");
		},Cursor.Type.Zoom, false);


		// These are static Slingshot fields shared by every scene, so they are set here, before
		// the link is created, replacing whatever values were left in them.
		Slingshot.s_shotVideo = MOVIE_SHOT;
		Slingshot.s_shotVideoDuration = MOVIE_DURATION_SHOT;
		Slingshot.s_shotVideoSubtitles = "103_prison_shot.srt";
		Slingshot.s_shotVideoVoice = "movie_voice/103_prison_shot";
		Slingshot.s_shotVideoSound = "movie_sound/103_prison_shot";

		// Takes two callbacks that end in the same dark-scene state: the first also records
		// movie_unlock_ plus the target and passes false as the idle sound's flag, the second
		// passes true, as Awake does for the torch sound.
		CreateSlingshotLink(m_zoneSlingshot, "108_bottle_with_water", TARGET_103_TORCH,
		                    delegate() {
			
			GameState.Set("movie_unlock_"+TARGET_103_TORCH);
			
			m_animTorchFire.Hide();
			StopSound("103/34_zoom_prison_torch");
			PlaySound ("103/34_zoom_prison_idle", false);
			m_zoneApplyLamp.Show();
			m_zoneGerbertDialogRevisit.Hide();
			m_zoneSlingshot.Hide();

			// Darkens the scene and swaps the guard and the seated Gerbert for the standing idle
			// animation, the state the lamp step then works in.
			m_planeBlack.Show();
			m_layerGuard.gameObject.SetActive(false);
			m_animGerbertStandIdle.ShowAndPlay();
			m_layerGerbertSit.Hide();
			
		},SetOnButtonBackAction, delegate()  {
			
			m_animTorchFire.Hide();
			StopSound("103/34_zoom_prison_torch");
			PlaySound ("103/34_zoom_prison_idle", true);
			m_zoneApplyLamp.Show();
			m_zoneGerbertDialogRevisit.Hide();
			m_zoneSlingshot.Hide();
			
			m_planeBlack.Show();
			m_layerGuard.gameObject.SetActive(false);
			m_animGerbertStandIdle.ShowAndPlay();
			m_layerGerbertSit.Hide();
			
		});

		// Lamp step: removes the black plane, shows the mask and turns on pointer tracking, then
		// opens the dark dialog zone. There is no task.complete check, so the same state is set on
		// either branch.
		AddApplyToolTask("102_lamp", m_zoneApplyLamp, delegate(Task task) { 

			m_zoneApplyLamp.Hide();
			m_planeBlack.Hide();

			m_layerMask.Show();
			m_flagLampEnabled = true;

			//open gerbert dialog zone
			m_zoneGerbertDialogInDark.Show();
		},"103_zoom_prison_on_lamp_applying_zone",false);

		// Same pattern as the first dialog: the unlock zone appears only after the movie on the
		// first run, and at once on the complete branch.
		AddTriggerTask(m_zoneGerbertDialogInDark, delegate(Task task)
		{
		   m_zoneGerbertDialogInDark.Hide();

		   if(!task.complete)
		   {
				//play dialog

				//states
				GameState.Set( GS_GERBERT_DIALOG_IN_DARK_VISITED);
				var movie = PlayDialogMovie( MOVIE_GERBERT_DIALOG_AFTER_GUARD_KNOCKOUT, MOVIE_DURATION_GERBERT_DIALOG_AFTER_GUARD_KNOCKOUT, SUBTITLES_GERBERT_DIALOG_IN_DARK_1, "movie_voice/103_gerbert_dialog_after_guard_knockuot");
				movie.onFinish = movie.onFinish + delegate() {
					//unlock
					m_zoneUnlockGerbert.Show();
				};
		   }
		   else
		   {
				//unlock
				m_zoneUnlockGerbert.Show();
		   }
		},Cursor.Type.Zoom);

		// Pick step frees Gerbert: on the first run it opens the basement scene, adds the scroll
		// page, sets GS_HO_LIST_FOUND and shows the note after the movie. The complete branch only
		// hides the zone and the idle animation.
		AddApplyToolTask("03_pick", m_zoneUnlockGerbert, delegate(Task task) { 

			m_zoneUnlockGerbert.Hide();
			m_animGerbertStandIdle.Hide();

			if (!task.complete)
			{
				//add portal
				SetNeedToVisitScene("107_castle_basement_ho");
				
				//add note
				Screen.AddPageToJournal("chapter_05/103_ho_scroll_note");

				//states
				GameState.Set(GS_HO_LIST_FOUND);
				var movie = PlayDialogMovie(MOVIE_GERBERT_DIALOG_AFTER_GETTING_JIMMY, MOVIE_DURATION_GERBERT_DIALOG_AFTER_GETTING_JIMMY, SUBTITLES_GERBERT_DIALOG_IN_DARK_3, "movie_voice/103_gerbert_dialog_after_getting_jimmy");
				movie.onFinish = movie.onFinish + delegate() {
					//open list
					m_note.ShowAndFadeIn();
					m_noteWasVisible = true;	
				};
			}

		},false).onNoTool += delegate (ApplyToolTask task) {

			// The responder argument is null here; RevisitDialogInDark never reads it.
			RevisitDialogInDark(null);

		};
		
		
		ValidateLayers();
	}
	
	public override void ValidateLayers()
	{
		base.ValidateLayers();
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);

		if(m_flagLampEnabled)
		{
			// Tracks the pointer every frame while the lamp is on, keeping z at -490.
			m_planeCenter.transform.position = new Vector3(App.mousePosition2D.x, App.mousePosition2D.y, -490);
		}
	}

	/// <summary>
	/// With no active tool the waiting dialog plays; with any tool held, that tool is dropped
	/// instead and no dialog plays.
	/// </summary>
	void RevisitDialogInDark(MouseResponder resp)
	{
		if (GenericPanel<InventoryPanel>.instance.activeTool == null)
		{
			PlayDialogMovie(MOVIE_GERBERT_DIALOG_WAITING_FOR_JIMMIES, MOVIE_DURATION_GERBERT_DIALOG_WAITING_FOR_JIMMIES, SUBTITLES_GERBERT_DIALOG_IN_DARK_2, "movie_voice/103_gerbert_dialog_waiting_for_jimmies");
		}
		else
		{
			GenericPanel<InventoryPanel>.instance.DropActiveTool();
		}
	}

	/// <summary>
	/// Adapter matching the Slingshot callback signature; it ignores the Slingshot argument and
	/// forwards to the parameterless overload.
	/// </summary>
	void SetOnButtonBackAction(Slingshot sl)
	{
		SetOnButtonBackAction ();
	}

	public override void OnLeave()
	{
		// Removes the adapter from the static Slingshot.OnClose event before the base leave logic
		// runs.
		Slingshot.OnClose -= SetOnButtonBackAction;

		base.OnLeave();
	}

	/// <summary>
	/// When the base yields no hint, falls back to the back portal and records that a transition
	/// was hinted, naming the portal.
	/// </summary>
	public override Vector2? GlobalHintCandidate()
	{
		var hint = base.GlobalHintCandidate();
		if(!hint.HasValue)
		{
			//portal
			hint = m_portalBack.globalPos;
			GameState.Set("is_transition_hinted");
			GameState.Set("is_portal_hinted", m_portalBack.name);
		}
		return hint;
	}
}
