/// <summary>
/// Game states written by a hint that points at a transition: that a transition was hinted, and which portal.
/// </summary>
public static class GS_HinterSystem
{
    public const string GS_TRANSITION_HINTED = "is_transition_hinted";
    public const string GS_PORTAL_HINTED = "is_portal_hinted";
}
