/*
 * Plays level 1 through Play.Do input scripts and single Host.Step frames, and checks the hero's
 * motion, jump heights, coins, fireballs and the pause against Program.StateLine and object state.
 * The jump helper measures how high a jump goes for a given hold time, and the tests compare those
 * heights.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Issue 7: the normal level as a user plays it: moving and landing, coins, shooting, the pause.
public class LevelTests
{
	static MainCharacter Hero { get { return MainCharacter.Instance; } }

	// presses Jump for the given frames; the highest the hero gets until he is back on the ground
	static float jump(int holdFrames)
	{
		float peak = 0;
		Play.Do("hold Jump");
		// Ninety frames must be enough to land, which the asserts below check; a holdFrames of 90
		// or more never releases Jump, so it stays held after the return.
		for (int i = 0; i < 90; i++)
		{
			if (i == holdFrames)
			{
				Play.Do("release Jump");
			}
			Host.Step();
			peak = Mathf.Max(peak, Hero.transform.position.y);
		}
		Assert.True(Hero.IsOnGround);
		// 30 is the hero's y when he stands on the ground.
		Assert.Equal(30, Hero.transform.position.y, 1);
		return peak;
	}

	[Fact]
	public void MovingJumpingAndLanding()
	{
		Play.Level1(false);
		Transform cam = Camera.main.transform;
		Assert.EndsWith("hero=200,30 speed=0,0 hearts=3 score=0 coins=0 time=0:00 bullets=10", Program.StateLine());
		// The first digit of the coin total shows the level's 8 coins.
		Assert.Equal(8, LevelGUI.Instance.CoinTotalDigitsArr[0].GetCurAnim().GetCurPosition());
		Assert.Equal(568, cam.position.x, 1);

		Play.Do("hold Right", "wait 30");
		Assert.Equal(Hero.MaxHorizontalSpeed, Hero.Speed.x);
		// Pressing Left while moving right brakes the hero before he turns.
		Play.Do("wait 45", "release Right", "hold Left", "wait 1");
		Assert.True(Hero.IsBraking);
		Play.Do("release Left", "wait 60");
		Assert.InRange(cam.position.x - Hero.transform.position.x, -20, 20);
		Assert.True(cam.position.x > 600);
		// The 136 frames stepped since the start check are about 2.27 s at 60 frames per second.
		Assert.InRange(GameSceneManager.Instance.GameTime, 2f, 2.5f);
		Assert.Contains("time=0:02", Program.StateLine());

		float tap = jump(2);
		// Holding for 60 frames reaches more than 50 units above a 2-frame tap.
		Assert.True(jump(60) > tap + 50);
		// a second press in the air jumps again
		Play.Do("hold Jump", "wait 2", "release Jump", "wait 20");
		// This jump starts while he is still in the air from the press above, so its peak is above
		// a jump from the ground.
		Assert.True(jump(2) > tap + 30);

		// under the ledge (top at 170) a held jump goes through it and lands on it
		Hero.OnTeleportEnter(new Vector3(900, 30, 0));
		Play.Do("hold Jump", "wait 60", "release Jump", "wait 30");
		Assert.True(Hero.IsOnGround);
		Assert.Equal(200, Hero.transform.position.y, 1);
		Play.NoErrors();
	}

	[Fact]
	public void ACoinScoresOnceUntilRestart()
	{
		Play.Level1(false);
		Coin coin = GameObject.Find("Coin1").GetComponent<Coin>();
		Play.Do("hold Right", "wait 30", "release Right", "wait 30");
		Assert.Contains("score=10 coins=1 ", Program.StateLine());
		Assert.False(coin.gameObject.active);
		// The pop-up that shows the coin's 10 points is a TextMesh with a ScorePopUp.
		Assert.Contains(Object.FindObjectsOfType<TextMesh>(), t => t.text == "10" && t.GetComponent<ScorePopUp>());
		Assert.True(Play.Sounding("SFX1"));

		Play.Do("tap ResetBtn", "wait 10");
		Assert.True(coin.gameObject.active);
		Assert.Contains("hero=200,30 speed=0,0 hearts=3 score=0 coins=0 time=0:00", Program.StateLine());
		Play.NoErrors();
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void AFireballKillsAnEnemyOnlyWithTheGun(bool gun)
	{
		// The hero starts at x 1150, left of the enemy's start x of 1500, and fires twice, once by
		// key and once by ShootBtn. With the gun, the two shots use bullets 10 to 8 and the kill
		// scores 50; without it, nothing changes.
		Play.Level1(gun);
		Enemy enemy = GameObject.Find("NormalEnemy").GetComponent<Enemy>();
		Hero.OnTeleportEnter(new Vector3(1150, 30, 0));
		Play.Do("wait 30", "hold Shoot", "wait 1", "release Shoot", "wait 50", "tap ShootBtn");
		Assert.Equal(gun, enemy.IsDead);
		Assert.Contains(gun ? "score=50 coins=0 time=0:00 bullets=8" : "score=0 coins=0 time=0:00 bullets=10", Program.StateLine());
		Assert.Equal(gun, LevelGUI.Instance.BulletParentGUI.active);
		Play.NoErrors();
	}

	[Fact]
	public void PauseFreezesTheLevelAndResumeGoesOn()
	{
		Play.Level1(false);
		Transform enemy = GameObject.Find("NormalEnemy").transform;
		Hero.OnTeleportEnter(new Vector3(1150, 30, 0));
		Play.Do("hold Right", "wait 1", "release Right", "wait 30");
		bool waited = false;
		// 0.2 s is 12 frames, so the callback fires only if time keeps running.
		WaitManager.Instance.Wait(0.2f, count => waited = true);
		Play.Do("tap PauseBtn");
		float x = enemy.position.x, time = GameSceneManager.Instance.GameTime;
		Play.Do("wait 60", "tap PauseSound", "tap PauseMusic");
		Assert.True(Play.Printed("fade: pauseMenuIn"));
		// The pause menu is brought to the GUI camera's height.
		Assert.Equal(LevelGUI.Instance.GuiCamera.transform.position.y, LevelGUI.Instance.PauseMenu.position.y, 1);
		Assert.Equal(x, enemy.position.x);
		Assert.Equal(time, GameSceneManager.Instance.GameTime);
		Assert.False(waited);
		// The pause menu's sound and music taps mute both.
		Assert.Equal(0, SoundManager.Instance.SFX_SENVolume + SoundManager.Instance.MusicVolume);

		Play.Do("tap Resume", "wait 60");
		Assert.True(waited);
		Assert.True(enemy.position.x < x);
		Assert.True(GameSceneManager.Instance.GameTime > time);

		Play.Do("tap ResetBtn", "wait 10");
		Assert.Equal(1500, enemy.position.x);
		Assert.Contains("hero=200,30 speed=0,0 hearts=3 score=0 coins=0 time=0:00", Program.StateLine());
		// Escape opens the pause menu as PauseBtn does.
		Play.Do("key Escape", "wait 30", "tap PauseMainMenu", "wait 30");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Play.NoErrors();
	}
}
