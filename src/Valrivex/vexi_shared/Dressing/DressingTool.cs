using System.Xml;
using UnityEngine;

/// <summary>
/// Tool description built in one of two ways. The target-tool constructor fills icon, prev and
/// mini. The inventory constructor fills tool and toolPos. Fields the chosen constructor skips keep
/// their defaults.
/// </summary>
public class DressingToolData
{
    public const string TEXTURE_FOLDER  = "gui/dressing_room/texture/";


    /// <summary>
    /// Column and slot are ushort, range 0..65535.
    /// </summary>
    private ushort m_col = 0;
    private ushort m_slot = 0;
    private bool m_ready = false;
    private bool m_isTargetTool = false;
    private string m_name = string.Empty;
    /// <summary>
    /// Icon and prev fall back to this dummy image when an empty string is passed.
    /// </summary>
    private string m_icon = "vexi_shared_res/tools/dummy_item_icon";
    private string m_prev = "vexi_shared_res/tools/dummy_item_icon";
    private string m_mini = string.Empty;
    private string m_tool = string.Empty;
    private Vector2 m_iconPos = Vector2.zero;
    private Vector2 m_prevPos = Vector2.zero;
    private Vector2 m_miniPos = Vector2.zero;
    private Vector2 m_toolPos = Vector2.zero;

     /// <summary>
    /// декодирование инструмента из инструмента целеуказания
    /// </summary>
    /// <param name="scenario">сцена</param>
    /// <param name="name">название инструмента</param>
    /// <param name="ready">готовность инструмента</param>
    /// <param name="col">колонка</param>
    /// <param name="slot">слот</param>
    /// <param name="isTargetTool">является ли активным инструментом для задачи</param>
    /// <param name="icon">иконка целеуказателя в аптече</param>
    /// <param name="prev">картинка инструмента под иконкой</param>
    /// <param name="mini">мини-картинка под инструментом</param>
    /// <param name="iconPos">позиция иконки целеуказателя</param>
    /// <param name="prevPos">позиция картинка инструмента под иконкой</param>
    /// <param name="miniPos">позиция мини-картинки под инструментом</param>
    public DressingToolData( string scenario, 
                             string name, 
                             ushort col, 
                             ushort slot, 
                             bool ready, 
                             string icon, 
                             string prev, 
                             string mini, 
                             Vector2 iconPos, 
                             Vector2 prevPos, 
                             Vector2 miniPos, 
                             bool isTargetTool = false)
    {
        m_name = name;
        m_col = col;
        m_slot = slot;
        // A null icon passes this test. String concatenation treats null as empty, so the result
        // is the folder path ending in "/" and not the dummy image.
        if (icon != string.Empty)
        {
            // Scenario "s1" with icon "a" gives "gui/dressing_room/texture/s1/a".
            m_icon = TEXTURE_FOLDER + scenario + "/" + icon;
        }
        if (prev != string.Empty)
        {
            m_prev = TEXTURE_FOLDER + scenario + "/" + prev;
        }
        // Mini has no fallback. An empty mini gives "gui/dressing_room/texture/s1/" for scenario
        // "s1".
        m_mini = TEXTURE_FOLDER + scenario + "/" + mini;
        m_iconPos = iconPos;
        m_prevPos = prevPos;
        m_miniPos = miniPos;
        m_ready = ready;
        m_isTargetTool = isTargetTool;
    }

    /// <summary>
    /// декодирование предмета из инвентаря
    /// </summary>
    /// <param name="scenario">сцена</param>
    /// <param name="name">название инструмента</param>
    /// <param name="ready">готовность инструмента</param>
    /// <param name="col">колонка</param>
    /// <param name="slot">слот</param>
    /// <param name="tool">само изоброжение инструмента</param>
    /// <param name="toolPos">положение инструмента</param>
    public DressingToolData(string scenario, string name, ushort col, ushort slot, bool ready, string tool, Vector2 toolPos)
    {
        // Inventory tools are never target tools. Their icon and prev stay the dummy image, mini
        // stays empty, and the icon, prev and mini positions stay zero.
        m_name = name;
        m_col = col;
        m_slot = slot;
        m_ready = ready;
        m_isTargetTool = false;
        m_tool = TEXTURE_FOLDER + scenario + "/" + tool;
        m_toolPos = toolPos;
    }
    public DressingToolData(XmlNode toolData)
    {
        throw new System.Exception("not created constructor");
    }
    /// <summary>
    /// название инструмента
    /// </summary>
    public string Name
    {
        get
        {
            return m_name;
        }
    }
    /// <summary>
    /// номер колонки, в которой хранится инструмент
    /// </summary>
    public ushort Col
    {
        get
        {
            return m_col;
        }
    }
    /// <summary>
    /// номер ячейки в колонке, в которых храниться инструмент
    /// </summary>
    public ushort Slot
    {
        get
        {
            return m_slot;
        }
    }
    /// <summary>
    /// адрес иконки-целеуказателя в аптечке (если он есть)
    /// </summary>
    public string Icon
    {
        get
        {
            return m_icon;
        }
    }
    /// <summary>
    /// адрес иконки инструмента под иконкой-целеуказателем в аптечке (если она есть)
    /// </summary>
    public string Prev
    {
        get
        {
            return m_prev;
        }
    }
    /// <summary>
    /// адрес мини-иконки инструмента под иконой в аптечке
    /// </summary>
    public string Mini
    {
        get
        {
            return m_mini;
        }
    }
    /// <summary>
    /// адрес самого инструмента в инвентаре
    /// </summary>
    public string Tool
    {
        get
        {
            return m_tool;
        }
    }
    /// <summary>
    /// позиция иконки-целеуказателя
    /// </summary>
    public Vector2 IconPos
    {
        get
        {
            return m_iconPos;
        }
    }
    /// <summary>
    /// позиция иконки инструмента под иконкой в аптечке
    /// </summary>
    public Vector2 PrevPos
    {
        get
        {
            return m_prevPos;
        }
    }
    /// <summary>
    /// позиция мини-иконки
    /// </summary>
    public Vector2 MiniPos
    {
        get
        {
            return m_miniPos;
        }
    }
    /// <summary>
    /// позиция самого инструмента в инвентаре
    /// </summary>
    public Vector2 ToolPos
    {
        get
        {
            return m_toolPos;
        }
    }
    /// <summary>
    /// готовность инструмента
    /// </summary>
    public bool Ready
    {
        get
        {
            return m_ready;
        }
        // The only member that can change after construction. Slot layer checks and supertask
        // checks read its current value.
        set
        {
            m_ready = value;
        }
    }
    /// <summary>
    /// является ли инструмент активным для данной задачи
    /// </summary>
    public bool TargetTool
    {
        // Decides which sprites DressingToolSlot creates for the tool and which dictionaries hold
        // it.
        get
        {
            return m_isTargetTool;
        }
    }
}
