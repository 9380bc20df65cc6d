/*
 * Lets the player pan content by dragging it, by inertia after release, and by holding a tool near
 * the screen edges; the main element is kept within the frontier margins. Init creates an
 * invisible catcher collider parented to the scrolled zone. A press that reaches the catcher arms
 * scrolling, and once the pointer moves past FALL_OFF units the drag is tracked through
 * App.TrackMouse. The first listed element follows the pointer and is clamped by CorrectPos, and
 * its applied movement is replayed onto the other elements. DoUpdate drives the per-frame steps,
 * while Sleep, EndScrolling and OnFreeze stop an active drag.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScrolledView : MonoBehaviourEx {
    public bool isScrolledNow { get { return m_isScrolledNow; } }
    public bool isSleeping { get { return m_isSleeping; } }
    public bool doScrollByDrag { get; set; }
    /// <summary>
    /// Each frame the leftover drag delta is multiplied by this, so inertia fades geometrically.
    /// </summary>
    private const float SCROLL_INERTIA_FRICTION = 0.8f;
    /// <summary>
    /// Used both as the distance a press must travel before it becomes a scroll and as a speed
    /// factor for inertia and edge scrolling.
    /// </summary>
    private const int FALL_OFF = 10;

    [SerializeField]
    public GameElement scrolledZone;
    [SerializeField]
    protected List<GameElement> m_objectsForScroll = new List<GameElement>();

    private Vector2 m_anchorPoint = Vector2.zero;
    /// <summary>
    /// Pointer position where the current drag started; it is reset once the threshold is passed.
    /// </summary>
    private Vector2 m_statrtScrollPoint = Vector2.zero;
    /// <summary>
    /// Positions of all scroll objects captured at press time, indexed like m_objectsForScroll.
    /// </summary>
    private List<Vector2> m_startObjectsPosition;
    private Vector2 m_currShift = Vector2.zero;
    private bool m_isScrolledNow;
    private bool m_isBegunScrolled;
    private bool m_isSleeping;
    /// <summary>
    /// Catcher object created by Init; its collider defines where a press may start a scroll.
    /// </summary>
    private MouseResponder m_scroll;
    /// <summary>
    /// Margins beyond the screen edges by which content may move. Each frontier setter rebuilds the
    /// catcher collider.
    /// </summary>
    private float m_leftFrontier = 208f;
    private float m_rightFrontier = 208f;
    private bool m_alreadyScrolled;
    /// <summary>
    /// Last per-move shift of the main element, reused and decayed by InertiaScroll.
    /// </summary>
    private Vector2 m_lastScrollDelta = Vector2.zero;

    private bool m_hasInitialized;

    private float m_upFrontier;
    private float m_downFrontier;

    private bool m_doScrollByTool;
    /// <summary>
    /// (-1,-1) marks that no tool-scroll frame has been seen yet.
    /// </summary>
    private Vector2 m_lastMousePos = new Vector2(-1f, -1f);

    private float m_width;
    private float m_height;

    /// <summary>
    /// Called with each element whose position actually changed.
    /// </summary>
    private System.Action<GameElement> m_onPositionDidChange;

    public float leftFrontier {
        get { return m_leftFrontier; }
        set {
            m_leftFrontier = value;
            UpdateScrollZoneBound();
        }
    }

    public float rightFrontier {
        get { return m_rightFrontier; }
        set {
            m_rightFrontier = value;
            UpdateScrollZoneBound();
        }
    }

    public float upFrontier {
        get { return m_upFrontier; }
        set {
            m_upFrontier = value;
            UpdateScrollZoneBound();
        }
    }

    public float downFrontier {
        get { return m_downFrontier; }
        set {
            m_downFrontier = value;
            UpdateScrollZoneBound();
        }
    }

    public Vector2 anchorPoint {
        get { return m_anchorPoint; }
        set { m_anchorPoint = value; }
    }

    public System.Action<GameElement> onPositionDidChange {
        get { return m_onPositionDidChange; }
        set { m_onPositionDidChange = value; }
    }

    void Start() {
        UpdateScrollZoneBound();
    }

    void Init() {
        // Init runs only once; UpdateScrollZoneBound calls it from Start and from every frontier
        // setter.
        if (m_hasInitialized) {
            return;
        }
        // An empty list gets this object's own GameElement, so a main element exists.
        if (m_objectsForScroll != null && m_objectsForScroll.Count < 1) {
            m_objectsForScroll.Add(gameObject.GetComponent<GameElement>());
        }
        if (scrolledZone == null) {
            if (m_objectsForScroll.Count == 0) {
                AddObjectForScroll(GetComponent<GameElement>());
            }
            GameElement el = m_objectsForScroll[0].gameObject.GetComponent<GameElement>();
            if (el != null) {
                scrolledZone = el;
            } else {
                Debug.Log("Please setup zone for scrolling.");
                // Returning here leaves m_scroll unset and m_hasInitialized false, so Init is
                // tried again on the next call.
                return;
            }
        }
        // The catcher is parented to the scrolled zone so it moves with the content. It sits at z
        // -4500 and ignores the mouse, so it does not take clicks from other responders.
        m_scroll = new GameObject("scroll").AddComponent<MouseResponder>();
        m_scroll.transform.position = scrolledZone.transform.position;
        m_scroll.ignoreMouse = true;
        m_scroll.transform.parent = scrolledZone.transform;
        m_scroll.transform.position = new Vector3(m_scroll.transform.position.x, m_scroll.transform.position.y, -4500f);
        m_hasInitialized = true;
    }

    private void BeginTracking() {
        // Returns early when, outside the editor, there is not exactly one touch, or when the view
        // is unscaled with all frontiers zero and so has nowhere to move.
        if (!Application.isEditor && Input.touchCount != 1 || transform.localScale.x == 1.0f && transform.localScale.y == 1.0f && (leftFrontier + rightFrontier + upFrontier + downFrontier) == 0) {
            return;
        }
        Screen screen = gameObject.GetComponent<Screen>();
        // A Screen component that is not on top of its stack does not scroll, so covered screens
        // stay put.
        if (screen != null) {
            Screen topMostScreen = screen.screenStack.Top();
            if (topMostScreen != screen) {
                return;
            }
        }
        App.TrackMouse(mp => {
            if (m_isScrolledNow && !m_isSleeping) {
                if (App.targetResponders == null || App.targetResponders.Contains(screen)) {
                    // The main element follows the pointer. The returned shift is the old position
                    // minus the new one, and the loop below subtracts it from each follower, so
                    // followers move by the same amount.
                    Vector2 shift = this.ScrollMainObject(m_objectsForScroll[0], this.m_startObjectsPosition[0]);
                    if (m_onPositionDidChange != null && shift.magnitude > 0) {
                        m_onPositionDidChange(m_objectsForScroll[0]);
                    }
                    for (int i = 1; i < m_objectsForScroll.Count; i++) {
                        this.ScrollAdditionalObject(m_objectsForScroll[i], shift, false);
                    }
                    // Kept so that inertia can continue after release.
                    m_lastScrollDelta = shift;
                }
            }
        }, null);
    }

    /// <summary>
    /// Arms a scroll only if the catcher is reached before any mouse-accepting responder under the
    /// pointer.
    /// </summary>
    private void BeginScrollilng() {
        Vector3 targetVector = App.mousePosition;
        targetVector.z = -10000;
        // Casts from z -10000 along +z and sorts the hits with App.HitCloser, so responders are
        // examined in that order.
        List<RaycastHit> targets = new List<RaycastHit>(Physics.RaycastAll(targetVector, new Vector3(0.0f, 0.0f, 1.0f)));
        targets.Sort(App.HitCloser);
        foreach (RaycastHit currHit in targets) {
            MouseResponder resp = currHit.collider.GetComponent<MouseResponder>();
            if (resp != null && resp == m_scroll) {
                m_isBegunScrolled = true;
                m_statrtScrollPoint = App.mousePosition;
                m_startObjectsPosition = new List<Vector2>();
                for (int j = 0; j < m_objectsForScroll.Count; j++) {
                    m_startObjectsPosition.Add(m_objectsForScroll[j].pos);
                }
                break;
            }
            // Any other mouse-accepting responder reached before the catcher blocks scrolling, so
            // controls over the content keep their clicks.
            if (resp != null && !resp.ignoreMouse) {
                break;
            }
        }

    }

    /// <summary>
    /// Runs every frame, but only after some nonzero scroll has happened. Example: with delta
    /// (10,0), dt 0.02 and one object, the delta becomes (8,0) and the object moves 8*0.02*10 = 1.6
    /// units further in the drag's direction. It is bounds-checked because it is at index 0.
    /// </summary>
    private void InertiaScroll(float dt) {
        if (!m_alreadyScrolled) return;
        for (int i = 0; i < m_objectsForScroll.Count; i++) {
            // The decay is applied inside the loop, once per object.
            m_lastScrollDelta *= SCROLL_INERTIA_FRICTION;
            ScrollAdditionalObject(m_objectsForScroll[i], m_lastScrollDelta * (dt * FALL_OFF), (i == 0));
        }
    }

    /// <summary>
    /// Turns an armed press into a live scroll once the pointer is more than FALL_OFF units from
    /// the press point.
    /// </summary>
    private void CalcuateFallOff() {
        if (m_isBegunScrolled) {
            float dist = Mathf.Abs((m_statrtScrollPoint - App.mousePosition2D).magnitude);
            if (dist > FALL_OFF) {
                // The start point is reset below while the object positions keep their press-time
                // values, so the content does not jump by the threshold distance.
                m_isBegunScrolled = false;
                m_isScrolledNow = true;
                //Beginning of tracking
                m_statrtScrollPoint = App.mousePosition;
                this.BeginTracking();
            }
        }
    }

    /// <summary>
    /// Clears only the drag flags; inertia from m_lastScrollDelta keeps running in DoUpdate.
    /// </summary>
    public void EndScrolling() {
        m_isScrolledNow = false;
        m_isBegunScrolled = false;
    }


    /// <summary>
    /// The catcher collider spans the screen plus all frontiers, and centring it at half its size
    /// puts its corner at the catcher's origin. Example: a 1024 by 768 screen with frontiers of 208
    /// left and right and 0 up and down gives a 1440 by 768 box centred at (720, 384).
    /// </summary>
    private void UpdateScrollZoneBound() {
        Init();
        BoxCollider coll = m_scroll.GetComponent<BoxCollider>();
        if (coll == null) {
            coll = m_scroll.gameObject.AddComponent<BoxCollider>();
        }
        coll.size = new Vector3(App.ScreenWidth + m_leftFrontier + m_rightFrontier,
                                App.ScreenHeight + m_upFrontier + m_downFrontier, 1f);
        coll.center = new Vector3(coll.size.x / 2.0f, coll.size.y / 2.0f, 0.0f);
    }

    /// <summary>
    /// Clamps this object's own GameElement position, if the object has one.
    /// </summary>
    public void CorrectPos() {
        GameElement GE = gameObject.GetComponent<GameElement>();
        if (GE != null) {
            GE.globalPos = CorrectPos(GE.globalPos);
        }
    }

    /// <summary>
    /// Returns source clamped so the content stays within the frontiers, scaled by localScale and
    /// offset by anchorPoint. Example with ScreenWidth 1024, both side frontiers 208, scale 1 and
    /// anchor 0: m_width is 1232, the allowed x range is [-208, 208], x 300 becomes 208 and x -300
    /// becomes -208.
    /// </summary>
    public Vector2 CorrectPos(Vector2 source) {
        m_width = App.ScreenWidth + (this.leftFrontier + this.rightFrontier)/2.0f;
        m_height = App.ScreenHeight + (this.upFrontier + this.downFrontier)/2.0f;

        float zoomScale = 1.0f;
        if (gameObject.GetComponent<ZoomedScreen>()) {
            zoomScale = gameObject.GetComponent<ZoomedScreen>().minZoomScale;
        }
        float sourceScaleX = transform.localScale.x;
        float sourceScaleY = transform.localScale.y;
        float width = m_width * sourceScaleX;
        float height = m_height * sourceScaleY;

        if (source.x - anchorPoint.x > m_rightFrontier * sourceScaleX) {
            source.x = m_rightFrontier * sourceScaleX + anchorPoint.x;
        } else if (source.x - anchorPoint.x + width < m_width - m_leftFrontier) {
            source.x = m_width - width - m_leftFrontier + anchorPoint.x;
        }

        // The vertical clamp mirrors the horizontal one, with upFrontier as the upper bound and
        // downFrontier as the lower.
        if (source.y - anchorPoint.y > m_upFrontier * sourceScaleY) {
            source.y = m_upFrontier * sourceScaleY + anchorPoint.y;
        } else if (source.y - anchorPoint.y + height < m_height - m_downFrontier) {
            source.y = m_height - height - m_downFrontier + anchorPoint.y;
        }
        return source;
    }


    /// <summary>
    /// The new position is the press-time position plus the pointer's travel since
    /// m_statrtScrollPoint, then clamped.
    /// </summary>
    private Vector2 ScrollMainObject(GameElement obj, Vector2 startPosition) {
        m_currShift = App.mousePosition2D - m_statrtScrollPoint;
        m_currShift = startPosition + m_currShift;
        m_currShift = CorrectPos(m_currShift);
        Vector2 shift = obj.globalPos - m_currShift;
        obj.globalPos = m_currShift;
        return shift;
    }

    /// <summary>
    /// When checkBounds is set, the result is clamped through CorrectPos. Drag tracking passes
    /// false for followers, inertia passes true only for the first element, and edge scrolling
    /// passes true for every element.
    /// </summary>
    private void ScrollAdditionalObject(GameElement obj, Vector2 delta, bool checkBounds) {
        if (obj != null) {
            // Any nonzero move enables inertia for later frames.
            if (delta.magnitude > 0) m_alreadyScrolled = true;
            Vector2 oldPos = obj.globalPos;
            if (checkBounds) {
                Vector2 a = obj.globalPos;
                a -= delta;
                a = this.CorrectPos(a);
                obj.globalPos = a;
            } else {
                obj.globalPos -= delta;
            }
            // The callback fires only on a real change, so a move that clamping cancels stays
            // silent.
            if (m_onPositionDidChange != null && oldPos != obj.globalPos) {
                m_onPositionDidChange(obj);
            }
        }
    }

    private void ScrollObject(GameElement obj, Vector2 startPosiiton) {
        Vector2 deltaScroll = startPosiiton + (App.mousePosition2D - m_statrtScrollPoint);
        obj.globalPos = deltaScroll;
    }

    /// <summary>
    /// Each frame a press arms, a release ends, the threshold check may start tracking, and then
    /// inertia and edge scrolling run. With doScrollByDrag set, press and release are ignored here
    /// and only edge scrolling moves the content.
    /// </summary>
    public override void DoUpdate(float timeDelta) {
        base.DoUpdate(timeDelta);
        if (m_isSleeping) return;
        if (Input.GetMouseButtonDown(0) && !doScrollByDrag) {
            BeginScrollilng();
        }
        if (Input.GetMouseButtonUp(0) && !doScrollByDrag) {
            EndScrolling();
        }
        CalcuateFallOff();
        InertiaScroll(timeDelta);
        ScrollByActiveTool(timeDelta);
    }

    /// <summary>
    /// Scrolls when a tool is held without a click pickup, or when doScrollByDrag is set, and the
    /// pointer is within 150 units of an edge. The speed grows the deeper the pointer is in that
    /// band.
    /// </summary>
    private void ScrollByActiveTool(float dt) {
        Vector3 targetPosition = App.mousePosition;
        if (GenericPanel<InventoryPanel>.instance != null && GenericPanel<InventoryPanel>.instance.activeTool != null && !GenericPanel<InventoryPanel>.instance.toolTakedByClick || this.doScrollByDrag) {
            if (targetPosition.y < m_lastMousePos.y - 2) m_doScrollByTool = true; //Dont scroll if tool has moved from the UI
            m_lastMousePos = targetPosition;

            Vector2 scrollDelta = Vector2.zero;
            // The top band is 110 plus UI.upFrontier deep, and it works only after
            // m_doScrollByTool was set by a drop in y of more than 2 since the previous frame.
            float gamer_up = 90 + UI.upFrontier + 20; //min upFrontier
            if (targetPosition.x < (UI.leftSide + 150)) {
                // Example: dt 0.02 with the pointer at UI.leftSide + 50 gives scrollDelta.x =
                // -0.02*10*100 = -20; subtracting that moves the content 20 units right, clamped
                // by CorrectPos.
                scrollDelta.x = -dt * FALL_OFF * ((UI.leftSide + 150) - targetPosition.x);
            } else if (targetPosition.x > (UI.rightSide - 150)) {
                scrollDelta.x = dt * FALL_OFF * ((UI.leftSide + 150) - (App.ScreenWidth - targetPosition.x));
            }
            if (targetPosition.y < gamer_up && m_doScrollByTool) {
                scrollDelta.y = -dt * FALL_OFF * (150 - targetPosition.y);
            } else if (targetPosition.y > App.ScreenHeight - 150) {
                scrollDelta.y = dt * FALL_OFF * (150 - (App.ScreenHeight - targetPosition.y));
            }

            for (int i = 0; i < m_objectsForScroll.Count; i++) {
                ScrollAdditionalObject(m_objectsForScroll[i], scrollDelta, true);
            }
        } else {
            // Leaving tool mode resets this tracking, so the next held tool must again show a drop
            // in y before top-edge scrolling starts.
            m_doScrollByTool = false;
            m_lastMousePos = new Vector2(-1f, -1f);
        }
    }

    /// <summary>
    /// Duplicates are ignored.
    /// </summary>
    public void AddObjectForScroll(GameElement obj) {
        if (!m_objectsForScroll.Contains(obj)) {
            m_objectsForScroll.Add(obj);
        }
    }

    /// <summary>
    /// While sleeping, DoUpdate skips all scrolling logic after the base update.
    /// </summary>
    public void Sleep() {
        m_isSleeping = true;
        this.EndScrolling();
    }

    public void WakeUp() {
        m_isSleeping = false;
    }

    /// <summary>
    /// The catcher is parented to the scrolled zone, which may be a different object, so it is
    /// destroyed here explicitly.
    /// </summary>
    void OnDestroy() {
        if (m_scroll != null)
            Destroy(m_scroll.gameObject);
    }

    public override void OnFreeze() {
        EndScrolling();
        base.OnFreeze();
    }
}
