/*
 * Runs a sliding-token puzzle in which each item sprite sits in a cell and can be dragged only
 * along the connections leading out of that cell, hopping into an empty neighbour once it comes
 * within CELL_SIZE of it. Awake caches the connection endpoints, records each item's start cell
 * for Refresh, and hides four items. Start keeps the board blocked until the "15_element" tool is
 * applied, then wires up dragging. Cell occupancy lives in each thief_17_cell's isempty flag,
 * which SetPos and CheckMove keep in step. When every item's color equals its cell's color, the
 * win animation ends by calling OnComplete, and OnSkip forces that layout.
 */
using UnityEngine;
using System.Collections.Generic;


public class scene_17_mg_hatch : MinigameScene
{
    /// <summary>
    /// Color type shared by cells and items; IsWin compares the two using it.
    /// </summary>
    public enum enElementType
    {
        rogue,
        warder,
        none
    }

    [System.Serializable]
    private class IntPair
    {
        public int a;
        public int b;
        public Vector2 startPoint = Vector2.zero;
        public Vector2 endPoint = Vector2.zero;
    }

    /// <summary>
    /// Snap radius: an item moves into a neighbouring cell once its distance to that cell's
    /// position drops below this value.
    /// </summary>
    private const int CELL_SIZE = 100;
    [SerializeField]
    private ActiveZone[] m_cells;
    [SerializeField]
    private Sprite[] m_items;

    [SerializeField]
    private List<IntPair> m_connections;

    /// <summary>
    /// Start cell of each item, filled once by SetStartPos and replayed by Refresh.
    /// </summary>
    private Dictionary<Sprite, ActiveZone> m_startpos = new Dictionary<Sprite, ActiveZone>();
    /// <summary>
    /// Item position at the last move sound, so the sound repeats only after the item has travelled
    /// more than 10 further units.
    /// </summary>
    private Vector2 m_prevPosOfCurrentItem = Vector2.zero;

    [SerializeField]
    private CompositionSequence m_animMovingItem;
    [SerializeField]
    private ActiveZone m_zoneApplyTables;
    [SerializeField]
    private ActiveZone m_zoneBlocker;

    [SerializeField]
    private Sprite m_win_anim_1;
    [SerializeField]
    private Sprite m_win_anim_2;

    [SerializeField]
    private Button m_bt_refresh;

    /// <summary>
    /// Set only when the win animation finishes; OnComplete passes it on as the return-to-parent
    /// flag.
    /// </summary>
    private bool m_flag = false;

    public override void Awake()
    {
        base.Awake();

        m_animMovingItem.StopAndHide();
            
        foreach (var c in m_cells)
            c.visible = false;

        SetStartPos();

        // Runs after SetStartPos and reads only the cells' positions, so the cached endpoints
        // match the cell centres that items snap to.
        foreach (var conn in m_connections)
        {
            conn.startPoint = m_cells[conn.a].pos;
            conn.endPoint = m_cells[conn.b].pos;
        }


        // Overwrites each item's serialized indexItem with its array slot. The drag code and
        // CheckMove use that index to pick the move direction: below 4 or not.
        for (int i = 0; i < m_items.Length; i++)
            m_items[i].GetComponent<thief_17_item>().indexItem = i;

        m_returnLocationID = "17_stable";
        
        // These four items stay hidden until the tool is applied in Start, where every item is
        // shown.
        m_items[0].Hide();
        m_items[2].Hide();
        m_items[4].Hide();
        m_items[5].Hide();

        StopAnimationFinal();
    }

    public override void Start ()
    {
        base.Start();
        // Play stays blocked and the inventory panel stays up until the "15_element" tool is used
        // on the table zone.
        readyToPlay = false;
        m_zoneBlocker.Show();
        GenericPanel<InventoryPanel>.Show();
        GenericPanel<MinigamePanel>.Hide();

        AddApplyToolTask("15_element", m_zoneApplyTables, (task) =>
        {
            // The sound plays only for a fresh application, not when an already complete task is
            // being restored.
            if (!task.complete)
                PlaySound(m_sounds["apply_tool"]);
            m_zoneApplyTables.Hide();
            readyToPlay = true;
            m_zoneBlocker.Hide();
            foreach (var it in m_items)
                it.Show();
            GenericPanel<InventoryPanel>.Hide();
            GenericPanel<MinigamePanel>.Show();
        }, "17_mg_hatch_on_apply_tables_zone", false);

        m_bt_refresh.onMouseClick += (r) => { 
            Refresh();
        };

        foreach (Sprite item in m_items)
        {

            item.onMouseDown = responder =>
            {
                var thisSprite = responder as Sprite;
                // startPos is the item's resting cell position. Release snaps the item back to it,
                // and it advances each time CheckMove moves the item into a new cell.
                Vector2 startPos = thisSprite.pos;
                m_animMovingItem.transform.parent = responder.transform;
                m_animMovingItem.pos = Vector2.zero;
                bool animofMovingInWork = false;
                // Lowered by 100 while the item is dragged and raised by the same amount on
                // release.
                thisSprite.z -= 100;
                App.TrackMouse(mp =>
                {
                    if (Vector2.Distance(m_prevPosOfCurrentItem, thisSprite.globalPos) > 10)
                    {
                        PlaySound(m_sounds["move"]);
                        m_prevPosOfCurrentItem = new Vector2(thisSprite.globalPos.x, thisSprite.globalPos.y);
                    }

                    // The moving animation, parented to the item above, starts on the first mouse
                    // move and is stopped on release.
                    if (!animofMovingInWork)
                    {
                        animofMovingInWork = true;
                        m_animMovingItem.ShowAndPlay();
                    }

                    Vector2 startt = Vector2.zero;
                    Vector2 endd = Vector2.zero;
                    if (thisSprite != null)
                    {
                        // The cell the item currently occupies, which CheckMove can change in the
                        // middle of a drag.
                        int indexCell = thisSprite.GetComponent<thief_17_item>().cell.index;

                        //Если элемент сверху, то ищем только по 1 координате, иначе ищем только по 2 координате
                        List<IntPair> listconn = null;
                        bool flag = false;
                        // Items 0 to 3 follow connections outward from side a and the rest from
                        // side b, so each group can travel a given connection in one direction
                        // only.
                        if (thisSprite.GetComponent<thief_17_item>().indexItem < 4)
                            listconn = m_connections.FindAll(e => (e.a == indexCell));
                        else
                            listconn = m_connections.FindAll(e => (e.b == indexCell));

                        // Chooses the connection whose segment lies nearest the mouse point; 10000
                        // is only the starting bound.
                        float minDist = 10000;
                        foreach (var con in listconn)
                        {
                            float tmpDist = DistToLine(con.startPoint, con.endPoint, mp);
                            if (tmpDist < minDist)
                            {
                                minDist = tmpDist;
                                // Orients the segment so that startt is always the end at the
                                // current cell.
                                if (con.a == indexCell)
                                {
                                    startt = con.startPoint;
                                    endd = con.endPoint;
                                }
                                else
                                {
                                    startt = con.endPoint;
                                    endd = con.startPoint;
                                }
                                flag = true;
                            }
                        }

                        // Slides the item to the point on that segment nearest the mouse. For
                        // example, segment (0,0)-(100,0) with the mouse at (30,40) puts the item
                        // at (30,0).
                        if (flag)
                            thisSprite.pos = GoToLine(startt, endd, mp);

                        // When the slide brings the item near an empty neighbour, CheckMove moves
                        // it there and that cell becomes the new rest position.
                        if (CheckMove(thisSprite))
                            startPos = thisSprite.pos;
                    }
                },
                v3 =>
                {
                    // On release, a winning layout stops this item from being picked up again and
                    // plays the win animation, whose end sets m_flag and completes the scene.
                    if (IsWin())
                    {
                        (responder as Sprite).onMouseDown = null;
                        m_win_anim_1.Show();
                        m_win_anim_2.Show();
                        m_win_anim_1.PlayAnimation(ChangeType.StartToEnd);
                        m_win_anim_2.PlayAnimation(ChangeType.StartToEnd).onFinish = () => { m_flag = true; OnComplete(); };
                        
                    }
                    // The item returns to the last cell it reached, which discards any partial
                    // slide along a segment.
                    thisSprite.pos = startPos;
                    thisSprite.z += 100;
                    m_animMovingItem.StopAndHide();
                });
            };
        }

    }

    /// <summary>
    /// Marks every cell empty, then places each item in the cell it already references and records
    /// that pairing. Those cells are then marked full.
    /// </summary>
    private void SetStartPos()
    {
        foreach (var c in m_cells)
        {
            c.GetComponent<thief_17_cell>().isempty = true;
        }

        foreach (var item in m_items)
        {
            int indexCell = item.GetComponent<thief_17_item>().cell.index;
            m_startpos.Add(item, m_cells[indexCell]);

            SetPos(item, m_cells[indexCell]);
        }
    }

    /// <summary>
    /// Does not free the item's previous cell. CheckMove frees it before calling, and Refresh and
    /// SetStartPos empty all cells first.
    /// </summary>
    private void SetPos(Sprite element, ActiveZone cell)
    {
        element.pos = cell.pos;
        element.GetComponent<thief_17_item>().cell = cell.GetComponent<thief_17_cell>();
        cell.GetComponent<thief_17_cell>().isempty = false;
    }

    /// <summary>
    /// Looks at the same outgoing connections as the drag code. The first empty neighbour closer
    /// than CELL_SIZE receives the item: the old cell is freed, the new one is filled, and the item
    /// snaps onto it. A matching color lights the cell, and the return value tells whether a move
    /// happened.
    /// </summary>
    private bool CheckMove(Sprite element)
    {
        int indexCell = element.GetComponent<thief_17_item>().cell.index;
        List<IntPair> listconn = null;
        if (element.GetComponent<thief_17_item>().indexItem < 4)
            listconn = m_connections.FindAll(e => (e.a == indexCell));
        else
            listconn = m_connections.FindAll(e => (e.b == indexCell));

        foreach (var conn in listconn)
        {
            // Picks the far end of the connection, which is b for side-a items and a for side-b
            // items.
            int tmpIndex = conn.a == indexCell ? conn.b : conn.a;
            var cell = m_cells[tmpIndex].GetComponent<thief_17_cell>();
            if (Vector2.Distance(element.pos, m_cells[tmpIndex].pos) < CELL_SIZE && cell.isempty == true)
            {
                element.GetComponent<thief_17_item>().cell.isempty = true;
                cell.isempty = false;
                element.GetComponent<thief_17_item>().cell = cell;
                SetPos(element, m_cells[tmpIndex]);

                if (element.GetComponent<thief_17_item>().Color == cell.GetComponent<thief_17_cell>().Color)
                    cell.ShowAnim();

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The layout wins when every item's color equals its current cell's color; a single mismatch
    /// fails.
    /// </summary>
    private bool IsWin()
    {
        foreach (var item in m_items)
        {
            var tmpItem = item.GetComponent<thief_17_item>();
            var tmpCell = item.GetComponent<thief_17_item>().cell;
            if (tmpItem.Color != tmpCell.Color)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Projects the point onto the line through start and end, then clamps the result to the
    /// segment. With d = start - end, the foot q satisfies q·d = point·d (A) and cross(d, q) =
    /// cross(start, end) (B). Solving these gives the two fractions below over |d|².
    /// </summary>
    private Vector2 GoToLine(Vector2 start, Vector2 end, Vector2 point)
    {
        Vector2 projection = Vector2.zero;
        float A = point.x * (start.x - end.x) + point.y * (start.y - end.y);
        float B = start.x * end.y - start.y * end.x;
        projection.y = (start.x - end.x) * (start.x - end.x) + (start.y - end.y) * (start.y - end.y);
        float xxx = A * (start.x - end.x) - B * (start.y - end.y);
        projection.x = xxx / projection.y;
        xxx = (start.x - end.x) * B + (start.y - end.y) * A;
        projection.y = xxx / projection.y;
        // Clamping step: a foot lying before one end along the segment returns that end. For
        // example, start (0,0), end (100,0) and point (150,20) give the foot (150,0), which lies
        // past (100,0), so (100,0) is returned.
        Vector2 min = start;
        Vector2 max = end;
        if (start.x > end.x)
        {
            min = end;
            max = start;
        }
        if (Vector2.Dot(projection - min, max - min) < 0)
            return min;
        if (Vector2.Dot(projection - max, min - max) < 0)
            return max;
        
        return projection; 
    }

    /// <summary>
    /// Distance from the point to its clamped foot. For (0,0)-(100,0) and the point (30,40), this
    /// is 40.
    /// </summary>
    private float DistToLine(Vector2 start, Vector2 end, Vector2 point)
    {
        Vector2 tmp = point - GoToLine(start, end, point);
        return Mathf.Sqrt(tmp.x * tmp.x + tmp.y * tmp.y);
    }

    /// <summary>
    /// Sets the next location and returns to the parent only when the finished win animation has
    /// set m_flag.
    /// </summary>
    public override void OnComplete()
    {
        m_returnLocationID = "18_bastard_room";
        m_needReturnToParentLocationOnComplete = m_flag;
        base.OnComplete();
        Screen.AddPageToJournal("map/map_17_18");
    }

    /// <summary>
    /// Empties every cell, puts each item back in its start cell from m_startpos, then stops all
    /// win effects.
    /// </summary>
    public void Refresh()
    {
        foreach (var c in m_cells)
        {
            c.GetComponent<thief_17_cell>().isempty = true;
        }

        foreach (var bbb in m_startpos)
        {
            SetPos(bbb.Key, bbb.Value);
        }

        StopAnimationFinal();
        
    }

    private void StopAnimationFinal()
    {
        foreach (var cell in m_cells)
            cell.GetComponent<thief_17_cell>().StopWinAnim();
        m_win_anim_1.Hide();
        m_win_anim_2.Hide();
    }

    /// <summary>
    /// Fixed solved layout: items 0–3 go to cells 12–15 and items 4–7 to cells 0–3, which needs at
    /// least 8 items and 16 cells. It then lights every cell and plays the win animation, which
    /// completes the scene as a real win does.
    /// </summary>
    private void SetWinPos()
    {
        SetPos(m_items[0], m_cells[12]);
        SetPos(m_items[1], m_cells[13]);
        SetPos(m_items[2], m_cells[14]);
        SetPos(m_items[3], m_cells[15]);
        SetPos(m_items[4], m_cells[0]);
        SetPos(m_items[5], m_cells[1]);
        SetPos(m_items[6], m_cells[2]);
        SetPos(m_items[7], m_cells[3]);

        foreach (var cell in m_cells)
            cell.GetComponent<thief_17_cell>().ShowAnim();

        m_win_anim_1.Show();
        m_win_anim_2.Show();
        PlaySound(m_sounds["win"]);
        m_win_anim_1.PlayAnimation(ChangeType.StartToEnd);
        m_win_anim_2.PlayAnimation(ChangeType.StartToEnd).onFinish = () => { m_flag = true; OnComplete(); };
    }

    public override void OnSkip()
    {
        base.OnSkip();
        SetWinPos();
    }

}
