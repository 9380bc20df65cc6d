/// <summary>
/// Always shows elements 0 and 1, and shows elements 2 and 3 once the 19_zoom_flag_password_found
/// state is set.
/// </summary>
public class PageLogic_25_zoom_storeroom_note : DiaryPageLogic
{
    public override void UpdateLayersVisibility()
    {
        m_elements[0].Show();
        m_elements[1].Show();

        if (GameState.Has("19_zoom_flag_password_found"))
        {
            m_elements[2].Show();
            m_elements[3].Show();
        }
    }
}
