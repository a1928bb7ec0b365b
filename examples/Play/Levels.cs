/*
 * Builds the three playable levels from one shared layout, and holds LevelKit, the builders the
 * level scenes call. build creates the GameSceneManager first, then ground, walls, hero and
 * camera, then coins and one of each enemy type placed along x, then a bomb and an elevator. Each
 * LevelKit method creates one named object with its box and component, sets its tuning values and
 * returns the component. GameCamera writes the camera's transform into the manager, so the manager
 * must exist first. Pooled or spawned objects are turned into prefabs with Host.MakePrefab only
 * after their components are added.
 */
using UnityEngine;

// The normal levels "1", "2" and the bonus level "3": one layout. Ground top at y = 0 from x = 0 to 6000;
// the hero starts at x = 200 and the first view spans x 0..1136; holding Right meets coins, then enemies.
public static class Levels
{
	public static void Register()
	{
		// Each lambda passes its own level id; the three scenes get the same layout and differ
		// only in LevelId.
		Host.RegisterScene("1", () => build(1));
		Host.RegisterScene("2", () => build(2));
		Host.RegisterScene("3", () => build(3));
	}

	private static void build(int levelId)
	{
		// Story level 0 and music 1. The restrictions are x 0..6000 and y -200, matching the
		// ground's ends.
		GameSceneManager manager = LevelKit.Manager(levelId, 0, 1, 0, 6000, -200);
		// Centre x 3000 and width 6000 span x 0..6000; centre y -50 and height 100 put its top at
		// 0.
		LevelKit.Platform("Ground", 3000, -50, 6000, 100);
		// The ledge spans x 750..1050 with its top at 170; coins 6..8 at y 200 sit over it.
		LevelKit.Platform("Ledge", 900, 160, 300, 20);
		// The walls lie just outside the ground, at x -100..0 and 6000..6100.
		LevelKit.Block("LeftWall", -50, 400, 100, 1000);
		LevelKit.Block("RightWall", 6050, 400, 100, 1000);
		// The ceiling is a Block spanning x 2450..2750 and y 200..240, over the path just before
		// the frog at 2700.
		LevelKit.Block("Ceiling", 2600, 220, 300, 40);
		LevelKit.Hero(200, 30);
		LevelKit.GameCamera(manager, 568, 120);

		for (int i = 0; i < 5; i++)
		{
			// Coins 1..5 at x 400, 460, 520, 580 and 640, y 30; a 30-unit box there has its bottom
			// 15 above the ground.
			LevelKit.Coin("Coin" + (i + 1), 400 + 60 * i, 30);
		}
		for (int i = 0; i < 3; i++)
		{
			LevelKit.Coin("Coin" + (i + 6), 840 + 60 * i, 200);
		}

		// The arguments are x, width, height, speed and score. Enemy puts y at height / 2, so each
		// stands on the ground top at 0. List order sets each animation's index: here walk 0, die
		// 1.
		LevelKit.Enemy<NormalEnemy>("NormalEnemy", 1500, 50, 50, 80, 100, Anim("walk", 8, 10, true), Anim("die", 1, 1, true));
		LevelKit.Enemy<Hedgehog>("Hedgehog", 1900, 50, 40, 60, 100, Anim("calm", 6, 10, true), Anim("blade", 6, 10, true), Anim("die", 1, 1, true));
		// Same as the first hedgehog, but worth 150 (low score 75) and given a blade speed of 250.
		LevelKit.Enemy<Hedgehog>("BladeHedgehog", 2300, 50, 40, 60, 150, Anim("calm", 6, 10, true), Anim("blade", 6, 10, true), Anim("die", 1, 1, true)).BladeSpeed = 250;

		Frog frog = LevelKit.Enemy<Frog>("Frog", 2700, 50, 50, 120, 150, Anim("idle", 6, 10, true), Anim("jump", 4, 10, true), Anim("inflate", 6, 10, false), Anim("die", 1, 1, true));
		frog.JumpSpeed = 700;
		frog.MinWaitDuration = 1;
		frog.MaxWaitDuration = 2;
		frog.InflateDelay = 3;
		frog.MaxFallSpeed = -1000;

		// Speed is 0. The index fields below match the list: idle 0, readyCamera 1, flash 2,
		// readyIdle 3.
		Monkey monkey = LevelKit.Enemy<Monkey>("Monkey", 3100, 50, 60, 0, 150, Anim("idle", 10, 10, true), Anim("readyCamera", 5, 10, false), Anim("flash", 3, 10, false), Anim("readyIdle", 4, 10, false), Anim("die", 1, 1, true));
		monkey.ReadyCameraAnimIndex = 1;
		monkey.FlashAnimIndex = 2;
		monkey.ReadyIdleAnimIndex = 3;
		monkey.FlashScreenDuration = 0.5f;
		monkey.FlashScreenFadeSpeed = 2;
		monkey.FlashParticle = LevelKit.Particle("MonkeyFlash", monkey.transform, -30, 15);

		Penguin penguin = LevelKit.Enemy<Penguin>("Penguin", 3500, 50, 60, 80, 200, Anim("walk", 8, 10, true), Anim("readyToJump", 4, 10, false), Anim("jump", 2, 10, true), Anim("slide", 2, 10, true), Anim("brake", 2, 10, true), Anim("die", 1, 1, true));
		// The indices match the list: walk 0, readyToJump 1, slide 3, brake 4.
		penguin.WalkAnimIndex = 0;
		penguin.ReadyToJumpAnimIndex = 1;
		penguin.SlideAnimIndex = 3;
		penguin.BrakeAnimIndex = 4;
		penguin.SlideSpeed = 450;
		penguin.BrakeAcc = 800;
		penguin.MaxFallSpeed = -1000;
		penguin.JumpSpeed = new Vector2(150, 400);
		penguin.FallGroundDetectRayDistance = 100;
		penguin.SlideParticle = LevelKit.Particle("PenguinSlide", penguin.transform, 0, -30);

		// the fish sleeps above its spot until IEnableObject.SetEnable(true); it leaps from below the view
		GameObject fishParent = SceneKit.Obj("FishParent", null, 3900, 200, 0);
		// Built at x 0, y 20 and then moved. Reparenting it and zeroing its local position puts it
		// at the parent's (3900, 200).
		FishEnemy fish = LevelKit.Enemy<FishEnemy>("FishEnemy", 0, 40, 40, 1100, 150, Anim("jump", 4, 10, true), Anim("fall", 4, 10, true), Anim("bite", 4, 10, false), Anim("die", 1, 1, true));
		fish.transform.parent = fishParent.transform;
		fish.transform.localPosition = Vector3.zero;
		fish.ParentTransform = fishParent.transform;
		fish.RotateSpeed = 360;
		fish.Delay = 2;
		fish.FirstDelay = 0.5f;
		fish.G_ForFish = 1200;
		// The reseter is a 200 x 50 trigger at y -300, below the ground and straight under the
		// fish's spot.
		fish.Reseter = SceneKit.Obj("FishReseter", null, 3900, -300, 0).transform;
		SceneKit.Box(fish.Reseter.gameObject, 200, 50, true, "Reseter", 0);

		// A 40-tall box centred at y 25 has its bottom 5 above the ground top.
		LevelKit.Bomb("Bomb", 4300, 25);

		GameObject elevatorGo = SceneKit.Obj("Elevator", null, 5000, 100, 0);
		// On the same layer as the ground platforms, SceneKit.PlatformLayer, but tagged Elevator;
		// it is a solid box, not a trigger.
		SceneKit.Box(elevatorGo, 200, 20, false, "Elevator", SceneKit.PlatformLayer);
		Elevator elevator = elevatorGo.AddComponent<Elevator>();
		elevator.Speed = new Vector3(0, 80, 0);
		elevator.Distance = 300;
	}

	/// <summary>
	/// Forwards to SceneKit.Anim. The position of each Anim in a call's list is that animation's
	/// index.
	/// </summary>
	private static UVAnimation Anim(string name, int frames, float framerate, bool loop)
	{
		return SceneKit.Anim(name, frames, framerate, loop);
	}
}

// Builders shared by the level scenes (Levels, BossLevels).
internal static class LevelKit
{
	/// <summary>
	/// One object holds both LevelData and GameSceneManager, and the manager points at the data.
	/// The other builders take this manager, and GameCamera writes into it.
	/// </summary>
	public static GameSceneManager Manager(int levelId, int storyLevelId, int musicId, float left, float right, float down)
	{
		GameObject go = SceneKit.Obj("GameSceneManager", null, 0, 0, 0);
		LevelData data = go.AddComponent<LevelData>();
		data.BulletMaxCount = 10;
		data.MusicId = musicId;
		data.StoryLevelId = storyLevelId;
		GameSceneManager manager = go.AddComponent<GameSceneManager>();
		manager.LevelId = levelId;
		manager.LevelDataObject = data;
		manager.G = 2400;
		manager.ParticleLayerFront = -5;
		manager.ParticleLayerBack = 5;
		// Restriction values are passed in: levels 1..3 use 0, 6000 and -200; the Witch and Worm
		// arenas use -568, 568 and -320.
		manager.LeftRestrictValue = left;
		manager.RightRestrictValue = right;
		manager.DownRestrictValue = down;
		manager.Enemy_DieMaxHorizontalSpeed = 300;
		manager.Enemy_DieVerticalSpeed = 600;
		manager.LevelTrophyTime = 60;
		manager.LevelMaxTime = 180;
		manager.TimeScore = 10;
		manager.CoinsMoveAmount = 4;
		manager.CoinsMoveSpeed = 5;
		// The four particle systems are children at the manager's origin.
		manager.HitParticle = Particle("HitParticle", go.transform, 0, 0);
		manager.BombExplosionParticle = Particle("BombExplosionParticle", go.transform, 0, 0);
		manager.PickUpParticle = Particle("PickUpParticle", go.transform, 0, 0);
		manager.EnvironmentParticleGo = Particle("EnvironmentParticle", go.transform, 0, 0).gameObject;

		// The pop-up template is built in the scene; Pool then turns it into a prefab and keeps 5.
		GameObject popUp = SceneKit.Obj("ScorePopUp", null, 0, 0, 0);
		SceneKit.Text(popUp, "");
		ScorePopUp scorePopUp = popUp.AddComponent<ScorePopUp>();
		scorePopUp.Speed = 60;
		scorePopUp.Duration = 0.8f;
		scorePopUp.PositionZ = -5;
		manager.ScorePopUpPool = Pool("ScorePopUpPool", scorePopUp, 5);
		return manager;
	}

	public static BoxCollider Platform(string name, float x, float y, float width, float height)
	{
		return SceneKit.Box(SceneKit.Obj(name, null, x, y, 0), width, height, false, "Platform", SceneKit.PlatformLayer);
	}

	public static BoxCollider Block(string name, float x, float y, float width, float height)
	{
		return SceneKit.Box(SceneKit.Obj(name, null, x, y, 0), width, height, false, "Block", SceneKit.BlockLayer);
	}

	public static ParticleSystem Particle(string name, Transform parent, float x, float y)
	{
		return SceneKit.Obj(name, parent, x, y, 0).AddComponent<ParticleSystem>();
	}

	// a pool in the scene (not a prefab) whose element is the prefab holding the given Fish
	public static Pool Pool(string name, Fish element, int count)
	{
		// The element is made a prefab before the pool refers to it; the pool object itself stays
		// in the scene.
		Host.MakePrefab(element.gameObject);
		Pool pool = SceneKit.Obj(name, null, 0, 0, 0).AddComponent<Pool>();
		pool.ElementPrefab = element;
		pool.Count = count;
		return pool;
	}

	// the hero: 40 x 60, its feet put on the platform below (x, y)
	public static MainCharacter Hero(float x, float y)
	{
		// The box is 40 x 60 and not a trigger; y = 30 puts its bottom on a ground top at 0.
		GameObject go = SceneKit.Obj("Hero", null, x, y, 0);
		SceneKit.Box(go, 40, 60, false, "MainCharacter", 0);
		MainCharacter hero = go.AddComponent<MainCharacter>();
		hero.Acc = 1500;
		hero.Friction = 2000;
		hero.BrakeAcc = 3000;
		hero.MaxHorizontalSpeed = 400;
		hero.JumpSpeed = 900;
		hero.JumpDecreaseRate = 2;
		hero.MaxFallSpeed = -1200;
		hero.OverAllSmoothnessRate = 0.9f;
		hero.StartZ = 0;
		hero.MinHorizontalOverlapToHit = 10;
		hero.GunHorizontalOffset = 40;
		hero.WalkGunVerticalOffset = 5;
		hero.NonWalkGunVerticalOffset = 10;
		hero.GodModeDuration = 8;
		hero.GodModeAudioDecreaseDuration = 2;
		hero.HurtDuration = 1.5f;
		hero.HurtJumpSpeed = new Vector2(300, 600);
		hero.MinSpeedToPlayFallParicle = -600;
		hero.MinSpeedToPlayRunDustParicle = 100;
		hero.MaxPlatformToCheck = 10;

		CharacterAnimController anim = go.AddComponent<CharacterAnimController>();
		anim.WalkFpsRatio = 0.05f;
		anim.WalkFpsMin = 8;
		anim.WaitTime = 5;
		anim.BlinkDuration = 0.1f;
		anim.HurtFadeValue = 0.3f;
		anim.DoubleJumpRotateSpeed = 720;
		anim.GunShowDuration = 1;
		anim.GodModeColorChangeDelay = 0.1f;
		// These index the sprite list below, counting from idle at 0: 1 walk, 2 walk-gun, 11
		// waitFirstPart.
		anim.WalkAnimIndex = 1;
		anim.GunWalkAnimIndex = 2;
		anim.WaitFirstPartAnimIndex = 11;
		anim.MySprite = SceneKit.Sprite(SceneKit.Obj("HeroSprite", go.transform, 0, 0, 0), 64, 64,
			SceneKit.Anim("idle", 8, 10, true), SceneKit.Anim("walk", 16, 20, true), SceneKit.Anim("walk-gun", 16, 20, true),
			SceneKit.Anim("brake", 2, 10, true), SceneKit.Anim("jump", 2, 10, true), SceneKit.Anim("jump-gun", 2, 10, true),
			SceneKit.Anim("fall", 2, 10, true), SceneKit.Anim("fall-gun", 2, 10, true), SceneKit.Anim("double-jump", 2, 10, true),
			SceneKit.Anim("hurt", 2, 10, true), SceneKit.Anim("idle-gun", 8, 10, true), SceneKit.Anim("waitFirstPart", 10, 10, false),
			SceneKit.Anim("waitSecondPart", 10, 10, true));

		// CloseArea is a 500 x 300 trigger centred on the hero; as a child, it moves with it.
		GameObject closeArea = SceneKit.Obj("CloseArea", go.transform, 0, 0, 0);
		SceneKit.Box(closeArea, 500, 300, true, "CloseArea", 0);
		hero.CloseAreaTr = closeArea.transform;
		hero.RunDustParticle = Particle("RunDust", go.transform, 0, -30);

		// Built without a parent and made a prefab, so it is a template rather than a child of the
		// hero.
		ParticleSystem jumpFall = Particle("JumpFallParticle", null, 0, 0);
		Host.MakePrefab(jumpFall.gameObject);
		hero.JumpFallParticlePrefab = jumpFall;

		// the gun's bullet: an obstacle for enemies; its ObstacleHitObject is off (IsActive false) so it never hurts the hero
		GameObject wallnut = SceneKit.Obj("Wallnut", null, 0, 0, 0);
		SceneKit.Box(wallnut, 20, 20, true, "Obstacle", 0);
		wallnut.AddComponent<ParticleSystem>();
		ObstacleHitObject hit = wallnut.AddComponent<ObstacleHitObject>();
		// The FireBall type, the same type the bomb's explosion uses.
		hit.MyType = ObstackleType.FireBall;
		hit.enabled = false;
		DragonFireBall fireBall = wallnut.AddComponent<DragonFireBall>();
		fireBall.BounceSpeed = 500;
		fireBall.MaxFallSpeed = -900;
		fireBall.FadeOutSpeed = 0.6f;
		fireBall.Speed = new Vector2(600, 300);
		// The bullet becomes a prefab first, then the pool that uses it. Unlike LevelKit.Pool, the
		// pool object here is made a prefab too and handed to the hero as WallnutPoolPrefab.
		Host.MakePrefab(wallnut);
		Pool pool = SceneKit.Obj("WallnutPool", null, 0, 0, 0).AddComponent<Pool>();
		pool.ElementPrefab = fireBall;
		pool.Count = 3;
		Host.MakePrefab(pool.gameObject);
		hero.WallnutPoolPrefab = pool;
		return hero;
	}

	// the main camera at (x, y); CameraController sits on a child (it deactivates its own object in Awake,
	// while Camera.main must stay found), holding the ViewArea (the view's size) and the bigger FarArea
	public static CameraController GameCamera(GameSceneManager manager, float x, float y)
	{
		// The camera sits at z -10. The controller child is at local z 10, so it and its areas lie
		// at world z 0, with the level colliders.
		GameObject cameraGo = SceneKit.Obj("MainCamera", null, x, y, -10);
		SceneKit.OrthoCamera(cameraGo, 320, "MainCamera");
		manager.GameCameraTransform = cameraGo.transform;
		GameObject go = SceneKit.Obj("CameraController", cameraGo.transform, 0, 0, 10);
		CameraController controller = go.AddComponent<CameraController>();
		controller.FollowSpeedRate = new Vector2(6, 6);
		controller.HorizontalPreviewRate = 0.4f;
		controller.MinHorizontalSpeedToReview = 100;
		controller.VerticalOffset = -90;
		GameObject viewArea = SceneKit.Obj("ViewArea", go.transform, 0, 0, 0);
		// 1136 x 640: the ortho size 320 gives a view 640 units tall, and 1136 is its width for a
		// 1136 x 640 screen.
		SceneKit.Box(viewArea, 1136, 640, true, "ViewArea", 0);
		controller.ViewAreaTr = viewArea.transform;
		// FarArea is 2600 x 1400, more than twice the view each way, around the same centre.
		SceneKit.Box(SceneKit.Obj("FarArea", go.transform, 0, 0, 0), 2600, 1400, true, "FarArea", 0);
		return controller;
	}

	public static Coin Coin(string name, float x, float y)
	{
		GameObject go = SceneKit.Obj(name, null, x, y, 0);
		// A 30 x 30 trigger with no tag.
		SceneKit.Box(go, 30, 30, true, null, 0);
		SceneKit.Sprite(go, 30, 30, SceneKit.Anim("spin", 8, 12, true));
		Coin coin = go.AddComponent<Coin>();
		coin.Score = 10;
		coin.PickUpColor = new Color(1, 0.92f, 0.016f, 1);
		return coin;
	}

	// an enemy (width x height) standing on the ground (y = height / 2), tagged Enemy with a trigger box
	public static T Enemy<T>(string name, float x, float size, float height, float speed, int score, params UVAnimation[] animations) where T : Enemy
	{
		// y = height / 2: a Hedgehog of height 60 is centred at 30, with its bottom at 0.
		GameObject go = SceneKit.Obj(name, null, x, height / 2, 0);
		SceneKit.Box(go, size, height, true, "Enemy", 0);
		SceneKit.Sprite(go, size, height, animations);
		T enemy = go.AddComponent<T>();
		enemy.Speed = speed;
		enemy.Score = score;
		// Integer division: 100 gives 50 and 150 gives 75; an odd score rounds down.
		enemy.LowScore = score / 2;
		return enemy;
	}

	// a bomb resting just above the ground; its explosion is an obstacle (hurts the hero, kills enemies)
	public static Bomb Bomb(string name, float x, float y)
	{
		GameObject go = SceneKit.Obj(name, null, x, y, 0);
		// A solid box, unlike the explosion child, which is a trigger.
		SceneKit.Box(go, 40, 40, false, null, 0);
		Bomb bomb = go.AddComponent<Bomb>();
		bomb.ExplodeDelay = 2;
		bomb.ExplodeDuration = 0.5f;
		bomb.SleepValue = 100;
		bomb.DragRatio = 0.5f;
		bomb.CollideDecRatio = -0.4f;
		bomb.ShakeAmount = 10;
		bomb.ShakeDuration = 0.5f;
		bomb.MaxFallSpeed = -1000;
		GameObject sprite = SceneKit.Obj(name + "Sprite", go.transform, 0, 0, 0);
		bomb.SpriteTransform = sprite.transform;
		bomb.SparkParticle = Particle(name + "Spark", go.transform, 10, 20);
		GameObject explosion = SceneKit.Obj(name + "Explosion", go.transform, 0, 0, 0);
		// A 240 x 240 trigger centred on the bomb, six times the bomb's 40-unit box each way.
		SceneKit.Box(explosion, 240, 240, true, "Obstacle", 0);
		explosion.AddComponent<ObstacleHitObject>().MyType = ObstackleType.FireBall;
		bomb.BombExplosion = explosion;
		return bomb;
	}
}
