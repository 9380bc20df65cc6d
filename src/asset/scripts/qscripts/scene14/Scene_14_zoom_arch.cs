/*
 * Drives a zoomed puzzle: the player turns two snake halves open, applies the 14_cap tool, turns
 * the halves closed again, and opens a book to take a recipe. Each step is a task whose callback
 * first shows the next zone. It then either plays the live action and records a GameState flag,
 * or, when the task is already complete, sets the end state at once. Composite tasks join the top
 * and bottom halves, so the next stage appears only when both halves are done. An input blocker
 * covers each live animation and is hidden by the animation's finish handler or by a timer.
 */
using UnityEngine;

public class Scene_14_zoom_arch : ZoomSceneTall
{
    #region Global states
    public const string GS_ELEMENT_TOP_OPENED = "14_zoom_arch_element_top_opened";
    public const string GS_ELEMENT_BOTTOM_OPENED = "14_zoom_arch_element_bottom_opened";
    public const string GS_ELEMENT_TOP_CLOSED = "14_zoom_arch_element_top_closed";
    public const string GS_ELEMENT_BOTTOM_CLOSED = "14_zoom_arch_element_bottom_closed";
    public const string GS_BOOK_OPENED = "14_zoom_arch_book_opened";
    #endregion Global states

    [SerializeField] private ActiveZone m_zoneApplyCap;
    [SerializeField] private ActiveZone m_zoneCloseBottomPartSnake;
    [SerializeField] private ActiveZone m_zoneCloseTopPartSnake;
    [SerializeField] private ActiveZone m_zoneOpenBook;
    [SerializeField] private ActiveZone m_zoneOpenBottomPartSnake;
    [SerializeField] private ActiveZone m_zoneOpenTopPartSnake;
    [SerializeField] private ActiveZone m_zoneTakeListSymbol;
    [SerializeField] private ActiveZone m_zoneTipOnBook;

    [SerializeField] private CompositionSequence m_animationOpenBookFirst;
    [SerializeField] private CompositionSequence m_animationOpenBookSecond;
    [SerializeField] private CompositionSequence m_animationApplyCap;

    [SerializeField] private Sprite m_layerBottomPartSnake;
    [SerializeField] private Sprite m_layerListSymbols;
    [SerializeField] private Sprite m_layerTopPartSnake;
    [SerializeField] private Sprite m_layerSnakePartBottomInAnimation;
    [SerializeField] private Sprite m_layerSnakePartTopInAnimation;

    /// <summary>
    /// Seconds a snake half takes to turn. It is also how long input stays blocked after both
    /// halves open, and the delay before the first book animation.
    /// </summary>
    private const float TIME_TO_ROTATE = 1f;
    /// <summary>
    /// Target angles: Rotate receives them, and the restored paths use 180 as the z of the
    /// turned-open rotation.
    /// </summary>
    private const float ROTATION_END = 180f;
    private const float ROTATION_START = 0f;

    public override void Awake()
    {
        base.Awake();
        // Only the two opening zones and the book tip zone stay visible at start; every later zone
        // is revealed by the step before it.
        m_animationApplyCap.Stop();
        m_animationOpenBookFirst.Stop();
        m_animationOpenBookSecond.StopAndHide();
        m_layerSnakePartBottomInAnimation.Hide();
        m_layerSnakePartTopInAnimation.Hide();
        m_zoneApplyCap.Hide();
        m_zoneCloseBottomPartSnake.Hide();
        m_zoneCloseTopPartSnake.Hide();
        m_zoneOpenBook.Hide();
        m_zoneTakeListSymbol.Hide();
    }

    public override void Start()
    {
        base.Start();
        ShowTipOnClick(m_zoneTipOnBook, "14_zoom_arch_on_click_book");

        // The opening zones also report raw clicks, so a click made with the cap before both
        // halves are open shows the early-cap tip. These handlers run alongside the trigger tasks
        // on the same zones.
        m_zoneOpenTopPartSnake.onMouseClick += OnEarlyCupApplyingHandler;
        m_zoneOpenBottomPartSnake.onMouseClick += OnEarlyCupApplyingHandler;

        Task topOpenTask = AddTriggerTask(m_zoneOpenTopPartSnake, delegate(Task task)
        {
            m_zoneOpenTopPartSnake.Hide();
            // complete is false when the player triggers the step now. When it is true the step is
            // already done, so the half gets its turned-open rotation directly instead of
            // animating.
            if (!task.complete)
            {
                GameState.Set(GS_ELEMENT_TOP_OPENED, true);
                m_layerTopPartSnake.Rotate(ROTATION_END, TIME_TO_ROTATE);
            }
            else
            {
                m_layerTopPartSnake.transform.rotation = new Quaternion(){z = ROTATION_END};
            }
        }, Cursor.Type.HandAnimated);

        Task bottomOpenTask = AddTriggerTask(m_zoneOpenBottomPartSnake, delegate(Task task)
        {
            m_zoneOpenBottomPartSnake.Hide();
            if (!task.complete)
            {
                GameState.Set(GS_ELEMENT_BOTTOM_OPENED, true);
                m_layerBottomPartSnake.Rotate(ROTATION_END, TIME_TO_ROTATE);
            }
            else
            {
                m_layerBottomPartSnake.transform.rotation = new Quaternion(){z = ROTATION_END};
            }
        }, Cursor.Type.HandAnimated);

        // The composite's name is the two task names joined. Its callback runs once both halves
        // are open, reveals the cap zone and hides the book tip zone.
        MakeCompositeTask(topOpenTask.name + bottomOpenTask.name, 
            new []{topOpenTask, bottomOpenTask}).onComplete = delegate(Task task)
        {
            m_zoneApplyCap.Show();
            if (!task.complete)
            {
                // Blocks input for TIME_TO_ROTATE (1 second), so the player can't act while the
                // halves are still turning.
                m_inputBlocker.Show();
                AddTimer(TIME_TO_ROTATE, timer => m_inputBlocker.Hide());
            }
            m_zoneTipOnBook.Hide();
        };

        // The cap zone is shown only after both halves are open, and applying 14_cap reveals both
        // close zones.
        AddApplyToolTask("14_cap", m_zoneApplyCap, delegate(Task task)
            {
                m_zoneApplyCap.Hide();
                m_zoneCloseTopPartSnake.Show();
                m_zoneCloseBottomPartSnake.Show();
                if (!task.complete)
                {
                    // With destroysOnEnd set, the cap animation removes itself when it ends; the
                    // already-complete path destroys it directly instead.
                    m_animationApplyCap.destroysOnEnd = true;
                    m_inputBlocker.Show();
                    PlayAnimWithSound(m_animationApplyCap, "14/14_zoom_arch_symbol_insert").onFinish += anim => m_inputBlocker.Hide();
                }
                else
                {
                    m_animationApplyCap.Destroy();
                }
            }, "14_zoom_arch_on_click_book");

        Task topCloseTask = AddTriggerTask(m_zoneCloseTopPartSnake, delegate(Task task)
        {
            m_zoneCloseTopPartSnake.Hide();
            if (!task.complete)
            {
                GameState.Set(GS_ELEMENT_TOP_CLOSED, true);
                m_layerTopPartSnake.Rotate(ROTATION_START, TIME_TO_ROTATE);
            }
            else
            {
                m_layerTopPartSnake.transform.rotation = new Quaternion();
            }
        }, Cursor.Type.HandAnimated);

        Task bottomCloseTask = AddTriggerTask(m_zoneCloseBottomPartSnake, delegate(Task task)
        {
            m_zoneCloseBottomPartSnake.Hide();
            if (!task.complete)
            {
                GameState.Set(GS_ELEMENT_BOTTOM_CLOSED, true);
                m_layerBottomPartSnake.Rotate(ROTATION_START, TIME_TO_ROTATE);
            }
            else
            {
                m_layerBottomPartSnake.transform.rotation = new Quaternion();
            }
        }, Cursor.Type.HandAnimated);

        // Runs once both halves are closed again and reveals the open-book zone.
        MakeCompositeTask(bottomCloseTask.name + topCloseTask.name
            , new []{topCloseTask, bottomCloseTask}).onComplete += delegate(Task task)
        {
            m_zoneOpenBook.Show();
            if (!task.complete)
            {
                m_inputBlocker.Show();
                // Waits TIME_TO_ROTATE so the closing turn finishes before the rotating layers are
                // swapped for the layers used by the book animation.
                AddTimer(TIME_TO_ROTATE, timer =>
                    {
                        m_layerBottomPartSnake.Hide();
                        m_layerTopPartSnake.Hide();
                        m_layerSnakePartBottomInAnimation.Show();
                        m_layerSnakePartTopInAnimation.Show();
                        PlayAnimWithSound(m_animationOpenBookFirst, "14/14_zoom_arch_book_open")
                            .onFinish = anim =>
                            {
                                m_inputBlocker.Hide();
                                ShowTip("14_zoom_arch_on_cup_fixed");
                            };
                    });
            }
            else
            {
                // The already-complete path makes the same layer swap immediately and rewinds the
                // first book animation instead of playing it with sound.
                m_layerBottomPartSnake.Hide();
                m_layerTopPartSnake.Hide();
                m_layerSnakePartBottomInAnimation.Show();
                m_layerSnakePartTopInAnimation.Show();
                m_animationOpenBookFirst.Rewind();
                m_animationOpenBookFirst.Rewind(true);
            }
        };

        AddTriggerTask(m_zoneOpenBook, delegate(Task task)
        {
            m_zoneOpenBook.Hide();
            m_zoneTakeListSymbol.Show();
            // The first book animation is destroyed before the second is used, in both paths.
            m_animationOpenBookFirst.Destroy();
            if (!task.complete)
            {
                GameState.Set(GS_BOOK_OPENED, true);
                m_inputBlocker.Show();
                PlayAnimWithSound(m_animationOpenBookSecond, "14/14_zoom_arch_book_open_2")
                    .onFinish += anim =>
                        {
                            ShowTip("14_zoom_arch_after_book_opened");
                            m_inputBlocker.Hide();
                        };
            }
            else
            {
                // Shows and starts the second animation, then calls Rewind(true) on it, without
                // the sound or the tip of the live path.
                m_animationOpenBookSecond.ShowAndPlay();
                m_animationOpenBookSecond.Rewind(true);
            }
        }, Cursor.Type.HandAnimated);

        // The recipe zone appears only after the book opens. The journal page is added only when
        // 14_recipe is found now, and OnToolFoundFinish then disables the scene.
        AddFindToolTask("14_recipe", m_layerListSymbols.gameObject, m_zoneTakeListSymbol, delegate(Task task)
        {
            if (!task.complete)
            {
                Screen.AddPageToJournal("chapter_02/14_zoom_arch_note");
            }
        });
    }

    protected override void OnToolFoundFinish(Tool tool)
    {
        base.OnToolFoundFinish(tool);
        // Finding any tool in this scene schedules the scene to disable after DisablingTime.
        DisableAt(DisablingTime);
    }

    protected override void FirstVisit(Scene scene)
    {
        base.FirstVisit(scene);
        ShowTip("14_zoom_arch_on_first_visit");
    }

    /// <summary>
    /// Shows tip if player tries to fix earlier than all parts of snake is done.
    /// </summary>
    private void OnEarlyCupApplyingHandler(MouseResponder resp)
    {
        // Checks the active inventory tool by name. If no tool is active, nothing happens.
        if (InventoryPanel.instance.activeTool != null &&
            InventoryPanel.instance.activeTool.name == "14_cap")
        {
            ShowTip("14_zoom_arch_on_early_cup_applying");
        }
    }
}
