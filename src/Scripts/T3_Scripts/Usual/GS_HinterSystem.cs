/// <summary>
/// Game states written by a hint that points at a transition: that a transition was hinted, and which portal.
/// </summary>
public static class GS_HinterSystem
{
    public const string GS_TRANSITION_HINTED = GameState.IS_TRANSITION_HINTED;
    public const string GS_PORTAL_HINTED = GameState.IS_PORTAL_HINTED;
}
