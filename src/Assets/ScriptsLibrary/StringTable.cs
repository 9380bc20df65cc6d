/*
 * Holds string pairs loaded from "key = value" text lines or XML attributes and written back in
 * the same forms. Literal \n sequences become newlines on load and turn back into \n on save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using UnityEngine;

public class StringTable
{
		private Dictionary<string, string> m_data = new Dictionary<string, string>();

	    public StringTable()
	    {
	    }

		public bool HasString(string key) {
			return m_data.ContainsKey(key);
		}

		/// <summary>
		/// A missing key reads as an empty string rather than throwing.
		/// </summary>
		public string GetString(string key) {
			if (!m_data.ContainsKey(key))
				return string.Empty;
			return m_data[key];
		}

		public void SetString(string key, string value) {
			if (!m_data.ContainsKey(key))
				m_data.Add(key, value);
			m_data[key] = value;
		}

		public string this[string key] {
			get {
				return GetString(key);
			}
			set {
				SetString(key, value);
			}
		}

		public Dictionary<string, string>.KeyCollection keys {
			get {
				return m_data.Keys;
			}
		}

		public Dictionary<string, string>.ValueCollection values {
			get {
				return m_data.Values;
			}
		}

		public void Load(StreamReader reader) {
			string line = string.Empty;
			while ((line = reader.ReadLine()) != null)
				ReadLine(line);
		}

		public void Load(string path) {
			using (StreamReader reader = new StreamReader(path)) {
				Load(reader);
			}
		}

		public void Load(XmlNode textNode) {
			XmlAttributeCollection attributes = textNode.Attributes;
			foreach (XmlAttribute attribute in attributes) {
				string key = attribute.Name;
				// A key_ prefix, as written by Save(XmlWriter), is stripped. Here a repeated key
				// makes Add throw, unlike text loading.
				if(key.IndexOf("key_") == 0)
				{
					key = key.Substring(4);
				}
				m_data.Add(key, attribute.Value.Trim().Replace("\\n", "\n"));
			}
		}

		public void Load(byte[] data) {
			using (StreamReader reader = new StreamReader(new MemoryStream(data))) {
				Load(reader);
			}
		}

		public void Load( TextAsset textAsset) {
			Load(textAsset.bytes);
		}

		public void Save(string fileName) {
			Save(fileName, false);
		}

	public void Save(string fileName, bool absolutePath, Encoding encoding = null) {
			if (!absolutePath)
				fileName = "Assets/Resources/" + fileName;
			if (encoding == null)
				encoding = Encoding.UTF8;
			StreamWriter stream = new StreamWriter(fileName, false, encoding);
			foreach (KeyValuePair<string, string> pair in m_data) {
				stream.WriteLine(pair.Key + " = " + pair.Value.Replace("\n", "\\n"));
			}
			stream.Flush();
			stream.Close();
		}

		public void Save(XmlWriter writer) {
			foreach (KeyValuePair<string, string > pair in m_data) {
				// The writer must be inside an element's start tag, since each pair becomes an
				// attribute.
				writer.WriteAttributeString("key_" + pair.Key, pair.Value .Replace("\n", "\\n"));
			}
		}

		private static char[] s_trimSep = new char[] { ' ' };
		private static char[] s_splitSep = new char[] { '=' };

		private void ReadLine(string line) {
			if (line == string.Empty || line[0] == '#')
				return;
			// Splits at the first '=' only, so values may contain '='. The line "title = A=B\nC"
			// yields key "title" and value "A=B", a newline, then "C".
			string[] pair = line.Split(s_splitSep, 2);
			if (pair.Length <= 1)
				return;
			try {
				// The key loses all outer whitespace but the value only spaces. A duplicate key is
				// logged and its first value kept.
				m_data.Add(pair[0].Trim(), pair[1].Trim(s_trimSep).Replace("\\n", "\n"));
			} catch (Exception e) {
				Debug.LogError("Error reading line: key - " + pair[0]);
				Debug.LogError(e);
			}
		}

	}
