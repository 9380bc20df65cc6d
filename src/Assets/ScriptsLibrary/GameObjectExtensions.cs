using UnityEngine;

public static class GameObjectExtensions
{
	/// <summary>
	/// The object's T component, added when it has none.
	/// </summary>
	public static T GetComponent<T>(GameObject go) where T : Component
	{
		T component = go.GetComponent<T>();
		if (component == null) {
			component = go.AddComponent<T>();
		}
		return component;
	}
}
