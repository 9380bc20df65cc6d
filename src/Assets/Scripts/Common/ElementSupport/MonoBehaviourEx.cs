using UnityEngine;

using System;
using System.Collections.Generic;

/// <summary>
/// Base of the game's scripts. Update calls DoUpdate(Time.deltaTime) every frame, unless the
/// object is frozen (Freeze/UnFreeze, e.g. a screen under the top one) or its owner drives it by hand
/// (manualUpdate). Also gives timers, actions and the lookups of the objects below this one.
/// </summary>
public class MonoBehaviourEx : MonoBehaviour
{
	protected bool m_frozen = false;
	private bool m_manualUpdate = false;

	private void Update()
	{
		if (!m_frozen && !m_manualUpdate) {
			DoUpdate(Time.deltaTime);
		}
	}

	/// <summary>
	/// Per-frame work of the object; timeDelta is the frame time.
	/// </summary>
	public virtual void DoUpdate(float timeDelta)
	{
	}

	/// <summary>
	/// When set, Update does not call DoUpdate: the owner calls it.
	/// </summary>
	public bool manualUpdate
	{
		get { return m_manualUpdate; }
		set { m_manualUpdate = value; }
	}

	#region Freezing

	public void Freeze()
	{
		if (!m_frozen) {
			m_frozen = true;
			OnFreeze();
		}
	}

	public void UnFreeze()
	{
		if (m_frozen) {
			m_frozen = false;
			OnUnFreeze();
		}
	}

	public virtual void OnFreeze()
	{
	}

	public virtual void OnUnFreeze()
	{
	}

	#endregion

	#region Timers and actions

	/// <summary>
	/// Adds a Timer to this object that calls back after time seconds, once or every time seconds.
	/// A timer added to a frozen object starts frozen.
	/// </summary>
	public Timer AddTimer(float time, Action<Timer> callback, bool repeat = false)
	{
		Timer timer = gameObject.AddComponent<Timer>();
		timer.Init(time, callback, repeat);
		if (m_frozen) {
			timer.Freeze();
		}
		return timer;
	}

	/// <summary>
	/// Runs the action on this object (through its ActionManager) and returns it.
	/// </summary>
	public Actions.Action RunAction(Actions.Action action)
	{
		return Actions.ActionManager.Run(action, gameObject);
	}

	public Actions.ActionManager actionManager
	{
		get { return Actions.ActionManager.Get(gameObject); }
	}

	#endregion

	#region Destruction

	/// <summary>
	/// Called before the object goes away (by Destroy, or by a screen that is left).
	/// </summary>
	public virtual void WillDestroy()
	{
	}

	/// <summary>
	/// Destroys the object this script is on.
	/// </summary>
	public virtual void Destroy()
	{
		WillDestroy();
		UnityEngine.Object.Destroy(gameObject);
	}

	#endregion

	#region Objects below this one

	/// <summary>
	/// Object at the root of this object's hierarchy.
	/// </summary>
	public GameObject Root
	{
		get { return transform.root.gameObject; }
	}

	/// <summary>
	/// The nearest child (of any depth when recursive) named name that holds a T;
	/// an empty name takes any child.
	/// </summary>
	public T GetObject<T>(string name, bool recursive = true) where T : Component
	{
		return FindObject<T>(transform, name, recursive);
	}

	/// <summary>
	/// The T components of the children (and of all objects below when recursive), in hierarchy order.
	/// </summary>
	public ObjectList<T> GetObjects<T>(bool recursive = true) where T : Component
	{
		ObjectList<T> objects = new ObjectList<T>();
		CollectObjects<T>(transform, recursive, objects);
		return objects;
	}

	/// <summary>
	/// The nearest child (of any depth when recursive) named name.
	/// </summary>
	public GameObject GetChild(string name, bool recursive = true)
	{
		return FindChild(transform, name, recursive);
	}

	/// <summary>
	/// The T component of the child named name, at any depth.
	/// </summary>
	public T GetComponentInChild<T>(string name) where T : Component
	{
		return GetObject<T>(name, true);
	}

	internal static GameObject FindChild(Transform root, string name, bool recursive)
	{
		Queue<Transform> level = new Queue<Transform>();
		level.Enqueue(root);
		while (level.Count > 0) {
			Transform t = level.Dequeue();
			for (int i = 0; i < t.childCount; ++i) {
				Transform child = t.GetChild(i);
				if (child.name == name) {
					return child.gameObject;
				}
				if (recursive) {
					level.Enqueue(child);
				}
			}
		}
		return null;
	}

	internal static T FindObject<T>(Transform root, string name, bool recursive) where T : Component
	{
		bool anyName = string.IsNullOrEmpty(name);
		Queue<Transform> level = new Queue<Transform>();
		level.Enqueue(root);
		while (level.Count > 0) {
			Transform t = level.Dequeue();
			for (int i = 0; i < t.childCount; ++i) {
				Transform child = t.GetChild(i);
				if (anyName || child.name == name) {
					T component = child.GetComponent<T>();
					if (component != null) {
						return component;
					}
				}
				if (recursive) {
					level.Enqueue(child);
				}
			}
		}
		return null;
	}

	internal static void CollectObjects<T>(Transform root, bool recursive, List<T> objects) where T : Component
	{
		for (int i = 0; i < root.childCount; ++i) {
			Transform child = root.GetChild(i);
			objects.AddRange(child.GetComponents<T>());
			if (recursive) {
				CollectObjects<T>(child, true, objects);
			}
		}
	}

	#endregion
}
