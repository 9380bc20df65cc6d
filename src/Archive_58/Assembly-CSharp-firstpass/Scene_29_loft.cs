/// <summary>
/// Runs the main loft scene. Awake wires the zoom links and two level links. Start starts the
/// ambient random animations, registers the spear pickup and sets the layers. ValidateLayers runs
/// again after each zoom closes, so the visuals follow tools and game-state flags changed there.
/// When the base hint finder returns nothing, GlobalHintCandidate points at the dressing-room
/// button or the exit portal.
/// </summary>
public class Scene_29_loft : QuestScene
{
	[UnityEngine.SerializeField]
	private ActiveZone m_zoneTakeSpear;

	[UnityEngine.SerializeField]
	private ActiveZone m_portal_28_BastartdHome;

	[UnityEngine.SerializeField]
	private ActiveZone m_zoneZoomBonfire;

	[UnityEngine.SerializeField]
	private ActiveZone m_zoneZoomCasket;

	[UnityEngine.SerializeField]
	private ActiveZone m_zoneZoomHollow;

	[UnityEngine.SerializeField]
	private ActiveZone m_zoneZoomStick;

	[UnityEngine.SerializeField]
	private ActiveZone m_zoneZoomStonetree;

	[UnityEngine.SerializeField]
	private ActiveZone m_zoneZoomMica;

	[UnityEngine.SerializeField]
	private ActiveZone m_zoneMgCasket;

	[UnityEngine.SerializeField]
	private Sprite m_layerSpear;

	[UnityEngine.SerializeField]
	private Sprite m_layerChestClose;

	[UnityEngine.SerializeField]
	private Sprite m_layerChestOpen;

	[UnityEngine.SerializeField]
	private Sprite m_layerBear;

	[UnityEngine.SerializeField]
	private Sprite m_layerBelt;

	[UnityEngine.SerializeField]
	private CompositionSequence m_animationLeaf1;

	[UnityEngine.SerializeField]
	private CompositionSequence m_animationLeaf2;

	[UnityEngine.SerializeField]
	private CompositionSequence m_animationLeaf3;

	[UnityEngine.SerializeField]
	private CompositionSequence m_animationLeaf4;

	[UnityEngine.SerializeField]
	private CompositionSequence m_animationAnt1;

	[UnityEngine.SerializeField]
	private CompositionSequence m_animationAnt2;

	[UnityEngine.SerializeField]
	private CompositionSequence m_animationAnt3;

	[UnityEngine.SerializeField]
	private CompositionSequence m_animationCaterpillar;

	[UnityEngine.SerializeField]
	private CompositionSequence m_animationRaven;

	[UnityEngine.SerializeField]
	private CompositionSequence m_animationBirds;

	[UnityEngine.SerializeField]
	private CompositionSequence m_animationMeteor;

	public override void Awake()
	{
		base.Awake();
		CreateZoomLink(m_zoneZoomCasket, "29_zoom_casket");
		CreateZoomLink(m_zoneZoomHollow, "29_zoom_hollow");
		CreateZoomLink(m_zoneZoomStick, "29_zoom_stick");
		CreateZoomLink(m_zoneZoomStonetree, "29_zoom_stonetree");
		CreateZoomLink(m_zoneZoomMica, "29_zoom_mica");
		CreateLevelLink(m_portal_28_BastartdHome, "28_bastartd_home", true, Cursor.Type.MoveDown);
		CreateLevelLink(m_zoneMgCasket, "29_mg_casket", Cursor.Type.Zoom);
	}

	public override void Start()
	{
		base.Start();
		PlayInternoise(m_sounds["internoise"]);
		// Leaves, ants and the caterpillar share one set of timing arguments; the raven, birds and
		// meteor below share another.
		PlayRandomAnimation(m_animationLeaf1, m_sounds["leaf"], 0f, 15f, 5f);
		PlayRandomAnimation(m_animationLeaf2, m_sounds["leaf"], 0f, 15f, 5f);
		PlayRandomAnimation(m_animationLeaf3, m_sounds["leaf"], 0f, 15f, 5f);
		PlayRandomAnimation(m_animationLeaf4, m_sounds["leaf"], 0f, 15f, 5f);
		PlayRandomAnimation(m_animationAnt1, m_sounds["ant"], 0f, 15f, 5f);
		PlayRandomAnimation(m_animationAnt2, m_sounds["ant"], 0f, 15f, 5f);
		PlayRandomAnimation(m_animationAnt3, m_sounds["ant"], 0f, 15f, 5f);
		PlayRandomAnimation(m_animationCaterpillar, m_sounds["catepillar"], 0f, 15f, 5f);
		PlayRandomAnimation(m_animationRaven, m_sounds["raven"], 0f, 20f, 10f);
		PlayRandomAnimation(m_animationBirds, m_sounds["birds"], 0f, 20f, 10f);
		PlayRandomAnimation(m_animationMeteor, m_sounds["meteor"], 0f, 20f, 10f);
		AddFindToolTask("29_spear", m_layerSpear.gameObject, m_zoneTakeSpear);
		// Sets the first layout from the current tools and flags.
		ValidateLayers();
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		// Zooms can add tools or set flags, so the layers are checked again each time one closes.
		ValidateLayers();
	}

	public override void ValidateLayers()
	{
		base.ValidateLayers();
		// The bear layer stays visible only while 29_bear_skull is not held.
		m_layerBear.visible = !Tools.Have("29_bear_skull");
		// Once 29_mg_casket_complete is set, the chest shows open, the minigame link is hidden and
		// the casket zoom is shown unless that zoom has been disabled. Before that, only the
		// closed chest and the minigame link are shown.
		if (GameState.Has("29_mg_casket_complete"))
		{
			m_layerChestClose.Hide();
			m_layerChestOpen.Show();
			m_zoneMgCasket.Hide();
			if (!ZoomScene.IsDisabled("29_zoom_casket"))
			{
				m_zoneZoomCasket.Show();
			}
		}
		else
		{
			m_zoneZoomCasket.Hide();
			m_zoneMgCasket.Show();
			m_layerChestClose.Show();
			m_layerChestOpen.Hide();
		}
		// The stonetree zoom stays visible until 21_potion has been used.
		m_zoneZoomStonetree.visible = !Tools.AlreadyBeenUsed("21_potion");
	}

	protected override void FirstVisit(Scene scene)
	{
		base.FirstVisit(scene);
		ShowTip("29_on_first_visit");
	}

	public override UnityEngine.Vector2? GlobalHintCandidate()
	{
		UnityEngine.Vector2? vector = base.GlobalHintCandidate();
		// This applies only when the base finder has no target. The dressing-room button is chosen
		// while the dressing room is active; otherwise the exit portal is hinted and recorded in
		// the hint flags.
		if (!vector.HasValue)
		{
			if (DressingRoom.IsActive)
			{
				vector = IngamePanel.instance.DressingButtonPosition;
			}
			else
			{
				vector = m_portal_28_BastartdHome.globalPos;
				GameState.Set("is_transition_hinted");
				GameState.Set("is_portal_hinted", m_portal_28_BastartdHome.name);
			}
		}
		return vector;
	}
}
