/*
 * Runs each story scene to its end, frame by frame. It checks the order in which panels first
 * show, the music, the achievement, the last seen story id, the level-1 unlock key, and that
 * exactly one main menu load follows. Skipping must leave at once and leave no later load or movie
 * achievement.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Issue 11: the story scenes, by story level id.
public class StoryTests
{
	static int mainMenuLoadsAfter(string story)
	{
		// Counts main menu loads printed from the first line that announces the story onward. If
		// the story was never announced, every line is skipped and the count is 0.
		return Host.Lines.SkipWhile(l => l != "scene: " + story).Count(l => l == "scene: MainMenu");
	}

	[Theory]
	[InlineData("0", "ava_movie1", 0)]
	[InlineData("10", "ava_movie2", 10)]
	[InlineData("22", "ava_movie3", 22)]
	[InlineData("34", "ava_movie4", 34)]
	public void AStoryShowsItsPanelsInOrderThenGoesToTheMainMenu(string story, string achievement, int seen)
	{
		Play.Fresh();
		Play.Do("load " + story, "wait 1");
		Assert.Contains(Object.FindObjectsOfType<AudioSource>(), a => a.isPlaying && a.clip.name == "Music5");
		Effect[] panels = Object.FindObjectOfType<StorySceneBase>().PannelsArr;
		// the order in which the panels first show; those shown from the start come first
		List<int> shown = Enumerable.Range(0, panels.Length).Where(i => panels[i].MySprite.color.a > 0).ToList();
		// Panels not visible at the start are expected in index order after those already shown. A
		// panel that never shows leaves the list short.
		List<int> expected = shown.Concat(Enumerable.Range(0, panels.Length).Except(shown)).ToList();
		// The loop stops once the scene changes or after 3000 frames, whichever comes first.
		for (int frame = 0; frame < 3000 && Application.loadedLevelName == story; frame++)
		{
			shown.AddRange(Enumerable.Range(0, panels.Length).Where(i => !shown.Contains(i) && panels[i].MySprite.color.a > 0).ToList());
			Host.Step();
		}
		Assert.Equal(expected, shown);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.True(Play.Printed("achievement: " + achievement + " 100"));
		Assert.Equal(seen, MainManager.Instance.LastSeenStoryLevel);
		// Only story 0 stores the level-1 unlock key.
		Assert.Equal(story == "0", PlayerPrefs.HasKey("level1unlocked"));
		Play.Do("wait 60");
		// Sixty more frames must not bring a second main menu load.
		Assert.Equal(1, mainMenuLoadsAfter(story));
		Play.NoErrors();
	}

	[Fact]
	public void SkipGoesToTheMainMenuAtOnceAndOnlyOnce()
	{
		Play.Fresh();
		// Skip is checked with no wait after the tap: the scene must already be the main menu.
		Play.Do("load 22", "wait 120", "tap Skip");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.True(Play.Printed("achievement: ava_skipstory 100"));
		Assert.Equal(22, MainManager.Instance.LastSeenStoryLevel);
		Play.Do("wait 1500"); // longer than the story
		Assert.Equal(1, mainMenuLoadsAfter("22"));
		Assert.False(Play.Printed("achievement: ava_movie3 100"));
		Play.NoErrors();
	}
}
