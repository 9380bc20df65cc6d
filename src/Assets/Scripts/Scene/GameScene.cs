/// <summary>
/// Names shared by the game scenes.
/// </summary>
public static class GameScene
{
	// game state suffix of a completed scene ("<scene>_complete")
	public const string SUFIX_COMPLETE = Screen.SUFIX_COMPLETE;
}
