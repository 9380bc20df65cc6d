/*
 * Runs the floodgate location and mirrors the saved progress of its puzzles on screen. It links
 * back to the basement, to the lever and platform zooms, and to the three gate minigames.
 * ValidateLayers runs at Start and again whenever a zoom closes, so flags set inside a minigame
 * take effect on return. For each gate whose lever is turned, it hides that minigame's link and
 * either plays the opening once or settles the animations in place. When all three gates are open,
 * it shows a one-time tip and marks the lever zoom as needing a visit.
 */
using UnityEngine;

public class Scene_108_floodgate : QuestScene
{
	public const string GS_GATE_CAT_OPENED = "108_floodgate_gate_cat_opened";
	public const string GS_GATE_LION_OPENED = "108_floodgate_gate_lion_opened";
	public const string GS_GATE_WOLF_OPENED = "108_floodgate_gate_wolf_opened";
	public const string GS_ON_GATES_OPENED_TIP_SHOWED = "108_floodgate_on_gates_visibled_tip_showed";

	[SerializeField] ActiveZone m_portalBack = null;
	[SerializeField] ActiveZone m_zoneMgFloodgateCat = null;
	[SerializeField] ActiveZone m_zoneMgFloodgateLion = null;
	[SerializeField] ActiveZone m_zoneMgFloodgateVolf = null;
	[SerializeField] ActiveZone m_zoneZoomLever = null;
	[SerializeField] ActiveZone m_zoneZoomPlatform = null;
	[SerializeField] CompositionSequence m_animDoorCat = null;
	[SerializeField] CompositionSequence m_animDoorLion = null;
	[SerializeField] CompositionSequence m_animDoorWolf = null;
	[SerializeField] CompositionSequence m_animLever = null;
	[SerializeField] CompositionSequence m_animRopeCat = null;
	[SerializeField] CompositionSequence m_animRopeLion = null;
	[SerializeField] CompositionSequence m_animRopeWolf = null;
	[SerializeField] Sprite m_layerCatOpened = null;
	[SerializeField] Sprite m_layerLionOpened = null;
	[SerializeField] Sprite m_layerWolfOpened = null;

	//-----------------------------------------------------------------------
	public override void Awake()
    {
        base.Awake();

		PlaySound("108/lok_39_main_idle", true);

		CreateLevelLink(m_portalBack, "107_castle_basement", backwardTransition: true, cursorType: Cursor.Type.MoveDown);
		CreateZoomLink(m_zoneZoomLever, "108_zoom_lever");
		CreateZoomLink(m_zoneZoomPlatform, "108_zoom_platform");
		CreateMGLink(m_zoneMgFloodgateCat, "108_mg_floodgate_cat", Cursor.Type.Zoom);
		CreateMGLink(m_zoneMgFloodgateLion, "108_mg_floodgate_lion", Cursor.Type.Zoom);
		CreateMGLink(m_zoneMgFloodgateVolf, "108_mg_floodgate_wolf", Cursor.Type.Zoom);

		// Door and rope animations are held still until ValidateMgFloodgate decides whether to
		// play or rewind them.
		m_animDoorCat.Stop();
		m_animDoorLion.Stop();
		m_animDoorWolf.Stop();
		m_animRopeCat.Stop();
		m_animRopeLion.Stop();
		m_animRopeWolf.Stop();
    }

	public override void Start()
	{
		base.Start();
		ValidateLayers();
		Screen.AddPageToJournal("map/map_107_109");
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		// A zoom or minigame may have set new flags, so the scene state is rebuilt on every
		// return.
		ValidateLayers();
	}

	public override void ValidateLayers()
	{
		base.ValidateLayers();

		// Each opened-gate layer appears once its minigame's completion flag exists.
		m_layerCatOpened.visible = GameState.Has("108_mg_floodgate_cat_complete");
		m_layerLionOpened.visible = GameState.Has("108_mg_floodgate_lion_complete");
		m_layerWolfOpened.visible = GameState.Has("108_mg_floodgate_wolf_complete");

		// These lever-turned keys match the GS_LEVER_TURNED constants that the gate minigames set.
		ValidateMgFloodgate("108_mg_floodgate_cat_lever_turned", m_zoneMgFloodgateCat, GS_GATE_CAT_OPENED, m_animRopeCat, m_animDoorCat);
		ValidateMgFloodgate("108_mg_floodgate_lion_lever_turned", m_zoneMgFloodgateLion, GS_GATE_LION_OPENED, m_animRopeLion, m_animDoorLion);
		ValidateMgFloodgate("108_mg_floodgate_wolf_lever_turned", m_zoneMgFloodgateVolf, GS_GATE_WOLF_OPENED, m_animRopeWolf, m_animDoorWolf);


		if (GameState.Has(GS_GATE_CAT_OPENED) && GameState.Has(GS_GATE_LION_OPENED) && GameState.Has(GS_GATE_WOLF_OPENED))
		{
			// The tip appears once, guarded by its own flag, while the lever zoom is flagged on
			// every validation that finds all three gates open.
			if (GameState.SetIfNot(GS_ON_GATES_OPENED_TIP_SHOWED))
				ShowTip("108_on_all_floodgates_complete");

			SetNeedToVisitScene("108_zoom_lever");
		}
	}

	private void ValidateMgFloodgate(string gsTurned, ActiveZone portal, string gsOpened, CompositionSequence rope, CompositionSequence door)
	{
		// Nothing happens until the minigame's lever flag exists; after that, the gate's minigame
		// link is hidden for good.
		if (GameState.Has(gsTurned))
		{
			portal.Hide();

			// The opening plays only on the validation where gsOpened is newly set. Input is
			// blocked for half a second, then the rope, door and shared lever animate, with the
			// mechanism sound attached to the door.
			if (GameState.SetIfNot(gsOpened))
			{
				m_inputBlocker.Show();

				AddTimer(0.5f, t =>
				{
					m_inputBlocker.Hide();
					PlayAnimWithSound(rope, string.Empty, false);
					PlayAnimWithSound(door, "108/lok_39_main_mechanism", true);
					PlayAnimWithSound(m_animLever, string.Empty, false);
				});
			}
			else
			{
				// On later visits the animations are rewound instead of played, the second pair of
				// calls using reverse: true.
				door.Rewind();
				rope.Rewind();
				door.Rewind(reverse: true);
				rope.Rewind(reverse: true);
			}
		}
	}

	protected override void FirstVisit(Scene scene)
	{
		base.FirstVisit(scene);
		ShowTip("108_on_first_visit");
		Screen.AddPageToJournal("chapter_05/108_floodgate_note");
	}

	public override System.Nullable<Vector2> GlobalHintCandidate()
	{
		System.Nullable<Vector2> candidatePos = base.GlobalHintCandidate();

		// When the base finds nothing to hint, the back portal is offered, and the hint flags
		// record that choice.
		if (candidatePos == null)
		{
			candidatePos = m_portalBack.globalPos;
			GameState.Set("is_transition_hinted");
			GameState.Set("is_portal_hinted", m_portalBack.name);
		}

		return candidatePos;
	}
}
