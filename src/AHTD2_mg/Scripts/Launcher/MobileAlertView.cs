/*
 * Keeps one shared alert handler component alive while an alert is open. Show creates it on first
 * use and forwards the request, and the handler is destroyed once a tap is reported or the alert
 * is dismissed, so the next Show builds a fresh one with no subscribers.
 */
using System;
using UnityEngine;

public abstract class MobileAlertView : MonoBehaviourEx
{
	protected const string ALERT_HANDLER_NAME = "AlertViewHandler";

	private static MobileAlertView s_instance = null;

	public event Action<int> buttonTap;

	protected abstract void ShowAlert(string title, string message, params string[] buttons);

	public static MobileAlertView Show(string title, string message, params string[] buttons)
	{
		if (MobileAlertView.s_instance == null)
		{
			MobileAlertView.s_instance = new GameObject(ALERT_HANDLER_NAME).AddComponent<IOSAlertView>();
		}
		MobileAlertView.s_instance.ShowAlert(title, message, buttons);
		return MobileAlertView.s_instance;
	}

	private void ButtonTapHandler(string buttonIndex)
	{
		if (this.buttonTap != null)
		{
			// The index arrives as text; a non-numeric value makes int.Parse throw before the
			// handler object is destroyed.
			this.buttonTap(int.Parse(buttonIndex));
		}
		if (MobileAlertView.s_instance != null)
		{
			UnityEngine.Object.Destroy(MobileAlertView.s_instance.gameObject);
			MobileAlertView.s_instance = null;
		}
	}

	public virtual void DismissWithClickedButtonIndex(int buttonIndex)
	{
		if (MobileAlertView.s_instance != null)
		{
			UnityEngine.Object.Destroy(MobileAlertView.s_instance.gameObject);
			MobileAlertView.s_instance = null;
		}
	}
}
