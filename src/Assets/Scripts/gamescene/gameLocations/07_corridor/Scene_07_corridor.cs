/*
 * Drives the corridor location. Awake hides the later-stage zones and registers the zoom, minigame
 * and level links. Start restores the guard or bandit state from GameState, starts the ambience
 * and registers the knife, magnet and tip tasks. Applying the knife for the first time plays the
 * chandelier movie and then swaps the guard for the bandit and enables the zoom zones.
 * ValidateLayers recomputes sprite and zone visibility from GameState and tool usage, and it runs
 * again whenever a zoom closes so that progress made in zooms shows here. GlobalHintCandidate
 * falls back to the door or the back portal when the base class offers nothing.
 */
using UnityEngine;

public class Scene_07_corridor : QuestScene
{
	/// <summary>
	/// Set once by the knife task; Start, ValidateLayers and the early-click handler read it to
	/// choose between the guard state and the bandit state.
	/// </summary>
	public const string GS_07_KNIFE_APPLYED = "07_corridor_06_knife_applyed";
	private const float WAIT_BEFORE_ENABLE_PORTAL = 0.5f;

	private const string MOVIE_07_CHANDELIER = "07_chandelier";
	private const float MOVIE_DURATION_07_CHANDELIER = 8.0f;

	// Actives
	[SerializeField] private ActiveZone m_portalBack;
	[SerializeField] private ActiveZone m_portal_08Cabinet;
	[SerializeField] private ActiveZone m_zoneZoomWindow;
	[SerializeField] private ActiveZone m_zoneZoomBear;
	[SerializeField] private ActiveZone m_zoneZoomDoor;
	[SerializeField] private ActiveZone m_zoneZoomVase;
	[SerializeField] private ActiveZone m_zoneApplyKnife;
	[SerializeField] private ActiveZone m_zoneFindMagnet;
	[SerializeField] private ActiveZone m_zoneGuald;
	[SerializeField] private ActiveZone m_zoneZoomBandit;
	[SerializeField] private ActiveZone m_zoneTip;
	[SerializeField] private ActiveZone m_zoneTipBandit;

	// Animations
	[SerializeField] private CompositionSequence m_animOpenedDoor;
	[SerializeField] private CompositionSequence m_animWoodlouse;

	// Layers
	[SerializeField] private Sprite m_layerMagnet;
	[SerializeField] private Sprite m_layerBearMouthClose;
	[SerializeField] private Sprite m_layerDoorNoHandleLeft;
	[SerializeField] private Sprite m_layerDoorNoHandleRight;
	[SerializeField] private Sprite m_layerDoorTables;
	[SerializeField] private Sprite m_layerDoorOpenedTables;
	[SerializeField] private Sprite m_layerBandit;
	[SerializeField] private Sprite m_layerBanditDown;
	[SerializeField] private Sprite m_layerBra;
	[SerializeField] private Sprite m_layerBraShadow;
	[SerializeField] private Sprite m_layerRope;

	/// <summary>
	/// The four zoom zones and the bandit zoom stay hidden until CreateActives shows them after the
	/// knife is applied.
	/// </summary>
	public override void Awake()
	{
		base.Awake();

		m_portal_08Cabinet.Hide();
		m_animOpenedDoor.StopAndHide();
		m_zoneZoomBandit.Hide();
		m_layerDoorTables.Hide();
		m_layerDoorOpenedTables.Hide();
		m_layerBanditDown.Hide();
		m_zoneZoomWindow.Hide();
		m_zoneZoomBear.Hide();
		m_zoneZoomDoor.Hide();
		m_zoneZoomVase.Hide();
		m_zoneZoomBandit.Hide();

		CreateZoomLink(m_zoneZoomWindow             , "07_zoom_window");
		CreateZoomLink(m_zoneZoomBear               , "07_zoom_bear");
		CreateMGLink(m_zoneZoomDoor                 , "07_zoom_door", Cursor.Type.Zoom);
		CreateZoomLink(m_zoneZoomVase               , "07_zoom_vase");
		CreateZoomLink(m_zoneZoomBandit             , "07_zoom_bandit");
		CreateLevelLink(m_portalBack                , "06_cellar", Cursor.Type.MoveRight);
		CreateLevelLink(m_portal_08Cabinet          , "08_cabinet", Cursor.Type.MoveUp);
	}

	public override void Start()
	{
		// Animations
		PlayRandomAnimation(m_animWoodlouse, string.Empty, 0.0f, 10.0f, 2.0f);

		// Journal
		Screen.AddPageToJournal("map/map_07_08");

		// Done before base.Start so a saved game with the knife already applied starts with the
		// bandit instead of the guard.
		if (GameState.Has(GS_07_KNIFE_APPLYED))
		{
			m_zoneGuald.Hide();
			m_zoneZoomBandit.Show();
		}

		base.Start();

		GameState.Remove("06_currently_in_labyrinth");
		PlayInternoise("07/07_zone_main_1");
		PlaySound("07/07_zone_main", true);
		ShowTipOnClick(m_zoneTip, "07_on_actives_click_before_guard_destroying");
		ShowTipOnClick(m_zoneTipBandit, "07_click_on_bandit");

		// The callback has two branches. The first time SetIfNot sets the flag, it plays the movie
		// and enables things afterwards. If the flag is already set, it hides the bra and rope and
		// shows the zones at once.
		AddApplyToolTask("06_knife", m_zoneApplyKnife, (Task task) =>
		{
			// Hide actives
			m_zoneApplyKnife.Hide();

			// Validate event
			if (GameState.SetIfNot(GS_07_KNIFE_APPLYED, true))
			{
				// Drop
				GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);

				// Hide portal
				m_portalBack.Hide();

				// Movie
				Movie movie = PlayMovieWithSound(MOVIE_07_CHANDELIER, MOVIE_DURATION_07_CHANDELIER, "movie_sound/07_chandelier");
				// The back portal was hidden for the movie; it comes back 0.5 s after the movie
				// ends. The bra and rope stay visible until the movie finishes.
				movie.onFinish += () =>
				{
					// Wait, and show portal
					AddTimer(WAIT_BEFORE_ENABLE_PORTAL, (Timer t) => m_portalBack.Show());

					// Hide guard
					m_zoneGuald.Hide();

					// Show bandit
					m_zoneZoomBandit.Show();

					// Create actives
					CreateActives();

					// Hide bra
					m_layerBra.Hide();
					m_layerBraShadow.Hide();
					m_layerRope.Hide();

					ValidateLayers();
				};
			}
			else
			{
				// Hide bra
				m_layerBra.Hide();
				m_layerBraShadow.Hide();
				m_layerRope.Hide();

				// Create actives
				CreateActives();
			}

		}, "07_on_rope_click", false);

		AddFindToolTask("07_magnet", m_layerMagnet.gameObject, m_zoneFindMagnet, null);

		// Hooked only when the knife wasn't applied at Start. The handler re-checks the flag
		// because it stays attached after the knife is applied in the same session, and from then
		// on it does nothing.
		if (!GameState.Has(GS_07_KNIFE_APPLYED))
		{
			System.Action<MouseResponder> action = (MouseResponder a) =>
			{
				if (!GameState.Has(GS_07_KNIFE_APPLYED))
				{
					ShowTip("07_on_actives_click_before_guard_destroying");
				}
			};

			m_zoneZoomWindow.onMouseClick += action;
			m_zoneZoomBear.onMouseClick += action;
			m_zoneZoomDoor.onMouseClick += action;
			m_zoneZoomVase.onMouseClick += action;
		}

		RegisterTipOnActiveZonesClick("07_on_guard_click", m_zoneGuald);

		ValidateLayers();
	}

	private void CreateActives()
	{
		m_zoneZoomWindow.Show();
		m_zoneZoomBear.Show();
		m_zoneZoomDoor.Show();
		m_zoneZoomVase.Show();
		m_zoneZoomBandit.Show();
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		ValidateLayers();
	}

	public override void ValidateLayers()
	{
		base.ValidateLayers();

		// While the symbol tool is still alive, the cellar is flagged as needing a revisit.
		if (Tools.HaveAlive("07_symbol"))
		{
			SetNeedToVisitScene("06_cellar");
		}

		// The disabled door zoom means the door is open: it plays the open animation, shows the
		// opened tables and enables the portal to the cabinet.
		if (GameState.Has("07_zoom_door_disabled"))
		{
            Debug.Log("True");
			m_zoneZoomDoor.Hide();
			m_animOpenedDoor.ShowAndPlay();
			m_layerDoorOpenedTables.Show();
			m_layerDoorTables.Hide();
			m_portal_08Cabinet.Show();
			m_layerDoorTables.Hide();
		}
		else
		{
			// On the closed door, the tables appear once the plate has been used.
			m_layerDoorTables.visible = Tools.AlreadyBeenUsed("07_plate");
		}

		// Both handle-less door layers show until the bull head has been used.
		m_layerDoorNoHandleLeft.visible = !Tools.AlreadyBeenUsed("05_bull_head");
		m_layerDoorNoHandleRight.visible = !Tools.AlreadyBeenUsed("05_bull_head");

		m_layerBearMouthClose.visible = !GameState.Has("07_zoom_bear_mouth_opened");
		m_layerBanditDown.visible = GameState.Has(GS_07_KNIFE_APPLYED);
		m_layerBandit.visible = !GameState.Has(GS_07_KNIFE_APPLYED);

		m_zoneTip.visible = !GameState.Has(GS_07_KNIFE_APPLYED);
		// The bandit tip zone appears only after the bandit zoom has been disabled.
		m_zoneTipBandit.visible = GameState.Has("07_zoom_bandit_disabled");
	}

	protected override void FirstVisit(Scene obj)
	{
		base.FirstVisit(obj);

		// Hide portal
		m_portalBack.Hide();

		// Show journal
		Screen.AddPageToJournal("chapter_01/07_corridor_bandit_note");

		// FirstVisit hides the back portal, then shows it again with a tip after 0.5 s.
		AddTimer(WAIT_BEFORE_ENABLE_PORTAL, (Timer t) =>
		{
			m_portalBack.Show();
			ShowTip("07_after_first_video_finished");
		});
	}

	public override Vector2? GlobalHintCandidate()
	{
		var hint = base.GlobalHintCandidate();
		if (hint == null)
		{
			// The door is hinted when either tool is ready or both have been used; for example, a
			// ready plate with an unready bull head still points at the door. Otherwise the back
			// portal is hinted, and its name is recorded in GameState.
			if (Tools.ReadyToUse("07_plate") || Tools.ReadyToUse("05_bull_head") || (Tools.AlreadyBeenUsed("07_plate") && Tools.AlreadyBeenUsed("05_bull_head")))
			{
				hint = m_zoneZoomDoor.globalPos;
			}
			else if (!Tools.ReadyToUse("05_bull_head"))
			{
				hint = m_portalBack.globalPos;

                GameState.Set("is_transition_hinted");
                GameState.Set("is_portal_hinted", m_portalBack.name);
			}
		}
		return hint;
	}
}
