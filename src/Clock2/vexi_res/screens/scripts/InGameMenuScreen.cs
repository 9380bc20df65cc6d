/*
 * Implements the in-game pause menu, which is loaded by the screen name "ingame_menu". Awake wires
 * the buttons once. Start saves and clears the cursor override, freezes the in-game panel and
 * stops the debug global timer. Close undoes these steps in reverse and pops the screen. Close
 * runs from the Continue button or from Escape when the menu is top of the stack. OnLeave then
 * plays the closing sound and unfreezes the panel. Exit asks for yes/no confirmation before
 * loading the main menu.
 */
using UnityEngine;

public class IngameMenuScreen : Screen
{
    [SerializeField]
    private ColorPlane m_fade;

    [SerializeField]
    private TextButton m_btnContinue;

    [SerializeField]
    private TextButton m_btnOptions;

    [SerializeField]
    private TextButton m_btnHelp;

	[SerializeField]
	private TextButton m_btnExit;

    [SerializeField]
    private TextButton m_btnDifficulty;

    [SerializeField]
    private TextButton m_btnAchievements;

    [SerializeField]
    private TextButton m_btnShop;

    public override void Awake()
    {
        base.Awake();

        // Achievements and Difficulty are disabled and get no click handler, so they stay inert in
        // this menu.
        m_btnAchievements.Disable();
        m_btnDifficulty.Disable();

        m_btnShop.onMouseClick += OnShopButton;
        // Continue maps straight to Close, whose single MouseResponder parameter matches the click
        // handler signature.
        m_btnContinue.onMouseClick += Close;
        m_btnExit.onMouseClick += OnExitToMainMenu;
        m_btnOptions.onMouseClick += OnOptionsButton;
        m_btnHelp.onMouseClick += OnHelpButton;
    }
    /// <summary>
    /// This is nullable so that "no override" can be saved and handed back on Close just like a
    /// real cursor type.
    /// </summary>
    private Cursor.Type? m_prevCursorOverride;
    public override void Start()
    {
        base.Start();
        
        PlaySound(m_sounds["opening"], false);

        z = -7000;
        // The current override must be read before it is cleared on the next line, otherwise Close
        // would restore null.
        m_prevCursorOverride = App.overridenCursor;
        App.OverrideCursor(null);

        // This pairs with UnFreeze in OnLeave, and both calls are skipped when there is no panel
        // instance.
        if (IngamePanel.instance != null)
            IngamePanel.instance.Freeze();
        
        // The flag is set back to true at the start of Close.
        DebugInformer.s_globalTimerEnabled = false;
        m_btnHelp.Disable();
    }

    /// <summary>
    /// The closeZone argument is never read, and Escape passes null. The timer is re-enabled even
    /// when the screen has no stack, but the other steps run only with a stack.
    /// </summary>
    public void Close(MouseResponder closeZone)
    {
        DebugInformer.s_globalTimerEnabled = true;
        if (m_screenStack != null)
        {
            // Controls and fade-plane mouse input are switched off before the pop, so clicks
            // during the exit are not taken.
            DisableAll();
            m_screenStack.Pop(this);
            App.OverrideCursor(m_prevCursorOverride);
        }
    }

    public override void OnLeave()
    {
        PlaySound(m_sounds["closing"], false);
        if (IngamePanel.instance != null)
            IngamePanel.instance.UnFreeze();
        base.OnLeave();
    }

    public override void OnResignTop()
    {
        FadeOut();
        base.OnResignTop();
    }

    public override void OnBecameTop()
    {
        FadeIn();
        base.OnBecameTop();
    }
    private void DisableAll()
    {
        m_btnContinue.Disable();
        m_btnOptions.Disable();
        m_btnHelp.Disable();
        m_btnExit.Disable();
        m_fade.ignoreMouse = true;
    }

    private void OnExitToMainMenu(MouseResponder button)
    {
		// The dialog callback loads the main menu only when the result is true, so declining
		// leaves the menu open.
		RequestDialog<bool>.DoShow ("yesno_dialog",(dialog) =>
			{
				if (dialog.result)
				{
                    App.LoadLevel("main_menu");
				}
			},
			Localization.GetString ("want_to_exit_to_mainmenu"));
    }

    private void OnOptionsButton(MouseResponder button)
    {
        OptionsScreen.Load();
    }

    private void OnHelpButton(MouseResponder button)
    {
        App.LoadScreen("main_menu_help");
    }

    private void OnShopButton(MouseResponder button)
    {
        App.LoadScreen("ingame_store");
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);

        // The top-of-stack check keeps Escape from closing this menu while the options screen or a
        // dialog sits above it.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            var stack = m_screenStack;
            if (stack != null && stack.Top() == this)
                Close(null);
        }
    }

    public static void DoShow()
    {
        App.LoadScreen("ingame_menu");
    }
}
