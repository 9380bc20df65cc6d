/// <summary>
/// Always shows elements 0 and 1, and shows elements 2 and 3 once the 29_zoom_hollow_visited state
/// is set.
/// </summary>
public class PageLogic_27_zoom_cart_note_1 : DiaryPageLogic
{
    public override void UpdateLayersVisibility()
    {
        m_elements[0].Show();
        m_elements[1].Show();

        if (GameState.Has("29_zoom_hollow_visited"))
        {
            m_elements[2].Show();
            m_elements[3].Show();
        }
    }
}
