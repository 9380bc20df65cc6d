/*
 * Moves the global hint's data between memory and a profile's XML. SaveInfo loads a profile file
 * already on disk, builds one GlobalHint element from the level, mini-quest and mini-game
 * collections, appends it and writes the file back. LoadInfo clears everything, then rebuilds the
 * same collections from the GlobalHint child of a profile node. Each entry is an element whose
 * first attribute names the level, scene or state, with its details as further attributes and
 * booleans written as bool text.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml;

/// <summary>
/// The data of the global hint for one profile: what is known of each visited level, the mini-quests of the
/// scenes, the readiness of the mini-games, and the levels already looked at by the current hint search
/// (not saved). Saved into the profile's XML file as a GlobalHint node.
/// </summary>
public class GlobalHintData
{
	private const string NODE_NAME = "GlobalHint";

	/// <summary>
	/// Keyed by level name; SaveInfo writes one Level element per entry, and LoadInfo fills it back
	/// the same way.
	/// </summary>
	private Dictionary<string, LevelInfo> m_gameInfo = new Dictionary<string, LevelInfo>();
	private Dictionary<string, List<MiniQuestsInfo>> m_miniQuestsInfo = new Dictionary<string, List<MiniQuestsInfo>>();
	private Dictionary<string, bool> m_mgReadyStatesInfo = new Dictionary<string, bool>();
	/// <summary>
	/// Cleared by ResetGameInfo and LoadInfo but never written by SaveInfo, so it lasts only while
	/// the game runs.
	/// </summary>
	private List<string> m_visitedCandidates = new List<string>();

	public Dictionary<string, LevelInfo> GameInfo
	{
		get { return m_gameInfo; }
	}

	public Dictionary<string, List<MiniQuestsInfo>> MiniQuestsInfo
	{
		get { return m_miniQuestsInfo; }
	}

	public Dictionary<string, bool> MGReadyStatesInfo
	{
		get { return m_mgReadyStatesInfo; }
	}

	public List<string> VisitedCandidates
	{
		get { return m_visitedCandidates; }
	}

	public void ResetGameInfo()
	{
		m_gameInfo.Clear();
		m_miniQuestsInfo.Clear();
		m_mgReadyStatesInfo.Clear();
		m_visitedCandidates.Clear();
	}

	/// <summary>
	/// Adds the GlobalHint node to the profile file just written.
	/// </summary>
	public void SaveInfo(string fileName)
	{
		XmlDocument doc = new XmlDocument();
		// The file must already exist and hold well-formed XML; Load throws otherwise, before
		// anything is written.
		doc.Load(fileName);

		// Each call appends a new element and leaves any GlobalHint already in the file in place,
		// so the file is expected to be one just written without it.
		XmlElement root = doc.CreateElement(NODE_NAME);
		foreach (KeyValuePair<string, LevelInfo> level in m_gameInfo)
		{
			XmlElement levelNode = AddNode(root, "Level", "Name", level.Key);
			foreach (ZoomsInfo info in level.Value.Zooms)
			{
				XmlElement node = AddNode(levelNode, "Zoom", "ZoomName", info.zoomName);
				node.SetAttribute("ZoneName", info.zoneName);
				// bool.ToString writes "True" or "False"; the other flags below are written the
				// same way.
				node.SetAttribute("Available", info.available.ToString());
			}
			foreach (PortalsInfo info in level.Value.Portals)
			{
				XmlElement node = AddNode(levelNode, "Portal", "LevelName", info.levelName);
				node.SetAttribute("ZoneName", info.zoneName);
				node.SetAttribute("Available", info.available.ToString());
			}
			foreach (ToolTasksInfo info in level.Value.ToolTasks)
			{
				XmlElement node = AddNode(levelNode, "ToolTask", "ZoneName", info.zoneName);
				node.SetAttribute("Available", info.available.ToString());
			}
			foreach (ApplyToolTasksInfo info in level.Value.ApplyToolTasks)
			{
				XmlElement node = AddNode(levelNode, "ApplyToolTask", "ZoneName", info.zoneName);
				node.SetAttribute("ToolName", info.toolName);
				node.SetAttribute("Available", info.available.ToString());
			}
		}
		foreach (KeyValuePair<string, List<MiniQuestsInfo>> scene in m_miniQuestsInfo)
		{
			XmlElement sceneNode = AddNode(root, "MiniQuests", "Scene", scene.Key);
			foreach (MiniQuestsInfo info in scene.Value)
			{
				XmlElement node = AddNode(sceneNode, "MiniQuest", "ObjectName", info.objectName);
				node.SetAttribute("ReadyStateName", info.readyStateName);
				node.SetAttribute("ReadyStateValue", info.readyStateValue.ToString());
			}
		}
		foreach (KeyValuePair<string, bool> state in m_mgReadyStatesInfo)
		{
			XmlElement node = AddNode(root, "MGReadyState", "Name", state.Key);
			node.SetAttribute("Value", state.Value.ToString());
		}
		// Attached under the file's root element, after every child it already has.
		doc.DocumentElement.AppendChild(root);

		// The whole file is rewritten in place from doc, which holds what was loaded plus the new
		// element, with indentation, UTF-8 and CRLF line ends.
		XmlWriterSettings sets = new XmlWriterSettings();
		sets.Indent = true;
		sets.Encoding = Encoding.UTF8;
		sets.NewLineChars = "\r\n";
		XmlWriter writer = XmlWriter.Create(fileName, sets);
		doc.Save(writer);
		writer.Flush();
		writer.Close();
	}

	/// <summary>
	/// Reads the GlobalHint node of a profile node; without one the data is empty.
	/// </summary>
	public void LoadInfo(XmlNode profileNode)
	{
		// Cleared first, so a profile without a GlobalHint node ends up with empty data rather
		// than keeping the previous profile's.
		ResetGameInfo();

		// Only a direct child of profileNode is read; if there are several, SelectSingleNode
		// returns the first.
		XmlNode root = profileNode.SelectSingleNode(NODE_NAME);
		if (root == null)
		{
			return;
		}

		foreach (XmlNode levelNode in root.SelectNodes("Level"))
		{
			LevelInfo level = new LevelInfo();
			foreach (XmlNode node in levelNode.SelectNodes("Zoom"))
			{
				// Each flag is read with false passed as the default, so an entry whose flag
				// cannot be read counts as not available.
				level.RegisterZoom(XMLTools.GetAttributeString(node, "ZoomName"), XMLTools.GetAttributeString(node, "ZoneName"),
				                   XMLTools.GetAttributeBool(node, "Available", false));
			}
			foreach (XmlNode node in levelNode.SelectNodes("Portal"))
			{
				level.RegisterPortal(XMLTools.GetAttributeString(node, "LevelName"), XMLTools.GetAttributeString(node, "ZoneName"),
				                     XMLTools.GetAttributeBool(node, "Available", false));
			}
			foreach (XmlNode node in levelNode.SelectNodes("ToolTask"))
			{
				level.RegisterToolTask(XMLTools.GetAttributeString(node, "ZoneName"), XMLTools.GetAttributeBool(node, "Available", false));
			}
			foreach (XmlNode node in levelNode.SelectNodes("ApplyToolTask"))
			{
				level.RegisterApplyToolTask(XMLTools.GetAttributeString(node, "ZoneName"), XMLTools.GetAttributeString(node, "ToolName"),
				                            XMLTools.GetAttributeBool(node, "Available", false));
			}
			// The indexer overwrites, so if a level Name repeats in the file, the later Level
			// element replaces the earlier one.
			m_gameInfo[XMLTools.GetAttributeString(levelNode, "Name")] = level;
		}

		foreach (XmlNode sceneNode in root.SelectNodes("MiniQuests"))
		{
			List<MiniQuestsInfo> list = new List<MiniQuestsInfo>();
			foreach (XmlNode node in sceneNode.SelectNodes("MiniQuest"))
			{
				MiniQuestsInfo info = new MiniQuestsInfo();
				info.objectName = XMLTools.GetAttributeString(node, "ObjectName");
				info.readyStateName = XMLTools.GetAttributeString(node, "ReadyStateName");
				info.readyStateValue = XMLTools.GetAttributeBool(node, "ReadyStateValue", false);
				list.Add(info);
			}
			// A repeated Scene replaces the earlier list, and a MiniQuests element with no
			// children still gives its scene an empty list.
			m_miniQuestsInfo[XMLTools.GetAttributeString(sceneNode, "Scene")] = list;
		}

		foreach (XmlNode node in root.SelectNodes("MGReadyState"))
		{
			// The same rule applies to repeated names: the last one read wins.
			m_mgReadyStatesInfo[XMLTools.GetAttributeString(node, "Name")] = XMLTools.GetAttributeBool(node, "Value", false);
		}
	}

	private static XmlElement AddNode(XmlElement parent, string name, string keyAttribute, string key)
	{
		// The element is created by the parent's own document so that it can be appended to it;
		// the key attribute is set first and so is written first.
		XmlElement node = parent.OwnerDocument.CreateElement(name);
		node.SetAttribute(keyAttribute, key);
		parent.AppendChild(node);
		return node;
	}
}
