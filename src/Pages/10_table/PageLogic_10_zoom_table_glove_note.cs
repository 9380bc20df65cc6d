/// <summary>
/// Always shows elements 0 and 1, and shows elements 2 and 3 only when Tools.Have reports the
/// 12_glu_glove tool.
/// </summary>
public class PageLogic_10_zoom_table_glove_note : DiaryPageLogic
{
    public override void UpdateLayersVisibility()
    {
        m_elements[0].Show();
        m_elements[1].Show();

        if (Tools.Have("12_glu_glove"))
        {
            m_elements[2].Show();
            m_elements[3].Show();
        }
    }
}
