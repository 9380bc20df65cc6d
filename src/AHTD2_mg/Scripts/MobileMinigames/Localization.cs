/*
 * Loads string tables either from TextAsset resources in a folder or from an XML document, keeps
 * them in one dictionary keyed by table name, and answers lookups by key and table. Both Init
 * overloads add to the same dictionary without clearing it, so Clear has to run before loading
 * again to avoid duplicate names. Setting currentLanguage also picks the text layout routine
 * TextMeshExtensions uses.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public static class Localization
{
	public enum Language
	{
		EN,
		FR = 10,
		IT = 20,
		DE = 30,
		ES = 40,
		RU = 50,
		JA = 60,
		KO = 70,
		ZH = 80,
		PT = 100,
		BR = 110,
		NL = 120,
		SV = 130,
		CZ = 140
	}

	private static Dictionary<string, StringTable> m_tables = new Dictionary<string, StringTable>();

	private static string s_localizationRootDir = string.Empty;

	private static XmlDocument m_extLocKit = null;

	private static Localization.Language s_curLanguage = Localization.Language.EN;

	public static void Init(string localizationDirectory)
	{
		Localization.s_localizationRootDir = localizationDirectory;
		try
		{
			UnityEngine.Object[] array = Resources.LoadAll(localizationDirectory, typeof(TextAsset));
			if (array == null || array.Length < 1)
			{
				DebugUtils.Log("Cannot init localization tables at path " + localizationDirectory);
				return;
			}
			UnityEngine.Object[] array2 = array;
			for (int i = 0; i < array2.Length; i++)
			{
				TextAsset textAsset = (TextAsset)array2[i];
				// Assets named "guide" in any letter case are skipped. A duplicate asset name
				// makes Add throw; the inner catch logs it as a parse error and the table loaded
				// first is kept.
				if (!(textAsset.name.ToLower() == "guide"))
				{
					try
					{
						StringTable stringTable = new StringTable();
						stringTable.Load(textAsset);
						Localization.m_tables.Add(textAsset.name, stringTable);
					}
					catch (Exception ex)
					{
						LOG.LogError("error parsing localization file " + textAsset.name);
						LOG.LogError(ex.ToString());
					}
				}
			}
		}
		catch (Exception ex2)
		{
			DebugUtils.LogError(ex2.ToString());
		}
	}

	public static void Clear()
	{
		Localization.m_tables.Clear();
	}

	public static void Init(XmlDocument doc)
	{
		Localization.m_extLocKit = doc;
		XmlNode xmlNode = Localization.m_extLocKit.SelectSingleNode("Localization");
		XmlNodeList childNodes = xmlNode.ChildNodes;
		foreach (XmlNode xmlNode2 in childNodes)
		{
			string text = xmlNode2.Name;
			// Children whose name contains ".srt" or is exactly "strategy_guide" are skipped, and
			// a leading "table_" is cut off, so "table_common" is stored as "common". Here a
			// duplicate name throws out of Init.
			if (!text.Contains(".srt") && !(text == "strategy_guide"))
			{
				if (text.IndexOf("table_") == 0)
				{
					text = text.Substring(6);
				}
				StringTable stringTable = new StringTable();
				stringTable.Load(xmlNode2);
				Localization.m_tables.Add(text, stringTable);
			}
		}
	}

	public static XmlDocument extLocKit
	{
		get
		{
			return Localization.m_extLocKit;
		}
	}

	public static string GetString(string key)
	{
		return Localization.GetString(key, "common");
	}

	public static string GetString(string key, string table)
	{
		if (!Localization.m_tables.ContainsKey(table))
		{
			DebugUtils.Log("Localization do not containt " + table + " table.");
			return string.Empty;
		}
		string text = string.Empty;
		try
		{
			if (text == string.Empty)
			{
				text = Localization.m_tables[table].GetString(key);
			}
			if (text == string.Empty)
			{
				throw new Exception("Key not found.");
			}
		}
		catch (Exception)
		{
			// Both an empty result and any exception from the table end here; key "play" in table
			// "menu" returns "$No str play in #menu." instead of an empty string.
			string text2 = "$No str " + key + " in #" + table + ".";
			DebugUtils.Log(text2);
			return text2;
		}
		return text;
	}

	public static Dictionary<string, string>.KeyCollection TableKeys(string table)
	{
		if (!Localization.m_tables.ContainsKey(table))
		{
			DebugUtils.Log("Localization do not containt " + table + " table.");
			// Callers get null, not an empty collection, for an unknown table.
			return null;
		}
		return Localization.m_tables[table].keys;
	}

	public static string rootDirectory
	{
		get
		{
			return Localization.s_localizationRootDir;
		}
	}

	public static Localization.Language currentLanguage
	{
		get
		{
			return Localization.s_curLanguage;
		}
		set
		{
			Localization.s_curLanguage = value;
			// Only JA and ZH get the Asian parser; every other language, KO included, gets the
			// Latin one.
			switch (Localization.s_curLanguage)
			{
			case Localization.Language.JA:
			case Localization.Language.ZH:
				TextMeshExtensions.LANG_PARSER = new Action<TextMesh, float, string>(TextMeshExtensions.DoParseAsian);
				break;
			default:
				TextMeshExtensions.LANG_PARSER = new Action<TextMesh, float, string>(TextMeshExtensions.DoParseLatin);
				break;
			}
		}
	}

	public static Localization.Language GetLanguageFromStringMobile(string language)
	{
		// "PT_BR" is mapped to BR; other codes lose everything from the first underscore, so
		// "FR_CA" becomes "FR".
		if (language == "PT_BR")
		{
			language = "BR";
		}
		else
		{
			int num = language.IndexOf('_');
			if (num != -1)
			{
				language = language.Remove(num);
			}
		}
		try
		{
			// This Enum.Parse overload is case-sensitive, so "fr" fails, is logged and falls back
			// to EN.
			return (Localization.Language)((int)Enum.Parse(typeof(Localization.Language), language));
		}
		catch (Exception ex)
		{
			DebugUtils.LogError("unknown system language: " + language);
			DebugUtils.LogError(ex.ToString());
		}
		return Localization.Language.EN;
	}
}
