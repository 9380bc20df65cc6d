/*
 * An abstract store of named game states backed by a dictionary, with helpers for subclasses that
 * save and load it. Values are kept as objects. GetValue turns stored text back into a bool, float
 * or string, and SetState warns about text that starts with '0' but does not parse as a float.
 * CalcChecksumForFile computes a CRC32 over a file, and GetSafeNodeAttribute reads XML attributes
 * without throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

public abstract class State {
    protected Dictionary<string, object> m_states = new Dictionary<string, object>();
    
    protected State() {
    }

    public Dictionary<string, object> states {
        get { return m_states; }
    }

    public virtual void SetState(string stateName, object stateValue) {
        // Example: "0.5" parses and passes silently, while "0a" logs the warning because it starts
        // with '0' but is not a float.
        if (stateValue.ToString().Length > 0 && stateValue.ToString().ToCharArray()[0] == '0') {
            float _state = 0f;
            if (!float.TryParse(stateValue.ToString(), out _state)) {
                LOG.LogWarning("Value can be read incorrect if all symbols is a numbers, but it is string");
            }
        }
        // Overwrites an existing key or adds a new one.
        if (m_states.ContainsKey(stateName)) {
            m_states[stateName] = stateValue;
        } else {
            m_states.Add(stateName, stateValue);
        }
    }
    
    /// <summary>
    /// A missing key gives null rather than throwing.
    /// </summary>
    public virtual object GetState(string stateName) {
        if (m_states.ContainsKey(stateName)) {
            return m_states[stateName];
        }
        return null;
    }

    public virtual bool HasState(string stateName) {
        return m_states.ContainsKey(stateName);
    }

    public virtual void RemoveState(string stateName) {
        if (m_states.ContainsKey(stateName)) {
            m_states.Remove(stateName);
        }
    }

    public virtual void ResetStates() {
        m_states.Clear();
    }

    public abstract void Save();

    public abstract bool Load(string fileName);

    protected int GetFileSize(string fileName) {
		FileInfo fInfo = new FileInfo(fileName);
		// FileInfo.Length is a long, and the cast to int assumes the file is under 2 GB.
		int size = (int)fInfo.Length;
		return size;
	}
	/// <summary>
	/// Computes a CRC32 over all but the last sizeOffset bytes: for a 1000-byte file with
	/// sizeOffset 4, the first 996 bytes are hashed.
	/// </summary>
	protected uint CalcChecksumForFile(string fileName, int sizeOffset = 0) {
		int size = GetFileSize(fileName) - sizeOffset;
		uint checkSum = 0;
		using (BinaryReader br = new BinaryReader(File.Open(fileName, FileMode.Open))) {
			byte[] bArray = br.ReadBytes(size);		//размер обрабатываемых данных файла
			checkSum = MathUtilities.Crc32(0, bArray, size);   //чексумма для файла размером size
		}
		return checkSum;
	}

    protected string GetSafeNodeAttribute(XmlNode xNode, string sAttributeName) {
		try {
            // Checks the raw XML text for name=" before reading the attribute. An absent attribute
            // or any exception yields an empty string.
            if (xNode.OuterXml.IndexOf(sAttributeName + "=\"") > -1) {
                return xNode.Attributes.GetNamedItem(sAttributeName).Value;
            } else {
                return string.Empty;
            }
        }
		catch (Exception e) {
            DebugUtils.Log(e.ToString());
            return string.Empty;
        }
    }

    /// <summary>
    /// Tries bool, then float, and otherwise keeps the text: "true" becomes a bool, "1.5" a float,
    /// and "abc" stays a string. float.Parse follows the current culture.
    /// </summary>
    protected virtual object GetValue(string value) {
        try {
            return (bool.Parse(value));
        } catch (Exception) {
            try {
                return float.Parse(value);
            } catch (Exception) {
                return value;
            }
        }
    }
}
