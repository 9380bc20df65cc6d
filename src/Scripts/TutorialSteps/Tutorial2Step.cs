/*
 * Holds one tutorial step: its text, window position, arrow targets, scene and the set of action
 * objects the player must use, and reports progress through events. OnElementAction matches
 * elements by responder or by name. Each use is marked on the object and saved as a GameState key,
 * so Start can restore progress from earlier sessions. When every object is used, or when an
 * object whose action is Complete is used, Complete raises onFinish, optionally after a scene
 * timer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Tutorial2Step {
    #region delegates and enums
    public delegate void TutorialStepEventHandler( Tutorial2Step step );
    public delegate void TutorialObjectHandler( Tutorial2Step step, TutorialActionObject element );

    public enum DisplayAction {
        None = 0,
        Show,
        Hide,
        ShowAllArrows,
        HideAllArrows
    }
    public enum StepAction {
        None = 0,
        Complete,
        AcivateAllResponders,
    }
    /// <summary>
    /// One interactive element of the step, identified by its responder or, when that is null, by
    /// elementName. alredyUsed records that the player has already acted on it.
    /// </summary>
    public class TutorialActionObject {
        public MouseResponder element { get; set; }
        public DisplayAction displayAction { get; set; }
        public StepAction stepAction { get; set; }
        public bool alredyUsed { get; set; }
        public string elementName { get; set; }
    }

    #endregion
    #region events
    public event TutorialObjectHandler onTutorialObjectAction;
    public event TutorialStepEventHandler onStart;
    public event TutorialStepEventHandler onFinish;
    #endregion
    #region ivars
    private Screen m_scene;
    private Action m_onFinish;
    private Action m_onStart;
    private float m_timeToFinish;
    private List<Vector2> m_arrows = new List<Vector2>();
    private HashSet<TutorialActionObject> m_availableObjects = new HashSet<TutorialActionObject>();
    #endregion

    public Tutorial2Step() {
        visible = false;
        number = 0;
    }

    #region props
    public string text { get; set; }
    public string actionText { get; set; }
    public int number { get; set; }
    public List<Vector2> arrows {
        get { return m_arrows; }
        set { m_arrows = value; }
    }
    public bool visible { get; set; }
    public HashSet<TutorialActionObject> availableObjects {
        get { return m_availableObjects; }
        set { m_availableObjects = value; }
    }
    public Vector3 position { get; set; }
    public Screen scene {
        get { return m_scene; }
        set { m_scene = value; }
    }
    public float timeToFinish {
        get { return m_timeToFinish; }
        set { m_timeToFinish = value; }
    }
    #endregion

    #region control tutorial steps
    /// <summary>
    /// Restores used flags from GameState first. If all objects were already used, or there are
    /// none, onFinish is raised immediately, and onStart is still raised afterwards.
    /// </summary>
    public void Start() {
        ValidateElementsState();
        if ( IsComplete() && onFinish != null ) {
            onFinish( this );
        }
        if ( onStart != null ) {
            onStart( this );
        }
    }

    /// <summary>
    /// A key saved earlier marks the element as used; the key is only tested for presence, never
    /// read as a value.
    /// </summary>
    private void ValidateElementsState() {
        foreach ( TutorialActionObject element in m_availableObjects ) {
            if ( GameState.Has( GetGameStateName( element ) ) )
                element.alredyUsed = true;
        }
    }

    /// <summary>
    /// With a positive timeToFinish and a scene, onFinish is raised from a scene timer after
    /// timeToFinish instead of immediately. With no subscribers nothing happens, not even the
    /// timer.
    /// </summary>
    public void Complete() {
        if ( onFinish != null ) {
            if ( m_timeToFinish > 0 && scene != null ) {
                scene.AddTimer( m_timeToFinish, delegate(Timer timer) { onFinish( this ); } );
            }
            else {
                onFinish( this );
            }
        }
    }

    /// <summary>
    /// Ignored while the step is hidden, has no scene or the tutorial is complete. Each matching
    /// unused object is marked, saved and run. An object whose action is not Complete first
    /// triggers a completeness check, so using the last of three plain objects finishes the step.
    /// </summary>
    public void OnElementAction( MouseResponder element ) {
        if ( visible == false || scene == null || Tutorial2.isComplete ) {
            return;
        }

        foreach ( TutorialActionObject ob in m_availableObjects ) {
            if ( ob.element == element && ob.alredyUsed == false ) {
                ob.alredyUsed = true;
                GameState.SetIfNot( GetGameStateName( ob ), true );
                if ( ob.stepAction != StepAction.Complete ) {
                    CheckCompleteness();
                }
                RunAction( ob );
            }
        }
    }
    /// <summary>
    /// Name-based counterpart for elements without a responder. Unlike the overload above, it does
    /// not check Tutorial2.isComplete.
    /// </summary>
    public void OnElementAction( string elementName ) {
        if ( visible == false || scene == null ) {
            return;
        }

        foreach ( TutorialActionObject ob in m_availableObjects ) {
            if ( ob.elementName == elementName && ob.alredyUsed == false ) {
                ob.alredyUsed = true;
                GameState.SetIfNot( GetGameStateName( ob ), true );
                if ( ob.stepAction != StepAction.Complete ) {
                    CheckCompleteness();
                }
                RunAction( ob );
            }
        }
    }

    /// <summary>
    /// Key built from the scene name, step text and the element's responder name or elementName.
    /// Example: scene hall, text t1 and element door give tutorial_hall_t1_door_complete. m_scene
    /// must be set.
    /// </summary>
    private string GetGameStateName( TutorialActionObject element ) {
        return string.Format("tutorial_{0}_{1}_{2}_complete", m_scene.name, text, element.element != null ? element.element.name : element.elementName);
    }

    /// <summary>
    /// The display event is raised before the step action, so the display updates even when
    /// Complete finishes the step right after.
    /// </summary>
    private void RunAction( TutorialActionObject element ) {
        if ( onTutorialObjectAction != null ) {
            onTutorialObjectAction( this, element );
        }

        switch ( element.stepAction ) {
            case StepAction.Complete:
                Complete();
                break;
            case StepAction.AcivateAllResponders:
                App.SetTargetResponder( null );
                break;
        }
    }

    private void CheckCompleteness() {
        if ( IsComplete() ) {
            Complete();
        }
    }

    /// <summary>
    /// True when every object is used, including when the set is empty.
    /// </summary>
    private bool IsComplete() {
        bool complete = true;

        foreach ( TutorialActionObject ao in m_availableObjects ) {
            if ( ao.alredyUsed == false ) {
                complete = false;
            }
        }

        return complete;
    }

    /// <summary>
    /// Clears both the in-memory flags and the saved keys, so a following Start will not restore
    /// them.
    /// </summary>
    public void Revert() {
        foreach ( TutorialActionObject ao in m_availableObjects ) {
            ao.alredyUsed = false;
            GameState.Remove( GetGameStateName( ao ) );
        }
    }

    /// <summary>
    /// Returns the first object whose responder matches, or null.
    /// </summary>
    public TutorialActionObject GetTutorialObject( MouseResponder responder ) {
        foreach ( TutorialActionObject ob in availableObjects ) {
            if ( ob.element == responder )
                return ob;
        }

        return null;
    }

    public TutorialActionObject GetTutorialObject( string elementName ) {
        foreach ( TutorialActionObject ob in availableObjects ) {
            if ( ob.elementName == elementName )
                return ob;
        }

        return null;
    }
    #endregion
}
