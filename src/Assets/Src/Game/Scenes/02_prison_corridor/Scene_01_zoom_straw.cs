/*
 * Zoom view where three straw zones are cleared one after another to reveal a find-tool zone for
 * 01_piece_of_bottle. Awake hides every zone except the first straw. Each trigger callback hides
 * its zone and sprite, adds 1 to a GameState counter and shows the next zone, giving the chain
 * straw1, straw2, straw3, bottle. Finding the tool closes the zoom through OnToolFoundFinish, and
 * a tutorial step is attached to all four zones.
 */
using System;
using UnityEngine;

public class Scene_01_zoom_straw : ZoomSceneRound
{
    public const string GS_REMOVED_STRAW = "01_zoom_straw_removed_straw";
    public const float GS_REMOVED_STRAW_DEFAULT_VALUE = 0f;
    /// <summary>
    /// After all three straw callbacks run once from the reset in Start, the counter reaches this
    /// value: 0 + 1 + 1 + 1 = 3.
    /// </summary>
    public const float GS_REMOVED_STRAW_MAX_VALUE = 3f;
    private const float REMOVED_STRAW_ATOMIC_VALUE = 1f;

    [SerializeField]
    private ActiveZone m_zoneRemoveStraw1;
    [SerializeField]
    private ActiveZone m_zoneRemoveStraw2;
    [SerializeField]
    private ActiveZone m_zoneRemoveStraw3;
    [SerializeField]
    private ActiveZone m_zoneFindPieceOfBottle;
    [SerializeField]
    private ActiveZone m_zoneFindStone;
    [SerializeField]
    private Sprite m_layerPieceOfBottle;

    public override void Awake()
    {
        base.Awake();

        m_zoneFindPieceOfBottle.Hide();
        m_zoneRemoveStraw2.Hide();
        m_zoneRemoveStraw3.Hide();
    }

    public override void Start()
    {
        base.Start();

        // The counter is reset to 0 on each Start and then rises by 1 for each trigger callback
        // that runs.
        GameState.Set(GS_REMOVED_STRAW, GS_REMOVED_STRAW_DEFAULT_VALUE);
        AddTutorial();
        AddTriggerForStraw(m_zoneRemoveStraw1, m_zoneRemoveStraw2);
        AddTriggerForStraw(m_zoneRemoveStraw2, m_zoneRemoveStraw3);
        AddTriggerForStraw(m_zoneRemoveStraw3, m_zoneFindPieceOfBottle);
        AddFindToolTask("01_piece_of_bottle", m_layerPieceOfBottle.gameObject, m_zoneFindPieceOfBottle);
    }

    protected override void OnToolFoundFinish(Tool tool)
    {
        base.OnToolFoundFinish(tool);

        // Closes the zoom after the standard delay once the found-tool screen finishes, whatever
        // tool was found.
        DisableAt(ZoomScene.DisablingTime);
    }

    private void AddTriggerForStraw(ActiveZone trigger, ActiveZone nextToShow)
    {
        AddTriggerTask(trigger, delegate(Task task)
        {
            // The callback also handles task.complete being true. In that case only the sound is
            // skipped; hiding and revealing still happen, so the zone chain ends in the same
            // state.
            if (!task.complete)
            {
                PlaySound("01/01_zoom_straw_eliminating_hay_x264");
            }

            // Each straw zone must carry its straw Sprite on itself or a child, and
            // GetComponentInChildren returns the first one found.
            var otherSprite = trigger.GetComponentInChildren<Sprite>();
            otherSprite.Hide();

            trigger.Hide();

            GameState.Set(GS_REMOVED_STRAW, REMOVED_STRAW_ATOMIC_VALUE + (float)GameState.Get(GS_REMOVED_STRAW));
            nextToShow.Show();
        }, Cursor.Type.HandAnimated);
    }

    private void AddTutorial()
    {
        // Skips the tutorial when it is already complete or when there is no IngamePanel, whose
        // menu button is registered below.
        if (Tutorial2.isComplete) return;
        var tutorial = Tutorial2.instance;
        if (IngamePanel.instance == null) return;

        tutorial.availablesResponders.Add(IngamePanel.instance.menuButton);
        tutorial.availablesResponders.Add(GenericPanel<InventoryPanel>.instance.btnInventoryLocked);
        tutorial.availablesResponders.Add(GenericPanel<InventoryPanel>.instance.btnInventoryUnlocked);

        Tutorial2Step step1;
        step1 = new Tutorial2Step
        {
            number = 1,
            actionText = "01_trigger_action",
            text = "01_trigger",
            position = new Vector2(1341.0f, 405.0f),
            arrows = new System.Collections.Generic.List<Vector2>{ new Vector2(908.0f, 708.0f) },
            availableObjects = new System.Collections.Generic.HashSet<Tutorial2Step.TutorialActionObject> {
                new Tutorial2Step.TutorialActionObject{
                    alredyUsed = false,
                    displayAction = Tutorial2Step.DisplayAction.None,
                    stepAction = Tutorial2Step.StepAction.None,
                    element = m_zoneRemoveStraw1
                },
                new Tutorial2Step.TutorialActionObject{
                    alredyUsed = false,
                    displayAction = Tutorial2Step.DisplayAction.None,
                    stepAction = Tutorial2Step.StepAction.None,
                    element = m_zoneRemoveStraw2
                },
                new Tutorial2Step.TutorialActionObject{
                    alredyUsed = false,
                    displayAction = Tutorial2Step.DisplayAction.None,
                    stepAction = Tutorial2Step.StepAction.None,
                    element = m_zoneRemoveStraw3
                },
                new Tutorial2Step.TutorialActionObject{
                    alredyUsed = false,
                    displayAction = Tutorial2Step.DisplayAction.None,
                    stepAction = Tutorial2Step.StepAction.None,
                    element = m_zoneFindPieceOfBottle
                }
            },
            scene = this,
        };

        // Every zone listed in availableObjects forwards its click to step1.OnElementAction, so
        // clicking any of the four reports to the step.
        m_zoneRemoveStraw1.onMouseClick += step1.OnElementAction;
        m_zoneRemoveStraw2.onMouseClick += step1.OnElementAction;
        m_zoneRemoveStraw3.onMouseClick += step1.OnElementAction;
        m_zoneFindPieceOfBottle.onMouseClick += step1.OnElementAction;
        tutorial.RegisterTutorialStep(step1);
        tutorial.Start(this);
    }
}
