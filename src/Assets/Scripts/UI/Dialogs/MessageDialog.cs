/*
 * Shows a one-button message. A static DoShow stores the message, callback, scale and optional
 * font size in static fields and loads the dialog screen, and the new dialog's Start reads them.
 * Pressing OK runs the callback, then closes the dialog and disables the button.
 */
using System;
using UnityEngine;

public class MessageDialog : Dialog
{
	public Button m_btnOk;

	private static Action<MessageDialog> m_onFinish;

	private static float m_fontSize;
	private static bool m_useFontSizeForNextScreen;

	/// <summary>
	/// Setting the flag makes Start apply fontSize as the text's character size.
	/// </summary>
	public static void DoShow(string screenID, string message, System.Action<MessageDialog> onFinishCallback, float fontSize, float scale = 1)
	{
        m_scale = scale;
		m_fontSize = fontSize;
		m_useFontSizeForNextScreen = true;
		m_message = message;
		m_onFinish = onFinishCallback;
		App.LoadScreen(screenID);
	}

	/// <summary>
	/// Resets scale to 1 and clears the font flag, so values from an earlier call are not reused.
	/// </summary>
	public static void DoShow(string screenID, string message, System.Action<MessageDialog> onFinishCallback)
	{
		m_scale = 1;
		m_useFontSizeForNextScreen = false;
		m_message = message;
		m_onFinish = onFinishCallback;
		App.LoadScreen(screenID);
	}

	public static void DoShow(string screenID, string message)
	{
		DoShow(screenID, message, null);
	}

    #region ManualScale
    [SerializeField]
    private bool m_manualScale = false;

    [SerializeField]
    private float m_fontAlignWeight = 350;

    [SerializeField]
    private float m_manualFontScale = 1f;

    [SerializeField]
    private float m_manualTransformScale = 1f;
    #endregion
    static float m_scale = 1;
    public override void Start()
	{
        base.Start();

		// The callback runs before Close, while the dialog is still on the screen stack.
		m_btnOk.onMouseClick += btnOk => 
		{
			if (m_onFinish != null)
				m_onFinish(this);

            Close();
		};

		if (m_textMesh != null)
		{
		    m_textMesh.text = m_message;

		    if (m_useFontSizeForNextScreen)
		        m_textMesh.characterSize = m_fontSize;

            m_textMesh.AlignWords(m_fontAlignWeight);
		}
        ManualScale(m_scale);

        // The flag is cleared after use, so the next dialog shown without a font size keeps its
        // own size.
        m_useFontSizeForNextScreen = false;
	}

    protected override void Close()
	{
        base.Close();

        m_btnOk.Disable();
	}

    /// <summary>
    /// When m_manualScale is set, the Inspector values replace the passed scale. Scaling is about
    /// the screen middle: the position moves back by middle times (scale - 1), so with middle (512,
    /// 384) and scale 1.5 it shifts by (-256, -192).
    /// </summary>
    protected void ManualScale(float scale)
    {
        if (m_manualScale)
        {
            if (m_manualFontScale != 1)
            {
                m_textMesh.characterSize = m_textMesh.characterSize * m_manualFontScale;
            }

            if (m_manualTransformScale != 1)
            {
                transform.localScale = new Vector3(m_manualTransformScale, m_manualTransformScale, 1);
                transform.localPosition = transform.localPosition - new Vector3(UI.middle.x * (m_manualTransformScale - 1), UI.middle.y * (m_manualTransformScale - 1), 0);
            }
        }
        else
        {
            if (scale != 1)
            {
                transform.localScale = new Vector3(scale, scale, 1);
                transform.localPosition = transform.localPosition - new Vector3(UI.middle.x * (scale - 1), UI.middle.y * (scale - 1), 0);
            }
        }
    }
}
