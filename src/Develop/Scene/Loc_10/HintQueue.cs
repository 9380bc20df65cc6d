/// <summary>
/// Game states written by a hint that points at a transition: that a transition was hinted, and which portal.
/// </summary>
public static class HintQueue
{
	public const string GSTransitionHinted = "is_transition_hinted";
	public const string GSPortalHinted = "is_portal_hinted";
}
