/*
 * Runs the in-level heads-up display and the end-of-level win menu as a pausable singleton. Start
 * caches components, freezes the digit sprites on their first frame, then hides the whole GUI one
 * fixed step later. SetActive(true) lays out the controls and the level-specific elements and ends
 * with resetMe, which returns hearts, timer, score, coins and trophies to their start state.
 * During play, other code pushes values through the Update*GUI methods, which write digits and
 * start fly-in and pulse effects. RunWinMenu starts a coroutine that counts up the time bonus and
 * the trophy multiplier, and FinishWinMenu can jump straight to the final values.
 */
using System.Linq;
using UnityEngine;

public class LevelGUI :  PauseableObject
{
    /// <summary>
    /// Singleton backing field that Awake overwrites, so Instance returns the LevelGUI that woke
    /// last.
    /// </summary>
    static LevelGUI _reference = null;
    public static LevelGUI Instance
    {
        get
        {
            return _reference;
        }
    }
	
    /// <summary>
    /// AlarmColor tints the timer digits and colon during the alarm windows before the trophy time
    /// and the max time. FlashColor is the starting colour of the full-screen flash.
    /// </summary>
    public UnityEngine.Color AlarmColor;
    public UnityEngine.Color FlashColor;

    [HideInInspector]
    public GameObject[] WinMenuTrophiesBWArr;

    /// <summary>
    /// Stays true from Flash until the fade reaches zero alpha, so callers can tell that a flash is
    /// still on screen.
    /// </summary>
    private bool _isShowingFlash = false;
    public bool IsShowingFlash
    {
        get
        {
            return _isShowingFlash;
        }
    }
    private bool _isFadeingFlash = false;
    /// <summary>
    /// _winMenuFinished is set when the win-menu coroutine completes or is skipped. _endReached
    /// freezes the timer digits and the alarm once the win menu starts. _isGoldHeartHide records
    /// whether the gold heart has been shrunk away.
    /// </summary>
    private bool _winMenuFinished = false;
    private bool _endReached = false;
    private bool _isGoldHeartHide = false;
    [HideInInspector]
    public float ItemsMoveDurationRatio = 1;
    [HideInInspector]
    public float NumberIncreaseRate = 1;
    [HideInInspector]
    public GameObject[] BossDisableObjectsArr;
    void Awake()
    {
        _reference = this;
        // Stores the full width before anything resizes the bar, so UpdateBossLifeBar can scale
        // from it.
        _maxBossLifeBar = BossLifeBar.width;
    }
    protected override void Start()
    {
        base.Start();
        _gameObject = gameObject;
        _flashGameObject = FlashSprite.gameObject;
        _flashGameObject.SetActiveRecursively(false);

        // Each digit sprite starts animation 0 and pauses at once, so its frame changes only when
        // code sets it. The Effect component of each digit is cached for size pulses.
        _scoreDigitEffectsArr = new Effect[ScoreDigitsArr.Length];
        for (int i = 0; i < ScoreDigitsArr.Length; i++)
        {
            ScoreDigitsArr[i].PlayAnim(0);
            ScoreDigitsArr[i].PauseAnim();
            _scoreDigitEffectsArr[i] = ScoreDigitsArr[i].GetComponent<Effect>();
        }
        _coinsCountDigitEffectsArr = new Effect[CoinsCountDigitsArr.Length];
        for (int i = 0; i < CoinsCountDigitsArr.Length; i++)
        {
            CoinsCountDigitsArr[i].PlayAnim(0);
            CoinsCountDigitsArr[i].PauseAnim();
            _coinsCountDigitEffectsArr[i] = CoinsCountDigitsArr[i].GetComponent<Effect>();
        }
        for (int i = 0; i < BulletCountDigitsArr.Length; i++)
        {
            BulletCountDigitsArr[i].PlayAnim(0);
            BulletCountDigitsArr[i].PauseAnim();
        }
        for (int i = 0; i < CoinTotalDigitsArr.Length; i++)
        {
            CoinTotalDigitsArr[i].PlayAnim(0);
            CoinTotalDigitsArr[i].PauseAnim();
        }

        // Scratch buffer for the three timer digits, reused on every tick.
        _timerTempDigitsArr = new int[TimerDigitsArr.Length];
        _timerDigitEffectsArr = new Effect[TimerDigitsArr.Length];
        for (int i = 0; i < TimerDigitsArr.Length; i++)
        {
            TimerDigitsArr[i].PlayAnim(0);
            TimerDigitsArr[i].PauseAnim();
            _timerDigitEffectsArr[i] = TimerDigitsArr[i].GetComponent<Effect>();
        }

        for (int i = 0; i < WinMenuGameScoreDigitsArr.Length; i++)
        {
            WinMenuGameScoreDigitsArr[i].PlayAnim(0);
            WinMenuGameScoreDigitsArr[i].PauseAnim();
        }
        for (int i = 0; i < ScoreMultipleDigitsArr.Length; i++)
        {
            ScoreMultipleDigitsArr[i].PlayAnim(0);
            ScoreMultipleDigitsArr[i].PauseAnim();
        }
        for (int i = 0; i < TotalScoreDigitsArr.Length; i++)
        {
            TotalScoreDigitsArr[i].PlayAnim(0);
            TotalScoreDigitsArr[i].PauseAnim();
        }
        for (int i = 0; i < HighScoreDigitsArr.Length; i++)
        {
            HighScoreDigitsArr[i].PlayAnim(0);
            HighScoreDigitsArr[i].PauseAnim();
        }

        _rotatingSemicircleSpr = RotatingSemicircle.GetComponent<PackedSprite>();
        _leftSemicircleSpr = LeftSemicircle.GetComponent<PackedSprite>();
        _rightSemicircleSpr = RightSemicircle.GetComponent<PackedSprite>();

        _newScoreColor = Color.white;
        _newScoreColor.a = 0;
        _newScoreGo = NewScoreEffect.gameObject;
        _newTimeGo = NewTimeEffect.gameObject;

        // Only the first multiplier digit is pulsed during the win-menu count.
        _scoreMultipleDigit = ScoreMultipleDigitsArr[0].GetComponent<Effect>();
        _endTimeTempArr = new int[EndTimeDigitsArr.Length];

        for (int i = 0; i < EndTimeDigitsArr.Length; i++)
        {
            EndTimeDigitsArr[i].PlayAnim(0);
            EndTimeDigitsArr[i].PauseAnim();
        }
        _guiCameraTr = GuiCamera.transform;
        Infinity.SetActiveRecursively(false);
        // SetActive(false) restores these start positions, undoing any runtime movement of the
        // menus when the GUI hides.
        _pauseMenuStartPos = PauseMenu.position;
        _gameOverMenuStartPos = GameOverMenu.position;
        _winMenuStartPos = WinMenu.position;
        _darkMenuBackSpr = DarkMenuBack.GetComponent<PackedSprite>();
        _darkMenuBackResetColor = Color.black;
        // Fully transparent black. The dark backdrop is reset to this colour on hide.
        _darkMenuBackResetColor.a = 0;

        // Update stays off until a flash starts fading, which is the only work Update does.
        enabled = false;
        _winMenuTrophiesColorGoArr = new GameObject[WinMenuTrophiesColorEffectArr.Length];
        _winMenuTrophiesColorTrArr = new Transform[WinMenuTrophiesColorEffectArr.Length];
        _inGameTrophiesPositionArr = new Vector3[WinMenuTrophiesColorEffectArr.Length];
        for (int i = 0; i < WinMenuTrophiesColorEffectArr.Length; i++)
        {
            _winMenuTrophiesColorGoArr[i] = WinMenuTrophiesColorEffectArr[i].gameObject;
            _winMenuTrophiesColorTrArr[i] = WinMenuTrophiesColorEffectArr[i].transform;
            // InGameTrophiesTrArr must be at least as long as WinMenuTrophiesColorEffectArr. The
            // stored position takes the world z of _endPos in the win-menu trophy's space, so a
            // fly-in starts at the depth where it ends. SetActive(true) refreshes x and y.
            _inGameTrophiesPositionArr[i] = InGameTrophiesTrArr[i].position;
            _inGameTrophiesPositionArr[i].z = _winMenuTrophiesColorTrArr[i].TransformPoint(_endPos).z;

            WinMenuTrophiesColorEffectArr[i].enabled = false;
        }

        _heartsDeltaArr = new Vector3[HeartsEffectsArr.Length];

        _heartsParentRightPos = HeartsParent.localPosition;
        // Offsets of the coin, diamond and puzzle icons (entries 1, 3 and 4 of
        // InGameTrophiesTrArr) from the GUI camera. Subtracting one from a caller's delta turns it
        // into an icon-relative start for a fly-in.
        _coinDelta = InGameTrophiesTrArr[1].position - _guiCameraTr.position;
        _diamondColorEffect = InGameTrophiesTrArr[3].GetComponent<Effect>();
        _diamondDelta = InGameTrophiesTrArr[3].position - _guiCameraTr.position;
        // The diamond and puzzle icons start shrunk to size 0.
        _diamondColorEffect.StopSizeChange(0);
        _puzzleColorEffect = InGameTrophiesTrArr[4].GetComponent<Effect>();
        _puzzleDelta = InGameTrophiesTrArr[4].position - _guiCameraTr.position;
        _puzzleColorEffect.StopSizeChange(0);
        StartCoroutine(iStart());
    }
    System.Collections.IEnumerator iStart()
    {
        // Waits one fixed step, then hides the GUI. SetActive(false) needs _gameObject, assigned
        // above, and returns early if the object is already inactive.
        yield return new WaitForFixedUpdate();
        SetActive(false);
    }

    /// <summary>
    /// Reset clears the HUD. Pause and Resume show and hide the dark backdrop behind the menus.
    /// </summary>
    public override void onGameState(GameState state)
    {
        base.onGameState(state);
        switch (state)
        {
            case GameState.Reset:
                resetMe();
                break;
            case GameState.Pause:
                DarkMenuBack.SetActiveRecursively(true);
                break;
            case GameState.Resume:
                DarkMenuBack.SetActiveRecursively(false);
                break;
        }
    }

    /// <summary>
    /// Order matters here: hearts are reset first, then the flash and flags. Next the dial goes to
    /// state 0, before UpdateTimerGUI(0) computes the needle from _addValue and _multiplyValue.
    /// Clearing _endReached lets the timer digits update again.
    /// </summary>
    private void resetMe()
    {
        resetHeartGUI();
        _flashGameObject.SetActiveRecursively(false);

        // The chained assignment sets all four to false. Disabling the component stops any fade in
        // progress.
        enabled = _isShowingFlash = _isFadeingFlash = _endReached = false;
        _isCountDown = true;
        _countDownRot = 0;
        Infinity.SetActiveRecursively(false);
        TimerNumbers.SetActiveRecursively(true);
        updateSemicircles(0);
        foreach (Effect timerEffect in _timerDigitEffectsArr)
        {
            // Returns any timer digit left enlarged by an alarm pulse to size 1.
            timerEffect.StopSizeChange(1);
        }
        UpdateTimerGUI(0);
        UpdateInGameScoreGUI(0);
        // With zero or false, these calls clear or hide their icons without flying anything in.
        UpdateCoinsCountGUI(0, CoreManager.Vector3Zero);
        UpdateDiamondGUI(false, CoreManager.Vector3Zero);
        UpdatePuzzleGUI(false, CoreManager.Vector3Zero);
        // Bullet digits start at the level's maximum, and only on levels that have bullets.
        if (GameSceneManager.Instance.LevelDataObject.BulletMaxCount>0)
            MainManager.Instance.UpdateNumberGUI(GameSceneManager.Instance.LevelDataObject.BulletMaxCount, BulletCountDigitsArr);
    }

    /// <summary>
    /// Alpha falls by _fadeSpeed per second, so with fadeSpeed 2 a full-alpha flash is gone after
    /// 0.5 seconds. Once alpha drops below zero it is clamped, the flash is hidden and this
    /// component disables itself again.
    /// </summary>
    private void Update()
    {
        if (_isFadeingFlash)
        {
            _flashColor.a -= _fadeSpeed * Time.deltaTime;
            if (_flashColor.a < 0)
            {
                _flashColor.a = 0;
                _flashGameObject.SetActiveRecursively(false);
                _isFadeingFlash = enabled = _isShowingFlash = false;
            }
            FlashSprite.SetColor(_flashColor);
        }
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
    /// <summary>
    /// Shows the flash at FlashColor, and after duration seconds WaitManager calls fadeFlash to
    /// start the fade. If a fade is already running, the colour jumps back to full but fading
    /// continues at once, because _isFadeingFlash stays set.
    /// </summary>
    public void Flash(float duration, float fadeSpeed)
    {
        _isShowingFlash = true;
        _fadeSpeed = fadeSpeed;
        _flashGameObject.SetActiveRecursively(true);
        FlashSprite.SetColor(FlashColor);
        _flashColor = FlashColor;
        WaitManager.Instance.Wait(duration, fadeFlash);
    }
    /// <summary>
    /// The count argument is ignored. Enabling the component is what lets Update run the fade.
    /// </summary>
    void fadeFlash(int count)
    {
        enabled = _isFadeingFlash = true;
    }
    /// <summary>
    /// _heartLastIndex always becomes NumberOfLevelHearts - 1. When the heart count equals the slot
    /// count, every slot but the last is shown, the last shrinks to 0, and the gold heart shows
    /// with its particles: 3 hearts and 3 slots show slots 0 and 1. Otherwise only slot 0 shows and
    /// the gold heart is hidden.
    /// </summary>
    private void resetHeartGUI()
    {
        _heartLastIndex = MainCharacter.Instance.NumberOfLevelHearts - 1;
        int i = 0;
        if (MainCharacter.Instance.NumberOfLevelHearts == HeartsEffectsArr.Length)
        {
            for (i = 0; i < MainCharacter.Instance.NumberOfLevelHearts - 1; i++)
            {
                HeartsEffectsArr[i].StopSizeChange(1);
            }
            HeartsEffectsArr[MainCharacter.Instance.NumberOfLevelHearts - 1].StopSizeChange(0);
            _isGoldHeartHide = false;
            GoldHeartEffect.StopSizeChange(1);
            GoldHeartParticle.Play();
        }
        else
        {
            HeartsEffectsArr[0].StopSizeChange(1);
            for (i = 1; i < HeartsEffectsArr.Length; i++)
            {
                HeartsEffectsArr[i].StopSizeChange(0);
            }
            _isGoldHeartHide = true;
            GoldHeartEffect.StopSizeChange(0);
            GoldHeartParticle.Stop();
        }
    }

	/// <summary>
	/// Moves the displayed hearts one step toward index per call, so a jump of two needs two calls,
	/// and an equal index does nothing. A gain shows the next slot and flies it from deltaPos,
	/// rebased from a camera offset to the slot's offset, to _endPos. A loss shrinks the last shown
	/// slot over 0.3 seconds, and shrinks the gold heart once MainCharacter no longer has it.
	/// </summary>
	public void UpdateHeartGUI(int index, Vector3 deltaPos)
    {
        if (_heartLastIndex < index)//+heart
        {
            _heartLastIndex++;
            HeartsEffectsArr[_heartLastIndex].StopSizeChange(1);
            deltaPos -= _heartsDeltaArr[_heartLastIndex];
            deltaPos.z = _endPos.z;
            HeartsEffectsArr[_heartLastIndex].StartMove(deltaPos, _endPos, Vector3.Magnitude(deltaPos - _endPos) * ItemsMoveDurationRatio);
        }
        else if (_heartLastIndex > index)//-heart
        {
            if (!MainCharacter.Instance.HasGoldHeart && !_isGoldHeartHide)
            {
                GoldHeartParticle.Stop();
                _isGoldHeartHide = true;
                GoldHeartEffect.StartSizeChange(1, 0, 0.3f);
            }
            // Any fly-in still running on this slot is ended at _endPos before the shrink starts.
            HeartsEffectsArr[_heartLastIndex].StopMove(_endPos);
            HeartsEffectsArr[_heartLastIndex].StopSizeChange(1);
            HeartsEffectsArr[_heartLastIndex].StartSizeChange(1, 0, 0.3f);
            _heartLastIndex--;
        }
    }

	/// <summary>
	/// Sizes are reset to 1 before the number is written and refreshed after it. A positive score
	/// pops the digits to NumberIncreaseRate in 0.1 seconds, and iDecreaseScoreSize shrinks them
	/// back. Zero leaves them settled at size 1.
	/// </summary>
	public void UpdateInGameScoreGUI(int score)
    {
        foreach (Effect effect in _scoreDigitEffectsArr)
        {
            effect.StopSizeChange(1);
        }
        MainManager.Instance.UpdateNumberGUI(score, ScoreDigitsArr);
        if (score > 0)
        {
            foreach (Effect effect in _scoreDigitEffectsArr)
            {
                effect.UpdateSpriteSize();
                effect.StartSizeChange(1, NumberIncreaseRate, 0.1f);
            }
            StartCoroutine(iDecreaseScoreSize());
        }
        else
        {
            foreach (Effect effect in _scoreDigitEffectsArr)
            {
                effect.UpdateSpriteSize();
                effect.StopSizeChange(1);
            }
        }
    }
    /// <summary>
    /// Starts the shrink once the 0.1-second grow has finished. Each score update starts its own
    /// copy of this coroutine.
    /// </summary>
    System.Collections.IEnumerator iDecreaseScoreSize()
    {
        yield return new WaitForSeconds(0.1f);
        foreach (Effect effect in _scoreDigitEffectsArr)
        {
            effect.StartSizeChange(NumberIncreaseRate, 1, 0.1f);
        }
    }

    /// <summary>
    /// A positive count sends a pooled coin from deltaPos to the coin icon, and the digits are
    /// written only when it arrives, after the same duration. The shine particles play when count
    /// reaches the level's CoinTotal and that total is positive. Zero or less stops the shine and
    /// writes the digits immediately.
    /// </summary>
    public void UpdateCoinsCountGUI(int count, Vector3 deltaPos)
    {
        if (count > 0)
        {
            deltaPos -= _coinDelta;
            deltaPos.z = _endPos.z;
            float duration = Vector3.Magnitude(deltaPos - _endPos) * ItemsMoveDurationRatio;
            GuiMoveingCoinPool.Ready(new object[] { deltaPos, _endPos, duration });
            StartCoroutine(iUpdateCoinsCountGUI(count,duration));
            if (count == GameSceneManager.Instance.CoinTotal && GameSceneManager.Instance.CoinTotal>0)
                CoinShineParticle.Play();
        }
        else
        {
            CoinShineParticle.Stop();
            foreach (Effect effect in _coinsCountDigitEffectsArr)
            {
                effect.StopSizeChange(1);
            }
            MainManager.Instance.UpdateNumberGUI(count, CoinsCountDigitsArr);
            foreach (Effect effect in _coinsCountDigitEffectsArr)
            {
                effect.UpdateSpriteSize();
            }
        }
    }
    /// <summary>
    /// After the flight, the digits change only if GameSceneManager's CoinsCount is still at least
    /// count. If it has dropped meanwhile, say to 0 while count was 5, the display is left alone.
    /// The same check after the 0.1-second pop also skips the shrink.
    /// </summary>
    System.Collections.IEnumerator iUpdateCoinsCountGUI(int count, float duration)
    {
        if (duration>0)
            yield return new WaitForSeconds(duration);
        if (GameSceneManager.Instance.CoinsCount >= count)
        {
            foreach (Effect effect in _coinsCountDigitEffectsArr)
            {
                effect.StopSizeChange(1);
            }
            MainManager.Instance.UpdateNumberGUI(count, CoinsCountDigitsArr);
            foreach (Effect effect in _coinsCountDigitEffectsArr)
            {
                effect.UpdateSpriteSize();
                effect.StartSizeChange(1, NumberIncreaseRate, 0.1f);
            }
            yield return new WaitForSeconds(0.1f);
        }
        if (GameSceneManager.Instance.CoinsCount >= count)
        {
            foreach (Effect effect in _coinsCountDigitEffectsArr)
            {
                effect.StartSizeChange(NumberIncreaseRate, 1, 0.1f);
            }
        }
    }

    public void UpdateBulletCountGUI(int count)
    {
        MainManager.Instance.UpdateNumberGUI(count, BulletCountDigitsArr); 
    }

    /// <summary>
    /// Showing plays the diamond particles and flies the icon in from deltaPos, rebased by
    /// _diamondDelta. Hiding stops the particles, ends any move at _endPos and shrinks the icon to
    /// 0. UpdatePuzzleGUI follows the same steps for the puzzle icon.
    /// </summary>
    public void UpdateDiamondGUI(bool visible, Vector3 deltaPos)
    {
        if (visible)
        {
            DiamondParticle.Play();
            _diamondColorEffect.StopSizeChange(1);
            deltaPos -= _diamondDelta;
            deltaPos.z = _endPos.z;
            _diamondColorEffect.StartMove(deltaPos, _endPos, Vector3.Magnitude(deltaPos - _endPos) * ItemsMoveDurationRatio);
        }
        else
        {
            DiamondParticle.Stop();
            _diamondColorEffect.StopMove(_endPos);
            _diamondColorEffect.StopSizeChange(0);
        }
    }

    public void UpdatePuzzleGUI(bool visible, Vector3 deltaPos)
    {
        if (visible)
        {
            PuzzleParticle.Play();
            _puzzleColorEffect.StopSizeChange(1);
            deltaPos -= _puzzleDelta;
            deltaPos.z = _endPos.z;
            _puzzleColorEffect.StartMove(deltaPos, _endPos, Vector3.Magnitude(deltaPos - _endPos) * ItemsMoveDurationRatio);
        }
        else
        {
            PuzzleParticle.Stop();
            _puzzleColorEffect.StopMove(_endPos);
            _puzzleColorEffect.StopSizeChange(0);
        }
    }

    /// <summary>
    /// The level's trophy time, loaded in SetActive(true). It sets the first alarm window and the
    /// dial's first circle.
    /// </summary>
    private int _trophyTime = 0;
    /// <summary>
    /// Values of 600 and above show the infinity sign instead of digits, since three digits top out
    /// at 9:59, that is 599.
    /// </summary>
    public void UpdateTimerGUI(int passedTime)
    {
        if (passedTime < 600)
        {
            if (!_endReached)
            {
                int tInt = passedTime;
                // Splits passedTime into seconds ones, seconds tens (base 6) and minutes: 125
                // gives 5, then 12 % 6 = 2, then 2, that is 2:25.
                _timerTempDigitsArr[0] = tInt % 10; tInt /= 10;
                _timerTempDigitsArr[1] = tInt % 6; tInt /= 6;
                _timerTempDigitsArr[2] = tInt % 10;
                for (int i = 0; i < TimerDigitsArr.Length; i++)
                {
                    // The frame index equals the digit, so only digits whose frame differs are set
                    // again.
                    if (TimerDigitsArr[i].GetCurAnim().GetCurPosition() != _timerTempDigitsArr[i])
                    {
                        TimerDigitsArr[i].PlayAnim(0);
                        TimerDigitsArr[i].SetCurFrame(_timerTempDigitsArr[i]);
                        TimerDigitsArr[i].PauseAnim();
                        _timerDigitEffectsArr[i].UpdateSpriteSize();
                    }
                }

                // Alarm windows are [trophy - AlarmTime, trophy) and [max - AlarmTime, max). With
                // trophy 60, max 120 and AlarmTime 10, the alarm runs at 50-59 and 110-119. Every
                // other value takes this first branch.
                if (passedTime < _trophyTime - AlarmTime         //alarm before trophyTime
                    || (passedTime >= _trophyTime && passedTime < GameSceneManager.Instance.LevelMaxTime - AlarmTime      //alarm before maxtime
                        || passedTime >= GameSceneManager.Instance.LevelMaxTime))
                {
                    if (_isAlarm)
                    {
                        // Leaving an alarm window exactly at the trophy time or the max time plays
                        // an extra sound. The colour returns to white either way.
                        if (passedTime == _trophyTime || passedTime == GameSceneManager.Instance.LevelMaxTime)
                        {
                            SoundManager.Instance.PlaySFX(30);
                        }
                        _isAlarm = false;
                        changeTimerColor(CoreManager.ColorWhite);
                    }
                }
                else
                {
                    // A pulse coroutine starts on every alarm tick, but the colour changes only on
                    // entry to the window.
                    StartCoroutine(iTimerAlarm());
                    if (!_isAlarm)
                    {
                        _isAlarm = true;
                        changeTimerColor(AlarmColor);
                    }
                }
            }
            // Needle angle = (_addValue - passedTime) * _multiplyValue. Up to the trophy time the
            // needle turns from 0 to -360, then it turns another full circle between trophy time
            // and max time. With trophy 60 and max 120, t=30 gives -180 and t=90 gives (60-90)*6 =
            // -180.
            if (_isCountDown)
            {
                switch (semicircleState)
                {
                    case 0://normal
                        if (passedTime > _halfTrophyTime)//half of trophy time
                        {
                            updateSemicircles(1);
                        }
                        break;
                    case 1:
                        if (passedTime > _trophyTime)
                        {
                            updateSemicircles(2);
                        }
                        break;
                    case 2:
                        if (passedTime > _halfwayToMaxTime)//halfway from trophy time to max time
                        {
                            updateSemicircles(3);
                        }
                        break;
                    case 3:
                        if (passedTime >= GameSceneManager.Instance.LevelMaxTime)
                        {
                            // Zeroing the multiplier in this same tick sets the needle to 0.
                            // Clearing _isCountDown then stops later updates, so it stays there.
                            _multiplyValue = 0;
                            _isCountDown = false;
                        }
                        break;
                }
                _countDownRot = (_addValue - passedTime) * _multiplyValue;
                Needle.rotation = Quaternion.Euler(0, 0, _countDownRot);
                RotatingSemicircle.rotation = Needle.rotation;
            }
        }
        else
        {
            // The max-level-time achievement is reported only when the infinity sign first
            // appears. resetMe hides the sign again.
            if (!Infinity.active)
            {
                SocialManager.Instance.ReportAchievementProgress(AchievementsList.ava_maxleveltime);
                Infinity.active = true;
                TimerNumbers.SetActiveRecursively(false);
            }
        }
    }

    private void changeTimerColor(Color color)
    {
        foreach (PackedSprite ts in TimerDigitsArr)
        {
            ts.SetColor(color);
        }
        ColonSpr.SetColor(color);
    }
    /// <summary>
    /// Grows the timer digits to 1.5 over 0.15 seconds, then shrinks them back only if _isAlarm is
    /// still set.
    /// </summary>
    System.Collections.IEnumerator iTimerAlarm()
    {
        SoundManager.Instance.PlaySFX(29);
        foreach (Effect timerEffect in _timerDigitEffectsArr)
        {
            timerEffect.StartSizeChange(1, 1.5f, 0.15f);
        }
        yield return new WaitForSeconds(0.15f);
        if (_isAlarm)
        {
            foreach (Effect timerEffect in _timerDigitEffectsArr)
            {
                timerEffect.StartSizeChange(1.5f, 1, 0.15f);
            }
        }
    }
 
    /// <summary>
    /// Phases: 0 lasts until half the trophy time, 1 until the trophy time, 2 until halfway to max,
    /// 3 until max. Each change swaps the two half-discs between z 0 and z 2 and recolours them,
    /// using CountDownColorsArr entries 0-2. From phase 2 the after-trophy speed applies and
    /// _addValue becomes the trophy time, so the needle starts a new circle.
    /// </summary>
    void updateSemicircles(int state)
    {
        semicircleState = state;
        switch (state)
        {
            case 0:
                LeftSemicircle.localPosition = _countDownBackPos;
                RightSemicircle.localPosition = _countDownFrontPos;
                _rotatingSemicircleSpr.SetColor(CountDownColorsArr[0]);
                _leftSemicircleSpr.SetColor(CountDownColorsArr[0]);
                _rightSemicircleSpr.SetColor(CountDownColorsArr[1]);
                _multiplyValue = _rotSpeedBeforeTrophy;
                _addValue = 0;
                break;
            case 1:
                LeftSemicircle.localPosition = _countDownFrontPos;
                RightSemicircle.localPosition = _countDownBackPos;
                _rotatingSemicircleSpr.SetColor(CountDownColorsArr[0]);
                _leftSemicircleSpr.SetColor(CountDownColorsArr[1]);
                _rightSemicircleSpr.SetColor(CountDownColorsArr[1]);
                _multiplyValue = _rotSpeedBeforeTrophy;
                _addValue = 0;
                break;
            case 2:
                LeftSemicircle.localPosition = _countDownBackPos;
                RightSemicircle.localPosition = _countDownFrontPos;
                _rotatingSemicircleSpr.SetColor(CountDownColorsArr[1]);
                _leftSemicircleSpr.SetColor(CountDownColorsArr[1]);
                _rightSemicircleSpr.SetColor(CountDownColorsArr[2]);
                _multiplyValue = _rotSpeedAfterTrophy;
                _addValue = _trophyTime;
                break;
            case 3:
                LeftSemicircle.localPosition = _countDownFrontPos;
                RightSemicircle.localPosition = _countDownBackPos;
                _rotatingSemicircleSpr.SetColor(CountDownColorsArr[1]);
                _leftSemicircleSpr.SetColor(CountDownColorsArr[2]);
                _rightSemicircleSpr.SetColor(CountDownColorsArr[2]);
                _multiplyValue = _rotSpeedAfterTrophy;
                _addValue = _trophyTime;
                break;
        }
    }

    public PackedSprite BossLifeBar;
    /// <summary>
    /// value is a fraction of the full width, so 0.5 halves the bar. The height is unchanged.
    /// </summary>
    public void UpdateBossLifeBar(float value)
    {
        BossLifeBar.SetSize(value * _maxBossLifeBar, BossLifeBar.height);
    }

    /// <summary>
    /// Turns the touch-control colliders and the pause/reset colliders on or off independently.
    /// </summary>
    public void SetPlayButtonsState(bool cotrolsState, bool pauseResetState)
    {
        foreach (Collider col in ControlButtonsArr)
        {
            col.enabled = cotrolsState;
        }
        PuaseBtn.enabled = ResetBtn.enabled = pauseResetState;
    }


	/// <summary>
	/// _endReached is set first, so the timer digits freeze while the count-up moves only the dial.
	/// The coroutine is started by name so that FinishWinMenu can stop it with
	/// StopCoroutine(string).
	/// </summary>
	public void RunWinMenu()
    {
        _endReached = true;
        StartCoroutine("iRunWinMenu");
    }
    /// <summary>
    /// Returns true if the animation already finished. Otherwise it stops the coroutine, writes the
    /// final values and returns false. Final score = (InGameScore + (max - EndTimeInt) * TimeScore)
    /// * (1 + trophies): 1000 + (120 - 100) * 5 = 1100, times 3 for two trophies gives 3300, the
    /// same as the coroutine reaches.
    /// </summary>
    public bool FinishWinMenu()
    {
        if (_winMenuFinished)
        {
            return true;
        }
        StopCoroutine("iRunWinMenu");
        int winMenuGameScore = GameSceneManager.Instance.InGameScore;
        if (GameSceneManager.Instance.EndTimeInt < GameSceneManager.Instance.LevelMaxTime)
        {
            winMenuGameScore += (GameSceneManager.Instance.LevelMaxTime - GameSceneManager.Instance.EndTimeInt) * GameSceneManager.Instance.TimeScore;
            MainManager.Instance.UpdateNumberGUI(winMenuGameScore, WinMenuGameScoreDigitsArr);
            // Forcing phase 2 lets the max-time update step to phase 3 and put the needle at -360
            // in one call, if the countdown is still running. With _endReached set, the digits
            // stay as they are.
            semicircleState = 2;
            UpdateTimerGUI(GameSceneManager.Instance.LevelMaxTime);
        }
        int scoreMultiply = 1;
        for (int i = 0; i < WinMenuTrophiesColorEffectArr.Length; i++)
        {
            if (MainManager.Instance.GetLevelTrophyState(GameSceneManager.Instance.LevelId, i))
            {
                // With its Effect disabled and its local position set to _endPos, the trophy sits
                // at its rest spot without flying.
                _winMenuTrophiesColorGoArr[i].active = true;
                WinMenuTrophiesColorEffectArr[i].enabled = false;
                _winMenuTrophiesColorTrArr[i].localPosition = _endPos;
                WinMenuTrophiesColorEffectArr[i].StopSizeChange(1);
                scoreMultiply++;
            }
        }
        MainManager.Instance.UpdateNumberGUI(scoreMultiply, ScoreMultipleDigitsArr);
        winMenuGameScore *= scoreMultiply;
        _scoreMultipleDigit.StopSizeChange(1);
        MainManager.Instance.UpdateNumberGUI(winMenuGameScore, TotalScoreDigitsArr);
        // The new-best labels appear at once, at full fade and size. The new-score label also
        // needs a previous high score above zero.
        if (MainManager.Instance.GetLevelTime(GameSceneManager.Instance.LevelId) < GameSceneManager.Instance.PrevLowTime)
        {
            _newTimeGo.SetActiveRecursively(true);
            NewTimeEffect.StopFade(true);
            NewTimeEffect.StopSizeChange(1);
        }
        if (winMenuGameScore > GameSceneManager.Instance.PrevHighScore && GameSceneManager.Instance.PrevHighScore>0)
        {
            SocialManager.Instance.ReportAchievementProgress(AchievementsList.ava_improvescorextimes, 5);
            _newScoreGo.SetActiveRecursively(true);
            NewScoreEffect.StopFade(true);
            NewScoreEffect.StopSizeChange(1);
        }
        _winMenuFinished = true;
        WinMenuEffect.StartShake(20, 0.35f);
        SoundManager.Instance.PlaySFX(64);
        // Stops the count-up sound if it is playing. -1 marks that no sound is held.
        SoundManager.Instance.StopSFX(_countingTimesAudioIndex);
        _countingTimesAudioIndex = -1;

        SocialManager.Instance.ReportAchievementProgress(AchievementsList.ava_skipscorecount, 100);
        SocialManager.Instance.ReportScore(0, MainManager.Instance.GetTotalScore());
        return false;
    }
    /// <summary>
    /// Resets the labels and digits, shows the end time, chooses buttons, fades in and pauses. Then
    /// it flies in new trophies, counts up the time bonus, applies the trophy multipliers and
    /// reveals the new-best labels. FinishWinMenu can end it at any yield.
    /// </summary>
    System.Collections.IEnumerator iRunWinMenu()
    {
        _winMenuFinished = false;
        _newScoreGo.SetActiveRecursively(false);
        _newTimeGo.SetActiveRecursively(false);
        int winMenuGameScore = GameSceneManager.Instance.InGameScore;
        int scoreMultiply = 1;

        MainManager.Instance.UpdateNumberGUI(winMenuGameScore, WinMenuGameScoreDigitsArr);
        MainManager.Instance.UpdateNumberGUI(winMenuGameScore, TotalScoreDigitsArr);
        MainManager.Instance.UpdateNumberGUI(scoreMultiply, ScoreMultipleDigitsArr);
        MainManager.Instance.UpdateNumberGUI(GameSceneManager.Instance.PrevHighScore, HighScoreDigitsArr);

        //update end time digits
        int tInt = Mathf.RoundToInt(GameSceneManager.Instance.EndTime * 100);
        // EndTime * 100 splits into hundredths, tenths, seconds ones, seconds tens (base 6) and
        // minutes: 83.456 rounds to 8346, giving 6, 4, 3, 2, 1, that is 1:23.46.
        _endTimeTempArr[0] = tInt % 10; tInt /= 10;
        _endTimeTempArr[1] = tInt % 10; tInt /= 10;
        _endTimeTempArr[2] = tInt % 10; tInt /= 10;
        _endTimeTempArr[3] = tInt % 6; tInt /= 6;
        _endTimeTempArr[4] = tInt % 10;             
        for (int i = 0; i < EndTimeDigitsArr.Length; i++)
        {
            if (EndTimeDigitsArr[i].GetCurAnim().GetCurPosition() != _endTimeTempArr[i])
            {
                EndTimeDigitsArr[i].PlayAnim(0);
                EndTimeDigitsArr[i].SetCurFrame(_endTimeTempArr[i]);
                EndTimeDigitsArr[i].PauseAnim();
            }
        }
        // Menu and Next appear only when no main-menu message is pending, this level's story has
        // been seen, and the next level for the current version type exists (above 0) and is
        // unlocked. Otherwise only Continue shows.
        if (MainManager.Instance.GetMainMenuMessageState() == 0 && MainManager.Instance.LastSeenStoryLevel >= GameSceneManager.Instance.LevelDataObject.StoryLevelId
            && ((PortalManager.MyVersionType == VersionTypes.Full && MainManager.Instance.NextUnlockLevelsFullArr[GameSceneManager.Instance.LevelId] > 0
                && MainManager.Instance.IsLevelUnlocked(MainManager.Instance.NextUnlockLevelsFullArr[GameSceneManager.Instance.LevelId]))
                || (PortalManager.MyVersionType == VersionTypes.Lite && MainManager.Instance.NextUnlockLevelsDemoArr[GameSceneManager.Instance.LevelId] > 0
                    && MainManager.Instance.IsLevelUnlocked(MainManager.Instance.NextUnlockLevelsDemoArr[GameSceneManager.Instance.LevelId]))
                        || (PortalManager.MyVersionType == VersionTypes.Free) && MainManager.Instance.NextUnlockLevelsFreeArr[GameSceneManager.Instance.LevelId] > 0
                    && MainManager.Instance.IsLevelUnlocked(MainManager.Instance.NextUnlockLevelsFreeArr[GameSceneManager.Instance.LevelId])))
        {
            WinMenuBtnObj.SetActiveRecursively(true);
            WinNextBtnObj.SetActiveRecursively(true);
            WinContinueBtnObj.SetActiveRecursively(false);
        }
        else
        {
            WinMenuBtnObj.SetActiveRecursively(false);
            WinNextBtnObj.SetActiveRecursively(false);
            WinContinueBtnObj.SetActiveRecursively(true);
        }
        DarkMenuBack.SetActiveRecursively(true);

        // The fade-in finishes before the game pauses. The Pause state also shows the dark
        // backdrop through onGameState.
        yield return StartCoroutine(FadeManager.Instance.IFade(FadeGroups.winMenuIn));
        CoreManager.Instance.SetState(GameState.Pause);

        yield return new WaitForSeconds(0.3f);
        // Only trophies whose state is set but whose coloured icon is still inactive fly in, since
        // SetActive(true) hid those unset when the level began. The duration is 0.001 per unit of
        // distance, so 500 units take 0.5 seconds, and zero distance skips the wait.
        for (int i = 0; i < WinMenuTrophiesColorEffectArr.Length; i++)
        {
            if (MainManager.Instance.GetLevelTrophyState(GameSceneManager.Instance.LevelId, i)
                && !_winMenuTrophiesColorGoArr[i].active)
            {
                SoundManager.Instance.PlaySFX(63);
                _winMenuTrophiesColorGoArr[i].active = true;
                Vector3 start = _winMenuTrophiesColorTrArr[i].InverseTransformPoint(_inGameTrophiesPositionArr[i]);
                float duration = Vector3.Magnitude(start - _winMenuTrophiesColorTrArr[i].localPosition) * 0.001f;
                WinMenuTrophiesColorEffectArr[i].StartMove(start, _winMenuTrophiesColorTrArr[i].localPosition, duration);
                if (duration > 0)
                {
                    yield return new WaitForSeconds(duration);
                }
                SoundManager.Instance.PlaySFX(64);
                WinMenuEffect.StartShake(20, 0.35f);
                yield return new WaitForSeconds(0.2f);
            }
        }
        // Counts from EndTimeInt + 1 up to LevelMaxTime, adding TimeScore per unit and moving the
        // dial. Each unit takes two frames, so 20 units take 40 frames.
        if (GameSceneManager.Instance.EndTimeInt < GameSceneManager.Instance.LevelMaxTime)
        {
            yield return new WaitForSeconds(0.3f);
            _countingTimesAudioIndex = SoundManager.Instance.PlaySFX(62);
            for (int i = GameSceneManager.Instance.EndTimeInt + 1; i <= GameSceneManager.Instance.LevelMaxTime; i++)
            {
                UpdateTimerGUI(i);
                winMenuGameScore += GameSceneManager.Instance.TimeScore;
                MainManager.Instance.UpdateNumberGUI(winMenuGameScore, WinMenuGameScoreDigitsArr);
                MainManager.Instance.UpdateNumberGUI(winMenuGameScore, TotalScoreDigitsArr);
                yield return null;
                yield return null;
            }
            SoundManager.Instance.StopSFX(_countingTimesAudioIndex);
            _countingTimesAudioIndex = -1;
        }
        yield return new WaitForSeconds(0.2f);

        // temp holds the score before multipliers, and each trophy adds one more copy of it: 1100
        // becomes 2200, then 3300.
        int temp = winMenuGameScore;
        for (int i = 0; i < WinMenuTrophiesColorEffectArr.Length; i++)
        {
            if (MainManager.Instance.GetLevelTrophyState(GameSceneManager.Instance.LevelId, i))
            {
                SoundManager.Instance.PlaySFX(54);
                // The trophy moves one unit along -forward for its pop and moves back afterwards.
                _winMenuTrophiesColorTrArr[i].position -= CoreManager.Vector3Forward;
                WinMenuTrophiesColorEffectArr[i].StartSizeChange(1, 2, 0.1f);
                _scoreMultipleDigit.StartSizeChange(1, 2, 0.1f);
                scoreMultiply++;
                MainManager.Instance.UpdateNumberGUI(scoreMultiply, ScoreMultipleDigitsArr);
                //update score
                winMenuGameScore += temp;
                MainManager.Instance.UpdateNumberGUI(winMenuGameScore, TotalScoreDigitsArr);
                yield return new WaitForSeconds(0.2f);
                WinMenuTrophiesColorEffectArr[i].StartSizeChange(2, 1, 0.1f);
                _scoreMultipleDigit.StartSizeChange(2, 1, 0.1f);
                yield return new WaitForSeconds(0.2f);

                _winMenuTrophiesColorTrArr[i].position += CoreManager.Vector3Forward;
            }
        }

        if (MainManager.Instance.GetLevelTime(GameSceneManager.Instance.LevelId) < GameSceneManager.Instance.PrevLowTime)
        {
            yield return new WaitForSeconds(0.2f);
            SoundManager.Instance.PlaySFX(63);
            _newTimeGo.SetActiveRecursively(true);
            NewTimeEffect.StartFade(true, 0.3f);
            NewTimeEffect.StartSizeChange(2, 1, 0.3f);
            yield return new WaitForSeconds(0.3f);
            SoundManager.Instance.PlaySFX(64);
            WinMenuEffect.StartShake(20, 0.35f);
        }
        // Requires a positive previous high score, so a first clear never shows the new-score
        // label.
        if (winMenuGameScore > GameSceneManager.Instance.PrevHighScore && GameSceneManager.Instance.PrevHighScore>0)
        {
            yield return new WaitForSeconds(0.2f);
            SoundManager.Instance.PlaySFX(63);
            _newScoreGo.SetActiveRecursively(true);
            NewScoreEffect.StartFade(true, 0.3f);
            NewScoreEffect.StartSizeChange(2, 1, 0.3f);
            yield return new WaitForSeconds(0.3f);
            SocialManager.Instance.ReportAchievementProgress(AchievementsList.ava_improvescorextimes, 5);
            SoundManager.Instance.PlaySFX(64);
            WinMenuEffect.StartShake(20, 0.35f);
        }

        // Reached only when the run was not skipped. FinishWinMenu reports the same total when it
        // skips.
        SocialManager.Instance.ReportScore(0, MainManager.Instance.GetTotalScore());
        _winMenuFinished = true;
    }

    /// <summary>
    /// Returns early when the object is already in the requested state. Activating lays out and
    /// configures the HUD for the current level, then calls resetMe. Deactivating restores the menu
    /// positions and the backdrop colour, then hides everything.
    /// </summary>
    public void SetActive(bool active)
    {
        if (active)
        {
            if (_gameObject.active)
            {
                return;
            }
            _gameObject.SetActiveRecursively(true);
            Vector3 pos;
            // Button positions come from MainManager while each button keeps its own z. ButtonsArr
            // must be at least as long as ButtonPositionsArr.
            for (int i = 0; i < MainManager.Instance.ButtonPositionsArr.Length; i++)
            {
                pos = MainManager.Instance.ButtonPositionsArr[i];
                pos.z = ButtonsArr[i].localPosition.z;
                ButtonsArr[i].localPosition = pos;
            }
            Color controlsColor = Color.white;
            controlsColor.a = MainManager.Instance.ControlsAlpha;
            for (int i = 0; i < ButtonsSprArr.Length; i++)
            {
                ButtonsSprArr[i].SetColor(controlsColor);
            }
            // The gun button works only when the gun is purchased and the level has bullets.
            // Otherwise it is greyed out at the controls alpha and its bullet counter is hidden.
            if (PurchaseManager.Instance.GunUnlocked && GameSceneManager.Instance.LevelDataObject.BulletMaxCount > 0)
            {
                BulletParentGUI.SetActiveRecursively(true);
                GunBtn.Enable = true;
            }
            else
            {
                BulletParentGUI.SetActiveRecursively(false);
                GunBtnDisableColor.a = controlsColor.a;
                GunBtn.GetComponent<PackedSprite>().SetColor(GunBtnDisableColor);
                GunBtnBackSpr.SetColor(GunBtnDisableColor);
                GunBtn.Enable = false;
            }

            //sort button indexes from left to right
            int[] sortedIndexesArr = new int[ButtonsArr.Length];
            // Selection sort over indexes by local x, leaving the buttons themselves in place.
            // Local x values 300, -200, 100, 0 give the order 1, 3, 2, 0.
            for (int i = 0; i < sortedIndexesArr.Length; i++)
            {
                sortedIndexesArr[i] = i;
            }
            for (int i = 0; i < ButtonsArr.Length - 1; i++)
            {
                int minIndex = i;
                float minX = ButtonsArr[sortedIndexesArr[i]].localPosition.x;
                for (int j = i + 1; j < ButtonsArr.Length; j++)
                {
                    if (ButtonsArr[sortedIndexesArr[j]].localPosition.x < minX)
                    {
                        minIndex = j;
                        minX = ButtonsArr[sortedIndexesArr[j]].localPosition.x;
                    }
                }
                if (minIndex != i)
                {
                    int swap = sortedIndexesArr[i];
                    sortedIndexesArr[i] = sortedIndexesArr[minIndex];
                    sortedIndexesArr[minIndex] = swap;
                }
            }
            BoxCollider[] collidersArr = new BoxCollider[ButtonsArr.Length];
            for (int i = 0; i < ButtonsArr.Length; i++)
            {
                collidersArr[i] = ButtonsArr[sortedIndexesArr[i]].GetComponent<BoxCollider>();
            }
            // Sorted buttons are paired as (0,1) and (2,3), and each pair's colliders are shifted
            // to meet halfway between the two buttons. With buttons at 0 and 100 and a width of
            // 80, the left centre becomes 50 - 40 = 10 (box -30..50), and the right centre becomes
            // -50 + 40 = -10 (box 50..130 at unit scale). This needs at least four buttons.
            pos = collidersArr[0].center;
            pos.x = (ButtonsArr[sortedIndexesArr[1]].position.x - ButtonsArr[sortedIndexesArr[0]].position.x) / 2f - collidersArr[0].size.x / 2f;
            collidersArr[0].center = pos;
            pos = collidersArr[1].center;
            pos.x = (ButtonsArr[sortedIndexesArr[0]].position.x - ButtonsArr[sortedIndexesArr[1]].position.x) / 2f + collidersArr[1].size.x / 2f;
            collidersArr[1].center = pos;
            pos = collidersArr[2].center;
            pos.x = (ButtonsArr[sortedIndexesArr[3]].position.x - ButtonsArr[sortedIndexesArr[2]].position.x) / 2f - collidersArr[2].size.x / 2f;
            collidersArr[2].center = pos;
            pos = collidersArr[3].center;
            pos.x = (ButtonsArr[sortedIndexesArr[2]].position.x - ButtonsArr[sortedIndexesArr[3]].position.x) / 2f + collidersArr[3].size.x / 2f;
            collidersArr[3].center = pos;

            // Input is read through the GUI camera from here on.
            InputManager.Instance.InputCamera = GuiCamera;
            // The crossed-out icons stay visible only while that volume is zero.
            if (SoundManager.Instance.SFX_SENVolume > 0)
            {
                EffectsCross.SetActiveRecursively(false);
            }
            if (SoundManager.Instance.MusicVolume > 0)
            {
                MusicCross.SetActiveRecursively(false);
            }
            MainManager.Instance.UpdateNumberGUI(GameSceneManager.Instance.CoinTotal, CoinTotalDigitsArr);
            switch (MainManager.Instance.LevelTypesArr[GameSceneManager.Instance.LevelId])
            {
                case LevelType.Normal:
                    if (PurchaseManager.Instance.GunUnlocked)
                    {
                        // Hearts stay at their start position when the gun is unlocked or on bonus
                        // levels. They move to HeartsGunLockPos x on normal levels without the
                        // gun, and are centred on boss levels.
                        HeartsParent.localPosition = _heartsParentRightPos;
                    }
                    else
                    {
                        HeartsParent.localPosition = new Vector3(HeartsGunLockPos.localPosition.x, HeartsParent.localPosition.y, HeartsParent.localPosition.z);
                    }
                    break;
                case LevelType.Boss:
                    HeartsParent.localPosition = new Vector3(0, HeartsParent.localPosition.y, HeartsParent.localPosition.z);
                    break;
                case LevelType.Bonus:
                    HeartsParent.localPosition = _heartsParentRightPos;
                    break;
            }
            // Heart offsets are measured after HeartsParent has moved, so heart fly-ins start from
            // the final layout.
            for (int i = 0; i < _heartsDeltaArr.Length; i++)
            {
                _heartsDeltaArr[i] = HeartsEffectsArr[i].transform.position - _guiCameraTr.position;
            }
            _trophyTime = GameSceneManager.Instance.LevelTrophyTime;
            // Dial speeds in degrees per time unit: trophy 60 and max 120 give 6 before the trophy
            // time and 6 after it.
            _rotSpeedBeforeTrophy = 360f / _trophyTime;
            _rotSpeedAfterTrophy = 360f / (GameSceneManager.Instance.LevelMaxTime - _trophyTime);
            _halfTrophyTime = _trophyTime / 2f;
            _halfwayToMaxTime = (GameSceneManager.Instance.LevelMaxTime + _trophyTime) / 2;
            updateSemicircles(0);
            // Boss levels hide BossDisableObjectsArr and the black-and-white trophies 1, 3 and 4,
            // and show a full boss bar. Bonus levels hide the diamond and puzzle placeholders and
            // trophies 2-4.
            switch (MainManager.Instance.LevelTypesArr[GameSceneManager.Instance.LevelId])
            {
                case LevelType.Normal:
                    BossLifeGUI.SetActiveRecursively(false);
                    break;
                case LevelType.Boss:
                    foreach (GameObject go in BossDisableObjectsArr)
                    {
                        go.SetActiveRecursively(false);
                    }
                    WinMenuTrophiesBWArr[1].SetActiveRecursively(false);
                    WinMenuTrophiesBWArr[3].SetActiveRecursively(false);
                    WinMenuTrophiesBWArr[4].SetActiveRecursively(false);
                    BossLifeGUI.SetActiveRecursively(true);
                    UpdateBossLifeBar(1);
                    break;
                case LevelType.Bonus:
                    DiamondBW.SetActiveRecursively(false);
                    PuzzleBW.SetActiveRecursively(false);
                    WinMenuTrophiesBWArr[2].SetActiveRecursively(false);
                    WinMenuTrophiesBWArr[3].SetActiveRecursively(false);
                    WinMenuTrophiesBWArr[4].SetActiveRecursively(false);
                    BossLifeGUI.SetActiveRecursively(false);
                    break;
            }
            // Refreshes the x and y that trophies fly from, keeping the z set in Start. It also
            // deactivates coloured trophies whose state is not yet set, which iRunWinMenu relies
            // on.
            for (int i = 0; i < WinMenuTrophiesColorEffectArr.Length; i++)
            {
                _inGameTrophiesPositionArr[i].x = InGameTrophiesTrArr[i].position.x;
                _inGameTrophiesPositionArr[i].y = InGameTrophiesTrArr[i].position.y;
                if (!MainManager.Instance.GetLevelTrophyState(GameSceneManager.Instance.LevelId, i))
                {
                    _winMenuTrophiesColorGoArr[i].active = false;
                }
            }
            // Pooled GUI coins are freed before resetMe clears the coin display.
            GuiMoveingCoinPool.FreePool();
            resetMe();
        }
        else
        {
            if (!_gameObject.active)
            {
                return;
            }
            // Disabling the component stops any flash fade while the GUI is hidden.
            _darkMenuBackSpr.SetColor(_darkMenuBackResetColor);
            PauseMenu.position = _pauseMenuStartPos;
            GameOverMenu.position = _gameOverMenuStartPos;
            WinMenu.position = _winMenuStartPos;
            enabled = false;
            _gameObject.SetActiveRecursively(false);
        }
    }

    public UnityEngine.Transform LeftSemicircle;
    public UnityEngine.Transform RightSemicircle;
    public UnityEngine.Transform RotatingSemicircle;
    public UnityEngine.Transform Needle;
    public GameObject DiamondBW;
    public GameObject PuzzleBW;
    public Camera GuiCamera;

    private GameObject _gameObject;
    private GameObject _flashGameObject;

    /// <summary>
    /// Cleared when the timer reaches max time, which freezes the dial. resetMe sets it again.
    /// </summary>
    private bool _isCountDown = true;

    /// <summary>
    /// Set while inside an alarm window. iTimerAlarm checks it before shrinking the digits.
    /// </summary>
    bool _isAlarm = false;

    private Color _flashColor;
    private Color _newScoreColor;
    private Color _darkMenuBackResetColor;
    private float _fadeSpeed = 0;

    /// <summary>
    /// Dial parameters set by SetActive(true) and updateSemicircles. The needle angle is (_addValue
    /// - time) * _multiplyValue.
    /// </summary>
    private float _countDownRot = 0;
    private float _rotSpeedBeforeTrophy;
    private float _rotSpeedAfterTrophy;
    private float _halfTrophyTime;
    private float _halfwayToMaxTime;
    private float _addValue = 0;
    private float _multiplyValue = 0;
    private float _maxBossLifeBar;
    /// <summary>
    /// Dial phase 0-3. Only updateSemicircles changes it, apart from the direct assignment in
    /// FinishWinMenu.
    /// </summary>
    private int semicircleState = 0;
    private PackedSprite _rotatingSemicircleSpr;
    private PackedSprite _leftSemicircleSpr;
    private PackedSprite _rightSemicircleSpr;
    private PackedSprite _darkMenuBackSpr;
    /// <summary>
    /// The two z values that the half-discs swap on each phase change.
    /// </summary>
    private Vector3 _countDownBackPos = new Vector3(0, 0, 0);
    private Vector3 _countDownFrontPos = new Vector3(0, 0, 2);

    private GameObject _newScoreGo;
    private GameObject _newTimeGo;
    /// <summary>
    /// Local target of every fly-in and rest position of the win-menu trophies, one unit along -z.
    /// </summary>
    private Vector3 _endPos = new Vector3(0, 0, -1);

    private Transform _guiCameraTr;

    private Transform _trophyParticleTr;

    public GameObject Infinity;
    public GameObject TimerNumbers;
    public GameObject EffectsCross;
    public GameObject MusicCross;

    [HideInInspector]
    public Effect[] HeartsEffectsArr;

    [HideInInspector]
    public int AlarmTime;
    [HideInInspector]
    public Transform[] InGameTrophiesTrArr;

    private Effect _scoreMultipleDigit;
    private Effect _diamondColorEffect;
    private Effect _puzzleColorEffect;

    private Vector3 _coinDelta;
    private Vector3 _diamondDelta;
    private Vector3 _puzzleDelta;

    private int[] _timerTempDigitsArr;
    private int[] _endTimeTempArr;

    /// <summary>
    /// Handle of the count-up sound, or -1 when none is playing.
    /// </summary>
    private int _countingTimesAudioIndex = -1;

    private Transform[] _winMenuTrophiesColorTrArr;
    private Vector3[] _inGameTrophiesPositionArr;
    private Vector3[] _heartsDeltaArr;
    private GameObject[] _winMenuTrophiesColorGoArr;
    private Effect[] _scoreDigitEffectsArr;
    private Effect[] _coinsCountDigitEffectsArr;
    private Effect[] _timerDigitEffectsArr;
    public GameObject WinMenuBtnObj;
    public GameObject WinContinueBtnObj;
    public GameObject WinNextBtnObj;
    public GameObject DarkMenuBack;
    public GameObject BossLifeGUI;
    public GameObject BulletParentGUI;
    public UI_Button GunBtn;
    public PackedSprite GunBtnBackSpr;
    public Color GunBtnDisableColor;
    public GameObject FacebookBtn;
    public GameObject TwitterBtn;
    /// <summary>
    /// Index of the last shown heart slot. UpdateHeartGUI moves it one step per call.
    /// </summary>
    private int _heartLastIndex;

    public Transform PauseMenu;
    [HideInInspector]
    public Transform HeartsParent;
    public Transform HeartsGunLockPos;
    public Transform GameOverMenu;
    public Transform WinMenu;
    private Vector3 _heartsParentRightPos;
    private Vector3 _pauseMenuStartPos;
    private Vector3 _gameOverMenuStartPos;
    private Vector3 _winMenuStartPos;

    public Effect WinMenuEffect;
    [HideInInspector]
    public Effect[] WinMenuTrophiesColorEffectArr;
    public Effect NewTimeEffect;
    public Effect NewScoreEffect;
    public Effect GoldHeartEffect;

    public ParticleSystem GoldHeartParticle;
    public ParticleSystem DiamondParticle;
    public ParticleSystem PuzzleParticle;
    public ParticleSystem CoinShineParticle;
    /// <summary>
    /// Supplies the coin sprites flown by UpdateCoinsCountGUI, and is emptied on each activation.
    /// </summary>
    public Pool GuiMoveingCoinPool;

    public PackedSprite FlashSprite;
    public PackedSprite ColonSpr;

    [HideInInspector]
    public PackedSprite[] ButtonsSprArr;
    [HideInInspector]
    public Transform[] ButtonsArr;
    [HideInInspector]
    public PackedSprite[] ScoreDigitsArr;
    [HideInInspector]
    public PackedSprite[] CoinTotalDigitsArr;
    [HideInInspector]
    public PackedSprite[] CoinsCountDigitsArr;
    [HideInInspector]
    public PackedSprite[] TimerDigitsArr;
    [HideInInspector]
    public PackedSprite[] BulletCountDigitsArr;
    [HideInInspector]
    public PackedSprite[] WinMenuGameScoreDigitsArr;
    [HideInInspector]
    public PackedSprite[] ScoreMultipleDigitsArr;
    [HideInInspector]
    public PackedSprite[] TotalScoreDigitsArr;
    [HideInInspector]
    public PackedSprite[] EndTimeDigitsArr;
    [HideInInspector]
    public PackedSprite[] HighScoreDigitsArr;

    public Collider PuaseBtn;
    public Collider ResetBtn;
    [HideInInspector]
    public Collider[] ControlButtonsArr;
    /// <summary>
    /// Needs at least three colours, one for each part of the dial's progress.
    /// </summary>
    [HideInInspector]
    public Color[] CountDownColorsArr;
}
