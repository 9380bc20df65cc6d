/*
 * Runs the cabinet hidden-object scene. Without the note from the 07 window zoom, the search is
 * blocked behind an input blocker and a tip. With the note, the 12-item task panel opens and a
 * tutorial step points at the shark item. Completing the search, now or on a later visit, raises
 * the door sprite and then shows the portal to the secret room.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Scene_08_cabinet_ho : HiddenObjectScene
{
#pragma warning disable 649
    /// <summary>
    /// Переход наверх дальше
    /// </summary>
    [SerializeField]
    private ActiveZone m_portalForward;

    /// <summary>
    /// Картинка двери, которая поднимается если собрать весь пазл
    /// </summary>
    [SerializeField]
    private Sprite m_layerDoor;

    /// <summary>
    /// Рыба, которАЯ ИСКАЛАСЬ В ХО!
    /// </summary>
    [SerializeField]
    private MouseResponder m_itemShark;
    [SerializeField]
    private CompositionSequence m_animDoor;
#pragma warning restore 649

    public override void Awake()
    {
        // Set before base.Awake; the 4 by 3 grid gives 12 slots, matching PrepareTaskList(12) in
        // Start.
        HiddenObjectPanel.SetDescriptionGrid(4, 3);
        base.Awake();
        // Leaving this scene returns the player to the cabinet location.
        m_returnLocationID = "08_cabinet";
        CreateLevelLink(m_portalForward, "09_secret_room", Cursor.Type.MoveUp);
        m_portalForward.Hide();
        m_animDoor.Stop();
    }

    public override void Start()
    {
        base.Start();

        // Without the note, the scene can be viewed but not played: the HO panel is hidden, the
        // blocker covers the scene and each click on it repeats the tip.
        if (!GameState.Has("07_zoom_window_ho_note_found"))
        {
            GenericPanel<InventoryPanel>.Show();
            GenericPanel<HiddenObjectPanel>.Hide();
            m_inputBlocker.Show();
            ShowTip("ho_on_visit_without_note");
            ShowTipOnClick(m_inputBlocker, "ho_on_visit_without_note");
        }
        else
        {
            GenericPanel<InventoryPanel>.Hide();
            GenericPanel<HiddenObjectPanel>.Show();
        }

        Screen.AddPageToJournal("map/map_07_08");

        HOState.ProgressTo(name, 1);

        List<string> descIds = new List<string>();

        // The description list is passed in empty, and the task list is stored right after it is
        // prepared.
        PrepareTaskList(12, descIds);
        StoreTaskList();

        if (GameState.Has("07_zoom_window_ho_note_found"))
        {
            AddTutorial();
        }

        // A completed search replays OnComplete on each visit, lifting the door and showing the
        // forward portal again.
        if (GameState.Has(name + SUFIX_COMPLETE))
            OnComplete();

        
    }

    public override void OnComplete()
    {
        GenericPanel<HiddenObjectPanel>.Hide();
        GenericPanel<InventoryPanel>.Show();
        PlaySound("08/08_cabinet_ho_open_gate_x264");
        // SetIfNot keeps this harmless on revisits, where the flag is already set.
        GameState.SetIfNot(name + SUFIX_COMPLETE, true);
        m_inputBlocker.Show();
        m_animDoor.Play();
        // The door sprite moves up 1000 units over 2.233 seconds; only at the end is input
        // unblocked and the forward portal shown.
        m_layerDoor.RunAction(Actions.Sequence.Create(
                        Actions.MoveBy.Create(2.233f, new Vector3(0, 1000, 0)),
                        Actions.CallFunc.Create(delegate
                        {
                            m_inputBlocker.Hide();
                            m_portalForward.Show();
                        })
                        )
                    );
        
    }

    void AddTutorial()
    {
        // Skips the step when the tutorial is already complete or no in-game panel exists; the
        // menu button is kept usable during the step.
        if (Tutorial2.isComplete)
            return;

        Tutorial2 tutorial = Tutorial2.instance;

        if (IngamePanel.instance == null)
            return;

        tutorial.availablesResponders.Add(IngamePanel.instance.menuButton);

        Vector2 itemPos = Vector2.zero;

        // Finds the task text equal to the localized shark name; with no match, itemPos stays at
        // zero.
        foreach (KeyValuePair<string, TextMesh> value in GenericPanel<HiddenObjectPanel>.instance.taskDescriptions)
        {
            if (value.Value.text == Localization.GetString("item_shark", "08_cabinet_ho"))
            {
                itemPos = value.Value.transform.position;
            }
        }

        Vector2 inventoryPos = new Vector2(1200, 685);
        // Pushes the arrow 50 units further along the line from the inventory point. Example: text
        // at (600, 285) gives a direction of (-600, -400), which normalizes to about (-0.83,
        // -0.55), so the arrow ends near (558, 257).
        Vector2 arrowNormalize = itemPos - inventoryPos;
        arrowNormalize.Normalize();
        itemPos += arrowNormalize * 50;

        Tutorial2Step step22 = new Tutorial2Step
        {
            number = 22,
            actionText = "08_ho_action",
            text = "08_ho",
            position = inventoryPos,
            arrows = new List<Vector2>
            {
                new Vector2(599, 229),
                itemPos,
            },
            scene = this,
            availableObjects = new HashSet<Tutorial2Step.TutorialActionObject>
                {
                    new Tutorial2Step.TutorialActionObject
                    {
                        alredyUsed = false,
                        displayAction = Tutorial2Step.DisplayAction.None,
                        stepAction = Tutorial2Step.StepAction.None,
                        element = m_itemShark,
                    },
                }
        };
        // A click on the shark is reported to the tutorial step handler.
        m_itemShark.onMouseClick += step22.OnElementAction;
        tutorial.RegisterTutorialStep(step22);


        tutorial.Start(this, false);
    }

    public override void OnLeave()
    {
        // Stores the complete flag when the global task has finished, before the base leave logic
        // runs.
        if (globalTask.complete)
        {
            GameState.SetIfNot(name + SUFIX_COMPLETE, true);
        }

        base.OnLeave();
    }

    public override Nullable<Vector2> GlobalHintCandidate()
    {
        Nullable<Vector2> candidate = base.GlobalHintCandidate();

        // Points the hint at the forward portal once it is shown and clickable.
        if (!candidate.HasValue && m_portalForward.visible && !m_portalForward.ignoreMouse)
        {
            candidate = m_portalForward.globalPos;
        }  
        return candidate;
    }
}
