/*
 * Static access point to a single AppConfig instance that holds application-wide settings. Every
 * setter goes through AppConfig, which saves the file on each change. Load reads the file from the
 * profile save folder or writes a new one.
 */
using UnityEngine;
using System.IO;

public class AppState
{
	private static State s_state = new AppConfig();
	
	public const string WIDESCREEN = "widescreen";

	public static bool Has(string name) {
		return s_state.HasState(name);
	}

	public static object Get(string name) {
		return s_state.GetState(name);
	}

	/// <summary>
	/// A stored null also yields defVal.
	/// </summary>
	public static object Get(string name, object defVal) {
		var s = Get(name);
		if (s == null)
			s = defVal;
		return s;
	}

	public static void Set(string name, bool value) {
		s_state.SetState(name, value);
	}
	
	public static void Set(string name, float value) {
		s_state.SetState(name, value);
	}

	public static void Set(string name, string value) {
		s_state.SetState(name, value);
	}

	/// <summary>
	/// Only the bool overload reports whether it wrote: it returns true when the key was absent.
	/// </summary>
	public static bool SetIfNot(string name, bool value) {
		if (!Has(name)) {
			Set(name, value);
			return true;
		}
		return false;
	}

	public static void SetIfNot(string name, float value) {
		if (!Has(name)) {
			Set(name, value);
		}
	}

	public static void SetIfNot(string name, string value) {
		if (!Has(name)) {
			Set(name, value);
		}
	}

	public static void Remove(string name) {
		s_state.RemoveState(name);
	}

	public static void Reset() {
		s_state.ResetStates();
	}
	
	public static void Save(){ s_state.Save(); }

	public static void Load() {
		string path = Path.Combine(Profiles.GetSavePath(), AppConfig.fileName);
		// When the file is missing or Load rejects it, the states now in memory are saved,
		// replacing any rejected file.
		if(!File.Exists(path) || !s_state.Load(path))
			// AppConfig is incorrect or does not exist so we need to save new AppConfig
			s_state.Save();
	}

	public static bool widescreen {
		get {
			bool res = false;
			if (Has(WIDESCREEN)) {
				// The cast throws if the stored value is not a bool.
				res = (bool)Get(WIDESCREEN);
			}
			return res;
		}
		set {
			Set(WIDESCREEN, value);
		}
	}
}
