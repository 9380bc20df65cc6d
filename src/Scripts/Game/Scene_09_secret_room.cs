	/*
	 * Runs the secret room. Awake wires its zones to four zooms, a minigame and a portal back to
	 * the cabinet level. The spider creeps out once after a random delay and then idles, and
	 * pushing it makes it escape. ValidateLayers turns flags set inside the zooms and tool usage
	 * into layer visibility, and it reruns after every zoom closes. The global hint falls back
	 * from the bag zoom to the portal.
	 */
	using System;
	using UnityEngine;

	public class Scene_09_secret_room : QuestScene
	{
		public const string GS_SPIDER_CREEP_OUT= "09_spider_creep_out";

		public const string GS_TIP_ABOUT_DETAIL_VISIBLED = "09_secret_room_tip_about)detail_visibled";

		public const string GS_MG_09_DECIPHER_COMPLITING= "gs_mg_09_decipher_compliting";

		[SerializeField]
		ActiveZone m_portal_08Cabinet;

		[SerializeField]
		ActiveZone m_zoneZoomDummy;

		[SerializeField]
		ActiveZone m_zoneZoomPortret;

		[SerializeField]
		ActiveZone m_zoneZoomBag;

		[SerializeField]
		ActiveZone m_zoneZoomBooks;

		[SerializeField]
		ActiveZone m_zonePushSpider;

		[SerializeField]
		ActiveZone m_zoneMgDecipher;

		[SerializeField]
		CompositionSequence m_animationSpider;

		[SerializeField]
		CompositionSequence m_animationSpiderCreepOut;

		[SerializeField]
		CompositionSequence m_animationSpiderEscape;


		[SerializeField]
		Sprite m_layerBagClosed;

		[SerializeField]
		CompositionElement m_layerBagOpened;

		[SerializeField]
		Sprite m_layerKnifeDown;

		[SerializeField]
		Sprite m_layerKnifeMount;

		[SerializeField]
		Sprite m_layerIcon;

		[SerializeField]
		Sprite m_layerFang;

		[SerializeField]
		Sprite m_layerPaper;

		[SerializeField]
		Sprite m_layerPaperInZoom;

		[SerializeField]
		Sprite m_layerStash;

		[SerializeField]
		Sprite m_layerStone;

		[SerializeField]
		Sprite m_layerBookOpened;

		[SerializeField]
		Sprite m_layerRag;

		[SerializeField]
		Sprite m_layerSnakeFang;


		public override void Awake ()
		{

			base.Awake();
			m_animationSpider.StopAndHide();
			m_animationSpiderCreepOut.StopAndHide();
			m_animationSpiderEscape.StopAndHide();
			m_zonePushSpider.Hide();
			m_layerBagOpened.Hide();
			m_layerPaper.Hide();
			m_layerPaperInZoom.Hide();
			m_layerRag.Hide();
			m_layerBookOpened.Hide();
			CreateMGLink(m_zoneMgDecipher,"09_mg_single_way",Cursor.Type.Zoom);
			CreateZoomLink(m_zoneZoomDummy,"09_zoom_dummy");
			CreateZoomLink(m_zoneZoomPortret,"09_zoom_portret");
			CreateZoomLink(m_zoneZoomBag,"09_zoom_bag");
			CreateZoomLink(m_zoneZoomBooks,"09_zoom_books");
			CreateLevelLink(m_portal_08Cabinet,"08_cabinet",true,Cursor.Type.MoveUp);
		}


		public override void Start ()
		{
			base.Start ();
			ValidateLayers();
			Screen.AddPageToJournal("map/map_07_08");

			// SetIfNot succeeds only on the first run here, so the creep-out plays once after a
			// random delay from Randomizer.Byte(3,7). Later runs go straight to the idle spider
			// and its push zone.
			if(GameState.SetIfNot(GS_SPIDER_CREEP_OUT))
			{
				AddTimer(Randomizer.Byte(3,7),delegate
				         {
					m_animationSpiderCreepOut.ShowAndPlay();
					m_animationSpiderCreepOut.onFinish = delegate
					{
						Destroy(m_animationSpiderCreepOut.gameObject);
						m_zonePushSpider.Show();
						m_animationSpider.ShowAndPlay();
					};
				         });
			}
			else
			{
				m_zonePushSpider.Show();
				m_animationSpider.ShowAndPlay();
			}

			AddTriggerTask(m_zonePushSpider,delegate(Task task)
			               {
				m_zonePushSpider.Hide();
				Destroy(m_animationSpider.gameObject);

				// On a live push the escape animation plays and then deletes itself. In the
				// restore case all three spider objects are destroyed.
				if(!task.complete)
				{
					m_animationSpiderEscape.ShowAndPlay();
					m_animationSpiderEscape.onFinish = delegate
					{
						Destroy(m_animationSpiderEscape.gameObject);
					};	
				}
				else
				{
					Destroy(m_animationSpiderCreepOut.gameObject);
					Destroy(m_animationSpider.gameObject);
					Destroy(m_animationSpiderEscape.gameObject);
				}


			},Cursor.Type.HandAnimated);
		}

		public override void OnZoomClose (ZoomScene zoom)
		{
			base.OnZoomClose (zoom);
			// Rechecks layers after a zoom closes, because the zooms change the flags and tools
			// that ValidateLayers reads.
			ValidateLayers();
		}
		public override void ValidateLayers ()
		{
			base.ValidateLayers ();
			// These string literals match constants in the zoom scenes: the books' opened-book and
			// found-rag flags, the bag's GS_LOCK_OPENED, and the dummy's paper flag. Renaming one
			// side breaks the link.
			if(GameState.Has("09_zoom_books_opened_book"))
			{
				m_layerBookOpened.Show();
				m_layerRag.Show();
			}
			// This runs after the opened-book branch, so a found rag stays hidden even though that
			// branch just showed it.
			if(GameState.Has("09_zoom_books_found_rag"))
				m_layerRag.Hide();
			if(GameState.Has("09_lock_opened"))
			{
				m_layerBagClosed.Hide();
				m_layerBagOpened.Show();
			}
			// This comes after the lock check, so a disabled bag zoom hides both bag layers and
			// overrides the opened bag.
			if(GameState.Has("09_zoom_bag_disabled"))
			{
				m_layerBagClosed.Hide();
				m_layerBagOpened.Hide();
			}
			if(Tools.AlreadyBeenUsed("09_rag"))
				m_layerIcon.Hide();

			// The paper is shown once both tools are used, and is hidden again below if the paper
			// has already been found.
			if(Tools.AlreadyBeenUsed("09_snakes_teeth")&&Tools.AlreadyBeenUsed("08_fang"))
			{
				m_layerPaper.Show();
				m_layerPaperInZoom.Show();
			}
			// The three layers split on which tools are used: only 08_fang shows the fang, only
			// the snake teeth show the snake fang, and both show the stash. If neither is used,
			// all three stay hidden.
			m_layerFang.visible=Tools.AlreadyBeenUsed("08_fang")&&!Tools.AlreadyBeenUsed("09_snakes_teeth");
			m_layerSnakeFang.visible=!Tools.AlreadyBeenUsed("08_fang")&&Tools.AlreadyBeenUsed("09_snakes_teeth");
			m_layerStash.visible=Tools.AlreadyBeenUsed("08_fang")&&Tools.AlreadyBeenUsed("09_snakes_teeth");
			if(GameState.Has("08_paper_part_4_found"))
				m_layerPaper.Hide();
			m_zoneMgDecipher.visible=!Tools.Have("09_decipher");
			// The tip is shown only once, on the first validation where the decipher tool is held.
			if(Tools.Have("09_decipher")&&GameState.SetIfNot(GS_TIP_ABOUT_DETAIL_VISIBLED))
				ShowTip("09_zoom_after_minigame_win");
			m_zoneZoomPortret.visible=!GameState.Has("09_lock_opened");
			m_layerKnifeDown.visible=!Tools.Have("09_dagger");
			m_layerKnifeMount.visible=m_layerKnifeDown.visible;
			// The stone stays visible only after both tools are used and until the stone tool is
			// taken.
			m_layerStone.visible=!Tools.Have("01_stone")&&Tools.AlreadyBeenUsed("09_snakes_teeth")&&Tools.AlreadyBeenUsed("08_fang");
		}

		protected override void FirstVisit (Scene obj)
		{
			base.FirstVisit (obj);
			AddTimer(1.5f,delegate
			         { 
				ShowTip("09_on_first_visit");
			         }
			         );
		}

		public override Nullable<Vector2> GlobalHintCandidate()
		{
			Nullable<Vector2> result = base.GlobalHintCandidate();
			if (!result.HasValue)
			{
				// The bag zoom is suggested only if it is visible and accepts the mouse. Otherwise
				// the portal is hinted, and its name is recorded in GameState.
				if(m_zoneZoomBag.visible && !m_zoneZoomBag.ignoreMouse)
				{
					result=m_zoneZoomBag.globalPos;
				}
				else
				{
					result = m_portal_08Cabinet.globalPos;
					GameState.Set("is_transition_hinted");
					GameState.Set("is_portal_hinted",m_portal_08Cabinet.name);
				}
			}
			return result;
		}
	}
