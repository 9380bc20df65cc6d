/*
 * Inside-tower location that links to four zooms, the balista mini-game and the gentlewoman room,
 * and rebuilds its layers from game state. ValidateLayers runs in Start and again after every zoom
 * closes, so progress made in a zoom, such as the door's second hammer hit or the shaft rotation,
 * shows here on return. The door and ladder animations are guarded by their own state flags and
 * play only when SetIfNot returns true; once a flag is held, later calls rewind the animation
 * instead.
 */
using UnityEngine;

public class Scene_104_inside_tower : QuestScene 
{
	public const string GS_DOOR_ANIMATION_ALREADY_PLAYED = "104_inside_tower_door_animation_already_played";
	public const string GS_LEADER_ANIMATION_PLAYED = "104_inside_tower_leader_animation_played";

	//static values
	[SerializeField] ActiveZone m_portal105GentlewomanRoom;
	[SerializeField] ActiveZone m_portalBack;
	[SerializeField] ActiveZone m_zoneMgBalista;
	[SerializeField] ActiveZone m_zoneTipOnLadder;
	[SerializeField] ActiveZone m_zoneZoomBanner;
	[SerializeField] ActiveZone m_zoneZoomDoloto;
	[SerializeField] ActiveZone m_zoneZoomDoor;
	[SerializeField] ActiveZone m_zoneZoomShaft;

	//animation
	[SerializeField] CompositionSequence m_animationCockroach;
	[SerializeField] CompositionSequence m_animationDoor;
	[SerializeField] CompositionSequence m_animationDrop;
	[SerializeField] CompositionSequence m_animation_leader;
	[SerializeField] CompositionSequence m_animFlagLeftIdle;
	[SerializeField] CompositionSequence m_animFlagEndPosition;

	//flat layers
	[SerializeField] Sprite m_layerBall;
	[SerializeField] Sprite m_layerDetail02;
	[SerializeField] Sprite m_layerDetail03;
	[SerializeField] Sprite m_layerDoloto1;
	[SerializeField] Sprite m_layerDoloto2;
	[SerializeField] Sprite m_layerDoloto3;
	[SerializeField] Sprite m_layerRope01;
	[SerializeField] Sprite m_layerRope02;

	public override void Awake()
	{
		base.Awake();

		PlaySound ("104/loc_35_main_idle", true);
		
		CreateLevelLink(m_portal105GentlewomanRoom, "105_gentlewoman_room", Cursor.Type.MoveUp);
		CreateLevelLink(m_portalBack, "103_castle_courtyard", true, Cursor.Type.MoveDown);
		CreateZoomLink(m_zoneZoomDoloto, "104_zoom_doloto");
		CreateZoomLink(m_zoneZoomDoor, "104_zoom_door");
		CreateZoomLink(m_zoneZoomBanner, "104_zoom_banner");
		CreateZoomLink(m_zoneZoomShaft, "104_zoom_shaft");
		CreateLevelLink(m_zoneMgBalista, "104_mg_balista", Cursor.Type.MoveUp);

		//animation
		PlayRandomAnimation(2,5,m_animationDrop);
		PlayRandomAnimation(4,10,m_animationCockroach);
		m_animationDoor.Stop();
		m_animation_leader.Stop();
		
		//visible zones
		m_portal105GentlewomanRoom.Hide();

	}
	
	public override void Start()
	{
		base.Start();

		ShowTipOnClick(m_zoneTipOnLadder, new string[]{"104_on_ladder_click"});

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

		//animation
		if(GameState.Has("104_zoom_door_hammer_applyed_second") 
		   && GameState.SetIfNot(GS_DOOR_ANIMATION_ALREADY_PLAYED, true))
		{
			// Reached only when the second hammer flag is held and SetIfNot returns true; once
			// GS_DOOR_ANIMATION_ALREADY_PLAYED is held, the else-if branch rewinds instead.
			m_animationDoor.Play();
			PlaySound ("104/loc_35_main_door");
			// Assigned, not appended, so it replaces any earlier onFinish handler.
			m_animationDoor.onFinish = delegate(CompositionSequence finish) {

				//AddTransition
				m_portal105GentlewomanRoom.Show();
			};
		}
		else if(GameState.Has(GS_DOOR_ANIMATION_ALREADY_PLAYED))
		{
			//rewind zoom animation
			m_animationDoor.Rewind(false);

			//rewindscene animation
			m_animationDoor.Rewind(true);

			//AddTransition
			m_portal105GentlewomanRoom.Show();
		}

		if(GameState.Has("104_zoom_shaft_shaft_rotate")
		   && GameState.SetIfNot(GS_LEADER_ANIMATION_PLAYED, true))
		{
			// Same guarded pattern as the door; the tip shows when the ladder animation finishes.
			m_animation_leader.Play();
			PlaySound ("104/loc_35_main_ladder");
			m_animation_leader.onFinish = delegate(CompositionSequence finish) {

				//show tip

				ShowTip("104_after_ladder_down");
			};
		}
		else if(GameState.Has(GS_LEADER_ANIMATION_PLAYED))
		{
			m_animation_leader.Rewind(true);
		}

		// The balista link and the ladder tip both follow GS_LEADER_ANIMATION_PLAYED, one shown
		// and the other hidden.
		m_zoneMgBalista.visible = GameState.Has(GS_LEADER_ANIMATION_PLAYED);

		m_animFlagEndPosition.visible = GameState.Has("104_zoom_banner_flag_moved");
		m_animFlagLeftIdle.visible = !GameState.Has("104_zoom_banner_flag_moved");
		m_zoneTipOnLadder.visible = !GameState.Has(GS_LEADER_ANIMATION_PLAYED);

		//layers
		m_layerBall.visible = GameState.Has("104_zoom_banner_flag_moved") && !Tools.Have("104_steel_sphere");
		m_layerDetail02.visible = Tools.AlreadyBeenUsed("103_shaft");
		m_layerRope01.visible = GameState.Has("104_zoom_shaft_shaft_rotate");
		// The two rope layers are exact opposites, so exactly one is visible.
		m_layerRope02.visible = !m_layerRope01.visible;

		// The three chisel layers form a sequence: before the first lift only Doloto1 shows,
		// between the lifts Doloto2, after the second lift Doloto3 until the chisel is in the
		// inventory, and then none.
		m_layerDoloto1.visible = !GameState.Has("104_zoom_doloto_tool_upped_once");
		m_layerDoloto2.visible = GameState.Has("104_zoom_doloto_tool_upped_once") && !GameState.Has("104_zoom_doloto_tool_upped_twice");
		m_layerDoloto3.visible = GameState.Has("104_zoom_doloto_tool_upped_twice") && !Tools.Have("104_chisel");
	}

	public override Vector2? GlobalHintCandidate()
	{
		var hint = base.GlobalHintCandidate();
		if(!hint.HasValue)
		{
			// && binds tighter than ||, so this reads: no guard pass, or list found without the
			// basement done, or the bottle ready to use, or the basement done.
			if(!Tools.Have("108_guard_pass") || GameState.Has("103_zoom_prison_ho_list_found") && !GameState.Has( "107_castle_basement_ho_complete") || Tools.ReadyToUse("103_empty_sphere_bottle") || GameState.Has("107_castle_basement_ho_complete"))
			{
				//portal
				hint = m_zoneMgBalista.globalPos;
				GameState.Set("is_transition_hinted");
				GameState.Set("is_portal_hinted", m_zoneMgBalista.name);
			}
		}
		return hint;
	}
}
