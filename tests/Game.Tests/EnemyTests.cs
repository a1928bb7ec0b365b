/*
 * Drives level 1 with Play.Level1(false), moves the hero with OnTeleportEnter and Play.Do input
 * scripts, steps frames, and then checks Program.StateLine, enemy and bomb flags, the camera and
 * the HUD. Several tests restart the level and check that enemies, coins, the bomb, the clock and
 * the camera return to their start values.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Issue 8: enemies, hazards, hurt and death in the normal level.
public class EnemyTests
{
	/// <summary>
	/// Reads MainCharacter.Instance on every access, so it still gives the current hero after a
	/// restart.
	/// </summary>
	static MainCharacter Hero { get { return MainCharacter.Instance; } }

	/// <summary>
	/// Looks the object up by name in the loaded scene, so the name must exist there.
	/// </summary>
	static T Find<T>(string name) where T : Component
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	/// <summary>
	/// Gives the normal hearts and then the gold heart, each size rate rounded, so a shown heart
	/// reads 1; after a restart with hearts=3 this is {1, 1, 0, 1}.
	/// </summary>
	static float[] hudHearts()
	{
		return LevelGUI.Instance.HeartsEffectsArr.Append(LevelGUI.Instance.GoldHeartEffect).Select(e => Mathf.Round(e.SizeCurRate)).ToArray();
	}

	[Fact]
	public void TwoEnemiesStompedInOneJumpScoreTheSecondTwice()
	{
		Play.Level1(false);
		Enemy first = Find<Enemy>("NormalEnemy"), second = Find<Enemy>("Hedgehog");
		Hero.OnTeleportEnter(new Vector3(1200, 30, 0));
		Play.Do("wait 20");
		// Putting the Hedgehog on the NormalEnemy lets one landing touch both.
		second.transform.position = first.transform.position;
		Hero.OnTeleportEnter(first.transform.position + new Vector3(0, 150, 0));
		Play.Do("wait 20");
		Assert.True(first.IsDead && second.IsDead);
		// A stomp bounces the hero up rather than stopping him.
		Assert.True(Hero.Speed.y > 0);
		// 300 is 100 for the first enemy plus 2X100 for the second, matching the two pop-ups
		// checked below.
		Assert.Contains("hearts=3 score=300 ", Program.StateLine());
		string[] popUps = Object.FindObjectsOfType<ScorePopUp>().Select(p => p.GetComponent<TextMesh>().text).ToArray();
		Assert.Contains("100", popUps);
		Assert.Contains("2X100", popUps);
		Play.NoErrors();
	}

	[Fact]
	public void HurtToDeathThenRestartPutsTheLevelBack()
	{
		Play.Level1(false);
		Enemy enemy = Find<Enemy>("NormalEnemy");
		Coin coin = Find<Coin>("Coin1");
		Bomb bomb = Find<Bomb>("Bomb");
		Vector3 bombStart = bomb.transform.position;
		((IEnableObject)bomb).SetEnable(true);
		Play.Do("hold Right", "wait 240");
		// hurt once by the first enemy, then run through it while hurt
		Assert.Contains("hearts=2 score=50 coins=5 ", Program.StateLine());
		Assert.True(Hero.transform.position.x > enemy.transform.position.x);
		Assert.False(bomb.gameObject.active);

		Play.Do("wait 240", "release Right");
		Assert.True(Hero.IsDead);
		// the clock stops with the hero
		float time = GameSceneManager.Instance.GameTime;
		Play.Do("wait 60");
		Assert.Equal(time, GameSceneManager.Instance.GameTime);
		Assert.True(Play.Printed("fade: gameOverMenuIn"));
		Assert.Equal(new float[] { 0, 0, 0, 0 }, hudHearts());

		Play.Do("tap GameOverRestart", "wait 30");
		Assert.EndsWith("hero=200,30 speed=0,0 hearts=3 score=0 coins=0 time=0:00 bullets=10", Program.StateLine());
		Assert.Equal(new float[] { 1, 1, 0, 1 }, hudHearts());
		Assert.Equal(0, GameSceneManager.Instance.GameTime);
		// The enemy goes back to its start point even though it had walked away from it.
		Assert.Equal(new Vector3(1500, 25, 0), enemy.transform.position);
		Assert.False(enemy.IsDead);
		Assert.True(coin.gameObject.active);
		Assert.True(bomb.gameObject.active && !bomb.IsExploded && !bomb.BombExplosion.active);
		Assert.Equal(bombStart, bomb.transform.position);
		// 568 is the camera's start x, the same value MovingJumpingAndLanding checks.
		Assert.Equal(568, Camera.main.transform.position.x, 1);
		Play.NoErrors();
	}

	[Fact]
	public void AHedgehogWithBladesHurtsEvenFromAbove()
	{
		Play.Level1(false);
		Hedgehog hedgehog = Find<Hedgehog>("BladeHedgehog");
		// Dropping from y 120 onto the hedgehog lands the hero on its blades.
		Hero.OnTeleportEnter(new Vector3(2260, 120, 0));
		Play.Do("wait 20");
		Assert.Equal("blade", hedgehog.GetComponent<PackedSprite>().GetCurAnim().name);
		Assert.Equal(-hedgehog.BladeSpeed, hedgehog.EnemySpeed.x);
		Assert.False(hedgehog.IsDead);
		// Landing on the blades hurts the hero and throws him up, and the hedgehog lives.
		Assert.True(Hero.IsHurtJump);
		Assert.Contains("hearts=2 ", Program.StateLine());
		Play.NoErrors();
	}

	[Fact]
	public void ABombLitBurnsItsFuseThenExplodesAndShakesTheCamera()
	{
		Play.Level1(false);
		Bomb bomb = Find<Bomb>("Bomb");
		Hero.OnTeleportEnter(new Vector3(4100, 30, 0));
		Play.Do("wait 60");
		((IEnableObject)bomb).SetEnable(true);
		Play.Do("wait 1");
		Assert.True(bomb.SparkParticle.isPlaying);
		// a restart during the fuse puts it out
		Play.Do("tap ResetBtn", "wait 150");
		Assert.False(bomb.IsExploded);

		((IEnableObject)bomb).SetEnable(true);
		Transform cam = Camera.main.transform;
		float shake = 0;
		// Keeps the largest distance of the camera from y 120, its height at rest here, so shake >
		// 1 shows that the camera moved.
		for (int i = 0; i < 125; i++)
		{
			Host.Step();
			shake = Mathf.Max(shake, Mathf.Abs(cam.position.y - 120));
		}
		Assert.True(bomb.IsExploded && bomb.BombExplosion.active);
		Assert.True(Play.Sounding("SFX15"));
		Assert.True(shake > 1);
		Play.Do("wait 30");
		Assert.False(bomb.gameObject.active);
		Play.NoErrors();
	}

	[Fact]
	public void HoleGodModeAndHeartCallsOfTheLevelsObjects()
	{
		Play.Level1(false);
		// A new SafePoint at 700,100 is handed over as the return point, and the teleport then
		// drops the hero into the hole at y -400.
		Transform safe = new GameObject("SafePoint").transform;
		safe.position = new Vector3(700, 100, 0);
		Hero.OnHoleEnter(safe);
		Hero.OnTeleportEnter(new Vector3(900, -400, 0));
		Play.Do("wait 60");
		// He is back on the ground at x 700 (y 30) with one heart lost.
		Assert.Contains("hero=700,30 speed=0,0 hearts=2 ", Program.StateLine());
		Hero.UpdateHeart(true, Vector3.zero);
		Hero.UpdateHeart(true, Vector3.zero);
		// Two gains starting from 2 hearts give 3 hearts, not 4.
		Assert.Contains("hearts=3 ", Program.StateLine());

		// the first enemy walks into the hero while he is in god mode
		PackedSprite sprite = Hero.GetComponent<CharacterAnimController>().MySprite;
		Hero.StartGodMode();
		Hero.OnTeleportEnter(new Vector3(1300, 30, 0));
		Play.Do("wait 1");
		// God mode plays SFX14 in place of Music1 and tints the hero's sprite.
		Assert.True(Hero.IsGodMode && Play.Sounding("SFX14") && !Play.Sounding("Music1"));
		Assert.NotEqual(Color.white, sprite.color);
		// GodModeDuration is in seconds, and Play waits in frames at 60 per second; a duration of
		// 5 would be 300 frames.
		Play.Do("wait " + (int)(Hero.GodModeDuration * 60));
		Assert.False(Hero.IsGodMode);
		// The enemy walked into him and took no heart.
		Assert.Contains("hearts=3 ", Program.StateLine());
		Assert.True(Play.Sounding("Music1"));
		Assert.Equal(Color.white, sprite.color);

		// With x frozen, 60 frames of running right leave the camera's x where it was.
		CameraController.Instance.FreezeX();
		float x = Camera.main.transform.position.x;
		Play.Do("hold Right", "wait 60");
		Assert.Equal(x, Camera.main.transform.position.x, 1);
		Play.NoErrors();
	}
}
