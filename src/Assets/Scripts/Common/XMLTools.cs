using System.Xml;

/// <summary>
/// Reading attributes of saved XML nodes, with a default for an attribute that is missing or unreadable.
/// </summary>
public static class XMLTools
{
	public static string GetAttributeString(XmlNode node, string name)
	{
		if (node == null || node.Attributes == null)
		{
			return string.Empty;
		}
		XmlAttribute attribute = node.Attributes[name];
		return attribute != null ? attribute.Value : string.Empty;
	}

	public static int GetAttributeInt(XmlNode node, string name, int defaultValue)
	{
		int value;
		if (int.TryParse(GetAttributeString(node, name), out value))
		{
			return value;
		}
		return defaultValue;
	}

	public static bool GetAttributeBool(XmlNode node, string name, bool defaultValue)
	{
		bool value;
		if (bool.TryParse(GetAttributeString(node, name), out value))
		{
			return value;
		}
		return defaultValue;
	}
}
