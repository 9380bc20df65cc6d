/*
 * Per-item state for the swap puzzle: the target position, an in-place flag set by the scene, and
 * two looping animations (selection and in-place). Play methods turn on looping and show-play.
 * Stop methods turn off looping and hide the animation when its current cycle finishes.
 * StopAnimation hides both animations at once.
 */
using UnityEngine;

public class mg_10_item : MonoBehaviour
{
    [SerializeField]private CompositionSequence m_animation_clic;
    [SerializeField]private CompositionSequence m_animation_winPos;

    [SerializeField]private bool m_isPos = false;

    [SerializeField]private Vector2 m_winPos;
    public Vector2 WinPos { get { return m_winPos; }set { m_winPos = value; } }

    public void PlayAnimationClic()
    {
        m_animation_clic.cyclic = true;
        m_animation_clic.ShowAndPlay();
    }

    public void StopAnimationClic()
    {
        m_animation_clic.cyclic = false;
        // The animation is not cut off here: it hides when the current cycle ends. Assigning
        // onFinish replaces any earlier handler.
        m_animation_clic.onFinish = finish => { m_animation_clic.StopAndHide(); };
    }

    public void PlayAnimationWinPos()
    {
        m_animation_winPos.cyclic = true;
        m_animation_winPos.ShowAndPlay();
    }

    public void StopAnimationWinPos()
    {
        m_animation_winPos.cyclic = false;
        m_animation_winPos.onFinish = finish => { m_animation_winPos.StopAndHide(); };
    }

    public bool IsPos { get { return m_isPos; } set { m_isPos = value; } }

    /// <summary>
    /// Unlike the stop methods above, this hides both animations immediately without waiting for
    /// the cycle to end.
    /// </summary>
    public void StopAnimation()
    {
        m_animation_winPos.cyclic = false;
        m_animation_clic.cyclic = false;
        m_animation_winPos.StopAndHide();
        m_animation_clic.StopAndHide();
    }
}
