/*
 * Pinch-zooms the screen this component sits on, and animates zooms started from code. DoUpdate
 * works only while the screen is on top of its stack and no mouse tracking or inventory tool is
 * active. A two-finger tap records the starting scale, position and touch midpoint. Each frame of
 * a zoom gesture then scales that starting scale by the gesture factor, within the min and max
 * limits, and moves the screen so the zoom centre stays put. Lock and the zoom-in and zoom-out
 * locks block scaling. ZoomTo locks while its animation runs, then restores whatever Lock or
 * Unlock last set.
 */
using System;
using UnityEngine;

public class ZoomedScreen:MonoBehaviourEx
{
    /// <summary>
    /// Seconds of animation per unit of scale change in ZoomTo: going from 1.5 to 1.0 takes 0.5 *
    /// 0.5 = 0.25 s.
    /// </summary>
    private const float ZOOM_REVERT_SPEED = 0.5f;

    /// <summary>
    /// Scale when the current pinch began; gesture factors multiply this value, not the current
    /// scale.
    /// </summary>
    private float m_startScale;
    private float m_minZoomScale = 1.0f;
    private float m_maxZoomScale = 1.5f;
    /// <summary>
    /// Gesture factor from the last frame. It is compared with the new factor to tell zooming in
    /// from zooming out, and goes back to 1 whenever no gesture is active.
    /// </summary>
    private float m_prevFactor = 1.0f;
    private Vector2 m_startPos;
    private Vector2 m_zoomCenter;

    private Action<Vector2> m_scaleDidChange;
    
    private bool m_isLock;
    private bool m_lockZoomIn;
    private bool m_lockZoomOut;
    /// <summary>
    /// Lock state set through Lock/Unlock, kept apart from m_isLock so ZoomTo can lock for a while
    /// and then restore the caller's choice.
    /// </summary>
    private	bool m_userLock;

    #region Properties
    public Action<Vector2> scaleDidChange
    {
        get {return m_scaleDidChange;}
        set {m_scaleDidChange = value;}
    }
    public float minZoomScale
    {
        get {return m_minZoomScale;}
        set {m_minZoomScale = value;}
    }
    public float maxZoomScale
    {
        get {return m_maxZoomScale;}
        set {m_maxZoomScale = value;}
    }

    public bool IsLock
    {
        get { return m_isLock; }
        set { m_isLock = value; }
    }
    #endregion

    void Start()
    {
        m_startScale = transform.localScale.x;
    }
    
    public override void DoUpdate(float timeDelta)
    {      
        base.DoUpdate(timeDelta);

        Screen screen = gameObject.GetComponent<Screen>();

        // Only the topmost screen of its stack reacts to pinch input.
        if (screen != null && screen.screenStack.Top() != screen)
            return;
            
        if (App.trackingMouse || (InventoryPanel.instance != null &&
			InventoryPanel.instance.activeTool != null)) return;

		if (Input.MultiTap(2, 1, -1))
        {
            m_startScale = transform.localScale.x;
            m_startPos = transform.localPosition;
            
            //assuming that MultiTap first produce event for first touch and after this for second touch
            Vector2 firstTouch = Input.touchPositions[0];
            Vector2 secondTouch = Input.touchPositions[1];
            // Midpoint of the two touches: touches at (100,40) and (300,200) give (200,120).
            m_zoomCenter = new Vector2(Mathf.Min(firstTouch.x, secondTouch.x) +
                (Mathf.Max (firstTouch.x, secondTouch.x) - Mathf.Min(firstTouch.x, secondTouch.x)) / 2.0f, 
                Mathf.Min(firstTouch.y, secondTouch.y) +
                (Mathf.Max (firstTouch.y, secondTouch.y) - Mathf.Min(firstTouch.y, secondTouch.y)) / 2.0f);
               
        }
        
        float factor;
        float isRotate;
		if (App.ZoomGestur(out factor, out isRotate))
        {
            // A factor smaller than last frame's means zooming out. Each direction is refused
            // while its lock is set, and m_prevFactor is not updated in that case.
            if ((m_prevFactor > factor && m_lockZoomOut) || (m_prevFactor < factor && m_lockZoomIn))
                return;
                    
            if (!m_isLock)
            {
                // Example: start scale 1.2 and factor 1.5 give 1.8, which is clamped to the
                // default maximum of 1.5.
                float clampFactor = Mathf.Clamp(m_startScale * factor, m_minZoomScale, m_maxZoomScale);

                transform.localScale = new Vector3(clampFactor, clampFactor, transform.localScale.z);
                // Must run after the new scale is applied, because CorrectScreenPosition reads
                // transform.localScale.
                CorrectScreenPosition();

                if(GetComponent<ScrolledView>() != null)
                {
                    GetComponent<ScrolledView>().CorrectPos();
                }

                if (scaleDidChange != null)
                    scaleDidChange(transform.localScale);

            }
            
            // Recorded even while m_isLock blocks scaling, so the direction check stays current.
            m_prevFactor = factor;
        }
        else
        {
            m_prevFactor = 1.0f;
        }
    }

    private void CorrectScreenPosition()
    {
        float positionX;
        float positionY;
        
        // When zoomed in from the pinch start, the start position shifts by how far the zoom
        // centre moves under the new scale: centre x 200, start scale 1, scale 1.2 moves x by
        // 200*1.2 - 200*1 = 40 to the left. When zoomed out, the position is pulled toward the
        // origin instead.
        if (m_startScale <= transform.localScale.x)
        {
            positionX = m_startPos.x - (m_zoomCenter.x * transform.localScale.x - m_zoomCenter.x * m_startScale);
            positionY = m_startPos.y - (m_zoomCenter.y * transform.localScale.y - m_zoomCenter.y * m_startScale);
        }
        else
        {
            Vector2 correctedPosition = GetCorrectedPosition(m_startScale, transform.localScale.x, m_startPos);
            positionX = correctedPosition.x;
            positionY = correctedPosition.y;
        }
        
        transform.localPosition = new Vector3(positionX, positionY, transform.localPosition.z);
    }
    
    private Vector2 GetCorrectedPosition(float scaleFrom, float scaleTo, Vector2 positionFrom)
    {
        // Equal scales return the position unchanged.
        if (scaleFrom == scaleTo)
        {
            return positionFrom;
        }

        float correctedScale;
        float minScale = 0.0f;
        float maxScale = scaleFrom - 1.0f;
        float currentScale = scaleFrom - scaleTo;
        
        // The drop from scaleFrom is turned into a fraction of the way down to 1.0, and the
        // position is pulled toward zero by that fraction. From 1.5 to 1.25 the fraction is
        // 0.25/0.5 = 0.5, which halves the position; from 1.5 to 1.0 it is 1, which gives (0,0).
        correctedScale = 1.0f / (maxScale - minScale) * (currentScale - minScale);
        
        return new Vector2(positionFrom.x - positionFrom.x * correctedScale, positionFrom.y - positionFrom.y * correctedScale);
    }

    public void Lock()
    {
        m_isLock = true;
        m_userLock = true;
    }

    public void Unlock()
    {

        m_isLock = false;
        m_userLock = false;
    }

    public void LockZoomIn()
    {
        m_lockZoomIn = true;
    }

    public void UnlockZoomIn()
    {
        m_lockZoomIn = false;
    }

    public void LockZoomOut()
    {
        m_lockZoomOut = true;
    }
    
    public void UnlockZoomOut()
    {
        m_lockZoomOut = false;
    }

    public float ZoomToMinScale(float waitToUnlock)
    {
        return ZoomTo(m_minZoomScale, waitToUnlock);
    }
    
    public float ZoomToMinScale() {
        return ZoomTo(m_minZoomScale, 0);
    }
 
    public float ZoomTo(float scale, float waitToUnlock=0)
    {
        // Blocks pinch scaling for the whole animation. The final callback sets m_isLock back from
        // m_userLock, so a Lock() made before or during the animation is kept.
        m_isLock = true;

        float actionTime = ZOOM_REVERT_SPEED * Mathf.Abs(transform.localScale.x - scale);

        Actions.ScaleTo actionScale = Actions.ScaleTo.Create(actionTime, scale);
        Vector2 correctedPosition = GetCorrectedPosition(transform.localScale.x, scale, transform.localPosition);
        Actions.MoveTo actionPosition = Actions.LocalMoveTo.Create(actionTime, correctedPosition);

        // Scale and move run together, then a wait of waitToUnlock seconds, then the unlock. The
        // returned time does not include the wait.
        Actions.SingleAction screenAction = Actions.Sequence.Create(
            Actions.Spawn.Create(actionScale, actionPosition),
            Actions.Nop.Create(waitToUnlock),
            Actions.CallFunc.Create(delegate() { m_isLock = m_userLock; }));

        RunAction(screenAction);

        return actionTime;
    }

}
