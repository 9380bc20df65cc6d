/*
 * Runs the stone-tree location and its hidden-object sub-scene. Scene_31_stonetree sets up its
 * portals, its zoom and HO links and a slingshot shot at the cultists in Awake. ValidateLayers
 * then works out most layer visibilities from GameState flags and inventory, so the picture
 * matches progress on Start and after each zoom closes. GlobalHintCandidate picks the next place
 * to hint by checking progress in a fixed priority order. Scene_31_stontetree_ho runs a nine-item
 * search; when it is complete, its door slides away to uncover a zone that gives 31_mineral.
 * Holding 31_mineral in turn hides the HO entrance, the stone core and the green eyes in the
 * parent scene.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


#region class Scene_31_stonetree
public class Scene_31_stonetree : QuestScene
{
	private const string MOVIE_SHOT = "31_cultist_shoot";
	private const float MOVIE_DURATION_SHOT = 21f;
	private const string MOVIE_SUBTITLES_SHOT = "31_deamons_shot.srt";

	public const string GS_GUARD_DESTROYED = "slingshot_31_guard_destroyed";
	/// <summary>
	/// Once-only gate: set the first time ValidateLayers finds 31_mineral in inventory, so the tip
	/// after the eyes go out is shown a single time.
	/// </summary>
	public const string GS_TIP_AFTER_GREEN_EYES_HIDE = "31_tip_after_green_eyes_hide_done";

	[SerializeField] private ActiveZone portal_32_kinder_jail;
	[SerializeField] private ActiveZone m_portalBack;
	[SerializeField] private ActiveZone m_zoneHo;
	[SerializeField] private ActiveZone m_zoneMorgana;
	[SerializeField] private ActiveZone m_zoneShot;
	[SerializeField] private ActiveZone m_zoneStonetreeEyes;
	[SerializeField] private ActiveZone m_zoneTipWrongWay;

	[SerializeField] private ActiveZone m_zoneFootPath;
	[SerializeField] private ActiveZone m_zoneZoomTree;

	[SerializeField] private CompositionSequence m_animMorganaIdle;
	[SerializeField] private CompositionSequence m_animationCaveSpark;
	[SerializeField] private CompositionSequence m_animationEyesFirst;
	[SerializeField] private CompositionSequence m_animationEyesSecond;
	[SerializeField] private CompositionSequence m_animationGreenglowFirst;
	[SerializeField] private CompositionSequence m_animationGreenglowSecond;
	[SerializeField] private CompositionSequence m_animationRavenFirst;
	[SerializeField] private CompositionSequence m_animationRavenSecond;

	[SerializeField] private Sprite m_layerGreenEyes;
	[SerializeField] private Sprite m_layerButton;
	[SerializeField] private Sprite m_layerLever;
	[SerializeField] private Sprite m_layerRoot1;
	[SerializeField] private Sprite m_layerRoot2;
	[SerializeField] private Sprite m_layerRoot3;
	[SerializeField] private Sprite m_layerDoor;
	[SerializeField] private Sprite m_layerCilinder;
	[SerializeField] private Sprite m_layerPaper;
	[SerializeField] private Sprite m_layerLeverHorizontal;
	[SerializeField] private Sprite m_layerKey;
	[SerializeField] private Sprite m_layerRoll;
	[SerializeField] private Sprite m_layerStone;
	[SerializeField] private Sprite m_layerCultists;
	[SerializeField] private Sprite m_layerHoDoor;
	[SerializeField] private Sprite m_layerMagicStone;

	public override void Awake()
	{
		base.Awake();

		CreateLevelLink(portal_32_kinder_jail, "32_kinder_jail");
		CreateZoomLink(m_zoneFootPath, "31_zoom_footpath");
		CreateZoomLink(m_zoneZoomTree, "31_zoom_tree");

		CreateLevelLink(m_portalBack, "30_old_alley", true, Cursor.Type.MoveDown);
		CreateHOLink(m_zoneHo, "31_stontetree_ho");


		// These fields are static on Slingshot, so they keep whatever value was last assigned;
		// assigning them in Awake points the shot cutscene at this scene's movie, sound, subtitles
		// and voice.
		Slingshot.s_shotVideo = MOVIE_SHOT;
		Slingshot.s_shotVideoDuration = MOVIE_DURATION_SHOT;
		Slingshot.s_shotVideoSound = "movie_sound/" + MOVIE_SHOT;
		Slingshot.s_shotVideoSubtitles = MOVIE_SUBTITLES_SHOT;
		Slingshot.s_shotVideoVoice = "movie_voice/" + MOVIE_SHOT;

		ShowTipOnClick(m_zoneMorgana, "31_on_morgana_click");
		ShowTipOnClick(m_zoneStonetreeEyes, "31_on_burning_eyes_of_stonetree");

		// The blocker stays up, widened by 480 on x, until one of the slingshot callbacks below
		// hides it, on either success or failure.
		m_inputBlocker.Show();
		((BoxCollider)m_inputBlocker.collider).size += new Vector3(480f, 0);

		// Shooting 21_potion at TARGET_31_GUARD: both outcomes hide Morgana, her zone, the
		// cultists, the shot zone and the blocker; only success also shows the after-shot tip,
		// sets the movie flag and adds two journal pages.
		CreateSlingshotLink(m_zoneShot, "21_potion", TARGET_31_GUARD,
			// Success
			() =>
			{
				m_inputBlocker.Hide();

				m_zoneShot.Hide();
				m_animMorganaIdle.gameObject.SetActive(false);
				m_layerCultists.gameObject.SetActive(false);
				m_zoneMorgana.Hide();
				ShowTip("31_after_shot");

				GameState.Set("movie_unlock_" + 5); //открываем видеоролик
				Screen.AddPageToJournal("chapter_04/31_movie_note");
				Screen.AddPageToJournal("map/map_31_32");

			}, SetOnButtonBackAction,
			// Fail
			() =>
			{
				m_animMorganaIdle.gameObject.SetActive(false);
				m_layerCultists.gameObject.SetActive(false);
				m_zoneMorgana.Hide();
				m_inputBlocker.Hide();
				m_zoneShot.Hide();
			}
		);

		Slingshot.OnStart += OnSlingshotStart;

		// A click with no tool, or with any tool other than 21_potion, drops the held tool (if
		// there is one) and shows a hint; with the potion selected, this handler does nothing.
		m_zoneShot.onMouseClick += delegate(MouseResponder resp)
		{
			if (GenericPanel<InventoryPanel>.instance.activeTool == null || GenericPanel<InventoryPanel>.instance.activeTool.name != "21_potion")
			{
				if (GenericPanel<InventoryPanel>.instance.activeTool != null)
				{
					GenericPanel<InventoryPanel>.instance.DropActiveTool(true);
				}
				ShowTip("31_on_cultists_zone_click");
			}
		};

		// Hidden for now; ValidateLayers, called from Start, assigns its real visibility from
		// progress.
		m_layerButton.Hide();
	}

	private void OnSlingshotStart(Slingshot s)
	{
	}

	public override void Start()
	{
		base.Start();

		PlayInternoise(m_sounds["internoise"]);
		ShowTipOnClick(m_zoneTipWrongWay, "31_wrong_way_alert");

		Screen.AddPageToJournal("map/map_31_32");

		PlayRandomAnimation(2f, 15f, m_animationEyesFirst, m_animationEyesSecond, m_animationRavenFirst, m_animationRavenSecond, m_animationGreenglowFirst, m_animationGreenglowSecond);

		// This handler is added on top of the one from Awake, so a click on the shot zone runs
		// both, and this one scrolls the view to 0 over 0.5.
		m_zoneShot.onMouseClick += delegate(MouseResponder responder)
		{
			ScrollTo(0f, 0.5f, null);
		};

		ValidateLayers();
	}

	/// <summary>
	/// Work inside a zoom changes flags and inventory, so the layers are recomputed every time a
	/// zoom closes.
	/// </summary>
	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);

		ValidateLayers();
	}

	/// <summary>
	/// Each visibility is assigned from the current flags and tools rather than toggled, so the
	/// layers reflect progress no matter how many times this runs.
	/// </summary>
	public override void ValidateLayers()
	{
		base.ValidateLayers();

		// Зеленые зеленые глаза хнырят в темноте
		if (Tools.Have("31_mineral"))
		{
			m_layerGreenEyes.Hide();
			// SetIfNot returns true only on the call that first sets the flag, so the tip fires
			// once.
			if (GameState.SetIfNot(GS_TIP_AFTER_GREEN_EYES_HIDE, true))
			{
				ShowTip("31_on_visit_after_eyes_extinguished");
			}
			m_animationCaveSpark.StopAndHide();
		}
		else
		{
			// Without the mineral, the cave spark plays at random; with it, the spark is stopped
			// and hidden in the branch above.
			PlayRandomAnimation(2f, 15f, m_animationCaveSpark);
		}

		// Корни
		m_layerRoot1.visible = !GameState.Has("31_stonetree_root_1_hidden");
		m_layerRoot2.visible = !GameState.Has("31_stonetree_root_2_hidden");
		m_layerRoot3.visible = !GameState.Has("31_stonetree_root_3_hidden");

		// Дверка
		m_layerDoor.visible = !GameState.Has("31_zoom_tree_safe_open");

		// Рычаг
		m_layerLever.visible = !GameState.Has("31_zoom_tree_handle_rotated");
		// The horizontal lever shows only between rotating the handle and opening the safe:
		// rotated but not open shows it, and once the safe is open both lever layers are hidden.
		m_layerLeverHorizontal.visible = GameState.Has("31_zoom_tree_handle_rotated") && !GameState.Has("31_zoom_tree_safe_open");

		// Кнопка
		// Потому что 31_cylinder + 31_zoom_tree_safe_open
		m_layerButton.visible = Tools.AlreadyBeenUsed("31_cylinder") && !GameState.Has("31_zoom_tree_safe_open");

		// Цилиндр
		m_layerCilinder.visible = !Tools.Have("31_cylinder");

		// Записка [Найдена на тропе]
		m_layerPaper.visible = !GameState.Has("31_zoom_footpath_disabled");

		// Ключ
		m_layerKey.visible = !Tools.Have("31_spiral");

		// Звёздочка
		m_layerStone.visible = !Tools.Have("31_gem");

		// Свиток [Найден у дерева]
		m_layerRoll.visible = !GameState.Has("31_zoom_tree_note_found");

		// Аномалия красного цветка
		m_layerHoDoor.visible = !GameState.Has("31_stontetree_ho_complete");

		// Сердцевина камня
		m_layerMagicStone.visible = !Tools.Have("31_mineral");
		// The HO entrance goes away together with the stone core once the mineral is held, so the
		// HO cannot be entered again after that.
		m_zoneHo.visible = !Tools.Have("31_mineral");

		if (Tools.Have("31_mineral"))
		{
			Screen.AddPageToJournal("chapter_04/31_stonetree_eye_note");
		}
	}

	/// <summary>
	/// Takes a Slingshot so it fits the slingshot callback and the Slingshot.OnClose removal in
	/// OnLeave; it forwards to the parameterless overload.
	/// </summary>
	public void SetOnButtonBackAction(Slingshot sl)
	{
		SetOnButtonBackAction();
	}

	public override void OnLeave()
	{
		// Slingshot's events are static, so handlers left on them would keep pointing at this
		// scene after it is left.
		Slingshot.OnClose -= SetOnButtonBackAction;
		Slingshot.OnStart -= OnSlingshotStart;
		base.OnLeave();
	}

	protected override void FirstVisit(Scene scene)
	{
		base.FirstVisit(scene);
		ShowTip("31_on_first_visit");
		Screen.AddPageToJournal("chapter_04/31_stonetree_note");
	}

	/// <summary>
	/// Adds hints only when the base finds none, trying in order: the tree zoom once the cage pass
	/// was shown but the safe is still shut; the HO door after the tree note while the HO zone is
	/// visible; the portal to 32 with crusher and live spear; then the back portal. Each choice
	/// sets is_transition_hinted and stores the zone name. When the base does find a position, a
	/// visible shot zone replaces it and the transition flag is cleared.
	/// </summary>
	public override Vector2? GlobalHintCandidate()
	{
		Vector2? pos = base.GlobalHintCandidate();
		if (!pos.HasValue)
		{
			// Мы здесь после 34-й:
			if (GameState.Has("32_zoom_ray_cage_pass_showed") && !GameState.Has("31_zoom_tree_safe_open"))
			{
				pos = m_zoneZoomTree.globalPos;
				GameState.Set("is_transition_hinted");
				GameState.Set("is_portal_hinted", m_zoneZoomTree.name);
			}

			else if (GameState.Has("31_zoom_tree_note_found") && m_zoneHo.visible)
			{
				pos = m_zoneHo.globalPos;
				GameState.Set("is_transition_hinted");
				GameState.Set("is_portal_hinted", m_zoneHo.name);
			}

			//в 30 локации зашли в дверь -> собрали уровень
			else if (Tools.Have("30_crusher") && Tools.HaveAlive("29_spear"))
			{
				pos = portal_32_kinder_jail.globalPos;
				GameState.Set("is_transition_hinted");
				GameState.Set("is_portal_hinted", portal_32_kinder_jail.name);
			}
			else if (
				// Мы здесь после 33-й - валится туда шестерёнка, но возвратиться без спирали не можем
				(Tools.Have("32_snails") && Tools.Have("30_berries") && !Tools.Have("27_gears")) ||
				// Мы здесь после 33-й и есть спираль
				(Tools.ReadyToUse("31_spiral") || (Tools.AlreadyBeenUsed("31_spiral") && !Tools.Have("27_grow_up")))
				)
			{
				pos = m_portalBack.globalPos;
				GameState.Set("is_transition_hinted");
				GameState.Set("is_portal_hinted", m_portalBack.name);
			}
		}
		else if (m_zoneShot.visible)
		{
			pos = m_zoneShot.globalPos;
			GameState.Remove("is_transition_hinted");
		}
		return pos;
	}
}
#endregion

#region class Scene_31_stontetree_ho
/// <summary>
/// Nine-task search on a 3 by 3 grid that locks until the tree note is found and, once complete,
/// gives 31_mineral through a separate zone.
/// </summary>
public class Scene_31_stontetree_ho : HiddenObjectScene
{
	/// <summary>
	/// Mini-quest flag read by GlobalHint: false before completion, true while the mineral is
	/// waiting, false again once it is taken.
	/// </summary>
	public const string GS_TOOL_READY_MQ = "31_stontetree_ho_tool_ready_mq";

	[SerializeField] private Sprite m_layerDoor;
	[SerializeField] private Sprite m_layerMagicStone02;
	[SerializeField] private ActiveZone m_zoneFindMineral;

	public override void Awake()
	{
		// Set before base.Awake; the 3 by 3 grid matches the nine tasks prepared in Start.
		HiddenObjectPanel.SetDescriptionGrid(3, 3);
		base.Awake();
		m_zoneFindMineral.Hide();
		m_returnLocationID = "31_stonetree";
	}

	public override void Start()
	{
		base.Start();

		// Creates the flag as false without overwriting a true value left from an earlier visit.
		GameState.SetIfNot(GS_TOOL_READY_MQ, false);
		GlobalHint.RegisterMiniQuestInfo(name, m_zoneFindMineral.name, GS_TOOL_READY_MQ);

        // Without the tree note the search is blocked: the item panel is swapped for the
        // inventory, and every click on the blocker repeats the tip.
        if (!GameState.Has("31_zoom_tree_note_found"))
		{
			GenericPanel<HiddenObjectPanel>.Hide();
			GenericPanel<InventoryPanel>.Show();

			m_inputBlocker.Show();
			ShowTip("ho_on_visit_without_note");
			ShowTipOnClick(m_inputBlocker, "ho_on_visit_without_note");
		}

		HOState.ProgressTo(name, 1);

		List<string> tasks = new List<string>();
		PrepareTaskList(9, tasks);
		StoreTaskList();

		// On a revisit after completion, the door is removed, every item is hidden and only the
		// mineral zone stays active.
		if (GameState.Has(name + 
			                  
                              SUFIX_COMPLETE))
		{
			m_zoneFindMineral.Show();
			m_layerDoor.Destroy();

			foreach (var hoItem in GetObjects<HOItem>())
			{
				hoItem.Hide();
			}
			GenericPanel<HiddenObjectPanel>.Hide();
			GenericPanel<InventoryPanel>.Show();
		}
		AddTrigger(m_zoneFindMineral, AddMineral, Cursor.Type.HandAnimated, false);

	}

	public override void OnLeave()
	{
		// Для того чтобы, при переходе из 35-й локации, могли все корректно посчитать

		if (globalTask.complete)
		{
			GameState.SetIfNot(name + SUFIX_COMPLETE);
		}

		base.OnLeave();
	}

	/// <summary>
	/// Blocks input while the door moves up by 1200 over 0.5, and only then calls base.OnComplete
	/// from the callback; the return-to-parent field is cleared first.
	/// </summary>
	public override void OnComplete()
	{
		GameState.Set(name + SUFIX_COMPLETE);
		GameState.Set(GS_TOOL_READY_MQ);
		m_zoneFindMineral.Show();

		m_needReturnToParentLocationOnComplete = false;
		m_inputBlocker.Show();

		GenericPanel<HiddenObjectPanel>.Hide();
		GenericPanel<InventoryPanel>.Show();

		m_layerDoor.RunAction(Actions.Sequence.Create(Actions.MoveBy.Create(.5f, new Vector3(0f, 1200f)), Actions.CallFunc.Create(() =>
		{
			m_inputBlocker.Hide();
			base.OnComplete();
		})));

	}

	public void AddMineral(MouseResponder resp)
	{
		// Ignoring further mouse input stops a second click from adding the mineral again.
		resp.ignoreMouse = true;
		// Clearing the flag stops GlobalHintCandidate from pointing at this zone.
		GameState.Set(GS_TOOL_READY_MQ, false);
		m_layerMagicStone02.Destroy();
		ToolFoundScreen.Show(Tools.Add("31_mineral"), null);
	}

	public override void OnBecameTop()
	{
		base.OnBecameTop();
		// Once the mineral is held, becoming the top screen schedules a return to the parent
		// location after 2.
		if (Tools.Have("31_mineral"))
		{
			AddTimer(2, delegate
			{
				ReturnToParentLocation();
			});
		}
	}

	public override Vector2? GlobalHintCandidate()
	{
		Vector2? pos = base.GlobalHintCandidate();
		if (!pos.HasValue)
		{
			// The stored value is cast to bool with false as the default, so a missing flag gives
			// no hint.
			if ((bool)GameState.Get(GS_TOOL_READY_MQ, false))
			{
				GameState.Remove("is_transition_hinted");
				pos = m_zoneFindMineral.globalPos;
			}
		}
		return pos;
	}
}
#endregion class Scene_31_stontetree_ho
