/*
 * Builds the first scene in code. Each manager is created on its own object that also gets
 * DontDestroyObjects, and MainManager, SoundManager, LocalizeManager and LevelGUI are then filled
 * with their data. Build runs these steps in a fixed order. The static _buttonDefaults table is
 * shared: it places LevelGUI's control buttons and is copied into MainManager. The GUI is laid out
 * as children of LevelGUI's root, in pixels relative to it, through helpers that add a sprite and,
 * for buttons, a UI_Button with two ids. Menus are parked off screen and given MoveToFade data
 * that moves them in and back.
 */
using System.IO;
using UnityEngine;

// The first scene: the kept managers, each on its own object, and LevelGUI with its GUI camera and menus.
// The GUI is laid out in screen pixels around its camera (orthographic size 320), far above the levels.
public static class Boot
{
	/// <summary>
	/// The GUI root's height. The level scenes in this program build within about 1000 units of y =
	/// 0, so a size-320 camera at this height sees none of them.
	/// </summary>
	const float GuiY = 10000;
	/// <summary>
	/// Sizes the level tables to indexes 0..36, so a level id 1..36 indexes them directly and slot
	/// 0 is unused.
	/// </summary>
	const int LevelCount = 37;
	// Left, Right, Jump, Shoot: LevelGUI.ButtonsArr and MainMenu.ControlButtonsArr in this order, from the screen centre
	static readonly Vector3[] _buttonDefaults =
	{
		new Vector3(-480, -240, 0), new Vector3(-320, -240, 0), new Vector3(320, -240, 0), new Vector3(480, -240, 0)
	};

	/// <summary>
	/// Registers Build under the scene name "Boot"; nothing is built here.
	/// </summary>
	public static void Register()
	{
		Host.RegisterScene("Boot", Build);
	}

	/// <summary>
	/// MainMenuScene.Build later takes the language count from
	/// LocalizeManager.Instance.LanguagesArr and control positions from MainManager.Instance, and
	/// those managers get that data here.
	/// </summary>
	static void Build()
	{
		Kept<CoreManager>("CoreManager");
		Kept<WaitManager>("WaitManager");
		BuildMainManager(Kept<MainManager>("MainManager"));
		BuildSoundManager(Kept<SoundManager>("SoundManager"));
		Kept<SocialManager>("SocialManager");
		Kept<PurchaseManager>("PurchaseManager");
		Kept<PortalManager>("PortalManager");
		Kept<LocalizeManager>("LocalizeManager").LanguagesArr = new Language[] { LoadLanguage("English"), LoadLanguage("Spanish") };
		Kept<FadeManager>("FadeManager");
		Kept<InputManager>("InputManager");
		Kept<UI_Manager>("UI_Manager");
		Kept<AdManager>("AdManager");
		BuildLevelGUI(Kept<LevelGUI>("LevelGUI"));
	}

	/// <summary>
	/// Creates a named object, adds DontDestroyObjects first and then the requested component, and
	/// returns the component so the caller can fill it.
	/// </summary>
	static T Kept<T>(string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.AddComponent<DontDestroyObjects>();
		return go.AddComponent<T>();
	}

	// Level table: 3 bonus, 12/24/36 bosses. Won levels lead on one by one; the bonus leads to the chapter's boss
	// and each boss to the next (the start has no scenes 4..11, 13..23, 25..35); the demo ends with chapter 1.
	static void BuildMainManager(MainManager main)
	{
		// Every entry starts as the default LevelType value; only 3, 12, 24 and 36 are set.
		main.LevelTypesArr = new LevelType[LevelCount];
		main.LevelTypesArr[3] = LevelType.Bonus;
		main.LevelTypesArr[12] = main.LevelTypesArr[24] = main.LevelTypesArr[36] = LevelType.Boss;
		main.NextUnlockLevelsFullArr = new int[LevelCount];
		main.NextUnlockLevelsDemoArr = new int[LevelCount];
		// The loop covers 1..35, so entries 0 and 36 stay 0 and the last boss unlocks nothing.
		// Trace: 3 gives 12 (bonus to first boss); 12 gives 24 and 24 gives 36 (i % 12 == 0); 7
		// gives 8 and 11 gives 12.
		for (int i = 1; i < LevelCount - 1; i++)
		{
			main.NextUnlockLevelsFullArr[i] = i == 3 ? 12 : i % 12 == 0 ? i + 12 : i + 1;
			// The demo table copies only 1..11 and is 0 from 12 on. So 3 → 12 and 11 → 12 still
			// reach the chapter 1 boss, while 12 → 0.
			main.NextUnlockLevelsDemoArr[i] = i < 12 ? main.NextUnlockLevelsFullArr[i] : 0;
		}
		// Clone gives the free table its own int array, so a later change to one table leaves the
		// other as it is.
		main.NextUnlockLevelsFreeArr = (int[])main.NextUnlockLevelsFullArr.Clone();
		// Copied so that changes made through MainManager's array do not reach _buttonDefaults,
		// which BuildLevelGUI reads again.
		main.ButtonsPositionDefaultsArr = (Vector3[])_buttonDefaults.Clone();
		main.ControlDefaultAlpha = 0.5f;
	}

	// Blank clips: every sound id the scripts play (up to 70), the music ids, one ambience per back scene.
	static void BuildSoundManager(SoundManager sound)
	{
		// The array index is the sound id: 71 clips cover ids 0..70, each 0.5 s, that is 22050
		// samples.
		sound.SFXClipsArr = Clips("SFX", 71, 0.5f);
		sound.MusicClipsArr = Clips("Music", 8, 60);
		sound.SENClipsArr = Clips("SEN", 3, 30);
	}

	static AudioClip[] Clips(string name, int count, float seconds)
	{
		AudioClip[] clips = new AudioClip[count];
		for (int i = 0; i < count; i++)
		{
			// Length in samples is seconds × 44100 truncated to int (60 s → 2,646,000), one
			// channel at 44100 Hz, named like "SFX0" or "Music7".
			clips[i] = AudioClip.Create(name + i, (int)(seconds * 44100), 1, 44100, false, false);
		}
		return clips;
	}

	static Language LoadLanguage(string name)
	{
		// Reads the embedded resource "Languages/<name>.txt" from this assembly. The using
		// disposes the reader, and with it the stream, once the text is read.
		using (StreamReader reader = new StreamReader(typeof(Boot).Assembly.GetManifestResourceStream("Languages/" + name + ".txt")))
		{
			// The whole file becomes one TextAsset, named with the same name that was passed in.
			TextAsset text = new TextAsset(reader.ReadToEnd());
			text.name = name;
			Language language = new Language();
			language.MyText = text;
			language.Scale = 1;
			return language;
		}
	}

	static void BuildLevelGUI(LevelGUI gui)
	{
		Transform root = gui.transform;
		// The root is placed first; every child built below uses local coordinates, so all of them
		// follow it to y = 10000.
		root.position = new Vector3(0, GuiY, 0);
		// The camera sits at local z -1000, in front of the GUI. Size 320 gives a view 640 units
		// tall, the height of the 1136 x 640 flash and dark back sprites.
		gui.GuiCamera = SceneKit.OrthoCamera(SceneKit.Obj("GuiCamera", root, 0, 0, -1000), 320, null);
		gui.AlarmColor = Color.red;
		gui.FlashColor = Color.white;
		gui.GunBtnDisableColor = new Color(0.5f, 0.5f, 0.5f, 1);
		gui.CountDownColorsArr = new Color[] { Color.green, Color.yellow, Color.red };
		gui.AlarmTime = 5;
		gui.ItemsMoveDurationRatio = 0.001f;
		gui.NumberIncreaseRate = 1.5f;
		// Five slots, filled below one per trophy: 0 clock, 1 coin icon, 2 gold heart, 3 diamond,
		// 4 puzzle. The win menu's five trophy icons also number 0..4.
		gui.InGameTrophiesTrArr = new Transform[5];

		// The top row sits at y = 285, 35 under the view's top edge at 320.
		gui.ScoreDigitsArr = SceneKit.Digits(SceneKit.Obj("Score", root, -420, 285, 0).transform, "Score", 6, true);

		// coins: the icon is where the flying coins land (their pool sits on it)
		Transform coins = SceneKit.Obj("Coins", root, -300, 285, 0).transform;
		GameObject coinIcon = Icon("CoinIcon", coins, 0, 0, 0, 40);
		gui.InGameTrophiesTrArr[1] = coinIcon.transform;
		gui.CoinShineParticle = Particle("CoinShine", coinIcon.transform);
		GameObject coinPrefab = new GameObject("GuiMovingCoin");
		SceneKit.Sprite(coinPrefab, 30, 30);
		// The pool object is a child of the coin icon at local (0, 0, 0), so its position is the
		// icon's.
		Pool coinPool = SceneKit.Obj("GuiMovingCoins", coinIcon.transform, 0, 0, 0).AddComponent<Pool>();
		coinPool.ElementPrefab = coinPrefab.AddComponent<GuiMovingCoin>();
		coinPool.Count = 3;
		// The prefab is made only after its sprite and GuiMovingCoin are on it, so pooled copies
		// carry both.
		Host.MakePrefab(coinPrefab);
		gui.GuiMoveingCoinPool = coinPool;
		gui.CoinsCountDigitsArr = SceneKit.Digits(SceneKit.Obj("CoinsCount", coins, 90, 0, 0).transform, "CoinsCount", 3, true);
		gui.CoinTotalDigitsArr = SceneKit.Digits(SceneKit.Obj("CoinTotal", coins, 170, 0, 0).transform, "CoinTotal", 3, false);

		// clock: semicircles and needle count down to the trophy time, then to the level's max time
		GameObject clock = Icon("Clock", root, -40, 285, 0, 40);
		gui.InGameTrophiesTrArr[0] = clock.transform;
		gui.LeftSemicircle = Icon("LeftSemicircle", clock.transform, 0, 0, 0, 40).transform;
		gui.RightSemicircle = Icon("RightSemicircle", clock.transform, 0, 0, 2, 40).transform;
		gui.RotatingSemicircle = Icon("RotatingSemicircle", clock.transform, 0, 0, 1, 40).transform;
		gui.Needle = Icon("Needle", clock.transform, 0, 0, -1, 40).transform;
		gui.TimerNumbers = SceneKit.Obj("TimerNumbers", root, 80, 285, 0);
		gui.TimerDigitsArr = SceneKit.Digits(gui.TimerNumbers.transform, "Timer", 3, true);
		// Of the timer digits, the third is moved to x = -55; the colon at -35 lies between it and
		// the other two.
		gui.TimerDigitsArr[2].transform.localPosition = new Vector3(-55, 0, 0);
		gui.ColonSpr = SceneKit.Sprite(SceneKit.Obj("Colon", gui.TimerNumbers.transform, -35, 0, 0), 10, 30);
		gui.Infinity = Icon("Infinity", root, 50, 285, 0, 40);

		// diamond and puzzle: the colour icon over the black and white one, hidden until picked up
		gui.DiamondBW = Icon("DiamondBW", root, 150, 285, 0, 40);
		// The colour diamond sits at local z -1, nearer the GUI camera than its black and white
		// icon at 0; the puzzle below is built the same way.
		gui.InGameTrophiesTrArr[3] = Fx("Diamond", gui.DiamondBW.transform, 0, 0, -1, 40, 40).transform;
		gui.DiamondParticle = Particle("DiamondShine", gui.DiamondBW.transform);
		gui.PuzzleBW = Icon("PuzzleBW", root, 200, 285, 0, 40);
		gui.InGameTrophiesTrArr[4] = Fx("Puzzle", gui.PuzzleBW.transform, 0, 0, -1, 40, 40).transform;
		gui.PuzzleParticle = Particle("PuzzleShine", gui.PuzzleBW.transform);

		// hearts: a slot each, the heart over it; the gold heart over the last one
		gui.HeartsParent = SceneKit.Obj("Hearts", root, 280, 285, 0).transform;
		gui.HeartsGunLockPos = SceneKit.Obj("HeartsGunLockPos", root, 340, 285, 0).transform;
		gui.HeartsEffectsArr = new Effect[3];
		for (int i = 0; i < 3; i++)
		{
			// Slots at root x 280, 320 and 360 (40 apart).
			Transform slot = SceneKit.Obj("HeartSlot" + i, gui.HeartsParent, 40 * i, 0, 0).transform;
			gui.HeartsEffectsArr[i] = Fx("Heart" + i, slot, 0, 0, -1, 36, 36);
		}
		// The gold heart shares the last slot with Heart2, at z -2, in front of Heart2 at -1.
		gui.GoldHeartEffect = Fx("GoldHeart", gui.HeartsEffectsArr[2].transform.parent, 0, 0, -2, 36, 36);
		gui.InGameTrophiesTrArr[2] = gui.GoldHeartEffect.transform;
		gui.GoldHeartParticle = Particle("GoldHeartShine", gui.GoldHeartEffect.transform);

		gui.BulletParentGUI = SceneKit.Obj("Bullets", root, 530, 210, 0);
		gui.BulletCountDigitsArr = SceneKit.Digits(gui.BulletParentGUI.transform, "Bullet", 2, false);
		gui.BossLifeGUI = Icon("BossLife", root, 0, 230, 0, 20);
		gui.BossLifeBar = SceneKit.Sprite(SceneKit.Obj("BossLifeBar", gui.BossLifeGUI.transform, 0, 0, -1), 300, 20);
		// The coins group and the diamond and puzzle icons are the objects listed for boss levels.
		gui.BossDisableObjectsArr = new GameObject[] { coins.gameObject, gui.DiamondBW, gui.PuzzleBW };

		// Button ids: reset 5, pause 7, and the controls 1..4 (Left 1 to Shoot 4). Every menu
		// button uses 6, with its second id telling them apart.
		gui.ResetBtn = Button("ResetBtn", root, 450, 285, 0, 5, 0, 70, 70).collider;
		gui.PuaseBtn = Button("PauseBtn", root, 530, 285, 0, 7, 0, 70, 70).collider;

		// the four control buttons, where MainManager says
		Transform controls = SceneKit.Obj("Controls", root, 0, 0, 0).transform;
		string[] names = { "Left", "Right", "JumpBtn", "ShootBtn" };
		gui.ButtonsArr = new Transform[4];
		gui.ButtonsSprArr = new PackedSprite[4];
		gui.ControlButtonsArr = new Collider[4];
		for (int i = 0; i < 4; i++)
		{
			// Positions come from _buttonDefaults, in the same Left, Right, Jump, Shoot order as
			// names.
			UI_Button button = Button(names[i], controls, _buttonDefaults[i].x, _buttonDefaults[i].y, 0, i + 1, 0, 140, 140);
			gui.ButtonsArr[i] = button.transform;
			gui.ButtonsSprArr[i] = button.GetComponent<PackedSprite>();
			gui.ControlButtonsArr[i] = button.collider;
		}
		// ButtonsArr[3] is ShootBtn, so the gun button is the shoot button. Its back sprite sits
		// at local z 1, behind it.
		gui.GunBtn = gui.ButtonsArr[3].GetComponent<UI_Button>();
		gui.GunBtnBackSpr = SceneKit.Sprite(SceneKit.Obj("ShootBtnBack", gui.ButtonsArr[3], 0, 0, 1), 140, 140);

		gui.FlashSprite = SceneKit.Sprite(SceneKit.Obj("Flash", root, 0, 0, -50), 1136, 640);
		gui.DarkMenuBack = SceneKit.Obj("DarkMenuBack", root, 0, 0, -100);
		// The dark back starts fully transparent (alpha 0).
		SceneKit.Sprite(gui.DarkMenuBack, 1136, 640).color = new Color(0, 0, 0, 0);

		// pause menu: comes down from above
		gui.PauseMenu = Menu("PauseMenu", root, 0, 700, FadeGroups.pauseMenuIn, FadeGroups.pauseMenuOut);
		UI_Button sound = Button("PauseSound", gui.PauseMenu, -120, 60, 0, 6, 1, 120, 100);
		gui.EffectsCross = sound.RelatedObject = Icon("EffectsCross", sound.transform, 0, 0, -1, 100);
		UI_Button music = Button("PauseMusic", gui.PauseMenu, 120, 60, 0, 6, 2, 120, 100);
		gui.MusicCross = music.RelatedObject = Icon("MusicCross", music.transform, 0, 0, -1, 100);
		Button("Resume", gui.PauseMenu, -120, -80, 0, 6, 3, 120, 100);
		Button("PauseMainMenu", gui.PauseMenu, 120, -80, 0, 6, 4, 120, 100);

		// game over menu: comes up from below
		gui.GameOverMenu = Menu("GameOverMenu", root, 0, -700, FadeGroups.gameOverMenuIn, FadeGroups.gameOverMenuOut);
		Button("GameOverRestart", gui.GameOverMenu, 0, -80, 0, 6, 5, 120, 100);

		// win menu: comes in from the right; a tap on it, besides its buttons, skips the counting
		gui.WinMenu = Menu("WinScreen", root, 1300, 0, FadeGroups.winMenuIn, FadeGroups.winMenuOut);
		gui.WinMenuEffect = Fx("WinPanel", gui.WinMenu, 0, 0, 0, 900, 560);
		Transform panel = gui.WinMenuEffect.transform;
		// The skip button is as large as the panel and sits at z 20, behind the other win buttons
		// at z -10.
		Button("WinSkip", panel, 0, 0, 20, 6, 8, 900, 560);
		gui.WinMenuTrophiesBWArr = new GameObject[5];
		gui.WinMenuTrophiesColorEffectArr = new Effect[5];
		for (int i = 0; i < 5; i++)
		{
			// Trophy icons at panel x -240, -120, 0, 120 and 240.
			gui.WinMenuTrophiesBWArr[i] = Icon("TrophyBW" + i, panel, -240 + 120 * i, 170, 0, 80);
			gui.WinMenuTrophiesColorEffectArr[i] = Fx("Trophy" + i, gui.WinMenuTrophiesBWArr[i].transform, 0, 0, -1, 80, 80);
		}
		gui.WinMenuGameScoreDigitsArr = SceneKit.Digits(SceneKit.Obj("GameScore", panel, 100, 80, 0).transform, "GameScore", 6, false);
		gui.EndTimeDigitsArr = SceneKit.Digits(SceneKit.Obj("EndTime", panel, 100, 40, 0).transform, "EndTime", 5, false);
		gui.ScoreMultipleDigitsArr = SceneKit.Digits(SceneKit.Obj("Multiple", panel, 100, 0, 0).transform, "Multiple", 1, true);
		gui.TotalScoreDigitsArr = SceneKit.Digits(SceneKit.Obj("TotalScore", panel, 100, -40, 0).transform, "TotalScore", 7, false);
		gui.HighScoreDigitsArr = SceneKit.Digits(SceneKit.Obj("HighScore", panel, 100, -80, 0).transform, "HighScore", 7, false);
		gui.NewTimeEffect = Fx("NewTime", panel, 220, 40, -1, 80, 30);
		gui.NewScoreEffect = Fx("NewScore", panel, 220, -40, -1, 80, 30);
		Button("WinRestart", panel, -250, -200, -10, 6, 6, 120, 100);
		gui.WinMenuBtnObj = Button("WinMenu", panel, -80, -200, -10, 6, 7, 120, 100).gameObject;
		// WinNext and WinContinue are built at the same spot, (250, -200) on the panel.
		gui.WinNextBtnObj = Button("WinNext", panel, 250, -200, -10, 6, 9, 120, 100).gameObject;
		// 6/7 like the menu button: on to the unseen story, else to MainMenu with its unlock message (6/10, 6/11 only click)
		gui.WinContinueBtnObj = Button("WinContinue", panel, 250, -200, -10, 6, 7, 120, 100).gameObject;
	}

	/// <summary>
	/// A square sprite of the given side on a new child object.
	/// </summary>
	static GameObject Icon(string name, Transform parent, float x, float y, float z, float size)
	{
		GameObject go = SceneKit.Obj(name, parent, x, y, z);
		SceneKit.Sprite(go, size, size);
		return go;
	}

	static Effect Fx(string name, Transform parent, float x, float y, float z, float width, float height)
	{
		return SceneKit.SpriteEffect(SceneKit.Obj(name, parent, x, y, z), width, height);
	}

	static ParticleSystem Particle(string name, Transform parent)
	{
		// Particles sit at local z -2, in front of the icon they are attached to.
		return SceneKit.Obj(name, parent, 0, 0, -2).AddComponent<ParticleSystem>();
	}

	/// <summary>
	/// The sprite and the UI_Button get the same width and height; id and secondId are passed
	/// through to SceneKit.Ui.
	/// </summary>
	static UI_Button Button(string name, Transform parent, float x, float y, float z, int id, int secondId, float width, float height)
	{
		GameObject go = SceneKit.Obj(name, parent, x, y, z);
		SceneKit.Sprite(go, width, height);
		return SceneKit.Ui<UI_Button>(go, id, secondId, width, height);
	}

	// a menu off screen (local x, y) that its fade groups move onto the GUI camera and back
	static Transform Menu(string name, Transform root, float x, float y, FadeGroups fadeIn, FadeGroups fadeOut)
	{
		// Menus sit at local z -200, in front of the dark back (-100) and the flash (-50).
		GameObject go = SceneKit.Obj(name, root, x, y, -200);
		MoveToFade fade = go.AddComponent<MoveToFade>();
		// Both end points are taken from world positions. Fade in ends at the root, where the GUI
		// camera is centred in x and y. Fade out returns the menu to where it was made, e.g. 700
		// above the root for the pause menu.
		fade.MoveToDataArr = new MoveToData[] { MoveTo(fadeIn, root.position), MoveTo(fadeOut, go.transform.position) };
		return go.transform;
	}

	static MoveToData MoveTo(FadeGroups group, Vector3 endPosition)
	{
		// Every menu move here lasts 0.4.
		MoveToData data = new MoveToData();
		data.MyFadeGroup = group;
		data.EndPosition = endPosition;
		data.Duration = 0.4f;
		return data;
	}
}
