/*
 * Shows a star-set layer whenever a control point comes within m_borderRadius of it, and hides it
 * again when the point moves away. The OnShow and OnHide events fire on each change of state.
 */
using System;
using UnityEngine;

/// <StarsSet>
public class StarsSet : MonoBehaviourEx
{
    public event Action OnShow;
    public event Action OnHide;
    [SerializeField]
    private Sprite m_layerSet;
    [SerializeField]
    private GameObject m_controlePoint;
    [SerializeField]
    private float m_borderRadius = 100f;
    [SerializeField]
    private string m_tipKey = String.Empty;
    /// <summary>
    /// m_found makes each effect fire once per crossing instead of every frame.
    /// </summary>
    private bool m_found = false;

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);

        if (!this.m_found)
        {
            // The check is inclusive: with the default 100, a distance of exactly 100 counts as
            // found, and only a distance greater than 100 loses it. The control point's Vector3
            // position is converted to a Vector2, so its z is ignored.
            if (Vector2.Distance(this.m_layerSet.globalPos, this.m_controlePoint.transform.position) <= this.m_borderRadius)
            {
                this.m_found = true;
                this.m_layerSet.ShowAndFadeIn();
                // The tip and sound are issued through the Scene component on Root.
                this.Root.GetComponent<Scene>().ShowTip(this.m_tipKey);
                this.Root.GetComponent<Scene>().PlaySound("24/24_zoom_stars_starset_fadein", false);

                if (OnShow != null)
                    OnShow();
            }
        }
        else
        {
            if (Vector2.Distance(this.m_layerSet.globalPos, this.m_controlePoint.transform.position) > this.m_borderRadius)
            {
                this.m_found = false;
                this.m_layerSet.FadeOutAndHide();

                if (OnHide != null)
                    OnHide();
            }
        }
    }
}
/// </StarsSet>
