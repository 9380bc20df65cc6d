/*
 * Runs the zoomed crusher puzzle. Once both "11_cogwheel_1" and "12_cogwheel_2" have been used,
 * the engine zone toggles the mechanism between a disabled loop and a working-empty loop, and the
 * two mineral jars can be loaded. Loading a jar clears the visible loop's cyclic flag so it
 * finishes its pass, then chains onFinish handlers (disabled, start, apply, or work-empty, apply)
 * into ApplyMineralGreen or ApplyMineralBlue. Those show the sand and resume the working loop.
 * DoUpdate polls the inventory each frame for dust zones and apply-zone order. GS_ENGINE_MOVED
 * carries the mechanism state across visits and is restored at the end of Start, after every
 * handler is wired.
 */
using System;

using UnityEngine;

public class Scene_12_zoom_crusher : ZoomSceneWide
{
    #region Fields.

    /// <summary>
    /// GameState key holding whether the mechanism is in its working state; read back through
    /// IsEngineMoved.
    /// </summary>
    public const string GS_ENGINE_MOVED = "12_zoom_crusher_engine_moved";

    [SerializeField] ActiveZone m_zoneApplyMineral1;
    [SerializeField] ActiveZone m_zoneApplyMineral2;
    [SerializeField] ActiveZone m_zoneFindDustBlocker;
    [SerializeField] ActiveZone m_zoneFindDust1;
    [SerializeField] ActiveZone m_zoneFindDust2;
    [SerializeField] ActiveZone m_zoneFindGear;
    [SerializeField] ActiveZone m_zoneMoveEngine;
    [SerializeField] ActiveZone m_zoneTipNoactiveCrusher;
    [SerializeField] CompositionSequence m_animApplyMineralBlue;
    [SerializeField] CompositionSequence m_animApplyMineralGreen;
    [SerializeField] CompositionSequence m_animMechanismDisabled;
    [SerializeField] CompositionSequence m_animMechanismStart;
    [SerializeField] CompositionSequence m_animMechanismStop;
    [SerializeField] CompositionSequence m_animMechanismWorkEmpty;

    [SerializeField] Sprite m_layerBlueSand;
    [SerializeField] Sprite m_layerGear;
    [SerializeField] Sprite m_layerGreenSand;

    #endregion

    #region GameScene implementation.

    public override void Awake()
    {
        base.Awake();
        m_animApplyMineralBlue.StopAndHide();
        m_animApplyMineralGreen.StopAndHide();
        // Only stopped, not hidden, so the disabled mechanism stays on screen as a still frame
        // until Start plays it or swaps it out.
        m_animMechanismDisabled.Stop();
        m_animMechanismStart.StopAndHide();
        m_animMechanismStop.StopAndHide();
        m_animMechanismWorkEmpty.StopAndHide();

        m_layerGreenSand.Hide();
        m_layerBlueSand.Hide();

        m_zoneApplyMineral1.Hide();
        m_zoneApplyMineral2.Hide();
        m_zoneMoveEngine.Hide();
        m_zoneFindDust1.Hide();
        m_zoneFindDust2.Hide();

    }

    /// <summary>
    /// Assigns onFinish with =, replacing any earlier handler on the blue apply animation. The
    /// working loop's sound starts at once, alongside the apply sound, while its animation is shown
    /// only when the apply animation ends. The input blocker shown by the apply task is released
    /// only here, in onFinish.
    /// </summary>
    private void ApplyMineralBlue()
    {
        m_animApplyMineralBlue.onFinish = delegate(CompositionSequence blue) {
            StopSound("12/12_zoom_crusher_anim_apply_mineral_blue");
            blue.Hide();
            m_layerBlueSand.Show();
            m_animMechanismDisabled.cyclic = true;
            m_inputBlocker.Hide();
            m_animMechanismWorkEmpty.cyclic = true;
            m_animMechanismWorkEmpty.ShowAndPlay();
        };
        m_animApplyMineralBlue.ShowAndPlay();
        PlaySound("12/12_zoom_crusher_anim_apply_mineral_blue", false);
        PlaySound("12/12_zoom_crusher_anim_mechanism_work_empty", true);
    }

    /// <summary>
    /// Mirror of ApplyMineralBlue for the first jar: it ends with the green sand shown, input
    /// unblocked and the working-empty animation looping.
    /// </summary>
    private void ApplyMineralGreen()
    {
        m_animApplyMineralGreen.onFinish = delegate(CompositionSequence green) {
            StopSound("12/12_zoom_crusher_anim_apply_mineral_green");
            green.Hide();
            m_layerGreenSand.Show();
            m_animMechanismDisabled.cyclic = true;
            m_inputBlocker.Hide();
            m_animMechanismWorkEmpty.cyclic = true;
            m_animMechanismWorkEmpty.ShowAndPlay();
        };
        m_animApplyMineralGreen.ShowAndPlay();
        PlaySound("12/12_zoom_crusher_anim_apply_mineral_green", false);
        PlaySound("12/12_zoom_crusher_anim_mechanism_work_empty", true);
    }

    public override void Start()
    {
        base.Start();

        isNeededVisit = false;
        // Начальное состояние
        if (Tools.AlreadyBeenUsed("11_cogwheel_1") && Tools.AlreadyBeenUsed("12_cogwheel_2"))
        {
            // Reached only with both cogwheels used; without them the apply and engine zones stay
            // hidden from Awake, and clicking the mechanism gives the inactive tip instead.
            m_animMechanismDisabled.Play();
            PlaySound("12/12_zoom_crusher_anim_mechanism_disabled", true);
            m_zoneMoveEngine.Show();

            m_zoneApplyMineral1.Show();
            m_zoneApplyMineral2.Show();

            // подсказку "не заработает, нужно вставить шестерни"
            // не должно быть видно если в дробилке все 3 шестерни
            m_zoneTipNoactiveCrusher.Hide();
        }
        else
        {
            // говорим, что не заработает без шестеренок
            ShowTipOnClick(m_zoneTipNoactiveCrusher,"12_zoom_crusher_on_click_noactive");
        }

        // Null callback: finding the gear only adds it to the inventory, with no scene change.
        AddFindToolTask("12_cogwheel_2", m_layerGear.gameObject, m_zoneFindGear
            , null);


        // Добавление первой или второй баночки
        String mineralTipName = String.Empty;
        // Подсказку "Первым делом нужно завести механизм" показываем только при добавлении первого мелкого песка
        if (Tools.AlreadyBeenUsed("12_mineral_firsr") || Tools.AlreadyBeenUsed("12_mineral_second"))
        {
            // The tip is chosen once when Start runs, and both apply tasks share it. Loading one
            // jar during this visit therefore does not switch the other jar's tip until Start runs
            // again.
            mineralTipName = "12_zoom_crusher_on_click_if_one_mineral_alredy_applyed";
        }
        else
        {
            mineralTipName = "12_zoom_crusher_on_apply_mineral_zone";
        }

        AddApplyToolTask("12_mineral_firsr", m_zoneApplyMineral1
            , delegate(Task task) {
            m_zoneApplyMineral1.Hide();
            m_zoneFindDust1.Show();

            // Первоначальное добавление
            if (!task.complete)
            {
                // Recorded as working because every path below ends with the working-empty loop
                // playing.
                GameState.Set(GS_ENGINE_MOVED,true);
                // Blocks input through the whole animation chain until ApplyMineralGreen's
                // onFinish hides it.
                m_inputBlocker.Show();
                // Если механизм был выключен - включаем
                if(!m_animMechanismWorkEmpty.visible)
                {
                    // Not invoked directly. Setting cyclic to false below lets the looping
                    // disabled animation finish its current pass, which fires this handler; the
                    // start animation then plays once and hands off to ApplyMineralGreen.
                    m_animMechanismDisabled.onFinish = delegate(CompositionSequence anim)
                    {
                        StopSound("12/12_zoom_crusher_anim_mechanism_disabled");
                        anim.Hide();
                        m_animMechanismStart.onFinish = delegate(CompositionSequence animStart)
                        {
                            StopSound("12/12_zoom_crusher_anim_mechanism_start");
                            animStart.Hide();
                            ApplyMineralGreen();
                        };
                        m_animMechanismStart.ShowAndPlay();
                        PlaySound("12/12_zoom_crusher_anim_mechanism_start", false);
                    };
                    m_animMechanismDisabled.cyclic = false;
                }
                else
                {
                    // Mechanism already working: its loop ends after the current pass and goes
                    // straight to the green apply animation, skipping the start animation.
                    m_animMechanismWorkEmpty.onFinish = delegate(CompositionSequence anim){
                        StopSound("12/12_zoom_crusher_anim_mechanism_work_empty");
                        anim.Hide();
                        ApplyMineralGreen();
                    };
                    m_animMechanismWorkEmpty.cyclic = false;
                }
            }
            // Если нужно посетить чтобы забрать пыль
            else
            {
                // Completed task on a new visit: the green sand is shown again so its dust can
                // still be picked up via m_zoneFindDust1.
                m_layerGreenSand.Show();
            }
        }, mineralTipName , false);

        // The found item is the green sand sprite's GameObject, made visible only by
        // ApplyMineralGreen or by the completed branch above.
        AddFindToolTask("12_mineral_dust_first", m_layerGreenSand.gameObject, m_zoneFindDust1
            , null );

        // Same chain as the first jar, but for the second jar; it ends in ApplyMineralBlue and the
        // blue sand.
        AddApplyToolTask("12_mineral_second", m_zoneApplyMineral2
            , delegate(Task task) {
            m_zoneApplyMineral2.Hide();
            m_zoneFindDust2.Show();

            // Первоначальное добавление
            if (!task.complete)
            {
                GameState.Set(GS_ENGINE_MOVED,true);
                m_inputBlocker.Show();
                // Если механизм был выключен - включаем
                if(!m_animMechanismWorkEmpty.visible)
                {
                    m_animMechanismDisabled.onFinish = delegate(CompositionSequence anim)
                    {
                        StopSound("12/12_zoom_crusher_anim_mechanism_disabled");
                        anim.Hide();
                        m_animMechanismStart.onFinish = delegate(CompositionSequence animStart)
                        {
                            StopSound("12/12_zoom_crusher_anim_mechanism_start");
                            animStart.Hide();
                            ApplyMineralBlue();
                        };
                        m_animMechanismStart.ShowAndPlay();
                        PlaySound("12/12_zoom_crusher_anim_mechanism_start", false);
                    };
                    m_animMechanismDisabled.cyclic = false;
                }
                else
                {
                    m_animMechanismWorkEmpty.onFinish = delegate(CompositionSequence anim){
                        StopSound("12/12_zoom_crusher_anim_mechanism_work_empty");
                        anim.Hide();
                        ApplyMineralBlue();
                    };
                    m_animMechanismWorkEmpty.cyclic = false;
                }
                
            }
            // Если нужно посетить чтобы забрать пыль
            else
            {
                m_layerBlueSand.Show();
            }
        }, mineralTipName , false);

        AddFindToolTask("12_mineral_dust_second", m_layerBlueSand.gameObject, m_zoneFindDust2
            , null );

        m_zoneMoveEngine.cursor = Cursor.Type.HandAnimated;
        m_zoneMoveEngine.onMouseClick += delegate(MouseResponder responder )
        {
            // двигаем шестеренки в ту или иную сторону
            // переключаем анимации
            m_zoneMoveEngine.Hide();
            // Stores the target state. If the working loop is visible now, the mechanism is being
            // stopped, so false is saved; otherwise true.
            GameState.Set(GS_ENGINE_MOVED,!m_animMechanismWorkEmpty.visible);

            if(m_animMechanismWorkEmpty.visible)
            {
                m_animMechanismWorkEmpty.onFinish = delegate(CompositionSequence anim) {
                    StopSound("12/12_zoom_crusher_anim_mechanism_work_empty");
                    // cyclic is restored to true after the stop so the working loop repeats the
                    // next time it is shown.
                    anim.StopAndHide();
                    anim.cyclic = true;

                    m_animMechanismStop.onFinish = delegate(CompositionSequence stop) {
                        StopSound("12/12_zoom_crusher_anim_mechanism_stop");
                        stop.StopAndHide();
                        m_animMechanismDisabled.ShowAndPlay();
                        PlaySound("12/12_zoom_crusher_anim_mechanism_disabled", true);
                        m_zoneMoveEngine.Show();
                    };
                    m_animMechanismStop.ShowAndPlay();
                    PlaySound("12/12_zoom_crusher_anim_mechanism_stop", false);
                };
                m_animMechanismWorkEmpty.cyclic = false;
            }   
            else
            {
                // Stopping path in reverse: the disabled loop ends its pass, the start animation
                // plays once, then the working loop resumes with its looping sound and the zone
                // reappears.
                m_animMechanismDisabled.onFinish = delegate(CompositionSequence anim) {
                    StopSound("12/12_zoom_crusher_anim_mechanism_disabled");
                    anim.StopAndHide();
                    anim.cyclic = true;

                    m_animMechanismStart.onFinish = delegate(CompositionSequence start) {
                        StopSound("12/12_zoom_crusher_anim_mechanism_start");
                        start.Hide();
                        m_animMechanismWorkEmpty.ShowAndPlay();
                        m_zoneMoveEngine.Show();
                        PlaySound("12/12_zoom_crusher_anim_mechanism_work_empty", true);
                    };
                    m_animMechanismStart.ShowAndPlay();
                    PlaySound("12/12_zoom_crusher_anim_mechanism_start", false);
                };
                m_animMechanismDisabled.cyclic = false;
            }
        };


        // Подсказка при клике на пыль, когда механизм работает
        ShowTipOnClick(m_zoneFindDustBlocker,"12_zoom_crusher_on_working_crusher_click");

        // Переключение в первое состояние в соответствии с настройками
        if (Tools.AlreadyBeenUsed("11_cogwheel_1") && Tools.AlreadyBeenUsed("12_cogwheel_2"))
        {
            // Restores the saved state. Example: a player who started the engine and left returns
            // with GS_ENGINE_MOVED true, so the else branch shows the working loop at once,
            // without the start animation.
            if(!IsEngineMoved)
            {
                StopSound("12/12_zoom_crusher_anim_mechanism_work_empty");
                m_animMechanismWorkEmpty.StopAndHide();
                m_animMechanismWorkEmpty.cyclic = true;
                m_animMechanismDisabled.ShowAndPlay();
                PlaySound("12/12_zoom_crusher_anim_mechanism_disabled", true);

                m_animMechanismStop.StopAndHide();
                StopSound("12/12_zoom_crusher_anim_mechanism_stop");
                m_animMechanismDisabled.ShowAndPlay();
            }
            else
            {
                StopSound("12/12_zoom_crusher_anim_mechanism_disabled");
                m_animMechanismDisabled.StopAndHide();
                m_animMechanismDisabled.cyclic = true;
                m_animMechanismStart.Hide();
                m_animMechanismWorkEmpty.ShowAndPlay();
                PlaySound("12/12_zoom_crusher_anim_mechanism_work_empty", true);
            }
        }
    }

    public override void OnBecameTop()
    {
        base.OnBecameTop();

        // Both dust items held means nothing is left to do here, so the scene closes when it
        // becomes the top scene again.
        if ( Tools.Have("12_mineral_dust_second") &&
            Tools.Have("12_mineral_dust_first"))
        {
            // если забрали обе пыли
            DisableAt(ZoomScene.DisablingTime);
        }
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);

        // The first jar is loaded but its dust not yet taken. The dust zone stays enabled, and the
        // blocker over it is visible whenever the working, stop or start animation is visible, so
        // dust can only be taken once the mechanism is in its disabled state.
        if(Tools.AlreadyBeenUsed("12_mineral_firsr") &&
            !Tools.Have("12_mineral_dust_first"))
        {
            m_zoneFindDust1.Show();
            m_zoneFindDustBlocker.visible = m_animMechanismWorkEmpty.visible||
                                                        m_animMechanismStop.visible||
                                                        m_animMechanismStart.visible;
        }
        else
        {
            m_zoneFindDustBlocker.Hide();
            m_zoneFindDust1.Hide();
        }
        // If only the second dust is pending, the first block has already hidden the blocker, and
        // this block recomputes it. The blocker's final value therefore still follows the
        // mechanism animations.
        if(Tools.AlreadyBeenUsed("12_mineral_second") &&
            !Tools.Have("12_mineral_dust_second"))
        {
            m_zoneFindDust2.Show();
            m_zoneFindDustBlocker.visible = m_animMechanismWorkEmpty.visible||
                                                        m_animMechanismStop.visible||
                                                        m_animMechanismStart.visible;
        }
        else
        {
            m_zoneFindDust2.Hide();
        }

        // зона с надписью для текущего инструмента
        // Если у нас нет ни одной баночки - значит по умолчанию зона с надписью для первой
        // Если у нас одна баночка то показываем ту надпись которая нужна для загрузки другой
        // Если используются обе тогда у нас механизм не в пустом состоянии
        if (GenericPanel<InventoryPanel>.instance.activeTool != null)
        {
            // The zone for the held jar gets z -501 and the other gets -500, so their order along
            // z flips with the active tool. With no active tool, or some other tool, the previous
            // values are kept.
            if(GenericPanel<InventoryPanel>.instance.activeTool.name == "12_mineral_firsr")
            {
                m_zoneApplyMineral1.z = -501;
                m_zoneApplyMineral2.z = -500;
            }
            else if(GenericPanel<InventoryPanel>.instance.activeTool.name == "12_mineral_second")
            {
                m_zoneApplyMineral1.z = -500;
                m_zoneApplyMineral2.z = -501;
            }
        }
    }

    #endregion

    #region Gameplay.

    /// <summary>
    /// Defaults to false when the key was never set, for example before the engine was toggled or a
    /// jar was loaded.
    /// </summary>
    public static bool IsEngineMoved
    {
        get { return (bool) GameState.Get(GS_ENGINE_MOVED, false); }
    }

    #endregion

    #region Visit procecced.

    protected override void Revisit(Scene scene)
    {
        base.Revisit(scene);
        // Если все три шестереньки установленыы
        if (Tools.AlreadyBeenUsed("11_cogwheel_1") && Tools.AlreadyBeenUsed("12_cogwheel_2"))
        {
            ShowTip("12_zoom_crusher_on_visit_active");
        }
    }

    public override Nullable<Vector2> GlobalHintCandidate()
    {
        Nullable<Vector2> candidate = base.GlobalHintCandidate();
        // если не взяли мин1 и мин2 то подскаываем с собирать мин 1 или 2
        if (candidate == m_zoneFindDust1.globalPos
         || candidate == m_zoneFindDust2.globalPos)
        {
            // двинули рычаг - значит значит подсказываем где щелкнуть по машине
            if (IsEngineMoved)
            {
                // The dust zones sit under m_zoneFindDustBlocker while the working loop is
                // visible, so in the working state the hint points to the engine zone instead. A
                // null candidate never equals either position and passes through unchanged.
                candidate = m_zoneMoveEngine.globalPos;
            }
        }
        return candidate;
    }

    #endregion
}
