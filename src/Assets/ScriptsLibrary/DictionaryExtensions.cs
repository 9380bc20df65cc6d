using System;
using System.Collections.Generic;
using System.Linq;

public static class DictionaryExtensions
{
	/// <summary>
	/// The entries in the order of their keys.
	/// </summary>
	public static IEnumerable<KeyValuePair<string, string>> GetSortedInfo(this Dictionary<string, string> info)
	{
		return info.OrderBy(pair => pair.Key, StringComparer.Ordinal);
	}
}
