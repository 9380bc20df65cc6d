/*
 * Plays a one-shot waterfall movie and then sends the player back to "10_order_den". The nurse
 * movie plays if the nurse outfit is complete and the lab-day first dialog has not yet played;
 * otherwise the Marla movie plays. The mirror-used flag is set on every entry, before either movie
 * starts.
 */
using UnityEngine;

public class Scene_10_zoom_waterfall : QuestScene
{
	const string MOVIE_WATERFALL_NURSE = "10_waterfall_nurse";
	const float MOVIE_DURATION_WATERFALL_NURSE = 6.0f;

	const string MOVIE_WATERFALL_MARLA = "10_waterfall_marla";
	const float MOVIE_DURATION_WATERFALL_MARLA = 6.0f;

	//---------------------------------------
	//  GAME STATES
	//---------------------------------------

	public const string GS_MIRROR_USED = "10_waterfall_mirror_used";

	//---------------------------------------
	//  LAYERS
	//---------------------------------------

	[SerializeField] ActiveZone m_portalBack;
	
	//---------------------------------------
	//  INITIALIZATION
	//---------------------------------------
	
	public override void Awake()
	{
		base.Awake();

		CreateLevelLink(m_portalBack, "10_order_den", pit:Cursor.MoveDown);
		// The inventory panel is hidden on entry and again when each movie finishes, so it stays
		// out of view for the whole scene.
		GenericPanel<InventoryPanel>.Hide();
	}

	public override void Start()
	{ 
		base.Start();

		GameState.Set(GS_MIRROR_USED);

		// Both branches use the same sound and the same exit; only the movie clip differs.
		if(DressingRoom.IsCompleteDressing("nurse") && !GameState.Has("12_alchemy_lab_day_first_dialog_already_played")) 
		{
			PlayMovieWithSound(MOVIE_WATERFALL_NURSE,MOVIE_DURATION_WATERFALL_NURSE, new string[]{"movie_sound/10_zoom_waterfall"}).onFinish = () =>
			{
				GenericPanel<InventoryPanel>.Hide();
				GoToLevel(m_portalBack); 
			};
		}
		else
		{ 
			PlayMovieWithSound(MOVIE_WATERFALL_MARLA,MOVIE_DURATION_WATERFALL_MARLA, new string[]{"movie_sound/10_zoom_waterfall"}).onFinish = () =>
			{
				GenericPanel<InventoryPanel>.Hide();
				GoToLevel(m_portalBack);
			};
		}
	}
}
