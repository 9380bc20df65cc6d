/*
 * Completes when its reference object is clicked, and keeps progress in GameState as a float: 0
 * while pending, 1 once done. A saved 1 completes the task at construction without subscribing to
 * clicks, and the onComplete subscription then writes the 1.
 */
using UnityEngine;

public class FindObjectTask : Task {
    private GameObject m_refObject;
    private bool m_enclosed;
    private MouseResponder m_trigger;

    public FindObjectTask(string name, GameObject refObject) : base(name) {
        m_refObject = refObject;

		object val = GameState.Get(name);
		// The stored value must be a boxed float, because unboxing any other type here throws
		// InvalidCastException.
		if (val != null && (float)val == 1) {
			complete = true;
		} else {
            GameState.Set(name, 0f);
            m_trigger = refObject.GetComponent<MouseResponder>();
            if (m_trigger != null) {
                m_trigger.onMouseClick += OnTriggerClick;
            }
        }
        // The onComplete setter fires at once for a task that is already complete, so this also
        // rewrites 1 for tasks restored as complete.
        onComplete += ActivateGameState;
    }

    private static void ActivateGameState(Task task) {
        GameState.Set(task.name, 1f);
    }

    public GameObject reference {
        get { return m_refObject; }
        set { m_refObject = value; }
    }

    public MouseResponder trigger {
        get {
            return m_trigger;
        }
    }

    private void OnTriggerClick(MouseResponder trigger) {
        this.complete = true;
    }

    public bool enclosed {
        get { return m_enclosed; }
        set { m_enclosed = value; }
    }
}
