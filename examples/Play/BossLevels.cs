using UnityEngine;

// The boss levels: "12" the Emperor, "24" the Witch scene, "36" the Worm scene.
public static class BossLevels
{
	public static void Register()
	{
		Host.RegisterScene("12", emperor);
		Host.RegisterScene("24", witch);
		Host.RegisterScene("36", worm);
	}

	// one view wide: ground top at y = 0 from x = 0 to 1136, the hero at x = 150, the Emperor at x = 900
	private static void emperor()
	{
		GameSceneManager manager = LevelKit.Manager(12, 10, 2, 0, 1136, -200);
		LevelKit.Platform("Ground", 568, -50, 1136, 100);
		LevelKit.Block("LeftWall", -50, 400, 100, 1000);
		LevelKit.Block("RightWall", 1186, 400, 100, 1000);
		LevelKit.Hero(150, 30);
		LevelKit.GameCamera(manager, 568, 120);

		// he hurts the hero as an obstacle; his run stops at the outer triggers, his slide brakes at the inner
		// ones (wide enough that a slide starts inside the near one and brakes at the far one)
		GameObject go = SceneKit.Obj("Emperor", null, 900, 80, 0);
		SceneKit.Box(go, 120, 160, true, "Obstacle", 0);
		go.AddComponent<ObstacleHitObject>();
		SceneKit.Sprite(go, 160, 160, SceneKit.Anim("idle", 8, 10, false), SceneKit.Anim("run", 6, 12, true),
			SceneKit.Anim("readyToJump", 6, 10, false), SceneKit.Anim("slide", 2, 10, true), SceneKit.Anim("brake", 2, 10, true),
			SceneKit.Anim("jump", 2, 10, true), SceneKit.Anim("hammer", 4, 10, false), SceneKit.Anim("land", 6, 10, false));
		EmperorBoss boss = go.AddComponent<EmperorBoss>();
		boss.IdleAnimIndex = 0;
		boss.RunAnimIndex = 1;
		boss.ReadyToJumpAnimIndex = 2;
		boss.FinishJumpAnimIndex = 7;
		boss.RunSpeed = 300;
		boss.JumpSpeed = 900;
		boss.SlideSpeed = 500;
		boss.SlideJumpSpeed = 300;
		boss.BrakeAcc = -600; // Update adds it to a positive speed: negative slows him down
		boss.HurtBlinkValue = 0.3f;
		boss.BlinkDuration = 0.1f;
		boss.MaxHammerAnim = 2;
		boss.MaxIdleAnim = 2;
		boss.MaxLife = 3;
		boss.SlideParticle = LevelKit.Particle("EmperorSlide", go.transform, 0, -70);
		boss.LeftRunStopTrigger = trigger("LeftRunStopTrigger", 60, 20);
		boss.RightRunStopTrigger = trigger("RightRunStopTrigger", 1076, 20);
		boss.LeftSlideStopTrigger = trigger("LeftSlideStopTrigger", 265, 150);
		boss.RightSlideStopTrigger = trigger("RightSlideStopTrigger", 871, 150);

		GameObject icicle = SceneKit.Obj("Icicle", null, 0, 0, 0);
		SceneKit.Box(icicle, 20, 60, true, "Obstacle", 0);
		icicle.AddComponent<ObstacleHitObject>().MyType = ObstackleType.Icicle;
		Icicle icicleScript = icicle.AddComponent<Icicle>();
		icicleScript.MaxFallSpeed = -900;
		icicleScript.GroundDuration = 10;

		EmperorScene scene = SceneKit.Obj("EmperorScene", null, 0, 0, 0).AddComponent<EmperorScene>();
		scene.MyEmperorBoss = boss;
		scene.IciclePool = LevelKit.Pool("IciclePool", icicleScript, 6);
		scene.LeftIciclePointsArr = points("LeftIciclePoint", 150, 300, 450);
		scene.RightIciclePointsArr = points("RightIciclePoint", 700, 850, 1000);
	}

	private static Collider trigger(string name, float x, float width)
	{
		return SceneKit.Box(SceneKit.Obj(name, null, x, 100, 0), width, 200, true, null, 0);
	}

	private static Transform[] points(string name, params float[] xs)
	{
		Transform[] arr = new Transform[xs.Length];
		for (int i = 0; i < xs.Length; i++)
		{
			arr[i] = SceneKit.Obj(name + (i + 1), null, xs[i], 420, 0).transform;
		}
		return arr;
	}

	// The Witch and Worm arenas sit around the origin: ground top at y = -250, the hero at x = -400, the camera
	// held at (0, 0) (CameraPosTr, which is also where the restrictions put it), the boss at x = 300.
	private static BoxCollider arena(int levelId, int storyLevelId, int musicId, float halfWidth, out Transform cameraTr)
	{
		GameSceneManager manager = LevelKit.Manager(levelId, storyLevelId, musicId, -568, 568, -320);
		LevelKit.Platform("Ground", 0, -300, 2 * halfWidth, 100);
		LevelKit.Block("LeftWall", -halfWidth - 50, 0, 100, 1400);
		LevelKit.Block("RightWall", halfWidth + 50, 0, 100, 1400);
		LevelKit.Hero(-400, -220);
		CameraController controller = LevelKit.GameCamera(manager, 0, 0);
		cameraTr = manager.GameCameraTransform;
		return controller.ViewAreaTr.GetComponent<BoxCollider>();
	}

	private static void witch()
	{
		Transform cameraTr;
		BoxCollider viewArea = arena(24, 22, 3, 750, out cameraTr);
		GameObject boss = SceneKit.Obj("Witch", null, 300, -150, 0);
		WitchScene scene = SceneKit.Obj("WitchScene", null, 0, 0, 0).AddComponent<WitchScene>();
		scene.MyWitchBoss = boss.AddComponent<WitchBoss>();
		scene.CameraSize = 500;
		scene.CameraTr = cameraTr;
		scene.CameraPosTr = SceneKit.Obj("WitchCameraPos", null, 0, 0, 0).transform;
		scene.ViewAreaCollider = viewArea;
	}

	private static void worm()
	{
		Transform cameraTr;
		BoxCollider viewArea = arena(36, 34, 4, 850, out cameraTr);
		GameObject boss = SceneKit.Obj("Worm", null, 300, -150, 0);
		WormScene scene = SceneKit.Obj("WormScene", null, 0, 0, 0).AddComponent<WormScene>();
		scene.MyWormBoss = boss.AddComponent<WormBoss>();
		scene.CameraSize = 550;
		scene.CameraTr = cameraTr;
		scene.CameraPosTr = SceneKit.Obj("WormCameraPos", null, 0, 0, 0).transform;
		scene.ViewAreaCollider = viewArea;
	}
}
