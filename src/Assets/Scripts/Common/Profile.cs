/*
 * Keeps one player's saved data (options, tool inventory, named state values, journal and hint
 * data) and writes it to and reads it from an XML file in the save folder. Save writes everything
 * to a temporary file, appends a checksum of that file's contents, then puts it in place of the
 * profile's own file. Load reverses this: it checks the checksum and the version before assigning
 * any field. SetState marks each value as transient or not, and Save leaves transient values out.
 * Apply pushes the options into audio volumes, fullscreen mode and cursor choice.
 */
using System.Collections.Generic;
using System.Xml;
using System.Text;
using System.IO;
using UnityEngine;
using System;

public class ProfileOptions
{
	public enum GameType {
		Undefined = -1,
		Regular = 0,
		Expert = 1,
		Hardcore = 2};
	public enum LanguageList {
		En = 1,
		De,
		Es,
		Fr,
		It,
		Ja,
		Ko,
		Nl,
		Pt,
		Ru,
		Sv} ;
	
	/// <summary>
	/// Every volume starts at half. Fullscreen starts on when App.s_enableScreenControlInEngine is
	/// set, and otherwise copies the current screen mode.
	/// </summary>
	public ProfileOptions() 
	{
		m_soundVolume = 0.5f;
		m_musicVolume = 0.5f;
		m_voiceVolume = 0.5f;
		m_interNoiseVolume = 0.5f;
		if ( App.s_enableScreenControlInEngine )
			m_fullscreen = true;
		else 
			m_fullscreen = Screen.fullScreen;
		m_customCursor = true;
	}

	private float m_soundVolume;
	public float soundVolume {
		get { return m_soundVolume; }
		set { m_soundVolume = Mathf.Clamp01(value); }
	}

	private float m_musicVolume;
	public float musicVolume {
		get { return m_musicVolume; }
		set { m_musicVolume = Mathf.Clamp01(value); }
	}

	private float m_voiceVolume;
	public float voiceVolume {
		get { return m_voiceVolume; }
		set { m_voiceVolume = Mathf.Clamp01(value); }
	}

	private float m_interNoiseVolume;
	public float interNoiseVolume {
		get { return m_interNoiseVolume; }
		set { m_interNoiseVolume = Mathf.Clamp01(value); }
	}

	private bool m_fullscreen;
	public bool fullScreen {
		get { return m_fullscreen; }
		set { m_fullscreen = value; }
	}

	private bool m_customCursor;
	public bool customCursor {
		get { return m_customCursor; }
		set { m_customCursor = value; }
	}

	/// <summary>
	/// Stored as an int rather than the enum, so Save writes and Load reads a plain number. It
	/// stays -1 (Undefined) when never set or when the saved attribute is missing.
	/// </summary>
	int m_GameType = (int)GameType.Undefined;
	public int gameType {
		get { return m_GameType; }
		set { m_GameType = value; }
	}

	/// <summary>
	/// LanguageList starts at 1, so En is 1 and the other languages follow in declaration order.
	/// </summary>
	int m_Language = (int)LanguageList.En;
	public int language {
		get { return m_Language; }
		set { m_Language = value; }
	}
}

public class Profile: State
{
	private string m_name;
	private bool m_IsCurrent = false;
	private GlobalHintData m_globalHintData = new GlobalHintData();
	Dictionary<string, Tool> m_inventory = new Dictionary<string, Tool>();
	public Journal journal = new Journal();
	string m_lastLevel = string.Empty;
	ProfileOptions m_options = new ProfileOptions();
	HashSet<string> m_transientStates = new HashSet<string>(); // kept for the session only, not saved

	public GlobalHintData GlobalHintData {
		get {
			return m_globalHintData;
		}
	}
	
	public Profile() {}
	
	public Profile(string name) 
	{
		m_name = name;
	}

	public string name {
		get { return m_name; }
		set {m_name = value;}
	}
	
	public string lastLevel {
		get { return m_lastLevel; }
		set {m_lastLevel = value;}
	}

	public bool isCurrent {
		get { return m_IsCurrent; }
		set { m_IsCurrent = value; }
	}

	public ProfileOptions options {
		get { return m_options; }
		set { m_options = value; }
	}

	/// <summary>
	/// A plain SetState always clears the transient mark. A value first set as transient is saved
	/// again after any later non-transient set of the same name.
	/// </summary>
	public override void SetState(string stateName, object stateValue)
	{
		SetState(stateName, stateValue, false);
	}

	public void SetState(string stateName, object stateValue, bool isTransient)
	{
		base.SetState(stateName, stateValue);
		// Transient names are tracked beside the base state store rather than inside it, and Save
		// skips every name found in this set.
		if (isTransient) {
			m_transientStates.Add(stateName);
		} else {
			m_transientStates.Remove(stateName);
		}
	}

	/// <summary>
	/// Clears game progress: states, transient marks, inventory, journal and hint game info. Name,
	/// options and last level are kept.
	/// </summary>
	public override void ResetStates()
	{
		base.ResetStates ();
		m_transientStates.Clear();
		m_inventory.Clear();
		journal.Clear();
		m_globalHintData.ResetGameInfo();
	}

	public string[] GetTools()
	{
		Dictionary<string, Tool>.KeyCollection ks = m_inventory.Keys;
		string[] res = new string[ks.Count];
		ks.CopyTo(res, 0);
		return res;
	}

	public Tool GetTool(string name)
	{
		if (m_inventory.ContainsKey(name)) {
			return m_inventory[name];
		}
		return null;
	}

	/// <summary>
	/// A tool whose name is already in the inventory is ignored rather than replaced, so the held
	/// tool keeps its state and pieces.
	/// </summary>
	public void AddTool(Tool tool)
	{
		if (GetTool(tool.name) == null) {
			m_inventory.Add(tool.name, tool);
		}
	}

	public void RemoveTool(string toolName)
	{
		if (m_inventory.ContainsKey(toolName)) {
			m_inventory.Remove (toolName);
		}
	}

	/// <summary>
	/// Returns false when the tool isn't held, so callers can tell a missing tool from a successful
	/// update.
	/// </summary>
	public bool SetToolState(string toolName, int state)
	{
		Tool tool = GetTool(toolName);
		if (tool != null) {
			tool.state = state;
			return true;
		}
		return false;
	}

	public override void Save()
	{
		XmlWriterSettings sets = new XmlWriterSettings();
		sets.Indent = true;
		sets.Encoding = Encoding.UTF8;
		sets.NewLineChars = "\r\n";

		// Everything goes to name_temp_.xml first and the real file is only replaced at the end.
		// Profiles.Load deletes any _temp_ file it finds.
		string localFilePath = Path.Combine(Profiles.GetSavePath(), name + "_temp_.xml");
		XmlWriter saveFile = XmlWriter.Create(localFilePath, sets);

		saveFile.WriteStartElement("Profile");
		saveFile.WriteAttributeString("Version", Profiles.Version.ToString());
		saveFile.WriteAttributeString("Name", m_name);
		saveFile.WriteAttributeString("LastLevel", m_lastLevel);
		saveFile.WriteAttributeString("Current", m_IsCurrent.ToString());

		//saving options
		saveFile.WriteStartElement("Options");
		saveFile.WriteAttributeString("SoundVolume", options.soundVolume.ToString());
		saveFile.WriteAttributeString("MusicVolume", options.musicVolume.ToString());
		saveFile.WriteAttributeString("VoiceVolume", options.voiceVolume.ToString());
		saveFile.WriteAttributeString("InterNoiseVolume", options.interNoiseVolume.ToString());
		saveFile.WriteAttributeString("Fullscreen", options.fullScreen.ToString());
		saveFile.WriteAttributeString("CustomCursor", options.customCursor.ToString());
		saveFile.WriteAttributeString("GameType", options.gameType.ToString());
		saveFile.WriteAttributeString("Language", options.language.ToString());
		saveFile.WriteEndElement();//end of Options element

		//saving inventory
		if (m_inventory.Count > 0) {
			saveFile.WriteStartElement("ToolMap");
			foreach (KeyValuePair<string, Tool> pair in m_inventory) {
				Tool tool = pair.Value;
				saveFile.WriteStartElement("Tool");
				saveFile.WriteAttributeString("Name", pair.Key);
				saveFile.WriteAttributeString("State", tool.state.ToString());
				// Pieces is written only when above zero, which matches Load treating that
				// attribute as optional.
				if (tool.piecesFound > 0) {
					saveFile.WriteAttributeString("Pieces", tool.piecesFound.ToString());
				}
				saveFile.WriteEndElement();
			}
			saveFile.WriteEndElement();//end of ToolMap element
		}

		//saving variables
		if (m_states.Count > 0) {
			saveFile.WriteStartElement("States");
			foreach (KeyValuePair<string, object> pair in m_states) {
				// Transient values are skipped, so they last only until the profile is next
				// loaded. If every state is transient, an empty States element is still written.
				if (m_transientStates.Contains(pair.Key)) {
					continue;
				}
				saveFile.WriteStartElement("State");
				saveFile.WriteAttributeString("Name", pair.Key);
				saveFile.WriteAttributeString("Value", pair.Value.ToString());
				saveFile.WriteEndElement();
			}
			saveFile.WriteEndElement();//end of States element
		}
		
		journal.Save(saveFile);
		
		saveFile.WriteEndElement();//end of Profile element
		saveFile.WriteEndDocument();

		saveFile.Flush();
		saveFile.Close();

		// Runs after the writer is closed and before the checksum is taken, so anything it adds to
		// the file is covered by the checksum.
		m_globalHintData.SaveInfo(localFilePath);

		//add checksum
		uint checksum = CalcChecksumForFile(localFilePath, 0);
		XmlDocument doc = new XmlDocument();
		doc.Load(localFilePath);
		XmlNode node = doc.CreateNode(XmlNodeType.Element, "checksum", null);
		node.InnerText = checksum.ToString();
		doc.DocumentElement.AppendChild(node);

		saveFile = XmlWriter.Create (localFilePath, sets);
		doc.Save(saveFile);
		saveFile.Flush ();
		saveFile.Close ();

		// File.Delete does nothing when the file is missing, so the first save of a new profile
		// still reaches the Move.
		File.Delete(Path.Combine(Profiles.GetSavePath(), name + ".xml"));
		File.Move(localFilePath, Path.Combine(Profiles.GetSavePath(), name + ".xml"));
	}
	
	public override bool Load(string fileName)
	{
		XmlDocument xmlDocument = new XmlDocument();
		// With no resolver, external entities and DTDs referenced by the file are not fetched
		// while loading.
		xmlDocument.XmlResolver = null;
		XmlNode currentNode;
		try
		{
			// Path.Combine returns fileName unchanged when it is already a full path, and that is
			// what Profiles.Load passes in.
			string localFilePath = Path.Combine(Profiles.GetSavePath(), fileName);
			xmlDocument.Load(localFilePath);
			currentNode = xmlDocument.SelectSingleNode("Profile");
			if (currentNode == null) {
				Debug.Log("file reading error");
				return false;
			}

			//check checksum
			XmlNode checksumNode = currentNode.SelectSingleNode("checksum");
			if (checksumNode == null) {
				Debug.Log("no checksum node");
				return false;
			}
			uint chkSum = uint.Parse (checksumNode.InnerText);
			// The checksum node is removed and the document re-saved with Save's writer settings.
			// This recreates the form that Save checksummed, so editing the file after it was
			// saved gives a different sum.
			currentNode.RemoveChild(checksumNode);
			
			XmlWriterSettings sets = new XmlWriterSettings();
			sets.Indent = true;
			sets.Encoding = Encoding.UTF8;
			sets.NewLineChars = "\r\n";
			XmlWriter saveFile = XmlWriter.Create (localFilePath + ".tmp", sets);
			xmlDocument.Save(saveFile);
			saveFile.Close();

			uint curSum = CalcChecksumForFile (localFilePath + ".tmp", 0);
			
			// The scratch copy is deleted before the comparison, so it is not left behind when the
			// sums differ.
			File.Delete(localFilePath + ".tmp");
			
			if (chkSum != curSum) {
				Debug.Log ("checksum mismatch");
				Debug.Log ("current " + curSum);
				Debug.Log ("stored " + chkSum);
				return false;
			}

			currentNode = xmlDocument.SelectSingleNode("Profile");
			if (currentNode == null) {
				Debug.Log("file reading error");
				return false;
			}
			
			// A file with a different Version counts as a failed load. Profiles.Load then lists it
			// as corrupt and deletes it.
			if (GetSafeNodeAttribute(currentNode, "Version") != Profiles.Version.ToString()) {
				xmlDocument = null;
				return false;
			}

			m_name = GetSafeNodeAttribute(currentNode, "Name");
			m_lastLevel = GetSafeNodeAttribute(currentNode, "LastLevel");
			m_IsCurrent = bool.Parse(GetSafeNodeAttribute(currentNode, "Current"));

			//parse options
			XmlNode optionsNode = currentNode.SelectSingleNode("Options");
			// The volume setters clamp to [0,1], so an out-of-range saved value is pulled back
			// into range.
			options.soundVolume = float.Parse(GetSafeNodeAttribute(optionsNode, "SoundVolume"));
			options.musicVolume = float.Parse(GetSafeNodeAttribute(optionsNode, "MusicVolume"));
			options.voiceVolume = float.Parse(GetSafeNodeAttribute(optionsNode, "VoiceVolume"));
			options.interNoiseVolume = float.Parse(GetSafeNodeAttribute(optionsNode, "InterNoiseVolume"));
			options.fullScreen = bool.Parse(GetSafeNodeAttribute(optionsNode, "Fullscreen"));
			options.customCursor = bool.Parse(GetSafeNodeAttribute(optionsNode, "CustomCursor"));
			// Unlike the options above, these two fall back to defaults when the attribute is
			// missing.
			options.gameType = XMLTools.GetAttributeInt(optionsNode, "GameType", (int)ProfileOptions.GameType.Undefined);
			options.language = XMLTools.GetAttributeInt(optionsNode, "Language", (int)ProfileOptions.LanguageList.En);

			//get inventory
			XmlNodeList toolNodeList = currentNode.SelectNodes("ToolMap/Tool");
			for (int i = 0; i < toolNodeList.Count; i++) {
				// Each tool has its own try, so a name missing from the registry or a bad number
				// is logged and skips only that tool.
				try {
					string name = GetSafeNodeAttribute(toolNodeList[i], "Name");
					string stateStr = GetSafeNodeAttribute(toolNodeList[i], "State");
					if (name != string.Empty && stateStr != string.Empty) {
						Tool tool = Tools.Registered()[name].Clone();
						tool.state = int.Parse(stateStr);
						// AddTool stores this same object, so setting piecesFound afterwards still
						// reaches the tool held in the inventory.
						AddTool(tool);
						string piecesStr = GetSafeNodeAttribute(toolNodeList[i], "Pieces");
						if (piecesStr.Length > 0) { // optional
							tool.piecesFound = int.Parse(piecesStr);
						}
					}
				}
				catch (Exception e) {
					DebugUtils.Log(e.ToString());
				}
			}

			//get states
			XmlNodeList stateNodeList = currentNode.SelectNodes("States/State");
			for (int i = 0; i < stateNodeList.Count; i++) {
				try {
					string name = GetSafeNodeAttribute(stateNodeList[i], "Name");
					string value = GetSafeNodeAttribute(stateNodeList[i], "Value");
					if (name != string.Empty && value != string.Empty) {
						// GetValue turns the saved text back into a value. A failure on one state
						// is logged and skips only that state.
						m_states.Add(name, GetValue(value));
					}
				}
				catch (Exception e) {
					DebugUtils.Log(e.ToString());
				}
			}

			//get journal
			journal.Load(currentNode);

			//get game hint information
			m_globalHintData.LoadInfo(currentNode);
		}
		catch (Exception e)
		{
			// Any failure outside the per-item tries fails the whole load, but fields assigned
			// before it keep their new values.
			DebugUtils.Log(e.ToString());
			return false;
		}

		return true;
	}

	/// <summary>
	/// App.useSystemCursor takes the opposite of customCursor, so a custom cursor means the system
	/// cursor is off.
	/// </summary>
	public void Apply()
	{
		AudioSystem.SoundVolume = options.soundVolume;
		AudioSystem.MusicVolume = options.musicVolume;
		AudioSystem.InternoiseVolume = options.interNoiseVolume;
		AudioSystem.VoiceVolume = options.voiceVolume;
		Screen.fullScreen = options.fullScreen;
		App.useSystemCursor = !options.customCursor;
	}
}
