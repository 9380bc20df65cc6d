/*
 * Drives an archive cellar hub that links zooms, minigames and two portals. ValidateLayers
 * recomputes the visibility of zones and layers from GameState flags and held tools; it runs at
 * Start and again whenever a zoom closes. Until "14_zoom_hole_visited" is set, Start hides most
 * zones and fades in a mask centred on the hole zone. One-time animations (the ladder and the
 * window opening) are guarded by SetIfNot flags, so they play once and are otherwise rewound.
 * FirstVisit and Revisit differ only in whether the falling-wood animation plays.
 */
using UnityEngine;

public class Scene_14_archive_cellar : QuestScene
{
	/// <summary>
	/// These constants drive the hole-highlight mask. It is created after 0.5 s with radius 200 and
	/// opacity 0, then handed to OpacityChanger with end opacity 0.8 and the 1 s and 2.5 s timings.
	/// </summary>
	private const float TIMER_WINDOW_MASK_WAITING = 0.5f;
	private const float WINDOW_MASK_END_OPACITY = 0.8f;
	private const float WINDOW_MASK_RADIUS = 200.0f;
	private const float WINDOW_MASK_START_OPACITY = 0f;
	private const float TIMER_WINDOW_MASK_ANIM_DURATION = 2.5f;
	private const float TIMER_WINDOW_MASK_ANIM_WAITING = 1f;
		
	public const string GS_LADDER_OPENED = "14_archive_cellar_ladder_opened";
	public const string GS_PORTAL_TO_MG_COACH = "14_archive_cellar_portal_to_mg_coach_was_opened";

	[SerializeField]
	private ActiveZone m_portal15CourtyardStables = null;
	[SerializeField]
	private ActiveZone m_portalBack = null;
	[SerializeField]
	private ActiveZone m_zoneMgBook = null;
	[SerializeField]
	private ActiveZone m_zoneMgCoach = null;
	[SerializeField]
	private ActiveZone m_zoneMgLockcrack = null;
	[SerializeField]
	private ActiveZone m_zoneMgProg = null;
	[SerializeField]
	private ActiveZone m_zoneTipZoomArch = null;
	[SerializeField]
	private ActiveZone m_zoneZoomArch = null;
	[SerializeField]
	private ActiveZone m_zoneZoomChest = null;
	[SerializeField]
	private ActiveZone m_zoneZoomDesk = null;
	[SerializeField]
	private ActiveZone m_zoneZoomHole = null;
	[SerializeField]
	private ActiveZone m_zoneZoomLadder = null;
	[SerializeField]
	private CompositionSequence m_animLadder = null;
	[SerializeField]
	private CompositionSequence m_animationFallingWood = null;
	[SerializeField]
	private CompositionSequence m_animationOpenWindow = null;
	[SerializeField]
	private CompositionSequence m_animationWoodRight = null;
	[SerializeField]
	private CompositionSequence m_animationAfterMg = null;
	[SerializeField]
	private Sprite m_layerChestClosed = null;
	[SerializeField]
	private Sprite m_layerChestOpened = null;
	[SerializeField]
	private Sprite m_layerWindowClosedLeft = null;
	[SerializeField]
	private CompositionSequence m_layerWindowClosedRight = null;
	[SerializeField]
	private Sprite m_layerCoal = null;
	[SerializeField]
	private Sprite m_layerMetal = null;
	[SerializeField]
	private Sprite m_layerOiler = null;
	[SerializeField]
	private Sprite m_layerMgBooksWinPos = null;
	
	/// <summary>
	/// Assigned only by the mask timer in Start, so it stays null on visits after the hole zoom has
	/// been visited.
	/// </summary>
	private Sprite m_layerMask = null;
	
	public override void Awake()
	{
		base.Awake();

		CreateZoomLink(m_zoneZoomArch, "14_zoom_arch");
		CreateZoomLink(m_zoneZoomLadder, "14_zoom_ladder");
		CreateFSZoomLink(m_zoneZoomHole, "14_zoom_hole", Cursor.Type.Zoom);
		CreateZoomLink(m_zoneZoomDesk, "14_zoom_desk");
		CreateLevelLink(m_portal15CourtyardStables, "15_courtyard_stables");
		CreateLevelLink(m_portalBack, "13_library_ruins", true, Cursor.Type.MoveRightUp);
		CreateMGLink(m_zoneMgBook, "14_mg_books_shelf", Cursor.Type.Zoom);
		CreateZoomLink(m_zoneZoomChest, "14_zoom_chest");
		CreateMGLink(m_zoneMgProg, "14_mg_prog", Cursor.Type.Zoom);
		CreateMGLink(m_zoneMgCoach, "14_mg_coach", Cursor.Type.Zoom);
		CreateLockcrackLink(m_zoneMgLockcrack, "14_mg_lockcrack");
		
		m_animationAfterMg.Stop();
		m_animationFallingWood.Stop();
		m_animationOpenWindow.Stop();
		m_animationWoodRight.StopAndHide();
		m_animLadder.Stop();
	}

	public override void Start()
	{
		base.Start();
		PlayInternoise(m_sounds["internoise"]);
		ShowTipOnClick(m_zoneTipZoomArch, "14_tip_zoom_arch");
		ValidateLayers();
		if (GameState.Has("14_zoom_hole_visited") == false)
		{
			AddTimer(TIMER_WINDOW_MASK_WAITING, (t) =>
			{
				m_layerMask = CreateSceneMask(
					m_zoneZoomHole.globalPos,
					WINDOW_MASK_RADIUS,
					WINDOW_MASK_START_OPACITY,
					"layer_scene_mask"
				);
				
				m_layerMask.gameObject.AddComponent<OpacityChanger>().Change(
					WINDOW_MASK_END_OPACITY,
					TIMER_WINDOW_MASK_ANIM_WAITING,
					TIMER_WINDOW_MASK_ANIM_DURATION,
					ChangeType.StartToEnd					
				);
			});
			// These hides run after ValidateLayers. ValidateLayers assigns visible on these zones
			// again the next time it runs, for example after a zoom closes.
			m_portal15CourtyardStables.Hide();
			m_zoneMgBook.Hide();
			m_zoneMgCoach.Hide();
			m_zoneMgLockcrack.Hide();
			m_zoneMgProg.Hide();
			m_zoneTipZoomArch.Hide();
			m_zoneZoomArch.Hide();
			m_zoneZoomChest.Hide();
			m_zoneZoomDesk.Hide();
			m_zoneZoomLadder.Hide();
		}
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		ValidateLayers();
	}

	public override void ValidateLayers()
	{
		base.ValidateLayers();
		
		// The book minigame zone hides only when the shelf is complete and the element tool is
		// held. If either is missing, it stays visible.
		m_zoneMgBook.visible = !(
			GameState.Has("14_mg_books_shelf_complete") &&
			Tools.Have("14_minigame_4_element_2")
		);
		
		// The tip zone and the arch zoom zone switch on the same ladder flag. The arch zoom also
		// stays hidden once that zoom is disabled.
		m_zoneTipZoomArch.visible = !GameState.Has("14_zoom_ladder_ladder_lifted");
		m_zoneZoomArch.visible = GameState.Has("14_zoom_ladder_ladder_lifted") && !ZoomScene.IsDisabled("14_zoom_arch");
		m_portal15CourtyardStables.visible = GameState.Has("14_mg_coach_complete");
		m_zoneMgProg.visible = !GameState.Has("14_mg_prog_complete");
		// The coach minigame is reachable only between finishing prog and finishing coach. The
		// stables portal appears after coach.
		m_zoneMgCoach.visible = GameState.Has("14_mg_prog_complete") && !GameState.Has("14_mg_coach_complete");
		m_zoneZoomChest.visible = !GameState.Has("14_zoom_chest_disabled") && GameState.Has("14_mg_lockcrack_complete");
		
		m_layerChestClosed.visible = !GameState.Has("14_mg_lockcrack_complete");
		m_layerChestOpened.visible = GameState.Has("14_mg_lockcrack_complete");
		m_layerMetal.visible = !Tools.Have("14_metall_bar");
		m_layerOiler.visible = !Tools.Have("14_oiler");
		m_layerMgBooksWinPos.visible = GameState.Has("14_mg_books_shelf_complete");
		
		// SetIfNot is used as a once-only guard: the ladder animation plays when the flag is first
		// set, and later validations only rewind it.
		if (GameState.Has("14_zoom_ladder_ladder_lifted") && GameState.SetIfNot(GS_LADDER_OPENED, true))
		{
			m_animLadder.Play();
		}
		else if (GameState.Has(GS_LADDER_OPENED))
		{
			m_animLadder.Rewind(true);
		}
		
		// On the first validation after prog completes, input is blocked through the cover-down
		// animation. The closed window layers are then hidden, the window-open animation plays,
		// and the blocker is released when it ends.
		if (GameState.Has("14_mg_prog_complete") && GameState.SetIfNot(GS_PORTAL_TO_MG_COACH, true))
		{
			m_inputBlocker.Show();
			PlayAnimWithSound(m_animationAfterMg, "14/14_zone_main_mini_game_cover_down", false).onFinish += (anim) =>
			{
				m_layerWindowClosedLeft.Hide();
				m_layerWindowClosedRight.Hide();
				PlayAnimWithSound(m_animationOpenWindow, "14/14_zone_main_open_window", false).onFinish += (animopen) =>
				{
					m_inputBlocker.Hide();
				};
			};
		}
		else if (GameState.Has(GS_PORTAL_TO_MG_COACH))
		{
			m_layerWindowClosedLeft.Hide();
			m_layerWindowClosedRight.Hide();
			// Both animations are rewound instead of played to restore the opened window without
			// sound.
			m_animationOpenWindow.Rewind(false);
			m_animationOpenWindow.Rewind(true);
			m_animationAfterMg.Rewind(false);
			m_animationAfterMg.Rewind(true);
		}

		// The coal layer shows once coal has been used and hides after the desk help has been
		// found.
		m_layerCoal.visible = Tools.AlreadyBeenUsed("12_coal") && !GameState.Has("14_zoom_desk_mg_books_shelf_help_found");
		if (GameState.Has("14_mg_prog_complete"))
		{
			// This runs on every validation once prog is complete, not only on the first one.
			Screen.AddPageToJournal("chapter_02/14_mg_prog_note");
		}
		m_zoneZoomDesk.visible = !GameState.Has("14_mg_books_shelf_complete");
		// The hole zoom hides only when both the metal bar and the oiler are held.
		m_zoneZoomHole.visible = !(Tools.Have("14_metall_bar") && Tools.Have("14_oiler"));
	}

	protected override void FirstVisit(Scene obj)
	{
		base.FirstVisit(obj);
		// The falling-wood object removes itself after playing. Revisit destroys it directly, so
		// the sequence appears only once.
		m_animationFallingWood.destroysOnEnd = true;
		PlayAnimWithSound(m_animationFallingWood, "14/14_zone_main_falling_wood", false).onFinish += (anim) =>
		{
			PlaySound("14/14_zone_main", false);
			m_animationWoodRight.ShowAndPlay();
		};
	}

	protected override void Revisit(Scene scene)
	{
		base.Revisit(scene);
		Destroy(m_animationFallingWood.gameObject);
		m_animationWoodRight.ShowAndPlay();
		PlaySound("14/14_zone_main", false);
	}

	/// <summary>
	/// When the base supplies no hint, the back portal's position is used, and the hint is recorded
	/// in GameState.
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
