/*
 * Classifies the running OS from its description string. XP and 7 are matched first, other Windows
 * versions give Unknown, and anything not Windows gives Other.
 */
using UnityEngine;

public static class WindowsOS {
	public enum Generation {
		XP,
		Seven,
		Unknown,
		Other
	}

	public static Generation CurrentGeneration {
		get {
			if (SystemInfo.operatingSystem.Contains("Windows XP"))
				return Generation.XP;
			if (SystemInfo.operatingSystem.Contains("Windows 7"))
				return Generation.Seven;
			if (!SystemInfo.operatingSystem.Contains("Windows"))
				return Generation.Other;
			return Generation.Unknown;
		}
	}
}
