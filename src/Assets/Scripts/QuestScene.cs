/*
 * Runs a quest level scene that may be wider than the screen. On awake it turns on scrolling when
 * needed, and LateUpdate clamps the horizontal position to the scene's edges every frame. Start
 * records and saves this level as the profile's last level, reloads and shows the inventory panel,
 * and hides the hidden-object and minigame panels. It then fires the first-visit or revisit event
 * and stores the dressing room background in the game state. Leaving the scene resets the static
 * slingshot video settings.
 */
using UnityEngine;

//
// Scene class for quests: supports scrolling of wide scenes and sets the dressing room background.
//
public class QuestScene : Scene
{
	/// <summary>
	/// Dressing room background stored in the game state when the scene starts.
	/// </summary>
	[SerializeField]
	private DressingRoom.Background m_dressinBg;

	[SerializeField]
	private float m_sceneWidth = App.ScreenWidth;

    public QuestScene() : base ()
    {

    }

    /// <summary>
    /// Turns on scrolling when the display is not widescreen or the scene is wider than the screen,
    /// giving each side half the extra width; a 1600 wide scene in a 1024 view scrolls 288 each
    /// way.
    /// </summary>
    private void OnAwake()
    {
        if(!App.widescreen || m_sceneWidth > App.ScreenWidth)
        {
            m_scrollLeftDistance = (m_sceneWidth - UI.viewSize.x)*0.5f;
            m_scrollRightDistance = (m_sceneWidth-UI.viewSize.x)*0.5f;
            scrolled = true;
		}
    }

    public override bool scrolled
    {
        set
        {
            // A changed value goes to the base setter; setting the same value again instead
            // rebuilds or removes the indicators to match it.
            if(m_scrolled != value)
            {
                base.scrolled = value;
            }
            else
            {
                if(m_scrolled)
                    CreateScrollIndicators();
                else
                    DestroyScrollIndicators();
            }
        }
        get
        {
            return base.scrolled;
        }
    }

    private void OnStart()
    {
        if (m_isFirstVisit && OnFirstVisit != null)
        {
            OnFirstVisit(this);
        }
        else if (!m_isFirstVisit && OnRevisit != null)
        {
            OnRevisit(this);
        }

        GameState.Set("dressing_room_bg", DressingRoom.ConvertBg(m_dressinBg));
    }

    void LateUpdate()
    {
        CorrectPosEx();
    }

    /// <summary>
    /// Keeps the scene edges at the screen, widened by half the screen-to-view gap; with width
    /// 1600, screen and view 1024 and scale 1, x stays within -288 to 288.
    /// </summary>
    void CorrectPosEx()
    {
        float leftDelta = (m_sceneWidth-App.ScreenWidth)*0.5f;
        float buform   = (App.ScreenWidth-UI.viewSize.x)/2;

        Vector2 scale_ = scale;

        if(x > leftDelta*scale_.x + buform)
        {
            x = leftDelta*scale_.x + buform;
        }
        else if(x < -((m_sceneWidth-leftDelta)*scale_.x - App.ScreenWidth) - buform)
        {
            x = -((m_sceneWidth-leftDelta)*scale_.x - App.ScreenWidth) - buform;
        }
    }

    override protected void CreateScrollIndicators()
    {
        base.CreateScrollIndicators();

        if(m_layerIndicatorLeft!=null)
            m_layerIndicatorLeft.pos = new Vector2(UI.leftSide+55+50, UI.middle.y);
        if(m_layerIndicatorRight!=null)
            m_layerIndicatorRight.pos = new Vector2(UI.rightSide-55-50, UI.middle.y);
    }

    public override void OnLeave()
    {
        base.OnLeave();

		// These fields are static, so they would otherwise keep their values into later scenes.
		Slingshot.s_shotVideo = string.Empty;
		Slingshot.s_shotVideoDuration = 0f;
		Slingshot.s_shotVideoSound = string.Empty;
		Slingshot.s_shotVideoSubtitles = string.Empty;
		Slingshot.s_shotVideoVoice = string.Empty;
    }


    protected float SceneWidth
    {
        get { return m_sceneWidth; }
    }

    public override void Awake()
    {
        base.Awake();
        OnAwake();
        AudioSystem.StopInternoise();
    }

    public override void Start()
    {
        base.Start();

		if(Profiles.current!=null)
		{
			Profiles.current.lastLevel = name;
		}

		if (Profiles.current != null) Profiles.current.Save();

        InventoryPanel.Reload(true);

        GenericPanel<InventoryPanel>.Show();
        GenericPanel<HiddenObjectPanel>.Hide();
        GenericPanel<MinigamePanel>.Hide();

        // Runs last, after the profile save and panel setup.
        OnStart();

    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
    }
}
