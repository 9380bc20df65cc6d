/// <summary>
/// The game types (difficulty) as the panels compare them with ProfileOptions.gameType, an int:
/// each is a value of ProfileOptions.GameType, the type saved in the profile options.
/// </summary>
public static class GameType
{
    public const int CASUAL = (int)ProfileOptions.GameType.Regular;
    public const int EXPERT = (int)ProfileOptions.GameType.Expert;
    public const int HARDCORE = (int)ProfileOptions.GameType.Hardcore;
    // the hint also shows the gesture of a tool to apply in the regular game (Scene.GlobalHintCandidate: gameType == 0)
    public const int MouseGesture = CASUAL;
}
