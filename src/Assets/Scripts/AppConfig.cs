/*
 * Stores the State key/value map as an XML file, app.ini, in the profile save folder, and adds a
 * checksum element so a changed file is rejected on load. Each mutating override calls the base
 * and then saves at once. Save writes Config/States/State entries, computes a checksum over that
 * file and appends it as a checksum child of Config. Load removes the checksum node, re-serializes
 * the rest with the same writer settings to a temporary file and compares checksums before reading
 * any state.
 */
using System.Xml;
using System.IO;
using System.Text;
using UnityEngine;

public class AppConfig : State
{
	public const string fileName = "app.ini";

	public override void SetState(string stateName, object stateValue)
	{
		// Every change is written to disk immediately, so a run of SetState calls rewrites the
		// file once per call.
		base.SetState(stateName, stateValue);
		Save();
	}

	public override void RemoveState(string stateName)
	{
		base.RemoveState(stateName);
		Save();
	}

	public override void ResetStates()
	{
		base.ResetStates();
		Save();
	}

	public override void Save()
	{
		XmlWriterSettings settings = new XmlWriterSettings();
		
		settings.Indent = true;
		settings.Encoding = Encoding.UTF8;
		settings.NewLineChars = "\r\n";
		
		var path = Path.Combine(Profiles.GetSavePath(), AppConfig.fileName);
		var writer = XmlWriter.Create(path, settings);
		
		writer.WriteStartElement("Config");
		
		//states start
		writer.WriteStartElement("States");
		foreach (var kvp in m_states)
		{
			writer.WriteStartElement("State");
			writer.WriteAttributeString("Name", kvp.Key);
			// Values are written with ToString and turned back through GetValue on load.
			writer.WriteAttributeString("Value", kvp.Value.ToString());
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
		//states end
		
		writer.WriteEndElement();
		writer.WriteEndDocument();
		writer.Flush();
		writer.Close();
		
		
		// The checksum covers the file without its checksum element. The element is then added by
		// reloading the XML and writing it back with the same settings.
		var checksum = CalcChecksumForFile(path, 0);
		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		doc.Load(path);
		var checksumNode = doc.CreateNode(XmlNodeType.Element, "checksum", null);
		checksumNode.InnerText = checksum.ToString();
		doc.DocumentElement.AppendChild(checksumNode);
		writer = XmlWriter.Create(path, settings);
		doc.Save(writer);
		writer.Close();
	}
	
	public override bool Load(string fileName)
	{
		try
		{
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			// Path.Combine returns fileName unchanged when it is already a rooted path, which is
			// what AppState.Load passes.
			var path = Path.Combine(Profiles.GetSavePath(), fileName);
			doc.Load(path);
			
			//------------checksum
			XmlNode node = doc.SelectSingleNode("Config");
			if(node == null) { Debug.Log("file reading error"); return false;}
			var checksumNode = node.SelectSingleNode("checksum");
			if(checksumNode == null) { Debug.Log("no checksum node"); return false;}
			// uint.Parse throws on a non-numeric value, and the outer catch turns that into a
			// false return.
			var checksumStored = uint.Parse(checksumNode.InnerText);
			node.RemoveChild(checksumNode);
			
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			settings.Encoding = Encoding.UTF8;
			settings.NewLineChars = "\r\n";
			// This rebuilds the bytes that Save checksummed, so these settings must stay identical
			// to the ones in Save.
			var writer = XmlWriter.Create(path + ".tmp", settings);
			
			doc.Save(writer);
			writer.Flush();
			writer.Close();
			
			var checksumNow = CalcChecksumForFile(path + ".tmp", 0);
			File.Delete(path + ".tmp");
			// The temporary file is deleted before the comparison, so it is gone whether the check
			// passes or fails.
			if (checksumStored != checksumNow)
			{
				Debug.Log("checksum mismatch");
				Debug.Log("current " + checksumNow);
				Debug.Log("stored " + checksumStored);
				return false;
			}
			//manual reading
			
			m_states.Clear();
			// States are cleared only after the checksum passes, so a rejected file leaves the
			// current states in memory.
			node = doc.SelectSingleNode("Config");
			if(node == null) { Debug.Log("file reading error"); return false;}
			XmlNodeList list = node.SelectNodes("States/State");
			for (int i = 0; i < list.Count; i++)
			{
				try
				{
					string name = GetSafeNodeAttribute(list[i], "Name");
					string value = GetSafeNodeAttribute(list[i], "Value");
					// Entries whose name or value is the empty string are skipped. An exception in
					// one entry is logged and the remaining entries still load.
					if (name != string.Empty && value != string.Empty)
					{
						m_states.Add(name, GetValue(value));
					}
				}
				catch (System.Exception ex)
				{
					DebugUtils.Log(ex.ToString());
				}
			}
		}
		catch (System.Exception ex)
		{
			DebugUtils.Log(ex.ToString());
			return false;
		}
		return true;
	}   
}
