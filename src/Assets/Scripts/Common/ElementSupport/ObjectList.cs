using System.Collections.Generic;

/// <summary>
/// The objects GetObjects finds: a list, that callers written for an array can take as one.
/// </summary>
public class ObjectList<T> : List<T>
{
	public static implicit operator T[](ObjectList<T> list)
	{
		return list.ToArray();
	}
}
