/*
 * Loads achievement ids, external ids (keys starting gcid_) and descriptions once from a
 * string-table text asset, and tracks which achievements are earned through GameState flags named
 * achievement_ plus the id. Every public reader calls Load first, so the table is parsed on first
 * use and then cached in the static fields.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Achievements
{
	public const string PREFIX = "achievement_";
	private const string DESCRIPTION_PATH = "misc/achievements_id";
	private const string GCID_PREFIX = "gcid_";
	private const string DESC_PREFIX = "description_";
	private static Dictionary<string, string> s_GCIDs = null;
	private static Dictionary<string, string> s_descriptions = null;
	private static List<string> s_ids = null;
	private static bool s_loaded = false;

	/// <summary>
	/// If the asset is missing, nothing is cached and s_loaded stays false. The fields stay null
	/// and the next access tries again.
	/// </summary>
	private static void Load() {
		if (!s_loaded) {
			StringTable st = new StringTable();
			TextAsset asset = Resources.Load(DESCRIPTION_PATH) as TextAsset;
			if (asset == null) {
				Debug.LogWarning("Achievemnts.Load : misc/achievements_id file not found");
				return;
			}
			st.Load(asset.bytes);
			s_GCIDs = new Dictionary<string, string>();
			s_descriptions = new Dictionary<string, string>();
			s_ids = new List<string>();
			foreach (string key in st.keys) {
				if (key.StartsWith(GCID_PREFIX)) {
					// Example: key gcid_first_win gives the id first_win.
					string id = key.Substring(GCID_PREFIX.Length, key.Length - GCID_PREFIX.Length);
					s_GCIDs.Add(id, st[key]);
					s_ids.Add(id);
				} else if (key.StartsWith(DESC_PREFIX)) {
					string id = key.Substring(DESC_PREFIX.Length, key.Length - DESC_PREFIX.Length);
					s_descriptions.Add(id, st[key]);
					// Ids come only from gcid_ keys. A description whose id has no gcid_ key
					// earlier in the key order is still stored, but it is logged as a mismatch.
					if (!s_ids.Contains(id)) {
						Debug.LogError("Achievemnts.Load : misc/achievements_id ids mismatch");
					}
				}	
			}
			s_loaded = true;
		}
	}

	public static List<string> ids {
		get {
			Load();
			return s_ids;
		}
	}

	public static string GCID(string achievement) {
		Load();
		// An unknown id throws KeyNotFoundException here, and Description does the same.
		return s_GCIDs[achievement];
	}

	public static string Description(string achievement) {
		Load();
		return s_descriptions[achievement];
	}

	public static bool IsEarned(string achievement) {
		return GameState.Has(PREFIX + achievement);
	}

	public static void SetEarned(string achievement) {
		// Checking first avoids writing the flag again for an achievement that is already earned.
		if (IsEarned(achievement))
			return;
		GameState.Set(PREFIX + achievement);
	}
}
