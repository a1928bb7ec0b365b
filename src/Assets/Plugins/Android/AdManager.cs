/*
 * Singleton that configures AdColony with one app and zone at Start, shows a video only when one
 * is available, and on each finished video has MainMenu unlock a level.
 */
using UnityEngine;

public class AdManager : MonoBehaviour
{
	private string _adcolonyAppId = "YOUR_ADCOLONY_APP_ID";
	private string _adcolonyZoneId = "YOUR_ADCOLONY_ZONE_ID";
	
	private static AdManager _reference = null;
	public static AdManager Instance
	{
		get { return _reference; }
	}
	
	void Awake()
	{
		_reference = this;
	}
	
	void Start()
	{
		AdColony.Configure("version:1.2,store:google", _adcolonyAppId, new string[]{_adcolonyZoneId});
		AdColony.OnVideoFinished += onVideoFinished;
	}

	void OnDestroy()
	{
		AdColony.OnVideoFinished -= onVideoFinished;
	}

	/// <summary>
	/// The zone argument is ignored, so any finished video unlocks.
	/// </summary>
	void onVideoFinished(string zoneId)
	{
		MainMenu.Instance.UnlockLevelByVideoAd();
		MainMenu.Instance.SetVideoAdBtnPosition();
	}

	public void DisplayVideoAd()
	{
		if (AdColony.IsVideoAvailable(_adcolonyZoneId))
			AdColony.ShowVideoAd(_adcolonyZoneId);
	}
}
