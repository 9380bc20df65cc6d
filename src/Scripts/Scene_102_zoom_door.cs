/*
 * Shows the castle door close-up and offers one of two door zones, chosen by whether the guard
 * outfit is complete. Without the outfit, a short movie and a tip play, then the player is sent
 * back to the backstreet. With it, the door-opened flag is set, a long movie plays and the player
 * moves on to the courtyard.
 */
using System;
using UnityEngine;

public class Scene_102_zoom_door : QuestScene
{
	public const string MOVIE_GO_TO_CASTLE = "102_go_to_castle";
	public const float MOVIE_DURATION_GO_TO_CASTLE = 30f;

	public const string MOVIE_TRY_TO_GO_TO_CASTLE = "102_try_to_go_to_castle";
	public const float MOVIE_DURATION_TRY_TO_GO_TO_CASTLE = 5f;

    public const string SUBTITLE_TRY_TO_GO_TO_CASTLE = "102_try_to_go_to_castle.srt";

    public const string GS_DOOR_OPENED = "102_zoom_door_opened";

	[SerializeField] private ActiveZone m_portalBack;
	[SerializeField] private ActiveZone m_zoneOpenDoor;
	[SerializeField] private ActiveZone m_zoneTryOpenDoor;

    public override void Awake()
    {
        base.Awake();
        CreateLevelLink(m_portalBack, "102_backstreet", true, Cursor.Type.MoveDown);
    }

    public override void Start ()
	{
		base.Start ();

        // Both zones read the same dressing check, so exactly one of them is clickable.
        m_zoneOpenDoor.visible = DressingRoom.IsCompleteDressing("guard");
        m_zoneTryOpenDoor.visible = !DressingRoom.IsCompleteDressing("guard");
			
        AddTrigger (m_zoneTryOpenDoor, delegate(MouseResponder resp) {
			   Movie movie = PlayDialogMovie(MOVIE_TRY_TO_GO_TO_CASTLE, MOVIE_DURATION_TRY_TO_GO_TO_CASTLE, SUBTITLE_TRY_TO_GO_TO_CASTLE,
		            		"movie_voice/102_try_to_go_to_castle");
				movie.onFinish += delegate {
					ShowTip ("102_after_guard_movie_while_no_dressing");
					// GoToLevelAt is given a 1.5 delay, sending the player back through the back
					// portal after the tip.
					GoToLevelAt (1.5f, m_portalBack);
				};
        }, Cursor.Type.HandAnimated, false);

        AddTriggerTask(m_zoneOpenDoor, delegate(Task task) {
				m_zoneOpenDoor.Hide ();
           		// The first time, this sets the flag the backstreet reads to show the open door,
           		// then plays the long movie before moving on. Once the task is complete, the move
           		// is immediate.
           		if (!task.complete) {
					GameState.Set (GS_DOOR_OPENED);
               		Movie movie = PlayDialogMovie(MOVIE_GO_TO_CASTLE, MOVIE_DURATION_GO_TO_CASTLE, "102_go_to_castle.srt", 
		                "movie_voice/102_go_to_castle");
               		movie.onFinish += delegate {
                  		GoToLevel("103_castle_courtyard");
               		};
           		} else {
					GoToLevel("103_castle_courtyard");
				}
        }, Cursor.Type.HandAnimated);
	}
}
