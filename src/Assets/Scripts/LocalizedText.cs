using UnityEngine;

/// <summary>
/// Text element: shows the string of its text id from the localization table through its TextMesh.
/// </summary>
[RequireComponent(typeof(TextMesh), typeof(MeshRenderer))]
public class LocalizedText : GameElement
{
	[SerializeField]
	private string m_textId = string.Empty;
	[SerializeField]
	private string m_table = "common";
	[SerializeField]
	private int m_alignWords = 0; // width to wrap the words to, 0 - no wrapping
	[SerializeField]
	private bool m_autoAlign = false;

	private TextMesh m_textMesh;

	public static LocalizedText Create(string textId, string table = "common")
	{
		GameObject go = new GameObject(textId);
		LocalizedText text = go.AddComponent<LocalizedText>();
		text.m_table = table;
		text.m_textId = textId;
		text.Rebuild();
		return text;
	}

	public override void Awake()
	{
		base.Awake();
		m_textMesh = GetComponent<TextMesh>();
		Rebuild();
	}

	public string TextId
	{
		get { return m_textId; }
		set { m_textId = value; }
	}

	public int alignWords
	{
		get { return m_alignWords; }
		set
		{
			m_alignWords = value;
			Autoalign();
		}
	}

	/// <summary>
	/// Turns on/off wrapping the words to alignWords width whenever the text is rebuilt.
	/// </summary>
	public void ShoudAutoAlign(bool autoAlign)
	{
		m_autoAlign = autoAlign;
		if (autoAlign) {
			Autoalign();
		}
	}

	/// <summary>
	/// Sets the text again from the localization table.
	/// </summary>
	public void Rebuild()
	{
		if (m_autoAlign) {
			Autoalign();
		} else {
			ApplyText();
		}
	}

	/// <summary>
	/// Sets the text again and wraps its words to alignWords width.
	/// </summary>
	public void Autoalign()
	{
		ApplyText();
		if (m_textMesh != null && m_alignWords > 0) {
			m_textMesh.AlignWords(m_alignWords);
		}
	}

	private void ApplyText()
	{
		if (m_textMesh != null && !string.IsNullOrEmpty(m_textId)) {
			m_textMesh.text = Localization.GetString(m_textId, m_table);
		}
	}
}
