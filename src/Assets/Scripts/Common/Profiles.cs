/*
 * Holds the in-memory list of profiles and the index of the current one, which GameState reaches
 * through current. Load rebuilds the list from the .xml files in the save folder, deleting
 * leftover temporary files and files that fail to load, and picks the current profile from the
 * saved Current flag. Save writes each profile back. Add and SetCurrent keep the isCurrent flags
 * in step with m_CurrentIndex, and Remove shifts the index as the list shrinks.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Profiles
{
	public const int Version = 1;
	private static List<Profile> m_Profiles = new List<Profile>();
	private static int m_CurrentIndex = 0;
	private static List<string> m_corruptProfiles = new List<string>();

	/// <summary>
	/// Returns null while no profile is loaded or added, so every GameState call needs at least one
	/// profile to exist first.
	/// </summary>
	public static Profile current {
		get
		{
			if (m_Profiles.Count > 0) {
				return m_Profiles[m_CurrentIndex];
			}
			return null;
		}
	}

	public static bool AddProfile(string name, bool asCurrent = false)
	{
		Profile profile = new Profile(name);
		return Add(profile, asCurrent);
	}

	/// <summary>
	/// Names must be unique: a duplicate returns false and changes nothing. With asCurrent, the
	/// index is set to Count before the Add, which is the new profile's position.
	/// </summary>
	public static bool Add(Profile profile, bool asCurrent)
	{
		// Check on name containing
		for (int i = 0; i < m_Profiles.Count; ++i) {
			if (m_Profiles[i].name == profile.name) {
				return false;
			}
		}
		if (asCurrent) {
			for (int i = 0; i < m_Profiles.Count; ++i) {
				m_Profiles[i].isCurrent = false;
			}
			m_CurrentIndex = m_Profiles.Count;
		}
		profile.isCurrent = asCurrent;
		m_Profiles.Add(profile);
		return true;
	}

	public static string[] GetProfileNames()
	{
		List<string> res = new List<string>();
		for (int i = 0; i < m_Profiles.Count; ++i) {
			res.Add(m_Profiles[i].name);
		}
		return res.ToArray();
	}

	public static void SetCurrent(string name)
	{
		for (int i = 0; i < m_Profiles.Count; ++i) {
			if (m_Profiles[i].name == name) {
				m_Profiles[i].isCurrent = true;
				m_CurrentIndex = i;
			}
			else {
				m_Profiles[i].isCurrent = false;
			}
		}
	}

	/// <summary>
	/// Removes profile with specified name
	/// </summary>
	/// <param name="name"></param>
	public static void Remove(string name)
	{
		for (int i = 0; i < m_Profiles.Count; ++i) {
			if (m_Profiles[i].name == name) {
				m_Profiles.Remove(m_Profiles[i]);
				// Keeps the index on a valid entry. With [A,B,C] and current C (2), removing A
				// gives 1, still C, and removing C gives 1, now B. Removing the current B leaves
				// 1, which is then C.
				if (i < m_CurrentIndex || (m_CurrentIndex >= m_Profiles.Count && m_CurrentIndex > 0)) {
					--m_CurrentIndex;
				}
				try {
					File.Delete(Profiles.GetSavePath()+ "/" +  name + ".xml");
				}
				catch (System.Exception ex) {
					DebugUtils.Log(ex.ToString());
				}
				return;
			}
		}
	}

	/// <summary>
	/// Goes through Remove, so each profile's save file is deleted from disk as well.
	/// </summary>
	public static void Clear()
	{
		while (m_Profiles.Count > 0) {
			Profiles.Remove(m_Profiles[0].name);
		}
		m_CurrentIndex = 0;
	}

	public static List<string> corruptProfiles {
		get { return m_corruptProfiles; }
	}

	public static int Count {
		get { return m_Profiles.Count; }
	}

	public static void ApplyCurrent()
	{
		for (int i = 0; i < m_Profiles.Count; ++i) {
			if (m_Profiles[i].isCurrent) {
				m_Profiles[i].Apply();
			}
		}
	}

	public static string GetSavePath()
	{
		string save = string.Empty;

		// Saves live under the user's ApplicationData folder. Survey and collector's-edition
		// builds may get a suffixed folder of their own.
		save = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "/" + App.COMPANY_NAME + "/" + App.PRODUCT_NAME;

		if (App.SURVEY) {
			if (App.PUBLISHER != App.Publisher.SOLVELIX) {
				save = save + "_Survey";
			}
		}
		else if (App.COLLECTORS_EDITION) {
			save = save + "_CE";
		}

		// create dir if not exists
		if (save.Length > 0 && !Directory.Exists(save)) {
			Directory.CreateDirectory(save);
		}
		return save;
	}

	/// <summary>
	/// Saves all the profiles
	/// </summary>
	public static void Save()
	{
		for (int i = 0; i < m_Profiles.Count; ++i) {
			m_Profiles[i].Save();
		}
	}

	public static bool Load()
	{
		m_Profiles.Clear();

		string path = GetSavePath();
		string[] saveFiles = Directory.GetFiles(path);

		bool loadedCurrent = false;
		// Counts only profiles that loaded, so it equals each new profile's index in m_Profiles.
		int currentRecordIndex = 0;
		for (int i = 0; i < saveFiles.Length; ++i) {
			Profile ustate = new Profile();
			// Leftovers such as an interrupted Profile.Save's _temp_ file are deleted, not loaded.
			if (saveFiles[i].Contains("_temp_") || saveFiles[i].Contains("_backup_")) {
				File.Delete(saveFiles[i]);
				continue;
			}
			// Only names ending in .xml are read; other files are left in place.
			if (saveFiles[i].IndexOf(".xml") != (saveFiles[i].Length - 4)) 
			{ 
				continue; 
			}

			if (ustate.Load(saveFiles[i]))
			{
				m_Profiles.Add(ustate);

				if (ustate.isCurrent) {
					loadedCurrent = true;
					m_CurrentIndex = currentRecordIndex;
				}
				
				++currentRecordIndex;
			}
			else
			{
				FileInfo fi = new FileInfo(saveFiles[i]);
				// Records the file name without its extension (player.xml gives player) before
				// deleting the file.
				m_corruptProfiles.Add(fi.Name.Substring(0,fi.Name.LastIndexOf(".")));
				DebugUtils.Log(m_corruptProfiles[m_corruptProfiles.Count - 1]);
				File.Delete(saveFiles[i]);
			}
		}
		// When no loaded profile has the Current flag set, the first one becomes current. The
		// result is true only when at least one profile loaded.
		if (m_Profiles.Count > 0 && !loadedCurrent) {
			m_CurrentIndex = 0;
			current.isCurrent = true;
			loadedCurrent = true;
		}
		return (m_Profiles.Count > 0 && loadedCurrent);
	}
}
