using UnityEngine;

using System.Collections.Generic;

namespace Vexe.Runtime.Extensions
{
	public static class ComponentExtensions
	{
		/// <summary>
		/// The T components of the component's children (and of all objects below when recursive).
		/// </summary>
		public static List<T> GetObjects<T>(this Component component, bool recursive) where T : Component
		{
			List<T> objects = new List<T>();
			MonoBehaviourEx.CollectObjects<T>(component.transform, recursive, objects);
			return objects;
		}
	}
}
