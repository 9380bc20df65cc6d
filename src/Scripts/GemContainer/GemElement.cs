/*
 * Drives one gem that appears either as a draggable big sprite with a shadow or, once placed, as a
 * small sprite inside a GemContainer slot. Placement is saved per tool name as an already-used
 * flag plus the slot's x and y, and Start reads these back to restore the small sprite. Clicks
 * toggle dragging and raise OnGemClick so a listener can call Apply or ReApply; ending a drag
 * without that sends the sprite back to where the drag began. DoUpdate moves the dragged sprite
 * with the mouse each frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GemElement : MonoBehaviourEx
{
    [SerializeField]
    private Sprite m_bigGem = null;

    [SerializeField]
    private Sprite m_smallGem = null;

    [SerializeField]
    private Sprite m_bigGemShadow = null;

    [SerializeField]
    private String m_toolName = String.Empty;

    public Action<GemElement, Boolean> OnGemClick;

    public static List<GemElement> s_inFlyingList = null;

    public const Single POSITION_Z_IN_MOVING_MODE = -2505;
    public const Single SHADOW_OPASITY_CHANGING_DISTANCE = 150;
    public const Single TIME_TO_MOVE_BACK = 0.5f;

    public void Awake()
    {
        // Every instance's Awake replaces the shared list with a new empty one.
        s_inFlyingList = new List<GemElement>();
    }

    public virtual void Start()
    {
        // There are three states: available but not yet placed, placed with the small sprite at
        // the saved spot, or neither, which hides all sprites.
        if (CanBeApplyed && !s_inFlyingList.Contains(this))
        {
            m_bigGem.Show();
            m_bigGemShadow.Show();
            m_smallGem.Hide();
        }
        else
        if (AlredyApplyed)
        {
            m_bigGem.Hide();
            m_bigGemShadow.Hide();

            // Missing coordinates read as 0, and z keeps the sprite's own depth.
            float x = (float)GameState.Get(GS_X.Replace(GS_TOOL_TAG, m_toolName), 0f);
            float y = (float)GameState.Get(GS_Y.Replace(GS_TOOL_TAG, m_toolName), 0f);
            m_smallGem.transform.position = new Vector3(x, y, m_smallGem.transform.position.z);
            m_smallGem.Show();
            
        }
        else
        {
            m_bigGem.Hide();
            m_bigGemShadow.Hide();
            m_smallGem.Hide();
        }

        m_bigGem.onMouseDown += (MouseResponder responder) =>
        {
            // The first click starts a drag and the next one ends it; listeners get the new state
            // before the sprite moves.
            m_isMoving = !m_isMoving;
            if (OnGemClick != null)
            {
                OnGemClick(this, m_isMoving);
            }

            if (m_isMoving)
            {
                m_bigGemStartPosition = InitMoving(responder);
            }
            else
            {
                MoveBackGem(responder, m_bigGemStartPosition);
            }
        };

        m_smallGem.onMouseDown += (MouseResponder responder) =>
        {
            // The flag flips on every click, but notification and moving happen only while the gem
            // is placed.
            m_smallIsMoving = !m_smallIsMoving;
            if (AlredyApplyed)
            {
                if (OnGemClick != null)
                {
                    OnGemClick(this, m_smallIsMoving);
                }

                if (m_smallIsMoving)
                {
                    m_smallGemStartPosition = InitMoving(responder);
                }
                else
                {
                    MoveBackGem(responder, m_smallGemStartPosition);
                }
            }
        };
    }

    private Vector3 InitMoving(MouseResponder responder)
    {
        // Saves the full start position, then lifts the sprite to the moving depth so it draws in
        // front.
        Vector3 startPosition = new Vector3(responder.transform.position.x, responder.transform.position.y, responder.transform.position.z);
        responder.transform.position = new Vector3(responder.transform.position.x, responder.transform.position.y, POSITION_Z_IN_MOVING_MODE);
        // The offset keeps the grab point under the cursor: a sprite at (100,50) and the mouse at
        // (90,45) give (10,5), so DoUpdate places the sprite at the mouse plus (10,5).
        m_clickShift = (responder as Sprite).globalPos - App.mousePosition2D;

        return startPosition;
    }

    private void MoveBackGem(MouseResponder responder, Vector3 startPosition)
    {
        // The gem returns in two 0.25-second legs, first to the start x and y at the moving depth
        // and then down to the saved depth, so it stays in front while it travels.
        PositionChanger ch = responder.gameObject.AddComponent<PositionChanger>();
        ch.Change(new Vector3(startPosition.x, startPosition.y, POSITION_Z_IN_MOVING_MODE), 0, 0.25f, ChangeType.StartToEnd).onFinish += () =>
        {
            ch = responder.gameObject.AddComponent<PositionChanger>();
            ch.Change(startPosition, 0, 0.25f, ChangeType.StartToEnd);
        };
    }

    public Boolean Apply(KnowledgePieces.GemTargetPosition position, GemContainer container)
    {
        // Proceeds only when GameState.SetIfNot on the already-used key returns true; otherwise
        // nothing changes and false is returned.
        if (GameState.SetIfNot(GS_ALREADY_USED.Replace(GS_TOOL_TAG, m_toolName), true))
        {
            GameState.Set(GS_X.Replace(GS_TOOL_TAG, m_toolName), position.TargetPosition.x);
            GameState.Set(GS_Y.Replace(GS_TOOL_TAG, m_toolName), position.TargetPosition.y);

            m_smallGem.transform.position = new Vector3(position.TargetPosition.x, position.TargetPosition.y, m_smallGem.transform.position.z);
            // Marks the slot as taken by this gem and writes it back, since the container finds
            // the slot by its coordinates.
            position.IsFree = false;
            position.UsedGem = this;
            container.UpdatePositions(position);
            
            m_bigGem.Hide();
            m_bigGemShadow.Hide();

            m_smallGem.ShowAndFadeIn();
            // Parenting the small sprite to the container lets ReApply later find the old
            // container from the sprite's parent.
            m_smallGem.AttachTo(container.gameObject);

            // Only the big-sprite drag is ended here; ReApply clears the small one.
            m_isMoving = false;

            return true;
        }
        else
        {
            return false;
        }
    }

    public Boolean ReApply(KnowledgePieces.GemTargetPosition position, GemContainer container)
    {
        if (GameState.Has(GS_ALREADY_USED.Replace(GS_TOOL_TAG, m_toolName)))
        {
            // Clearing the flag first lets the Apply below set it again.
            GameState.Remove(GS_ALREADY_USED.Replace(GS_TOOL_TAG, m_toolName));
            
            // Requires the small sprite to be parented to a GemContainer, as Apply and
            // ChangeParent do.
            GemContainer oldContainer = m_smallGem.transform.parent.GetComponent<GemContainer>();
            
            KnowledgePieces.GemTargetPosition pos = oldContainer.GetPositionByGemElement(this);
            pos.IsFree = true;
            pos.UsedGem = null;
            oldContainer.UpdatePositions(pos);
            m_smallIsMoving = false;

            // Returns true whatever Apply returns.
            Apply(position, container);
            return true;
        }
        return false;
    }

    public Boolean CanBeApplyed
    {
        // True when the gem is not yet placed and Tools.AlreadyBeenUsed reports the tool.
        get { return !GameState.Has(GS_ALREADY_USED.Replace(GS_TOOL_TAG, m_toolName)) && Tools.AlreadyBeenUsed(m_toolName); }
    }

    public Boolean AlredyApplyed
    {
        get { return GameState.Has(GS_ALREADY_USED.Replace(GS_TOOL_TAG, m_toolName)); }
    }

    public static String GetToolNameByPosition(Vector2 pos)
    {
        // Needs GemsList.Create to have run, since List is null before that. The first gem in list
        // order whose saved coordinates match exactly wins. Gems never placed read as (0,0), so
        // asking for (0,0) can match one of them.
        foreach (String toolName in GemsList.List)
        {
            float x = (float)GameState.Get(GS_X.Replace(GS_TOOL_TAG, toolName), 0f);
            float y = (float)GameState.Get(GS_Y.Replace(GS_TOOL_TAG, toolName), 0f);

            if (x == pos.x && y == pos.y)
            {
                return toolName;
            }
        }

        return String.Empty;
    }

    public String ToolName { get { return m_toolName; } }

    public Boolean BigIsMoving { get { return m_isMoving; } }
    public Boolean SmallIsMoving { get { return m_smallIsMoving; } }

    private Boolean m_isMoving = false;
    private Boolean m_smallIsMoving = false;

    private Vector2 m_clickShift = Vector2.zero;

    private Vector3 m_bigGemStartPosition = Vector3.zero;
    private Vector3 m_smallGemStartPosition = Vector3.zero;

    /// <summary>
    /// FadeIn uses these defaults if neither HideAll nor FadeOut ran first: big sprite and shadow
    /// shown, small sprite hidden.
    /// </summary>
    private Boolean m_bigGemWasVisible = true;
    private Boolean m_bigGemShadowWasVisible = true;
    private Boolean m_smallGemWasVisible = false;

    public void HideAll()
    {
        // Records what was visibly on screen so FadeIn can restore exactly those parts; the small
        // sprite also counts only when placed.
        m_bigGemWasVisible = (m_bigGem.visible && m_bigGem.opacity != 0);
        m_bigGem.Hide();

        m_bigGemShadowWasVisible = (m_bigGemShadow.visible && m_bigGemShadow.opacity != 0);
        m_bigGemShadow.Hide();

        m_smallGemWasVisible = (m_smallGem.visible && m_smallGem.opacity != 0 && AlredyApplyed);
        m_smallGem.Hide();
    }

    public void ChangeParent(GameObject parent)
    {
        m_bigGem.AttachTo(parent);
        m_bigGemShadow.AttachTo(m_bigGem.gameObject);
        m_smallGem.AttachTo(parent);
    }

    public void FadeOut()
    {
        m_bigGemWasVisible = (m_bigGem.visible && m_bigGem.opacity != 0);

        if (m_bigGemWasVisible)
            m_bigGem.FadeOut();

        m_bigGemShadowWasVisible = (m_bigGemShadow.visible && m_bigGemShadow.opacity != 0);

        if (m_bigGemShadowWasVisible)
            m_bigGemShadow.FadeOut();

        // Unlike HideAll, this records the small sprite without checking placement.
        m_smallGemWasVisible = (m_smallGem.visible && m_smallGem.opacity != 0);

        if (m_smallGemWasVisible)
            m_smallGem.FadeOut();
    }

    public void FadeIn()
    {
        if (m_bigGemWasVisible)
            m_bigGem.ShowAndFadeIn();

        if (m_bigGemShadowWasVisible)
            m_bigGemShadow.ShowAndFadeIn();

        if (m_smallGemWasVisible)
            m_smallGem.ShowAndFadeIn();
    }

    public override void DoUpdate(Single timeDelta)
    {
        base.DoUpdate(timeDelta);

        if (m_isMoving)
        {
            m_bigGem.globalPos = App.mousePosition2D + m_clickShift;
            // The shadow fades with distance from the gem: 75 units away gives 0.5 opacity, and
            // beyond 150 the value drops below zero, since nothing clamps it here.
            m_bigGemShadow.opacity = 1 - Vector2.Distance(m_bigGem.globalPos, m_bigGemShadow.globalPos) / SHADOW_OPASITY_CHANGING_DISTANCE;
        }
        else
        {
            // When not dragging, an unplaced gem keeps a full shadow, and a placed one hides the
            // shadow every frame.
            if (!AlredyApplyed)
            {
                m_bigGemShadow.opacity = 1f;
            }
            else
            {
                m_bigGemShadow.Hide();
            }
        }

        if (m_smallIsMoving)
        {
            // Reuses the offset from the last InitMoving call, which both sprites share.
            m_smallGem.globalPos = App.mousePosition2D + m_clickShift;
        }
    }

    public const String GS_TOOL_TAG = "<tool_name>";
    /// <summary>
    /// Each key has its tool tag replaced by m_toolName, giving separate saved entries per gem.
    /// </summary>
    public const String GS_ALREADY_USED = "gem_<tool_name>_already_used";
    public const String GS_X = "gem_<tool_name>_x";
    public const String GS_Y = "gem_<tool_name>_y";
}
