/*
 * Runs the main menu scene. On load it hides store and ad buttons according to the version type
 * and portal, selects the chapter and level matching the focused level, and loads the background
 * scene for that level. One frame later it fades in either the menu or a message, chosen from the
 * state the game scene left behind. Each frame, Update pans the perspective camera back and forth,
 * scrolls the credits while CreditsScrolling is set, and asks to quit on Escape. Awake must build
 * the level-icon table before Start, because the scroller, video-ad and unlock methods all index
 * it.
 */
using UnityEngine;
using System.Collections;

public class MainMenu : MonoBehaviour
{
	/// <summary>
	/// Set in Awake to the most recently awakened menu; OnDestroy does not reset it.
	/// </summary>
	public static MainMenu Instance
	{
		get { return _reference; }
	}
	
	public float SplashScreenOutWaitDuration;
	public GameObject MainMenuCamera;
	
	public float PerspectiveCameraSpeed;
	/// <summary>
	/// Right-hand world x limit of the camera pan; the left limit is fixed at 0 in Update.
	/// </summary>
	public float BackgroundEnd;
	
	public GameObject EffectsCross, MusicCross;
	public GameObject ChapterTwoLock, ChapterThreeLock;
	public GameObject ChapterTwoTitle, ChapterThreeTitle;
	public GameObject AchievementBtn;
	public GameObject LeaderboardBtn;
	public GameObject ControlsEditorBtn;
	public GameObject FullscreenToggleBtn;
	
	public float CreditsScrollSpeed;
	/// <summary>
	/// World y past which Update snaps the credits back to the position recorded in Start.
	/// </summary>
	public float CreditsEndY;
	/// <summary>
	/// Update scrolls the credits only while this is true; ResetCredits clears it.
	/// </summary>
	[HideInInspector]
	public bool CreditsScrolling = false;
	
	public Transform PerspectiveCamera;
	public Transform VideoAdBtnTr;
	
	public FadeBase AppStoreBtn;
	public FadeBase RestorePurchasesBtn;
	public FadeBase FullVersionMenuBtn;
	public FadeBase FullVersionSelectorBtn;
	public FadeBase GunMenuBtn;
	public FadeBase UnlockAllLevelsBtn;
	public FadeBase BuyGunBtn;
	public FadeBase ExitBtn;
	public FadeBase MainMenuAdVideoBtn;
	public SpriteScaleToFade OptionsBack;
	public SpriteScaleToFade SocialBack;
	public RotateByFade SocialBtnFade;
	public UI_Slider ControlsVisibilitySlider;
	
	public TextMesh UnlockTextL1;
	public TextMesh ShadowUnlockTextL1;
	public TextMesh UnlockTextL2;
	public TextMesh ShadowUnlockTextL2;
	public TextMesh LevelUnlockText;
	public TextMesh ShadowLevelUnlockText;
	public Transform CreditsParent;
	
	public ItemScroller ChaptersItemScroller;
	public PackedSprite LangugeSelectorSpr;
	public Renderer[] CreditsRendererArr;
	public ItemScroller[] ChapterItemsArr;
	public MoveToFade[] ControlButtonsArr;
	public PackedSprite[] ControlButtonsSprArr;
	public Effect[] ChaptersEffectArr;
	
	private static MainMenu _reference = null;
	/// <summary>
	/// Level that the video-ad button would unlock, or -1 when SetVideoAdBtnPosition found no
	/// locked non-bonus level.
	/// </summary>
	private int _videoAdLevelId;
	public int VideoAdLevelId
	{
		get { return _videoAdLevelId; }
	}
	private PackedSprite _gunAdDragonSpr;
	private bool _isPerspectiveCameraGoingRight = true;
	
	private Vector3 _creditsResetPos;
	/// <summary>
	/// Alert replies are recognised by comparing the returned label with these strings, so each
	/// must equal the label passed to showAlert.
	/// </summary>
	private string _quitPositiveString = "Yes";
	private string _gpsPositiveString = "Yes";
	/// <summary>
	/// Tells alertButtonClickedEvent which alert is open; it is reset to none after every reply.
	/// </summary>
	private messageType _curMessage = messageType.none;
	/// <summary>
	/// Both arrays are sized to ControlButtonsArr in Awake; the position array is reused as a
	/// buffer for every read and write of button positions.
	/// </summary>
	private Transform[] _controlButtonsTrArr;
	private Vector3[] _controlButtonsPosArr;
	/// <summary>
	/// Jagged table of LevelIcon components with the same shape as each
	/// ChapterItemsArr[i].ItemsArr, so [i][j] names the same item in both.
	/// </summary>
	private LevelIcon[][] _lIconsArr;
	
	/////////////////////////////////////////////////////////
	// Unity functions.
	/////////////////////////////////////////////////////////
	
	void Awake()
	{
		_reference = this;
		
		_controlButtonsTrArr = new Transform[ControlButtonsArr.Length];
		_controlButtonsPosArr = new Vector3[ControlButtonsArr.Length];
		
		for(int i = 0; i < _controlButtonsTrArr.Length; i++)
		{
			_controlButtonsTrArr[i] = ControlButtonsArr[i].transform;
		}
		
		// Sets the credits' shared materials to full opacity; because the materials are shared,
		// the change reaches every renderer that uses them. ResetCredits repeats this step.
		for(int i = 0; i < CreditsRendererArr.Length; i++)
		{
			Color tmp = CreditsRendererArr[i].sharedMaterial.color;
			tmp.a = 1f;
			CreditsRendererArr[i].sharedMaterial.color = tmp;
		}

		_lIconsArr = new LevelIcon[ChapterItemsArr.Length][];

		for(int i = 0; i < _lIconsArr.Length; i++)
		{
			_lIconsArr[i] = new LevelIcon[ChapterItemsArr[i].ItemsArr.Length];
			for(int j = 0; j < _lIconsArr[i].Length; j++)
			{
				_lIconsArr[i][j] = ChapterItemsArr[i].ItemsArr[j].GetComponent<LevelIcon>();
			}
		}
	}
	
	void Start ()
	{
		// Subscribed here and removed in OnDestroy, so a destroyed menu stops receiving alert
		// replies.
		EtceteraAndroidManager.alertButtonClickedEvent += alertButtonClickedEvent;
		
		FullscreenToggleBtn.SetActiveRecursively(false);

		// Free hides the app store and unlock-all buttons. Lite hides restore, both full-version
		// buttons and unlock-all. Full hides every purchase and ad button, and also the gun button
		// once the gun is bought.
		switch(PortalManager.MyVersionType)
		{
		case VersionTypes.Free:				AppStoreBtn.SetEnable(false); UnlockAllLevelsBtn.SetEnable(false);							break;
		case VersionTypes.Lite:				RestorePurchasesBtn.SetEnable(false); FullVersionMenuBtn.SetEnable(false); FullVersionSelectorBtn.SetEnable(false); UnlockAllLevelsBtn.SetEnable(false);		break;
		case VersionTypes.Full:				MainMenuAdVideoBtn.SetEnable(false); UnlockAllLevelsBtn.SetEnable(false); RestorePurchasesBtn.SetEnable(false); FullVersionMenuBtn.SetEnable(false); FullVersionSelectorBtn.SetEnable(false); AppStoreBtn.SetEnable(false);
			if(PurchaseManager.Instance.GunUnlocked)
			{
				GunMenuBtn.SetEnable(false);
			}
			break;
		}
		
		// On the FGL portal the app store button is hidden whatever the version.
		if(PortalManager.MyPortal == PortalNames.FGL)
		{
			AppStoreBtn.SetEnable(false);
		}
		
		updateItemScrollers();
		SetVideoAdBtnPosition();
		
		// Backgrounds come in bands of 12 levels: 0–11 Jungle, 12–23 Ice, 24–35 Cave. For example,
		// focus level 15 loads Ice, and level 36 or above loads no background here.
		if(MainManager.Instance.MainMenuFocusLevel < 12)
		{
			MainManager.Instance.LoadBackScene(BackScnenNames.Jungle);
		}
		else if(MainManager.Instance.MainMenuFocusLevel < 24)
		{
			MainManager.Instance.LoadBackScene(BackScnenNames.Ice);
		}
		else if(MainManager.Instance.MainMenuFocusLevel < 36)
		{
			MainManager.Instance.LoadBackScene(BackScnenNames.Cave);
		}
		
		SoundManager.Instance.PlayMusic(0);
		
		// The cross icons mark muted channels, so each is hidden when its volume is above zero.
		if(SoundManager.Instance.SFX_SENVolume > 0f)
		{
			EffectsCross.SetActiveRecursively(false);
		}
		
		if(SoundManager.Instance.MusicVolume > 0f)
		{
			MusicCross.SetActiveRecursively(false);
		}
		else
		{
			// With music muted, the sound indexed by the loaded background scene id plays instead.
			SoundManager.Instance.PlaySEN(MainManager.Instance.LoadedBackSceneId);
		}
		
		// In the Logo scene the menu camera is turned off, and iStart also skips every entrance
		// fade there.
		if(Application.loadedLevelName == "Logo")
		{
			MainMenuCamera.SetActiveRecursively(false);
		}
		
		InputManager.Instance.InputCamera = Camera.mainCamera;
		
		// Captured before any scrolling, this is the point both Update and ResetCredits return the
		// credits to.
		_creditsResetPos = CreditsParent.position;

		TextMesh tmpTextMesh = CreditsRendererArr[0].GetComponent<TextMesh>();
		tmpTextMesh.text += PortalManager.Instance.GetCopyrightString();
		
		CreditsRendererArr[1].GetComponent<TextMesh>().text = tmpTextMesh.text;

		StartCoroutine(iStart());
	}
	/// <summary>
	/// Yields one frame, so the rest runs after the Start of the other objects in the scene, and
	/// then picks the entrance.
	/// </summary>
	IEnumerator iStart()
	{
		yield return null;
		
		LevelGUI.Instance.SetActive(false);
		
		LangugeSelectorSpr.PlayAnim(0);
		// Shows the frame for the current language and pauses, so the selector stays on that
		// frame.
		LangugeSelectorSpr.SetCurFrame(LocalizeManager.Instance.LanguageId);
		LangugeSelectorSpr.PauseAnim();
		
		if(Application.loadedLevelName != "Logo")
		{
			if(MainManager.Instance.IsComeFromGameScene)
			{
				// Cases 1–3 show unlock text and clear only the matching unlock flags, leaving
				// IsComeFromGameScene set. Cases 0, 4 and 5 clear it, and case 6 leaves it. Any
				// other value fades nothing in.
				switch(MainManager.Instance.GetMainMenuMessageState())
				{
				case 1: // item unlocked
					UnlockTextL1.text = ShadowUnlockTextL1.text = LocalizeManager.Instance.GetText("bonusgununlockl1");
					UnlockTextL2.text = ShadowUnlockTextL2.text = LocalizeManager.Instance.GetText("bonusgununlockl2");
					StartCoroutine(iItemUnlockedIn());
					// Case 1 clears both flags because its message covers both the bonus and the
					// gun.
					MainManager.Instance.IsBonusUnlocked = MainManager.Instance.IsGunUnlockedByPuzzles = false;
					break;
				case 2: // bonus unlocked
					UnlockTextL1.text = ShadowUnlockTextL1.text = LocalizeManager.Instance.GetText("bonusunlock");
					UnlockTextL2.text = ShadowUnlockTextL2.text = string.Empty;
					StartCoroutine(iItemUnlockedIn());
					MainManager.Instance.IsBonusUnlocked = false;
					break;
				case 3: // gun unlocked
					UnlockTextL1.text = ShadowUnlockTextL1.text = LocalizeManager.Instance.GetText("gununlock");
					UnlockTextL2.text = ShadowUnlockTextL2.text = string.Empty;
					StartCoroutine(iItemUnlockedIn());
					MainManager.Instance.IsGunUnlockedByPuzzles = false;
					break;
				case 4: // rate menu in
					StartCoroutine(iRateMenuIn());
					MainManager.Instance.IsComeFromGameScene = false;
					break;
				case 5: // purchase menu in
					StartCoroutine(iPurchaseMenuIn());
					MainManager.Instance.IsComeFromGameScene = false;
					break;
				case 6: // open gun menu in
					StartCoroutine(iGunMenuIn());
					break;
				case 0: // chapter in
					StartCoroutine(iChapterIn(ChaptersItemScroller.CurrentItem));
					MainManager.Instance.IsComeFromGameScene = false;
					break;
				}
			}
			else
			{
				StartCoroutine(iMainMenuIn());
			}
		}
	}
	void OnDestroy()
	{
		EtceteraAndroidManager.alertButtonClickedEvent -= alertButtonClickedEvent;
	}
	
	void Update ()
	{
		// The camera ping-pongs between x 0 and BackgroundEnd, and turns only after passing a
		// limit, so it can overshoot by one frame's step. Translate moves along the camera's local
		// x, while the limits test world x.
		if(_isPerspectiveCameraGoingRight)
		{
			PerspectiveCamera.Translate(PerspectiveCameraSpeed * Time.deltaTime, 0, 0);
			if(PerspectiveCamera.position.x > BackgroundEnd)
			{
				_isPerspectiveCameraGoingRight = false;
			}
		}
		else
		{
			PerspectiveCamera.Translate(-PerspectiveCameraSpeed * Time.deltaTime, 0, 0);
			if(PerspectiveCamera.position.x < 0)
			{
				_isPerspectiveCameraGoingRight = true;
			}
		}
		if(CreditsScrolling)
		{
			CreditsParent.Translate(0, CreditsScrollSpeed * Time.deltaTime, 0);
			// Once past CreditsEndY the credits jump back to the start, so they loop for as long
			// as scrolling is on.
			if(CreditsParent.position.y > CreditsEndY)
			{
				CreditsParent.position = _creditsResetPos;
			}
		}
		
        // On Android the back button arrives as KeyCode.Escape.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
			AskToQuit();
        }
	}
	
	////////////////////////////////////////////////////////
	// Methods.
	////////////////////////////////////////////////////////

	public void AskToQuit()
	{
		EtceteraAndroid.showAlert("Quit Game", "Are you sure?", _quitPositiveString, "No");
		// The reply arrives later through alertButtonClickedEvent, which reads this value to know
		// the question was the quit prompt.
		_curMessage = messageType.quit;
	}
	
	/////////////////////////////////////////////////////////
	// Event functions.
	/////////////////////////////////////////////////////////
	
	void alertButtonClickedEvent(string positiveButton)
	{
		// Only a reply matching the positive label acts: it quits, or it starts Google Play
		// authentication for the googlePlayService alert. The state is reset afterwards, so each
		// reply is handled once.
		switch(_curMessage)
		{
			case messageType.quit:
				if(positiveButton == _quitPositiveString)
				{
					Application.Quit();
				}
				break;
			case messageType.googlePlayService:
				if(positiveButton == _gpsPositiveString)
				{
					SocialManager.Instance.AuthenticateLocalUser();
				}
				break;
		}
		
		_curMessage = messageType.none;
	}

	/////////////////////////////////////////////////////////
	// Coroutines.
	/////////////////////////////////////////////////////////
	
	IEnumerator iMainMenuIn()
	{
		// Each entrance coroutine waits SplashScreenOutWaitDuration only when it is positive, then
		// starts one fade group; zero or a negative value fades at once.
		if(SplashScreenOutWaitDuration > 0)
		{
			yield return new WaitForSeconds(SplashScreenOutWaitDuration);
		}
		
		FadeManager.Instance.Fade(FadeGroups.mainMenuIn);
	}
	IEnumerator iChapterIn(int chapterId)
	{
		if(SplashScreenOutWaitDuration > 0)
		{
			yield return new WaitForSeconds(SplashScreenOutWaitDuration);
		}

		// Chapter ids 0–2 map to the three chapter fade groups; any other id fades nothing.
		switch(chapterId)
		{
		case 0:FadeManager.Instance.Fade(FadeGroups.chapter1In); break;
		case 1:FadeManager.Instance.Fade(FadeGroups.chapter2In); break;
		case 2:FadeManager.Instance.Fade(FadeGroups.chapter3In); break;
		}
	}
	IEnumerator iRateMenuIn()
	{
		if(SplashScreenOutWaitDuration > 0)
		{
			yield return new WaitForSeconds(SplashScreenOutWaitDuration);
		}
		FadeManager.Instance.Fade(FadeGroups.rateMenuIn);
	}
	IEnumerator iPurchaseMenuIn()
	{
		if(SplashScreenOutWaitDuration > 0)
		{
			yield return new WaitForSeconds(SplashScreenOutWaitDuration);
		}
		FadeManager.Instance.Fade(FadeGroups.purchaseMenuIn);
	}

	IEnumerator iGunMenuIn()
	{
		if(SplashScreenOutWaitDuration > 0)
		{
			yield return new WaitForSeconds(SplashScreenOutWaitDuration);
		}
		FadeManager.Instance.Fade(FadeGroups.gunMenuIn);
	}
	IEnumerator iItemUnlockedIn()
	{
		if(SplashScreenOutWaitDuration > 0)
		{
			yield return new WaitForSeconds(SplashScreenOutWaitDuration);
		}
		FadeManager.Instance.Fade(FadeGroups.itemUnlockedIn);
	}

	/////////////////////////////////////////////////////////
	// Other functions.
	/////////////////////////////////////////////////////////
	
	public void UpdateControlInPos()
	{
		// Only buttons whose first move entry belongs to controlEditorIn get a new target, taken
		// from the stored position at the same index. ButtonPositionsArr must therefore be at
		// least as long as ControlButtonsArr.
		for(int i = 0; i < ControlButtonsArr.Length; i++)
		{
			if(ControlButtonsArr[i].MoveToDataArr[0].MyFadeGroup == FadeGroups.controlEditorIn)
			{
				ControlButtonsArr[i].MoveToDataArr[0].EndPosition = MainManager.Instance.ButtonPositionsArr[i];
			}
		}
	}
	
	/// <summary>
	/// Tints every control sprite white at the given alpha; for example, 0.5 gives half-transparent
	/// white.
	/// </summary>
	public void UpdateControlsAlpha(float alpha)
	{
		Color curColor = CoreManager.ColorWhite;
		curColor.a = alpha;
		
		for(int i = 0; i < ControlButtonsSprArr.Length; i++)
		{
			ControlButtonsSprArr[i].SetColor(curColor);
		}
	}
	
	public void UpdateControlsVisibilitySlider(float alpha)
	{
		ControlsVisibilitySlider.SliderValue = alpha;
	}
	
	/// <summary>
	/// Copies the buttons' current world positions and the slider value into MainManager.
	/// </summary>
	public void SendControlValuesToMainManager()
	{
		for(int i = 0; i < ControlButtonsArr.Length; i++)
		{
			_controlButtonsPosArr[i] = _controlButtonsTrArr[i].position;
		}
		
		MainManager.Instance.ButtonPositionsArr = _controlButtonsPosArr;
		
		MainManager.Instance.ControlsAlpha = ControlsVisibilitySlider.SliderValue;
	}
	
	/// <summary>
	/// Resets the slider and sprite alpha to the default. Each button moves to its default x and y
	/// but keeps its current z.
	/// </summary>
	public void PutControlsDefaultsValuse()
	{
		ControlsVisibilitySlider.SliderValue = MainManager.Instance.ControlDefaultAlpha;
		UpdateControlsAlpha(MainManager.Instance.ControlDefaultAlpha);
		
		for(int i = 0; i < _controlButtonsTrArr.Length; i++)
		{
			_controlButtonsPosArr[i] = MainManager.Instance.ButtonsPositionDefaultsArr[i];
			_controlButtonsPosArr[i].z = _controlButtonsTrArr[i].position.z;
			_controlButtonsTrArr[i].position = _controlButtonsPosArr[i];
		}
	}
	
	/// <summary>
	/// Selects the chapter and item whose icon's LevelId equals the focus level. Setting i to
	/// Length and breaking ends both loops at the first match; with no match, both scrollers keep
	/// their current items.
	/// </summary>
	private void updateItemScrollers()
	{
		for(int i = 0; i < ChapterItemsArr.Length; i++)
		{
			for(int j = 0; j < ChapterItemsArr[i].ItemsArr.Length; j++)
			{
				if(_lIconsArr[i][j].LevelId == MainManager.Instance.MainMenuFocusLevel)
				{
					ChaptersItemScroller.CurrentItem = i;
					ChapterItemsArr[i].CurrentItem = j;
					
					i = ChapterItemsArr.Length;
					break;
				}
			}
		}
	}
	/// <summary>
	/// Walks chapters and items in order for the first level that is locked and not a bonus level,
	/// and parents the ad button under its icon at local offset (0, -105, -10). The inner loop is
	/// ended by setting j. With no such level, the button is unparented and moved to y -1000.
	/// </summary>
	public void SetVideoAdBtnPosition()
	{
		_videoAdLevelId = -1;
		
		for(int i = 0; i < ChapterItemsArr.Length; i++)
		{
			for(int j = 0; j < ChapterItemsArr[i].ItemsArr.Length; j++)
			{
				if(!MainManager.Instance.IsLevelUnlocked(_lIconsArr[i][j].LevelId) && MainManager.Instance.LevelTypesArr[_lIconsArr[i][j].LevelId] != LevelType.Bonus)
				{
					_videoAdLevelId = _lIconsArr[i][j].LevelId;
					VideoAdBtnTr.parent = _lIconsArr[i][j].transform;
					VideoAdBtnTr.localPosition = new Vector3(0, -105, -10);
					j = ChapterItemsArr[i].ItemsArr.Length;
				}
			}
			if(_videoAdLevelId > 0)
			{
				i = ChapterItemsArr.Length;
			}
		}
		
		if(_videoAdLevelId < 0)
		{
			VideoAdBtnTr.parent = null;
			VideoAdBtnTr.position = new Vector3(0, -1000, 0);
		}
	}
	/// <summary>
	/// Finds the icon for _videoAdLevelId, hides its lock, unlocks the level, and fades a message
	/// in and out. Ids 13 and 25 get the newchapter text; every other id gets newlevel. It returns
	/// after the first match, and does nothing when the id is -1.
	/// </summary>
	public void UnlockLevelByVideoAd()
	{
		for(int i = 0; i < ChapterItemsArr.Length; i++)
		{
			for(int j = 0; j < ChapterItemsArr[i].ItemsArr.Length; j++)
			{
				if(_lIconsArr[i][j].LevelId == _videoAdLevelId)
				{
					_lIconsArr[i][j].MyRef.LockIcon.SetActiveRecursively(false);
					MainManager.Instance.UnlockLevel(_videoAdLevelId);
					
					if(_videoAdLevelId == 13 || _videoAdLevelId == 25)
					{
						Instance.LevelUnlockText.text = Instance.ShadowLevelUnlockText.text = LocalizeManager.Instance.GetText("newchapter");
						FadeManager.Instance.Fade(FadeGroups.howUnlockLevelIn, FadeGroups.howUnlockLevelOut);
					}
					else
					{
						Instance.LevelUnlockText.text = Instance.ShadowLevelUnlockText.text = LocalizeManager.Instance.GetText("newlevel");
						FadeManager.Instance.Fade(FadeGroups.howUnlockLevelIn, FadeGroups.howUnlockLevelOut);
					}

					return;
				}
			}
		}
	}
	/// <summary>
	/// Hides the lock on every icon and shows the chapter two and three titles; it does not change
	/// the unlock state held by MainManager.
	/// </summary>
	public void RemoveAllLocksObj()
	{
		for(int i = 0; i < ChapterItemsArr.Length; i++)
		{
			for(int j = 0; j < ChapterItemsArr[i].ItemsArr.Length; j++)
			{
				_lIconsArr[i][j].MyRef.LockIcon.SetActiveRecursively(false);
			}
		}
		
		ChapterTwoTitle.SetActiveRecursively(true);
		ChapterThreeTitle.SetActiveRecursively(true);
	}
	/// <summary>
	/// Stops scrolling, puts the credits back at their start position and restores full opacity.
	/// </summary>
	public void ResetCredits()
	{
		CreditsScrolling = false;
	
		CreditsParent.position = _creditsResetPos;
		
		for(int i = 0; i < CreditsRendererArr.Length; i++)
		{
			Color tmp = CreditsRendererArr[i].sharedMaterial.color;
			tmp.a = 1f;
			CreditsRendererArr[i].sharedMaterial.color = tmp;
		}
	}
}
