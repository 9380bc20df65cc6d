/*
 * Tracks whether a named tool has been applied to a trigger element in a scene, and saves success
 * in GameState under a key built by GameStateName. The constructor either marks the task complete
 * from a saved key or subscribes to the trigger's clicks. A click with the matching active
 * inventory tool records the key and completes the task; the wrong tool or no tool fires the
 * matching callback instead. A second handler does the same for dispatched GameEvents, marking
 * them processed and deciding whether the tool is dropped.
 */
using UnityEngine;

public class ApplyToolTask : Task {
    private const int priority = 1000;

    private string m_toolName;
    private bool m_multiuse;
    public System.Action<ApplyToolTask> onWrongTool;
    public System.Action<ApplyToolTask> onNoTool;
    private GameElement m_trigger;

    /// <summary>
    /// Example: scene "s1", tool "key" and a trigger named "door" give the key
    /// "apl(s1)(key)(door)". Once that key exists in GameState, the task starts complete and never
    /// listens for clicks.
    /// </summary>
    public ApplyToolTask(string sceneName, string toolName, GameElement trigger, bool multiuse) 
    : base (GameStateName(sceneName, toolName, trigger.name)) {
        m_toolName = toolName;
        m_multiuse = multiuse;

        if (GameState.Has(name)) {
            complete = true;
        } else {
            trigger.onMouseClick += OnTriggerClick;
        }
        m_trigger = trigger;
    }

    public MouseResponder trigger {
        get { return m_trigger; }
    }

    public string toolName {
        get { return m_toolName; }
    }

    public static string GameStateName(string sceneName, string toolName, string triggerName) {
        return "apl(" + sceneName + ")(" + toolName + ")(" + triggerName + ")";
    }

    private void OnTriggerClick(MouseResponder trigger) {
        InventoryPanel invPanel = GenericPanel<InventoryPanel>.instance;
        // Without an inventory panel the click is ignored and neither callback fires.
        if (invPanel != null) {
            Tool t = invPanel.activeTool;
            if (t != null) {
                if (t.name == m_toolName) {
					Scene.m_dontDropTool = true;
                    GameState.Set(name, 1f);
                    complete = true;
                    // A single-use tool is set to state 0 and dropped from the hand, while a
                    // multiuse tool stays active for further use.
                    if (!m_multiuse) {
                        t.state = 0;
                        invPanel.DropActiveTool(false, true);
                    }
                } else if (onWrongTool != null) {
                    onWrongTool(this);
                }
            } else if (onNoTool != null) {
                onNoTool(this);
            }
        } 
    }
    private void OnTriggerClick(GameEvent gameEvent) {
        Tool t = GenericPanel<InventoryPanel>.instance.activeTool;
        if (t.name == m_toolName) {
            // Marking the event processed stops GameEventDispatcher from passing it to
            // lower-priority handlers.
            gameEvent.processed = true;
            Scene.m_dontDropTool = true;
            GameState.Set(name, 1f);
            complete = true;
            if (!m_multiuse) {
                t.state = 0;
                //DO NOT DROP TOOL
                //без видалення інструменту наступна подія підбере його знов
            } else {
                gameEvent.shouldDropTool = false;
            }
        } else if (onWrongTool != null) {
            onWrongTool(this);
        }
    }

    public bool ToolIsMultiuse {
        get { return m_multiuse; }
        set { m_multiuse = value; }
    }
}
