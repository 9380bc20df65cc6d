using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The slingshot (level "slingshot"), opened over a scene from a slingshot portal (Scene.CreateSlingshotLink)
/// with the tool that is shot. Its goal, tool and target position are the game states the scene wrote
/// ("slingshot_current_goal", "slingshot_&lt;goal&gt;_tool_is", "slingshot_&lt;goal&gt;_position_x/_y").
/// It is active when opened with the tool in hand; otherwise the tool has to be put on it first.
/// A click on the target shoots: the tool is used, the target is destroyed ("slingshot_&lt;goal&gt;_destroyed"),
/// the shot video plays, then the slingshot closes and the scene's callback for that target runs.
/// </summary>
public class Slingshot : Screen
{
    public const string GS_CURRENT_GOAL = "slingshot_current_goal";

    public static Action<Slingshot> OnStart;
    public static Action<Slingshot> OnClose;

    // the video of the next shot, set by the scene that has the slingshot
    public static string s_shotVideo = string.Empty;
    public static float s_shotVideoDuration = 0.0f;
    public static string s_shotVideoSound = string.Empty;
    public static string s_shotVideoSubtitles = string.Empty;
    public static string s_shotVideoVoice = string.Empty;

    private static Dictionary<string, Action> s_onTargetDestroy = new Dictionary<string, Action>();
    private static bool s_particlesEnabled = false;
    private static Color s_particlesStartColor = Color.white;
    private static Color s_particlesEndColor = Color.white;
    private static Slingshot s_instance;

    [SerializeField]
    private ActiveZone m_zoneTarget;

    private string m_goal = string.Empty;
    private string m_toolName = string.Empty;
    private bool m_isActive = false;
    private bool m_fired = false;
    private bool m_closed = false;

    #region static
    public static Slingshot Instance
    {
        get { return s_instance; }
    }

    public static bool IsTargetAlreadyDestroyed(string target)
    {
        return GameState.Has(DestroyedState(target));
    }

    /// <summary>
    /// What the scene does when the target is destroyed.
    /// </summary>
    public static void SetOnTargetDestroy(Action onTargetDestroy, string target)
    {
        s_onTargetDestroy[target] = onTargetDestroy;
    }

    /// <summary>
    /// The particles around the target, from startColor fading to endColor.
    /// </summary>
    public static void EnableParticles(Color startColor, Color endColor)
    {
        s_particlesEnabled = true;
        s_particlesStartColor = startColor;
        s_particlesEndColor = endColor;
    }

    public static void DisableParticles()
    {
        s_particlesEnabled = false;
    }

    public static bool particlesEnabled
    {
        get { return s_particlesEnabled; }
    }

    private static string DestroyedState(string target)
    {
        return "slingshot_" + target + "_destroyed";
    }
    #endregion

    /// <summary>
    /// True when the tool to shoot is on the slingshot.
    /// </summary>
    public bool IsActive
    {
        get { return m_isActive; }
    }

    public string goal
    {
        get { return m_goal; }
    }

    public override void Awake()
    {
        base.Awake();
        s_instance = this;
    }

    public override void Start()
    {
        base.Start();

        m_goal = (string)GameState.Get(GS_CURRENT_GOAL, string.Empty);
        m_toolName = (string)GameState.Get("slingshot_" + m_goal + "_tool_is", string.Empty);
        float x = Convert.ToSingle(GameState.Get("slingshot_" + m_goal + "_position_x", 0.0f));
        float y = Convert.ToSingle(GameState.Get("slingshot_" + m_goal + "_position_y", 0.0f));

        m_zoneTarget.globalPos = new Vector2(x, y);
        m_zoneTarget.cursor = Cursor.Type.Slingshot;
        m_zoneTarget.onMouseClick += OnTargetClick;

        m_isActive = ToolInHand();

        if (IngamePanel.instance != null)
        {
            IngamePanel.OnBackAction = Close;
        }

        if (OnStart != null)
        {
            OnStart(this);
        }
    }

    private bool ToolInHand()
    {
        InventoryPanel panel = GenericPanel<InventoryPanel>.instance;
        return panel != null && panel.activeTool != null && panel.activeTool.name == m_toolName;
    }

    private void OnTargetClick(MouseResponder zone)
    {
        if (m_fired)
        {
            return;
        }
        if (!m_isActive)
        {
            if (!ToolInHand())
            {
                return;
            }
            m_isActive = true;
        }
        Fire();
    }

    private void Fire()
    {
        m_fired = true;

        InventoryPanel panel = GenericPanel<InventoryPanel>.instance;
        if (ToolInHand())
        {
            panel.activeTool.state = 0;
            panel.DropActiveTool(false, true);
        }
        else if (Tools.HaveAlive(m_toolName))
        {
            Tools.Set(m_toolName, 0);
        }
        GameState.Set(DestroyedState(m_goal), true);

        if (string.IsNullOrEmpty(s_shotVideo))
        {
            Finish();
            return;
        }

        string[] sounds = string.IsNullOrEmpty(s_shotVideoSound) ? new string[0] : new string[] { s_shotVideoSound };
        Movie movie;
        if (!string.IsNullOrEmpty(s_shotVideoVoice) && !string.IsNullOrEmpty(s_shotVideoSubtitles))
        {
            movie = PlayDialogMovie(s_shotVideo, s_shotVideoDuration, s_shotVideoSubtitles, s_shotVideoVoice, sounds);
        }
        else
        {
            movie = PlayMovieWithSound(s_shotVideo, s_shotVideoDuration, sounds);
        }
        movie.onFinish += Finish;
    }

    private void Finish()
    {
        Action onTargetDestroy;
        if (s_onTargetDestroy.TryGetValue(m_goal, out onTargetDestroy))
        {
            s_onTargetDestroy.Remove(m_goal);
        }

        Close();

        if (onTargetDestroy != null)
        {
            onTargetDestroy();
        }
    }

    public void Close()
    {
        if (m_closed)
        {
            return;
        }
        if (App.screenStack.Contains(this))
        {
            App.screenStack.Pop(this);
        }
        else
        {
            OnLeave();
            Destroy();
        }
    }

    public override void OnLeave()
    {
        m_closed = true;
        base.OnLeave();
        if (s_instance == this)
        {
            s_instance = null;
        }
        if (OnClose != null)
        {
            OnClose(this);
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        if (s_instance == this)
        {
            s_instance = null;
        }
    }
}
