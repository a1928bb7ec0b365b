/*
 * Passes achievements and scores to Unity's Social API and ignores whether each call succeeded.
 * Achievement progress is kept in PlayerPrefs under the achievement's name, so progress adds up
 * across sessions and is no longer reported once it reaches 100.
 */
using UnityEngine;

public enum AchievementsList
{
	ava_airgetxcoins,
	ava_answerphone,
	ava_brake,
	ava_cannonballkill,
	ava_combo4enemies,
	ava_combo5enemies,
	ava_credits,
	ava_diextimes,
	ava_doublejumpxtimes,
	ava_fblike,
	ava_firewoodkill,
	ava_firstkill,
	ava_gameoverunderxsec,
	ava_getfirstcoin,
	ava_godholedropxtimes,
	ava_godxsec,
	ava_holedropxtimes,
	ava_improvescorextimes,
	ava_inairxsec,
	ava_jumpkillfish,
	ava_jumponhedgehog,
	ava_jumpxtimes,
	ava_maxleveltime,
	ava_monkeyshotxtimes,
	ava_movie1,
	ava_movie2,
	ava_movie3,
	ava_movie4,
	ava_sametimekill,
	ava_skipscorecount,
	ava_skipstory,
	ava_taplockedlevelxtimes,
	ava_xobstaclekill,
	ava_ycoins,
	ava_zcoins
}

public class SocialManager : MonoBehaviour
{
	private static SocialManager _reference = null;
	public static SocialManager Instance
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

	public void AuthenticateLocalUser()
	{
		Social.localUser.Authenticate(onResult);
	}

	// progress is added to what was reached before, up to 100
	public void ReportAchievementProgress(AchievementsList achievement, float progress = 100f)
	{
		string id = achievement.ToString();
		float stored = PlayerPrefs.GetFloat(id, 0f);
		if (stored >= 100f || progress <= 0f)
		{
			return;
		}
		// For example, 40 stored plus 30 reports 70, and 90 plus 30 is capped at 100, after which
		// later calls return early.
		stored = Mathf.Min(stored + progress, 100f);
		PlayerPrefs.SetFloat(id, stored);
		Social.ReportProgress(id, stored, onResult);
	}

	public void ReportScore(int board, long score)
	{
		// The board number is sent as its decimal string, so board 2 becomes leaderboard id "2".
		Social.ReportScore(score, board.ToString(), onResult);
	}

	public void ShowLeaderboardUI()
	{
		Social.ShowLeaderboardUI();
	}

	public void ShowAchievementUI()
	{
		Social.ShowAchievementsUI();
	}

	/// <summary>
	/// One callback is shared by every call, and its result is dropped.
	/// </summary>
	private void onResult(bool success)
	{
	}
}
