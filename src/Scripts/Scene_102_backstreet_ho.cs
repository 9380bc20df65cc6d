/// <summary>
/// Returns to the backstreet. On completion it picks the guard as the current character if the
/// Gerbert dialog already played.
/// </summary>
public class Scene_102_backstreet_ho : DressingScene {

	public override void Awake ()
	{
		base.Awake ();
		m_returnLocationID = "102_backstreet";
	}

	public override void OnComplete ()
	{
		if (GameState.Has ("102_backstreet_gerbert_dialog_already_done")) {
			GameState.Set("dressing_room_current_character", "guard");
		}
		base.OnComplete ();
	}
}
