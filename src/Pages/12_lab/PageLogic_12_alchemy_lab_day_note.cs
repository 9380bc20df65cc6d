/// <summary>
/// Shows elements 0 and 1 once the 12_alchemy_lab_day_visited state is set, and elements 2 and 3
/// when Tools.Have reports 11_stone; the two checks are independent.
/// </summary>
public class PageLogic_12_alchemy_lab_day_note : DiaryPageLogic
{
    public override void UpdateLayersVisibility()
    {
        if (GameState.Has("12_alchemy_lab_day_visited"))
        {
            m_elements[0].Show();
            m_elements[1].Show();
        }

        if (Tools.Have("11_stone"))
        {
            m_elements[2].Show();
            m_elements[3].Show();
        }
    }
}
