/*
 * Builds the night street hub. Awake wires each active zone to a level, mini-game, zoom or
 * full-screen zoom target and hides the forest portal. Start begins the looping ambience and calls
 * ValidateLayers, which runs again whenever a zoom closes. ValidateLayers keeps the open-door
 * sprite opposite the closed-door sprite, and swaps the wall mini-game zone for the forest portal
 * once the hidden-map flag is set. On the first visit, a black full-screen plane covers the scene
 * while the intro movie plays, then fades out and is destroyed, and two journal pages are added.
 */
using Actions;
using UnityEngine;

public class Scene_11_street_night : QuestScene
{
	private const string MOVIE_FIRST_VISIT = "11_night_first_visit";

	private const float MOVIE_DURATION_FIRST_VISIT = 14f;

	[SerializeField]
	private ActiveZone m_portalLoc12Night;

	[SerializeField]
	private ActiveZone m_portalLoc27;

	[SerializeField]
	private ActiveZone m_zoneAlchimik;

	[SerializeField]
	private ActiveZone m_zoneMgWall;

	[SerializeField]
	private ActiveZone m_zoneZoomMorganaHome;

	[SerializeField]
	private ActiveZone m_portalBack;

	[SerializeField]
	private Sprite m_layerDoorHomeCloseNight;

	[SerializeField]
	private Sprite m_layerDoorHomeNight;

	public override void Awake()
	{
		base.Awake();
		CreateLevelLink(m_portalLoc27, "27_forest");
		CreateMGLink(m_zoneMgWall, "11_mg_the_wall", Cursor.Type.Zoom);
		CreateLevelLink(m_portalLoc12Night, "12_alchemy_lab_night");
		CreateLevelLink(m_portalBack, "10_order_den", true, Cursor.Type.MoveDown);
		CreateZoomLink(m_zoneZoomMorganaHome, "11_zoom_morgana_home");
		CreateFSZoomLink(m_zoneAlchimik, "11_zoom_alchemist", Cursor.Type.Zoom);
		// Hidden at load; ValidateLayers then shows either this portal or the wall mini-game zone,
		// never both.
		m_portalLoc27.Hide();
	}

	public override void Start()
	{
		base.Start();
		PlaySound("11/11_zone_main_night", true);
		ValidateLayers();
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		// Re-derives layer and zone visibility so any game state set while the zoom was open shows
		// up at once on the street.
		ValidateLayers();
	}

	public override void ValidateLayers()
	{
		base.ValidateLayers();
		// The two door sprites are kept mutually exclusive: the open-door layer is visible only
		// while the closed-door layer is hidden.
		m_layerDoorHomeNight.visible = !m_layerDoorHomeCloseNight.visible;
		if (GameState.Has("11_mg_the_wall_map_was_hidden"))
		{
			m_zoneMgWall.Hide();
			m_portalLoc27.Show();
		}
		else
		{
			m_zoneMgWall.Show();
			m_portalLoc27.Hide();
		}
	}

	protected override void FirstVisit(Scene scene)
	{
		base.FirstVisit(scene);
		ColorPlane pl = ColorPlane.Create(new Vector2(SceneWidth, App.ScreenHeight));
		pl.AttachTo(this);
		pl.HotSpotToCenter();
		pl.transform.position = new Vector3((float)App.ScreenWidth / 2f, (float)App.ScreenHeight / 2f, -600f);
		pl.color = Color.black;
		PlayMovieWithSound("11_night_first_visit", 14f, "movie_sound/11_night_first_visit").onFinish += delegate
		{
			x = UI.leftSide - App.ScreenWidth;
			// The plane stays until the movie finishes, then fades over 0.7 seconds and destroys
			// itself only after the fade ends.
			pl.RunAction(Sequence.Create(Actions.FadeOut.Create(0.7f), CallFunc.Create(delegate
			{
				pl.Destroy();
			})));
		};
		Screen.AddPageToJournal("chapter_04/11_steet_night_note");
		Screen.AddPageToJournal("chapter_02/11_kabum_note");
	}
}
