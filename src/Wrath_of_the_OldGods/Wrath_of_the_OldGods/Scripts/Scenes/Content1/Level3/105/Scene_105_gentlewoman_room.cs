/*
 * Runs the gentlewoman's room. Awake links the back portal, four zooms, the flowers mini-game and
 * the lock-crack mini-game, and hides the bed and bird-cage zooms. Three trigger tasks (valance,
 * cage cloth, table) each play an animation once and reveal a zoom or mini-game zone.
 * ValidateLayers recomputes the chest, flowers and pillow visibility from game state. It runs at
 * the end of Start and after every zoom closes, because flags set inside zooms change what the
 * room shows. It also plays the chest animation once after the lock-crack is solved.
 */
using UnityEngine;
using System;

public class Scene_105_gentlewoman_room : QuestScene 
{
	public const string GS_VALANCE_OPENED		= "105_gentlewoman_room_valance_opened"		;
	public const string GS_CAGE_CLOTH_MOVED		= "105_gentlewoman_room_cage_cloth_moved"	;
	public const string GS_TABLE_OPENED			= "105_gentlewoman_room_table_opened"		;
	public const string GS_ANIM_BOX_ALREADY_PLAYED = "105_gentlewoman_room_anim_bog_already_played";

	[SerializeField] ActiveZone m_portalBack			 = null;
	[SerializeField] ActiveZone m_zoneMgFlowers 		 = null;
	[SerializeField] ActiveZone m_zoneMgLockcrack		 = null;
	[SerializeField] ActiveZone m_zoneTriggerMoveCloth	 = null;
	[SerializeField] ActiveZone m_zoneTriggerOpenTable	 = null;
	[SerializeField] ActiveZone m_zoneTriggerValance	 = null;
	[SerializeField] ActiveZone m_zoneZoomBed			 = null;
	[SerializeField] ActiveZone m_zoneZoomBirdCage		 = null;
	[SerializeField] ActiveZone m_zoneZoomChest 		 = null;
	[SerializeField] ActiveZone m_zoneZoomFakeBook 		 = null;

	[SerializeField] CompositionSequence m_animBox			 = null;
	[SerializeField] CompositionSequence m_animCurtains		 = null;
	[SerializeField] CompositionSequence m_animDoor			 = null;
	[SerializeField] CompositionSequence m_animTextile		 = null;

	[SerializeField] Sprite m_layerPillow 			     = null;


	public override void Awake()
	{
		base.Awake();

        CreateLevelLink(m_portalBack, "104_inside_tower", true, Cursor.Type.MoveDown);

		CreateZoomLink        (m_zoneZoomBirdCage  , "105_zoom_bird_cage"	        );
        CreateZoomLink        (m_zoneZoomBed       , "105_zoom_bed"		            );
        CreateZoomLink        (m_zoneZoomChest     , "105_zoom_chest"	            );
        CreateZoomLink        (m_zoneZoomFakeBook  , "105_zoom_fake_book"           );
                                                                                        
        CreateMGLink          (m_zoneMgFlowers     , "105_mg_flowers"   , Cursor.Type.Zoom           );
        CreateLockcrackLink   (m_zoneMgLockcrack   , "105_mg_lockcrack" ); 

		// These two zooms stay hidden until the valance and cage-cloth triggers reveal them.
		m_zoneZoomBed.		Hide();
		m_zoneZoomBirdCage.	Hide();
    }

	public override void Start()
	{
		base.Start();
		
		AddTriggerTask(m_zoneTriggerValance, task =>
		{
			m_zoneTriggerValance		 .Hide()			;
			m_zoneZoomBed				 .Show()			;

			if (!task.complete)
			{
				GameState					 .Set(GS_VALANCE_OPENED);

				m_inputBlocker.Show();

				PlayAnimWithSound(m_animCurtains, "105/loc_36_main_curtains")
					.onFinish += anim =>
					{ 
						m_inputBlocker .Hide();
					};                              
			}
			else
			{
				m_animCurtains.Rewind();
			}
		},
		Cursor.Type.HandAnimated);

		AddTriggerTask(m_zoneTriggerMoveCloth, task =>
		{
			m_zoneTriggerMoveCloth		 .Hide()						;
			// The bird-cage zoom is shown only if that zoom has not set its own disabled flag.
			m_zoneZoomBirdCage			 .visible = !GameState.Has("105_zoom_bird_cage_disabled");

			if (!task.complete)
			{
				GameState					 .Set(GS_CAGE_CLOTH_MOVED)	;

				m_inputBlocker.Show();

				PlayAnimWithSound(m_animTextile, "105/loc_36_main_textile")
					.onFinish += anim =>
					{ 
						m_inputBlocker .Hide();
					};                              
			}
			else
			{
				m_animTextile.Rewind();
			}
		},
		Cursor.Type.HandAnimated);
	
		AddTriggerTask(m_zoneTriggerOpenTable, task =>
		{
			m_zoneTriggerOpenTable		 .Hide()            ;

			// ValidateLayers also sets m_zoneMgFlowers from its own rule. Whichever of the two
			// runs last decides this zone's visibility.
			m_zoneMgFlowers.visible = !GameState.Has("105_zoom_bed_disabled");

			if (!task.complete)
			{
				GameState					 .Set(GS_TABLE_OPENED);

				m_inputBlocker.Show();

				PlayAnimWithSound(m_animDoor, "105/loc_36_main_door")
					.onFinish += anim =>
					{ 
						m_inputBlocker .Hide();
					};                              
			}
			else
			{
				m_animDoor.Rewind();
			}
		},
		Cursor.Type.HandAnimated);

		// This runs after the tasks are registered so that the state-driven visibility is applied
		// when the scene starts.
		ValidateLayers();
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		// The zooms set flags such as pillow moved, chest disabled or seal taken, so the room's
		// layers are rechecked every time one closes.
		base.OnZoomClose(zoom);

		ValidateLayers();
	}

	public override void ValidateLayers()
	{
		base.ValidateLayers();
		
		// The chest zoom needs the lock-crack solved and the chest zoom not yet disabled. For
		// example, solved and not disabled gives visible; solved and disabled gives hidden.
		m_zoneZoomChest.visible = 
			 GameState.Has("105_mg_lockcrack_complete") &&
			 !GameState.Has("105_zoom_chest_disabled");

		// The flowers zone appears once the table is opened and disappears when 105_queen_seal is
		// in inventory.
		m_zoneMgFlowers.visible = 
            GameState.Has(GS_TABLE_OPENED) &&	
            !Tools	 .Have("105_queen_seal" );

		m_layerPillow.visible = 
			!GameState.Has("105_zoom_bed_pillow_moved");
	
		if (GameState.Has("105_mg_lockcrack_complete"))
		{
			// Once the lock-crack is solved, the first validation that sets the played flag plays
			// the chest animation with blocked input. Every later validation only rewinds it.
			if (GameState.SetIfNot(GS_ANIM_BOX_ALREADY_PLAYED, true))
			{
				m_inputBlocker.Show();
				
				PlayAnimWithSound(m_animBox, "105/loc_36_main_chest").onFinish += anim =>
				{ 
					m_inputBlocker .Hide();
				};
			}
			else
			{
				m_animBox.Rewind(false);
				m_animBox.Rewind(true );
			}
		}
	}

	/// <summary>
	/// On the first visit, the fake-book zoom is marked as one the player needs to visit, and a tip
	/// is shown.
	/// </summary>
	protected override void FirstVisit(Scene scene)
	{
		base.FirstVisit(scene);

		SetNeedToVisitScene("105_zoom_fake_book");
		ShowTip				("105_on_first_visit");
	}

	public override Vector2? GlobalHintCandidate()
	{
		Vector2? hint = base.GlobalHintCandidate();

		if (hint.HasValue)
			return hint;

		// The hint prefers a visible lock-crack zone. Otherwise it points at the back portal and
		// records the transition hint flags.
		if (m_zoneMgLockcrack.visible)
		{
			hint = m_zoneMgLockcrack.globalPos;
		}
		else
		{
			hint			 = m_portalBack.globalPos;
			hint			 = m_portalBack.globalPos;
			GameState.Set("is_transition_hinted");
			GameState.Set("is_portal_hinted", m_portalBack.name);
		}

		return hint;
	}
}
