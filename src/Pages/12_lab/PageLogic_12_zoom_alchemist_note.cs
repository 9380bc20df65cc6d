/// <summary>
/// Runs the base DiaryPageLogic visibility only when Tools.Have reports 12_medicine; otherwise it
/// changes nothing.
/// </summary>
public class PageLogic_12_zoom_alchemist_note : DiaryPageLogic
{
    public override void UpdateLayersVisibility()
    {
        if (Tools.Have("12_medicine"))
            base.UpdateLayersVisibility();
    }
}
