using UnityEngine;
using System.Collections.Generic;

namespace Actions {
// Runs actions on the GameObject it is attached to, one Step a frame (Update, Time.deltaTime).
// Use:  Actions.ActionManager.Run(action, target)  - gets (or adds) the target's ActionManager, starts the action
//       on the target and returns it;  ActionManager.Get(target) gives the manager itself.
// Manager: AddAction(action) (same as Run), RemoveAllActionByType<T>() (stops and drops those actions).
// A finished action (isDone) is stopped and dropped. Destroying the component stops all its actions.
public class ActionManager : MonoBehaviour {
	private List<Action> m_actions = new List<Action>();

	public static ActionManager Get( GameObject target ) {
		ActionManager manager = target.GetComponent<ActionManager>();
		if (manager == null)
			manager = target.AddComponent<ActionManager>();
		return manager;
	}

	public static Action Run( Action action, GameObject target ) {
		return Get(target).AddAction(action);
	}

	public Action AddAction( Action action ) {
		// Removing first keeps an action in the list only once; adding it again restarts it and
		// moves it to the end.
		m_actions.Remove(action);
		action.StartWithTarget(gameObject);
		m_actions.Add(action);
		return action;
	}

	private void RemoveAction( Action action ) {
		// Only actions still held are stopped, so none is stopped twice.
		if (m_actions.Remove(action))
			action.Stop();
	}

	public void RemoveAllActionByType<T>() where T : Action {
		foreach (Action action in m_actions.ToArray())
			if (action is T)
				RemoveAction(action);
	}

	private void RemoveAllActions() {
		foreach (Action action in m_actions.ToArray())
			RemoveAction(action);
	}

	private void Update() {
		float dt = Time.deltaTime;
		// Iterates over a snapshot because a step, through a callback, may add or remove actions.
		foreach (Action action in m_actions.ToArray()) {
			// Skips an action that an earlier action removed during this frame.
			if (!m_actions.Contains(action))
				continue;
			action.Step(dt);
			// Remove's result keeps an action from being stopped twice when its own step already
			// removed it.
			if (action.isDone && m_actions.Remove(action))
				action.Stop();
		}
	}

	private void OnDestroy() {
		RemoveAllActions();
	}
}

}//namespace
