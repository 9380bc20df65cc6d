/// <summary>
/// Shows elements 0 and 1 when Tools.Have reports 27_reed and, independently, shows elements 2 and
/// 3 when it reports 32_snails.
/// </summary>
public class PageLogic_27_zoom_back_chest_note : DiaryPageLogic
{
    public override void UpdateLayersVisibility()
    {
        if (Tools.Have("27_reed"))
        {
            m_elements[0].Show();
            m_elements[1].Show();
        }

        if (Tools.Have("32_snails"))
        {
            m_elements[2].Show();
            m_elements[3].Show();
        }
    }
}
