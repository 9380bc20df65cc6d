/*
 * Runs the calculations minigame in two stages: the player applies five figure tools from the
 * inventory to one shared zone, then plays the number field. After that a climbing glove can be
 * picked up, which sends the player to another location. Start joins the five apply tasks into one
 * composite. When it finishes, the inventory panel gives way to the minigame panel and the field
 * is either run or, if the scene is already marked complete, skipped. The field's OnComplete event
 * reaches OnComplete through OnFieldComplete, and OnComplete reveals the glove zone; OnSkip
 * detaches that route first.
 */
using System.Linq;
using UnityEngine;


public class Scene_26_mg_calculations : MinigameScene {
    /// <summary>
    /// Set when the figure composite finishes with task.complete false; Scene_26_tunel reads the
    /// same key as a literal to lower its top layer.
    /// </summary>
    public const string GS_TABLE_UNLOCKED = "26_mg_calculations_table_unlocked";

    [SerializeField] private ActiveZone m_zoneFindGlove;
    [SerializeField] private ActiveZone m_zoneApplyTools;

    [SerializeField] private Sprite m_layerGloveNormal;
    [SerializeField] private Sprite m_toolFortress;
    [SerializeField] private Sprite m_toolKing;
    [SerializeField] private Sprite m_toolLaboratory;
    [SerializeField] private Sprite m_toolLibrary;
    [SerializeField] private Sprite m_toolUniversity;
    [SerializeField] private Sprite m_layerMainCover;

    [SerializeField] private Button m_buttonReset;
    [SerializeField] private MgCalculationsField m_field;

    /// <summary>
    /// Snapshot of applyTools.uncompletedSubtasksCount, compared on each empty-handed click of the
    /// apply zone to decide whether the placement tip is due.
    /// </summary>
    private int m_uncompletedApplyTasks;
    private Task applyTools;

    public override void Awake() {
        base.Awake();
        m_returnLocationID = "26_tunel";

        MgCalculationsOperrand.s_activationSound = m_sounds["activate_number"];
        MgCalculationsFuse.s_removeSound = m_sounds["remove_fuse"];
        MgCalculationsField.s_openingSound = m_sounds["open_field"];

        PlaySound(m_sounds["sand"], true);
        m_zoneFindGlove.Hide();

        m_buttonReset.onMouseClick += (resp) => {
            m_field.Reset();
        };
        m_field.OnComplete += OnFieldComplete;
    }

    public override void Start() {
        base.Start();
        // Input stays off until the figure composite finishes, and the panels start swapped so the
        // inventory is usable for applying figures.
        readyToPlay = false;
        GenericPanel<MinigamePanel>.Hide();
        GenericPanel<InventoryPanel>.Show();

        applyTools = MakeCompositeTask(name + "tools_for_start", new Task[] {
            AddApplyFigureTask("26_alchemik", m_toolLaboratory),
            AddApplyFigureTask("25_univer", m_toolUniversity),
            AddApplyFigureTask("26_librarium", m_toolLibrary),
            AddApplyFigureTask("25_castl", m_toolFortress),
            AddApplyFigureTask("26_king", m_toolKing)
        });
        applyTools.onComplete += (task) => {
            m_zoneApplyTools.Hide();

            GenericPanel<MinigamePanel>.Show();
            GenericPanel<InventoryPanel>.Hide();

            // With task.complete false the unlock key, tip and journal page are set and the cover
            // slides to y = -1000 over 0.5 s; with it true the cover is simply destroyed.
            if (!task.complete) {
                GameState.Set(GS_TABLE_UNLOCKED);
                ShowTip("26_mg_fuse_after_fundation_down");
                Screen.AddPageToJournal("chapter_03/26_mg_fuse_note");

                m_layerMainCover.RunAction(Actions.MoveTo.Create(0.5f, new Vector3(m_layerMainCover.transform.position.x, -1000, m_layerMainCover.transform.position.z)));
            } else m_layerMainCover.Destroy();

            readyToPlay = true;

            // A scene already marked complete restores its end state instead of replaying: the
            // panels go back, the field is skipped with true and the glove zone appears.
            if (!GameState.Has(name + SUFIX_COMPLETE)) {
                m_field.Run();
            } else {
                GenericPanel<MinigamePanel>.Hide();
                GenericPanel<InventoryPanel>.Show();

                m_field.Skip(true);
                m_zoneFindGlove.Show();
            }
        };
        m_uncompletedApplyTasks = applyTools.uncompletedSubtasksCount;

        // The tip shows only if no figure was applied since the last recorded count: with 5 left,
        // applying one makes it 4, the next empty click just stores 4, and the click after that
        // shows the tip.
        m_zoneApplyTools.onMouseClick += resp => {
            if (GenericPanel<InventoryPanel>.instance.activeTool == null) {
                if (m_uncompletedApplyTasks == applyTools.uncompletedSubtasksCount)
                    ShowTip("26_mg_fuse_on_signs_place_click");
                else m_uncompletedApplyTasks = applyTools.uncompletedSubtasksCount;
            }
        };

        // Finishing this task always hides the return portal and return button; the level change
        // in OnToolFoundFinish runs only when task.complete is true.
        AddFindToolTask("26_climbing_glove", m_layerGloveNormal.gameObject, m_zoneFindGlove, task => {
            m_returnPortal.Hide();
            IngamePanel.instance.returnButton.Disable();
            if (task.complete) {
                OnToolFoundFinish(Tools.Get("26_climbing_glove"));
            }
        });
    }

    /// <summary>
    /// Each figure layer starts hidden and is shown when its task finishes; the apply sound plays
    /// only when task1.complete is false.
    /// </summary>
    public ApplyToolTask AddApplyFigureTask(string name, Sprite layer) {
        layer.Hide();
        var task = AddApplyToolTask(name, m_zoneApplyTools, task1 => {
            if (!task1.complete)
                PlaySound(m_sounds["apply_tool"]);
            layer.Show();
        }, needVisitWhenIfNotComplete: false);
        task.onWrongTool = task1 => {
            var tool = GenericPanel<InventoryPanel>.instance.activeTool.name;
            // A wrong figure from the set of five gives no tip, only other tools do; these names
            // must match the ones passed in Start.
            if (tool != "26_alchemik" && tool != "25_univer" && tool != "26_librarium" && tool != "25_castl" && tool != "26_king") {
                ShowRandomTip(new string[] { "wrong_tool_1", "wrong_tool_2", "wrong_tool_3" });
            }
        };
        return task;
    }

    public override void OnSkip() {
        // Unsubscribing first means the field's completion event no longer reaches OnComplete
        // while Skip(false) runs.
        m_field.OnComplete -= OnFieldComplete;
        base.OnSkip();

        m_field.Skip(false);
    }

    public override void OnComplete() {
        ShowTip("26_mg_fuse_after_final_animation_viewed");
        Screen.AddPageToJournal("map/map_25_26");
        // Cleared before base.OnComplete so the base class sees it false, and the glove zone is
        // then shown here.
        m_needReturnToParentLocationOnComplete = false;
        base.OnComplete();
        GenericPanel<MinigamePanel>.Hide();
        GenericPanel<InventoryPanel>.Show();
        m_zoneFindGlove.Show();
    }

    private void OnFieldComplete(bool revind) {
        OnComplete();
    }

    protected override void OnToolFoundFinish(Tool name) {
        base.OnToolFoundFinish(name);

        GameState.Set("10_location_in_night", true);
        Screen.AddPageToJournal("map/map_25_26");

        GoToLevelAt(2, "10_order_den");
    }

    public override Vector2? GlobalHintCandidate() {
        var result = base.GlobalHintCandidate();
        // With no hint from the base class, the return portal is offered and recorded as the
        // hinted transition.
        if (result == null) {
            result = m_returnPortal.globalPos;
            GameState.Set("is_transition_hinted");
            GameState.Set("is_portal_hinted", m_returnPortal.name);
        }
        return result;
    }
}
