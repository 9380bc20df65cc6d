/*
 * Shows a modal text window. The static Show method stores the text and callback in static pending
 * fields and loads the "info_window" screen. Start then runs on the new instance, moves both into
 * the TextMesh and the onFinish event, and clears them. The window closes on a fade-plane click,
 * on the close button, or on Escape while it is on top. Closing pops the screen and then invokes
 * onFinish.
 */
using System;
using UnityEngine;

public class InfoWindowScreen : Screen
{
    public ColorPlane m_fade = null;
    public Button m_closeButton = null;
    public TextMesh m_content = null;

	public override void Start()
	{
        PlaySound(m_sounds["opening"], false);
        base.Start();

        m_fade.onMouseClick += Close;
        m_closeButton.onMouseClick += Close;

        if (m_pendingText != null)
        {
            m_content.text = m_pendingText;
            // Text is word-wrapped to a width of 850.
            m_content.AlignWords(850f);
            m_pendingText = null;
        }

		if (!(m_pendingCallback == null))
		{
          	// The callback is moved into the instance event and cleared, so a later Show starts
          	// without it.
          	onFinish += m_pendingCallback;
		    m_pendingCallback = null;
		}
	}
	

	
	
	public void Close(MouseResponder closeZone)
	{
		m_fade.ignoreMouse = true;
		m_closeButton.Disable();
		
		if (m_screenStack != null)
			m_screenStack.Pop(this);

		// onFinish fires after the pop and receives this window.
		if (onFinish != null) 
			onFinish(this);
	}
	
    public override void FadeIn(float val)
    {
        base.FadeIn(val);
        m_content.FadeInOldWay(val, 0.25f);
    }

    public override void FadeOut()
    {
        base.FadeOut();
        m_content.FadeOutOldWay(0.25f);
    }

    public override void OnResignTop()
    {
        FadeOut();
        base.OnResignTop();
    }

    public override void OnBecameTop()
    {
        FadeIn();
        base.OnBecameTop();
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            var stack = m_screenStack;
            if (stack != null && stack.Top() == this)
                Close(null);
        }
    }

    private System.Action<InfoWindowScreen> onFinish;

    /// <summary>
    /// These are static, so calling Show twice before Start runs keeps only the second text and
    /// callback.
    /// </summary>
    private static string m_pendingText = null;
    private static Action<InfoWindowScreen> m_pendingCallback = null;

    public static void Show(string text, Action<InfoWindowScreen> onFinishCallback = null)
    {
        m_pendingText = text;
        m_pendingCallback = onFinishCallback;
        App.LoadScreen("info_window");
    }

}
