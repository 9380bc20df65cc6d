/*
 * Holds up to a fixed number of gem slots, which are GemTargetPosition entries registered through
 * Add, and treats the container as opened once every slot holds a gem. GemElement fills or frees
 * slots and writes them back through UpdatePositions, which matches slots by their target
 * coordinates. Until half a second after Start, Opened reads a persisted per-name flag instead of
 * the slots, so a container opened earlier replays its opening animation on load. Opening slides
 * the object to m_endPosition, saves the flag and reveals a click zone that opens KnowledgePaper
 * on this container's pages.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GemContainer : MonoBehaviourEx
{
    [SerializeField]
    private Sprite m_layerGrid = null;

    [SerializeField]
    private ActiveZone m_zoneOpenNote = null;

    [SerializeField]
    private Int32 m_elementsQuantity = 0;

    [SerializeField]
    private Int32 m_containerNumber = 0;

    [SerializeField]
    private Int32 m_pagesCount = 1;

    [SerializeField]
    private Vector3 m_endPosition = Vector3.zero;

    [SerializeField]
    private KnowledgePieces m_currentScreen = null;

    public const float OPENING_ANIMATION_DURATION = 0.7f;

    public Action<GemContainer> OnNoteOpen;

    /// <summary>
    /// True only when at least one slot is free and the mouse lies strictly inside the grid
    /// sprite's rectangle, centred on its position. Example: a grid at (0,0) sized 200x100 accepts
    /// x in (-100,100) and y in (-50,50). With no slots registered it is always false.
    /// </summary>
    public Boolean IsActive
    {
        get 
        {
            Boolean result = true;
            Boolean active = false;

            foreach (KnowledgePieces.GemTargetPosition item in m_positions)
            {
                active |= item.IsFree;
            }

            Vector2 layerPosition = new Vector2(m_layerGrid.transform.position.x, m_layerGrid.transform.position.y);
            Vector2 layerSize     = new Vector2(m_layerGrid.width, m_layerGrid.height);
            Vector2 mousePosition = App.mousePosition2D;
            result = mousePosition.x > layerPosition.x - layerSize.x / 2 &&
                     mousePosition.x < layerPosition.x + layerSize.x / 2 &&
                     mousePosition.y > layerPosition.y - layerSize.y / 2 &&
                     mousePosition.y < layerPosition.y + layerSize.y / 2;

            if (result)
            {
                active &= result;
            }
            else
            {
                active = false;
            }

            return active;
        }
    }

    private Boolean m_initialized = false;

    private List<KnowledgePieces.GemTargetPosition> m_positions = new List<KnowledgePieces.GemTargetPosition>();

    public const String GS_OPENED = "gem_gontainer_<name>_opened";
    public const String GS_NAME_TAG = "<name>";

    public void Start()
    {
        // Reattaches gems already sitting in slots to this object so they follow it when it moves.
        foreach (var pos in m_positions)
        {
            if (!pos.IsFree && pos.UsedGem != null)
            {
                pos.UsedGem.ChangeParent(gameObject);
            }
        }

        // Opened still reads the persisted flag here because m_initialized is false, and input
        // stays blocked while the replayed animation runs.
        if (Opened)
        {
            Timer timer = gameObject.AddComponent<Timer>();
            timer.Init(0.2f, (t) =>
                {
                    m_currentScreen.InputBlocker.Show();
                    PlayOpeningAnimation(() => m_currentScreen.InputBlocker.Hide());
                }, false);
        }

        m_zoneOpenNote.visible = Opened;
        m_zoneOpenNote.onMouseClick += OnNoteShow;

        // From this point on, Opened is computed from the slots instead of the saved flag.
        gameObject.AddComponent<Timer>().Init(0.5f, (t) =>
        {
            m_initialized = true;
        }, false);
    }

    private void OnNoteShow(MouseResponder obj)
    {
        if (OnNoteOpen != null)
        {
            OnNoteOpen(this);
        }

        // Opens the paper at page 1 of this container's pages.
        KnowledgePaper.Show(m_containerNumber, m_pagesCount);
    }

    public Boolean Add(KnowledgePieces.GemTargetPosition position)
    {
        // Rejects the slot once m_elementsQuantity entries exist, or if an equal entry is already
        // present.
        if (m_positions.Count < m_elementsQuantity && !m_positions.Contains(position))
        {
            m_positions.Add(position);
            return true;
        }
        
        return false;
    }

    /// <summary>
    /// Returns the first free slot in list order, or a newly constructed GemTargetPosition when
    /// none is free, never null.
    /// </summary>
    public KnowledgePieces.GemTargetPosition GetFirstFree()
    {
        KnowledgePieces.GemTargetPosition result = new KnowledgePieces.GemTargetPosition();
        
        foreach (KnowledgePieces.GemTargetPosition positon in m_positions)
        {
            if (positon.IsFree)
            {
                result = positon;
                break;
            }
        }

        return result;
    }

    public KnowledgePieces.GemTargetPosition GetPositionByGemElement(GemElement gem)
    {
        foreach (KnowledgePieces.GemTargetPosition positon in m_positions)
        {
            if (positon.UsedGem == gem)
            {
                return positon;
            }
        }

        // Falls back to a newly constructed entry when no slot holds this gem.
        Debug.Log("Not found gem element");
        return new KnowledgePieces.GemTargetPosition();
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
    }

    /// <summary>
    /// After initialization, an empty slot list counts as opened because no free slot is found.
    /// </summary>
    public Boolean Opened
    {
        get
        {
            if (!m_initialized)
            {
                return WasOpened(name);
            }

            foreach (KnowledgePieces.GemTargetPosition pos in m_positions)
            {
                if (pos.IsFree)
                {
                    return false;
                }
            }

            return true;
        }
    }

    public static Boolean WasOpened(String name)
    {
        return GameState.Has(GS_OPENED.Replace(GS_NAME_TAG, name));
    }

    public void PlayOpeningAnimation(Action onFinish = null)
    {
        // Saves the opened flag before the slide starts, so a reload replays the opening even if
        // the animation does not finish.
        GameState.Set(GS_OPENED.Replace(GS_NAME_TAG, name), true);

        m_zoneOpenNote.Show();
        // Each call adds a new PositionChanger that moves this object to m_endPosition over
        // OPENING_ANIMATION_DURATION seconds.
        PositionChanger pc = gameObject.AddComponent<PositionChanger>();
        pc.Change(m_endPosition, 0, OPENING_ANIMATION_DURATION, ChangeType.StartToEnd).onFinish += () =>
        {
            if (onFinish != null)
            {
                onFinish();
            }
        };
    }

    public void RewindOpeningAnimation()
    {
        // Places the grid sprite at the end position at once, without animating or saving the
        // opened flag.
        m_layerGrid.transform.position = m_endPosition;
    }

    public void UpdatePositions(KnowledgePieces.GemTargetPosition position)
    {
        // Slots are matched by exact float equality of TargetPosition x and y. The matching entry
        // is replaced and moved to the end of the list, which changes the order GetFirstFree
        // scans. Breaking right after the edit stops the foreach from going on over the modified
        // list. With no match the list stays unchanged.
        foreach (KnowledgePieces.GemTargetPosition pos in m_positions)
        {
            if (pos.TargetPosition.x == position.TargetPosition.x && pos.TargetPosition.y == position.TargetPosition.y)
            {
                m_positions.Remove(pos);
                m_positions.Add(position);
                break;
            }
        }
    }

    public void FadeOut()
    {
        // This also closes any open paper, and FadeIn does not reopen it.
        m_layerGrid.FadeOut();
        KnowledgePaper.Close(null);
    }

    public void FadeIn()
    {
        m_layerGrid.FadeIn();
    }
}
