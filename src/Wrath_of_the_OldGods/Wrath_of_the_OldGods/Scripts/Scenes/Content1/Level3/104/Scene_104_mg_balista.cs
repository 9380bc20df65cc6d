/*
 * Runs the ballista mini-game location. Awake links a back portal and a forward portal to other
 * levels, and hides the forward portal and the end-state ballista layer until the trigger zone is
 * used. The trigger handler swaps the start layer for the end layer and reveals the forward
 * portal. Only on a fresh completion does it add a journal page, set the movie flag and play the
 * ballista movie with its sound. GlobalHintCandidate uses the base hint when there is one;
 * otherwise it picks a portal from inventory and game-state checks.
 */
using UnityEngine;
using System;

public class Scene_104_mg_balista : QuestScene 
{
	public const string GS_MOVIE_PLAYED	= "104_mg_balista_movie_played" ;

	public const string MOVIE_BALISTA			= "104_ballista"                ;
	public const float  MOVIE_DURATION_BALISTA	= 6f                            ;

	[SerializeField] ActiveZone m_portalBack;
	[SerializeField] ActiveZone m_portalForvard;
	[SerializeField] ActiveZone m_zoneTrigger;

	[SerializeField] Sprite m_layerBalistaEnd;
	[SerializeField] Sprite m_layerBalistaStart;

	public override void Awake()
	{
		base.Awake();

        CreateLevelLink(m_portalBack, "104_inside_tower", true, Cursor.Type.MoveDown);
        CreateLevelLink(m_portalForvard, "106_keeptower_room", Cursor.Type.MoveUp);
		m_portalForvard .Hide();
		m_layerBalistaEnd.Hide();
    }

	public override void Start()
	{
		base.Start();

		AddTriggerTask(m_zoneTrigger, task =>
		{
			m_zoneTrigger.Hide();
			m_portalForvard.Show();

			m_layerBalistaStart.Hide()        ;
			m_layerBalistaEnd  .Show()        ;

			// When the task is already complete, only the layer and zone changes above run; there
			// is no journal page, flag or movie.
			if (!task.complete)
			{
				Screen.AddPageToJournal("chapter_05/104_mg_balista_note");
				GameState.Set(GS_MOVIE_PLAYED);
				PlayMovieWithSound(MOVIE_BALISTA, MOVIE_DURATION_BALISTA, new string[]{"movie_sound/104_ballista"}				                            );
			}
			else
			{
			}
		},
		Cursor.Type.HandAnimated);
    }

	public override Vector2? GlobalHintCandidate()
	{
		Vector2? hint = base.GlobalHintCandidate();

		if (hint.HasValue)
			return hint;

		// && binds tighter than ||, so the fourth term is (bottle used and lamp ready) and the
		// fifth is (lamp used and prison list not found). Any one of the five terms points the
		// hint at the back portal.
		bool movedUp = 
			Tools    .ReadyToUse		("108_guard_pass")					||
			Tools    .ReadyToUse		("106_flower")						||
			Tools    .ReadyToUse		("108_bottle_with_water")			||
			(Tools   .AlreadyBeenUsed	("108_bottle_with_water") 			&& Tools.ReadyToUse("102_lamp") ||
			 Tools   .AlreadyBeenUsed	("102_lamp") 						&& !GameState.Has("103_zoom_prison_ho_list_found"));

		if (movedUp)
		{
			hint = m_portalBack.globalPos;
			GameState .Set			("is_transition_hinted");
			GameState .Set			("is_portal_hinted", m_portalBack.name);
		}

		bool movedDown =  
			GameState.Has			("103_zoom_prison_ho_list_found") &&
			!GameState.Has			("107_castle_basement_ho_complete")  ||
			Tools    .ReadyToUse	("103_empty_sphere_bottle")          ||
			GameState.Has			("107_castle_basement_ho_complete")	;

		// This check runs after movedUp, so when both are true the forward portal wins and its
		// name overwrites is_portal_hinted.
		if (movedDown)
		{
			hint = m_portalForvard.globalPos;
			GameState        .Set			("is_transition_hinted");
			GameState        .Set			("is_portal_hinted", m_portalForvard.name);
		}

		return hint;
	}
}
