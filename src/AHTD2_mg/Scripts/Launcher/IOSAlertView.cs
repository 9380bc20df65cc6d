/*
 * Shows native iOS alert dialogs with one to four buttons by passing the title, message, button
 * labels and a handler object name to the matching native entry point, and closes them through a
 * separate native call. MobileAlertView.Show places this component on a GameObject named with the
 * same handler string, so the literal passed here must stay equal to ALERT_HANDLER_NAME. In the
 * editor no native call is made and ShowAlert only logs.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

public class IOSAlertView : MobileAlertView
{
	[DllImport("__Internal", EntryPoint = "_showAlertViewWith1Button")]
	private static extern void _showAlertViewWith1Button(string title, string message, string unityHandlerName, string buttonTitle);

	[DllImport("__Internal", EntryPoint = "_showAlertViewWith2Button")]
	private static extern void _showAlertViewWith2Button(string title, string message, string unityHandlerName, string buttonTitle1, string buttonTitle2);

	[DllImport("__Internal", EntryPoint = "_showAlertViewWith3Button")]
	private static extern void _showAlertViewWith3Button(string title, string message, string unityHandlerName, string buttonTitle1, string buttonTitle2, string buttonTitle3);

	[DllImport("__Internal", EntryPoint = "_showAlertViewWith4Button")]
	private static extern void _showAlertViewWith4Button(string title, string message, string unityHandlerName, string buttonTitle1, string buttonTitle2, string buttonTitle3, string buttonTitle4);

	[DllImport("__Internal", EntryPoint = "_dismissWithClickedButtonIndex")]
	private static extern void _dismissWithClickedButtonIndex(int buttonIndex);

	protected override void ShowAlert(string title, string message, params string[] buttons)
	{
		if (Application.isEditor)
		{
			Debug.Log("IOSAlertView -> ShowAlert");
		}
		else
		{
			// Each button count has its own native entry point, so any count outside one to four,
			// an empty array included, throws ArgumentException instead of showing a dialog.
			switch (buttons.Length)
			{
			case 1:
				IOSAlertView._showAlertViewWith1Button(title, message, "AlertViewHandler", buttons[0]);
				break;
			case 2:
				IOSAlertView._showAlertViewWith2Button(title, message, "AlertViewHandler", buttons[0], buttons[1]);
				break;
			case 3:
				IOSAlertView._showAlertViewWith3Button(title, message, "AlertViewHandler", buttons[0], buttons[1], buttons[2]);
				break;
			case 4:
				IOSAlertView._showAlertViewWith4Button(title, message, "AlertViewHandler", buttons[0], buttons[1], buttons[2], buttons[3]);
				break;
			default:
				throw new ArgumentException();
			}
		}
	}

	public override void DismissWithClickedButtonIndex(int buttonIndex)
	{
		// The native dismiss runs first, then the base call destroys the shared handler object and
		// clears the static instance.
		IOSAlertView._dismissWithClickedButtonIndex(buttonIndex);
		base.DismissWithClickedButtonIndex(buttonIndex);
	}
}
