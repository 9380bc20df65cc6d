/// <summary>
/// Always shows elements 0 and 1; elements 2 and 3 need both the 19_zoom_flag_visited and
/// 25_zoom_storeroom_visited states set.
/// </summary>
public class PageLogic_19_zoom_flag_note : DiaryPageLogic
{
    public override void UpdateLayersVisibility()
    {
        m_elements[0].Show();
        m_elements[1].Show();

        if (GameState.Has("19_zoom_flag_visited") && GameState.Has("25_zoom_storeroom_visited"))
        {
            m_elements[2].Show();
            m_elements[3].Show();
        }
    }
}
