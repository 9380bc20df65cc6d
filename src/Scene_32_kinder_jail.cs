/*
 * Drives the main kinder-jail location, whose two cages come down because of work done in other
 * scenes: the left cage once the gears minigame is complete, the right cage once the stones zoom
 * is cleared. Awake wires each zone to its link or tip and hides the cage zooms and drop
 * animations. Start shows the after-gears tip once and then calls ValidateLayers. ValidateLayers
 * rebuilds visibility from GameState flags and runs again whenever a zoom closes, so progress made
 * inside a zoom appears on return; it ends by granting any tools earned in the cage zooms.
 */
using UnityEngine;
public class Scene_32_kinder_jail : QuestScene
{
    /// <summary>
    /// The two cage-down flags record that a drop has already been played, so later validations
    /// show the lowered cage without replaying its sound.
    /// </summary>
    public const string GS_32_KINDER_JAIL_LEFT_CAGE_DOWN = "32_kinder_jail_left_cage_down";
    public const string GS_32_KINDER_JAIL_RIGHT_CAGE_DOWN = "32_kinder_jail_right_cage_down";
    public const string GS_MG_GEARS_JUST_COMPLETED = "32_mg_gears_just_completed";
    public const string GS_SPIRAL_FOUND = "32_zoom_cage_2_spiral_found";


    [SerializeField]
    private ActiveZone m_portal_31_Stonetree;

    [SerializeField]
    private ActiveZone m_zoneZoomBonfire;

    [SerializeField]
    private ActiveZone m_zoneZoomCage1;

    [SerializeField]
    private ActiveZone m_zoneZoomCage2;

    [SerializeField]
    private ActiveZone m_zoneZoomRayCage;

    [SerializeField]
    private ActiveZone m_zoneZoomShoppingCart;

    [SerializeField]
    private ActiveZone m_zoneZoomStone;

    [SerializeField]
    private ActiveZone m_zoneTreeLadder;

    [SerializeField]
    private ActiveZone m_zoneMgGears;

    [SerializeField]
    private ActiveZone m_zoneLeftCage;

    [SerializeField]
    private ActiveZone m_zoneRightCage;

    [SerializeField]
    private CompositionSequence m_animationCageLeftIdle;

    [SerializeField]
    private CompositionSequence m_animationCageLeftDown;

    [SerializeField]
    private CompositionSequence m_animationCageRightIdle;

    [SerializeField]
    private CompositionSequence m_animationCageRightDown;

    [SerializeField]
    private Sprite m_layerCageLeftRope;

    [SerializeField]
    private Sprite m_layerGameGear;

    [SerializeField]
    private Sprite m_layerCellClose;

    [SerializeField]
    private Sprite m_kinderLeft;

    [SerializeField]
    private Sprite m_kinderRight;

    [SerializeField]
    private Sprite m_kinderLeftOnFloor;

    [SerializeField]
    private Sprite m_kinderRightOnFloor;

    [SerializeField]
    private Sprite m_layerCageBottomLeft;

    [SerializeField]
    private Sprite m_layerCageBottomRight;

    [SerializeField]
    private GameContainer m_layerCellOpen;

    [SerializeField]
    private GameContainer m_layerCell;

    public override void Awake()
    {
        base.Awake();

        CreateLevelLink(m_portal_31_Stonetree, "31_stonetree", true, Cursor.Type.MoveDown);

        CreateZoomLink(m_zoneZoomBonfire, "32_zoom_bonfire");
        CreateFSZoomLink(m_zoneZoomCage1, "32_zoom_cage_1", Cursor.Type.Zoom);
        CreateFSZoomLink(m_zoneZoomCage2, "32_zoom_cage_2", Cursor.Type.Zoom);
        CreateZoomLink(m_zoneZoomRayCage, "32_zoom_ray_cage");
        CreateZoomLink(m_zoneZoomStone, "32_zoom_stone");
        CreateZoomLink(m_zoneTreeLadder, "32_zoom_tree_ladder");

        CreateMGLink(m_zoneMgGears, "32_mg_gears", Cursor.Type.Zoom);

        ShowTipOnClick(m_zoneLeftCage, "32_on_cages_click");
        ShowTipOnClick(m_zoneRightCage, "32_on_cages_click");

        // Both cage zooms start hidden; ValidateLayers reveals each one only after its cage has
        // come down.
        m_zoneZoomCage1.Hide();
        m_zoneZoomCage2.Hide();
        m_animationCageLeftDown.StopAndHide();
        m_animationCageRightDown.StopAndHide();
    }

    public override void Start()
    {
        base.Start();

        PlayInternoise(m_sounds["internoise"]);

        Screen.AddPageToJournal("map/map_31_32");

        // The && short-circuits, so SetIfNot is reached, and the tip can show, only after the
        // gears minigame is complete; the flag it sets stops the tip from repeating on later
        // starts.
        if (GameState.Has("32_mg_gears_complete") && GameState.SetIfNot(GS_MG_GEARS_JUST_COMPLETED, true))
        {
            ShowTip("32_after_left_cage_down");
        }

        ValidateLayers();
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        // Zooms change GameState, for example clearing the stones or visiting a cage, so the
        // layers are recomputed whenever one closes and not only on Start.
        ValidateLayers();
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();

        // Left cage
        if (GameState.Has("32_mg_gears_complete"))
        {
            m_animationCageLeftIdle.StopAndHide();
            m_zoneLeftCage.Hide();
            m_layerCageLeftRope.Show();

            // The first time the gears are seen complete, the drop plays with its sound; on later
            // validations the animation is shown and set with Rewind(true), with no sound.
            if (GameState.SetIfNot(GS_32_KINDER_JAIL_LEFT_CAGE_DOWN, true))
            {
                PlayAnimWithSound(m_animationCageLeftDown, m_sounds["left_cage"], false);
            }
            else
            {
                m_animationCageLeftDown.Show();
                m_animationCageLeftDown.Rewind(true);
            }

        }

        if (GameState.Has("32_zoom_stones_clear"))
        {
            m_zoneRightCage.Hide();
            m_animationCageRightIdle.StopAndHide();
            m_layerCell.Hide();
            // Unlike the left cage, the right drop animation is always just shown and rewound
            // here; only its sound is guarded to play once.
            m_animationCageRightDown.Show();
            m_animationCageRightDown.Rewind(true);

            if (GameState.SetIfNot(GS_32_KINDER_JAIL_RIGHT_CAGE_DOWN, true))
            {
                PlaySound(m_sounds["right_cage"], false);
            }

        }

        // Kinders and hole
        if (GameState.Has("32_mg_gears_complete"))
        {
            // Example: gears complete and cage 2 not yet visited makes the cage-2 zoom, the left
            // child on the floor and the left cage bottom visible; after cage 2 is visited, the
            // next validation hides all three.
            m_zoneZoomCage2.visible = !GameState.Has("32_zoom_cage_2_visited");
            m_zoneMgGears.Hide();
            m_kinderLeft.Hide();
        }
        m_kinderLeftOnFloor.visible = GameState.Has("32_mg_gears_complete") && !GameState.Has("32_zoom_cage_2_visited");
        m_layerCageBottomLeft.visible = GameState.Has("32_mg_gears_complete") && !GameState.Has("32_zoom_cage_2_visited");

        if (GameState.Has("32_zoom_stones_clear"))
        {
            m_zoneZoomCage1.visible = !GameState.Has("32_zoom_cage_1_visited");
            m_kinderRight.Hide();
        }
        m_kinderRightOnFloor.visible = GameState.Has("32_zoom_stones_clear") && !GameState.Has("32_zoom_cage_1_visited");
        m_layerCageBottomRight.visible = GameState.Has("32_zoom_stones_clear") && !GameState.Has("32_zoom_cage_1_visited");

        m_layerGameGear.visible = Tools.AlreadyBeenUsed("27_gears");

        // The cell layers step through three states: closed until the first spear strike, open
        // from then until the stones are cleared, and neither afterwards.
        m_layerCellClose.visible = !GameState.Has("32_zoom_stone_spear_applyed_first");
        m_layerCellOpen.visible = GameState.Has("32_zoom_stone_spear_applyed_first") && !GameState.Has("32_zoom_stones_clear");


        // This runs on every validation, so its own guards are what stop each reward from being
        // granted twice.
        TryToAddTools();

    }

    protected override void FirstVisit(Scene scene)
    {
        base.FirstVisit(scene);

        ShowTip("32_on_first_visit");
        Screen.AddPageToJournal("chapter_04/32_kinder_jail_note");
        // These three zooms are marked as needing a visit; the ray-cage zoom clears its own mark
        // on its first visit.
        SetNeedToVisitScene("32_zoom_cage_1");
        SetNeedToVisitScene("32_zoom_cage_2");
        SetNeedToVisitScene("32_zoom_ray_cage");
    }

    private void TryToAddTools()
    {
        // spiral
        if (GameState.Has("32_zoom_cage_2_visited") && GameState.SetIfNot(GS_SPIRAL_FOUND, true))
        {
            Screen.AddPageToJournal("chapter_04/32_zoom_cage_2_note");

            // Reuses the spiral tool if it exists or else adds it, then counts one more found
            // piece without passing the total; for example, with pieces 3 and piecesFound 3, the
            // count stays 3.
            var tool = Tools.Get("31_spiral") ?? Tools.Add("31_spiral");
            if (tool.pieces > tool.piecesFound)
                ++tool.piecesFound;

            ToolFoundScreen.Show(tool);
        }

        // The Tools.Have check means the snails are added only once.
        if (!Tools.Have("32_snails") && GameState.Has("32_zoom_cage_1_visited"))
        {
            ToolFoundScreen.Show(Tools.Add("32_snails"));
            Screen.AddPageToJournal("chapter_04/27_zoom_bag_chest_note");
        }
    }


    public override Vector2? GlobalHintCandidate()
    {
        var pos = base.GlobalHintCandidate();

        // When the base class offers no hint, the portal back to 31_stonetree becomes the hint,
        // and two flags record that a transition through that portal was hinted.
        if (pos == null)
        {
            pos = m_portal_31_Stonetree.globalPos;
            GameState.Set("is_transition_hinted");
            GameState.Set("is_portal_hinted", m_portal_31_Stonetree.name);
        }

        return pos;
    }
}
