using System.Collections.Generic;
using UnityEngine;
using System;


/// <summary>
/// содержит в себе идентификационный банк одной ячейки инвентаря с инструментами
/// </summary>
public class DressingToolSlot : GameContainer
{
    /// <summary>
    /// слой с бачком для всех инструментов
    /// </summary>
    private Sprite m_layerBox = null;
    /// <summary>
    /// слой с открытой передней стенкой бачка
    /// </summary>
    private Sprite m_layerCoverOpened = null;
    /// <summary>
    /// слой с закрытой передней стенкой бачка
    /// </summary>
    private Sprite m_layerCoverClosed = null;
    /// <summary>
    /// активная зона для открытия дверцы
    /// </summary>
    private ActiveZone m_openZone = null;
    /// <summary>
    /// активная зона для закрытия дверцы
    /// </summary>
    private ActiveZone m_closeZone = null;
    /// <summary>
    /// слой с миниатюрами инструментов
    /// </summary>
    private Sprite m_layerPreview = null;
    /// <summary>
    /// словарь иконок к инструментам
    /// </summary>
    private Dictionary<DressingToolData, Sprite> m_icons = new Dictionary<DressingToolData, Sprite>();
    /// <summary>
    /// словарь мини-иконок к инструментам
    /// </summary>
    private Dictionary<DressingToolData, Sprite> m_minis = new Dictionary<DressingToolData, Sprite>();
    /// <summary>
    /// словарь инструментов из инвентаря
    /// </summary>
    private Dictionary<DressingToolData, Sprite> m_toolElements = new Dictionary<DressingToolData, Sprite>();
    /// <summary>
    /// список инструментов в данном слоте
    /// </summary>
    private List<DressingToolData> m_tools = new List<DressingToolData>();

    /// <summary>
    /// создание экземпляра
    /// </summary>
    public DressingToolSlot()
    {
    }

    /// <summary>
    /// Intentionally empty.
    /// </summary>
    public virtual void Start()
    {
    }

    /// <summary>
    /// Zone visibility saved by Hide and restored by Show. The open zone starts visible and the
    /// close zone starts hidden.
    /// </summary>
    private bool m_openZoneWasVisibled = true;
    private bool m_closeZoneWasVisibled;
    
    private bool m_zoomedIn;
    private bool m_coverOpened;
    private bool m_visible = true;
    private bool m_inVievZone = true;
    /// <summary>
    /// статический конструктор инструмента в ячейке
    /// </summary>
    /// <param name="name">название ячейки (скорее всего, не используется)</param>
    /// <param name="parent">родительская ячейка</param>
    /// <param name="globalPos">позиция ячейки в глобальных координатах</param>
    /// <param name="coverRight">дверца зеркальна если значение истинно</param>
    /// <returns></returns>
    public static DressingToolSlot Create(string name, GameObject parent, Vector3 globalPos, bool coverRight)
    {
        // Built only through Create. The plain constructor sets up no layers.
        GameObject slotObj = new GameObject("slot_" + name);
        // Position is set before parenting, and assigning transform.parent keeps world position,
        // so globalPos is the slot's world position.
        slotObj.transform.position = globalPos;
        slotObj.transform.parent = parent.transform;

        DressingToolSlot ret = slotObj.AddComponent<DressingToolSlot>();
        GameObject boxObj = new GameObject("box");
        boxObj.transform.parent = ret.transform;
        boxObj.transform.localPosition = Vector3.zero;
        ret.m_layerBox = boxObj.AddComponent<Sprite>();
        ret.m_layerBox.Init(Resources.Load("vexi_shared_res/Shaders/Normal") as Shader, SubstituteHDTextures.ResourcesLoad("gui/dressing_room/texture/box_small"));

        GameObject coverOpenedObj = new GameObject("cover_opened");
        coverOpenedObj.transform.parent = boxObj.transform;
        // coverRight uses different offsets and a rotation for both cover layers.
        if (coverRight)
        {
            coverOpenedObj.transform.localPosition = new Vector3(32.5f, 194f, -30f);
            coverOpenedObj.transform.rotation = new Quaternion(0f, 0f, 180f, 1f);
        }
        else
        {
            coverOpenedObj.transform.localPosition = new Vector3(137f, -10f, -30f);
        }
        ret.m_layerCoverOpened = coverOpenedObj.AddComponent<Sprite>();
        ret.m_layerCoverOpened.Init(Resources.Load("vexi_shared_res/Shaders/Normal") as Shader, SubstituteHDTextures.ResourcesLoad("gui/dressing_room/texture/box_cover_opened"));
        // The opened cover starts invisible. The closed cover ignores the mouse so clicks reach
        // the open zone behind it.
        ret.m_layerCoverOpened.opacity = 0f;
        
        GameObject coverClosedObj = new GameObject("cover_closed");
        coverClosedObj.transform.parent = boxObj.transform;
        if (coverRight)
        {
            coverClosedObj.transform.localPosition = new Vector3(188f, 182f, -29f);
            coverClosedObj.transform.rotation = new Quaternion(0f, 0f, 180f, 1f);
        }
        else
        {
            coverClosedObj.transform.localPosition = new Vector3(-13f, -1f, -29f);
        }
        ret.m_layerCoverClosed = coverClosedObj.AddComponent<Sprite>();
        ret.m_layerCoverClosed.Init(Resources.Load("vexi_shared_res/Shaders/Normal") as Shader , SubstituteHDTextures.ResourcesLoad("gui/dressing_room/texture/box_cover_closed"));
        ret.m_layerCoverClosed.ignoreMouse = true;
 
        GameObject openZoneObj = new GameObject("zone_open_box");
        // World z of -70 is set first, and only x and y are then replaced in local space, so the
        // local z left by parenting is kept.
        openZoneObj.transform.position = new Vector3(0f, 0f, -70f);
        openZoneObj.transform.parent = boxObj.transform;
        openZoneObj.transform.localPosition = new Vector3(90f, 90f, openZoneObj.transform.localPosition.z);

        ret.m_openZone = openZoneObj.AddComponent<ActiveZone>();

        BoxCollider openBox = openZoneObj.AddComponent<BoxCollider>();

        // Collider centre is the zone's origin, so at unit scale it spans 10..170 on both axes in
        // box units.
        openBox.size = new Vector3(160f,160f,0f);

        ret.m_openZone.onMouseClick += ret.Open;

        GameObject closeZoneObj = new GameObject("zone_close_box");
        // Placed one unit lower in z than the open zone.
        closeZoneObj.transform.position = new Vector3(0f, 0f, -71f);
        closeZoneObj.transform.parent = boxObj.transform;
        if (coverRight)
        {
            closeZoneObj.transform.localPosition = new Vector3(30f, 90f, closeZoneObj.transform.localPosition.z);
        }
        else
        {
            closeZoneObj.transform.localPosition = new Vector3(150f, 95f, closeZoneObj.transform.localPosition.z);
        }
        ret.m_closeZone = closeZoneObj.AddComponent<ActiveZone>();

        BoxCollider closeBox = closeZoneObj.AddComponent<BoxCollider>();

        // For coverRight this spans x 10..50 and y 10..170. Otherwise it spans x 130..170 and y
        // 15..175.
        closeBox.size = new Vector3(40f, 160f, 0f);

        ret.m_closeZone.onMouseClick += ret.Close;

        // Starts hidden. Open shows it after a delay.
        ret.m_closeZone.Hide();

        return ret;
    }
    /// <summary>
    /// добавление нового инструмента в ячейку
    /// </summary>
    /// <param name="tool">добавляемый инструмент</param>
    /// <param name="onZoomIn">функция увеличения камеры на инструменте по клику</param>
    public void AddTool(DressingToolData tool, Action<MouseResponder> onZoomIn)
    {
        // Duplicates are allowed in the list, but the dictionary Add calls below throw
        // ArgumentException for a tool added twice.
        m_tools.Add(tool);

        //если это инструмент папки
        if (tool.TargetTool)
        {
            //иконка цели в папке
            GameObject iconObj = new GameObject("tool_" + tool.Name + "_icon");
            Sprite icon = iconObj.AddComponent<Sprite>();
            icon.Init(Resources.Load("vexi_shared_res/Shaders/Normal") as Shader, SubstituteHDTextures.ResourcesLoad(tool.Icon));
            icon.HotSpotToCenter();
            icon.Resize();
            iconObj.transform.parent = m_layerBox.transform;
            iconObj.transform.localPosition = new Vector3(tool.IconPos.x, tool.IconPos.y, -1f);
            // Icons are placed at z -1 and minis at z -2 relative to the box.
            m_icons.Add(tool, icon);
            icon.Hide();

            //мелькая иконка под крышкой
            GameObject miniObj = new GameObject("tool_" + tool.Name + "_mini");
            miniObj.transform.parent = m_layerBox.transform;
            miniObj.transform.localPosition = new Vector3(tool.MiniPos.x, tool.MiniPos.y, -2f);
            Sprite mini = miniObj.AddComponent<Sprite>();
            mini.Init(Resources.Load("vexi_shared_res/Shaders/Normal") as Shader,SubstituteHDTextures.ResourcesLoad(tool.Mini));            
            // Multicast handlers run in subscription order, so the caller's zoom runs before this
            // slot's ZoomIn.
            mini.onMouseClick += onZoomIn;
            mini.onMouseClick += ZoomIn;
            m_minis.Add(tool, mini);

            //картинка под иконкой, когда крышка открывается
            GameObject previewObj = new GameObject("tool_" + tool.Name + "_prev");
            // Parented to the closed cover, so the preview sits on that cover.
            previewObj.transform.parent = m_layerCoverClosed.transform;
            previewObj.transform.localPosition = new Vector3(tool.PrevPos.x, tool.PrevPos.y, -1f);
            Sprite preview = previewObj.AddComponent<Sprite>();
            preview.Init(Resources.Load("vexi_shared_res/Shaders/Normal") as Shader, SubstituteHDTextures.ResourcesLoad(tool.Prev));            
            preview.ignoreMouse = true;
            // Only the last target tool's preview is kept. Open, Close and Show use it, so the
            // slot needs at least one target tool before they run.
            m_layerPreview = preview;
        }
        //если же это инструмент из инвентаря, то загружаем их
        else
        {
            GameObject toolObj = new GameObject("tool_" + tool.Name);
            Sprite sprTool = toolObj.AddComponent<Sprite>();
            sprTool.Init(Resources.Load("vexi_shared_res/Shaders/Normal") as Shader, SubstituteHDTextures.ResourcesLoad(tool.Tool));
            sprTool.HotSpotToCenter();
            sprTool.Resize();
            // Parented to the slot's parent, outside this slot's own hierarchy.
            toolObj.transform.parent = this.transform.parent;
            // Each later inventory tool gets a depth one lower: -90, -91, -92 and so on.
            toolObj.transform.localPosition = new Vector3(tool.ToolPos.x, tool.ToolPos.y, -90 - m_toolElements.Count);
            sprTool.Hide();


            m_toolElements.Add(tool, sprTool);
        }

        ValidateLayers();
    }
    /// <summary>
    /// функция открытия бачка
    /// </summary>
    /// <param name="responder"></param>
    public void Open(MouseResponder responder)
    {
        Root.GetComponent<Scene>().PlaySoundMultiShot("dressing_room/common/open_mini_box");
        // The flag is set before ValidateLayers so the icons appear as the cover opens.
        m_coverOpened = true;
        ValidateLayers();
        m_openZone.Hide();
        m_layerCoverClosed.FadeOut();m_layerCoverClosed.ignoreMouse = true;
        m_layerPreview.FadeOut();
        m_layerCoverOpened.FadeIn();
        // For 0.3 s neither zone is shown, because the open zone is already hidden.
        AddTimer(0.3f, t => m_closeZone.Show());
    }
    /// <summary>
    /// функция закрытия бачка
    /// </summary>
    /// <param name="responder"></param>
    public void Close(MouseResponder responder)
    {
        Root.GetComponent<Scene>().PlaySoundMultiShot("dressing_room/common/button_close");
        m_coverOpened = false;


        m_closeZone.Hide();m_layerCoverClosed.FadeIn(); m_layerCoverClosed.ignoreMouse = false;
        m_layerPreview.FadeIn();
        m_layerCoverOpened.FadeOut();
        // The open zone comes back after 0.3 s. Until then neither zone is shown.
        AddTimer(0.3f, t => m_openZone.Show());

        ValidateLayers();
    }


    public void Hide()
    {
        // Read before base.Hide so Show can restore the zones to their state before hiding.
        m_openZoneWasVisibled = m_openZone.visible;
        m_closeZoneWasVisibled = m_closeZone.visible;
        base.Hide();
        m_visible = false;
    }

    public void Show()
    {
        base.Show();
        m_openZone.visible = m_openZoneWasVisibled;
        m_closeZone.visible = m_closeZoneWasVisibled;
        m_visible = true;
        ValidateLayers();
        // The closed cover blocks clicks only while it is visible, which means nonzero opacity.
        m_layerCoverClosed.ignoreMouse = m_layerCoverClosed.opacity == 0;
        m_layerPreview.ignoreMouse = true;
    }

    /// <summary>
    /// Hides the base member. Code holding a GameContainer reference uses the base visible and
    /// skips the zone restore.
    /// </summary>
    public new bool visible {
        get { return m_visible; }
        set { if (value) Show(); else Hide(); }
    }

    /// <summary>
    /// корректировка слоёв с отображением инструментов
    /// </summary>
    public void ValidateLayers()
    {
        foreach (DressingToolData tool in m_tools)
        { 
            //если инструмент имеется - отображем иконку инструмента.
            //если инструмент используется другой папкой - отображем мини-иконку
            if (m_icons.ContainsKey(tool))
            {
                // An icon is shown only when the tool is ready, the cover is open and the slot is
                // in the view zone. A mini is shown in the same state when the tool is not ready.
                m_icons[tool].visible = tool.Ready && m_coverOpened && m_inVievZone;
                m_minis[tool].visible = !tool.Ready && tool.TargetTool && m_coverOpened && m_inVievZone;
           }
            
            //отображаем инструменты из инвентаря при зумировании
            if (m_toolElements.ContainsKey(tool) && m_zoomedIn)
            {
                m_toolElements[tool].visible = tool.Ready;
            }
            else if (!m_zoomedIn && m_toolElements.ContainsKey(tool))
            {
                    m_toolElements[tool].Hide();
            }
        }
    }
    /// <summary>
    /// функция зумирования на инструменте
    /// </summary>
    /// <param name="responder"></param>
    public void ZoomIn(MouseResponder responder)
    {
        // Shows the ready tools directly, because m_zoomedIn is still false until the loop
        // finishes.
        foreach (DressingToolData tool in m_tools)
        {
            if (m_toolElements.ContainsKey(tool))
            {
                m_toolElements[tool].visible = tool.Ready;
            }
        }
        m_zoomedIn = true;
    }
    /// <summary>
    /// функция от зумирования на инструменте
    /// </summary>
    /// <param name="responder"></param>
    public void ZoomOut(MouseResponder responder)
    {
        foreach (DressingToolData tool in m_tools)
        {
            if (m_toolElements.ContainsKey(tool))
            {
                m_toolElements[tool].Hide();
            }
        }
        m_zoomedIn = false;
        ValidateLayers();
    }
    /// <summary>
    /// статус зумирования
    /// </summary>
    public bool ZoomedIn
    {
        get
        {
            return m_zoomedIn;
        }
    }
    /// <summary>
    /// содержится ли инструмент в данной ячейке
    /// </summary>
    /// <param name="tool">инструмент</param>
    /// <returns>истина, если инструмент существует в ячейке</returns>
    public bool ContainsTool(DressingToolData tool)
    {
        return m_tools.Contains(tool);
    }
    /// <summary>
    /// данные об инструменте из инвентаря
    /// </summary>
    /// <param name="tool">инструмент из словаря</param>
    /// <returns>слой с инструментом</returns>
    public Sprite GetToolSprite(DressingToolData tool)
    {
        // Target tools have no inventory sprite. An inventory tool that is not in this slot throws
        // KeyNotFoundException.
        if (tool.TargetTool)
        {
            return null;
        }
        else
        {
            return m_toolElements[tool];
        }
    }
    /// <summary>
    /// данные об инструменте из аптечки
    /// </summary>
    /// <param name="tool">инструмент из словаря</param>
    /// <returns>слой с иконкой</returns>
    public Sprite GetIconSprite(DressingToolData tool)
    {
        // Returns null instead of throwing when the tool is not a target tool or is not in this
        // slot.
        return (tool.TargetTool && m_icons.ContainsKey(tool))?m_icons[tool]: null;
    }
    /// <summary>
    /// открыт ли слой
    /// </summary>
    public bool CoverOpened
    {
        get
        {
            return m_coverOpened;
        }
    }
    /// <summary>
    /// показывается ли слой в данный момент.
    /// свойство не связанно с visible - оно необходимо для анимации при огибании персонажа вокруг ячейки инвентаря
    /// </summary>
    public bool InViewZone
    {
        get
        {
            return m_inVievZone;
        }
        set
        {
            m_inVievZone = value;
        }
    }
    /// <summary>
    /// получает позицию активной зоны открытия слоя, с иконками
    /// </summary>
    public Vector2? CentralPoint
    {
        get
        {
            return m_openZone.globalPos;
        }
    }
    /// <summary>
    /// получает слой с зоной открытия
    /// </summary>
    public ActiveZone ZoneOpen
    {
        get
        {
            return m_openZone;
        }
    }
}
