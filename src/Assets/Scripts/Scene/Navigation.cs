/// <summary>
/// Steps of the way through the game, kept as game states: a step is completed once its state is set.
/// </summary>
public static class Navigation
{
    public const string GO_TO_CATACOMBS = "go_to_catacombs";

    public static bool IsCompleted(string step)
    {
        return GameState.Has(step);
    }
}
