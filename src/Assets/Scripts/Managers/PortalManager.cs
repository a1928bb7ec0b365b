/*
 * Answers per-build values: the static version type and portal pick what the store address methods
 * return, and a full-version purchase changes the version type at run time. GetRateAddress and
 * GetFullVersionAddress return null for FGL, so callers get no address there.
 */
using UnityEngine;

public enum VersionTypes
{
	Free,
	Lite,
	Full
}

public enum PortalNames
{
	GooglePlay,
	Amazon,
	FGL
}

public class PortalManager : MonoBehaviour
{
	// build settings
	public static VersionTypes MyVersionType = VersionTypes.Free;
	public static PortalNames MyPortal = PortalNames.GooglePlay;

	private static PortalManager _reference = null;
	public static PortalManager Instance
	{
		get
		{
			return _reference;
		}
	}

	private void Awake()
	{
		_reference = this;
	}

	// index in LocalizeManager.LanguagesArr
	public static int GetDefaultsLanguageId()
	{
		// Always the first language.
		return 0;
	}

	public string GetCopyrightString()
	{
		return "\n(c) YOUR_COMPANY_NAME";
	}

	public string GetFacebookURLString()
	{
		return "https://www.facebook.com/YOUR_FACEBOOK_PAGE";
	}

	public string GetMoreGamesURLString()
	{
		// GooglePlay and Amazon each use their own store scheme; any other portal falls through to
		// the web page.
		switch (MyPortal)
		{
		case PortalNames.GooglePlay:
			return "market://search?q=pub:YOUR_PUBLISHER_NAME";
		case PortalNames.Amazon:
			return "amzn://apps/android?s=YOUR_PUBLISHER_NAME";
		default:
			return "https://www.fgl.com/YOUR_DEVELOPER_PAGE";
		}
	}

	public string GetRateAddress()
	{
		switch (MyPortal)
		{
		case PortalNames.GooglePlay:
			return "market://details?id=YOUR_PACKAGE_NAME";
		case PortalNames.Amazon:
			return "amzn://apps/android?p=YOUR_PACKAGE_NAME";
		default:
			return null;
		}
	}

	public string GetFullVersionAddress()
	{
		switch (MyPortal)
		{
		case PortalNames.GooglePlay:
			return "market://details?id=YOUR_FULL_VERSION_PACKAGE_NAME";
		case PortalNames.Amazon:
			return "amzn://apps/android?p=YOUR_FULL_VERSION_PACKAGE_NAME";
		default:
			return null;
		}
	}
}
