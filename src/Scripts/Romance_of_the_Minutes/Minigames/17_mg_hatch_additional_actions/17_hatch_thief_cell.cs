/*
 * Holds per-cell data for the hatch puzzle (index, color and occupancy) plus a win effect that
 * plays a one-shot sequence and then loops a frame animation.
 */
using UnityEngine;

public class thief_17_cell : MonoBehaviourEx {

    [SerializeField] private int               m_index;
    [SerializeField] private scene_17_mg_hatch.enElementType  m_colorCell;
    [SerializeField] private bool              m_isEmpty;

    [SerializeField] private Sprite m_win_anim_frame;
    [SerializeField] private CompositionSequence m_anim_final;

    public int index  { get { return m_index; } set { m_index = value; } }
    public scene_17_mg_hatch.enElementType Color { get { return m_colorCell; } set { m_colorCell = value; } }
    public bool isempty { get { return m_isEmpty; } set { m_isEmpty = value; } }


    /// <summary>
    /// Does nothing unless both effect references are set. The looping frame is started from the
    /// sequence's onFinish, and a light sound plays through the root Scene.
    /// </summary>
    public void ShowAnim()
    {
        if (m_win_anim_frame != null && m_anim_final != null)
        {
            m_anim_final.ShowAndPlay();
            Root.GetComponent<Scene>().PlaySound("17/17_mg_hatch_light");
            m_anim_final.onFinish += (final) => 
            {
                m_win_anim_frame.Show();
                m_win_anim_frame.PlayAnimation(ChangeType.StartToEndCycled);
            };
        }
    }

    /// <summary>
    /// Undoes ShowAnim by stopping and hiding both parts, again only when both references are set.
    /// </summary>
    public void StopWinAnim()
    {
        if (m_win_anim_frame != null && m_anim_final != null)
        {
            m_anim_final.StopAndHide();
            m_win_anim_frame.StopAnimation();
            m_win_anim_frame.Hide();
        }
    }
}
