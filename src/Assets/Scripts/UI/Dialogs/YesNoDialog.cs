/*
 * Yes/No dialog: each button sets result to true or false and closes. Closing runs the callback
 * through RequestDialog and then disables both buttons. The message is wrapped to m_messageWidth,
 * which becomes 350 when left at 0.
 */
using UnityEngine;

public class YesNoDialog : RequestDialog<bool>
{
	[SerializeField]
	private Button m_btnOk;

	[SerializeField]
	private Button m_btnCancel;

	[SerializeField]
	private int m_messageWidth;
	
	public override void Start()
	{
        base.Start();

		if (m_messageWidth == 0)
			m_messageWidth = 350;

		m_btnOk.onMouseClick += ok =>
		{
			result = true;
			Close();
		};

		m_btnCancel.onMouseClick += cancel =>
		{
			result = false;
			Close();
		};

		if (m_textMesh != null)
		{
		    m_textMesh.text = m_message;
		    m_textMesh.AlignWords(m_messageWidth);
		}
	}
	
	protected override void Close()
	{
        base.Close();
	    m_btnOk.Disable();
	    m_btnCancel.Disable();
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);
	}
}
