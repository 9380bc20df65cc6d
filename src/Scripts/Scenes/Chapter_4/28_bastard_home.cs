/*
 * Drives the house scene. Awake wires links to the forest, several zooms, a dressing zoom and the
 * loft; Start adds the map page and random raven animations. ValidateLayers runs at Start and
 * again whenever a zoom closes. It turns flags set inside the zooms into visible changes here: the
 * opened door, the lowered ladder with its loft portal, and the exploding bottle. Each change uses
 * GameState.SetIfNot so its animation plays only when the flag is first set; later calls restore
 * the end state instead.
 */
using UnityEngine;

public class Scene_28_bastartd_home : QuestScene
{
	public const string GS_DOOR_OPEN 			= "28_bastard_home_door_open";
	public const string GS_LADDER_DOWN 			= "28_bastard_home_ladder_down";
	public const string GS_BOTTLE_EXPLODED      = "28_bastard_home_bottle_exploded";

	[SerializeField] private ActiveZone m_portal29loft;
	[SerializeField] private ActiveZone m_zoneZoomDoor;
	[SerializeField] private ActiveZone m_zoneZoomBastartdHomeHo;
	[SerializeField] private ActiveZone m_zoneZoomLadder;
	[SerializeField] private ActiveZone m_zoneZoomSnag;
	[SerializeField] private ActiveZone m_zoneZoomTarget;
	[SerializeField] private ActiveZone	m_portalBack;
	[SerializeField] private ActiveZone m_zoneZoomCatfish;
	[SerializeField] private ActiveZone	m_zonePlatform;

	[SerializeField] private CompositionSequence m_animationRavenFirst;
	[SerializeField] private CompositionSequence m_animationRavenSecond;
	[SerializeField] private CompositionSequence m_animationRavenThird;
	[SerializeField] private CompositionSequence m_animationOpenDoor;
	[SerializeField] private CompositionSequence m_animationLadder;
	[SerializeField] private CompositionSequence m_animBottleExplouse;

	public override void Awake()
	{
		base.Awake();
		PlayInternoise("28/28_internoise");

		CreateLevelLink(m_portalBack, "27_forest", true, Cursor.Type.MoveDown);
		CreateZoomLink(m_zoneZoomDoor, "28_zoom_door");
		CreateFSZoomLink(m_zoneZoomBastartdHomeHo, "28_bastartd_home_ho");
		CreateZoomLink(m_zoneZoomLadder, "28_zoom_ladder");
		CreateZoomLink(m_zoneZoomSnag, "28_zoom_snag");
		CreateZoomLink(m_zoneZoomTarget, "28_zoom_target");
		CreateLevelLink(m_portal29loft, "29_loft", Cursor.Type.MoveUp);
		CreateZoomLink(m_zoneZoomCatfish, "28_zoom_catfish");

		m_zonePlatform.onMouseClick += delegate(MouseResponder action) {
			ShowTip("28_platform_on_the_tree_click");
		};

		m_animationLadder.Stop();
		m_animationOpenDoor.Stop();

		m_portal29loft.Hide();

		// This tip handler is attached once in Awake, so it fires every time the explosion
		// animation finishes.
		m_animBottleExplouse.onFinish += delegate(CompositionSequence action) {
			ShowTip("28_after_bottle_exploded");
		};

		m_animBottleExplouse.Stop();

		// The dressing zone stays hidden until the door opens. ValidateLayers then shows it unless
		// 28_bastartd_home_ho_complete is set.
		m_zoneZoomBastartdHomeHo.Hide();
	}

	public override void Start()
	{
		base.Start();

		this.Screen.AddPageToJournal("map/map_27_30");

		PlayRandomAnimation(2f, 15f, 
		                     m_animationRavenFirst, 
		                     m_animationRavenSecond, 
		                     m_animationRavenThird);

		ValidateLayers();
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		ValidateLayers();
	}

	public override void ValidateLayers() 
	{
		base.ValidateLayers();

		// This string equals Scene_28_zoom_door.GS_DOOR_OPEN; the house mirrors it in its own
		// GS_DOOR_OPEN flag.
		if (GameState.Has("28_zoom_door_door_open")) {

			if (GameState.SetIfNot(GS_DOOR_OPEN, true)) {
				PlayAnimWithSound(m_animationOpenDoor, "28/28_open_door", false)
					.onFinish += delegate(CompositionSequence sequence) {
					m_zoneZoomBastartdHomeHo.visible = !GameState.Has("28_bastartd_home_ho_complete");
					ShowTip("28_affter_house_door_opened");
				};
			} else {
				m_animationOpenDoor.Rewind(true);
				m_zoneZoomBastartdHomeHo.visible  = !GameState.Has("28_bastartd_home_ho_complete");
			}
		}

		// This keys on the dust reed having been used, not on the ladder zoom's own flag.
		if (Tools.AlreadyBeenUsed("28_dust_reed")) {

			if (GameState.SetIfNot(GS_LADDER_DOWN, true)) {
				PlayAnimWithSound(m_animationLadder, "28/28_ladder", false)
					.onFinish += delegate(CompositionSequence action) {
						ShowTip("28_after_ladder_felt");
				};

				// The portal appears at once, but input stays blocked until the ladder animation
				// ends. Two onFinish handlers are added: one for the tip and one for the blocker.
				m_portal29loft.Show();
				m_inputBlocker.Show();
				m_animationLadder.onFinish += delegate(CompositionSequence sequence) {
					m_inputBlocker.Hide();
				};
			} else {
				m_animationLadder.Rewind();
				m_animationLadder.Rewind(true);
				m_portal29loft.Show();
			}
		}

		// The bottle plays via PlayAt(1f) only the first time the target inscription flag is
		// present. After that it is simply hidden.
		if (GameState.Has("28_zoom_target_inscription_showed") && GameState.SetIfNot(GS_BOTTLE_EXPLODED, true)) {
			m_animBottleExplouse.PlayAt(1f);
		} else if (GameState.Has(GS_BOTTLE_EXPLODED)) {
			m_animBottleExplouse.Hide();
		}
	}

	protected override void FirstVisit(Scene scene) 
    {
		base.FirstVisit(scene);
		ShowTip("28_on_first_visit");

		this.Screen.AddPageToJournal("chapter_04/28_bastartd_home_note");
	}

	/// <summary>
	/// When the base finds no hint, it picks the loft portal if either loft zoom still needs a
	/// visit, the dressing button if a dressing room is active, and the back portal otherwise.
	/// </summary>
	public override Vector2? GlobalHintCandidate()
	{
		Vector2? _point = base.GlobalHintCandidate();

		if (!_point.HasValue) {

			if (IsSceneNeededVisit("29_zoom_casket") || IsSceneNeededVisit("29_zoom_stick")) {
				_point = m_portal29loft.globalPos;
				GameState.Set("is_transition_hinted");
				GameState.Set("is_portal_hinted", m_portal29loft.name);
			} else if (DressingRoom.IsActive) {
                _point = IngamePanel.instance.DressingButtonPosition;
            } else {
				_point = m_portalBack.globalPos;
				GameState.Set("is_transition_hinted");
				GameState.Set("is_portal_hinted", m_portalBack.name);
			}
		}

		return _point;
	}
}
