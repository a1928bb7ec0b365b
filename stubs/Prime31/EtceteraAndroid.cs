// Stand-in for the Prime31 Etcetera Android plugin: alerts are printed and answered by the host.
using System;
using UnityEngine;

public static class EtceteraAndroid
{
	private static bool _alertOpen;

	public static void showAlert(string title, string message, string positiveButton, string negativeButton)
	{
		_alertOpen = true;
		Host.Print("alert: " + title + " | " + message + " | " + positiveButton + " | " + negativeButton);
	}

	// Host side: the open alert answered with the button of this text.
	public static void AnswerAlert(string button)
	{
		if (_alertOpen)
		{
			_alertOpen = false;
			EtceteraAndroidManager.ButtonClicked(button);
		}
	}

	// For Host.Clear: no alert open, no listeners.
	internal static void Clear()
	{
		_alertOpen = false;
		EtceteraAndroidManager.Clear();
	}
}

public static class EtceteraAndroidManager
{
	public static event Action<string> alertButtonClickedEvent;

	internal static void ButtonClicked(string button)
	{
		if (alertButtonClickedEvent != null)
		{
			alertButtonClickedEvent(button);
		}
	}

	internal static void Clear()
	{
		alertButtonClickedEvent = null;
	}
}
