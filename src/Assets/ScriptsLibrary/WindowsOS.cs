using UnityEngine;

public static class WindowsOS {
	public enum Generation {
		XP,
		Seven,
		Unknown
	}

	public static Generation CurrentGeneration {
		get {
			if (SystemInfo.operatingSystem.Contains("Windows XP"))
				return Generation.XP;
			if (SystemInfo.operatingSystem.Contains("Windows 7"))
				return Generation.Seven;
			return Generation.Unknown;
		}
	}
}
