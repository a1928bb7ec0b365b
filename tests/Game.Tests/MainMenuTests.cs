/*
 * Taps the main menu's buttons by name with Play.Do, drags its sliders and pickers, and checks
 * volumes, toggles, saved control layouts, language, chapter fades and achievements by reading
 * Host.Lines. Hand calls UI_Manager directly for a button that is hidden, and Done ends each test
 * by checking the printed lines for errors and for taps that missed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Issue 5: the main menu's buttons, tapped through InputManager as a user taps them.
public class MainMenuTests
{
	// what InputManager hands UI_Manager for a button no user can tap
	internal static void Hand(Component button, MouseOrTouchType type)
	{
		// Only the event type is set. The button's UI_BaseClass is handed over directly, so
		// InputManager never looks for what lies under the pointer.
		UI_Manager.Instance.ReceiveMouseTouchEvent(button.GetComponent<UI_BaseClass>(), new MouseOrTouchEvent { type = type });
	}

	// no error, and every tap found its object in view
	internal static void Done()
	{
		Play.NoErrors();
		// These prefixes are the lines printed when a tap finds no object or its object lies
		// outside the view.
		Assert.DoesNotContain(Host.Lines, l => l.StartsWith("no object to touch") || l.StartsWith("out of view"));
	}

	[Fact]
	public void OptionsSocialAndCredits()
	{
		Play.Fresh();
		Assert.True(Play.Sounding("Music0"));
		// Reloading MainMenu shows that the muted settings survive a load.
		Play.Do("tap Options", "wait 30", "tap Sound", "tap Music", "tap Options", "wait 30", "load MainMenu", "wait 60");
		MainMenu menu = MainMenu.Instance;
		Assert.Equal(0, SoundManager.Instance.SFX_SENVolume);
		Assert.Equal(0, SoundManager.Instance.MusicVolume);
		Assert.True(menu.EffectsCross.active && menu.MusicCross.active);
		Assert.False(Play.Sounding("Music0"));
		Play.Do("tap Options", "wait 30", "tap Sound", "tap Music");
		Assert.Equal(1, SoundManager.Instance.SFX_SENVolume);
		Assert.Equal(1, SoundManager.Instance.MusicVolume);
		Assert.False(menu.EffectsCross.active || menu.MusicCross.active);
		Assert.True(Play.Sounding("Music0"));

		// MainMenu.Start hides the full-screen button on this platform
		Assert.False(menu.FullscreenToggleBtn.active);
		// Each mouseUp flips Screen.fullScreen, which Host.Clear sets to true, so the two calls
		// give false and then true again.
		Hand(menu.FullscreenToggleBtn.transform, MouseOrTouchType.mouseUp);
		Assert.False(Screen.fullScreen);
		Hand(menu.FullscreenToggleBtn.transform, MouseOrTouchType.mouseUp);
		Assert.True(Screen.fullScreen);

		Vector3 creditsStart = menu.CreditsParent.position;
		Play.Do("tap Credits", "wait 60");
		Assert.True(menu.CreditsParent.position.y > creditsStart.y);
		Play.Do("tap CloseCredits", "wait 60");
		Assert.Equal(creditsStart, menu.CreditsParent.position);
		Assert.False(menu.CreditsScrolling);
		// Closing the credits brings the main menu back in, and that fade is the last line
		// printed.
		Assert.Equal("fade: mainMenuIn", Host.Lines.Last());

		// the social button turns by 90 from the angle it stands at, and back
		Transform socialBtn = menu.SocialBtnFade.transform;
		// Starting from 30 rather than 0 shows that the turn is added to the current angle: 30 +
		// 90 = 120.
		socialBtn.rotation = Quaternion.Euler(0, 0, 30);
		Play.Do("tap Social", "wait 30");
		Assert.Equal(120, socialBtn.eulerAngles.z, 2);
		Play.Do("tap Facebook", "tap Leaderboard", "tap Achievements", "tap MoreGames", "tap Social", "wait 30");
		Assert.Equal(30, socialBtn.eulerAngles.z, 2);
		string[] social = { "url: " + PortalManager.Instance.GetFacebookURLString(), "leaderboard ui", "achievements ui",
			"url: " + PortalManager.Instance.GetMoreGamesURLString(), "fade: socialMenuOut" };
		// Every line after the social menu comes in must match, in order: the four taps' outputs
		// and then its fade out.
		Assert.Equal(social, Host.Lines.Skip(Host.Lines.IndexOf("fade: socialMenuIn") + 1));
		Done();
	}

	[Fact]
	public void ControlEditorPlacesTheNextLevelsButtons()
	{
		Play.Fresh();
		MainMenu menu = MainMenu.Instance;
		Transform left = menu.ControlButtonsArr[0].transform;
		Play.Do("tap Options", "wait 30", "tap ControlEditor", "wait 60", "drag ControlLeft 100", "drag AlphaSlider 60");
		Assert.Equal(-380, left.position.x, 1);
		Assert.Equal(0.7f, menu.ControlButtonsSprArr[0].color.a, 2);
		// ResetControls puts back the defaults, x -480 and alpha 0.5.
		Play.Do("tap ResetControls");
		Assert.Equal(-480, left.position.x, 1);
		Assert.Equal(0.5f, menu.ControlButtonsSprArr[0].color.a, 2);
		// BackControls saves the layout to MainManager, and level 1's LevelGUI then shows the same
		// -380 and 0.7.
		Play.Do("drag ControlLeft 100", "drag AlphaSlider 60", "tap BackControls", "wait 60");
		Assert.Equal(-380, MainManager.Instance.ButtonPositionsArr[0].x, 1);
		Assert.Equal(0.7f, MainManager.Instance.ControlsAlpha, 2);
		Play.Do("load 1", "wait 30");
		Assert.Equal(-380, LevelGUI.Instance.ButtonsArr[0].localPosition.x, 1);
		Assert.Equal(0.7f, LevelGUI.Instance.ButtonsSprArr[0].color.a, 2);
		Done();
	}

	[Fact]
	public void LanguageChaptersAndLevels()
	{
		Play.Fresh();
		string english = LocalizeManager.Instance.GetText("newlevel");
		// A tap switches to language 1, and a second tap below brings back the first language.
		Play.Do("tap Language", "load MainMenu", "wait 60");
		Assert.Equal(1, LocalizeManager.Instance.LanguageId);
		Assert.Equal(1, MainMenu.Instance.LangugeSelectorSpr.GetCurAnim().GetCurPosition());
		Assert.NotEqual(english, LocalizeManager.Instance.GetText("newlevel"));
		Play.Do("tap Language");
		Assert.Equal(english, LocalizeManager.Instance.GetText("newlevel"));

		Play.Do("tap Play", "wait 60", "drag Chapters -600", "wait 60", "tap BackChapter2", "wait 60", "drag Chapters 600", "wait 60");
		// Skip(1) drops the chapterMenuIn fade that came from the Play tap.
		Assert.Equal(new[] { "fade: chapterMenuOut", "fade: chapter2In", "fade: chapter2Out", "fade: chapterMenuIn", "fade: chapterMenuOut",
			"fade: chapter1In" }, Host.Lines.Where(l => l.StartsWith("fade: chapter")).Skip(1));
		// releasing the level picker taps the level in focus: locked level 2, then locked bonus level 3
		Play.Do("drag Chapter1Levels -300");
		// The locked level in focus runs its Effect and plays the zipper sound.
		Assert.True(GameObject.Find("Level2").GetComponent<Effect>().enabled);
		Assert.True(Play.Sounding("SFX" + SoundManager.list_Zipper));
		// A second drag brings bonus level 3 into focus, and the menu shows how to unlock it.
		Play.Do("wait 60", "drag Chapter1Levels -300", "wait 60");
		Assert.Equal(LocalizeManager.Instance.GetText("howunlockbonus"), MainMenu.Instance.LevelUnlockText.text);
		// the release and nine taps on level 3 make ten in a row; the eleventh reports the achievement
		for (int i = 0; i < 9; i++)
		{
			Play.Do("tap Chapter1Levels", "wait 60");
		}
		Assert.False(Play.Printed("achievement: ava_taplockedlevelxtimes 100"));
		Play.Do("tap Chapter1Levels", "wait 60");
		Assert.True(Play.Printed("achievement: ava_taplockedlevelxtimes 100"));
		// Dragging back brings the unlocked level 1 into focus, and the release loads it.
		Play.Do("drag Chapter1Levels 600", "wait 60");
		Assert.Equal("1", Application.loadedLevelName);
		Done();
	}

	[Fact]
	public void EscapeAsksToQuit()
	{
		Play.Fresh();
		// Answering No keeps the game running and the menu usable.
		Play.Do("key Escape", "alert No", "wait 10", "tap Play", "wait 60");
		Assert.True(Play.Printed("alert: Quit Game | Are you sure? | Yes | No"));
		Assert.False(Host.QuitRequested);
		Assert.True(Play.Printed("fade: chapterMenuIn"));
		Play.Do("key Escape", "alert Yes");
		Assert.True(Host.QuitRequested);
		Done();
	}
}
