using System.Collections.Generic;

/// <summary>
/// Provides access to game state variables
/// </summary>
public static class GameState
{
	/// <summary>
	/// Set by a hint that points at a transition; the hint panel reads and clears them
	/// </summary>
	public const string IS_TRANSITION_HINTED = "is_transition_hinted";
	/// <summary>
	/// Every GameState call goes through Profiles.current, which is null when no profile is loaded.
	/// </summary>
	public const string IS_PORTAL_HINTED = "is_portal_hinted";
	/// <summary>
	/// These aliases hold the same strings, so both names read and write the same variable.
	/// </summary>
	public const string HINTED_TRANSITION = IS_TRANSITION_HINTED;
	public const string HINTED_PORTAL = IS_PORTAL_HINTED;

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
		// A stored null also gives the default, so it cannot be told apart from a missing
		// variable.
		if (result == null) {
			result = defVal;
		}
		return result;
	}

	/// <summary>
	/// Get typed variable, default value if it's not exists in storage
	/// (a loaded profile gives back bool, float or string by the saved text, so the value is converted)
	/// </summary>
	/// <param name="name"></param>
	/// <param name="defVal"></param>
	/// <returns></returns>
	public static T Get<T>(string name, T defVal = default(T))
	{
		object result = Get(name, (object)defVal);
		// A value that is not already a T is converted. For example, a stored "1.5" read as float
		// gives 1.5. A value that cannot be converted throws.
		return result is T ? (T)result : (T)System.Convert.ChangeType(result, typeof(T));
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
	/// <param name="isTransient">kept for the session only, not saved with the profile</param>
	public static void Set(string name, bool value = true, bool isTransient = false)
	{
		Profiles.current.SetState(name, value, isTransient);
	}

	/// <summary>
	/// Set variable value
	/// </summary>
	/// <param name="name"></param>
	/// <param name="value"></param>
	public static void Set(string name, float value)
	{
		// The float and string overloads always save. They also clear any transient mark left on
		// the name.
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
		// Same as Set(name, true) with saving on.
		Profiles.current.SetState(name, true);
	}

	/// <summary>
	/// Set variable value if it's not exists in storage
	/// </summary>
	/// <param name="name"></param>
	/// <param name="value"></param>
	/// <param name="isTransient">kept for the session only, not saved with the profile</param>
	public static bool SetIfNot(string name, bool value = true, bool isTransient = false)
	{
		// Returns whether it wrote. An existing value is kept even when it differs.
		if (!Has(name)) {
			Set(name, value, isTransient);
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
