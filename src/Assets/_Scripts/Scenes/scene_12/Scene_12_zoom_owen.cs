/*
 * Runs the zoomed furnace as a chain of apply-tool tasks. Each callback hides its own zone and
 * reveals the next: gloves or poker open it, the poker yields coal, the metal bar is heated, oil
 * transforms it, and a last poker use gives "12_mineral_second" and closes the scene. Each
 * callback branches on task.complete. The first pass plays an animation, may block input and may
 * set a GameState flag, while the completed branch rebuilds the end state at once. Rewards are
 * granted again only if the item is no longer held. Awake starts only the idle loop and leaves the
 * open animation stopped but visible.
 */
using UnityEngine;

public class Scene_12_zoom_owen : ZoomSceneWide
{
    #region Fields.

    public const string GS_OWEN_OPENED = "12_zoom_owne_opened";
    public const string GS_POKER_WAS_USED_FIRST = "12_zoom_owen_poker_was_used_1";
    /// <summary>
    /// The two poker flags are passed to Scene_11_zoom_alchemist_door.IsPokerMultiUsable as the
    /// last argument of the matching poker task.
    /// </summary>
    public const string GS_POKER_WAS_USED_SECOND = "12_zoom_owen_poker_was_used_2";

    [SerializeField] ActiveZone m_zoneApplyGloves;
    [SerializeField] ActiveZone m_zoneApplyMetalBar;
    [SerializeField] ActiveZone m_zoneApplyOil;
    [SerializeField] ActiveZone m_zoneApplyPoker;
    [SerializeField] ActiveZone m_zoneApplyPokerLast;
    [SerializeField] CompositionSequence m_animBlueMetal;
    [SerializeField] CompositionSequence m_animCoal;
    [SerializeField] CompositionSequence m_animIdle;
    [SerializeField] CompositionSequence m_animIdleCoal;
    [SerializeField] CompositionSequence m_animMetalIdle;
    [SerializeField] CompositionSequence m_animMetalIgnition;
    
    [SerializeField] CompositionSequence m_animOpen;
    [SerializeField] CompositionSequence m_animTransition;
    [SerializeField] CompositionSequence m_animOpenHook;

    #endregion

    public override void Awake()
    {
        base.Awake();

        m_zoneApplyMetalBar.Hide();
        m_zoneApplyOil.Hide();
        m_zoneApplyPoker.Hide();
        m_zoneApplyPokerLast.Hide();
        m_animBlueMetal.StopAndHide();
        m_animCoal.StopAndHide();
        m_animIdle.ShowAndPlay();
        m_animIdleCoal.StopAndHide();
        m_animMetalIdle.StopAndHide();
        m_animMetalIgnition.StopAndHide();
        // Stopped but not hidden, unlike m_animOpenHook, so the gloves' opening animation is the
        // one on screen before the furnace is opened.
        m_animOpen.Stop();
        m_animTransition.StopAndHide();
        m_animOpenHook.StopAndHide();
    }


    public override void Start()
    {
        base.Start();

        // Перемещение перчаток
        // Движение кочерги
        // Добавление куска угля
        // Добавление куска металла
        // Добавление жидкости
        // Движение кочерги
        // Добавление синего металла
        
        // Создания объекта - перчатки
        OpenOwnWithTool("12_gloves",m_animOpen,m_animOpenHook);

        // Создания объекта - кочерга
        OpenOwnWithTool("11_poker",m_animOpenHook,m_animOpen);
        
        // Перемещения кочерги
        AddApplyToolTask("11_poker", m_zoneApplyPoker,
            delegate(Task task) {
            m_zoneApplyPoker.Hide();
            // The metal bar zone is revealed in both branches, so the chain continues whether this
            // is the first use or a rebuild.
            m_zoneApplyMetalBar.Show();

            if (!task.complete)
            {
                isNeededVisit = true;
                GameState.Set(GS_POKER_WAS_USED_FIRST);
                GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);
                // Input stays blocked until the coal animation finishes; its onFinish hides the
                // blocker and grants "12_coal".
                m_inputBlocker.Show();
                var animPlayer = PlayAnimWithSound(m_animCoal, "12/12_owen_anim_coal", false);
                animPlayer.onFinish += delegate (CompositionSequence anim) {
                    // Null callback: receiving coal does not close the scene, since the metal bar
                    // and oil steps follow.
                    ToolFoundScreen.Show(Tools.Add("12_coal"), null);
                    isNeededVisit = false;
                    m_inputBlocker.Hide();
                    anim.Hide();
                    PlayAnimWithSound(m_animIdleCoal, "12/12_owen_anim_idle_coal", true);
                };
            }
            else
            {
                // Если поместили уголь, забрали его, поместили обратно - нужно вернуть исходное состояние очага.
                if(!Tools.Have("12_coal"))
                {
                    ToolFoundScreen.Show(Tools.Add("12_coal"),null);
                    isNeededVisit = false;
                    PlayAnimWithSound(m_animIdleCoal, "12/12_owen_anim_idle_coal", true);
                }
                else
                {
                    PlayAnimWithSound(m_animIdleCoal, "12/12_owen_anim_idle_coal", true);
                }
            }}
            , "12_zoom_owen_on_apply_pocker_zone_first"
            , Scene_11_zoom_alchemist_door.IsPokerMultiUsable(GS_POKER_WAS_USED_FIRST));

        // Перемещения металла
        AddApplyToolTask("14_metall_bar", m_zoneApplyMetalBar, delegate(Task task) {
            m_zoneApplyMetalBar.Hide();

            // Первое добавление
            if (!task.complete)
            {
                // Анимация на огне
                var animPlayer = PlayAnimWithSound(m_animMetalIgnition, "12/12_owen_anim_metal_ignition_plus", false);
                // Uses += so any handler attached by PlayAnimWithSound is kept.
                animPlayer.onFinish += delegate (CompositionSequence anim) {
                    // По окончании иницируем бесконечную анимацию
                    anim.Hide();
                    PlayAnimWithSound(m_animMetalIdle, "12/12_owen_anim_metal_idle", true);
                    // И появляется зона для жидкости, для перехода состояния
                    // Делается это для того, чтобы сохранить анимацию при неполучении жидкости
                };
                // Shown immediately, not in onFinish, so the oil step is available while the
                // ignition animation is still playing.
                m_zoneApplyOil.Show();
            }
            else
            {
                // Если таки получили металлическую палку, но при этом остановили ее анимацию
                PlayAnimWithSound(m_animMetalIdle, "12/12_owen_anim_metal_idle", true);
                m_zoneApplyOil.Show();
            }
        }, "12_zoom_owen_on_apply_metal_bar_zone", false);

        // Перемещения жидкости
        AddApplyToolTask("14_oil", m_zoneApplyOil, delegate(Task task) {
            m_zoneApplyOil.Hide();

            // Первое добавление
            if (!task.complete)
            {
                // The blocker is shown right after this animation starts and is released only in
                // its onFinish, which also stops the metal idle loop and shows the tip.
                var animPlayer = PlayAnimWithSound(m_animTransition, "12/12_owen_anim_transition", false);
                animPlayer.onFinish += delegate (CompositionSequence anim) {
                    // Вернули себе инпут
                    m_inputBlocker.Hide();
                    StopSound("12/12_owen_anim_metal_idle");
                    m_animMetalIdle.StopAndHide();
                    ShowTip("12_zoom_owen_after_metal_transformation");
                };

                m_inputBlocker.Show();
                // Появялется кочерга для последнего шага предметов
                m_zoneApplyPokerLast.Show();
            }
            else
            {
                // The completed branch calls Rewind with false and then true instead of playing
                // the transition; it skips the tip and input blocking and stops the metal idle
                // loop at once.
                m_animTransition.Rewind(false);
                m_animTransition.Rewind(true);
                StopSound("12/12_owen_anim_metal_idle");
                m_animMetalIdle.StopAndHide();
                m_zoneApplyPokerLast.Show();
            }
        }, "12_zoom_owen_on_apply_oil_zone", false);

        // Перемещение кочерги
        AddApplyToolTask("11_poker", m_zoneApplyPokerLast, delegate(Task task) {
            m_zoneApplyPokerLast.Hide();
            // Destroyed on every application, first or repeated, so the transition never remains
            // under the blue metal result.
            m_animTransition.Destroy();

            // Первое добавление
            if (!task.complete)
            {
                isNeededVisit = true;
                // Дропаем кочергу
                // Выводим анимацию синего металла
                // Выводим свисток с синим металлом
                GameState.Set(GS_POKER_WAS_USED_SECOND);
                // Drops the poker from the cursor before the blue metal animation, as in the first
                // poker step.
                GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);

                var animPlayer = PlayAnimWithSound(m_animBlueMetal, "12/12_owen_anim_blue_metal", false);
                animPlayer.onFinish += delegate (CompositionSequence anim) {
                    anim.Hide();
                    // The scene disables itself only after the found-tool screen calls back, so
                    // the player sees the reward first.
                    ToolFoundScreen.Show(Tools.Add("12_mineral_second"), delegate (ToolFoundScreen tfs) {
                        DisableAt(ZoomScene.DisablingTime);
                    });
                    isNeededVisit = false;
                };
            }
            else if(!Tools.Have("12_mineral_second"))
            {
                ToolFoundScreen.Show(Tools.Add("12_mineral_second"),delegate(ToolFoundScreen tfs) {
                    DisableAt(ZoomScene.DisablingTime);
                });
                isNeededVisit = false;
            }
            else
            {
                // При тыке в сцену, срабатывает еще и чтение мышкой, и оно определяет, что нужных кусков нет и тогда идет по очереди
                // Первый срабатывает первый такой таск
                // Чтобы этого избежать была добавлена проверка, что переключаемся на нужный кусок
                DisableAt(ZoomScene.DisablingTime);
            }
        },"12_zoom_owen_on_apply_pocker_zone_last", Scene_11_zoom_alchemist_door.IsPokerMultiUsable(GS_POKER_WAS_USED_SECOND));

    }

    /// <summary>
    /// Registers one apply task for toolName on the shared gloves zone. Called for both gloves and
    /// poker with the two opening animations swapped, so whichever tool is applied uses its own
    /// opening. The callback destroys the other opening and reveals the first poker zone.
    /// </summary>
    private void OpenOwnWithTool(string toolName, CompositionSequence toolAnim, CompositionSequence alternativeAnim)
    {
        AddApplyToolTask(toolName, m_zoneApplyGloves, delegate(Task task) {
            m_zoneApplyGloves.Hide();
            // Removes the opening that belongs to the other tool, so only the one matching the
            // applied tool remains.
            alternativeAnim.Destroy();

            // Первое добавление
            if (!task.complete)
            {
                // Set only on the first application; the completed branch relies on the task state
                // instead.
                GameState.Set(GS_OWEN_OPENED);
                // Выбрасываем перчатки
                GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);
                m_inputBlocker.Show();

                var animPlayer = PlayAnimWithSound(toolAnim, "12/12_owen_anim_open", false);
                animPlayer.onFinish += delegate (CompositionSequence anim) {
                    m_inputBlocker.Hide();
                    ShowTip("12_zoom_owen_after_opening");
                };
                m_zoneApplyPoker.Show();
            }
            else
            {
                // Show is needed because Awake hid m_animOpenHook; the two Rewind calls replace
                // playing the opening, with no input blocking or tip.
                toolAnim.Show();
                toolAnim.Rewind(false);
                toolAnim.Rewind(true);
                m_zoneApplyPoker.Show();
            }
        }, "12_zoom_owen_on_apply_gloves_zone", true);
    }
}
