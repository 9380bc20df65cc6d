/// <summary>
/// Game states written by a hint that points at a transition: that a transition was hinted, and which portal.
/// </summary>
public static class HintQueue
{
	public const string GSTransitionHinted = GameState.IS_TRANSITION_HINTED;
	public const string GSPortalHinted = GameState.IS_PORTAL_HINTED;
}
