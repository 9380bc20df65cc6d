/*
 * Runs a puzzle in which red and silver chips slide along fixed connections between cells; it is
 * won when every chip sits on a cell of its own color. Awake caches each connection's calibrated
 * end points. Start plays the escape movie once, places the chips in the cells named by their chip
 * components, and hooks up dragging and the refresh button. While a chip is dragged it stays on
 * the nearest connection from its cell that leads to an empty cell, and CheckMove snaps it into
 * that cell once it is close enough. A cell's isempty flag, a chip's cell and its "target_cell"
 * userInfo entry must agree, and SetPos and CheckMove keep them in step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


public partial class Scene_14_mg_coach : MinigameScene
{
    public enum enElementType 
    {
        red,
        silver,
        none
    }
    
    /// <summary>
    /// One connection: a and b index m_cells, and startPoint/endPoint are filled from those cells
    /// in Awake.
    /// </summary>
    [Serializable]
    private class IntPair
    {
        public int a;
        public int b;
        public Vector2 startPoint;
        public Vector2 endPoint;
    }
    
    /// <summary>
    /// Each chip's first cell, filled once in SetStartPos; Dictionary.Add would throw if that ran a
    /// second time.
    /// </summary>
    private Dictionary<Sprite, ActiveZone> m_startpos = new Dictionary<Sprite, ActiveZone>();
    
    public const string GS_VIDEO_PLAYED = "14_mg_coach_video_played";
    public const float ELEMENT_MIN_LOCAL_Z = 92f;
    public const float ELEMENT_MAX_LOCAL_Z = 106f;
    public const string ELEMENT_TARGET_CELL_USERINFO_KEY = "target_cell";
    public const float MODEL_SHIFT_Y = 150f;
    private const string MOVIE_ESCAPE = "14_escape";
    private const float MOVIE_DURATION_ESCAPE = 13;   
    private const int CELL_MAX_RADIUS = 60;
    [SerializeField] private ActiveZone[] m_cells;
    [SerializeField] private Sprite m_bt_refresh;
    [SerializeField] private Sprite[] m_items;
    [SerializeField] private List<IntPair> m_connections;
    [SerializeField] private GameObject m_animCoach;
    [SerializeField] private Animator m_animatorCoach;
    private bool m_isClic;
    private Vector2 m_testStart;
    private Vector2 m_testEnd;
    
    
    
    public override void Awake()
    {
        base.Awake();
        m_animCoach.SetActive(false);
        Profiles.current.lastLevel = this.name;
        // Must run before any drag, because drags read startPoint/endPoint rather than the cells
        // themselves.
        foreach (var item in m_connections)
        {
            item.startPoint = m_cells[item.a].GetComponent<thief_14_mg_cell>().CalibratedPos;
            item.endPoint = m_cells[item.b].GetComponent<thief_14_mg_cell>().CalibratedPos;
        }
    }        
    
    public override void Start()
    {
        base.Start();
        
        PlaySound("14/14_mg_coach_idle",true);
        
        // The movie plays when SetIfNot returns true; in both branches the coach animation ends up
        // active.
        if (GameState.SetIfNot(GS_VIDEO_PLAYED, true))
        {
            GenericPanel<MinigamePanel>.Hide();
            var movie = PlayDialogMovie(MOVIE_ESCAPE, MOVIE_DURATION_ESCAPE, "14_escape.srt", "movie_voice/14_escape", new string[] {"movie_sound/14_escape"});
            movie.onFinish += () =>
            {
                if (!m_animCoach.activeSelf)
                {
                    m_animCoach.SetActive(true);
                }
                GenericPanel<MinigamePanel>.Show();
            };
        }
        else
        {
            m_animCoach.SetActive(true);
        }
        SetStartPos();
        
        foreach (var item in m_items)
        {
            item.cursor = Cursor.Type.Hand;
        }
        
        m_bt_refresh.onMouseClick += delegate (MouseResponder obj)
        {
            SetRefresh();
        };
        
        foreach (var item in m_items)
        {
            item.onMouseDown = delegate(MouseResponder responder)
            {
                PlaySound("14/14_mg_coach_get_item");

                m_isClic = true;
                var thisSprite = responder.GetComponent<Sprite>();
                Vector3 startPos = thisSprite.transform.localPosition;
                App.TrackMouse( delegate (Vector2 mp) {
                    Vector2 newStart = Vector2.zero;
                    Vector2 newEnd = Vector2.zero;
                    int index = thisSprite.GetComponent<thief_14_mg_chip>().cell.index;
                    // Only connections that touch the chip's current cell are candidates.
                    List<IntPair> currentVectors = m_connections.FindAll(e => e.a == index || e.b == index);
                    bool result = false;
                    // Large start value, so the first candidate nearer than 10000 replaces it.
                    float dist = 10000f;      
                    foreach (var item2 in currentVectors)
                    {
                        // The chip's own cell is never empty while it sits there, so in practice
                        // this selects connections whose other end is free.
                        if (m_cells[item2.a].GetComponent<thief_14_mg_cell>().isempty ||
                            m_cells[item2.b].GetComponent<thief_14_mg_cell>().isempty)
                        {
                            float newDist = DistToLine(item2.startPoint, item2.endPoint, mp);
                            if (newDist < dist)
                            {
                                dist = newDist;
                                // Orients the pair so newStart is always the chip's own cell.
                                if (item2.a == index)
                                {
                                    newStart = item2.startPoint;
                                    newEnd = item2.endPoint;
                                }
                                else
                                {
                                    newStart = item2.endPoint;
                                    newEnd = item2.startPoint;
                                }
                                result = true;
                            }
                        }
                    }
                    m_testStart = newStart;
                    m_testEnd = newEnd; 
                    // With no free connection, the mouse does not move the chip.
                    if (result)
                    {
                        thisSprite.pos = GoToLine(newStart, newEnd, mp);
                    }
                    // May move the chip into a new cell mid-drag; startPos is updated by ref.
                    CheckMove(thisSprite, ref startPos);
                },
                    delegate(Vector2 v3)
                    {
                        // On release, a chip that did not reach a new cell goes back to the cell
                        // in its "target_cell" entry.
                        if (!CheckMove(thisSprite, ref startPos, true))
                        {
                            PlaySound("14/14_mg_coach_set_item");
                            SetPos(thisSprite);
                        }
                        m_isClic = false;
                    });
            };
        }
        readyToPlay = true;
    }
    
    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
        // Skipped while a chip is held, because chips can snap into cells mid-drag.
        if (!m_isClic && IsWin())
        {
            OnComplete();
        }
    }
    
    /// <summary>
    /// Every cell is cleared first, then SetPos fills each chip's cell, so cells with no chip stay
    /// empty.
    /// </summary>
    private void SetStartPos( )
    {
        foreach(var v in m_cells)
        {
            v.GetComponent<thief_14_mg_cell>().isempty = true;
        }
        foreach(var b in m_items)
        {
            int x = b.GetComponent<thief_14_mg_chip>().cell.index;
            m_startpos.Add(b, m_cells[x]);
            SetPos(b, m_cells[x]);
            // Removed first because Add throws on an existing key.
            if (b.userInfo.ContainsKey(ELEMENT_TARGET_CELL_USERINFO_KEY))
            {
                b.userInfo.Remove(ELEMENT_TARGET_CELL_USERINFO_KEY);
            }
            b.userInfo.Add(ELEMENT_TARGET_CELL_USERINFO_KEY, m_cells[x].GetComponent<thief_14_mg_cell>());
        }
    }
    
    /// <summary>
    /// Same reset, but m_startpos is left as it is, and the indexer overwrites the existing
    /// entries.
    /// </summary>
    private void SetRefresh( )
    {
        foreach(var v in m_cells)
        {
            v.GetComponent<thief_14_mg_cell>().isempty = true;
        }
        foreach (var element in m_startpos)
        {
            SetPos(element.Key, element.Value);
            element.Key.userInfo[ELEMENT_TARGET_CELL_USERINFO_KEY] = element.Value.GetComponent<thief_14_mg_cell>();
        }
    }
    
    /// <summary>
    /// Without a cell argument, the chip goes to its "target_cell" entry. The old cell is not freed
    /// here. x and y come from the cell, then the cell's shift is added, and z is clamped to
    /// 92..106, so 120 becomes 106 and 80 becomes 92.
    /// </summary>
    private void SetPos(Sprite element, ActiveZone cell = null)
    {
        thief_14_mg_cell targetCell = null;
        if (cell != null)
        {
            targetCell = cell.GetComponent<thief_14_mg_cell>();
            
        }
        else
        {
            targetCell = element.userInfo[ELEMENT_TARGET_CELL_USERINFO_KEY] as thief_14_mg_cell;
        }
        element.transform.localPosition = new Vector3( targetCell.transform.localPosition.x, 
                                                      targetCell.transform.localPosition.y, 
                                                      Mathf.Clamp(element.transform.localPosition.z, 
                                                                  ELEMENT_MIN_LOCAL_Z,
                                                                  ELEMENT_MAX_LOCAL_Z));
        element.scale = targetCell.TargetScale;
        element.globalPos += targetCell.TargetShift;
        element.Rotate(targetCell.ZRotation, 0f);
        element.GetComponent<thief_14_mg_chip>().cell = targetCell;
        targetCell.isempty = false;
    }
    
    private bool IsWin()
    {
        foreach(var v in m_items)
        {
            var chip = v.GetComponent<thief_14_mg_chip>();
            var cell = v.GetComponent<thief_14_mg_chip>().cell;
            // A chip and a cell that are both of type none also count as a match.
            if (chip.Color != cell.Color)
            {
                return false;
            }
        }
        return true;
    }  
    
    public override void OnComplete()
    {
        
        m_needReturnToParentLocationOnComplete = false;
        base.OnComplete();
        m_inputBlocker.Show();
        m_inputBlocker.transform.SetZ(-1400);
        GoToLevel("15_courtyard_stables");
    }
    
    // The chip dragged along a connection reaches an empty cell (within CELL_MAX_RADIUS of it): it moves into that cell
    // (its old cell is freed) and the drag goes on from there (startPos). True if the chip has moved into a cell;
    // when the chip is dropped (isDrop) and has not, the caller puts it back in its cell.
    private bool CheckMove(Sprite element, ref Vector3 startPos, bool isDrop = false)
    {
        var chip = element.GetComponent<thief_14_mg_chip>();
        foreach (var zone in m_cells)
        {
            var cell = zone.GetComponent<thief_14_mg_cell>();
            if (cell.isempty && Vector2.Distance(element.pos, cell.CalibratedPos) <= CELL_MAX_RADIUS &&
                m_connections.Exists(e => (e.a == chip.cell.index && e.b == cell.index) || (e.b == chip.cell.index && e.a == cell.index)))
            {
                // Freed before SetPos, which overwrites chip.cell; the connection test above also
                // reads chip.cell, so at that point it must still be the old cell.
                chip.cell.isempty = true;
                element.userInfo[ELEMENT_TARGET_CELL_USERINFO_KEY] = cell;
                SetPos(element, zone);
                startPos = element.transform.localPosition;
                if (isDrop)
                {
                    PlaySound("14/14_mg_coach_set_item");
                }
                return true;
            }
        }
        return false;
    }

    //Геом. алгоритмы
    private Vector2 GoToLine(Vector2 start, Vector2 end, Vector2 mousePos, bool needToShiftMousePos = true)
    {
        // Dragging projects a point 150 units lower than the mouse (MODEL_SHIFT_Y); DistToLine
        // passes false to skip this shift.
        if (needToShiftMousePos)
        {
            mousePos -= new Vector2
            {
                y = MODEL_SHIFT_Y
            };
        }
        // Projects mousePos onto the infinite line through start and end. distx is the dot product
        // with start-end, disty is the cross product of start and end, and both are divided by the
        // squared length. E.g. start (0,5), end (10,5), mouse (3,40): distx -30, disty -50 and
        // length² 100 give (3,5).
        Vector2 result2 = Vector2.zero;
        float distx = mousePos.x * (start.x - end.x) + mousePos.y * (start.y - end.y);
        float disty = start.x * end.y - start.y * end.x;
        
        result2.y = (start.x - end.x) * (start.x - end.x) + (start.y - end.y) * (start.y - end.y);
        float buf = distx * (start.x - end.x) - disty * (start.y - end.y);
        result2.x = buf / result2.y;
        buf = (start.x - end.x) * disty + (start.y - end.y) * distx;
        result2.y = buf / result2.y;
        Vector2 min = start;
        Vector2 max = end;
        
        // Clamps by x only, to whichever endpoint has the smaller or larger x, so a connection
        // with equal x at both ends gets no clamping in y.
        if (start.x > end.x)
        {
            min = end;
            max = start;
        }
        
        if (result2.x < min.x)
        {
            return min;
        }
        if (result2.x > max.x)
        {
            return max;
        }
        
        return result2;
    }
    
    /// <summary>
    /// Distance from the unshifted mouse to the clamped point: for start (0,0), end (100,0) and
    /// mouse (150,40), the point clamps to (100,0) and the distance is about 64.0.
    /// </summary>
    private float DistToLine(Vector2 start, Vector2 end, Vector2 mousePos)
    {
        Vector2 point = mousePos - GoToLine(start, end, mousePos, false);
        return Mathf.Sqrt(point.x * point.x + point.y * point.y);
    }
    
    public override void OnFreeze()
    {
        base.OnFreeze();
    }
}
