using System;

using Object = UnityEngine.Object;

using UI.UGUI;

// ReSharper disable once CheckNamespace
//the path of the class shouldn't be matched with namespace
public class UIAlertView
{
	/// <summary>
	/// The message is a localization key and is translated before it is shown.
	/// </summary>
	public static void ShowNotification(string message)
	{
		NotificationViewManager.ShowInfoWindow(Localization.Get(message, true), null, null);
	}
}
