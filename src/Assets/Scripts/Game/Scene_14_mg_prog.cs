/*
 * Runs a programming minigame: arrows dragged from two slide-out panels into numbered slots form a
 * program, and on start a sprite walks a 5 by 11 grid, taking each move from the slot whose index
 * equals its current column. Start wires the controls only after both inventory elements are
 * applied, which also reveals arrow buttons 2 and 3. DoUpdate calls MoveAll every frame, which
 * steps the sprite through waypoints built by TransfopmNapr and sends an enemy along a fixed route
 * once the sprite reaches row 2. Reaching cell [1,10] wins; touching the enemy loses and calls
 * Reset.
 */
using UnityEngine;

public class Scene_14_mg_prog : MinigameScene
{
    /// <summary>
    /// Palette of arrow buttons; each carries a button_napr whose direction is copied onto every
    /// clone dragged from it. Entries 2 and 3 stay hidden until their inventory elements are
    /// applied.
    /// </summary>
    [SerializeField]
    private Sprite[] m_bt_napr;

    /// <summary>
    /// One entry per slot in m_panel_napr, at the slot's panel_cell index; null means the slot is
    /// empty. During play the entry read is the one at the player's column, so slot i programs the
    /// move made from column i.
    /// </summary>
    [SerializeField]
    private System.Collections.Generic.List<Sprite> m_listOfDirections;

    /// <summary>
    /// Drop targets for dragged arrows; SetIndexPanelCell gives zone i index i, tying it to
    /// m_listOfDirections[i].
    /// </summary>
    [SerializeField]
    private ActiveZone[] m_panel_napr;

    [SerializeField]
    private Button m_bt_restart;

    [SerializeField]
    private Button m_bt_start;

    [SerializeField]
    private Sprite m_player;

    [SerializeField]
    private Sprite m_evil_spirit;

    [SerializeField]
    private Button m_pause;

    /// <summary>
    /// The five row arrays are copied into m_pole_cells by CreateMatrix and then set to null, so
    /// after Awake only the matrix holds the cells.
    /// </summary>
    [SerializeField]
    private ActiveZone[] m_pole_cells_1;

    [SerializeField]
    private ActiveZone[] m_pole_cells_2;

    [SerializeField]
    private ActiveZone[] m_pole_cells_3;

    [SerializeField]
    private ActiveZone[] m_pole_cells_4;

    [SerializeField]
    private ActiveZone[] m_pole_cells_5;

    /// <summary>
    /// Grid indexed [row, column]; row 0 is where the player is put back on reset and where a Down
    /// move ends, and [1,10] is the winning cell.
    /// </summary>
    private ActiveZone[,] m_pole_cells = new ActiveZone[5, 11];

    /// <summary>
    /// Expected direction per column; VisualizeProgress compares the arrow placed for the player's
    /// column against it.
    /// </summary>
    [SerializeField]
    private System.Collections.Generic.List<enNapr> m_Solution;

    [SerializeField]
    private CompositionSequence m_AnimEvilSpirit;

    /// <summary>
    /// Targets for the two inventory elements; applying each one hides its zone and shows a
    /// matching arrow button.
    /// </summary>
    [SerializeField]
    private ActiveZone m_zoneApplyElement1;

    [SerializeField]
    private ActiveZone m_zoneApplyElement2;

    /// <summary>
    /// Slide-out panels opened by MouseOnEnterForZone and closed by ChekMausePos; the two flags
    /// below record whether each is open, so each shift is applied only once per opening.
    /// </summary>
    [SerializeField]
    private Sprite m_panelLeft;

    [SerializeField]
    private Sprite m_panelRight;

    private bool m_isPanelLeft;
    private bool m_isPanelRight;

    private Timer m_timer;

    /// <summary>
    /// Index into m_listOfDirections; set to the player's column after each completed move in
    /// normal mode and also shifted by TransfopmNapr when it plans a path that changes column.
    /// </summary>
    private int m_count;
    /// <summary>
    /// True while the player's tween is under way; while it is false and the game runs, DoUpdate
    /// rebuilds the player's path every frame.
    /// </summary>
    private bool m_go;
    private int m_count_step;
    private bool m_game;
    /// <summary>
    /// Set when the player stands on cell [2,8] with no path; while set, MoveTo reverses the path
    /// on arrival and clears a cell's type instead of reading the next slot.
    /// </summary>
    private bool m_isDenamicElement;
    private bool m_stop;

    private bool m_isWin;

    private Vector2 startPosBot = Vector2.zero;
    private bool m_isGoBoot;
    /// <summary>
    /// Counts arrivals at [4,8] in the dynamic mode; once it passes 2 the enemy is released.
    /// </summary>
    private int m_count_2;
    /// <summary>
    /// Set by Reset so that the next frame with the game stopped puts the player back on [0,0] and
    /// the enemy back on its start position and route.
    /// </summary>
    private bool m_progressMustBeReset;

    /// <summary>
    /// Latch for ValidateApplyingZonesDepth: the z shift for a selected element is applied once and
    /// rearmed only when no tool is held.
    /// </summary>
    private bool m_activeTools = true;
    private bool m_isGoStone2 = true;

    /// <summary>
    /// Positions at the last moving sound; TryToPlayMovingSound measures travel against these.
    /// </summary>
    private Vector2 m_prevPlayerPos = Vector2.zero;
    private Vector2 m_prevEnemyPos = Vector2.zero;

    /// <summary>
    /// Order matters: CreateMatrix fills the grid before SetPathBot reads cell positions for the
    /// enemy route, and the enemy start position is stored before hiding so the reset restore in
    /// DoUpdate can put it back.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        m_AnimEvilSpirit.StopAndHide();
        m_returnLocationID = "14_archive_cellar";
        SetIndexPanelCell();
        CreateMatrix();
        SetPathBot();
        m_isGoBoot = false;
        startPosBot = m_evil_spirit.pos;
        m_evil_spirit.Hide();
    }

    public override void Start()
    {
        base.Start();
        // Play stays blocked until the composite tool task completes.
        readyToPlay = false;

        m_prevPlayerPos = m_player.globalPos;
        m_prevEnemyPos  = m_evil_spirit.globalPos;

        m_bt_napr[2].Hide();
        m_bt_napr[3].Hide();

        GenericPanel<MinigamePanel>.Hide();
        GenericPanel<InventoryPanel>.Show();

        // Each apply task reveals an arrow button and hides its zone; the set_arrow sound plays
        // only while the task is not yet marked complete.
        var toolTask1 = AddApplyToolTask("11_minigame_4_element_1", m_zoneApplyElement1, task =>
        {
            m_bt_napr[2].Show();
            m_zoneApplyElement1.Hide();
            m_activeTools = true;

            if (!task.complete)
                PlaySound(m_sounds["set_arrow"], false);
        }, "14_mg_prog_on_apply_elements", false);

        var toolTask2 = AddApplyToolTask("14_minigame_4_element_2", m_zoneApplyElement2, task =>
        {
            m_zoneApplyElement2.Hide();
            m_bt_napr[3].Show();
            m_activeTools = true;

            if (!task.complete)
                PlaySound(m_sounds["set_arrow"], false);
        }, "14_mg_prog_on_apply_elements", false);

        // When both element tasks are done, the minigame panel replaces the inventory and the
        // arrow, restart, start and pause handlers are attached.
        var toolsTask = MakeCompositeTask(toolTask1.name + toolTask2.name, toolTask1, toolTask2);
        toolsTask.onComplete += task =>
        {
            readyToPlay = true;
            GenericPanel<MinigamePanel>.Show();
            GenericPanel<InventoryPanel>.Hide();
            if (!m_game)
                ClickBtNapr();
            Restart();
            ClickBtStart();
            ClickBtPause();
        };
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);

        // moving sounds
        TryToPlayMovingSound();

        // Once the player has no path and m_count is not 8, the next path is built from the slot
        // at m_count, unless the dynamic mode is active.
        if (m_player.GetComponent<player>().Path.Count == 0 && m_count != 8)
        {
            player player = m_player.GetComponent<player>();
            if (m_game && m_listOfDirections[m_count] != null && !m_isDenamicElement)
            {
                player.BildPath(TransfopmNapr(player, m_listOfDirections[m_count].GetComponent<button_napr>().Napr));
                player.Count = 0;
            }
        }

        if (UI.leftSide > 0)
            MouseOnEnterForZone();

        if (m_isPanelLeft)
            ChekMausePos(m_panelLeft, App.mousePosition);

        if (m_isPanelRight)
            ChekMausePos(m_panelRight, App.mousePosition);

        MoveAll();

        if (m_game)
        {
            // While no tween is under way, the path is rebuilt from the current slot every frame,
            // and TransfopmNapr may shift m_count as it does so.
            if (!m_go)
            {
                player player = m_player.GetComponent<player>();
                if (m_listOfDirections[m_count] != null)
                {
                    player.BildPath(TransfopmNapr(player, m_listOfDirections[m_count].GetComponent<button_napr>().Napr));
                }
            }
            // Contact is a center distance under 20 units, counted only after the enemy has been
            // released.
            if (Vector2.Distance(m_player.pos, m_evil_spirit.pos) < 20 && m_isGoBoot)
            {
                m_game = false;
                ShowRandomTip(new string[] { "14_mg_prog_on_loose_1", "14_mg_prog_on_loose_2" });
                Reset();
            }

            //визуализация правильности выбранной комбинации элементов
            VisualizeProgress();
        }
        else
        {
            // The restore requested by Reset runs here rather than inside Reset, and only while
            // the game is stopped; ClickBtStart clears the request.
            if (m_progressMustBeReset)
            {
                m_progressMustBeReset = false;
                m_player.globalPos = m_pole_cells[0, 0].globalPos;
                m_evil_spirit.pos = startPosBot;
                m_evil_spirit.GetComponent<player>().IsGo = true;
                m_evil_spirit.GetComponent<player>().Count = 0;
                m_evil_spirit.GetComponent<player>().Row = 0;
                m_evil_spirit.GetComponent<player>().Col = 0;
            }
        }
        
        // apply-elements dirty hack
        ValidateApplyingZonesDepth();
    }

    /// <summary>
    /// Plays the move sound each time the player or the enemy has travelled more than 10 units
    /// since its last sound, so one long move can sound several times.
    /// </summary>
    private void TryToPlayMovingSound()
    {
        if (Vector2.Distance(m_player.globalPos, m_prevPlayerPos) > 10)
        {
            m_prevPlayerPos = m_player.globalPos;
            PlaySoundMultiShot(m_sounds["move"]);
        }

        if (Vector2.Distance(m_evil_spirit.globalPos, m_prevEnemyPos) > 10)
        {
            m_prevEnemyPos = m_evil_spirit.globalPos;
            PlaySoundMultiShot(m_sounds["move"]);
        }
    }

    /// <summary>
    /// While an element tool is selected in the inventory, its apply zone is moved 100 units lower
    /// in z once; m_activeTools blocks repeats until no tool is held, so each new selection shifts
    /// the zone by a further 100.
    /// </summary>
    private void ValidateApplyingZonesDepth()
    {
        if (GenericPanel<InventoryPanel>.instance.activeTool != null && GenericPanel<InventoryPanel>.instance.activeTool.name == "11_minigame_4_element_1" && m_activeTools)
        {
            m_zoneApplyElement1.z += -100;
            m_activeTools = false;
        }
        if (GenericPanel<InventoryPanel>.instance.activeTool != null && GenericPanel<InventoryPanel>.instance.activeTool.name == "14_minigame_4_element_2" && m_activeTools)
        {
            m_zoneApplyElement2.z += -100;
            m_activeTools = false;
        }
        if (GenericPanel<InventoryPanel>.instance.activeTool == null)
        {
            m_activeTools = true;
        }
    }

    /// <summary>
    /// Attaches drag-and-drop to each palette button; a drag starts only while the program is not
    /// running.
    /// </summary>
    private void ClickBtNapr()
    {
        foreach (var btNapr in m_bt_napr)
        {
            btNapr.onMouseDown += (MouseResponder responder) =>
            {
                if (!m_game)
                {
                    PlaySound(m_sounds["get_arrow"], false);
                    // The drag moves a clone at z -200 that carries the source's direction; the
                    // palette button itself stays in place.
                    var res = ((Sprite)((object)responder)).Clone();
                    res.z = -200;
                    res.gameObject.AddComponent<button_napr>();
                    res.GetComponent<button_napr>().Napr = ((Sprite)((object)responder)).GetComponent<button_napr>().Napr;
                    App.TrackMouse((Vector2 v1) =>
                    {
                        res.globalPos = v1;
                    }, (Vector2 v2) =>
                    {
                        // On release, the first panel zone whose center lies within 60 units of
                        // the clone receives a fresh copy of it.
                        foreach (ActiveZone zone in m_panel_napr)
                        {
                            if (Vector2.Distance(res.globalPos, zone.globalPos) < 60)
                            {
                                PlaySound(m_sounds["set_arrow"], false);
                                var sprite = res.Clone();
                                // A placed arrow can be dragged again while stopped: dropped more
                                // than 60 units from where it was, it is destroyed and its slot
                                // marked empty; otherwise it snaps back.
                                sprite.onMouseDown += (MouseResponder r) =>
                                {
                                    if (!m_game)
                                    {
                                        PlaySound(m_sounds["get_arrow"], false);
                                        var older = ((Sprite)((object)r)).pos;
                                        App.TrackMouse((Vector2 ve1) =>
                                        {
                                            ((Sprite)((object)r)).pos = ve1;
                                        }, (Vector2 ve2) =>
                                        {
                                            if (Vector2.Distance(older, ((Sprite)((object)r)).pos) > 60)
                                            {
                                                int index = m_listOfDirections.IndexOf(((Sprite)((object)r)));
                                                m_listOfDirections[index] = null;
                                                m_panel_napr[index].GetComponent<panel_cell>().IsEmty = true;
                                                ((Sprite)((object)r)).Destroy();
                                            }
                                            else
                                            {
                                                PlaySound(m_sounds["set_arrow"], false);
                                                ((Sprite)((object)r)).pos = older;
                                            }
                                        });
                                    }
                                };
                                sprite.gameObject.AddComponent<button_napr>();
                                sprite.GetComponent<button_napr>().Napr = res.GetComponent<button_napr>().Napr;
                                // Dropping onto an occupied slot destroys the arrow already there
                                // before the new one takes the list entry.
                                if (!zone.GetComponent<panel_cell>().IsEmty)
                                {
                                    m_listOfDirections[zone.GetComponent<panel_cell>().Index].Destroy();
                                }
                                sprite.globalPos = zone.globalPos;
                                sprite.AttachTo(this.gameObject);
                                sprite.z = -160;
                                m_listOfDirections[zone.GetComponent<panel_cell>().Index] = sprite;
                                res.Destroy();
                                zone.GetComponent<panel_cell>().IsEmty = false;
                                break;
                            }
                            else
                            {
                                res.Destroy();
                            }
                        }
                    });
                }
            };
        }
    }

    // кнопка сброса
    private void Restart()
    {
        // Restart is ignored after a win.
        m_bt_restart.onMouseClick += (MouseResponder responder) =>
        {
            if (!m_isWin)
            {
                Reset();
            }
        };
    }

    // проставляем номер для панелей
    private void SetIndexPanelCell()
    {
        // Index i ties zone i to slot i of m_listOfDirections; the drop handler reads it back to
        // choose the list entry.
        for (int i = 0; i < m_panel_napr.Length; i++)
        {
            m_panel_napr[i].GetComponent<panel_cell>().Index = i;
        }
    }

    //нажгатие на кнопку старт
    private void ClickBtStart()
    {
        m_bt_start.onMouseClick += (MouseResponder r) =>
        {
            // Start needs an arrow in slot 0; otherwise a tip is shown and nothing starts.
            if (m_listOfDirections == null || m_listOfDirections[0] == null)
            {
                ShowTip("14_mg_prog_while_no_algorithm");
                return;
            }
            
            m_progressMustBeReset = false;
            
            // если мини-игра закончена, то нажимать нельзя
            if (!m_isWin && !m_game)
            {
                // Start resolves the player's cell from its position and reads the slot for that
                // column, so a run resumed after pause continues from where the player stands.
                player player = m_player.GetComponent<player>();
                SetNewIndex(m_player);
                m_count = player.Col;
                if ((m_listOfDirections[m_count] != null) && (m_isDenamicElement == false) && (player.Path.Count == 0))
                {
                    player.BildPath(TransfopmNapr(player, m_listOfDirections[m_count].GetComponent<button_napr>().Napr));
                    player.Count = 0;
                    player.IsGo = true;
                }
                // бот стартует, если нет ни одного элемента на первой полосе
                if (m_listOfDirections[0] == null)
                {
                    m_timer = AddTimer(3, delegate (Timer timer) {
                        m_evil_spirit.Show();
                        m_isGoBoot = true;
                    });
                }
                m_game = true;
            }
        };
    }

    //нажгатие на кнопку пауза
    private void ClickBtPause()
    {
        m_pause.onMouseClick += (MouseResponder r) =>
        {
            // Pause acts only while running; if no tween is under way and the dynamic mode is off,
            // the player's cell is re-read and its path dropped, so a later start rebuilds it from
            // that column.
            if (m_game)
            {
                m_game = false;
                if ((m_isDenamicElement == false) && (m_go == false))
                {
                    player player = m_player.GetComponent<player>();
                    SetNewIndex(m_player);
                    player.ClearPath();
                    player.IsGo = true;
                    m_count = player.Col;
                }
                if (m_timer != null)
                    Destroy(m_timer);
            }
        };
    }

    //приводим панели к двухмерному массиву (фактически матрица, т.е. поле по которому двигается Победитель)
    private void CreateMatrix()
    {
        // Each row array may hold at most 11 cells, or the copy throws; shorter ones leave the
        // trailing cells of that row null.
        for (int i = 0; i < m_pole_cells_1.Length; i++)
        {
            m_pole_cells[0, i] = m_pole_cells_1[i];
        }
        for (int i = 0; i < m_pole_cells_2.Length; i++)
        {
            m_pole_cells[1, i] = m_pole_cells_2[i];
        }
        for (int i = 0; i < m_pole_cells_3.Length; i++)
        {
            m_pole_cells[2, i] = m_pole_cells_3[i];
        }
        for (int i = 0; i < m_pole_cells_4.Length; i++)
        {
            m_pole_cells[3, i] = m_pole_cells_4[i];
        }
        for (int i = 0; i < m_pole_cells_5.Length; i++)
        {
            m_pole_cells[4, i] = m_pole_cells_5[i];
        }

        m_pole_cells_1 = null;
        m_pole_cells_2 = null;
        m_pole_cells_3 = null;
        m_pole_cells_4 = null;
        m_pole_cells_5 = null;
    }

    //перемещение
    private bool MoveTo(Sprite element)
    {
        //получем доступ к скриптц "player"
        player player = element.GetComponent<player>();
        //если путь построен
        if (player.Path.Count != 0)
        {
            // MoveTo advances one sprite by one step of its movement logic, and MoveAll counts a
            // step whenever it returns true. With a path, IsGo starts a tween toward Path[Count]
            // and clears IsGo, so later frames only test for arrival.
            if (player.IsGo)
            {
                player.Factor = 1;
                element.MoveTo(player.Path[player.Count], 1f);
                player.IsGo = false;
                m_go = true;
                return false;
            }
            // если между объектом и его целью разница в 3 пикселя, то пихаем следующую цель в счётчик путей
            if (MathHelper.IsSame(element.pos, player.Path[player.Count], 3) && player.Count != player.Path.Count - 1)
            {
                // Arrival at an intermediate waypoint removes the running LocalPositionChanger
                // before the next tween starts.
                if (element.GetComponent<LocalPositionChanger>() != null)
                    Destroy(element.GetComponent<LocalPositionChanger>());
                // Factor was set to 1 when the tween started, so Count moves to the next waypoint.
                player.Count += player.Factor;
                player.IsGo = true;
                return false;
            }
            // при достижении последней цели в пути
            if (MathHelper.IsSame(element.pos, player.Path[player.Path.Count - 1], 3))
            {
                // At the final waypoint the movement component is also removed before deciding
                // what comes next.
                if (element.GetComponent<LocalPositionChanger>() != null)
                    Destroy(element.GetComponent<LocalPositionChanger>());
                if (m_isDenamicElement == false)
                {
                    // Normal mode: the cell is re-read from the position and the path cleared
                    // before the win check and the next slot lookup.
                    SetNewIndex(element);
                    player.ClearPath();
                    //сравнение с координатами финиша
                    if (player.Row == 1 && player.Col == 10)
                    {
                        m_isWin = true;
                        m_game = false;
                        OnComplete();
                        return false;
                    }
                    m_count = player.Col;
                    // Cell [2,8] only sets m_stop here; the dynamic mode itself starts in the
                    // empty-path branch below.
                    if (player.Row == 2 && player.Col == 8)
                    {
                        m_stop = true;
                    }
                    player.Count = 0;
                    // If the slot for the new column is empty, the player is left with no path.
                    if (m_listOfDirections[m_count] != null)
                    {
                        player.BildPath(TransfopmNapr(player, m_listOfDirections[m_count].GetComponent<button_napr>().Napr));
                        player.IsGo = true;
                        return true;
                    }
                }
                else
                {
                    // Dynamic mode: reversing the path sends the player back along the same
                    // waypoints, and the cell recorded before this arrival loses its obstacle
                    // type, so later path checks treat it as open.
                    player.Path.Reverse();
                    player.Count = 0;
                    m_pole_cells[player.Row, player.Col].GetComponent<pole_cell>().Type = enTypCell.None;
                    SetNewIndex(element);
                    if (player.Row == 4 && player.Col == 8)
                    {
                        m_count_2++;

                        if (m_count_2 > 2)
                        {
                            m_isGoBoot = true;
                        }

                        // Only a Down arrow in the current slot ends the dynamic mode and starts a
                        // normal path from [4,8].
                        if (m_listOfDirections[m_count] != null && m_listOfDirections[m_count].GetComponent<button_napr>().Napr == enNapr.Down)
                        {
                            m_isDenamicElement = false;
                            player.ClearPath();
                            player.BildPath(TransfopmNapr(player, m_listOfDirections[m_count].GetComponent<button_napr>().Napr));
                            player.IsGo = true;
                            m_stop = false;
                        }
                    }
                    return true;
                }
                player.IsGo = true;
            }
            return false;
        }
        else
        {
            // With no path, a sprite above row 0 moves to row - 1 in the same column unless that
            // cell is an Element; arrival there is detected by exact position equality, after
            // which the cell is re-read.
            if (player.Row != 0)
            {
                //позиция камня на 8-ой полосе
                if (player.Col == 8 && player.Row == 2)
                {
                    // A sprite standing on [2,8] with no path enters the dynamic mode instead of
                    // moving to the row below.
                    m_isDenamicElement = true;
                    m_stop = false;
                    player.IsGo = true;
                }
                else
                {
                    //проверка на каждой полосе
                    if ((m_pole_cells[player.Row - 1, player.Col].GetComponent<pole_cell>().Type == enTypCell.Element) == false)
                    {
                        if (player.IsGo)
                        {
                            element.MoveTo(m_pole_cells[player.Row - 1, player.Col].pos, 1f);
                            m_go = true;
                            player.IsGo = false;
                        }
                        if (element.pos == m_pole_cells[player.Row - 1, player.Col].pos)
                        {
                            player.IsGo = true;
                            m_go = false;
                            if (m_isDenamicElement)
                            {
                                m_isDenamicElement = false;
                            }
                            SetNewIndex(element);
                        }
                    }
                }
            }
        }
        return true;
    }

    //символьное представление в координаты (таблица)
    private System.Collections.Generic.List<Vector2> TransfopmNapr(player element, enNapr napr)
    {
        // Turns one arrow into waypoints from the sprite's current cell by checking the Element
        // and DinamicElement types of neighbouring cells; an empty list means the move is refused.
        // It also shifts m_count by the column change it plans.
        System.Collections.Generic.List<Vector2> m_path = new System.Collections.Generic.List<Vector2>();
        switch (napr)
        {
            case enNapr.Left:
                // Left is refused at column 0 or when the cell to the left is blocked. Off row 0
                // it moves only when the cell at row - 1 under the target is blocked; otherwise
                // the list stays empty.
                if (element.Col == 0 || m_pole_cells[element.Row, element.Col - 1].GetComponent<pole_cell>().Type == enTypCell.Element || m_pole_cells[element.Row, element.Col - 1].GetComponent<pole_cell>().Type == enTypCell.DinamicElement)
                {
                    break;
                }//направленние "лево" и его согласование с напрвлением в котором двигается элемент, который будет обходить препятствия
                else if (element.Row != 0)
                {
                    if (m_pole_cells[element.Row - 1, element.Col - 1].GetComponent<pole_cell>().Type == enTypCell.Element || m_pole_cells[element.Row - 1, element.Col - 1].GetComponent<pole_cell>().Type == enTypCell.DinamicElement)
                    {
                        m_path.Add(m_pole_cells[element.Row, element.Col - 1].pos);
                        m_count--;
                        break;
                    }
                }
                else
                {
                    m_path.Add(m_pole_cells[element.Row, element.Col - 1].pos);
                    m_count--;
                }
                break;
            case enNapr.Right:
                //direction "Правый и его согласование с напрвлением в котором двигается элемент который будет обходить препятствия"
                if (element.Col != 10 && m_pole_cells[element.Row, element.Col + 1].GetComponent<pole_cell>().Type != enTypCell.Element && m_pole_cells[element.Row, element.Col + 1].GetComponent<pole_cell>().Type != enTypCell.DinamicElement)
                {
                    // Off row 0, if the cell at row - 1 under the target is open, the path holds
                    // only the current cell and m_count is unchanged; if it is blocked, the sprite
                    // steps right. Example: at [2,3] with [1,4] open the path is just [2,3].
                    if (element.Row != 0)
                    {
                        if (m_pole_cells[element.Row - 1, element.Col + 1].GetComponent<pole_cell>().Type != enTypCell.Element && m_pole_cells[element.Row - 1, element.Col + 1].GetComponent<pole_cell>().Type != enTypCell.DinamicElement)
                        {
                            m_path.Add(m_pole_cells[element.Row, element.Col].pos);
                        }
                        else
                        {
                            m_path.Add(m_pole_cells[element.Row, element.Col + 1].pos);
                            m_count++;
                        }
                    }
                    else
                    {
                        m_path.Add(m_pole_cells[element.Row, element.Col + 1].pos);
                        m_count++;
                    }
                }
                break;
            case enNapr.Up:
                // Up needs a free cell above and goes through this branch only below row 4 and
                // before column 10. It adds the cell above, then the one above and to the right;
                // if the cell to the right on the current row is also free, the climb is replaced
                // by staying in place. Example: at [0,3] with [0,4] an Element and [1,3], [1,4]
                // free, the path is [1,3] then [1,4] and m_count rises by one.
                if (element.Row != 4 && element.Col != 10 && m_pole_cells[element.Row + 1, element.Col].GetComponent<pole_cell>().Type != enTypCell.Element && m_pole_cells[element.Row + 1, element.Col].GetComponent<pole_cell>().Type != enTypCell.DinamicElement)
                {
                    m_path.Add(m_pole_cells[element.Row + 1, element.Col].pos);
                    //проверка если элемент находится в самом низу
                    if (m_pole_cells[element.Row + 1, element.Col + 1].GetComponent<pole_cell>().Type != enTypCell.Element && m_pole_cells[element.Row + 1, element.Col + 1].GetComponent<pole_cell>().Type != enTypCell.DinamicElement)
                    {
                        m_path.Add(m_pole_cells[element.Row + 1, element.Col + 1].pos);
                        m_count++;
                        if (m_pole_cells[element.Row, element.Col + 1].GetComponent<pole_cell>().Type != enTypCell.Element && m_pole_cells[element.Row, element.Col + 1].GetComponent<pole_cell>().Type != enTypCell.DinamicElement)
                        {
                            m_path.Clear();
                            m_path.Add(m_pole_cells[element.Row, element.Col].pos);
                            m_count--;
                        }
                    }
                    else
                    {
                        m_path.Clear();
                    }
                }

                // At column 10, Up yields the single cell above, without the free-cell checks.
                if (element.Col == 10)
                {
                    m_path.Clear();
                    m_path.Add(m_pole_cells[element.Row + 1, element.Col].pos);
                }
                break;
            case enNapr.Down:
                // Down is refused on row 0. Otherwise, if the cell to the right and the cell under
                // it are not Element, the path goes one column right and then straight to row 0 of
                // that column. Example: from [2,4] it is [2,5] then [0,5], with m_count up by one.
                if (element.Row != 0)
                {
                    if (m_pole_cells[element.Row, element.Col + 1].GetComponent<pole_cell>().Type != enTypCell.Element)
                    {
                        if (m_pole_cells[element.Row - 1, element.Col + 1].GetComponent<pole_cell>().Type != enTypCell.Element)
                        {
                            m_path.Add(m_pole_cells[element.Row, element.Col + 1].pos);
                            m_path.Add(m_pole_cells[0, element.Col + 1].pos);
                            m_count++;
                        }
                    }
                    else
                    {
                        m_path.Clear();
                    }
                }
                else
                {
                    m_path.Clear();
                }
                break;
        }
        return m_path;
    }

    //установка индексов для построения пути
    private void SetNewIndex(Sprite element)
    {
        // Scans all 55 cells and keeps the last one within 5 units of the sprite; if none matches,
        // Row and Col keep their old values.
        player player = element.GetComponent<player>();
        for (int row = 0; row < 5; row++)
        {
            for (int c = 0; c < 11; c++)
            {
                if (MathHelper.IsSame(element.pos, m_pole_cells[row, c].pos, 5))
                {
                    player.Row = row;
                    player.Col = c;
                }
            }
        }
    }

    //перемещение
    private void MoveAll()
    {
        // Steps only while running and not won. The enemy is released on the first frame the
        // player is on row 2, and from then on it moves every frame the game runs.
        if (m_game && !m_isWin)
        {
            if (MoveTo(m_player))
            {
                m_count_step++; //инкремент шага
                player player = m_player.GetComponent<player>();
            }
            if (m_player.GetComponent<player>().Row == 2)
            {
                m_evil_spirit.Show();
                m_AnimEvilSpirit.Show();
                m_isGoBoot = true;
            }
            if (m_isGoBoot)
            {
                MoveBot();
            }
        }
    }

    /// <summary>
    /// Appends another sprite's waypoints to this sprite's path, each raised by 68.5033 units in y.
    /// </summary>
    private void PathToItem(Sprite playr, Sprite element)
    {
        player player = playr.GetComponent<player>();
        player playerItem = element.GetComponent<player>();
        foreach (Vector2 pos in playerItem.Path)
        {
            player.Path.Add(new Vector2(pos.x, pos.y + 68.5033f));
        }
    }

    /// <summary>
    /// Fixed 19-waypoint route for the enemy, read from the grid, so CreateMatrix has to run first.
    /// </summary>
    private void SetPathBot()
    {
        player player = m_evil_spirit.GetComponent<player>();
        player.Path.Add(m_pole_cells[0, 1].pos);
        player.Path.Add(m_pole_cells[1, 1].pos);
        player.Path.Add(m_pole_cells[1, 2].pos);
        player.Path.Add(m_pole_cells[2, 2].pos);
        player.Path.Add(m_pole_cells[2, 3].pos);
        player.Path.Add(m_pole_cells[2, 4].pos);
        player.Path.Add(m_pole_cells[2, 5].pos);
        player.Path.Add(m_pole_cells[0, 5].pos);
        player.Path.Add(m_pole_cells[0, 6].pos);
        player.Path.Add(m_pole_cells[1, 6].pos);
        player.Path.Add(m_pole_cells[1, 7].pos);
        player.Path.Add(m_pole_cells[2, 7].pos);
        player.Path.Add(m_pole_cells[2, 8].pos);
        player.Path.Add(m_pole_cells[3, 8].pos);
        player.Path.Add(m_pole_cells[4, 8].pos);
        player.Path.Add(m_pole_cells[4, 9].pos);
        player.Path.Add(m_pole_cells[0, 9].pos);
        player.Path.Add(m_pole_cells[1, 9].pos);
        player.Path.Add(m_pole_cells[1, 10].pos);
    }

    //перемещение бота "Злой дух"
    private void MoveBot()
    {
        // Follows the same pattern as MoveTo but with a speed argument of 1.2 against the player's
        // 1; arrival needs exact position equality, and the enemy stops on its last waypoint.
        player player = m_evil_spirit.GetComponent<player>();
        if (player.Path.Count != 0)
        {
            if (player.IsGo && player.Count <= player.Path.Count - 1)
            {
                m_evil_spirit.MoveTo(player.Path[player.Count], 1.2f);
                player.IsGo = false;
            }
            if (m_evil_spirit.pos == player.Path[player.Count] && player.Count < player.Path.Count - 1)
            {
                SetNewIndex(m_evil_spirit);
                player.Count++;
                player.IsGo = true;
            }
        }
    }

    //сброс состояния игры
    private void Reset()
    {
        // After a win Reset does nothing. Otherwise it stops the run, destroys every placed arrow,
        // empties all slots and sets the player's logical cell to [0,0]; the sprites themselves
        // are moved later by DoUpdate through m_progressMustBeReset.
        if (!m_isWin)
        {
            if (m_timer != null)
                m_timer.Destroy();

            m_progressMustBeReset = true;
            
            if (m_listOfDirections != null)
            {
                m_game = false;
                m_go = false;
                for (int index = 0; index < m_listOfDirections.Count; index++)
                {
                    Sprite element = m_listOfDirections[index];
                    if (element != null)
                    {
                        element.Destroy();
                        m_listOfDirections[index] = null;
                    }
                }
            }
            m_count = 0;
            foreach (ActiveZone zone in m_panel_napr)
            {
                zone.GetComponent<panel_cell>().IsEmty = true;
            }
            Destroy(m_player.GetComponent<LocalPositionChanger>());
            m_evil_spirit.GetComponent<player>().Count = 0;
            m_player.GetComponent<player>().Count = 0;
            m_player.GetComponent<player>().ClearPath();
            m_player.GetComponent<player>().Row = 0;
            m_player.GetComponent<player>().Col = 0;
            m_isGoBoot = false;
            m_count_step = 0;
            m_evil_spirit.Hide();
            m_AnimEvilSpirit.Hide();
            m_isDenamicElement = false;
            m_isGoStone2 = true;
        }

    }

    // позиция панелей относительно левого края экрана
    private void AtachLeftSize(GameObject element, int direction)
    {
        // Shifts x by (UI.leftSide - 60) times direction; with leftSide 100 a panel moves 40
        // units, and a call with the opposite sign undoes it.
        element.transform.SetX(element.transform.position.x + (UI.leftSide - 60) * direction);
    }

    // когда мышь нажата в определённых пределах, то открываются панели с выбором элементов (обоих типов)
    private void MouseOnEnterForZone()
    {
        // Reached only when UI.leftSide is above 0. A mouse within 200 units inside the left or
        // right edge opens that panel once: it is shifted by AtachLeftSize and brought forward in
        // z, by 100 for the left and 200 for the right.
        if (App.mousePosition.x >= UI.leftSide)
        {
            if (App.mousePosition.x <= (UI.leftSide + 200) && m_isPanelLeft == false)
            {
                AtachLeftSize(m_panelLeft.gameObject, 1);
                m_panelLeft.z += -100;
                m_isPanelLeft = true;
            }
        }
        if (App.mousePosition.x >= UI.rightSide - 200)
        {
            if (App.mousePosition.x <= UI.rightSide && m_isPanelRight == false)
            {
                AtachLeftSize(m_panelRight.gameObject, -1);
                m_isPanelRight = true;
                m_panelRight.z += -200;
            }
        }
    }

    //закрытые панелей с выбором элементов
    private void ChekMausePos(Sprite panel, Vector2 mp)
    {
        // Closes a panel as soon as the mouse leaves its collider bounds, reversing the shift and
        // the z change made when it opened; the test is strict, so the edge counts as outside.
        if (!(mp.x > panel.collider.bounds.min.x && mp.x < panel.collider.bounds.max.x && mp.y > panel.collider.bounds.min.y && mp.y < panel.collider.bounds.max.y))
        {
            if (panel == m_panelLeft)
            {
                AtachLeftSize(panel.gameObject, -1);
                panel.z += 100;
                m_isPanelLeft = false;
            }
            if (panel == m_panelRight)
            {
                AtachLeftSize(panel.gameObject, 1);
                panel.z += 200;
                m_isPanelRight = false;
            }
        }
    }

    //визуализация заполнения ячеек элементами
    private void VisualizeProgress()
    {
        player player = m_player.GetComponent<player>();
        // Only an arrow that is still white gets coloured, so each slot is judged once, when the
        // player reaches its column: green when it equals m_Solution at that column, red
        // otherwise.
        if (m_listOfDirections[player.Col] != null && m_listOfDirections[player.Col].GetComponent<button_napr>() != null)
        {
            if (m_listOfDirections[player.Col].renderer.material.color == Color.white)
            {
                if (m_listOfDirections[player.Col].GetComponent<button_napr>().Napr == m_Solution[player.Col])
                {
                    m_listOfDirections[player.Col].renderer.material.color = Color.green;
                }
                else
                {
                    m_listOfDirections[player.Col].renderer.material.color = Color.red;
                }
            }

        }
    }

    public override Vector2? GlobalHintCandidate()
    {
        // When the base class offers no hint target, the return portal is used and the game state
        // records that the transition and this portal were hinted.
        Vector2? candidate = base.GlobalHintCandidate();
        if (candidate == null)
        {
            candidate = m_returnPortal.globalPos;
            GameState.Set("is_transition_hinted");
            GameState.Set("is_portal_hinted", m_returnPortal.name);
        }
        return candidate;
    }
}
