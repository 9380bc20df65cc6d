/*
 * Drives a fixed tutorial made of numbered steps. One shared instance keeps one step active at a
 * time and shows it through a TutorialDisplay on the current screen. Start uses the profile's game
 * type and saved GameState flags to decide whether to ask the player with a yes/no dialog or
 * resume at once. When a step raises its finish event, OnStepFinish advances the persisted step
 * counter and activates the next number, which is shown only if that step belongs to the current
 * scene. The scene's top-change events hide and reshow the active step, and Skip marks the whole
 * tutorial complete.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// Hard coded tutorial based on Step classes that represents particular actions for each tutorial case
/// </summary>
public class Tutorial2 {
    #region singleton

    private static Tutorial2 m_instance;

    private Tutorial2() { }

    #endregion
    #region game state
    private const string TUTORIAL_CURRENT_STEP_GAME_STATE = "tutorial_current_step";
    private const string TUTORIAL_IS_COMPLETE = "tutorial_is_complete";
	// флаг нужен чтобы после возвращения с игры не возникал диалог с вопросом о необходимости туториала
    private const string TUTORIAL_CHOISE_WINDOW_SHOWED = "tutorial_choise_window_showed";

    /// <summary>
    /// Stored in GameState as a float and truncated back to int, so a fresh save reads step 0.
    /// </summary>
    public static int currentStep {
        get { return (int)(float)GameState.Get(TUTORIAL_CURRENT_STEP_GAME_STATE, 0.0f); }
        set { GameState.Set(TUTORIAL_CURRENT_STEP_GAME_STATE, (float)value); }
    }

    /// <summary>
    /// Reads false whenever no profile is loaded, whatever GameState holds.
    /// </summary>
    public static bool isComplete {
        get { return Profiles.current != null && (bool)GameState.Get(TUTORIAL_IS_COMPLETE, false); }
        set { GameState.Set(TUTORIAL_IS_COMPLETE, value); }
    }

    private bool choiseWindowShowed {
        get { return (bool)GameState.Get(TUTORIAL_CHOISE_WINDOW_SHOWED, false); }
        set { GameState.Set(TUTORIAL_CHOISE_WINDOW_SHOWED, value); }
    }
    #endregion

    public static Tutorial2 instance {
        // Created lazily on first access. The constructor is private, so every caller shares this
        // one object and its registered steps.
        get { return m_instance ?? (m_instance = new Tutorial2()); }
    }

    /// <summary>
    /// Always available mouse responders for update in  each new step
    /// </summary>
    public List<MouseResponder> availablesResponders {
        get { return m_availablesResponders; }
        set { m_availablesResponders = value; }
    }

    public TutorialDisplay display {
        get { return m_display; }
    }

    #region Operating steps
    public void Start( Screen scene, bool showDialog = true ) {
        // если не первая игра, то пропускаем обучение
        if ( Profiles.current.options.gameType > 0 ) {
            // With the dialog off and isComplete set, neither branch below runs, so only
            // m_currentScene is updated.
            showDialog = false;
            isComplete = true;
        }

        m_currentScene = scene;
        // On the first visit, the inventory, dressing button, SG button and diary zone are hidden
        // while the yes/no dialog is up. The dialog callback restores them whichever answer is
        // given.
        if ( !choiseWindowShowed && showDialog ) {
            GenericPanel<InventoryPanel>.Hide();
            IngamePanel.DressingButtonHide();
            IngamePanel.instance.SGButton.Disable();
            IngamePanel.instance.zoneOpenDiary.Hide();
            RequestDialog<bool>.DoShow( "yesno_dialog", delegate(RequestDialog<bool> dialog) {
                choiseWindowShowed = true;
                GenericPanel<InventoryPanel>.Show();
                IngamePanel.DressingButtonShow();
                IngamePanel.instance.SGButton.Enable();
                IngamePanel.instance.zoneOpenDiary.Show();
                // A yes destroys any old display, builds a fresh one and activates the saved step.
                // A no marks the tutorial complete, so later calls take neither branch.
                if ( dialog.result ) {
                    if ( display != null ) {
                        display.Destroy();
                    }
                    m_display = new TutorialDisplay( scene );
                    display.skipButton.onMouseClick += delegate(MouseResponder responder) { this.Skip(); };
                    // The skip button joins the responders kept active in every step, and each new
                    // display appends its own button to this list.
                    m_availablesResponders.Add( display.skipButton );
                    ActivateStep( currentStep );
                }
                else {
                    isComplete = true;
                }
            }, Localization.GetString( "want_tutorial", "tutorial" ) );
        }
        else if ( !isComplete && choiseWindowShowed ) {
            if ( display != null )
                display.Destroy();
            
            m_display = new TutorialDisplay( scene );
            display.skipButton.onMouseClick += delegate(MouseResponder responder) { this.Skip(); };
            display.skipButton.onMouseDown += delegate { AudioSystem.PlaySound( "common/mouse_down" ); };
            display.skipButton.onMouseEnter += delegate { AudioSystem.PlaySound( "common/mouse_enter" ); };
            m_availablesResponders.Add( display.skipButton );
            ActivateStep( currentStep );
            m_currentScene.onBecameTop += ShowTutorial;
            m_currentScene.onResignTop += HideTutorial;
        }
    }

    /// <summary>
    /// Ignored while an inventory tool is active. Otherwise it marks the tutorial complete and then
    /// completes the current step. That step's onFinish, possibly after a timer, reaches
    /// OnStepFinish and advances currentStep, but ActivateStep refuses the next step because
    /// isComplete is already true.
    /// </summary>
    private void Skip() {
        if ( GenericPanel<InventoryPanel>.instance.activeTool != null ) {
            return;
        }
        isComplete = true;
        display.HideAll();
        App.SetTargetResponder( null );
        if ( m_steps.ContainsKey( currentStep ) ) {
            m_steps[currentStep].Complete();
        }
    }

    /// <summary>
    /// Moves the tutorial onto another scene. It rebuilds the display there, hooks the scene's top
    /// events and shows the current step if that step belongs to this scene.
    /// </summary>
    public void SetCurrentScene( Scene scene ) {
        if ( display != null )
            display.Destroy();

        m_currentScene = scene;
        m_currentScene.onBecameTop += ShowTutorial;
        m_currentScene.onResignTop += HideTutorial;

        m_display = new TutorialDisplay( scene );
        display.skipButton.onMouseClick += delegate(MouseResponder responder) { this.Skip(); };
        m_availablesResponders.Add( display.skipButton );
        ShowTutorial();
    }

    /// <summary>
    /// The step's events are wired to this class before the step is stored. A step registered under
    /// an existing number replaces the earlier one in the sorted list.
    /// </summary>
    public void RegisterTutorialStep( Tutorial2Step step ) {
        Tutorial2Step tempStep = step;
        tempStep.onFinish += OnStepFinish;
        tempStep.onTutorialObjectAction += OnStepElementAction;
        tempStep.onStart += OnStepStart;
        if ( m_steps.ContainsKey( step.number ) == false ) {
            m_steps.Add( step.number, tempStep );
        }
        else {
            m_steps[step.number] = tempStep;
        }
    }

    /// <summary>
    /// Only a finish from the step at currentStep advances the tutorial; a finish from any other
    /// step, such as a late timer callback, is ignored. Example: step 3 finishing while currentStep
    /// is 3 hides step 3, sets currentStep to 4 and activates step 4. If step 4 is missing or
    /// belongs to another scene, nothing is shown and currentStep stays 4.
    /// </summary>
    private void OnStepFinish( Tutorial2Step step ) {
        if ( m_steps.ContainsKey( currentStep ) && m_steps[currentStep] == step ) {
            step.visible = false;
            App.SetTargetResponder( null );
            currentStep++;
            display.HideStep( step );
            ActivateStep( currentStep );
        }
    }

    private void OnStepStart( Tutorial2Step step ) {
        SetTargetRespondersFromStep( step );
    }

    /// <summary>
    /// Builds the allowed-input list, the step's own elements first and then the always-available
    /// responders such as the skip button, and hands it to App.
    /// </summary>
    private void SetTargetRespondersFromStep( Tutorial2Step step ) {
        List<MouseResponder> newResponders = new List<MouseResponder>();

        foreach ( Tutorial2Step.TutorialActionObject element in step.availableObjects ) {
            newResponders.Add( element.element );
        }

        newResponders.AddRange( m_availablesResponders );
        App.SetTargetResponders( newResponders );
    }

    /// <summary>
    /// Maps an element's display action onto the display. None changes nothing.
    /// </summary>
    private void OnStepElementAction( Tutorial2Step step, Tutorial2Step.TutorialActionObject element ) {
        switch ( element.displayAction ) {
            case Tutorial2Step.DisplayAction.Show:
                display.ShowStep( step );
                break;
            case Tutorial2Step.DisplayAction.Hide:
                display.HideAll();
                break;
            case Tutorial2Step.DisplayAction.HideAllArrows:
                display.HideArrows();
                break;
            case Tutorial2Step.DisplayAction.ShowAllArrows:
                display.ShowArrows( step.arrows );
                break;
        }
    }

    /// <summary>
    /// Subscribed to onResignTop in the resume path and in SetCurrentScene. Does nothing once the
    /// tutorial is complete or before a display exists.
    /// </summary>
    public void HideTutorial() {
        if ( !isComplete && display != null ) {
            display.HideAll();
            App.SetTargetResponder( null );
        }
    }
    /// <summary>
    /// Вызывается при возвращении в игру - показ выделенных объектов
    /// </summary>
    public void ShowTutorial() {
        if ( m_currentScene == null ) {
            return;
        }
        // Step scene and current scene are compared by name. Unlike ActivateStep, this path does
        // not call Start again, so the step's events are not raised a second time.
        if ( !isComplete && m_steps.ContainsKey( currentStep ) && m_steps[currentStep].scene != null
            && m_steps[currentStep].scene.name == m_currentScene.name ) {
            SetTargetRespondersFromStep( m_steps[currentStep] );
            display.ShowStep( m_steps[currentStep] );
            m_steps[currentStep].visible = true;
        }        
    }

    /// <summary>
    /// Shows and starts a step only when it is registered, its scene name matches the current scene
    /// and the tutorial is not complete. Otherwise currentStep keeps its value, so a later
    /// ShowTutorial or SetCurrentScene on the matching scene can still show it.
    /// </summary>
    private void ActivateStep( int number ) {
        if ( m_steps.ContainsKey( number ) && m_currentScene != null && m_steps[number].scene != null
            && m_currentScene.name == m_steps[number].scene.name
            && Tutorial2.instance != null && isComplete == false ) {
            display.ShowStep( m_steps[number] );
            m_steps[number].visible = true;
            // Start raises onFinish at once if all the step's objects were already used, which
            // re-enters OnStepFinish and activates the next step before this call returns.
            m_steps[number].Start();
        }
    }

    /// <summary>
    /// Rewinds to the given step: hides what the current step shows, moves currentStep back, clears
    /// the target step's used flags and saved keys, then activates it. Steps between the target and
    /// the old current step keep their flags, and an unregistered number changes nothing.
    /// </summary>
    public void RevertStep( int number ) {
        if ( m_steps.ContainsKey( number ) ) {
            if ( m_steps.ContainsKey( currentStep ) )
                display.HideStep( m_steps[currentStep] );
            currentStep = number;
            m_steps[number].Revert();
            ActivateStep( number );
        }
    }
    #endregion

    #region ivars


    private TutorialDisplay m_display;
    /// <summary>
    /// Keyed by step number; currentStep indexes into this list.
    /// </summary>
    private SortedList<int, Tutorial2Step> m_steps = new SortedList<int, Tutorial2Step>();
    private List<MouseResponder> m_availablesResponders = new List<MouseResponder>();
    /// <summary>
    /// Null until Start or SetCurrentScene runs; ShowTutorial and ActivateStep do nothing while it
    /// is null.
    /// </summary>
    private Screen m_currentScene;
    #endregion
}
