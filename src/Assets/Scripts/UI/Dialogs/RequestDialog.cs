/*
 * Dialog that returns a value of type T through a callback. DoShow stores the callback statically
 * and loads the screen. Awake copies it into the instance so a later DoShow doesn't replace it,
 * and Close calls it before closing so the callback can read result.
 */
using System;
using UnityEngine;

public class RequestDialog<T> : Dialog
{
	protected static System.Action<RequestDialog<T>> s_onFinish;
	protected System.Action<RequestDialog<T>> m_onFinish;

    /// <summary>
    /// Only the four-argument DoShow sets this. The other overloads leave the previous value in
    /// place.
    /// </summary>
    protected static object m_userInfo = null; 

	public T result = default(T);

    public override void Awake()
	{
        m_onFinish = s_onFinish;
		
		base.Awake();
	}

    protected override void Close()
	{
        if (m_onFinish != null)
			m_onFinish(this);

		base.Close();
	}

	public static void DoShow(string screenID, System.Action<RequestDialog<T>> onFinishCallback)
	{
		DoShow(screenID, onFinishCallback, null);
	}

	public static void DoShow(string screenID, System.Action<RequestDialog<T>> onFinishCallback, string message)
	{
		m_message = message;
		s_onFinish = onFinishCallback;
		App.LoadScreen(screenID);
	}
	public static void DoShow(string screenID, System.Action<RequestDialog<T>> onFinishCallback, string message, object userInfo )
	{
        m_userInfo = userInfo;
        DoShow(screenID, onFinishCallback, message);
    }   
}
