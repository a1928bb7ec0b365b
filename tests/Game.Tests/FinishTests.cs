using UnityEngine;
using Xunit;

// Issue 9: the end of a level (GameSceneManager.EndLevel), LevelGUI's win menu and its buttons.
public class FinishTests
{
	// level 1 as a user plays it: right to pick up five coins (2.5 s); the test then ends it as the level's end would
	static GameSceneManager playLevel1(int lastSeenStoryLevel)
	{
		Play.Fresh();
		MainManager.Instance.LastSeenStoryLevel = lastSeenStoryLevel;
		// 30 frames to settle, 1.5 s running right, then 1 s standing still.
		Play.Do("load 1", "wait 30", "hold Right", "wait 90", "release Right", "wait 60");
		return GameSceneManager.Instance;
	}

	static string digits(PackedSprite[] digitsArr)
	{
		string text = "";
		foreach (PackedSprite digit in digitsArr)
		{
			// The digit sprites run from the lowest place up, so each one goes in front of the
			// text so far.
			text = digit.GetCurAnim().GetCurPosition() + text;
		}
		return text;
	}

	[Fact]
	public void EndLevelKeepsTheBestResultAndUnlocksTheNextLevel()
	{
		GameSceneManager level = playLevel1(-1);
		MainManager main = MainManager.Instance;
		Assert.False(main.IsLevelUnlocked(2));
		level.EndLevel();
		// (50 for the coins + 178 s left * 10) * (1 + 2 trophies: under the trophy time, gold heart kept; 5 of 8 coins)
		Assert.Equal(level.EndTime, main.GetLevelTime(1));
		// 1830 × 3 = 5490. The win menu shows the same 1830 and 3.
		Assert.Equal(5490, main.GetLevelScore(1));
		Assert.Equal(new[] { true, false, true, false, false }, new[] { main.GetLevelTrophyState(1, 0),
			main.GetLevelTrophyState(1, 1), main.GetLevelTrophyState(1, 2), main.GetLevelTrophyState(1, 3), main.GetLevelTrophyState(1, 4) });
		Assert.True(main.IsLevelUnlocked(2));
		Assert.Equal(GameState.Idle, CoreManager.Instance.CurrentState);

		// a slower, poorer round: the best time and the high score stay, and are what the round compares with
		float bestTime = level.EndTime;
		// The extra 300 frames of waiting make this round slower than the first.
		Play.Do("wait 30", "tap WinSkip", "tap WinRestart", "wait 60", "hold Right", "wait 90", "release Right", "wait 300");
		level.EndLevel();
		Assert.Equal(bestTime, level.PrevLowTime);
		Assert.Equal(5490, level.PrevHighScore);
		Assert.Equal(bestTime, main.GetLevelTime(1));
		Assert.Equal(5490, main.GetLevelScore(1));
		Play.NoErrors();
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void WinMenuShowsTheSameNumbersSkippedOrCounted(bool skip)
	{
		playLevel1(-1).EndLevel();
		Play.Do("wait 30"); // the menu is in (0.4 s), the counting not begun
		if (skip)
		{
			Play.Do("tap WinSkip");
		}
		Play.Do("wait 600");
		LevelGUI gui = LevelGUI.Instance;
		// Game score 1830, multiplier 3 and total 5490, padded to the width of each display.
		Assert.Equal("001830", digits(gui.WinMenuGameScoreDigitsArr));
		Assert.Equal("3", digits(gui.ScoreMultipleDigitsArr));
		Assert.Equal("0005490", digits(gui.TotalScoreDigitsArr));
		Assert.Equal(new[] { true, false, true }, new[] { gui.WinMenuTrophiesColorEffectArr[0].gameObject.activeSelf,
			gui.WinMenuTrophiesColorEffectArr[1].gameObject.activeSelf, gui.WinMenuTrophiesColorEffectArr[2].gameObject.activeSelf });
		Assert.True(gui.NewTimeEffect.gameObject.activeSelf);
		Assert.False(gui.NewScoreEffect.gameObject.activeSelf);
		Assert.True(Play.Printed("score: 0 5490"));
		// The achievement comes only when the count is skipped.
		Assert.Equal(skip, Play.Printed("achievement: ava_skipscorecount 100"));
		Play.NoErrors();
	}

	// the story not seen yet comes first; restart plays the level again from its start
	[Theory]
	[InlineData(-1, "WinContinue", "state: 0")]
	[InlineData(0, "WinMenu", "state: MainMenu chapter=1")]
	[InlineData(0, "WinNext", "state: 2 hero=200,30 speed=0,0 hearts=3 score=0 coins=0 time=0:00")]
	[InlineData(0, "WinRestart", "state: 1 hero=200,30 speed=0,0 hearts=3 score=0 coins=0 time=0:00")]
	public void WinMenuButtonsGoOn(int lastSeenStoryLevel, string button, string state)
	{
		playLevel1(lastSeenStoryLevel).EndLevel();
		Play.Do("wait 30", "tap WinSkip", "tap " + button, "wait 60");
		Assert.StartsWith(state, Program.StateLine());
		Assert.Equal(button == "WinMenu", Play.Printed("fade: chapter1In"));
		Play.NoErrors();
	}
}
