/*
 * Runs the castle courtyard scene. Awake wires the level and zoom links and hides the barrel,
 * window and prison zooms. ValidateLayers then shows or hides zones, sprites and animations from
 * GameState flags and tool use. It runs on Start and again whenever a zoom closes, so progress
 * made inside a zoom shows up here: the hammer on the wheel, the window opened, the nail used.
 * Applying the guard pass opens the prison zoom. The hint logic points at the tower portal at one
 * stage of the story.
 */
using UnityEngine;

public class Scene_103_castle_courtyard : QuestScene {
	/// <summary>
	/// Set the first time the wheel-hammer flag is seen. From then on, ValidateLayers rewinds the
	/// cart instead of playing its move again.
	/// </summary>
	public const string GS_MOVED_CART_4				= "103_castle_courtyard_moved_cart_4";
	public const string GS_WINDOW_OPENED			= "103_castle_courtyard_window_opened";
	
	private const string MOVIE_GUARD_DIALOG			= "103_guard_dialog";
	private const float MOVIE_DURATION_GUARD_DIALOG	= 5.3f;
	private const string MOVIE_GUARD_DIALOG_PASS	= "103_guard_dialog_pass";
	private const float MOVIE_DURATION_GUARD_DIALOG_PASS = 10.5f;
	private const string SUBTITLES_GUARD_DIALOG_1	= "103_guard_dialog_1.srt";
	private const string SUBTITLES_GUARD_DIALOG_2	= "103_guard_dialog_2.srt";
  [SerializeField] private ActiveZone m_portal35InsideTower;
  [SerializeField] private ActiveZone m_portalBack;
  [SerializeField] private ActiveZone m_zoneRoofTip;
  [SerializeField] private ActiveZone m_zoneZoomBarrel;
  [SerializeField] private ActiveZone m_zoneZoomGate;
  [SerializeField] private ActiveZone m_zoneGuard;
  [SerializeField] private ActiveZone m_zoneZoomHammers;
  [SerializeField] private ActiveZone m_zoneZoomPrison;
  [SerializeField] private ActiveZone m_zoneZoomWheel;
  [SerializeField] private ActiveZone m_zoneZoomWindow;
  [SerializeField] private CompositionSequence m_animBirds;
  [SerializeField] private CompositionSequence m_animCart;
  [SerializeField] private CompositionSequence m_animRatRunning1;
  [SerializeField] private CompositionSequence m_animRatRunning2;
  [SerializeField] private CompositionSequence m_animWindow;
  [SerializeField] private Sprite m_layerWood;
  [SerializeField] private Sprite m_layerRope;

  public override void Awake() {
		base.Awake();

		CreateLevelLink(m_portalBack, "102_backstreet", true, Cursor.Type.MoveDown);
		CreateZoomLink(m_zoneZoomGate, "103_zoom_gate");
		CreateZoomLink(m_zoneZoomHammers, "103_zoom_hammers");
		CreateZoomLink(m_zoneZoomWheel, "103_zoom_wheel");
		CreateZoomLink(m_zoneZoomWindow, "103_zoom_window");
		CreateZoomLink(m_zoneZoomBarrel, "103_zoom_barrel");
		CreateFSZoomLink(m_zoneZoomPrison, "103_zoom_prison", Cursor.Type.MoveLeft);
		CreateLevelLink(m_portal35InsideTower, "104_inside_tower", Cursor.Type.MoveRightUp);
		
		// These start hidden. ValidateLayers later shows the barrel and window zones, and the
		// guard-pass task shows the prison zoom.
		m_zoneZoomBarrel.Hide();
		m_zoneZoomWindow.Hide();
		m_zoneZoomPrison.Hide();
		
		PlayRandomAnimation(m_animBirds, "103/34_castle_courtyard_birds",
			0, 15, 5);
		PlayRandomAnimationAll(16, 22, "common/animals/mouses", m_animRatRunning1, m_animRatRunning2);
		m_animCart.Stop();
        m_animWindow.Stop();
    }

	public override void Start() {
		base.Start();
    PlayInternoise(m_sounds["internoise"]);
		ShowTipOnClick(m_zoneRoofTip, "103_on_roof_click");
		ValidateLayers();

		Screen.AddPageToJournal("map/map_102_106");

		// The callback handles both a fresh use of the pass and an already completed task. Both
		// swap the guard zone for the prison zoom, but only a fresh use plays the pass dialog and
		// then moves into the prison zoom half a second after the dialog ends.
		AddApplyToolTask("108_guard_pass", m_zoneGuard, (task) => {
			m_zoneGuard.Hide();
			m_zoneZoomPrison.Show();
			if (!task.complete) {
				var movie = PlayDialogMovie(MOVIE_GUARD_DIALOG_PASS, MOVIE_DURATION_GUARD_DIALOG_PASS,
					SUBTITLES_GUARD_DIALOG_2, "movie_voice/103_guard_dialog_pass");
				movie.onFinish += () => GoToLevelAt(0.5f, m_zoneZoomPrison);
			}
		})
			.onNoTool += (task) => {
				// Clicking the guard without the pass adds the guard note to the journal and plays
				// the first dialog instead.
				Screen.AddPageToJournal("chapter_05/103_zoom_guard_note");
				PlayDialogMovie(MOVIE_GUARD_DIALOG, MOVIE_DURATION_GUARD_DIALOG,
					SUBTITLES_GUARD_DIALOG_1, "movie_voice/103_guard_dialog");
			};

		ValidateLayers();
	}
	
	public override void OnZoomClose(ZoomScene zoom) {
		base.OnZoomClose(zoom);
		ValidateLayers();
	}
	
	public override void ValidateLayers() {
		base.ValidateLayers();
		// Everything in this block depends on the hammer having been applied in the wheel zoom.
		if (GameState.Has("103_zoom_wheel_hammer_applyed")) {
			m_zoneZoomWindow.Show();
			m_zoneZoomBarrel.visible = !GameState.Has("103_zoom_barrel_disabled");
            // SetIfNot works as a once-only guard here. The first validation after the hammer is
            // applied sets the flag and plays the cart with input blocked until the animation
            // ends. Later validations only rewind the cart animation.
            if (GameState.SetIfNot(GS_MOVED_CART_4)) {
                m_inputBlocker.Show();
                PlayAnimWithSound(m_animCart, "103/34_castle_courtyard_cart")
                    .onFinish += (anim) => { ShowTip("103_zoom_on_window_zone_unlocked"); m_inputBlocker.Hide(); };
            } else {
                m_animCart.Rewind(false);
                m_animCart.Rewind();
            }
        }
        // This assignment decides the final window-zone state and overrides the Show above. For
        // example, after the cart flag is set and before the window is opened, the zone stays
        // visible. Once 103_zoom_window_window_opened is set, the zone hides and the tower portal
        // appears.
        m_zoneZoomWindow.visible = GameState.Has(GS_MOVED_CART_4)
                                && !GameState.Has("103_zoom_window_window_opened");

        m_portal35InsideTower.visible = GameState.Has("103_zoom_window_window_opened");

        // The window animation appears once the nail from the gate zoom has been used.
        m_animWindow.visible = Tools.AlreadyBeenUsed("103_nail");

		m_zoneRoofTip.visible = !Tools.Have("105_sheets");
		m_layerWood.visible = !GameState.Has("103_zoom_wheel_hammer_applyed");
        m_layerRope.visible = GameState.Has("104_mg_balista_movie_played");

        // The window sound plays only once, because GS_WINDOW_OPENED is set the first time the
        // nail is found used.
        if (Tools.AlreadyBeenUsed("103_nail") && GameState.SetIfNot(GS_WINDOW_OPENED)) {
            PlaySound(m_sounds["opwn_window"]);
        }
    }

    protected override void FirstVisit(Scene scene) {
        base.FirstVisit(scene);
        ShowTip("103_after_first_visit_movie");
        x = m_scrollLeftDistance;
        SetNeedToVisitScene("103_zoom_hammers");
    }

    public override Vector2? GlobalHintCandidate() {
		var hintCandidate = base.GlobalHintCandidate();
		// The condition reduces to: no base hint, the pass owned, no empty sphere bottle, and
		// neither the prison list found nor the basement complete. For example, with the list
		// found but the basement unfinished, the first operand inside the negation is true, so no
		// portal hint is given.
		if (hintCandidate == null
            && Tools.Have("108_guard_pass")
			&& !Tools.Have("103_empty_sphere_bottle")
            && !(GameState.Has("103_zoom_prison_ho_list_found") && !GameState.Has("107_castle_basement_ho_complete")
                    || GameState.Has("107_castle_basement_ho_complete")
            )
		) {
			// The portal is hinted only while it is visible, which requires the window to be
			// opened. The two flags record that a transition to this portal was hinted.
			if (m_portal35InsideTower.visible) {
				hintCandidate = m_portal35InsideTower.globalPos;
				GameState.Set("is_transition_hinted");
				GameState.Set("is_portal_hinted", m_portal35InsideTower.name);
			}
		}

		return hintCandidate;
	}
}
