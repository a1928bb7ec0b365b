/*
 * Builds the main menu scene and three plain background scenes in code. Build makes the camera and
 * the MainMenu component first, then each menu as a group parked at y = -1000. Each group gets a
 * MoveToFade whose fade-in data moves it to its place and whose fade-out data sends it back; the
 * objects MainMenu needs are stored in its fields as they are made. Buttons carry two ids through
 * SceneKit.Ui, and helpers make move, rotate and scale data with one shared duration. Build reads
 * LocalizeManager.Instance and MainManager.Instance, so the boot managers must exist when it runs.
 */
using UnityEngine;

// The main menu: a camera, the MainMenu script, and the menus as groups that their fade groups move from
// below the screen into view and back. The back scenes are loaded additively under it.
public static class MainMenuScene
{
	/// <summary>
	/// The parking height, well below the view's bottom edge at -320 (ortho size 320 around y 0).
	/// </summary>
	const float Hidden = -1000;
	/// <summary>
	/// The duration of every move, rotation and scale made here.
	/// </summary>
	const float FadeTime = 0.3f;
	/// <summary>
	/// Spacing between level icons in a chapter's picker.
	/// </summary>
	const float IconStep = 300;
	const float ChapterStep = 600;

	public static void Register()
	{
		Host.RegisterScene("MainMenu", Build);
		foreach (string name in new string[] { "Jungle", "Ice", "Cave" })
		{
			// Copied into a local so each lambda keeps its own scene name.
			string backName = name;
			Host.RegisterScene(backName, () => BuildBackScene(backName));
		}
	}

	// MainManager keeps the back scene's root, found by the scene's name.
	static void BuildBackScene(string name)
	{
		GameObject root = new GameObject(name);
		// The root is named after the scene. Its single back sprite is 1136 x 640 at z 100, behind
		// the menu groups at z 0.
		SceneKit.Sprite(SceneKit.Obj(name + "Back", root.transform, 0, 0, 100), 1136, 640);
	}

	static void Build()
	{
		GameObject cam = SceneKit.Obj("Main Camera", null, 0, 0, -500);
		SceneKit.OrthoCamera(cam, 320, "MainCamera");

		MainMenu menu = new GameObject("MainMenu").AddComponent<MainMenu>();
		menu.MainMenuCamera = cam;
		menu.PerspectiveCamera = SceneKit.Obj("PerspectiveCamera", null, 0, 0, -600).transform;
		menu.PerspectiveCameraSpeed = 20;
		menu.BackgroundEnd = 300;

		// main menu
		Transform main = Group("MainMenuGroup", 0, 0, FadeGroups.mainMenuIn, FadeGroups.mainMenuOut);
		// Main menu ids: Play 10/0, Language 10/1, Quit 10/2, FullVersion 10/3, Restore 10/4,
		// GunMenu 10/5; the other buttons use ids of their own.
		Button("Play", main, 0, 0, 10, 0, 240, 120);
		UI_Button language = Button("Language", main, 0, 250, 10, 1, 90, 90);
		int languages = LocalizeManager.Instance.LanguagesArr.Length;
		menu.LangugeSelectorSpr = language.GetComponent<PackedSprite>();
		// One frame per language, at one frame per second and not looping; with the two languages
		// from Boot the selector has frames 0 and 1.
		menu.LangugeSelectorSpr.animations = new UVAnimation[] { SceneKit.Anim("languages", languages, 1, false) };
		// Handle wraps the button in a MoveToFade with no moves, which MainMenu keeps.
		menu.ExitBtn = Handle(Button("Quit", main, 500, 250, 10, 2, 90, 90));
		menu.FullVersionMenuBtn = Handle(Button("FullVersion", main, -300, -250, 10, 3, 120, 80));
		menu.RestorePurchasesBtn = Handle(Button("Restore", main, -150, -250, 10, 4, 120, 80));
		menu.AppStoreBtn = Handle(Button("AppStore", main, 150, -250, 23, 0, 120, 80));
		menu.GunMenuBtn = Handle(Button("GunMenu", main, 300, -250, 10, 5, 120, 80));
		Button("Options", main, -500, -250, 13, 0, 90, 90);
		UI_Button social = Button("Social", main, 500, -250, 15, 0, 90, 90);
		RotateByFade socialFade = social.gameObject.AddComponent<RotateByFade>();
		// The social button turns by 90 when the social menu opens and by -90 when it closes.
		socialFade.RotateByDataArr = new RotateByData[] { RotateBy(FadeGroups.socialMenuIn, 90), RotateBy(FadeGroups.socialMenuOut, -90) };
		menu.SocialBtnFade = socialFade;

		// options: they open upwards over their button
		Transform opt = Group("OptionsGroup", -500, -250, FadeGroups.optionsMenuIn, FadeGroups.optionsMenuOut);
		// Options buttons stack upwards from the group at y 100, 190, 280, 370 and 460 (step 90).
		menu.OptionsBack = ScaleBack("OptionsBack", opt, 280, FadeGroups.optionsMenuIn, FadeGroups.optionsMenuOut);
		menu.ControlsEditorBtn = Button("ControlEditor", opt, 0, 100, 14, 0, 80, 80).gameObject;
		UI_Button sound = Button("Sound", opt, 0, 190, 14, 1, 80, 80);
		menu.EffectsCross = sound.RelatedObject = Icon("EffectsCross", sound.transform, 0, 0, 80, 80).gameObject;
		UI_Button music = Button("Music", opt, 0, 280, 14, 2, 80, 80);
		menu.MusicCross = music.RelatedObject = Icon("MusicCross", music.transform, 0, 0, 80, 80).gameObject;
		Button("Credits", opt, 0, 370, 14, 3, 80, 80);
		menu.FullscreenToggleBtn = Button("FullScreen", opt, 0, 460, 14, 4, 80, 80).gameObject;

		// social: they open upwards over their button
		Transform soc = Group("SocialGroup", 500, -250, FadeGroups.socialMenuIn, FadeGroups.socialMenuOut);
		menu.SocialBack = ScaleBack("SocialBack", soc, 235, FadeGroups.socialMenuIn, FadeGroups.socialMenuOut);
		Button("Facebook", soc, 0, 100, 16, 0, 80, 80);
		menu.LeaderboardBtn = Button("Leaderboard", soc, 0, 190, 16, 1, 80, 80).gameObject;
		menu.AchievementBtn = Button("Achievements", soc, 0, 280, 16, 2, 80, 80).gameObject;
		Button("MoreGames", soc, 0, 370, 16, 3, 80, 80);

		// credits: the texts scroll up through the view from below it
		Transform credits = Group("CreditsGroup", 0, 0, FadeGroups.CreditsIn, FadeGroups.CreditsOut);
		Button("CloseCredits", credits, 500, 250, 31, 0, 90, 90);
		// The credits parent is not in the group, so the group's move does not carry it. From y
		// -400 to 400 it is 800 units, 8 s at 100 units per second.
		menu.CreditsParent = SceneKit.Obj("CreditsTexts", null, 0, -400, 0).transform;
		menu.CreditsScrollSpeed = 100;
		menu.CreditsEndY = 400;
		// The text comes first, then its shadow, one unit behind it and offset by (3, -3).
		menu.CreditsRendererArr = new Renderer[] { CreditsText("CreditsText", menu.CreditsParent, 0), CreditsText("CreditsShadow", menu.CreditsParent, 1) };

		// control editor: the slider, reset and back, and the four control buttons where MainManager keeps them
		Transform editor = Group("ControlEditorGroup", 0, 0, FadeGroups.controlEditorIn, FadeGroups.controlEditorOut);
		// A 340 x 60 sprite with UI id 22. The 30-wide knob moves between local x -150 and 150, a
		// 300 span inside the bar.
		UI_Slider slider = SceneKit.Ui<UI_Slider>(Icon("AlphaSlider", editor, 0, 150, 340, 60).gameObject, 22, 0, 340, 60);
		slider.Knob = Icon("AlphaKnob", slider.transform, 0, 0, 30, 60);
		slider.MinX = -150;
		slider.MaxX = 150;
		menu.ControlsVisibilitySlider = slider;
		Button("ResetControls", editor, 0, 0, 18, 0, 160, 80);
		Button("BackControls", editor, 500, 250, 17, 0, 90, 90);
		string[] controls = { "ControlLeft", "ControlRight", "ControlJump", "ControlShoot" };
		menu.ControlButtonsArr = new MoveToFade[controls.Length];
		menu.ControlButtonsSprArr = new PackedSprite[controls.Length];
		for (int i = 0; i < controls.Length; i++)
		{
			// Created at the root, not in the editor group, so each button moves only by its own
			// MoveToFade.
			UI_Button control = Button(controls[i], null, 0, Hidden, 19, 0, 140, 140);
			// Read at build time: MainManager's array must already hold four positions in the
			// Left, Right, Jump, Shoot order of controls.
			Vector3 pos = MainManager.Instance.ButtonPositionsArr[i];
			menu.ControlButtonsArr[i] = Mover(control.gameObject, MoveTo(FadeGroups.controlEditorIn, pos.x, pos.y), MoveTo(FadeGroups.controlEditorOut, 0, Hidden));
			// The look icon is the button's RelatedObject, and its sprite goes into
			// ControlButtonsSprArr.
			Transform look = Icon(controls[i] + "Look", control.transform, 0, 0, 140, 140);
			control.RelatedObject = look.gameObject;
			menu.ControlButtonsSprArr[i] = look.GetComponent<PackedSprite>();
		}

		// chapter picker: drag it across, release to open the chapter in focus
		Transform chapterMenu = Group("ChapterMenuGroup", 0, 0, FadeGroups.chapterMenuIn, FadeGroups.chapterMenuOut);
		Button("BackChapters", chapterMenu, -500, 250, 11, 0, 90, 90);
		// Chapter items sit at x 0, 600 and 1200 inside a 600 x 400 scroller with UI id 12.
		ItemScroller chapters = SceneKit.Ui<ItemScroller>(SceneKit.Obj("Chapters", chapterMenu, 0, 0, 0), 12, 0, 600, 400);
		chapters.ItemsArr = new Transform[3];
		for (int i = 0; i < 3; i++)
		{
			chapters.ItemsArr[i] = Icon("Chapter" + (i + 1), chapters.transform, ChapterStep * i, 0, 500, 360);
		}
		menu.ChaptersItemScroller = chapters;
		menu.ChapterTwoLock = Icon("ChapterTwoLock", chapters.ItemsArr[1], 0, 0, 100, 100).gameObject;
		menu.ChapterThreeLock = Icon("ChapterThreeLock", chapters.ItemsArr[2], 0, 0, 100, 100).gameObject;
		menu.ChapterTwoTitle = Icon("ChapterTwoTitle", chapters.ItemsArr[1], 0, 150, 300, 50).gameObject;
		menu.ChapterThreeTitle = Icon("ChapterThreeTitle", chapters.ItemsArr[2], 0, 150, 300, 50).gameObject;
		// The titles start inactive; the locks are left active.
		menu.ChapterTwoTitle.active = false;
		menu.ChapterThreeTitle.active = false;

		// level pickers, one per chapter: a tap loads the level in focus or tells why not
		FadeGroups[] chapterIn = { FadeGroups.chapter1In, FadeGroups.chapter2In, FadeGroups.chapter3In };
		FadeGroups[] chapterOut = { FadeGroups.chapter1Out, FadeGroups.chapter2Out, FadeGroups.chapter3Out };
		menu.ChapterItemsArr = new ItemScroller[3];
		menu.ChaptersEffectArr = new Effect[3];
		for (int c = 0; c < 3; c++)
		{
			Transform chapter = Group("Chapter" + (c + 1) + "Group", 0, 0, chapterIn[c], chapterOut[c]);
			Button("BackChapter" + (c + 1), chapter, -500, 250, 21, c + 1, 90, 90);
			ItemScroller levels = SceneKit.Ui<ItemScroller>(SceneKit.Obj("Chapter" + (c + 1) + "Levels", chapter, 0, 0, 0), 20, 0, 300, 160);
			levels.ItemsArr = new Transform[12];
			for (int j = 0; j < 12; j++)
			{
				// Level ids run 1..36, chapter c holding c*12+1 to c*12+12. For example, c = 1 and
				// j = 11 give 24, a boss level; icons sit 300 apart.
				int id = c * 12 + j + 1;
				Transform icon = Icon("Level" + id, levels.transform, IconStep * j, 0, 200, 140);
				LevelIcon levelIcon = icon.gameObject.AddComponent<LevelIcon>();
				levelIcon.LevelId = id;
				levelIcon.LevelName = id.ToString();
				levelIcon.MyEffect = icon.gameObject.AddComponent<Effect>();
				levelIcon.MyEffect.MySprite = icon.GetComponent<PackedSprite>();
				// The lock is a 60 x 60 child of the level icon.
				levelIcon.MyRef.LockIcon = Icon("Lock" + id, icon, 0, 0, 60, 60).gameObject;
				levels.ItemsArr[j] = icon;
			}
			menu.ChapterItemsArr[c] = levels;
			// The chapter picker's item for the same chapter gets the Effect, over its own sprite.
			menu.ChaptersEffectArr[c] = chapters.ItemsArr[c].gameObject.AddComponent<Effect>();
			menu.ChaptersEffectArr[c].MySprite = chapters.ItemsArr[c].GetComponent<PackedSprite>();
		}
		// The selector and unlock buttons answer all six chapter fade groups, so they come in with
		// any chapter's level picker and leave with it.
		MoveToData[] selectorMoves = ChapterMoves(chapterIn, chapterOut, 500, -250);
		menu.FullVersionSelectorBtn = Mover(Button("FullVersionSelector", null, 500, Hidden, 32, 0, 120, 80).gameObject, selectorMoves);
		menu.UnlockAllLevelsBtn = Mover(Button("UnlockAllLevels", null, 350, Hidden, 30, 0, 120, 80).gameObject, ChapterMoves(chapterIn, chapterOut, 350, -250));
		// MainMenu hangs the video-ad button under the first locked level's icon
		UI_Button videoAd = Button("VideoAd", null, 0, Hidden, 33, 0, 100, 50);
		menu.VideoAdBtnTr = videoAd.transform;
		menu.MainMenuAdVideoBtn = Handle(videoAd);

		// the messages and menus MainMenu opens on its own
		Transform howUnlock = Group("HowUnlockLevelGroup", 0, 0, FadeGroups.howUnlockLevelIn, FadeGroups.howUnlockLevelOut);
		menu.LevelUnlockText = SceneKit.Text(SceneKit.Obj("LevelUnlockText", howUnlock, 0, 200, -1), "");
		// Each shadow text is offset by (3, -3) and one unit behind its text.
		menu.ShadowLevelUnlockText = SceneKit.Text(SceneKit.Obj("ShadowLevelUnlockText", howUnlock, 3, 197, 0), "");
		Transform unlocked = Group("ItemUnlockedGroup", 0, 0, FadeGroups.itemUnlockedIn, FadeGroups.itemUnlockedOut);
		menu.UnlockTextL1 = SceneKit.Text(SceneKit.Obj("UnlockTextL1", unlocked, 0, 60, -1), "");
		menu.ShadowUnlockTextL1 = SceneKit.Text(SceneKit.Obj("ShadowUnlockTextL1", unlocked, 3, 57, 0), "");
		menu.UnlockTextL2 = SceneKit.Text(SceneKit.Obj("UnlockTextL2", unlocked, 0, 0, -1), "");
		menu.ShadowUnlockTextL2 = SceneKit.Text(SceneKit.Obj("ShadowUnlockTextL2", unlocked, 3, -3, 0), "");
		Button("ItemUnlockedOk", unlocked, 0, -150, 29, 0, 120, 80);
		Transform gun = Group("GunMenuGroup", 0, 0, FadeGroups.gunMenuIn, FadeGroups.gunMenuOut);
		menu.BuyGunBtn = Handle(Button("BuyGun", gun, -150, -150, 25, 0, 120, 80));
		Button("CloseGun", gun, 500, 250, 25, 1, 90, 90);
		// Besides the group's move, the Rate button has its own move on restoreGunOut, to y =
		// Hidden * 2 = -2000.
		Mover(Button("Rate", gun, 150, -150, 24, 0, 120, 80).gameObject, MoveTo(FadeGroups.restoreGunOut, 150, Hidden * 2));
		Transform rate = Group("RateMenuGroup", 0, 0, FadeGroups.rateMenuIn, FadeGroups.rateMenuOut);
		Button("RateYes", rate, -150, -150, 27, 0, 120, 80);
		Button("RateNo", rate, 150, -150, 27, 1, 120, 80);
		Transform purchase = Group("PurchaseMenuGroup", 0, 0, FadeGroups.purchaseMenuIn, FadeGroups.purchaseMenuOut);
		Button("PurchaseFull", purchase, -150, -150, 28, 0, 120, 80);
		Button("PurchaseBack", purchase, 150, -150, 28, 1, 120, 80);
	}

	// a group waiting below the screen; its fade groups move it to (x, y) and back
	static Transform Group(string name, float x, float y, FadeGroups fadeIn, FadeGroups fadeOut)
	{
		// Starts at (x, Hidden), so only y changes: in to y, out to Hidden.
		GameObject go = SceneKit.Obj(name, null, x, Hidden, 0);
		Mover(go, MoveTo(fadeIn, x, y), MoveTo(fadeOut, x, Hidden));
		return go.transform;
	}

	static MoveToFade Mover(GameObject go, params MoveToData[] moves)
	{
		MoveToFade fade = go.AddComponent<MoveToFade>();
		fade.MoveToDataArr = moves;
		return fade;
	}

	// a fade component that moves nothing: MainMenu only shows or hides the object through it
	static MoveToFade Handle(Component component)
	{
		// With no moves given, params yields an empty MoveToDataArr.
		return Mover(component.gameObject);
	}

	static MoveToData MoveTo(FadeGroups group, float x, float y)
	{
		MoveToData data = new MoveToData();
		data.MyFadeGroup = group;
		data.EndPosition = new Vector3(x, y, 0);
		data.Duration = FadeTime;
		return data;
	}

	static MoveToData[] ChapterMoves(FadeGroups[] chapterIn, FadeGroups[] chapterOut, float x, float y)
	{
		// Pairs: index 2c is chapter c's in move and 2c + 1 its out move, giving 6 entries for the
		// three chapters.
		MoveToData[] moves = new MoveToData[6];
		for (int c = 0; c < 3; c++)
		{
			moves[2 * c] = MoveTo(chapterIn[c], x, y);
			moves[2 * c + 1] = MoveTo(chapterOut[c], x, Hidden);
		}
		return moves;
	}

	static RotateByData RotateBy(FadeGroups group, float angle)
	{
		RotateByData data = new RotateByData();
		data.MyFadeGroup = group;
		data.Angle = angle;
		data.Duration = FadeTime;
		return data;
	}

	// the menu's back: a sprite that grows to its height when the menu opens
	static SpriteScaleToFade ScaleBack(string name, Transform parent, float height, FadeGroups fadeIn, FadeGroups fadeOut)
	{
		// Built at size 0 x 0, then set to local (0, height, 10), behind the buttons. Fading in
		// grows it to 100 x 2·height; for options (280) it is centred at 280 and 560 tall,
		// spanning 0..560 around the buttons at 100..460.
		Transform back = Icon(name, parent, 0, height, 0, 0);
		back.localPosition = new Vector3(0, height, 10);
		SpriteScaleToFade fade = back.gameObject.AddComponent<SpriteScaleToFade>();
		fade.SpriteScaleToDataArr = new SpriteScaleToData[] { ScaleTo(fadeIn, 100, height * 2), ScaleTo(fadeOut, 0, 0) };
		return fade;
	}

	static SpriteScaleToData ScaleTo(FadeGroups group, float width, float height)
	{
		SpriteScaleToData data = new SpriteScaleToData();
		data.MyFadeGroup = group;
		data.EndSize = new Vector2(width, height);
		data.Duration = FadeTime;
		return data;
	}

	static Renderer CreditsText(string name, Transform parent, float z)
	{
		// z 0 gives the text at (0, 0, 0); z 1 gives the shadow at (3, -3, 1).
		GameObject go = SceneKit.Obj(name, parent, z * 3, -z * 3, z);
		SceneKit.Text(go, "Penguin Troop\n");
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material();
		return go.GetComponent<Renderer>();
	}

	static Transform Icon(string name, Transform parent, float x, float y, float width, float height)
	{
		GameObject go = SceneKit.Obj(name, parent, x, y, 0);
		SceneKit.Sprite(go, width, height);
		return go.transform;
	}

	static UI_Button Button(string name, Transform parent, float x, float y, int id, int secondId, float width, float height)
	{
		// The sprite and the UI area share one width and height.
		return SceneKit.Ui<UI_Button>(Icon(name, parent, x, y, width, height).gameObject, id, secondId, width, height);
	}
}
