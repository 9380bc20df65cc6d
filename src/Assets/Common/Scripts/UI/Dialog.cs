/*
 * Base for modal screens that show the shared static message. Fading the screen also fades the
 * optional text mesh over 0.25 s, becoming top fades in, and resigning fades out.
 */
using UnityEngine;

public abstract class Dialog : Screen
{
    public ColorPlane m_fade;
    public TextMesh m_textMesh;

    protected static string m_message; // текст отображаемый на экране

    private bool m_closing = false;

    /// <summary>
    /// m_closing makes any call after the first do nothing. The first call pops this dialog off the
    /// screen stack and stops the fade plane from taking mouse input.
    /// </summary>
    protected virtual void Close()
    {
        if (m_closing)
            return;

        m_closing = true;

        if (m_screenStack != null)
            m_screenStack.Pop(this);
        
        if (m_fade != null)
            m_fade.ignoreMouse = true;
    }

    public override void FadeIn(float to)
    {
        base.FadeIn(to);

        if (m_textMesh != null)
            m_textMesh.FadeInOldWay(to, 0.25f);
    }

    public override void FadeOut()
    {
        base.FadeOut();

        if (m_textMesh != null)
            m_textMesh.FadeOutOldWay(0.25f);
    }

    public override void OnBecameTop()
    {
        FadeIn();

        base.OnBecameTop();
    }

    public override void OnResignTop()
    {
        FadeOut();

        base.OnResignTop();
    }
}
