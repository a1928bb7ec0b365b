using System.Linq;
using UnityEngine;
using Xunit;

// Issue 10: the boss levels "12" (the Emperor), "24" (the Witch scene) and "36" (the Worm scene).
public class BossTests
{
	/// <summary>
	/// Sorted by x, so the check does not depend on the order in which the objects are found.
	/// </summary>
	static float[] icicles()
	{
		return Object.FindObjectsOfType<Icicle>().Where(i => i.gameObject.activeSelf).Select(i => i.transform.position.x).OrderBy(x => x).ToArray();
	}

	[Fact]
	public void TheEmperorFightsUntilObstaclesKillHimAndTheLevelEnds()
	{
		Play.Fresh();
		PurchaseManager.Instance.GunUnlocked = true; // a bought gun: the hero's nut is the obstacle that hits him first
		Play.Do("load 12");
		Transform emperor = GameObject.Find("Emperor").transform;
		Vector3 start = emperor.position;
		PackedSprite bar = LevelGUI.Instance.BossLifeBar;
		// Before the first move he stays where he is and his bar stays full.
		Play.Do("wait 300");
		Assert.Equal(start, emperor.position);
		Assert.Equal(300, bar.width);
		Vector3 cameraPos = Camera.main.transform.position;

		// the first move (a shot) starts him; hit, he readies, jumps and hammers: the camera shakes and icicles drop
		// on the side he faces
		Play.Do("hold Shoot", "wait 1", "release Shoot", "wait 100");
		// Each hit takes 100 off the 300-wide bar, so three hits kill him: 300, 200, 100, 0.
		Assert.Equal(200, bar.width);
		Assert.Equal(start, emperor.position);
		Play.Do("wait 90");
		Assert.NotEqual(cameraPos, Camera.main.transform.position);
		Play.Do("wait 50");
		// Three icicles at x 150, 300 and 450, in that order.
		Assert.Equal(new float[] { 150, 300, 450 }, icicles());
		Assert.Contains("hearts=2", Program.StateLine()); // the one at x = 150 fell on the hero

		// he runs through them while hurt, turns at the wall and runs into one on the way back
		Play.Do("wait 600");
		Assert.Equal(100, bar.width);
		// hammers again and slides into the new ones: dead, he slides to a stop and the level ends
		Play.Do("wait 900");
		Assert.Equal(0, bar.width);
		Assert.True(Play.Printed("achievement: ava_xobstaclekill 1"));
		Assert.True(MainManager.Instance.GetLevelScore(12) > 0);
		Assert.True(MainManager.Instance.IsLevelUnlocked(24));

		// restart puts him and his bar back
		Play.Do("tap WinSkip", "tap WinRestart", "wait 60");
		Assert.Equal(start, emperor.position);
		Assert.Equal(300, bar.width);
		Assert.Empty(icicles());
		Play.NoErrors();
	}

	// killed in the air, he lands, slides to a stop and the level ends
	[Fact]
	public void TheEmperorKilledInTheAirLandsAndTheLevelEnds()
	{
		Play.Fresh();
		Play.Do("load 12");
		EmperorBoss emperor = GameObject.Find("Emperor").GetComponent<EmperorBoss>();
		// With one life, the log he meets in the air kills him.
		emperor.MaxLife = 1;
		SceneKit.Box(SceneKit.Obj("Log", null, 900, 300, 0), 40, 40, true, "Obstacle", 0); // in the air over him
		Play.Do("hold Left", "wait 30", "release Left");
		emperor.StartAction(3);
		Play.Do("wait 300");
		Assert.True(emperor.IsDead);
		// He comes down to y 80, where he stood at the start of his action.
		Assert.Equal(80, emperor.transform.position.y, 2);
		Assert.True(Play.Printed("fade: winMenuIn"));
		Play.NoErrors();
	}

	// the camera keeps its size and place while the hero jumps; only the Worm scene keeps its particles and has rain
	[Theory]
	[InlineData("24", 500, 680, false)]
	[InlineData("36", 550, 928, true)]
	public void WitchAndWormScenesHoldTheirCamera(string level, float size, float designWidth, bool worm)
	{
		Play.Fresh();
		Play.Do("load " + level, "wait 30");
		Transform cameraTr = GameSceneManager.Instance.GameCameraTransform;
		// Worked example: at a screen 680 wide, level 24 gives 500. Each pixel narrower adds 0.2,
		// and each pixel wider takes 0.2 off.
		Assert.Equal(size + 0.2f * (designWidth - Screen.width), cameraTr.camera.orthographicSize, 3);
		Assert.Equal(worm, GameSceneManager.Instance.EnvironmentParticleGo.activeSelf);

		Play.Do("hold Jump", "wait 20");
		Assert.True(MainCharacter.Instance.transform.position.y > -150);
		// The camera sits on the scene's marker, 10 back on z, whatever the hero's height.
		Assert.Equal(GameObject.Find(worm ? "WormCameraPos" : "WitchCameraPos").transform.position + new Vector3(0, 0, -10), cameraTr.position);
		Assert.Equal(worm, Play.Sounding("SFX67"));
		GameSceneManager.Instance.EndLevel();
		// One step after the end is enough for the rain sound to stop.
		Host.Step();
		Assert.False(Play.Sounding("SFX67"));
		Play.NoErrors();
	}
}
