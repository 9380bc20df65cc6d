using System.Collections.Generic;

/// <summary>
/// Provides access to game state variables
/// </summary>
public static class GameState
{
	/// <summary>
	/// Check whether variable exists
	/// </summary>
	/// <param name="name"></param>
	/// <returns></returns>
	public static bool Has(string name)
	{
		return Profiles.current.HasState(name);
	}

	/// <summary>
	/// Get variable
	/// </summary>
	/// <param name="name"></param>
	/// <returns></returns>
	public static object Get(string name)
	{
		return Profiles.current.GetState(name);
	}

	/// <summary>
	/// Set default value
	/// </summary>
	/// <param name="name"></param>
	/// <param name="defVal"></param>
	/// <returns></returns>
	public static object Get(string name, object defVal)
	{
		object result = Get(name);
		if (result == null) {
			result = defVal;
		}
		return result;
	}

	/// <summary>
	/// Gets all the variables
	/// </summary>
	/// <returns></returns>
	public static Dictionary<string, object> GetAll()
	{
		return Profiles.current.states;
	}

	/// <summary>
	/// Set variable value
	/// </summary>
	/// <param name="name"></param>
	/// <param name="value"></param>
	public static void Set(string name, bool value)
	{
		Profiles.current.SetState(name, value);
	}

	/// <summary>
	/// Set variable value
	/// </summary>
	/// <param name="name"></param>
	/// <param name="value"></param>
	public static void Set(string name, float value)
	{
		Profiles.current.SetState(name, value);
	}

	/// <summary>
	/// Set variable value
	/// </summary>
	/// <param name="name"></param>
	/// <param name="value"></param>
	public static void Set(string name, string value)
	{
		Profiles.current.SetState(name, value);
	}

	/// <summary>
	/// Set true
	/// </summary>
	/// <param name="name"></param>
	public static void Set(string name)
	{
		Profiles.current.SetState(name, true);
	}

	/// <summary>
	/// Set variable value if it's not exists in storage
	/// </summary>
	/// <param name="name"></param>
	/// <param name="value"></param>
	public static bool SetIfNot(string name, bool value)
	{
		if (!Has(name)) {
			Set(name, value);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Set variable value if it's not exists in storage
	/// </summary>
	/// <param name="name"></param>
	/// <param name="value"></param>
	public static void SetIfNot(string name, float value)
	{
		if (!Has(name)) {
			Set(name, value);
		}
	}

	/// <summary>
	/// Set variable value if it's not exists in storage
	/// </summary>
	/// <param name="name"></param>
	/// <param name="value"></param>
	public static void SetIfNot(string name, string value)
	{
		if (!Has(name)) {
			Set(name, value);
		}
	}

	/// <summary>
	/// Remove variable from storage
	/// </summary>
	/// <param name="name"></param>
	public static void Remove(string name)
	{
		Profiles.current.RemoveState(name);
	}

	/// <summary>
	/// Removes all variables
	/// </summary>
	public static void Reset()
	{
		Profiles.current.ResetStates();
	}
}
