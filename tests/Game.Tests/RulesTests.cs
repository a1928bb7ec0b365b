/*
 * These tests check the game's rules from inside a running game. Each one restarts the game with
 * Play.Fresh, or opens a started level, and then drives it with text commands and Host frame
 * steps. It then reads the manager singletons, scene objects, PlayerPrefs and the lines the Host
 * printed. Because the managers and stored prefs are shared and long-lived, each check depends on
 * the frames that ran before it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The rules the jobs rest on: waits, pools, pause, achievements, unlocks, digits, purchases.
public class RulesTests
{
	// a level whose game has started (the hero moved), so that the pause button pauses it
	static void StartedLevel()
	{
		Play.Fresh();
		// The hero has to move before the level counts as playing. The assert below makes each
		// caller stop early if it did not.
		Play.Do("load 1", "wait 10", "hold Right", "wait 5", "release Right", "wait 5");
		Assert.Equal(GameState.playing, CoreManager.Instance.CurrentState);
	}

	[Fact]
	public void WaitCallsBackOnTimeWithItsCount_AndItsClockStopsInAPause()
	{
		StartedLevel();
		List<int> counts = new List<int>();
		WaitManager.Instance.Wait(0.25f, counts.Add, 7);
		WaitManager.Instance.Wait(1f, counts.Add, 3);
		// The check brackets the due time of the 0.25 s wait: 14 frames leave it pending and 2
		// more fire it, passing the count 7 given with it.
		Host.Run(14);
		Assert.Empty(counts);
		Host.Run(2);
		Assert.Equal(new[] { 7 }, counts);
		// The 120 paused frames would have been enough for the 1 s wait if the clock ran, so the
		// unchanged list shows paused time is not counted.
		Play.Do("tap PauseBtn", "wait 120");
		Assert.Equal(GameState.paused, CoreManager.Instance.CurrentState);
		Assert.Equal(new[] { 7 }, counts);
		Play.Do("tap Resume", "wait 30");
		Assert.Equal(GameState.playing, CoreManager.Instance.CurrentState);
		Assert.Equal(new[] { 7 }, counts);
		Host.Run(60);
		Assert.Equal(new[] { 7, 3 }, counts);
		Play.NoErrors();
	}

	[Fact]
	public void PoolHandsOutFreeElements_GrowsWhenNoneIsFree_AndTakesThemBack()
	{
		Play.Fresh();
		Play.Do("load 1", "wait 10");
		Pool pool = LevelGUI.Instance.GuiMoveingCoinPool;
		// Assert.All also passes on a pool with no children yet, so growth is checked by the count
		// after the four requests.
		Assert.All(pool.GetComponentsInChildren<GuiMovingCoin>(true), c => Assert.True(c.Free));
		for (int i = 0; i < 4; i++)
		{
			pool.Ready(new Vector3(0, -100, 0), Vector3.zero, 0.5f);
		}
		GuiMovingCoin[] coins = pool.GetComponentsInChildren<GuiMovingCoin>(true);
		Assert.Equal(4, coins.Length);
		Assert.All(coins, c => Assert.True(!c.Free && c.gameObject.activeInHierarchy));
		// Each coin was readied with 0.5 s, and 32 frames are enough for all of them to finish,
		// free themselves and deactivate.
		Host.Run(32);
		Assert.All(coins, c => Assert.True(c.Free && !c.gameObject.activeSelf));
		pool.Ready(new Vector3(0, -100, 0), Vector3.zero, 0.5f);
		pool.Ready(new Vector3(0, -100, 0), Vector3.zero, 0.5f);
		// With free coins on hand, the pool reuses them instead of growing: the count stays 4 and
		// only 2 are busy.
		Assert.Equal(4, pool.GetComponentsInChildren<GuiMovingCoin>(true).Length);
		Assert.Equal(2, coins.Count(c => !c.Free));
		pool.FreePool();
		Assert.All(coins, c => Assert.True(c.Free));
		Play.NoErrors();
	}

	[Fact]
	public void PauseDisablesScripts_AndResumeGivesBackWhatEachHad()
	{
		StartedLevel();
		PauseableObject on = new GameObject("On").AddComponent<PauseableObject>();
		PauseableObject off = new GameObject("Off").AddComponent<PauseableObject>();
		// The step runs the new objects once before the second one is switched off.
		Host.Step();
		off.enabled = false;
		Play.Do("tap PauseBtn", "wait 30");
		Assert.False(on.enabled);
		Assert.False(off.enabled);
		Play.Do("tap Resume", "wait 40");
		Assert.Equal(GameState.playing, CoreManager.Instance.CurrentState);
		Assert.True(on.enabled);
		// Resume gives back each object's own earlier state, so the one disabled before the pause
		// stays off.
		Assert.False(off.enabled);
		Play.NoErrors();
	}

	[Fact]
	public void AchievementProgressAddsUp_IsStored_AndStopsAt100()
	{
		Play.Fresh();
		for (int i = 0; i < 5; i++)
		{
			// Five reports of 30 give totals of 30, 60, 90 and a capped 100. The fifth report
			// prints nothing, so only four lines are expected.
			SocialManager.Instance.ReportAchievementProgress(AchievementsList.ava_diextimes, 30);
		}
		Assert.Equal(100f, PlayerPrefs.GetFloat("ava_diextimes"));
		string[] reported = Host.Lines.Where(l => l.StartsWith("achievement: ava_diextimes")).ToArray();
		// A line such as "achievement: ava_diextimes 30" splits into three words, and the third is
		// the total.
		Assert.Equal(new[] { "30", "60", "90", "100" }, reported.Select(l => l.Split(' ')[2]));
	}

	[Fact]
	public void OnlyLevel1IsUnlockedAtFirst_AndAnUnlockIsKeptAndShownInTheMenu()
	{
		Play.Fresh();
		// ToDictionary throws if two icons share a LevelId, so this also checks that the ids are
		// unique.
		Dictionary<int, LevelIcon> icons = Object.FindObjectsOfType<LevelIcon>().ToDictionary(i => i.LevelId);
		Assert.False(icons[1].MyRef.LockIcon.activeSelf);
		Assert.True(icons[2].MyRef.LockIcon.activeSelf);
		MainManager.Instance.UnlockLevel(2);
		Assert.True(MainManager.Instance.IsLevelUnlocked(2));
		Assert.False(MainManager.Instance.IsLevelUnlocked(4));
		// The menu is loaded again so that the icons are rebuilt from the stored unlock state.
		Play.Do("load MainMenu", "wait 120");
		icons = Object.FindObjectsOfType<LevelIcon>().ToDictionary(i => i.LevelId);
		Assert.False(icons[2].MyRef.LockIcon.activeSelf);
		Assert.True(icons[4].MyRef.LockIcon.activeSelf);
		Play.NoErrors();
	}

	[Fact]
	public void NumberDigitsGoLeastSignificantFirst_AndStayOnTheirFrames()
	{
		Play.Fresh();
		Play.Do("load 1", "wait 10");
		PackedSprite[] digits = LevelGUI.Instance.HighScoreDigitsArr;
		MainManager.Instance.UpdateNumberGUI(4071, digits);
		Host.Run(60);
		// 4071 fills the seven digit sprites from the lowest place up as 1, 7, 0, 4, with the
		// unused high places at 0. Sixty frames pass first to show that the digits stay on these
		// frames.
		Assert.Equal(new[] { 1, 7, 0, 4, 0, 0, 0 }, digits.Select(d => d.GetCurAnim().GetCurPosition()));
	}

	[Fact]
	public void UnpaidStoreUnlocksNothing_AndTheGameGoesOn_PaidUnlocksTheGun()
	{
		Play.Fresh();
		PurchaseManager.Instance.PurchaseItem(PurchaseItems.unlockgun);
		PurchaseManager.Instance.PurchaseItem(PurchaseItems.unlockalllevels);
		PurchaseManager.Instance.RestorePurchases();
		Play.Do("wait 60");
		Assert.True(Play.Printed("purchase: unlockgun failed"));
		Assert.True(Play.Printed("restore: nothing"));
		Assert.False(PurchaseManager.Instance.GunUnlocked);
		Assert.False(MainManager.Instance.IsLevelUnlocked(2));
		// Failed purchases and an empty restore leave the game in the main menu.
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Play.NoErrors();

		Store.AnswerPaidForTests(true);
		PurchaseManager.Instance.PurchaseItem(PurchaseItems.unlockgun);
		// The paid answer takes effect at once: "done" is printed with no frames waited.
		Assert.True(Play.Printed("purchase: unlockgun done"));
		Assert.True(PurchaseManager.Instance.GunUnlocked);
		Play.NoErrors();
	}
}
