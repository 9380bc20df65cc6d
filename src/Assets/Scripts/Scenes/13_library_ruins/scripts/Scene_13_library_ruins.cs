/*
 * Runs the burning library scene, where applying the water bucket puts out the fire, collapses the
 * bookcase and opens access to the padlock zoom. When the bucket task isn't complete, the callback
 * plays the whole extinguish-and-collapse chain with input blocked; otherwise it jumps straight to
 * the collapsed state. ValidateLayers runs after Start and after each zoom closes, so visibility
 * follows state changed inside the zooms.
 */
using UnityEngine;

public class Scene_13_library_ruins : QuestScene
{
	[SerializeField] ActiveZone m_portalBack;
	[SerializeField] ActiveZone m_portalCellar;
	[SerializeField] ActiveZone m_zoneApplyBucket;
	[SerializeField] ActiveZone m_zoneZoomBook;
	[SerializeField] ActiveZone m_zoneZoomCabinet;
	[SerializeField] ActiveZone m_zoneZoomLibrarian;
	[SerializeField] ActiveZone m_zoneZoomPadlock;
	[SerializeField] CompositionSequence m_animCollapse;
	[SerializeField] CompositionSequence m_animExtinguishing;
	[SerializeField] CompositionSequence m_animFireIdle;
	[SerializeField] CompositionSequence m_animFireLeft;
	[SerializeField] CompositionSequence m_animFireMain;
	[SerializeField] CompositionSequence m_animFireSmokeBack;
	[SerializeField] CompositionSequence m_animSkyIdle;
	[SerializeField] CompositionSequence m_animSmoke;
	[SerializeField] Sprite m_layerFireBookcaseBot;
	[SerializeField] Sprite m_layerFireBookcaseMain;
	[SerializeField] Sprite m_layerFireBookcaseTop;
	[SerializeField] Sprite m_layerLock1;
	[SerializeField] Sprite m_layerLock2;
	[SerializeField] Sprite m_layerLock3;
	[SerializeField] Sprite m_layerTableDoorClosed;
	[SerializeField] Sprite m_layerTableDoorOpened;
	[SerializeField] Sprite m_layerWoodDetail;
	[SerializeField] Sprite m_layerPage;
	[SerializeField] Sprite m_layerSaw;

	/// <summary>
	/// The string value is the GameState key, so any reader elsewhere must use this exact text.
	/// </summary>
	public const string GS_BUCKET_WITH_WATER_APLREADY_USED = "13_library_ruins_buvket_with_water_already_used";

	#region Implementation

	public override void Awake()
	{
		base.Awake();
		m_animCollapse.Stop();
		m_animExtinguishing.StopAndHide();
		m_animFireIdle.Play();
		m_animFireLeft.Play();
		m_animFireMain.Play();
		m_animFireSmokeBack.Play();
		m_animSkyIdle.Play();
		m_animSmoke.Play();
		m_zoneZoomPadlock.Hide();
		CreateLevelLink(m_portalBack, "11_street_day", true, Cursor.Type.MoveDown);
		CreateZoomLink(m_zoneZoomPadlock, "13_zoom_padlock");
		CreateZoomLink(m_zoneZoomBook, "13_zoom_book");
		CreateFSZoomLink(m_zoneZoomLibrarian, "13_zoom_librarian", Cursor.Type.Zoom);
		CreateZoomLink(m_zoneZoomCabinet, "13_zoom_cabinet");
		CreateLevelLink(m_portalCellar, "14_archive_cellar", Cursor.Type.MoveUp);
	}

	public override void Start()
	{
		base.Start();
		// Scrolling stays off until either bucket branch sets scrolled to true.
		x = -m_scrollLeftDistance;
		scrolled = false;
		PlaySound("13/13_zone_main_fire_befor_fall", true);
		AddApplyToolTask("12_bucket_water", m_zoneApplyBucket, delegate(Task task)
		{
			m_zoneApplyBucket.Hide();
			if (!task.complete)
			{
				GameState.Set(GS_BUCKET_WITH_WATER_APLREADY_USED);
				m_inputBlocker.Show();
				// The nested onFinish handlers set the order: extinguish, then collapse, then
				// input is restored, the fire sounds are swapped, the tip and padlock zone appear
				// and the view scrolls to twice UI.leftSide.
				PlayAnimWithSound(m_animExtinguishing, "13/13_zone_main_anim_extinguishing", false).onFinish += delegate(CompositionSequence anim)
				{
					anim.Hide();
					PlayAnimWithSound(m_animCollapse, "13/13_anim_collapse", false).onFinish += delegate(CompositionSequence action)
					{
						m_inputBlocker.Hide();
						PlaySound("13/13_zone_main_fire_after_fall", true);
						StopSound("13/13_zone_main_fire_befor_fall");
						scrolled = true;
						ShowTip("13_after_applying_pocker");
						m_zoneZoomPadlock.Show();
						ScrollTo(UI.leftSide * 2f);
					};
				};
				// These timers run alongside the extinguish sequence: the bookcase fire gives way
				// to the collapse sequence at 1.16 s, and the main fire is removed at 3 s.
				AddTimer(3f, delegate
				{
					m_animFireMain.StopAndHide();
				});
				m_animFireLeft.gameObject.AddComponent<OpacityChanger>().Change(0f, 2f, 2f, ChangeType.StartToEnd);
				m_animSmoke.gameObject.AddComponent<OpacityChanger>().Change(0f, 2f, 2f, ChangeType.StartToEnd);
				AddTimer(1.16f, delegate
				{
					m_layerFireBookcaseBot.Hide();
					m_layerFireBookcaseMain.Hide();
					m_layerFireBookcaseTop.Hide();
					// Showing and then stopping at once leaves the collapse sequence on screen but
					// idle until the extinguish onFinish plays it.
					m_animCollapse.ShowAndPlay();
					m_animCollapse.Stop();
				});
			}
			else
			{
				// Rebuilds the end state in one pass: the fire layers and sequences are removed,
				// extinguish and collapse are rewound, and the sound is swapped.
				m_animCollapse.ShowAndPlay();
				m_animCollapse.Stop();
				m_layerFireBookcaseBot.Hide();
				m_layerFireBookcaseMain.Hide();
				m_layerFireBookcaseTop.Hide();
				m_animFireMain.StopAndHide();
				m_animFireLeft.StopAndHide();
				m_animSmoke.StopAndHide();
				m_animExtinguishing.Show();
				m_animExtinguishing.Rewind(true);
				PlaySound("13/13_zone_main_fire_after_fall", true);
				StopSound("13/13_zone_main_fire_befor_fall");
				m_animCollapse.Rewind(false);
				m_animCollapse.Rewind(true);
				// Only this path checks the 13_zoom_padlock_disabled flag.
				m_zoneZoomPadlock.visible = !GameState.Has("13_zoom_padlock_disabled");
				scrolled = true;
			}
		}, "13_on_apply_bucket_water_zone");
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
		// The padlock-door flag drives five things together: both table-door layers, lock layers 1
		// and 3, and the cellar portal.
		m_layerTableDoorClosed.visible = !GameState.Has("13_zoom_padlock_door_opened");
		m_layerTableDoorOpened.visible = GameState.Has("13_zoom_padlock_door_opened");
		m_layerLock1.visible = GameState.Has("13_zoom_padlock_door_opened");
		m_layerLock2.visible = !Tools.AlreadyBeenUsed("13_hacksaw");
		m_layerLock3.visible = !GameState.Has("13_zoom_padlock_door_opened");
		m_layerWoodDetail.visible = !Tools.Have("13_wooden_dice");
		m_zoneZoomLibrarian.visible = !Tools.Have("13_tables");
		m_layerPage.visible = !GameState.Has(Scene_13_zoom_book.GS_PAGE_TURNED);
		m_layerSaw.visible = !Tools.Have("13_hacksaw");
		m_portalCellar.visible = GameState.Has("13_zoom_padlock_door_opened");
	}

	protected override void FirstVisit(Scene scene)
	{
		base.FirstVisit(scene);
		ShowTip("13_on_first_visit");
		Screen.AddPageToJournal("chapter_02/13_library_ruins_note");
	}

	/// <summary>
	/// Falls back to the back portal only when the base finds no hint, and records in GameState
	/// which portal was hinted.
	/// </summary>
	public override Vector2? GlobalHintCandidate()
	{
		Vector2? position = base.GlobalHintCandidate();
		if (!position.HasValue)
		{
			position = m_portalBack.globalPos;
			GameState.Set("is_transition_hinted", true);
			GameState.Set("is_portal_hinted", m_portalBack.name);
		}
		return position;
	}

	#endregion
}
