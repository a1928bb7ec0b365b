/*
 * Routes player input and menu clicks for the game and its menus. Update polls keyboard and
 * joystick while the key state is playing, and ReceiveMouseTouchEvent turns touches on UI objects
 * into the same MainCharacter flags or into menu actions. Both paths set PlayerStart on the first
 * movement, jump or shoot. SetKeyState switches the component on and off, so Update only runs
 * while input is accepted, and pause and resume go through it. Menu changes are FadeManager fade
 * groups, chained in coroutines when one fade must finish before the next begins.
 */
using UnityEngine;
using System.Collections;

public class UI_Manager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake by each instance, so the one that runs Awake last is the one Instance returns.
	/// </summary>
	private static UI_Manager _reference = null;
	public static UI_Manager Instance {
		get {
			return _reference;
		}
	}

	/// <summary>
	/// Tracks whether the options and social pop-ups are shown; closeOptionsAndSocialMenus reads
	/// these to choose which fades to play, and cases 14 and 16 ignore their buttons while the
	/// matching flag is false.
	/// </summary>
	private bool _isOptionsMenuOpen;
	private bool _isSocialMenuOpen;
	/// <summary>
	/// Pressed-state flags for keyboard and joystick input, compared with the current input in
	/// Update so a press or release is acted on once, not on every frame.
	/// </summary>
	private bool _leftPressed;
	private bool _rightPressed;
	private bool _jumpPressed;
	private bool _shootPressed;
	/// <summary>
	/// Set when the social menu's first button opens a URL, and cleared once the app loses focus or
	/// pauses and the achievement is reported.
	/// </summary>
	private bool _fbOpened;

	/// <summary>
	/// The control-editor button or slider being dragged; only one of each at a time, and while one
	/// is set, drags that start on other objects are ignored.
	/// </summary>
	private UI_Button _movingControlButton;
	private UI_Slider _movingSlider;
	/// <summary>
	/// Scratch transform and vector reused by the drag code in case 19.
	/// </summary>
	private Transform _tTr;
	private Transform _movingControlButtonTr;
	private Vector3 _tVector3;
	/// <summary>
	/// DateTime ticks taken when the rate page is opened, compared in onApplicationFocusOrPause to
	/// see how long the app was away.
	/// </summary>
	private long _rateOpenedTime;
	/// <summary>
	/// Repeat taps on the same locked level icon, reset whenever another locked level is tapped.
	/// </summary>
	private int _tapCount;
	
	private KeyStates _keyState = KeyStates.none;
	/// <summary>
	/// PlayerPrefs key under which the last language id is stored when leaving the main menu for
	/// the level selector.
	/// </summary>
	private string _prevLanguageString = "prevLanguage";
	/// <summary>
	/// Last locked level tapped; -1 matches no level, so the first tap always goes through the
	/// reset branch.
	/// </summary>
	private int _prevLevel = -1;

	private void Awake ()
	{
		_reference = this;
	}

	/// <summary>
	/// Subscribes to game state changes and starts disabled, so Update does nothing until
	/// SetKeyState gives a state other than none.
	/// </summary>
	private void Start ()
	{
		CoreManager.Instance.OnGameStateEvent += onGameState;
		enabled = false;
	}

	/// <summary>
	/// Unsubscribes the handler added in Start.
	/// </summary>
	private void OnDestroy()
	{
		CoreManager.Instance.OnGameStateEvent -= onGameState;
	}

	/// <summary>
	/// On game over, held inputs are cleared so the character does not keep moving or shooting
	/// while the game-over menu is up.
	/// </summary>
	private void onGameState(GameState state)
	{
		if (state == GameState.gameOver)
		{
			cancelKeys();
		}
	}

	/// <summary>
	/// Edge detection: each pressed flag records the previous frame's input, so a MainCharacter
	/// flag is written only when that input changes.
	/// </summary>
	private void Update()
	{
		switch(_keyState)
		{
		case KeyStates.none:
			break;
		case KeyStates.playing:
			// Left is on while the Left button is held or the joystick axis is negative, and goes
			// off only once both are released.
			if (!_leftPressed && (Input.GetButton("Left") || Input.GetAxisRaw("JoystickHorizontal") < 0))
			{
				if (!GameSceneManager.Instance.PlayerStart)
				{
					GameSceneManager.Instance.PlayerStart = true;
				}
				MainCharacter.Instance.Left = _leftPressed = true;
			}
			else if (_leftPressed && !Input.GetButton("Left") && Input.GetAxisRaw("JoystickHorizontal") >= 0)
			{
				MainCharacter.Instance.Left = _leftPressed = false;
			}
			// The first right press, if it also starts the run, sets NonStopAchievement; any later
			// release of right clears it, and pressing again does not set it back, because
			// PlayerStart is then already true.
			if (!_rightPressed && (Input.GetButton("Right") || Input.GetAxisRaw("JoystickHorizontal") > 0))
			{
				if (!GameSceneManager.Instance.PlayerStart)
				{
					GameSceneManager.Instance.NonStopAchievement = GameSceneManager.Instance.PlayerStart = true;
				}
				MainCharacter.Instance.Right = _rightPressed = true;
			}
			else if (_rightPressed && !Input.GetButton("Right") && Input.GetAxisRaw("JoystickHorizontal") <= 0)
			{
				MainCharacter.Instance.Right = _rightPressed = GameSceneManager.Instance.NonStopAchievement = false;
			}
			// Jump is true only on the frame the button goes down; on later frames while held,
			// Jump is false and JumpHold is true, so a jump is started once and then held.
			if (Input.GetButton("Jump"))
			{
				if (_jumpPressed)
				{
					MainCharacter.Instance.JumpHold = true;
					MainCharacter.Instance.Jump = false;
				}
				else
				{
					if (!GameSceneManager.Instance.PlayerStart)
					{
						GameSceneManager.Instance.PlayerStart = true;
					}
					MainCharacter.Instance.Jump = _jumpPressed = true;
				}
			}
			else if (_jumpPressed)
			{
				// Release clears both jump flags and the pressed flag together.
				MainCharacter.Instance.JumpHold = MainCharacter.Instance.Jump = _jumpPressed = false;
			}
			// Shoot input is read only when the gun is unlocked; like Jump, Shoot is true for one
			// frame per press.
			if (PurchaseManager.Instance.GunUnlocked)
			{
				if (Input.GetButton("Shoot"))
				{
					if (_shootPressed)
					{
						MainCharacter.Instance.Shoot = false;
					}
					else
					{
						if (!GameSceneManager.Instance.PlayerStart)
						{
							GameSceneManager.Instance.PlayerStart = true;
						}
						MainCharacter.Instance.Shoot = _shootPressed = true;
					}
				}
				else if (_shootPressed)
				{
					MainCharacter.Instance.Shoot = _shootPressed = false;
				}
			}
			// Escape pauses; pauseGame sets the key state to none, which disables this component,
			// so Update stops polling until resume.
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				pauseGame();
			}
			break;
		}
	}

	/// <summary>
	/// Clears every MainCharacter input flag, but only in the playing state; in none there is
	/// nothing held to clear.
	/// </summary>
	private void cancelKeys()
	{
		switch(_keyState)
		{
		case KeyStates.none:
			break;
		case KeyStates.playing:
			MainCharacter.Instance.Left = MainCharacter.Instance.Right = 
				MainCharacter.Instance.Jump = MainCharacter.Instance.JumpHold = MainCharacter.Instance.Shoot = false;
			break;
		}
	}

	/// <summary>
	/// Only the moves between none and another state do anything. From none it enables the
	/// component and stores the new state. Going to none clears held keys first, then disables. A
	/// move from one non-none state to another, or none to none, changes nothing.
	/// </summary>
	public void SetKeyState(KeyStates state)
	{
		if (_keyState == KeyStates.none)
		{
			if (state != KeyStates.none)
			{
				enabled = true;
				_keyState = state;
			}
		}
		else if (state == KeyStates.none)
		{
			cancelKeys();
			_keyState = state;
			enabled = false;
		}
	}

	/// <summary>
	/// Stops input, hides the play buttons and shows the pause menu. The game state becomes paused
	/// only if the player has already started; before that it is left as it is.
	/// </summary>
	private void pauseGame()
	{
		Instance.SetKeyState(KeyStates.none);
		LevelGUI.Instance.SetPlayButtonsState(false,false);
		if (GameSceneManager.Instance.PlayerStart)
		{
			CoreManager.Instance.SetState(GameState.paused);
		}
		FadeManager.Instance.Fade(new FadeGroups[]{FadeGroups.pauseMenuIn});
	}

	/// <summary>
	/// The fades run one after the other, each awaited, and both flags are cleared only at the end;
	/// a menu whose flag is false gets no fade.
	/// </summary>
	private IEnumerator closeOptionsAndSocialMenus()
	{
		if (_isOptionsMenuOpen)
		{
			yield return StartCoroutine(FadeManager.Instance.IFade(new FadeGroups[]{FadeGroups.optionsMenuOut}));
		}
		if (_isSocialMenuOpen)
		{
			yield return StartCoroutine(FadeManager.Instance.IFade(new FadeGroups[]{FadeGroups.socialMenuOut}));
		}
		_isOptionsMenuOpen = _isSocialMenuOpen = false;
	}

	/// <summary>
	/// Open helpers for menus reached from the main menu. Each first closes the options and social
	/// pop-ups, then fades the main menu out and the target in.
	/// </summary>
	private IEnumerator openChapterSelectMenu()
	{
		yield return StartCoroutine(closeOptionsAndSocialMenus());
		yield return StartCoroutine(FadeManager.Instance.IFade(new FadeGroups[]{FadeGroups.mainMenuOut,FadeGroups.chapterMenuIn}));
	}

	private IEnumerator openControlEditor()
	{
		yield return StartCoroutine(closeOptionsAndSocialMenus());
		yield return StartCoroutine(FadeManager.Instance.IFade(new FadeGroups[]{FadeGroups.mainMenuOut,FadeGroups.controlEditorIn}));
	}

	private IEnumerator openCredits()
	{
		yield return StartCoroutine(closeOptionsAndSocialMenus());
		yield return StartCoroutine(FadeManager.Instance.IFade(new FadeGroups[]{FadeGroups.mainMenuOut,FadeGroups.CreditsIn}));
		// Credits start scrolling only after the fade-in has finished.
		MainMenu.Instance.CreditsScrolling = true;
	}
	/// <summary>
	/// The credits are reset after they have faded out; the main-menu fade-in is started but not
	/// awaited, so the coroutine ends as soon as it begins.
	/// </summary>
	private IEnumerator closeCredits()
	{
		yield return StartCoroutine(FadeManager.Instance.IFade(new FadeGroups[]{FadeGroups.CreditsOut}));
		MainMenu.Instance.ResetCredits();
		StartCoroutine(FadeManager.Instance.IFade(new FadeGroups[]{FadeGroups.mainMenuIn}));
	}

	private IEnumerator openGunMenu()
	{
		yield return StartCoroutine(closeOptionsAndSocialMenus());
		yield return StartCoroutine(FadeManager.Instance.IFade(new FadeGroups[]{FadeGroups.mainMenuOut,FadeGroups.gunMenuIn}));
	}

	/// <summary>
	/// The game is reset only after the game-over menu has fully faded out.
	/// </summary>
	private IEnumerator closeGameOverMenuAndReset()
	{
		yield return StartCoroutine(FadeManager.Instance.IFade(new FadeGroups[]{FadeGroups.gameOverMenuOut}));
		GameSceneManager.Instance.ResetGame();
	}

	/// <summary>
	/// Sets the state back to playing, then waits one frame and one physics step before ResetGame,
	/// so the state change can take effect before the reset.
	/// </summary>
	private IEnumerator closeWinMenuAndReset()
	{
		yield return StartCoroutine(FadeManager.Instance.IFade(new FadeGroups[]{FadeGroups.winMenuOut}));
		CoreManager.Instance.SetState(GameState.playing);
		yield return null;
		yield return new WaitForFixedUpdate();
		GameSceneManager.Instance.ResetGame();
	}
	
	/// <summary>
	/// Reverses pauseGame once the pause menu has faded out. Play buttons come back, input is
	/// accepted again, and the state goes back to playing only if the player had started.
	/// </summary>
	private IEnumerator closePauseMenuAndResume()
	{
		yield return StartCoroutine(FadeManager.Instance.IFade(new FadeGroups[]{FadeGroups.pauseMenuOut}));
		LevelGUI.Instance.SetPlayButtonsState(true,true);
		Instance.SetKeyState(KeyStates.playing);
		if (GameSceneManager.Instance.PlayerStart)
		{
			CoreManager.Instance.SetState(GameState.playing);
		}
	}

	/// <summary>
	/// Toggles effects and ambient volume between 0 and 1. Muting stops the ambient sound and
	/// activates the button's RelatedObject. Unmuting deactivates it and plays a click. The ambient
	/// sound is restarted only when music is muted too, because unmuting music stops it.
	/// </summary>
	private void onChangeVolumeSFX_SEN(UI_BaseClass uObject)
	{
		if (SoundManager.Instance.SFX_SENVolume > 0)
		{
			SoundManager.Instance.SFX_SENVolume = 0;
			SoundManager.Instance.StopSEN();
			uObject.GetComponent<UI_Button>().RelatedObject.SetActiveRecursively(true);
		}
		else
		{
			SoundManager.Instance.SFX_SENVolume = 1;
			if (SoundManager.Instance.MusicVolume == 0)
			{
				SoundManager.Instance.PlaySEN(MainManager.Instance.LoadedBackSceneId);
			}
			SoundManager.Instance.PlaySFX (SoundManager.list_ClickInfoMenu);
			uObject.GetComponent<UI_Button>().RelatedObject.SetActiveRecursively(false);
		}
	}

	/// <summary>
	/// Toggles music volume between 0 and 1. Muting stops music and starts the ambient sound for
	/// the loaded background scene. Unmuting stops the ambient sound and plays musicId, so only one
	/// of the two runs at a time.
	/// </summary>
	private void onChangeVolumeMusic(int musicId, UI_BaseClass uObject)
	{
		if (SoundManager.Instance.MusicVolume > 0)
		{
			SoundManager.Instance.MusicVolume = 0;
			SoundManager.Instance.StopMusic();
			SoundManager.Instance.PlaySEN(MainManager.Instance.LoadedBackSceneId);
			SoundManager.Instance.PlaySFX(SoundManager.list_ClickBackMenu);
			uObject.GetComponent<UI_Button>().RelatedObject.SetActiveRecursively(true);
		}
		else
		{
			SoundManager.Instance.MusicVolume = 1;
			SoundManager.Instance.StopSEN();
			SoundManager.Instance.PlayMusic(musicId);
			SoundManager.Instance.PlaySFX(SoundManager.list_ClickInfoMenu);
			uObject.GetComponent<UI_Button>().RelatedObject.SetActiveRecursively(false);
		}
	}
	
	private void OnApplicationFocus(bool focus) // for mobile
	{
		onApplicationFocusOrPause(focus); 
	}

	private void OnApplicationPause(bool pause) // for android
	{
		onApplicationFocusOrPause(pause); 
	}

	/// <summary>
	/// On iPhone the value is negated before use. A false state reports a pending Facebook-like
	/// achievement. A playing game is paused in either case. A true state checks how long the rate
	/// page was open.
	/// </summary>
	private void onApplicationFocusOrPause(bool state)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			state = !state;
		}
		if (!state)
		{
			if (_fbOpened)
			{
				SocialManager.Instance.ReportAchievementProgress(AchievementsList.ava_fblike,100);
				_fbOpened = false;
			}
		}
		// Runs for both true and false, so any focus or pause event during play opens the pause
		// menu.
		if (CoreManager.Instance.CurrentState == GameState.playing && _keyState == KeyStates.playing)
		{
			pauseGame();
		}
		if (state && MainManager.Instance.RateOpend)
		{
			if (!MainManager.Instance.IsRated)
			{
				// A tick is 100 nanoseconds, so 60,000,000 ticks is 6 seconds. If the app comes
				// back more than 6 s after the rate page was opened and the game is not yet rated,
				// the gun is unlocked, the game is marked rated and the restore-gun fade group is
				// played.
				if (System.DateTime.Now.Ticks > _rateOpenedTime + 60000000L)
				{
					PurchaseManager.Instance.GunUnlocked = true;
					MainManager.Instance.IsRated = true;
					FadeManager.Instance.Fade(new FadeGroups[]{FadeGroups.restoreGunOut});
				}
			}
			// 10 * 1,000,000 ticks is 1 second. Past that, RateOpend is cleared, so later focus
			// events skip this block. For example, a return after 3 s clears it without passing
			// the 6-second check above.
			if (System.DateTime.Now.Ticks > _rateOpenedTime + 10 * 1000000L)
			{
				MainManager.Instance.RateOpend = false;
			}
		}
	}

	/// <summary>
	/// Dispatches on the object's Id and, for grouped menus, on SecondId. Each case acts on
	/// particular event types only, so the same touch can be ignored on down and handled on up. Ids
	/// not listed fall to default and are ignored.
	/// </summary>
	public void ReceiveMouseTouchEvent(UI_BaseClass UI_Object, MouseOrTouchEvent mouseOrTouchEvent)
	{
		switch(UI_Object.Id)
		{
		// On-screen left and right: down or move holds the direction, mouseUp or touchUp releases
		// it. Any other event type leaves the flag as it is.
		case 1:
			if (mouseOrTouchEvent.type == MouseOrTouchType.mouseDown || mouseOrTouchEvent.type == MouseOrTouchType.mouseMove)
			{
				if (!GameSceneManager.Instance.PlayerStart)
				{
					GameSceneManager.Instance.PlayerStart = true;
				}
				MainCharacter.Instance.Left = true;
			}
			else if (mouseOrTouchEvent.type == MouseOrTouchType.mouseUp || mouseOrTouchEvent.type == MouseOrTouchType.touchUp)
			{
				MainCharacter.Instance.Left = false;
			}
			break;
		case 2:
			if (mouseOrTouchEvent.type == MouseOrTouchType.mouseDown || mouseOrTouchEvent.type == MouseOrTouchType.mouseMove)
			{
				if (!GameSceneManager.Instance.PlayerStart)
				{
					GameSceneManager.Instance.NonStopAchievement = GameSceneManager.Instance.PlayerStart = true;
				}
				MainCharacter.Instance.Right = true;
			}
			else if (mouseOrTouchEvent.type == MouseOrTouchType.mouseUp || mouseOrTouchEvent.type == MouseOrTouchType.touchUp)
			{
				MainCharacter.Instance.Right = GameSceneManager.Instance.NonStopAchievement = false;
			}
			break;
		// On-screen jump: down starts the jump, any later move turns it into a held jump, and
		// release clears both flags, as in Update.
		case 3:
			if (mouseOrTouchEvent.type == MouseOrTouchType.mouseDown)
			{
				if (!GameSceneManager.Instance.PlayerStart)
				{
					GameSceneManager.Instance.PlayerStart = true;
				}
				MainCharacter.Instance.Jump = true;
			}
			else if (mouseOrTouchEvent.type == MouseOrTouchType.mouseMove)
			{
				MainCharacter.Instance.JumpHold = true;
				MainCharacter.Instance.Jump = false;
			}
			else if (mouseOrTouchEvent.type == MouseOrTouchType.touchUp || mouseOrTouchEvent.type == MouseOrTouchType.mouseUp)
			{
				MainCharacter.Instance.JumpHold = MainCharacter.Instance.Jump = false;
			}
			break;
		// On-screen shoot: only down sets Shoot, and a move clears it just like a release, so one
		// press fires once.
		case 4:
			if (mouseOrTouchEvent.type == MouseOrTouchType.mouseDown)
			{
				if (!GameSceneManager.Instance.PlayerStart)
				{
					GameSceneManager.Instance.PlayerStart = true;
				}
				MainCharacter.Instance.Shoot = true;
			}
			else if (mouseOrTouchEvent.type == MouseOrTouchType.mouseMove || mouseOrTouchEvent.type == MouseOrTouchType.touchUp 
			         || mouseOrTouchEvent.type == MouseOrTouchType.mouseUp)
			{
				MainCharacter.Instance.Shoot = false;
			}
			break;
		case 5:
			if (mouseOrTouchEvent.type == MouseOrTouchType.mouseDown)
			{
				GameSceneManager.Instance.ResetGame();
			}
			break;
		// Buttons of the in-level menus, grouped by SecondId; all of them act on mouseDown.
		case 6:
			if (mouseOrTouchEvent.type == MouseOrTouchType.mouseDown)
			{
				switch(UI_Object.SecondId)
				{
				case 1:
					onChangeVolumeSFX_SEN(UI_Object);
					break;
				case 2://music button
					// The pause menu's music button plays this level's music on unmute; the
					// options menu in case 14 passes 0 instead.
					onChangeVolumeMusic(GameSceneManager.Instance.LevelDataObject.MusicId,UI_Object);
					break;
				case 3://resume
					SoundManager.Instance.PlaySFX(SoundManager.list_ClickInfoMenu);
					StartCoroutine(closePauseMenuAndResume());
					break;
				case 4://to main menu
					SoundManager.Instance.StopSEN();
					SoundManager.Instance.PlaySFX(SoundManager.list_ClickBackMenu);
					MainManager.Instance.LoadScene(MainManager.scene_MainMenu);
					break;
				case 5://restart
					SoundManager.Instance.PlaySFX(SoundManager.list_ClickInfoMenu);
					StartCoroutine(closeGameOverMenuAndReset());
					break;
				// Win-menu buttons act only if FinishWinMenu returns true; SecondId 8 just calls
				// it and does nothing else.
				case 6://restart
					if (LevelGUI.Instance.FinishWinMenu())
					{
						SoundManager.Instance.PlaySFX(SoundManager.list_ClickInfoMenu);
						StartCoroutine(closeWinMenuAndReset());
					}
					break;
				case 7://to main menu
					if (LevelGUI.Instance.FinishWinMenu())
					{
						SoundManager.Instance.StopSEN();
						SoundManager.Instance.PlaySFX(SoundManager.list_ClickInfoMenu);
						// A story scene is loaded when its id is beyond the last one seen; the
						// scene name is the id as text, for example StoryLevelId 3 loads scene
						// "3". Otherwise the main menu is loaded.
						if (MainManager.Instance.LastSeenStoryLevel < GameSceneManager.Instance.LevelDataObject.StoryLevelId)
						{
							MainManager.Instance.LoadScene(GameSceneManager.Instance.LevelDataObject.StoryLevelId.ToString());
						}
						else
						{
							MainManager.Instance.LoadScene(MainManager.scene_MainMenu);
						}
					}
					break;
				case 8:
					LevelGUI.Instance.FinishWinMenu();
					break;
				case 9:
					if (LevelGUI.Instance.FinishWinMenu())
					{
						SoundManager.Instance.StopSEN();
						SoundManager.Instance.PlaySFX(SoundManager.list_ClickInfoMenu);
						// The next scene comes from the next-level array for this build type,
						// indexed by the current LevelId. Build types not listed load nothing.
						switch (PortalManager.MyVersionType)
						{
						case VersionTypes.Full:
							MainManager.Instance.LoadScene(MainManager.Instance.NextUnlockLevelsFullArr[GameSceneManager.Instance.LevelId].ToString());
							break;
						case VersionTypes.Lite:
							MainManager.Instance.LoadScene(MainManager.Instance.NextUnlockLevelsDemoArr[GameSceneManager.Instance.LevelId].ToString());
							break;
						case VersionTypes.Free:
							MainManager.Instance.LoadScene(MainManager.Instance.NextUnlockLevelsFreeArr[GameSceneManager.Instance.LevelId].ToString());
							break;
						}
					}
					break;
				case 10:
					if (LevelGUI.Instance.FinishWinMenu())
					{
						SoundManager.Instance.PlaySFX(SoundManager.list_ClickInfoMenu);
					}
					break;
				case 11:
					if (LevelGUI.Instance.FinishWinMenu())
					{
						SoundManager.Instance.PlaySFX(SoundManager.list_ClickInfoMenu);
					}
					break;
				}
			}
			break;
		case 7:
			if (mouseOrTouchEvent.type == MouseOrTouchType.mouseDown)
			{
				pauseGame();
			}
			break;
		case 10:
			if (mouseOrTouchEvent.type == MouseOrTouchType.mouseDown)
			{
				switch(UI_Object.SecondId)
				{
				case 0: //to level selector
					// The language id is saved when it differs from the stored one; the stored
					// default -1 makes the first visit always save.
					if (LocalizeManager.Instance.LanguageId != PlayerPrefs.GetInt(_prevLanguageString,-1))
					{
						PlayerPrefs.SetInt(_prevLanguageString,LocalizeManager.Instance.LanguageId);
					}
					SoundManager.Instance.PlaySFX(SoundManager.list_ClickInfoMenu);
					StartCoroutine(openChapterSelectMenu());
					break;
				case 1: //language
					// Cycles languages, wrapping to 0 after the last. With 3 languages, ids go 0,
					// 1, 2, 0. The button's sprite is then moved to the frame with the same index
					// and paused there, so frame order must match language order.
					LocalizeManager.Instance.SetLanguage(LocalizeManager.Instance.LanguageId < LocalizeManager.Instance.LanguagesArr.Length - 1 ? LocalizeManager.Instance.LanguageId + 1 : 0);
					PackedSprite myAnim = UI_Object.GetComponent<PackedSprite>();
					myAnim.PlayAnim(0);
					myAnim.SetCurFrame(LocalizeManager.Instance.LanguageId);
					myAnim.PauseAnim();
					break;
				case 2: //quit
					MainMenu.Instance.AskToQuit();
					break;
				case 3: //full version
					PurchaseManager.Instance.MyFullVersionClickedPlace = FullVersionClickedPlace.main_menu;
					PurchaseManager.Instance.PurchaseItem (PurchaseItems.fullversion);
					SoundManager.Instance.PlaySFX(SoundManager.list_ClickInfoMenu);
					break;
				case 4: //restore purchases
					PurchaseManager.Instance.RestorePurchases ();
					SoundManager.Instance.PlaySFX(SoundManager.list_ClickInfoMenu);
					break;
				case 5: //gun menu
					SoundManager.Instance.PlaySFX(SoundManager.list_ClickInfoMenu);
					StartCoroutine(openGunMenu());
					break;
				}
			}
			break;
		case 11:
			if (mouseOrTouchEvent.type == MouseOrTouchType.mouseDown)
			{
				SoundManager.Instance.PlaySFX(SoundManager.list_ClickBackMenu);
				FadeManager.Instance.Fade(new FadeGroups[]{FadeGroups.chapterMenuOut,FadeGroups.mainMenuIn});
			}
			break;
		case 12:
			if (mouseOrTouchEvent.type == MouseOrTouchType.mouseUp)
			{
				// Opens the chapter at the scroller's current item; only items 0 to 2 have a
				// chapter, and other values just play the click.
				int curChapter = UI_Object.GetComponent<ItemScroller>().CurrentItem;
				SoundManager.Instance.PlaySFX(SoundManager.list_ClickInfoMenu);
				switch(curChapter)
				{
				case 0:
					FadeManager.Instance.Fade(new FadeGroups[]{FadeGroups.chapterMenuOut,FadeGroups.chapter1In});
					break;
				case 1:
					FadeManager.Instance.Fade(new FadeGroups[]{FadeGroups.chapterMenuOut,FadeGroups.chapter2In});
					break;
				case 2:
					FadeManager.Instance.Fade(new FadeGroups[]{FadeGroups.chapterMenuOut,FadeGroups.chapter3In});
					break;
				}
			}
			break;
		// Toggles the options pop-up; its flag is also checked by case 14 and cleared by
		// closeOptionsAndSocialMenus.
		case 13: //options open close button
			if (mouseOrTouchEvent.type == MouseOrTouchType.mouseDown)
			{
				if (_isOptionsMenuOpen)
				{
					SoundManager.Instance.PlaySFX(SoundManager.list_ClickBackMenu);
					_isOptionsMenuOpen = false;
					FadeManager.Instance.Fade(new FadeGroups[]{FadeGroups.optionsMenuOut});
				}
				else
				{
					SoundManager.Instance.PlaySFX(SoundManager.list_ClickInfoMenu);
					_isOptionsMenuOpen = true;
					FadeManager.Instance.Fade(new FadeGroups[]{FadeGroups.optionsMenuIn});
				}
			}
			break;
		case 14: //options menu
			// Options buttons react on release and only while the options pop-up is open.
			if (mouseOrTouchEvent.type == MouseOrTouchType.mouseUp && _isOptionsMenuOpen)
			{
				switch (UI_Object.SecondId)
				{
				case 0: //control editor
					SoundManager.Instance.PlaySFX(SoundManager.list_ClickInfoMenu);
					// The control layout and alpha are pushed to the main menu before the editor
					// fades in, so the editor shows the stored values.
					MainMenu.Instance.UpdateControlInPos();//when app is running on PC, controls values could be different
					MainMenu.Instance.UpdateControlsAlpha(MainManager.Instance.ControlsAlpha);
					MainMenu.Instance.UpdateControlsVisibilitySlider(MainManager.Instance.ControlsAlpha);
					StartCoroutine(openControlEditor());
					break;
				case 1: //SFX_SEN volume
					onChangeVolumeSFX_SEN(UI_Object);
					break;
				case 2: //music
					onChangeVolumeMusic(0,UI_Object);
					break;
				case 3: //credits
					SoundManager.Instance.PlaySFX(SoundManager.list_ClickInfoMenu);
					SocialManager.Instance.ReportAchievementProgress(AchievementsList.ava_credits, 100);
					StartCoroutine(openCredits());
					break;
				case 4: //full screen
					// Toggles full screen, with the back click for leaving it and the info click
					// for entering it.
					if (Screen.fullScreen)
					{
						SoundManager.Instance.PlaySFX(SoundManager.list_ClickBackMenu);
						Screen.fullScreen = false;
					}
					else
					{
						SoundManager.Instance.PlaySFX(SoundManager.list_ClickInfoMenu);
						Screen.fullScreen = true;
					}
					break;
				}
			}
			break;
		case 15: //social menu open close
			if (mouseOrTouchEvent.type == MouseOrTouchType.mouseDown)
			{
				if (_isSocialMenuOpen)
				{
					SoundManager.Instance.PlaySFX(SoundManager.list_ClickBackMenu);
					_isSocialMenuOpen = false;
					FadeManager.Instance.Fade(new FadeGroups[]{FadeGroups.socialMenuOut});
				}
				else
				{
					SoundManager.Instance.PlaySFX(SoundManager.list_ClickInfoMenu);
					_isSocialMenuOpen = true;
					FadeManager.Instance.Fade(new FadeGroups[]{FadeGroups.socialMenuIn});
				}
			}
			break;
		case 16: //social menu buttons
			// Social buttons react on release and only while the social pop-up is open.
			if (mouseOrTouchEvent.type == MouseOrTouchType.mouseUp && _isSocialMenuOpen)
			{
				SoundManager.Instance.PlaySFX(SoundManager.list_ClickInfoMenu);
				switch (UI_Object.SecondId)
				{
				case 0: //fb
					// Marked here so the next focus-loss or pause event reports the like
					// achievement.
					_fbOpened = true;
					Application.OpenURL (PortalManager.Instance.GetFacebookURLString());
					break;
				case 1: //leaderboard
					SocialManager.Instance.ShowLeaderboardUI();
					break;
				case 2: //achievements
					SocialManager.Instance.ShowAchievementUI();
					break;
				case 3: //more games
					Application.OpenURL(PortalManager.Instance.GetMoreGamesURLString());
					break;
				}
			}
			break;
		case 17: //back from control editor menu
			if (mouseOrTouchEvent.type == MouseOrTouchType.mouseDown)
			{
				SoundManager.Instance.PlaySFX(SoundManager.list_ClickBackMenu);
				// Edited control values are sent to MainManager before the editor fades out.
				MainMenu.Instance.SendControlValuesToMainManager();
				FadeManager.Instance.Fade(new FadeGroups[]{FadeGroups.controlEditorOut,FadeGroups.mainMenuIn});
			}
			break;
		case 18://reset button to default
			if (mouseOrTouchEvent.type == MouseOrTouchType.mouseDown)
			{
				SoundManager.Instance.PlaySFX(SoundManager.list_ClickInfoMenu);
				MainMenu.Instance.PutControlsDefaultsValuse();
			}
			break;
		// Drag for on-screen control buttons. On down, the RelatedObject is translated by the
		// button-minus-pointer offset and the button jumps to the pointer, keeping its own z. For
		// example, a button at x 5 pressed at x 3 moves its related object by +2 in x and itself
		// to x 3.
		case 19: // control button in control editor
			if (mouseOrTouchEvent.type == MouseOrTouchType.mouseDown )
			{
				if (!_movingControlButton)
				{
					_movingControlButton = UI_Object as UI_Button;
					_movingControlButtonTr = _movingControlButton.transform;
					_movingControlButton.RelatedObject.transform.Translate(_movingControlButtonTr.position.x - mouseOrTouchEvent.pos.x,
					                                                       _movingControlButtonTr.position.y - mouseOrTouchEvent.pos.y,0);
					_tVector3 = mouseOrTouchEvent.pos;
					_tVector3.z = _movingControlButtonTr.position.z;
					_movingControlButtonTr.position = _tVector3;
				}
			}
			else if (mouseOrTouchEvent.type == MouseOrTouchType.mouseMove )
			{
				// While dragging, only x follows the pointer; y stays where the press put it.
				if (_movingControlButton == UI_Object)
				{
					_tVector3 = _movingControlButtonTr.position;
					_tVector3.x = mouseOrTouchEvent.pos.x;
					_movingControlButtonTr.position = _tVector3;
				}
			}
			else
			{
				// Any other event on the dragged button ends the drag. The button moves to the
				// related object's world position, keeping the button's z. The related object's
				// local position is then zeroed except z, and the drag slot is freed.
				if (_movingControlButton == UI_Object)
				{
					_tTr = _movingControlButton.RelatedObject.transform;
					_tVector3 = _tTr.position;
					_tVector3.z = _movingControlButtonTr.position.z;
					_movingControlButtonTr.position = _tVector3;
					_tVector3 = CoreManager.Vector3Zero;
					_tVector3.z = _tTr.localPosition.z;
					_tTr.localPosition = _tVector3;
					_movingControlButton = null;
				}
			}
			break;
		case 20: //level icon - chapter selector
			if (mouseOrTouchEvent.type == MouseOrTouchType.mouseUp)
			{
				// The icon shown is the scroller's current item; an unlocked level loads its scene
				// and is remembered as the main menu's focus level.
				ItemScroller iscroller = UI_Object.GetComponent<ItemScroller>();
				LevelIcon levelicon = iscroller.ItemsArr[iscroller.CurrentItem].GetComponent<LevelIcon>();
				if (MainManager.Instance.IsLevelUnlocked(levelicon.LevelId))
				{
					SoundManager.Instance.StopSEN();
					SoundManager.Instance.PlaySFX(SoundManager.list_ClickInfoMenu);
					MainManager.Instance.MainMenuFocusLevel = levelicon.LevelId;
					MainManager.Instance.LoadScene(levelicon.LevelName);
				}
				else
				{
					// The first tap on a locked level sets the count to 0. Each repeat tap on the
					// same level adds one, so the 11th tap in a row reaches 10 and reports the
					// achievement, and every tap after that reports it again.
					if (_prevLevel == levelicon.LevelId)
					{
						_tapCount++;
						if (_tapCount >= 10)
						{
							SocialManager.Instance.ReportAchievementProgress(AchievementsList.ava_taplockedlevelxtimes, 100);
						}
					}
					else 
					{
						_tapCount = 0;
						_prevLevel = levelicon.LevelId;
					}
					SoundManager.Instance.PlaySFX (SoundManager.list_Zipper);
					levelicon.MyEffect.StartShake(10,0.4f);
					// Bonus levels also show the how-to-unlock text in both the text and its
					// shadow, and play both its in and out fade groups in one call.
					if (MainManager.Instance.LevelTypesArr[levelicon.LevelId] == LevelType.Bonus)
					{
						MainMenu.Instance.LevelUnlockText.text = MainMenu.Instance.ShadowLevelUnlockText.text = LocalizeManager.Instance.GetText("howunlockbonus");
						FadeManager.Instance.Fade(new []{FadeGroups.howUnlockLevelIn,FadeGroups.howUnlockLevelOut});
					}
				}
			}
			break;
		// SecondId is 1 to 3, the chapter being left; each returns to the chapter menu.
		case 21://back from chapter select menu
			if (mouseOrTouchEvent.type == MouseOrTouchType.mouseDown)
			{
				SoundManager.Instance.PlaySFX(SoundManager.list_ClickBackMenu);
				switch(UI_Object.SecondId)
				{
				case 1:
					FadeManager.Instance.Fade(new FadeGroups[]{FadeGroups.chapter1Out,FadeGroups.chapterMenuIn});
					break;
				case 2:
					FadeManager.Instance.Fade(new FadeGroups[]{FadeGroups.chapter2Out,FadeGroups.chapterMenuIn});
					break;
				case 3:
					FadeManager.Instance.Fade(new FadeGroups[]{FadeGroups.chapter3Out,FadeGroups.chapterMenuIn});
					break;
				}
			}
			break;
		case 22: //control alpha slider
			// Slider drag: the first slider pressed is captured, moves update control alpha from
			// its value, and any other event releases it.
			if (mouseOrTouchEvent.type == MouseOrTouchType.mouseDown )
			{
				if (!_movingSlider )
				{
					_movingSlider = UI_Object as UI_Slider;
				}
			}
			else if (mouseOrTouchEvent.type == MouseOrTouchType.mouseMove )
			{
				if (_movingSlider == UI_Object)
				{

					MainMenu.Instance.UpdateControlsAlpha(_movingSlider.SliderValue);
				}
			}
			else 
			{
				if (_movingSlider == UI_Object)
				{
					_movingSlider = null;
				}
			}
			break;
		case 23://appstore rate
			if (mouseOrTouchEvent.type == MouseOrTouchType.mouseDown)
			{
				SoundManager.Instance.PlaySFX(SoundManager.list_ClickInfoMenu);
				Debug.Log ("appstore");
			}
			break;
		case 24://action rate
			if (mouseOrTouchEvent.type == MouseOrTouchType.mouseUp)
			{
				// The time is recorded only when there is a rate address, so the check in
				// onApplicationFocusOrPause measures from the last page actually opened.
				string address = PortalManager.Instance.GetRateAddress();
				if (address != null)
				{
					MainManager.Instance.RateOpend = true;
					_rateOpenedTime = System.DateTime.Now.Ticks;
					Application.OpenURL(address);
				}
			}
			break;
		case 25://restore gun
			if (mouseOrTouchEvent.type == MouseOrTouchType.mouseDown)
			{
				// SecondId 0 buys the gun. Any other SecondId closes the gun menu, back to the
				// current chapter if the player came from a game scene, else to the main menu. The
				// came-from flag is cleared as it is used.
				if (UI_Object.SecondId == 0)
				{
					SoundManager.Instance.PlaySFX (SoundManager.list_ClickInfoMenu);
					PurchaseManager.Instance.PurchaseItem(PurchaseItems.unlockgun);
				}
				else
				{
					SoundManager.Instance.PlaySFX(SoundManager.list_ClickBackMenu);
					if (MainManager.Instance.IsComeFromGameScene)
					{
						MainManager.Instance.IsComeFromGameScene = false;
						switch(MainMenu.Instance.ChaptersItemScroller.CurrentItem)
						{
						case 0:
							FadeManager.Instance.Fade(new FadeGroups[]{FadeGroups.gunMenuOut,FadeGroups.chapter1In});
							break;
						case 1:
							FadeManager.Instance.Fade(new FadeGroups[]{FadeGroups.gunMenuOut,FadeGroups.chapter2In});
							break;
						case 2:
							FadeManager.Instance.Fade(new FadeGroups[]{FadeGroups.gunMenuOut,FadeGroups.chapter3In});
							break;
						}
					}
					else
					{
						FadeManager.Instance.Fade(new FadeGroups[]{FadeGroups.gunMenuOut,FadeGroups.mainMenuIn});
					}
				}
			}
			break;
		case 26: // story - skip button
			if (mouseOrTouchEvent.type == MouseOrTouchType.mouseDown)
			{
				UI_Object.GetComponent<StorySceneBase>().SkipStory();
			}
			break;
		case 27: //rate menu
			if (mouseOrTouchEvent.type == MouseOrTouchType.mouseDown)
			{
				// SecondId 0 marks the game rated even when there is no address to open. Both
				// buttons then return to the current chapter.
				if (UI_Object.SecondId == 0)
				{
					SoundManager.Instance.PlaySFX (SoundManager.list_ClickInfoMenu);
					MainManager.Instance.IsRated = true;
					string address = PortalManager.Instance.GetRateAddress();
					if (address != null)
					{
						Application.OpenURL(address);
					}
				}
				else
				{
					SoundManager.Instance.PlaySFX(SoundManager.list_ClickBackMenu);
				}
				switch(MainMenu.Instance.ChaptersItemScroller.CurrentItem)
				{
				case 0:
					FadeManager.Instance.Fade(new FadeGroups[]{FadeGroups.rateMenuOut,FadeGroups.chapter1In});
					break;
				case 1:
					FadeManager.Instance.Fade(new FadeGroups[]{FadeGroups.rateMenuOut,FadeGroups.chapter2In});
					break;
				case 2:
					FadeManager.Instance.Fade(new FadeGroups[]{FadeGroups.rateMenuOut,FadeGroups.chapter3In});
					break;
				}
			}
			break;
		case 28: //purchase menu
			if (mouseOrTouchEvent.type == MouseOrTouchType.mouseDown)
			{
				// SecondId 0 opens the full-version address in the Lite build and starts the
				// in-app purchase in the Free build; other build types do nothing. Other SecondIds
				// close the menu, back to the current chapter.
				if (UI_Object.SecondId == 0)
				{
					SoundManager.Instance.PlaySFX(SoundManager.list_ClickInfoMenu);
					if (PortalManager.MyVersionType == VersionTypes.Lite)
					{
						string address = PortalManager.Instance.GetFullVersionAddress();
						if (address != null)
						{
							Application.OpenURL(address);
						}
					}
					else if (PortalManager.MyVersionType == VersionTypes.Free)
					{
						PurchaseManager.Instance.MyFullVersionClickedPlace = FullVersionClickedPlace.ad;
						PurchaseManager.Instance.PurchaseItem (PurchaseItems.fullversion);
					}
				}
				else
				{
					SoundManager.Instance.PlaySFX(SoundManager.list_ClickBackMenu);
					switch(MainMenu.Instance.ChaptersItemScroller.CurrentItem)
					{
					case 0:
						FadeManager.Instance.Fade(new FadeGroups[]{FadeGroups.purchaseMenuOut,FadeGroups.chapter1In});
						break;
					case 1:
						FadeManager.Instance.Fade(new FadeGroups[]{FadeGroups.purchaseMenuOut,FadeGroups.chapter2In});
						break;
					case 2:
						FadeManager.Instance.Fade(new FadeGroups[]{FadeGroups.purchaseMenuOut,FadeGroups.chapter3In});
						break;
					}
				}
			}
			break;
		case 29: //unlock menu
			if (mouseOrTouchEvent.type == MouseOrTouchType.mouseDown)
			{
				SoundManager.Instance.PlaySFX(SoundManager.list_ClickInfoMenu);
				// Closes the item-unlocked notice and reopens the chapter at the scroller's
				// current item.
				switch(MainMenu.Instance.ChaptersItemScroller.CurrentItem)
				{
				case 0:
					FadeManager.Instance.Fade(new FadeGroups[]{FadeGroups.itemUnlockedOut,FadeGroups.chapter1In});
					break;
				case 1:
					FadeManager.Instance.Fade(new FadeGroups[]{FadeGroups.itemUnlockedOut,FadeGroups.chapter2In});
					break;
				case 2:
					FadeManager.Instance.Fade(new FadeGroups[]{FadeGroups.itemUnlockedOut,FadeGroups.chapter3In});
					break;
				}
			}
			break;
		case 30: //unlock all levels
			if (mouseOrTouchEvent.type == MouseOrTouchType.mouseDown)
			{
				SoundManager.Instance.PlaySFX (SoundManager.list_ClickInfoMenu);
				PurchaseManager.Instance.PurchaseItem(PurchaseItems.unlockalllevels);
			}
			break;
		case 31: //close credits
			if (mouseOrTouchEvent.type == MouseOrTouchType.mouseDown)
			{
				SoundManager.Instance.PlaySFX(SoundManager.list_ClickBackMenu);
				// Fades credits out and brings the main menu back through closeCredits.
				StartCoroutine(closeCredits());
			}
			break;
		case 32: //purchase FULL VERSION menu
			if (mouseOrTouchEvent.type == MouseOrTouchType.mouseDown)
			{
				SoundManager.Instance.PlaySFX(SoundManager.list_ClickInfoMenu);
				// The purchase is tagged as started from the level selector; other full-version
				// buttons tag the main menu or ad instead.
				PurchaseManager.Instance.MyFullVersionClickedPlace = FullVersionClickedPlace.level_selector;
				PurchaseManager.Instance.PurchaseItem (PurchaseItems.fullversion);
			}
			break;
		case 33: //video ad
			if (mouseOrTouchEvent.type == MouseOrTouchType.mouseDown)
				AdManager.Instance.DisplayVideoAd();
			break;
		default:
			break;
		}
	}
}
