/*
 * Drives the university park location. Awake wires the portals, zoom links and the sun minigame
 * link. Start adds journal pages, ambient animations and the clickable raven, owl and roof.
 * ValidateLayers sets which layers and portals show from game state and tool use, and runs again
 * whenever a zoom closes, since zooms can change that state. GlobalHintCandidate points at one of
 * three portals when the base class has no hint.
 */
using UnityEngine;

public class Scene_22_university_park : QuestScene
{
	private const string MOVIE_WINDOW_EXPLOSION = "22_explosion_university";
	private const float MOVIE_DURATION_EWINDOW_EXPLOSION = 4f;

	public const string GS_WINDOW_EXPLODED = "22_university_park_window_exploded";

	[SerializeField] private ActiveZone m_portal23AstrologTower;
	[SerializeField] private ActiveZone m_portal25BurningBuilding;
	[SerializeField] private ActiveZone m_portalBack;
	[SerializeField] private ActiveZone m_zoneMgSun;
	[SerializeField] private ActiveZone m_zoneOwl;
	[SerializeField] private ActiveZone m_zoneRavenOnGlobe;
	[SerializeField] private ActiveZone m_zoneZoomEnter;
	[SerializeField] private ActiveZone m_zoneZoomFlowerbed;
	[SerializeField] private ActiveZone m_zoneZoomStatue;
	[SerializeField] private ActiveZone m_zoneZoomWindow;
	[SerializeField] private ActiveZone m_zoneObservatoryRoof;

	[SerializeField] private CompositionSequence m_animRaven;
	[SerializeField] private CompositionSequence m_animRaven2;
	[SerializeField] private CompositionSequence m_animRaven3;
	[SerializeField] private CompositionSequence m_animRavenOnGlobeFly;
	[SerializeField] private CompositionSequence m_animRavenOnGlobeIdle;
	[SerializeField] private CompositionSequence m_animSnailLeft;
	[SerializeField] private CompositionSequence m_animSnailRight;
	[SerializeField] private CompositionSequence m_animOwlFun1;
	[SerializeField] private CompositionSequence m_animOwlFun2;
	[SerializeField] private CompositionSequence m_animOwlIdle;
	[SerializeField] private CompositionSequence m_animFire;

	[SerializeField] private Sprite m_layerDebrisAfterExplosion;
	[SerializeField] private Sprite m_layerDoorClose;
	[SerializeField] private Sprite m_layerDoorOpen;
	[SerializeField] private Sprite m_layerGroundTop;
	[SerializeField] private Sprite m_layerHatch;
	[SerializeField] private Sprite m_layerHelm;
	[SerializeField] private Sprite m_layerMaskBeforeExplosion;
	[SerializeField] private Sprite m_layerWindow;
	[SerializeField] private Sprite m_layerMound;
	[SerializeField] private Sprite m_layerLeaf;

	//--------------------------------------------------------------------------
	public override void Awake()
	{
		base.Awake();

		// Visibility is then set by ValidateLayers from whether the powder was used.
		m_portal25BurningBuilding.Hide();

		CreateLevelLink(m_portalBack, "21_lane", true, Cursor.Type.MoveDown);
		CreateZoomLink(m_zoneZoomEnter, "22_zoom_enter");
		CreateZoomLink(m_zoneZoomFlowerbed, "22_zoom_flowerbed");
		CreateZoomLink(m_zoneZoomStatue, "22_zoom_statue");
		CreateZoomLink(m_zoneZoomWindow, "22_zoom_window");
		CreateLevelLink(m_portal23AstrologTower, "23_astrolog_tower", Cursor.Type.MoveUp);
		CreateLevelLink(m_portal25BurningBuilding, "25_burnig_building", Cursor.Type.MoveUp);
		CreateMGLink(m_zoneMgSun, "22_mg_sun", Cursor.Type.Zoom);

		m_animRavenOnGlobeFly.StopAndHide();
		m_animOwlFun1.StopAndHide();
		m_animOwlFun2.StopAndHide();
		m_animFire.Hide();
	}

	//--------------------------------------------------------------------------
	public override void Start()
	{
		base.Start();
        Screen.AddPageToJournal("map/map_20_22");

        if (GameState.Has("24_observatory_university_exploded"))
        {
            Screen.AddPageToJournal("chapter_03/22_university_park_fire_note");
            PlaySound("22/22_zone_main_fire", true);
        }

		PlayRandomAnimationAll(.5f, 25f, m_sounds["raven"], new [] {m_animRaven, m_animRaven2, m_animRaven3});
		PlayRandomAnimationAll(5f, 8f, new [] {m_animSnailLeft, m_animSnailRight});

		m_zoneRavenOnGlobe.cursor = Cursor.Type.HandAnimated;
		// One-shot: the zone and the idle animation are destroyed, so the raven flies only once
		// per load.
		m_zoneRavenOnGlobe.onMouseClick += delegate(MouseResponder responder)
		{
			responder.Destroy();
			m_animRavenOnGlobeIdle.Destroy();
			PlayAnimWithSound(m_animRavenOnGlobeFly, m_sounds["raven"]);
		};

		m_zoneOwl.cursor = Cursor.Type.HandAnimated;
		// The zone is hidden during the fun animation so the owl cannot be retriggered;
		// ReopenOwlInteractive restores it.
		m_zoneOwl.onMouseClick += delegate(MouseResponder responder) 
		{
			m_zoneOwl.Hide();
			m_animOwlIdle.StopAndHide();
			
			if(Randomizer.Bool())
			{
				// Assigned with = rather than +=, so repeated clicks never stack handlers.
				m_animOwlFun1.onFinish = ReopenOwlInteractive;
				m_animOwlFun1.ShowAndPlay();
			}else
			{
				m_animOwlFun2.onFinish = ReopenOwlInteractive;
				m_animOwlFun2.ShowAndPlay();
			}

			PlaySound("22/22_filin");
		};

		m_zoneObservatoryRoof.onMouseClick += delegate(MouseResponder action) 
		{
            		ShowTip("22_on_observatory_roof_click");
		};

		// May set GS_WINDOW_EXPLODED, so the tip check below can already see it on the visit that
		// plays the explosion movie.
		ValidateLayers();

		if(GameState.Has(GS_WINDOW_EXPLODED))
		{
            ShowTip("22_on_visit_after_universitat_bang");
		}
	}

	//--------------------------------------------------------------------------
	private void ReopenOwlInteractive(CompositionSequence anim)
	{
		m_zoneOwl.Show();
		anim.StopAndHide();
		m_animOwlIdle.ShowAndPlay();
	}

	//--------------------------------------------------------------------------
	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		ValidateLayers();
	}

	//--------------------------------------------------------------------------
	public override void ValidateLayers()
	{
		base.ValidateLayers();

		// Before 22_mg_sun_complete the minigame zone and closed door show; after it the tower
		// portal and open door show.
		m_portal23AstrologTower.visible = GameState.Has("22_mg_sun_complete");
		m_zoneMgSun.visible = !GameState.Has("22_mg_sun_complete");
		m_portal25BurningBuilding.visible = Tools.AlreadyBeenUsed("20_powder");

		if(Tools.AlreadyBeenUsed("20_powder"))
		{
			Screen.AddPageToJournal("map/map_20_22");

			// The explosion movie plays only when SetIfNot returns true for GS_WINDOW_EXPLODED.
			// That flag also switches the mask, debris and window layers below.
			if(GameState.SetIfNot(GS_WINDOW_EXPLODED))
            			PlayMovieWithSound(MOVIE_WINDOW_EXPLOSION, MOVIE_DURATION_EWINDOW_EXPLOSION, new string[] {"movie_sound/" + MOVIE_WINDOW_EXPLOSION});
		}

		m_layerDoorClose.visible = !GameState.Has("22_mg_sun_complete");
		m_layerDoorOpen.visible = GameState.Has("22_mg_sun_complete");
		// Ground and mound are hidden once the hoe has been used.
		m_layerGroundTop.visible = !Tools.AlreadyBeenUsed("20_hoe");
		// The hatch needs both the stopper and the valve used. The window also needs the explosion
		// not to have happened.
		m_layerHatch.visible = Tools.AlreadyBeenUsed("24_stoper") && Tools.AlreadyBeenUsed("22_astro_valve");
        m_animFire.visible = GameState.Has("24_observatory_university_exploded");
		m_layerMaskBeforeExplosion.visible = !GameState.Has(GS_WINDOW_EXPLODED);
		m_layerDebrisAfterExplosion.visible = GameState.Has(GS_WINDOW_EXPLODED);
		// Helm and leaf layers show only while the player does not hold that tool.
		m_layerHelm.visible = !Tools.Have("22_astro_valve");
		m_layerWindow.visible = Tools.AlreadyBeenUsed("24_stoper")
							&& Tools.AlreadyBeenUsed("22_astro_valve")
							&& !GameState.Has(GS_WINDOW_EXPLODED);
		m_layerLeaf.visible = !Tools.Have("22_leaf");
		m_layerMound.visible = !Tools.AlreadyBeenUsed("20_hoe");
	}

	//--------------------------------------------------------------------------
	protected override void FirstVisit(Scene scene)
	{
		base.FirstVisit(scene);
        ShowTip("22_on_first_visit");
	}

	//--------------------------------------------------------------------------
	public override Vector2? GlobalHintCandidate()
	{
		// Base hints take priority. Otherwise the first matching rule picks the back portal, the
		// tower or the burning building, and records the hinted portal's name.
		Vector2? res = base.GlobalHintCandidate();
		if(res == null)
		{
			// The back portal is chosen when the kettle is still alive or any of four earlier
			// scenes still needs a visit.
			if(Tools.HaveAlive(Tools.KETTLE) || 
				IsSceneNeededVisit(Scene_19_zoom_flag.NAME) || 
				IsSceneNeededVisit(Scene_20_zoom_market.NAME) || 
				IsSceneNeededVisit(Scene_20_zoom_statue.NAME) || 
				IsSceneNeededVisit(Scene_19_zoom_loophole.NAME)
				){
				res = m_portalBack.globalPos;
				GameState.Set(GameState.IS_TRANSITION_HINTED);
				GameState.Set(GameState.IS_PORTAL_HINTED, m_portalBack.name);
			}else if(IsSceneNeededVisit(Scene_24_zoom_stars.NAME) && 
						(Tools.Have(Tools.LENS) && Tools.Have(Tools.OCULAR)) ||
						(Tools.HaveAlive(Tools.ASTRO_VALVE) || Tools.HaveAlive(Tools.ASTRO_PART) || Tools.HaveAlive(Tools.GLUE))
						)
			{
				// Reached when the stars zoom needs a visit and lens and ocular are both held.
				// Since && binds tighter than ||, it is also reached when valve, part or glue is
				// alive, whatever that zoom's state.
				res = m_portal23AstrologTower.globalPos;
				GameState.Set(GameState.IS_TRANSITION_HINTED);
				GameState.Set(GameState.IS_PORTAL_HINTED, m_portal23AstrologTower.name);
			}else if((IsSceneNeededVisit(Scene_25_zoom_storeroom.NAME) 
				&& m_portal25BurningBuilding.visible) || GameState.Has(Scene_24_zoom_stars.GS_BUTTON_CLICKED))
			{
				// The burning building is chosen when its storeroom zoom needs a visit and the
				// portal is showing, or once the stars zoom button flag is set.
				res = m_portal25BurningBuilding.globalPos;
				GameState.Set(GameState.IS_TRANSITION_HINTED);
				GameState.Set(GameState.IS_PORTAL_HINTED, m_portal25BurningBuilding.name);
			}
		}
		// Null when no rule matches.
		return res;
	}
}
