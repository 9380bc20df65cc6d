/*
 * Builds one dressing-room supertask from an XML node. The constructor finds the tool by name in
 * the given list and parses the positions and radius. It creates the optional face sprite and
 * target sprite under the parent and hides both. Execute reveals the sprites and records
 * completion in GameState under a key made from a template. Executed reads that same key.
 * CanBeExecuted combines it with tool readiness and the "dressing_room_glass_used" flag, which
 * decides whether face tasks or non-face tasks can run.
 */
using System.Xml;
using System.Collections.Generic;
using UnityEngine;


public class DressingSupertaskData
{
    public const string GS_NAME_TAG         = "<name>";
    public const string GS_CHARACTER_TAG    = "<character>";
    /// <summary>
    /// Both tags are replaced to build the key, so character "c1" with name "t2" gives
    /// "dressing_c1_supertask_t2_execuded".
    /// </summary>
    public const string GS_EXECUTED         = "dressing_<character>_supertask_<name>_execuded";
    
    private DressingToolData m_tool = null;
    private string m_name = string.Empty;

    /// <summary>
    /// These fields hold only the folder until the constructor appends the character subfolder and
    /// file name.
    /// </summary>
    private string m_targetIconAddress = "gui/dressing_room/texture/";
    private string m_faceIconAddress = "gui/dressing_room/texture/";

    private Vector3 m_position = Vector3.zero;
    private Vector3 m_facePosition = Vector3.zero;
    /// <summary>
    /// This default is always overwritten by the "r" attribute at the end of the constructor.
    /// </summary>
    private float m_radius = 100f;

    private bool m_face = false;

    private Sprite m_layerTargetIcon = null;
    private Sprite m_layerFaceIcon = null;
    
    private string m_character = string.Empty;

    public DressingSupertaskData(XmlNode supertask, List<DressingToolData> tools, string character, Transform parent)
    {
        // Attributes["x"] returns null for a missing attribute, so reading .Value then throws.
        // Attributes name, tool, face, target_icon and r are needed on every node. The face_icon*
        // attributes are needed only when face is "1", and the target_icon_* coordinates only when
        // target_icon is non-empty.
        m_name = supertask.Attributes["name"].Value;

        // The first tool whose Name matches wins. If none matches, m_tool stays null.
        foreach (DressingToolData tool in tools)
        {
            if (tool.Name == supertask.Attributes["tool"].Value)
            {
                m_tool = tool;
                break;
            }
        }

        // Only the exact string "1" makes this a face supertask.
        m_face = supertask.Attributes["face"].Value == "1";

        if (m_face)
        {
            m_faceIconAddress = "gui/dressing_room/texture/" + character + "/" + supertask.Attributes["face_icon"].Value;
            // float.Parse reads numbers in the current culture's format.
            m_facePosition = new Vector3( float.Parse(supertask.Attributes["face_icon_x"].Value),
                                            float.Parse(supertask.Attributes["face_icon_y"].Value),
                                            float.Parse(supertask.Attributes["face_icon_z"].Value));

            //создаём лицо для клика
            GameObject face = new GameObject(supertask.Attributes["face_icon"].Value);
            m_layerFaceIcon = face.AddComponent<Sprite>();
            face.transform.parent = parent;
            
            m_layerFaceIcon.Init(Resources.Load("vexi_shared_res/Shaders/Normal") as Shader, SubstituteHDTextures.ResourcesLoad(m_faceIconAddress));
            m_layerFaceIcon.HotSpotToCenter();
            m_layerFaceIcon.Resize();
            // This sets the world position after parenting, so the XML coordinates are global, not
            // relative to parent.
            face.transform.position = FacePosition3;
            // The sprite stays hidden until Execute shows it.
            m_layerFaceIcon.Hide();
        }

        //если у задачи есть иконка цели
        //суперзадача может содержать в себе спрайт с иконкой для сосиски или только спрайт с лицом, тогда не используется иконка цели
        if (supertask.Attributes["target_icon"].Value != string.Empty)
        {
            // An empty target_icon skips this whole block, leaving m_layerTargetIcon null and
            // m_position zero, which is the face-only case.
            m_targetIconAddress = "gui/dressing_room/texture/" + character + "/" + supertask.Attributes["target_icon"].Value;
            m_position = new Vector3(float.Parse(supertask.Attributes["target_icon_x"].Value),
                                        float.Parse(supertask.Attributes["target_icon_y"].Value),
                                        float.Parse(supertask.Attributes["target_icon_z"].Value));
            
            GameObject target = new GameObject(supertask.Attributes["target_icon"].Value);
            m_layerTargetIcon = target.AddComponent<Sprite>();
            target.transform.parent = parent;
            
            m_layerTargetIcon.Init( Resources.Load("vexi_shared_res/Shaders/Normal") as Shader, SubstituteHDTextures.ResourcesLoad(m_targetIconAddress));
            m_layerTargetIcon.HotSpotToCenter();
            m_layerTargetIcon.Resize();
            target.transform.position = Position3;
            m_layerTargetIcon.Hide();

            
        }

        m_radius = float.Parse(supertask.Attributes["r"].Value);

        m_character = character;
    }
    /// <summary>
    /// имя суперзадачи
    /// </summary>
    public string Name
    {
        get
        {
            return m_name;
        }
    }
    /// <summary>
    /// используемый в задаче инструмент
    /// </summary>
    public DressingToolData Tool
    {
        get
        {
            return m_tool;
        }
    }
    /// <summary>
    /// адрес иконки сосиски
    /// </summary>
    public string IconAddress
    {
        get
        {
            return m_targetIconAddress;
        }
    }
    /// <summary>
    /// поиция иконки сосиски
    /// </summary>
    public Vector3 Position3
    {
        get
        {
            return m_position;
        }
    }
    /// <summary>
    /// позиция иконки лица для зоркалки
    /// </summary>
    public Vector3 FacePosition3
    {
        get
        {
            return m_facePosition;
        }
    }
    /// <summary>
    /// позиция иконки сосиски или иконки лица для зоркалки на плоскости
    /// </summary>
    public Vector2 Position2
    {
        get
        {
            // This returns the face position for face tasks and the target position otherwise,
            // dropping z.
            if (!m_face)
                return new Vector2(m_position.x, m_position.y);
            else return new Vector2(m_facePosition.x, m_facePosition.y);
        }
    }
    /// <summary>
    /// радиус срабатывания
    /// </summary>
    public float R
    {
        get
        {
            return m_radius;
        }
    }
    /// <summary>
    /// если истина - суперзадача использует инструмент зеркало, если ложь - то любой другой
    /// </summary>
    public bool Face
    {
        get
        {
            return m_face;
        }
    }
    /// <summary>
    /// попытка выполнить суперзадачу
    /// </summary>
    /// <returns>если попытка успешна, то возвращает истину и ставит флаг выполнения задачи.</returns>
    public bool Execute()
    {
        // A non-face task shows its target icon and returns GameState.SetIfNot on the completion
        // key. A face task does the same only while "dressing_room_glass_used" is set. Without
        // that flag it merely re-shows the target icon of an already executed task and returns
        // false.
        if (!m_face)
        {
            m_layerTargetIcon.Show();
            return GameState.SetIfNot(GS_EXECUTED.Replace(GS_CHARACTER_TAG, m_character).Replace(GS_NAME_TAG, m_name), true);
        }
        else
        {
            if (GameState.Has("dressing_room_glass_used"))
            {
                // The target icon is optional for face tasks, hence the null check here, while the
                // face icon always exists on this path.
                if (m_layerTargetIcon != null)
                    m_layerTargetIcon.Show();

                m_layerFaceIcon.Show();

                return GameState.SetIfNot(GS_EXECUTED.Replace(GS_CHARACTER_TAG, m_character).Replace(GS_NAME_TAG, m_name), true);
            }
            else
            {
                if (Executed && m_layerTargetIcon != null)
                {
                    m_layerTargetIcon.Show();
                }
            }
            
        }
        return false;
    }
    /// <summary>
    /// можно ли выполнить задачу
    /// </summary>
    public bool CanBeExecuted
    {
        get
        {
            // Example: a non-face task with a ready tool, not yet executed, gives false once the
            // glass flag is set. A face task in the same state gives true.
            return m_tool.Ready && ((m_face && GameState.Has("dressing_room_glass_used")) || (!m_face && !GameState.Has("dressing_room_glass_used"))) && !Executed;
        }
    }
    /// <summary>
    /// выполнено ли задание
    /// </summary>
    public bool Executed
    {
        get
        {
            // This uses the same key construction as Execute, so both always refer to the same
            // GameState entry.
            return GameState.Has(GS_EXECUTED.Replace(GS_CHARACTER_TAG, m_character).Replace(GS_NAME_TAG, m_name));
        }
    }
    /// <summary>
    /// иконка сосиски
    /// </summary>
    public Sprite TargetIcon
    {
        get
        {
            return m_layerTargetIcon;
        }
    }
    /// <summary>
    /// иконка лица для зоркалки
    /// </summary>
    public Sprite FaceIcon
    {
        get
        {
            return m_layerFaceIcon;
        }
    }
}
