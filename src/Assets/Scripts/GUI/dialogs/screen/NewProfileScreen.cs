/*
 * Asks for a new profile name and returns it as the dialog's string result, where an empty string
 * means Cancel. Input is limited to letters and digits, a lone leading space is cleared, and OK is
 * enabled only while there is text. OK, focus loss with text, or Cancel closes the dialog.
 */
using UnityEngine;

public class NewProfileScreen : RequestDialog<string>
{
	[SerializeField]
	private Button m_btnOk;

	[SerializeField]
	private Button m_btnCancel;

	[SerializeField]
	private TextEdit m_textEdit;

	/// <summary>
	/// Set when the handler clears the text itself, so the re-entrant change event that follows
	/// plays no typing sound.
	/// </summary>
	private bool m_ignoreTextUpdate;

	public override void Start()
	{
		base.Start();
		// A truthy user-info value disables Cancel, so the player has to enter a name.
		if (m_userInfo != null && (bool)m_userInfo)
		{
			m_btnCancel.Disable();
		}
		m_btnCancel.onMouseClick += delegate
		{
			result = string.Empty;
			Close();
		};
		m_btnOk.onMouseClick += delegate
		{
			result = m_textEdit.Text;
			Close();
		};
		m_textEdit.onFocusOut += delegate(TextEdit text)
		{
			m_textEdit.editField.onMouseClick(m_textEdit.editField);
			// Losing focus submits the name only if some text was typed. An empty field leaves the
			// dialog open.
			if (text.Text.Length > 0)
			{
				result = text.Text;
				Close();
			}
		};
		m_textEdit.SymbolValidating += delegate(char c)
		{
			return char.IsLetterOrDigit(c);
		};
		m_btnOk.Disable();
		m_textEdit.onTextChange += delegate(TextEdit text)
		{
			// Clearing a lone space here raises onTextChange again. The flag then skips the sound
			// for that one call and is reset.
			if (text.Text.Length == 1 && text.Text == " ")
			{
				m_ignoreTextUpdate = true;
				text.Text = string.Empty;
			}
			else
			{
				if (!m_ignoreTextUpdate)
				{
					AudioSystem.PlaySound("common/print_letter");
				}
				m_ignoreTextUpdate = false;
			}
			m_btnOk.enabled = text.Text.Length > 0;
		};
	}

	public override void FadeIn(float to)
	{
		base.FadeIn(to);
		TextMesh[] componentsInChildren = GetComponentsInChildren<TextMesh>();
		foreach (TextMesh textMesh in componentsInChildren)
		{
			textMesh.FadeInOldWay(to);
		}
	}

	public override void FadeOut()
	{
		base.FadeOut();
		TextMesh[] componentsInChildren = GetComponentsInChildren<TextMesh>();
		foreach (TextMesh textMesh in componentsInChildren)
		{
			textMesh.FadeOutOldWay();
		}
	}

	/// <summary>
	/// Both buttons are disabled after closing so that further clicks cannot set the result again.
	/// </summary>
	protected override void Close()
	{
		base.Close();
		m_btnOk.Disable();
		m_btnCancel.Disable();
	}
}
