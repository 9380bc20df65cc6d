/*
 * Drives the daytime street location: zoom and level links, a first-visit dialog movie, and a
 * library explosion that switches the scene into a burning state. ValidateLayers recomputes nearly
 * all visibility from GameState flags and tool use. It runs on Start and after every zoom closes,
 * so progress made inside zooms shows on return. Revisit plays the explosion movie behind a
 * GameState.SetIfNot guard once the alchemy lab's first dialog has played, and it picks the
 * matching ambience. GlobalHintCandidate points hints at the lab or library portal.
 */
using System;
using UnityEngine;

public class Scene_11_street_day : QuestScene
{
	public const string GS_LIBRARY_DESTROYED = "11_street_day_library_destroyed";

	private const string MOVIE_FIRST_VISIT = "11_for_the_first_time";

	private const float MOVIE_DURATION_FIRST_VISIT = 21f;

	private const string MOVIE_LIBRARY_CABOOM = "11_library_caboom";

	private const float MOVIE_DURATION_LIBRARY_CABOOM = 12f;

	[SerializeField]
	private ActiveZone m_portalLibrary;

	[SerializeField]
	private ActiveZone m_zoneFirstClick;

	[SerializeField]
	private ActiveZone m_zoneZoomLibraryDoor;

	[SerializeField]
	private ActiveZone m_zoneZoomLibraryDoorDestroy;

	[SerializeField]
	private ActiveZone m_zoneZoomNameplate;

	[SerializeField]
	private ActiveZone m_zoneZoomStreet;

	[SerializeField]
	private ActiveZone m_zoneZoomWaterWheel;

	[SerializeField]
	private ActiveZone m_zoneZoomAlchemistViewHole;

	[SerializeField]
	private ActiveZone m_zoneZoomAvalanche;

	[SerializeField]
	private ActiveZone m_portalBack;

	[SerializeField]
	private ActiveZone m_portalAlchemyLabDay;

	[SerializeField]
	private ActiveZone m_zoneZoomAlchemistDoor;

	[SerializeField]
	private ActiveZone m_zoneTryToApplyBucket;

	[SerializeField]
	private ActiveZone m_zoneFallingBuilding;

	[SerializeField]
	private CompositionSequence m_animationNewspaper1;

	[SerializeField]
	private CompositionSequence m_animationNewspaper2;

	[SerializeField]
	private CompositionSequence m_animAlchimestHouseInFire;

	[SerializeField]
	private CompositionSequence m_animLibraryInFire;

	[SerializeField]
	private CompositionSequence m_animRoofInFire;

	[SerializeField]
	private CompositionSequence m_animGuards;

	[SerializeField]
	private Sprite m_layerDoorFullClosed;

	[SerializeField]
	private Sprite m_layerDoorNicheOpened;

	[SerializeField]
	private Sprite m_layerDoorOpened;

	[SerializeField]
	private Sprite m_layerExplosionResults1;

	[SerializeField]
	private Sprite m_layerGateDay;

	[SerializeField]
	private Sprite m_layerLeftWindowAfterExplosion;

	[SerializeField]
	private Sprite m_layerLeftWindowBeforeExplosion;

	[SerializeField]
	private Sprite m_layerRoofNormal;

	[SerializeField]
	private Sprite m_layerTowerNormal;

	[SerializeField]
	private Sprite m_layerWindowDestroyed;

	public override void Awake()
	{
		base.Awake();
		CreateZoomLink(m_zoneZoomAlchemistDoor, "11_zoom_alchemist_door");
		CreateZoomLink(m_zoneZoomLibraryDoor, "11_zoom_library_door");
		CreateZoomLink(m_zoneZoomLibraryDoorDestroy, "11_zoom_library_door_destroy");
		CreateZoomLink(m_zoneZoomNameplate, "11_zoom_nameplate");
		CreateFSZoomLink(m_zoneZoomStreet, "11_zoom_street", Cursor.Type.Zoom);
		CreateZoomLink(m_zoneZoomWaterWheel, "11_zoom_water_wheel");
		CreateZoomLink(m_zoneZoomAlchemistViewHole, "11_zoom_alchemist_view_hole");
		CreateZoomLink(m_zoneZoomAvalanche, "11_zoom_avalanche");
		CreateLevelLink(m_portalBack, "10_order_den", true, Cursor.Type.MoveDown);
		CreateLevelLink(m_portalAlchemyLabDay, "12_alchemy_lab_day", Cursor.Type.MoveUp);
		CreateLevelLink(m_portalLibrary, "13_library_ruins", Cursor.Type.MoveUp);
		ShowTipOnClick(m_zoneFallingBuilding, "11_on_falling_building_click");
		// These zones and fire animations start hidden; ValidateLayers and Revisit show them once
		// their flags are set.
		m_portalAlchemyLabDay.Hide();
		m_zoneZoomLibraryDoorDestroy.Hide();
		m_zoneZoomLibraryDoor.Hide();
		m_animLibraryInFire.StopAndHide();
		m_animRoofInFire.StopAndHide();
		m_animAlchimestHouseInFire.StopAndHide();
	}

	public override void Start()
	{
		base.Start();
		// The two newspaper animations play at random, with 8 and 15 passed as the timing bounds.
		PlayRandomAnimation(8f, 15f, m_animationNewspaper1, m_animationNewspaper2);
		AddTriggerTask(m_zoneFirstClick, delegate(Task task)
		{
			m_zoneFirstClick.Hide();
			// The dialog movie plays only if the trigger task was not already complete. The tip
			// and the looping day ambience start when the movie finishes.
			if (!task.complete)
			{
				Movie movie = PlayDialogMovie("11_for_the_first_time", 21f, "11_for_the_first_time.srt", "movie_voice/11_for_the_first_time", "movie_sound/11_for_the_first_time");
				movie.onFinish = (Action)Delegate.Combine(movie.onFinish, (Action)delegate
				{
					ShowTip("11_day_on_fist_visit");
					PlaySound("11/11_zone_main_day", true);
				});
			}
		}, Cursor.Type.Zoom);
		// Registered with an empty tool name; what matters is the wrong-tool callback, which gives
		// a tip only when the active tool is the empty bucket.
		AddApplyToolTask(string.Empty, m_zoneTryToApplyBucket).onWrongTool = delegate
		{
			if (GenericPanel<InventoryPanel>.instance.activeTool != null && GenericPanel<InventoryPanel>.instance.activeTool.name == "13_empty_bucket")
			{
				ShowRandomTip("11_try_to_apply_bucket_on_water_wheel_1", "11_try_to_apply_bucket_on_water_wheel_2");
			}
		};
		ValidateLayers();
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		// Zooms can set the flags that ValidateLayers reads, so visibility is recomputed whenever
		// one closes.
		ValidateLayers();
	}

	public override void ValidateLayers()
	{
		base.ValidateLayers();
		// Alchemist door sequence: the view hole shows until the sign is used, then the door zoom
		// until the door is opened, then the lab portal.
		m_zoneZoomAlchemistDoor.visible = Tools.AlreadyBeenUsed("11_alchemist_sign") && !GameState.Has("11_zoom_alchemist_door_was_opened");
		m_zoneZoomAlchemistViewHole.visible = !Tools.AlreadyBeenUsed("11_alchemist_sign");
		m_portalAlchemyLabDay.visible = GameState.Has("11_zoom_alchemist_door_was_opened");
		if (GameState.Has("11_zoom_library_door_disabled"))
		{
			m_zoneZoomLibraryDoorDestroy.Show();
		}
		if (GameState.Has("11_zoom_alchemist_door_was_opened"))
		{
			m_zoneZoomLibraryDoor.Hide();
		}
		// Once the library is destroyed, the plain door zoom, street zoom, guards, intact roof and
		// pre-explosion window give way to the destroyed-door zoom, the falling-building tip zone,
		// the explosion results and the post-explosion window.
		m_zoneZoomLibraryDoor.visible = !GameState.Has("11_street_day_library_destroyed");
		m_zoneZoomLibraryDoorDestroy.visible = GameState.Has("11_street_day_library_destroyed") && !GameState.Has("11_zoom_library_door_destroy_disabled");
		m_zoneZoomStreet.visible = !GameState.Has("11_street_day_library_destroyed");
		m_zoneTryToApplyBucket.visible = Tools.HaveAlive("13_empty_bucket") && GameState.Has("11_zoom_water_wheel_disabled");
		m_zoneFallingBuilding.visible = GameState.Has("11_street_day_library_destroyed");
		m_portalLibrary.visible = GameState.Has("11_zoom_library_door_destroy");
		// Exactly one of the opened and fully closed door layers is visible. The niche layer shows
		// only after the sign is used and before the door opens.
		m_layerDoorOpened.visible = GameState.Has("11_zoom_alchemist_door_was_opened");
		m_layerDoorNicheOpened.visible = Tools.AlreadyBeenUsed("11_alchemist_sign") && !m_layerDoorOpened.visible;
		m_layerDoorFullClosed.visible = !m_layerDoorOpened.visible;
		m_layerExplosionResults1.visible = GameState.Has("11_street_day_library_destroyed");
		m_layerGateDay.visible = true;
		m_layerLeftWindowAfterExplosion.visible = GameState.Has("11_street_day_library_destroyed");
		m_layerLeftWindowBeforeExplosion.visible = !GameState.Has("11_street_day_library_destroyed");
		m_layerRoofNormal.visible = !GameState.Has("11_street_day_library_destroyed");
		m_layerTowerNormal.visible = !GameState.Has("12_alchemy_lab_day_first_dialog_already_played");
		m_layerWindowDestroyed.visible = Tools.AlreadyBeenUsed("11_stone");
		m_animGuards.visible = !GameState.Has("11_street_day_library_destroyed");
	}

	protected override void Revisit(Scene scene)
	{
		base.Revisit(scene);
		// The explosion branch needs the lab's first dialog and a true result from
		// GameState.SetIfNot on the destroyed flag. Otherwise the ambience follows whether that
		// flag is already set.
		if (GameState.Has("12_alchemy_lab_day_first_dialog_already_played") && GameState.SetIfNot("11_street_day_library_destroyed", true))
		{
			Movie movie = PlayMovieWithSound("11_library_caboom", 12f, new string[1] { "movie_sound/11_library_caboom" });
			movie.onFinish = (Action)Delegate.Combine(movie.onFinish, (Action)delegate
			{
				ShowTip("11_day_after_boom_video");
				PlaySound("11/11_zone_main_day_fire", true);
			});
		}
		else if (!GameState.Has("11_street_day_library_destroyed"))
		{
			PlaySound("11/11_zone_main_day", true);
		}
		else
		{
			PlaySound("11/11_zone_main_day_fire", true);
		}
		// The fire animations start on every revisit once the library is destroyed, including the
		// visit that has just played the movie.
		if (GameState.Has("11_street_day_library_destroyed"))
		{
			m_animLibraryInFire.ShowAndPlay();
			m_animRoofInFire.ShowAndPlay();
			m_animAlchimestHouseInFire.ShowAndPlay();
		}
	}

	public override Vector2? GlobalHintCandidate()
	{
		Vector2? vector = base.GlobalHintCandidate();
		if (!vector.HasValue)
		{
			// With no hint from the base class, the lab portal is hinted if its retort or chute
			// zoom still needs a visit. Otherwise the library portal is hinted for the librarian
			// zoom, used medicine or a missing recipe, and if none apply the result stays null.
			if (IsSceneNeededVisit("12_zoom_retort") || IsSceneNeededVisit("12_zoom_chute"))
			{
				vector = m_portalAlchemyLabDay.globalPos;
				GameState.Set("is_transition_hinted");
				GameState.Set("is_portal_hinted", m_portalAlchemyLabDay.name);
			}
			else if (IsSceneNeededVisit("13_zoom_librarian") || Tools.AlreadyBeenUsed("12_medicine") || !Tools.Have("14_recipe"))
			{
				vector = m_portalLibrary.globalPos;
				GameState.Set("is_transition_hinted");
				GameState.Set("is_portal_hinted", m_portalLibrary.name);
			}
		}
		return vector;
	}
}
