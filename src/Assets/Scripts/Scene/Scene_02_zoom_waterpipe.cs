/*
 * Zoomed water pipe where three wrench zones each unscrew one bolt. When all three are done, a
 * composite task reveals the cover zone. Clicking the cover removes the grate and shows the wheel,
 * which can then be found. Each step sets a GameState flag the first time it happens, so on later
 * visits the same callbacks skip the animations and go straight to the finished look. Start must
 * register the tasks in this order, because later tasks use zones that earlier tasks show or hide.
 */
using UnityEngine;

public class Scene_02_zoom_waterpipe : ZoomSceneTall
{
    [SerializeField]
    private CompositionSequence m_animOpenCover;
    [SerializeField]
    private CompositionSequence m_animOpenScrewTopLeft;
    [SerializeField]
    private CompositionSequence m_animOpenScrewBottomLeft;
    [SerializeField]
    private CompositionSequence m_animOpenScrewBottomRight;
    [SerializeField]
    private Sprite m_layerGrateClose;
    [SerializeField]
    private Sprite m_layerWheel;
    [SerializeField]
    private Sprite m_layerTriangleTopLeft;
    [SerializeField]
    private Sprite m_layerTriangleBottomLeft;
    [SerializeField]
    private Sprite m_layerTriangleBottomRight;
    [SerializeField]
    private ActiveZone m_zoneApplyWrenchTopLeft;
    [SerializeField]
    private ActiveZone m_zoneApplyWrenchTopRight;
    [SerializeField]
    private ActiveZone m_zoneApplyWrenchBottomLeft;
    [SerializeField]
    private ActiveZone m_zoneApplyWrenchBottomRight;
    [SerializeField]
    private ActiveZone m_zoneOpenCover;
    [SerializeField]
    private ActiveZone m_zoneFindWheel;
    [SerializeField]
    private ActiveZone m_zoneShowTip;
    #region Constants

    public const string GS_02_ZOOM_WATERPIPE_SCREW_UNLOCKED = "02_zoom_waterpipe_screw_unlocked";
    public const string GS_02_ZOOM_WATERPIPE_OPEN_SCREW_PREFIX = "02_zoom_waterpipe_open_screw";
    public const string GS_02_ZOOM_WATERPIPE_OPEN_COVER = "02_zoom_waterpipe_open_cover";

    private const string CT_02_ZOOM_WATERPIPE_DETACH_COVER = "02_zoom_waterpipe_detach_cover";

    #endregion

    public override void Awake()
    {
        base.Awake();

        // Starts false. The cover task sets it true only while the cover-opening animation plays.
        isNeededVisit = false;

        // If the screw flag is already set, the cover zone stays visible from the start; otherwise
        // only the composite task reveals it.
        if(!GameState.Has(GS_02_ZOOM_WATERPIPE_SCREW_UNLOCKED))
        {
            m_zoneOpenCover.Hide();
        }
                
        m_zoneFindWheel.Hide();

        m_animOpenCover.StopAndHide();
        m_animOpenScrewBottomLeft.Stop();
        m_animOpenScrewBottomRight.Stop();
        m_animOpenScrewTopLeft.Stop();

        m_layerTriangleTopLeft.Hide();
        m_layerTriangleBottomRight.Hide();
        m_layerTriangleBottomLeft.Hide();
    }

    public override void Start()
    {
        base.Start();
        PlaySound("02/02_zoom_waterpipe", true);
        RegisterTipOnActiveZonesClick("02_on_bolts_click_in_waterpipe", m_zoneShowTip);
        var wrench1Task = AddApplyWrench(m_zoneApplyWrenchTopLeft, m_animOpenScrewTopLeft, new string[] { "_top", "_left" }, m_layerTriangleTopLeft);
        var wrench2Task = AddApplyWrench(m_zoneApplyWrenchBottomLeft, m_animOpenScrewBottomLeft, new string[] { "_bottom", "_left" }, m_layerTriangleBottomLeft);
        var wrench3Task = AddApplyWrench(m_zoneApplyWrenchBottomRight, m_animOpenScrewBottomRight, new string[] { "_bottom", "_right" }, m_layerTriangleBottomRight);

        // Only the three wrench tasks above feed this task. Its callback swaps the tip zone for
        // the cover zone and sets the wrench back to NotFound when Tools.Get finds it.
        var compositeTask = MakeCompositeTask(CT_02_ZOOM_WATERPIPE_DETACH_COVER, wrench1Task, wrench2Task, wrench3Task);
        compositeTask.onComplete += task =>
        {
            //прячем зону нажатия для появления сообщения
            m_zoneShowTip.Hide();
            //открываем зону вскрытия решётки
            m_zoneOpenCover.Show();

            InventoryPanel.Reload(true);

            if(Tools.Get("03_wrench") != null)
            {
                Tools.Get("03_wrench").state = Tool.State.NotFound;
            }

            InventoryPanel.Reload(true);
        };

        AddTriggerTask(m_zoneOpenCover, task =>
        {             
            m_layerGrateClose.Destroy();
            m_zoneOpenCover.Hide();
            // SetIfNot is true only the first time the flag is set. Then the cover animation plays
            // and the wheel zone appears when it ends; later runs show the rewound cover animation
            // and the wheel zone at once.
            if(GameState.SetIfNot(GS_02_ZOOM_WATERPIPE_OPEN_COVER, true))
            {
                PlayAnimWithSound(m_animOpenCover, "02/02_zoom_waterpipe_2", false)
                .onFinish = anim =>
                {
                    m_zoneFindWheel.Show();
                    isNeededVisit = false;
                };
                isNeededVisit = true;
            }
            else
            {
                m_animOpenCover.Show();
                m_animOpenCover.Rewind(true);
                m_zoneFindWheel.Show();
            }
        }, Cursor.Type.HandAnimated);

        // Awake hides the wheel zone and only the cover task shows it, so the wheel cannot be
        // found before the cover is open.
        AddFindToolTask("03_wheel#2", m_layerWheel.gameObject, m_zoneFindWheel);

    }
    /// <summary>
    /// Registers a wrench task for one bolt and returns it for the composite task. The flag name
    /// joins the prefix and both keywords, so '_top' and '_left' give
    /// '02_zoom_waterpipe_open_screw_top_left'. A first application plays the unscrew animation; a
    /// repeat just hides it and shows the triangle.
    /// </summary>
    private ApplyToolTask AddApplyWrench(ActiveZone zone, CompositionSequence anim, string[] keyWords, Sprite triangle)
    {
        string gs = GS_02_ZOOM_WATERPIPE_OPEN_SCREW_PREFIX + keyWords[0] + keyWords[1];
        var task = AddApplyToolTask("03_wrench", zone, task1 =>
        {
            zone.Hide();
            m_zoneShowTip.Hide();
            
            if(GameState.SetIfNot(gs, true))
            {
                // Input stays blocked until the unscrew animation finishes.
                m_inputBlocker.Show();
                PlayAnimWithSound(anim, "02/02_zoom_waterpipe_1", false)
                    .onFinish += anim1 =>
                {
                    m_inputBlocker.Hide();
                    SingleZoneVisibleChange(zone, false);
                    anim.Hide();
                    triangle.Show();
                };
            }
            else
            {
                anim.Hide();
                triangle.Show();
            }
        }, "02_on_bolts_click_in_waterpipe", true);
        return task;
    }

    private void VisibleZones(bool visible)
    {
        SingleZoneVisibleChange(m_zoneApplyWrenchBottomLeft, visible);
        SingleZoneVisibleChange(m_zoneApplyWrenchBottomRight, visible);
        SingleZoneVisibleChange(m_zoneApplyWrenchTopLeft, visible);
    }
    /// <summary>
    /// The null check skips a zone left unassigned in the inspector.
    /// </summary>
    private void SingleZoneVisibleChange(ActiveZone zone, bool visible)
    {
        if(zone != null) zone.visible = visible;
    }
    protected override void OnToolFoundFinish(Tool tool)
    {
        base.OnToolFoundFinish(tool);
        // Every tool found here disables the zoom after the DisablingTime delay.
        DisableAt(DisablingTime);
    }
}
