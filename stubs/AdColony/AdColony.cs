// Stand-in for the AdColony video ad plugin: a video is available once configured and finishes as soon as shown.
using System;
using UnityEngine;

public static class AdColony
{
	private static bool _configured;

	public static event Action<string> OnVideoFinished;

	public static void Configure(string version, string appId, string[] zoneIds)
	{
		_configured = true;
	}

	public static bool IsVideoAvailable(string zoneId)
	{
		return _configured;
	}

	public static void ShowVideoAd(string zoneId)
	{
		Host.Print("ad shown: " + zoneId);
		if (OnVideoFinished != null)
		{
			OnVideoFinished(zoneId);
		}
	}

	// For Host.Clear: not configured, no listeners.
	internal static void Clear()
	{
		_configured = false;
		OnVideoFinished = null;
	}
}
