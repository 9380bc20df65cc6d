/*
 * Runs the minigame panel: a skip button guarded by a cooldown, a help button that opens the
 * current screen's localized help, and a hint bar that fills as the cooldown runs down. In Story
 * mode the help and skip controls are hidden. DoUpdate advances the cooldown only while the panel
 * is visible. The static skipCooldown reads and writes the cooldown of the registered instance.
 */
using UnityEngine;


/// <summary>
/// Panel during Minigame.
/// </summary>
public class MinigamePanel : GenericPanel<MinigamePanel>
{
    /// <summary>
    /// Length of a full skip cooldown, in seconds of cooldown time.
    /// </summary>
    public const float           s_skipCooldownTime = 60.0f;

    [SerializeField]
    private TextButton           m_buttonHint        = null;
    [SerializeField]
    private Sprite               m_layerOver         = null;
    [SerializeField]
    private CompositionSequence  m_animHintClose     = null;

    public Button m_skipButton;
    public Button m_helpButton;

    private float                m_skipCooldown     = s_skipCooldownTime;

    private void OnAwake()
    {
        if (Profiles.current.options.gameType == (int)Calendar.GameType.Story)
        {
            m_helpButton.Hide();
            m_skipButton.Hide();
            m_layerOver.Hide();
        }
        else
        {
            m_helpButton.onMouseClick += OnHelpButton;
        }

        Hide();
        // Shifts the button right by half the difference between screen width and UI view width,
        // e.g. 1366 and 1024 give 171.
        m_skipButton.globalPos += new Vector2((float)(App.ScreenWidth - UI.viewSize.x) / 2.0f, 0.0f);
    }

    public override void DoUpdate(float timeDelta)
    {
        if (visible)
        {
            UpdateSkipFill(timeDelta);
        }
    }

	private void UpdateSkipFill(float timeDelta)
	{
		bool blinkHintReady = false;
		// Game types numbered above Relax keep no cooldown at all.
		if (Profiles.current.options.gameType > (int)Calendar.GameType.Relax)
			return;

		if (m_skipCooldown > 0.0f)
		{
			if (Profiles.current.options.gameType == (int)Calendar.GameType.Free)
			{
				m_skipCooldown -= timeDelta;
			}
			else
			{
				// Outside Free mode the cooldown runs at half speed, so 60 takes 120 seconds.
				m_skipCooldown -= timeDelta * 0.5f;
			}
			// Set only on frames when the cooldown was still running, so the ready blink fires
			// once, on the frame it reaches zero.
			blinkHintReady = true;
		}

		if (m_skipCooldown <= 0.0f)
		{
			m_skipCooldown = 0.0f;
			m_skipButton.Enable();
			
            // Hint line fill is full
            IngamePanel.UpdateHintFillIdx(1.0f);

            if (blinkHintReady)
            {
                IngamePanel.BlinkHintReady();
            }
		}
		else
		{
			// Keeps the hint-close animation in step with the remaining time. For example, 30
			// seconds left rewinds to half of its duration.
			m_animHintClose.Rewind(skipCooldown * m_animHintClose.duration / s_skipCooldownTime);
			m_skipButton.Disable();
			if (App.HaveFocus)
			{
				// The fill fraction grows from 0 to 1. For example, 45 seconds left gives (60 -
				// 45) / 60 = 0.25.
				IngamePanel.UpdateHintFillIdx((s_skipCooldownTime - m_skipCooldown) / s_skipCooldownTime);
			}
		}
	}

    private void OnHelpButton(MouseResponder button)
    {
        Screen current = App.screenStack.Top();
        if (current != null)
        {
            InfoWindowScreen.Show(Localization.GetString(current.name, "help"), OnHelpClose);
            m_helpButton.Disable();
        }
    }

    private void OnHelpClose(InfoWindowScreen scr)
    {
        m_helpButton.Enable();
    }

    private void OnSkipButton(MouseResponder btn)
    {
        // Help stays disabled while the confirmation dialog is open.
        m_helpButton.Disable();
        Screen current = App.screenStack.Top();
        if (current != null)
        {
            Scene scene = current as Scene;
            if (scene != null && !scene.complete)
            {
                RequestDialog<bool>.DoShow("yesno_dialog",
                    delegate (RequestDialog<bool> dialog)
                    {
                        if (dialog.result)
                        {
                            scene.OnSkip();
                            m_skipButton.Disable();
                            // A confirmed skip restarts the full cooldown.
                            m_skipCooldown = s_skipCooldownTime;
                        }
                        m_helpButton.Enable();
                    }, Localization.GetString("want_skip_mg", "common"));
            }
        }
    }

    private void OnShowThis()
    {
        m_buttonHint.Hide();
        if (Profiles.current.options.gameType == (int)Calendar.GameType.Story)
        {
            m_skipButton.Hide();
        }
    }

    private void OnHideThis()
    {
        if (Profiles.current.options.gameType != (int)Calendar.GameType.Story)
        {
            m_buttonHint.Show();
        }
    }

    public void Awake()
    {
        // Registers the instance read by the static skipCooldown property.
        s_instance = this;
        OnAwake();
    }

    private void Start()
    {
        m_skipButton.onMouseClick += delegate(MouseResponder mr)
        {
            OnSkipButton(mr);
        };
    }

    public override void HideThis()
    {
        base.HideThis();
        m_skipButton.enabled = false;
        m_skipButton.Hide();
        OnHideThis();
    }

    public override void ShowThis()
    {
        base.ShowThis();
        m_skipButton.enabled = true;
        m_skipButton.Show();
        m_helpButton.Enable();
        // Runs after the skip button is shown, so in Story mode it is hidden again.
        OnShowThis();
    }

    public static float skipCooldown 
    { 
        get 
        { 
            // Without an instance the getter reports a full cooldown, and the setter ignores
            // writes.
            return s_instance != null ? s_instance.m_skipCooldown : s_skipCooldownTime;
        } 
        set 
        { 
            if (s_instance != null)
            {
                s_instance.m_skipCooldown = value; 
            } 
        }
    }
}
