/*
 * Runs the catacombs main view. Awake hides the forward portal, several later-stage layers and
 * every zoom zone except Gerbert's, then wires the zoom, level and lock-crack links. Start plays
 * ambient loops and registers the Gerbert trigger: a first trigger plays the long dialog and
 * reveals the zoom zones when it finishes, while an already completed task reveals them at once.
 * ValidateLayers runs at Start and whenever a zoom closes, and recomputes prop visibility from
 * GameState flags and Tools. Once 04_zoom_nishe_disabled is set, it instead opens the floodgate
 * and leaves for the under-house level.
 */
using UnityEngine;

public class Scene_04_catacombs : QuestScene {
	[SerializeField]
	private ActiveZone m_portalBack;
	
	[SerializeField]
	private ActiveZone m_portal05UnderHouse;
	
	[SerializeField]
	private ActiveZone m_zoneZoomBoat;
	
	[SerializeField]
	private ActiveZone m_zoneZoomCandel;
	
	[SerializeField]
	private ActiveZone m_zoneZoomChest;
	
	[SerializeField]
	private ActiveZone m_zoneZoomNishe;
	
	[SerializeField]
	private ActiveZone m_zoneZoomWater;
	
	[SerializeField]
	private ActiveZone m_zoneZoomGerbert;

	[SerializeField]
	private ActiveZone m_zoneMgLock;

	/// <summary>
	/// Second exit to the previous level. It is wired by hand in Awake so it can use the MoveUp
	/// cursor while leading to the same place as m_portalBack.
	/// </summary>
	[SerializeField]
	private ActiveZone m_zonePortalBackDuplicate;
	
	[SerializeField]
	private ActiveZone m_zoneZoomWaterGate;
	
	[SerializeField]
	private CompositionSequence m_animChestOpen;
	
	[SerializeField]
	private GameElement m_animSingleCandle;

	[SerializeField]
	private CompositionSequence m_animWaterUp;

	[SerializeField]
	private CompositionElement m_animWaterInBoad;
	
	[SerializeField]
	private Sprite m_layerChestOpen;

	[SerializeField]
	private Sprite m_layerChestClose;

	[SerializeField]
	private Sprite m_layerFloodgateOpen;
	
	[SerializeField]
	private Sprite m_layerFloodgateCloseWater;
	
	[SerializeField]
	private Sprite m_layerReflectionOnBoat;

	[SerializeField]
	private Sprite m_layerReflectionOnBoat2;
	
	[SerializeField]
	private Sprite m_layerSeagrass;

	[SerializeField]
	private Sprite m_layerHalberd;
	
	[SerializeField]
	private Sprite m_layerStatue;
	
	[SerializeField]
	private Sprite m_layerPaper;

	[SerializeField]
	private Sprite m_layerStatueComplete;
	
	[SerializeField]
	private Sprite m_layerGrassWithHand;
	
	[SerializeField]
	private Sprite m_layerGrassWithoutHand;
	
	private const string GS_04_LOCK_CRACKED = "04_mg_lock_cracked";
	/// <summary>
	/// Set through SetIfNot in ValidateLayers, so the chest opening animation plays only on the
	/// first validation after the lock puzzle is complete.
	/// </summary>
	public const string GS_04_CHEST_ANIM_PLAYED = "04_chest_anim_played";
	public const string GS_DIALOG_WITH_GERBERT_ALREADY_PLAYED = "04_dialog_with_gerbert_already_played";
	
	public override void Awake() {
		base.Awake();
		// The forward portal stays hidden; OpenFloodGate leaves through it by calling GoToLevel
		// from a timer.
		m_portal05UnderHouse.Hide();
		m_animWaterUp.Hide();
		m_layerChestOpen.Hide();
		m_animChestOpen.StopAndHide();
		m_layerFloodgateOpen.Hide();
		m_layerReflectionOnBoat2.Hide();
		CreateZoomLink(m_zoneZoomBoat, "04_zoom_boat");
		CreateZoomLink(m_zoneZoomCandel, "04_zoom_candle");
		CreateZoomLink(m_zoneZoomChest, "04_zoom_chest");
		CreateZoomLink(m_zoneZoomNishe, "04_zoom_nishe");
		CreateZoomLink(m_zoneZoomWater, "04_zoom_water");
		CreateZoomLink(m_zoneZoomWaterGate, "04_zoom_flootgate");
		CreateLevelLink(m_portalBack, "03_dedlock", true, Cursor.Type.MoveDown);
		CreateLevelLink(m_portal05UnderHouse, "05_under_house", Cursor.Type.MoveUp);
		CreateLockcrackLink(m_zoneMgLock, "04_mg_lockcrack");
		m_zonePortalBackDuplicate.cursor = Cursor.Type.MoveUp;
		m_zonePortalBackDuplicate.onMouseClick += (resp) => {
			GoToLevel(m_portalBack);
		};
		// These zones stay hidden until the Gerbert task reveals them in Start. The chest zone is
		// left out there and only appears from ValidateLayers after the lock is cracked.
		m_zoneZoomBoat.Hide();
		m_zoneZoomCandel.Hide();
		m_zoneZoomChest.Hide();
		m_zoneZoomNishe.Hide();
		m_zoneZoomWater.Hide();
		m_zoneMgLock.Hide();
		m_zoneZoomWaterGate.Hide();
	}

	public override void Start() {
		base.Start();
		Screen.AddPageToJournal("map/map_01_04");
		
		PlayInternoise("04/04_internoise");
		PlaySound("04/04_zoom_boat_1", true);
		PlaySound("04/04_zone_main_gerbert", true);
		PlaySound("04/04_zone_main_rope", true);

		AddTriggerTask(m_zoneZoomGerbert, (task) => {
			m_zoneZoomGerbert.onMouseClick += (resp) => {
				PlayDialogMovie(
					DIALOG_04_WITH_GERBERT_REPEAT,
					DIALOG_DURATION_04_WITH_GERBERT_REPEAT,
					DIALOG_04_WITH_GERBERT_REPLAY_SUBTITLES,
					"movie_voice/04_dialog_with_gerbert_repeat",
					"04/04_zone_main_gerbert", "movie_sound/04_dialog_with_gerbert"
				);
			};
			
			// A first trigger plays the full dialog; when the task is already complete, the zones
			// are revealed without it. The repeat-dialog click handler above is attached in both
			// cases.
			if (!task.complete) {
				// The Gerbert ambient loop is silenced for the dialog and restarted in onFinish.
				StopSound("04/04_zone_main_gerbert");
				GameState.Set(GS_DIALOG_WITH_GERBERT_ALREADY_PLAYED, true);
				var dialog = PlayDialogMovie(
					DIALOG_04_WITH_GERBERT,
					DIALOG_DURATION_04_WITH_GERBERT,
					"04_dialog_with_gerbert.srt",
					"movie_voice/04_dialog_with_gerbert",
					"movie_sound/04_dialog_with_gerbert"
				);
				dialog.onFinish += () => {
					m_zoneZoomBoat.Show();
					m_zoneZoomCandel.Show();
					m_zoneZoomNishe.Show();
					m_zoneZoomWater.Show();
					m_zoneMgLock.Show();
					m_zoneZoomWaterGate.Show();
					
					PlaySound("04/04_zone_main_gerbert", true);
				};
			} else {
				m_zoneZoomBoat.Show();
				m_zoneZoomCandel.Show();
				m_zoneZoomNishe.Show();
				m_zoneZoomWater.Show();
				m_zoneMgLock.Show();
				m_zoneZoomWaterGate.Show();
			}

		}, Cursor.Type.Zoom);
		ValidateLayers();
	}
	
	public override void OnZoomClose(ZoomScene zoom) {
		base.OnZoomClose(zoom);
		// Re-evaluating here makes flags set and tools taken inside the zoom show on the main
		// view.
		ValidateLayers();
	}	
	
	public override void ValidateLayers() {
		base.ValidateLayers();
		// This flag ends the scene: input is blocked, the floodgate opens and the remaining layer
		// updates are skipped. Because ValidateLayers also runs after each zoom closes,
		// OpenFloodGate can be reached from Start or from OnZoomClose.
		if (GameState.Has("04_zoom_nishe_disabled")) {
			m_inputBlocker.Show();
			OpenFloodGate();
			return;
		}
		
		m_layerPaper.visible = !GameState.Has("04_zoom_flootage_pictre_picked");
		
		m_animSingleCandle.visible = !Tools.Have("04_candle");
		
		m_layerSeagrass.visible = !GameState.Has("04_zoom_water_disabled");
		
		m_animWaterInBoad.visible = !Tools.AlreadyBeenUsed("03_scoop");

		m_layerHalberd.visible = !Tools.Have("04_halberd");

		m_layerStatue.visible = !GameState.Has("04_zoom_nishe_statue_correct");
		
		m_layerStatueComplete.visible = GameState.Has("04_zoom_nishe_statue_correct");
		
		m_layerGrassWithoutHand.visible = Tools.Have("04_hand");
		// The two grass layers are always opposite: holding 04_hand shows the without-hand layer
		// and hides the with-hand one.
		m_layerGrassWithHand.visible = !m_layerGrassWithoutHand.visible;
		
		if (GameState.Has("04_mg_lockcrack_complete")) {
			// The true branch plays the opening once; later validations restore the open chest
			// directly. Both branches remove the lock zone and the closed sprite.
			if (GameState.SetIfNot(GS_04_CHEST_ANIM_PLAYED, true)) {
				// destroysOnEnd removes the sequence after playback, which is why the else branch
				// checks it for null before destroying it.
				m_animChestOpen.destroysOnEnd = true;
				m_animChestOpen.onFinish += (anim) => {
					m_layerChestOpen.Show();
					m_zoneZoomChest.Show();
				};
				m_animChestOpen.ShowAndPlay();
				PlaySound("04/04_zone_main_chest", false);
			} else {
				if (m_animChestOpen != null) {
					m_animChestOpen.Destroy();
				}
				m_layerChestOpen.Show();
				m_zoneZoomChest.visible = !GameState.Has("04_zoom_chest_disabled");
			}
			m_zoneMgLock.Hide();
			// After the first pass the closed sprite is already destroyed, and Unity's null
			// comparison keeps this from running twice.
			if (m_layerChestClose != null) {
				m_layerChestClose.Destroy();
			}
		}
	}

	private void OpenFloodGate() {
		m_layerFloodgateOpen.ShowAndFadeIn();
		m_layerFloodgateCloseWater.FadeOutAndHide();
		m_layerReflectionOnBoat.FadeOutAndHide();
		m_animWaterUp.ShowAndFadeIn();

		// After TIMER_GO_TO_NEXT_LOCATION (1), the closed-water layer is removed and the level
		// changes to the under-house portal.
		AddTimer(TIMER_GO_TO_NEXT_LOCATION, (a) => {
			m_layerFloodgateCloseWater.Destroy();
			GoToLevel(m_portal05UnderHouse);
		});
	}

	private const float TIMER_GO_TO_NEXT_LOCATION = 1f;

	private const string DIALOG_04_WITH_GERBERT = "04_dialog_with_gerbert";
	private const float DIALOG_DURATION_04_WITH_GERBERT = 25f;
	private const string DIALOG_04_WITH_GERBERT_REPEAT = "04_dialog_with_gerbert_repeat";
	private const float DIALOG_DURATION_04_WITH_GERBERT_REPEAT = 4f;
	private const string DIALOG_04_WITH_GERBERT_REPLAY_SUBTITLES = "04_dlg_gerbert_replay.srt";

	public override Vector2? GlobalHintCandidate() {
		// Scene hints are consulted only when the base returns nothing: the lock zone until its
		// puzzle is done, then the nishe zone once 04_ring has been used, which also sets
		// is_transition_hinted. Otherwise null is returned.
		Vector2? pos = base.GlobalHintCandidate();
		if (pos == null) {
			if (!GameState.Has("04_mg_lockcrack_complete")) {
				pos = m_zoneMgLock.globalPos;
			} else if (Tools.AlreadyBeenUsed("04_ring")) {
				pos = m_zoneZoomNishe.globalPos;
				GameState.Set("is_transition_hinted");
			}
		}
		return pos;
	}

}
