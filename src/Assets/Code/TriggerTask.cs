/*
 * Completes on a plain click of its trigger and stores a GameState entry under its own name;
 * clicks are ignored while an inventory tool is held. An existing entry completes the task at once
 * without subscribing to clicks.
 */
using UnityEngine;

public class TriggerTask : Task {
    private MouseResponder m_trigger;

    public TriggerTask(string name, MouseResponder trigger) : base(name) {
        m_trigger = trigger;

        if (GameState.Has(name)) {
            complete = true;
        } else if (m_trigger != null) {
            m_trigger.onMouseClick += OnTriggerClick;
        }
    }

    public MouseResponder trigger {
        get { return m_trigger; }
    }

    private void OnTriggerClick(MouseResponder trigger) {
        if (GenericPanel<InventoryPanel>.instance != null && GenericPanel<InventoryPanel>.instance.activeTool != null) {
            return;
        }
        complete = true;
        GameState.Set(name, true);
    }


}
