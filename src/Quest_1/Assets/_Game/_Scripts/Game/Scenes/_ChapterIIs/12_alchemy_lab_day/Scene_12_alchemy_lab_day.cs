/*
 * Runs the daytime alchemy lab scene. Awake wires the back and zoom links and hides every
 * interactive zone. Start hooks up the slingshot and the looping bulb and smoke animations, then
 * adds the alchemist tasks. The tasks run in order: breaking the window shows the pills zone, the
 * medicine cures the alchemist and shows his zoom zone, the decipher hands over an element tool,
 * and after that only a repeat dialog remains. What is visible is not stored. ValidateLayers and
 * ValidateZones rebuild it from GameState flags and tool records each time a zoom closes, a lock
 * closes or a dialog ends.
 */
using System;
using UnityEngine;

public class Scene_12_alchemy_lab_day : QuestScene
{
	public const string GS_FIRST_VISIT_12_ALCHEMY_LAB_DAY = "gs_first_visit_12_alchemy_lab_day";
	public const string GS_WINDOW_DESTROYED = "slingshot_12_window_destroyed";
	/// <summary>
	/// This flag unlocks every zoom zone in ValidateZones. It is set either by the first
	/// no-medicine click or by using the decipher.
	/// </summary>
	public const string GS_FIRST_DIALOG_ALREADY_PLAYED = "12_alchemy_lab_day_first_dialog_already_played";
	/// <summary>
	/// ValidateLayers uses this flag to switch the alchemist from the ill animation to the waiting
	/// one.
	/// </summary>
	public const string GS_MEDICINE_APPLYED_ON_ALCHEMIST = "12_alchemy_lab_day_medicine_applyed_on_alchemist";
	
	private const string MOVIE_ALCHEMIST_DIALOG_SICK = "12_alchemist_dialog_sick";
	private const float MOVIE_DURATION_ALCHEMIST_DIALOG_SICK = 23.5f;
	
	private const string MOVIE_ALCHEMIST_DIALOG_SICK_REPEAT = "12_alchemist_dialog_sick_repeat";
	private const float MOVIE_DURATION_ALCHEMIST_DIALOG_SICK_REPEAT = 6f;
	private const string MOVIE_SUBTITLE_ALCHEMIST_DIALOG_SICK_REPEAT = "12_alchem_dlg_sick_repeat.srt";
	
	private const string MOVIE_ALCHEMIST_DIALOG_CURED = "12_alchemist_dialog_cured";
	private const float MOVIE_DURATION_ALCHEMIST_DIALOG_CURED = 37.5f;
	
	private const string MOVIE_ALCHEMIST_DIALOG_WAITING_FOR_CIPHER = "12_alchemist_dialog_waiting_for_cipher";
	private const float MOVIE_DURATION_ALCHEMIST_DIALOG_WAITING_FOR_CIPHER = 4f;
	private const string MOVIE_SUBTITLE_ALCHEMIST_DIALOG_WAITING_FOR_CIPHER = "12_dlg_waiting_for_cipher.srt";
	
	private const string MOVIE_ALCHEMIST_DIALOG_AFTER_GETING_CIPHER = "12_alchemist_dialog_after_getting_cipher";
	private const float MOVIE_DURATION_ALCHEMIST_DIALOG_AFTER_GETING_CIPHER = 35f;
	private const string MOVIE_SUBTITLE_ALCHEMIST_DIALOG_AFTER_GETING_CIPHER = "12_dlg_after_get_cipher.srt";
	
	private const string MOVIE_ALCHEMIST_DIALOG_THINKING_ON_CIPHER = "12_alchemist_dialog_thinking_on_cipher";
	private const float MOVIE_DURATION_ALCHEMIST_DIALOG_THINKING_ON_CIPHER = 4.2f;
	private const string MOVIE_SUBTITLE_ALCHEMIST_DIALOG_THINKING_ON_CIPHER = "12_dlg_thinking_on_cipher.srt";
		
	[SerializeField] private ActiveZone m_zoneZoomChute;
	[SerializeField] private ActiveZone m_zoneZoomCrusher;
	[SerializeField] private ActiveZone m_zoneZoomSecret;
	[SerializeField] private ActiveZone m_zoneZoomRetort;
	[SerializeField] private ActiveZone m_zoneZoomOwen;
	[SerializeField] private ActiveZone m_zoneZoomAlchemist;
	[SerializeField] private ActiveZone m_portalBack;
	[SerializeField] private ActiveZone m_zoneSlingshotTarget;
	[SerializeField] private ActiveZone m_zoneMgAlchemist;
	[SerializeField] private ActiveZone m_zoneRevisitDialog;
	[SerializeField] private ActiveZone m_zoneApplyPills;
	
	[SerializeField] private CompositionSequence m_animAlchimikIll;
	[SerializeField] private CompositionSequence m_animAlchimikRead;
	[SerializeField] private CompositionSequence m_animAlchemistWait;
	[SerializeField] private CompositionSequence m_animCrusher;
	[SerializeField] private CompositionSequence m_animationBulbRandom1;
	[SerializeField] private CompositionSequence m_animationBulbRandom2;
	[SerializeField] private CompositionSequence m_animationSmokeRandom;
	[SerializeField] private CompositionSequence m_animationSmokeInside;
	[SerializeField] private CompositionSequence m_animationSmokeOutside;
	[SerializeField] private CompositionSequence m_animationDebrisWindow;
	[SerializeField] private CompositionSequence m_animationIdle;

	[SerializeField] private Sprite m_animWater;
	[SerializeField] private Sprite m_animFire1;
	[SerializeField] private Sprite m_animFire2;
	
	[SerializeField] private Sprite m_layerBrokenWindow;
	[SerializeField] private Sprite m_layerBulb;
	[SerializeField] private Sprite m_layerSafeDoor;
	[SerializeField] private Sprite m_layerGreenRetortSmoke;
	[SerializeField] private Sprite m_layerYellowRetortSmoke;
	[SerializeField] private Sprite m_layerRetortGreen;
	[SerializeField] private Sprite m_layerRetortYellow;
	[SerializeField] private Sprite m_layerEnfineVertical;
	[SerializeField] private Sprite m_layerEngineDetached;
	[SerializeField] private Sprite m_layerEngineAttached;
	[SerializeField] private GameContainer m_layerOwen;
	
	public override void Awake()
	{
		base.Awake();
		
		// Registers the pills zone with the global hint system, tied to the first-dialog flag.
		GlobalHint.RegisterMiniQuestInfo(name, m_zoneApplyPills.name, GS_FIRST_DIALOG_ALREADY_PLAYED, false);
		
		// All three smoke objects are switched on here, whatever their saved state. The outside
		// smoke is then stopped and hidden below until the window breaks.
		m_animationSmokeInside.gameObject.SetActive(true);
		m_animationSmokeOutside.gameObject.SetActive(true);
		m_animationSmokeRandom.gameObject.SetActive(true); 
		m_animCrusher.Stop();
		
		// The idle fire animation runs only after the poker has been used in the oven zoom.
		if (GameState.Has("12_zoom_owen_poker_was_used_1"))
		{
			m_animationIdle.ShowAndPlay();
		}
		else
		{
			m_animationIdle.StopAndHide();
		}
		
		CreateLevelLink(m_portalBack, "11_street_day", true, Cursor.Type.MoveDown);
		CreateZoomLink(m_zoneZoomChute, "12_zoom_chute");
		CreateZoomLink(m_zoneZoomCrusher, "12_zoom_crusher");
		CreateZoomLink(m_zoneZoomSecret, "12_zoom_secret");
		CreateZoomLink(m_zoneZoomRetort, "12_zoom_retort");
		CreateZoomLink(m_zoneZoomOwen, "12_zoom_owen");
		CreateFSZoomLink(m_zoneMgAlchemist, "12_zoom_alchemy_table_day", Cursor.Type.Zoom);
		
		m_animationSmokeOutside.StopAndHide();
		m_animationDebrisWindow.StopAndHide();
		
		m_layerBrokenWindow.Hide();
		// All zoom zones start hidden. ValidateZones shows them again once the first dialog has
		// played.
		m_zoneZoomAlchemist.Hide();
		m_zoneZoomChute.Hide();
		m_zoneZoomCrusher.Hide();
		m_zoneZoomOwen.Hide();
		m_zoneZoomRetort.Hide();
		m_zoneZoomSecret.Hide();
		m_zoneMgAlchemist.Hide();
		
		m_zoneApplyPills.Hide();
		
		m_zoneRevisitDialog.Hide();
	}
		
	public override void Start()
	{
		base.Start();
		
		PlaySound("12/12_zone_main_fon", true);
		
		// OnFired runs the window-breaking sequence, and OnCloseSlingshot restores the back
		// button.
		CreateSlingshotLink(m_zoneSlingshotTarget, "11_stone", TARGET_12_WINDOW, OnFired, OnCloseSlingshot, null);
		
		// Each call starts its own endless self-rescheduling loop. The two bulbs share the
		// retort_2 sound.
		RandomAnimation(m_animationBulbRandom1, m_sounds["retort_2"]);
		RandomAnimation(m_animationBulbRandom2, m_sounds["retort_2"]);
		RandomAnimation(m_animationSmokeRandom, m_sounds["retort_1"]);
		
		// When the window is already broken, the scene shows the end state directly. The one-shot
		// debris and smoke objects are destroyed so they never play, and the zones are refreshed.
		if (GameState.Has(GS_WINDOW_DESTROYED))
		{
			m_layerBrokenWindow.Show();
			m_zoneApplyPills.Show();
		
			Destroy(m_animationDebrisWindow.gameObject);
			Destroy(m_animationSmokeInside.gameObject);
			Destroy(m_animationSmokeOutside.gameObject);
		
			ValidateZones();
			ValidateLayers();
		}
		else
		{
			// This smoke loop plays only while the window is intact. OnFired stops it when the
			// inside smoke ends.
			PlaySound("12/12_zone_main_smoke", true);
		}
		
		// Opens the secret zoom automatically once, after its minigame is complete but before the
		// zoom has been revisited.
		if (!GameState.Has("12_zoom_secret_visited_after_minigame_12_secret_complete") && GameState.Has("12_mg_secret_complete"))
			OpenZoom(m_zoneZoomSecret);
		
		AddApplyToolTask("12_medicine", m_zoneApplyPills, (task) =>
		{
			m_zoneApplyPills.Hide();
			m_zoneZoomAlchemist.Show();
		
			if (!task.complete)
			{
				// The active tool is dropped only if the medicine has not yet been given to the
				// librarian. The same condition is passed as the task's last argument.
				if (!GameState.Has("13_zoom_librarian_medicime_applyed_on_libman"))
					GenericPanel<InventoryPanel>.instance.DropActiveTool(withSound:true, animationNeed:true);
			
				GameState.Set(GS_MEDICINE_APPLYED_ON_ALCHEMIST);
				// Run after setting the medicine flag, so the ill animation gives way to the
				// waiting one at once.
				ValidateLayers();

				PlayDialogMovie(MOVIE_ALCHEMIST_DIALOG_CURED, MOVIE_DURATION_ALCHEMIST_DIALOG_CURED,
								"12_alchemist_dialog_cured.srt", "movie_voice/12_alchemist_dialog_cured");
			}
		},
		!GameState.Has("13_zoom_librarian_medicime_applyed_on_libman")).onNoTool += task =>
		{
			// The first click without medicine sets the flag. It also adds the journal page, marks
			// the street for a visit and plays the long sick dialog. Later clicks play only the
			// short repeat.
			if (GameState.SetIfNot(GS_FIRST_DIALOG_ALREADY_PLAYED, true))
			{
				SetNeedToVisitScene("11_street_day");
				
				Screen.AddPageToJournal("chapter_02/12_zoom_alchemist_note");
				var video = PlayDialogMovie(MOVIE_ALCHEMIST_DIALOG_SICK, MOVIE_DURATION_ALCHEMIST_DIALOG_SICK,
											"12_alchemist_dialog_sick.srt", "movie_voice/12_alchemist_dialog_sick");
						
				video.onFinish += () =>
				{
					ShowTip("12_day_after_first_dialog");
					// Runs after the movie ends. The zoom zones gated on the first-dialog flag
					// appear only now.
					ValidateZones();
					ValidateLayers();
				};
			}
			else
			{
				PlayDialogMovie(	MOVIE_ALCHEMIST_DIALOG_SICK_REPEAT, MOVIE_DURATION_ALCHEMIST_DIALOG_SICK_REPEAT,
									MOVIE_SUBTITLE_ALCHEMIST_DIALOG_SICK_REPEAT,
									"movie_voice/12_alchemist_dialog_sick_repeat");
			}
		};
				
		AddApplyToolTask("09_decipher", m_zoneZoomAlchemist, (task) =>
		{
			m_zoneZoomAlchemist.Hide();
			m_zoneRevisitDialog.Show();
				
			if (!task.complete)
			{
				ValidateLayers();
				// Setting the first-dialog flag here too keeps the zoom zones available after this
				// path.
				GameState.Set(GS_FIRST_DIALOG_ALREADY_PLAYED);
				
				var video = PlayDialogMovie(MOVIE_ALCHEMIST_DIALOG_AFTER_GETING_CIPHER, MOVIE_DURATION_ALCHEMIST_DIALOG_AFTER_GETING_CIPHER,
											MOVIE_SUBTITLE_ALCHEMIST_DIALOG_AFTER_GETING_CIPHER,
											"movie_voice/12_alchemist_dialog_after_getting_cipher");
					
				// The element tool is given only after the movie finishes, so the found-item
				// screen does not overlap it.
				video.onFinish += () =>
				{
					ToolFoundScreen.Show(Tools.Add("11_minigame_4_element_1"));
				};
			}
			else if (!Tools.Have("11_minigame_4_element_1"))
			{
				ToolFoundScreen.Show(Tools.Add("11_minigame_4_element_1"));
			}
		},
		false).onNoTool += task =>
		{
			PlayDialogMovie(	MOVIE_ALCHEMIST_DIALOG_WAITING_FOR_CIPHER, MOVIE_DURATION_ALCHEMIST_DIALOG_WAITING_FOR_CIPHER,
								MOVIE_SUBTITLE_ALCHEMIST_DIALOG_WAITING_FOR_CIPHER,
								"movie_voice/12_alchemist_dialog_waiting_for_cipher");
		};
		
		// Shown once the decipher task has run. It replays the short thinking dialog on every
		// click.
		AddTrigger(m_zoneRevisitDialog, resp =>
		{
			PlayDialogMovie(	MOVIE_ALCHEMIST_DIALOG_THINKING_ON_CIPHER, MOVIE_DURATION_ALCHEMIST_DIALOG_THINKING_ON_CIPHER,
								MOVIE_SUBTITLE_ALCHEMIST_DIALOG_THINKING_ON_CIPHER,
								"movie_voice/12_alchemist_dialog_thinking_on_cipher");
		}, Cursor.Type.Zoom, false);
		
		ValidateLayers();
	}
		
	public override void OnZoomClose(ZoomScene zoom)
	{
		// A zoom can change tools or flags, so both zones and layers are recomputed. A closed lock
		// refreshes zones only.
		base.OnZoomClose(zoom);
		ValidateZones();
		ValidateLayers();
	}
	
	public override void OnLockClose(LockCrackScene scene)
	{
		base.OnLockClose(scene);
		ValidateZones();
	}
			
	public override void ValidateLayers()
	{
		base.ValidateLayers();
		
		// There are three engine states. With both cogwheels used and the engine moved, the
		// crusher runs and the attached engine loops. With both cogwheels used but the engine not
		// moved, the detached engine loops. Otherwise the detached engine is shown standing still.
		if (Tools.AlreadyBeenUsed("11_cogwheel_1") &&
			Tools.AlreadyBeenUsed("12_cogwheel_2"))
		{
			if (Scene_12_zoom_crusher.IsEngineMoved)
			{
				m_animCrusher.ShowAndPlay();
				
				m_layerEngineAttached.Show();
				m_layerEngineAttached.PlayAnimation(ChangeType.StartToEndCycled);
				
				m_layerEnfineVertical.Hide();
				m_layerEngineDetached.Hide();
			}
			else
			{
				m_animCrusher.StopAndHide();
				
				m_layerEngineAttached.Hide();
				m_layerEngineAttached.StopAnimation();
				
				m_layerEnfineVertical.Show();
				m_layerEngineDetached.Show();
				m_layerEngineDetached.PlayAnimation(ChangeType.StartToEndCycled);
			}
		}
		else
		{
			m_layerEngineAttached.Hide();
			m_layerEngineAttached.StopAnimation();
			
			m_layerEnfineVertical.Show();
			m_layerEngineDetached.Show();
			m_layerEngineDetached.StopAnimation();
		}

		m_layerSafeDoor.visible = !Tools.AlreadyBeenUsed("13_wooden_dice");
		
		// Example: while the orange retort is not in the inventory and coal is held, the yellow
		// retort and its smoke both show. Once the orange retort is taken, both hide.
		m_layerRetortYellow.visible = !Tools.Have("12_orange_retort");
		m_layerYellowRetortSmoke.visible = m_layerRetortYellow.visible && Tools.Have("12_coal");
		// The green retort and its smoke show after the green retort is used and until the hot one
		// is held.
		m_layerRetortGreen.visible = Tools.AlreadyBeenUsed("12_green_retort") && !Tools.Have("12_green_retort_hot");
		m_layerGreenRetortSmoke.visible = m_layerRetortGreen.visible;
		
		m_layerOwen.visible = GameState.Has("12_zoom_owne_opened");
		
		m_animFire1.visible = GameState.Has("12_zoom_owen_poker_was_used_1");
		m_animFire2.visible = GameState.Has("12_zoom_owen_poker_was_used_1");
		
		m_animWater.visible = Tools.Have("12_pouch_grass");
		
		// The chute sound loops whenever the grass pouch is held.
		if (Tools.Have("12_pouch_grass"))
			PlaySound("12/12_zoom_chute_sream_3", true);
		
		m_layerBulb.visible = Tools.AlreadyBeenUsed("12_orange_retort");
	
		// One looping smoke sound covers both retort smokes and stops when neither is visible.
		if (m_layerYellowRetortSmoke.visible || m_layerGreenRetortSmoke.visible)
			PlaySound("12/12_zone_main_smoke_01_39", true);
		else
			StopSound("12/12_zone_main_smoke_01_39");
		
		// Ill until the medicine is applied. Waiting from then until the decipher is used. Reading
		// after that.
		m_animAlchimikIll.visible = !GameState.Has(GS_MEDICINE_APPLYED_ON_ALCHEMIST);
		m_animAlchimikRead.visible = Tools.AlreadyBeenUsed("09_decipher");
		m_animAlchemistWait.visible = GameState.Has(GS_MEDICINE_APPLYED_ON_ALCHEMIST) && !Tools.AlreadyBeenUsed("09_decipher");
		
		// Holding either mineral marks the crusher zoom as needing a visit.
		if (Tools.HaveAlive("12_mineral_firsr") ||
			Tools.HaveAlive("12_mineral_second"))
		{
			SetNeedToVisitScene("12_zoom_crusher");
		}
		
		// Holding gloves and coal but not the orange retort marks the retort zoom as needing a
		// visit.
		if (Tools.HaveAlive("12_gloves") &&
			Tools.Have("12_coal") &&
			!Tools.Have("12_orange_retort"))
		{
			SetNeedToVisitScene("12_zoom_retort");
		}
	}

	public void ValidateZones()
	{
		// Each zoom zone shows only after the first dialog and until its own disabled flag is set.
		// The alchemy table zone hides once its minigame is complete.
		m_zoneMgAlchemist.visible = !Scene_12_zoom_alchemy_table_day.IsComplete && GameState.Has(GS_FIRST_DIALOG_ALREADY_PLAYED);
		
		m_zoneZoomChute.visible = !GameState.Has("12_zoom_chute_disabled") && GameState.Has(GS_FIRST_DIALOG_ALREADY_PLAYED);
		m_zoneZoomCrusher.visible = !GameState.Has("12_zoom_crusher_disabled") && GameState.Has(GS_FIRST_DIALOG_ALREADY_PLAYED);
		m_zoneZoomOwen.visible = !GameState.Has("12_zoom_owen_disabled") && GameState.Has(GS_FIRST_DIALOG_ALREADY_PLAYED);
		m_zoneZoomRetort.visible = !GameState.Has("12_zoom_retort_disabled") && GameState.Has(GS_FIRST_DIALOG_ALREADY_PLAYED);
		m_zoneZoomSecret.visible = !GameState.Has("12_zoom_secret_disabled") && GameState.Has(GS_FIRST_DIALOG_ALREADY_PLAYED);
	}
	
	// animations:
	private void RandomAnimation(CompositionSequence sequence, string sound = "")
	{
		// Plays the sound and the sequence, then schedules the next run after a delay from
		// Randomizer.Byte(3, 7). Each run re-arms itself, so the loop never ends on its own.
		PlaySound(sound, false);
		sequence.Play();
		
		AddTimer(Randomizer.Byte(3, 7), finish =>
		{
			RandomAnimation(sequence, sound);
		});
	}
	
	private void OnFired()
	{
		// The broken window and the pills zone appear at once. Input stays blocked until the last
		// animation in the chain ends.
		m_zoneSlingshotTarget.Hide();
		m_layerBrokenWindow.Show();
		m_zoneApplyPills.Show();
		
		m_inputBlocker.Show();
		
		PlayAnimWithSound(m_animationDebrisWindow, "12/12_broke_window").onFinish += (finish) =>
		{
			Destroy(m_animationDebrisWindow.gameObject);
			
			// Cyclic is turned off so the looping smoke runs to an end, and sped up to 2.5 so it
			// ends sooner. The next step waits on its onFinish.
			m_animationSmokeInside.cyclic = false;
			m_animationSmokeInside.m_speedDefined = true;
			m_animationSmokeInside.speed = 2.5f;
			
			m_animationSmokeInside.onFinish += (smokeFinish) =>
			{
				// The smoke loop stops only once the inside smoke is gone, and the outside smoke
				// then takes over.
				StopSound("12/12_zone_main_smoke");
				Destroy(m_animationSmokeInside.gameObject);
				
				PlayAnimWithSound(m_animationSmokeOutside, "12/12_zone_main_break_window").onFinish += (anim) =>
				{
					m_inputBlocker.Hide();
					ShowTip("12_day_on_smoke_out");
				};
			};
		};
	}
	
	private void OnCloseSlingshot(Slingshot sl)
	{
		// Restores the scene's back-button behaviour after the slingshot view closes.
		SetOnButtonBackAction();
	}
	
	protected override void FirstVisit(Scene obj)
	{
		base.FirstVisit(obj);
		
		GameState.Set(GS_FIRST_VISIT_12_ALCHEMY_LAB_DAY, true);
		ShowTip("12_day_on_first_visit");
		Screen.AddPageToJournal("chapter_02/12_alchemy_lab_day_note");
	}
	
	public override void OnLeave()
	{
		// Detaches the handler from the Slingshot.OnClose event so it does not run after this
		// scene is left.
		Slingshot.OnClose -= OnCloseSlingshot;
		
		base.OnLeave();
	}

	public override Vector2? GlobalHintCandidate()
	{
		Vector2? pos = base.GlobalHintCandidate();
		
		// If the base class finds no hint, the back portal is hinted instead, and flags record
		// that a transition was hinted and which portal.
		if (pos == null)
		{
			pos = m_portalBack.globalPos;
			
			GameState.Set("is_transition_hinted");
			GameState.Set("is_portal_hinted", m_portalBack.name);
		}
		
		return pos;
	}
}
