/*
 * These tests set the static version and portal in PortalManager, reload the main menu and check
 * which buttons show. They decide purchase outcomes through Store.AnswerPaidForTests and tap the
 * menus to check purchases, restore, rating and the video ad. The statics outlive a test, so each
 * test that changes them resets them to Free, and to the first portal where it changed that too,
 * in finally. Menu events that have no tap are sent with MainMenuTests.Hand.
 */
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// Issue 6: versions, purchases, rating and the video ad. No button opens the rate and purchase menus (MainMenu
// opens them only for message states nothing returns): they come in by their fades. Nothing sets the flag of the
// item-unlocked menu: the test sets it. The unlock-all button, hidden in every version, gets its event handed.
public class VersionTests
{
	static void Open(params FadeGroups[] groups)
	{
		FadeManager.Instance.Fade(groups);
		// Sixty frames let the fades finish before the next tap.
		Host.Run(60);
	}

	static void Reload(VersionTypes version, PortalNames portal)
	{
		// The statics are set before the menu loads, so the menu that is built reads them.
		PortalManager.MyVersionType = version;
		PortalManager.MyPortal = portal;
		Play.Do("load MainMenu", "wait 60");
	}

	[Theory]
	[InlineData(VersionTypes.Free, PortalNames.GooglePlay, false, "AppStore UnlockAllLevels")]
	[InlineData(VersionTypes.Lite, PortalNames.GooglePlay, false, "Restore FullVersion FullVersionSelector UnlockAllLevels")]
	[InlineData(VersionTypes.Lite, PortalNames.FGL, false, "Restore FullVersion FullVersionSelector UnlockAllLevels AppStore")]
	[InlineData(VersionTypes.Full, PortalNames.GooglePlay, false, "VideoAd UnlockAllLevels Restore FullVersion FullVersionSelector AppStore")]
	[InlineData(VersionTypes.Full, PortalNames.GooglePlay, true, "VideoAd UnlockAllLevels Restore FullVersion FullVersionSelector AppStore GunMenu")]
	public void MainMenuShowsTheVersionsButtons(VersionTypes version, PortalNames portal, bool gun, string hidden)
	{
		Play.Fresh();
		try
		{
			PurchaseManager.Instance.GunUnlocked = gun;
			Reload(version, portal);
			MainMenu m = MainMenu.Instance;
			foreach (FadeBase button in new[] { m.AppStoreBtn, m.RestorePurchasesBtn, m.FullVersionMenuBtn, m.FullVersionSelectorBtn,
				m.GunMenuBtn, m.UnlockAllLevelsBtn, m.MainMenuAdVideoBtn })
			{
				// A button must be inactive exactly when its object name is in the hidden list.
				// The name is the failure message.
				Assert.True(hidden.Split(' ').Contains(button.name) != button.gameObject.active, button.name);
			}
		}
		finally
		{
			PortalManager.MyVersionType = VersionTypes.Free;
			PortalManager.MyPortal = PortalNames.GooglePlay;
		}
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void PurchasesTakeEffectOnlyWhenPaid(bool paid)
	{
		Play.Fresh();
		Store.AnswerPaidForTests(paid);
		try
		{
			Open(FadeGroups.mainMenuOut, FadeGroups.purchaseMenuIn);
			Play.Do("tap PurchaseFull", "tap PurchaseBack", "wait 60");
			Assert.Equal(paid ? VersionTypes.Full : VersionTypes.Free, PortalManager.MyVersionType);
			// When the purchase menu is left with its back button, the last fade goes to chapter
			// 1.
			Assert.Equal("fade: chapter1In", Host.Lines.Last());
			MainMenuTests.Hand(MainMenu.Instance.UnlockAllLevelsBtn, MouseOrTouchType.mouseDown);
			Assert.Equal(paid, MainManager.Instance.IsLevelUnlocked(36));
			// When unpaid, the level locks stay, such as Lock2, and the chapter three title stays
			// hidden.
			Assert.Equal(!paid, GameObject.Find("Lock2") != null);
			Assert.Equal(paid, MainMenu.Instance.ChapterThreeTitle.active);
			Play.Do("tap FullVersionSelector", "tap BackChapter1", "wait 60", "tap BackChapters", "wait 60", "tap FullVersion");
			Play.Do("tap GunMenu", "wait 60", "tap BuyGun", "tap CloseGun", "wait 60");
			Assert.Equal(paid, PurchaseManager.Instance.GunUnlocked);
			Assert.Equal("fade: mainMenuIn", Host.Lines.Last());
			// Five purchases are tried: the full version, unlock all, the selector, the full
			// version button and the gun. Each one ends in the same word.
			Assert.Equal(5, Host.Lines.Count(l => l.StartsWith("purchase: ") && l.EndsWith(paid ? " done" : " failed")));
			Play.Do("tap Restore");
			Assert.Equal(paid, Play.Printed("restore: fullversion unlockgun unlockalllevels"));
			MainMenuTests.Done();
		}
		finally
		{
			PortalManager.MyVersionType = VersionTypes.Free;
		}
	}

	[Fact]
	public void RestoreWhenPaidGivesEveryItem()
	{
		Play.Fresh();
		Store.AnswerPaidForTests(true);
		try
		{
			Play.Do("tap Restore");
			Assert.True(PurchaseManager.Instance.GunUnlocked);
			Assert.True(MainManager.Instance.IsLevelUnlocked(36));
			Assert.Equal(VersionTypes.Full, PortalManager.MyVersionType);
			MainMenuTests.Done();
		}
		finally
		{
			PortalManager.MyVersionType = VersionTypes.Free;
		}
	}

	[Fact]
	public void RateThenComingBackLaterUnlocksTheGun()
	{
		Play.Fresh();
		// A quick lose-and-regain of focus after rating leaves the gun locked, so the unlock
		// depends on how long focus was away.
		Play.Do("tap GunMenu", "wait 60", "tap Rate", "focus false", "focus true");
		Assert.True(Play.Printed("url: " + PortalManager.Instance.GetRateAddress()));
		Assert.False(PurchaseManager.Instance.GunUnlocked);
		Play.Do("focus false");
		// This is real time, not frames: the gap is made with a 6.2 s sleep.
		Thread.Sleep(6200);
		Play.Do("focus true", "wait 30");
		Assert.True(PurchaseManager.Instance.GunUnlocked);
		Assert.True(MainManager.Instance.IsRated);
		Assert.True(Play.Printed("fade: restoreGunOut"));
		MainMenuTests.Done();
	}

	[Fact]
	public void ItemUnlockedRateAppStoreAndLitePurchase()
	{
		Play.Fresh();
		try
		{
			// Both flags are set before the reload, so the rebuilt menu opens on the item-unlocked
			// message with the bonus text.
			MainManager.Instance.IsComeFromGameScene = MainManager.Instance.IsBonusUnlocked = true;
			Reload(VersionTypes.Lite, PortalNames.GooglePlay);
			Assert.Equal(LocalizeManager.Instance.GetText("bonusunlock"), MainMenu.Instance.UnlockTextL1.text);
			Play.Do("tap ItemUnlockedOk", "wait 60");
			Assert.Equal("fade: chapter1In", Host.Lines.Last());
			Open(FadeGroups.chapter1Out, FadeGroups.rateMenuIn);
			Play.Do("tap RateYes", "wait 60");
			Assert.True(MainManager.Instance.IsRated);
			Assert.True(Play.Printed("url: " + PortalManager.Instance.GetRateAddress()));
			Assert.Equal("fade: chapter1In", Host.Lines.Last());
			Play.Do("tap BackChapter1", "wait 60", "tap BackChapters", "wait 60", "tap AppStore");
			Assert.Equal("log: appstore", Host.Lines.Last());
			Open(FadeGroups.mainMenuOut, FadeGroups.purchaseMenuIn);
			Play.Do("tap PurchaseFull");
			// In the Lite version, PurchaseFull opens the full version's address instead of a
			// store purchase, so no purchase line is printed.
			Assert.Equal("url: " + PortalManager.Instance.GetFullVersionAddress(), Host.Lines.Last());
			Assert.DoesNotContain(Host.Lines, l => l.StartsWith("purchase:"));
			MainMenuTests.Done();
		}
		finally
		{
			PortalManager.MyVersionType = VersionTypes.Free;
		}
	}

	[Theory]
	[InlineData(1, "tap Chapters", 2, "newlevel", 4)]
	[InlineData(12, "drag Chapters -600", 13, "newchapter", 14)]
	public void VideoAdUnlocksTheFirstLockedLevel(int unlockedTo, string openChapter, int level, string message, int next)
	{
		Play.Fresh();
		// With unlockedTo 1 the loop does not run and only level 1 is open. With 12, levels 2 to
		// 12 are opened.
		for (int i = 2; i <= unlockedTo; i++)
		{
			MainManager.Instance.UnlockLevel(i);
		}
		Play.Do("load MainMenu", "wait 60", "tap Play", "wait 60", openChapter, "wait 60");
		// The ad button sits under the level given for the case: Level2 when only level 1 is open,
		// Level13 when levels up to 12 are. The second case drags 600 to the left to reach it.
		Assert.Equal("Level" + level, MainMenu.Instance.VideoAdBtnTr.parent.name);
		Play.Do("tap VideoAd", "wait 10");
		Assert.True(Play.Printed("ad shown: YOUR_ADCOLONY_ZONE_ID"));
		Assert.True(MainManager.Instance.IsLevelUnlocked(level));
		Assert.Null(GameObject.Find("Lock" + level));
		Assert.Equal(LocalizeManager.Instance.GetText(message), MainMenu.Instance.LevelUnlockText.text);
		Assert.True(Play.Printed("fade: howUnlockLevelIn"));
		// After the ad the button moves to the level given next: Level4 in the first case, Level14
		// in the second.
		Assert.Equal("Level" + next, MainMenu.Instance.VideoAdBtnTr.parent.name);
		MainMenuTests.Done();
	}
}
