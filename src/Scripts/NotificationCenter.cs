using System;
using System.Collections.Generic;

/// <summary>
/// Messages by name between parts of the game that do not know each other ("ScreenStarted", "JournalAddPage", ...).
/// An observer added for a name is called each time that name is posted, in the order the observers were added,
/// until it is removed.
/// </summary>
public static class NotificationCenter
{
	private class Observer
	{
		public string name;
		public Action<Notification> handler;
	}

	private static List<Observer> s_observers = new List<Observer>();

	public static void AddObserver(string name, Action<Notification> handler)
	{
		if (handler == null || Find(name, handler) != null)
		{
			return;
		}
		s_observers.Add(new Observer { name = name, handler = handler });
	}

	/// <summary>
	/// Removes the handler from every name it observes.
	/// </summary>
	public static void RemoveObserver(Action<Notification> handler)
	{
		s_observers.RemoveAll(o => o.handler == handler);
	}

	public static void RemoveAllObserversByNotifiName(string name)
	{
		s_observers.RemoveAll(o => o.name == name);
	}

	public static void Post(string name, object sender)
	{
		Post(name, sender, null);
	}

	public static void Post(string name, object sender, object userInfo)
	{
		Notification notification = new Notification(name, sender, userInfo);
		// observers may add or remove observers while they are called: go through a copy,
		// and skip the ones removed in the meantime
		List<Observer> observers = s_observers.FindAll(o => o.name == name);
		foreach (Observer observer in observers)
		{
			if (s_observers.Contains(observer))
			{
				observer.handler(notification);
			}
		}
	}

	private static Observer Find(string name, Action<Notification> handler)
	{
		return s_observers.Find(o => o.name == name && o.handler == handler);
	}
}
