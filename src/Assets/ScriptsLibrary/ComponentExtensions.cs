using UnityEngine;

public static class ComponentExtensions
{
	/// <summary>
	/// The nearest object named name below the component's object.
	/// </summary>
	public static GameObject GetChild(this Component component, string name)
	{
		return MonoBehaviourEx.FindChild(component.transform, name, true);
	}
}
