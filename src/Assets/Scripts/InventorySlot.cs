/*
 * Builds and manages one inventory slot: a sprite that shows the icon of the tool placed in it, a
 * hover title with a drop shadow, and, for tools made of several pieces, a found/needed counter.
 * Assigning the tool property tears down the previous icon and builds a new one through
 * CreateToolRepresentation, which also fills the title and creates, updates or removes the
 * counter. The title objects are made once in Awake and are reused across tools. Each frame,
 * DoUpdate reads the shared InventoryPanel state to hide the title and to show or hide the counter
 * while a tool is active.
 */
using System;
using UnityEngine;
using Vexe.Runtime.Extensions;

/// <summary>
/// Class <c>InventorySlot</c> is the Sprite which shows the current Tool icon inside the slot.
/// </summary>
public class InventorySlot : Sprite
{
    /// <summary>
    /// Shadow TextField for Title of the Tool
    /// </summary>
    private TextMesh m_titleShadow;
    /// <summary>
    /// Object with tool inside (null if none)
    /// </summary>
    private Tool m_tool;

    /// <summary>
    /// Sprite with the object common tool icon
    /// </summary>
    private Sprite m_toolIcon;
    /// <summary>
    /// Representation of the tools. Destroyable gameobject.
    /// </summary>
    private GameObject m_toolRep;
    /// <summary>
    /// TextField for Title of the Tool
    /// </summary>
    private TextMesh m_title;
    /// <summary>
    /// TextField for Title of the Tool that shows current of found pieces / all of necessary pieces
    /// </summary>
    private TextMesh m_piecesCountTitle;
    /// <summary>
    /// Shared by every slot and loaded on first use by dummyIcon.
    /// </summary>
    private static Texture s_toolDummyIcon = null;

    private void OnAwake()
    {
        // Runs before any tool is assigned, so m_title and m_titleShadow exist by the time
        // CreateToolRepresentation writes to them.
        CreateTitle(gameObject, ref m_title, ref m_titleShadow);
    }

    /// <summary>
    /// Also public static so other objects can build the same shadowed label under their own
    /// parent; both TextMesh references are returned through ref.
    /// </summary>
    public static void CreateTitle(GameObject parent, ref TextMesh mainText, ref TextMesh shadow)
    {
        // title
        var titleObject = new GameObject("title");
        mainText = titleObject.AddComponent<TextMesh>();
        titleObject.transform.parent = parent.transform;

        titleObject.transform.localPosition = new Vector3(0, 103, -900);

        mainText.text = string.Empty;
        mainText.font = (Font)Resources.Load("gui/font/mtcorsva");
        mainText.anchor = TextAnchor.MiddleCenter;
        mainText.characterSize = 20;

        // At half scale with characterSize 20, the text renders at an effective size of 10.
        mainText.transform.localScale = new Vector3(0.5f, 0.5f, 1);
        mainText.transform.localRotation = Quaternion.identity;

        var titleRenderer = titleObject.AddComponent<MeshRenderer>();
        titleRenderer.castShadows = false;
        titleRenderer.receiveShadows = false;
        // Copying the font material means the shader and color changes below apply only to this
        // label, not to the font's own material.
        titleRenderer.sharedMaterial = new Material(mainText.font.material);
        titleRenderer.sharedMaterial.shader = Shader.Find("GUI/Text Shader");
        titleRenderer.sharedMaterial.color = new Color(1f, 1f, 1f, 1f);

        // The label starts hidden and only MouseEntered turns it on. Because the shadow is
        // parented to it below, hiding the label hides the shadow too.
        mainText.gameObject.SetActive(false);
        // shadow
        var titleShadowObject = new GameObject("titleShadow");
        shadow = titleShadowObject.AddComponent<TextMesh>();
        // Parenting to the label rather than to the slot makes the shadow follow the label's
        // position, half scale and active state.
        titleShadowObject.transform.parent = mainText.transform;
        shadow.transform.localScale = Vector3.one;
        // Offset 3 right and 3 down, and 1 further along z, so the black copy sits just behind the
        // white text as a drop shadow.
        titleShadowObject.transform.localPosition = new Vector3(3, -3, 1);

        shadow.text = mainText.text;
        shadow.font = (Font)Resources.Load("gui/font/mtcorsva");
        shadow.anchor = TextAnchor.MiddleCenter;
        shadow.characterSize = 20;

        shadow.transform.localRotation = Quaternion.identity;

        var titleShadowRenderer = titleShadowObject.AddComponent<MeshRenderer>();
        titleShadowRenderer.castShadows = false;
        titleShadowRenderer.receiveShadows = false;
        titleShadowRenderer.sharedMaterial = new Material(shadow.font.material);
        titleShadowRenderer.sharedMaterial.shader = Shader.Find("GUI/Text Shader");
        titleShadowRenderer.sharedMaterial.color = new Color(0f, 0f, 0f, 1f);
    }

    private void CreateToolRepresentation(Tool tool)
    {
        var iconName = tool.name;
        m_toolRep = new GameObject("tool_" + iconName);
        m_toolIcon = m_toolRep.AddComponent<Sprite>();
        // Falls back to the shared placeholder texture when the tool has no icon of its own.
        m_toolIcon.Init(null, tool.icon ? tool.icon : dummyIcon());
        m_toolIcon.size = new Vector2(120, 120);
        // A 120 by 120 icon with its hot spot at 60,60, i.e. the center.
        m_toolIcon.hotSpot = new Vector2(60, 60);
        m_toolIcon.Resize();
        UnityEngine.Object.Destroy(m_toolRep.GetComponent<MeshCollider>());
        m_toolRep.transform.parent = transform;
        // The negative z places the icon 25 units in front of the slot background.
        m_toolRep.transform.localPosition = new Vector3(0.0f, 0f, -25.0f);
        m_toolIcon.angle = 0;

        m_title.text = tool.localizedName;
        m_titleShadow.text = tool.localizedName;

        // Only tools with more than one piece get a counter. The counter object is created on
        // first need and then kept for later multi-piece tools.
        if (tool.pieces > 1)
        {
            if (m_piecesCountTitle == null)
            {
                var piecesCountTitleObject = new GameObject("pctitle");
                m_piecesCountTitle = piecesCountTitleObject.AddComponent<TextMesh>();
                piecesCountTitleObject.transform.parent = gameObject.transform;

                // Bottom-right corner of the slot, with the text anchored at its lower right.
                piecesCountTitleObject.transform.localPosition = new Vector3(32, -65, - 75);

                m_piecesCountTitle.text = string.Empty;;
                m_piecesCountTitle.font = (Font)Resources.Load("gui/font/mtcorsva");
                m_piecesCountTitle.anchor = TextAnchor.LowerRight;
                m_piecesCountTitle.characterSize = 16;

                m_piecesCountTitle.transform.localScale = new Vector3(0.5f, 0.5f, 1);
                m_piecesCountTitle.transform.localRotation = Quaternion.identity;

                var piecesCountTitleRenderer = piecesCountTitleObject.AddComponent<MeshRenderer>();
                piecesCountTitleRenderer.castShadows = false;
                piecesCountTitleRenderer.receiveShadows = false;
                piecesCountTitleRenderer.material = m_piecesCountTitle.font.material;
                piecesCountTitleRenderer.material.shader = Shader.Find("GUI/Text Shader");
                piecesCountTitleRenderer.material.color = new Color(1f, 1f, 1f, 1f);
            }
            // For example, 3 found out of 5 pieces gives "3/5".
            m_piecesCountTitle.text = tool.piecesFound + "/" + tool.pieces;
        }
        else
        {
            if (m_piecesCountTitle != null)
            {
                // A single-piece tool removes any counter left behind by the previous tool.
                UnityEngine.Object.Destroy(m_piecesCountTitle.gameObject);
                m_piecesCountTitle = null;
            }
        }        
    }

    /// <summary>
    /// Caches the loaded texture. If loading returns null, the next call tries again.
    /// </summary>
    private static Texture dummyIcon()
    {
        if (s_toolDummyIcon == null)
        {
            s_toolDummyIcon = (Texture)Resources.Load("tools/dummy_item_icon");
        }
        return s_toolDummyIcon;
    }

    public TextMesh title { get { return m_title; } }

    public override void Awake()
    {
        OnAwake();
    }

    /// <summary>
    /// Sprite with common tool icon
    /// </summary>
    public Sprite toolIcon { get { return m_toolIcon; } }

    public Tool tool
    {
        get
        {
            return m_tool;
        }
        set
        {
            // Reassigning the same tool does nothing, so the icon is not rebuilt.
            if (m_tool != value)
            {
                // remove
                if (m_toolRep != null)
                {
                    // The old icon is destroyed before the new one is built, so at most one tool_
                    // object sits under the slot.
                    UnityEngine.Object.Destroy(m_toolRep);
                    m_toolIcon = null;
                    // hide title of this tool
                    if (value == null)
                    {
                        // The title text and the counter are cleared only when the slot is
                        // emptied. When switching to another tool, CreateToolRepresentation
                        // overwrites or removes them.
                        if (m_title != null)
                        {
                            m_title.text = string.Empty;
                        }
                        if (m_piecesCountTitle != null)
                        {
                            UnityEngine.Object.Destroy(m_piecesCountTitle.gameObject);
                            m_piecesCountTitle = null;
                        }
                    }
                }

                m_tool = value;

                // create new one
                if (m_tool != null)
                {
                    CreateToolRepresentation(m_tool);
                }
            }
        }
    }

    public override void MouseEntered(Vector2 mp)
    {
        base.MouseEntered(mp);
        // Hovering an empty slot shows no title.
        if (m_title != null && tool != null)
        {
            m_title.gameObject.SetActive(true);
        }
    }

    public override void MouseLeft(Vector2 mp)
    {
        base.MouseLeft(mp);
        if (m_title != null)
        {
            m_title.gameObject.SetActive(false);
        }
    }

    public override void DoUpdate(float timeDelta)
    {
        // While the inventory panel has an active tool, every slot's title is hidden.
        if (InventoryPanel.instance != null && InventoryPanel.instance.activeTool != null)
        {
            if (m_title != null)
            {
                m_title.gameObject.SetActive(false);
            }
            if (m_piecesCountTitle != null)
            {
                // The counter is hidden only on the slot whose tool is the active one, unless that
                // tool was taken by a click. For example, the active tool equals this slot's tool
                // and toolTakedByClick is false, so the counter is hidden.
                bool dislayed = InventoryPanel.instance.activeTool != tool || InventoryPanel.instance.toolTakedByClick;
                m_piecesCountTitle.renderer.enabled = dislayed;
                // Child renderers are switched too, so the counter and anything under it toggle
                // together.
                foreach (var label in m_piecesCountTitle.GetObjects<Renderer>(true))
                {
                    label.enabled = dislayed;
                }
            }
        }
        else if (m_piecesCountTitle != null && tool != null && !tool.flying)
        {
            // With no active tool, the counter is restored unless this slot's tool is flying.
            m_piecesCountTitle.renderer.enabled = true;
            foreach (var label in m_piecesCountTitle.GetObjects<Renderer>(true))
            {
                label.enabled = true;
            }
        }
        base.DoUpdate(timeDelta);
    }
}
