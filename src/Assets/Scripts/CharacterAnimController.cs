/*
 * Drives the main character's sprite from MainCharacter's state on each LateUpdate, covering hurt,
 * fall, jump, the double-jump spin, walk, brake and a two-part idle wait animation, and mirrors it
 * to match the facing direction. Timed effects (god-mode colour cycling, hurt blinking, temporary
 * gun display) and the looping idle sound are chained through WaitManager.Wait callbacks. Each
 * chain is guarded by a flag or counter, so stopping it or starting it again leaves one live
 * chain. A Playing-state event restores colour, rotation, facing, flags and counters, and returns
 * to the idle animation.
 */
using UnityEngine;
using System.Collections;

public class CharacterAnimController : PauseableObject
{
	public float WalkFpsRatio;
	public float WalkFpsMin;
	public float WaitTime;
	public float BlinkDuration;
	public float HurtFadeValue;
	public float DoubleJumpRotateSpeed;
	public float GunShowDuration;
	public float GodModeColorChangeDelay;

	public int WaitFirstPartAnimIndex;
	public int WalkAnimIndex;
	public int GunWalkAnimIndex;

	public PackedSprite MySprite;

	private MainCharacter _mainCharacter;
	private float _waitedTime,_rot;
	private bool _isFaceRight,_blinking,_showDoubleJump,_showGun,_isGodMode,_resetIsFaceRight;
	private Color _mainColor,_fadeColor;
	private int _showGunCount,_hideGunCount;
	private int _blinkCount;
	private Transform _sprTransform;
	/// <summary>
	/// -1 means no wait sound is being tracked.
	/// </summary>
	private int _waitFirstPartAudioIndex = -1;
	private int _waitSecondPartAudioIndex = -1;

	public bool IsFaceRight {get{return _isFaceRight;}}

	// Use this for initialization
	protected override void Start()
	{
		base.Start();
		_mainCharacter = MainCharacter.Instance;
		changeDir(GameSceneManager.Instance.IsCharacterFaceRight);
		_mainColor = MySprite.color;
		_fadeColor = _mainColor;
		_fadeColor.a = HurtFadeValue;
		_resetIsFaceRight = _isFaceRight;
		MySprite.SetAnimCompleteDelegate(onAnimationEnd);
		MySprite.SetAnimFrameDelegate(onEachFrame);
		_sprTransform = MySprite.transform;
	}

	public override void onGameState(GameState state)
	{
		base.onGameState(state);
		if(state == GameState.Playing) resetMe();
	}

	void resetMe()
	{
		MySprite.SetColor(_mainColor);
		_rot = 0f;
		resetWaitTimeAndStopWaitAudio();
		_sprTransform.rotation = Quaternion.identity;
		changeDir(_resetIsFaceRight);
		_blinking = _showDoubleJump = _showGun = _isGodMode = false;
		_showGunCount = _hideGunCount = _blinkCount = 0;
		MySprite.PlayAnim("idle");
	}

	void LateUpdate()
	{
		Vector2 speed = _mainCharacter.Speed;
		if(MainCharacter.Instance.IsHurtJump)
		{
			MySprite.DoAnim("hurt");
			resetWaitTimeAndStopWaitAudio();
			if(speed.x>0f)
			{
				// While hurt, the sprite faces against its horizontal speed.
				if(_isFaceRight) changeDir(false);
			}
			else if(speed.x<0f)
			{
				if(!_isFaceRight) changeDir(true);
			}
		}
		else
		{
			if(speed.y<0f)
			{
				if(_mainCharacter.IsDoubleJump && _showDoubleJump)
				{
					float amount = DoubleJumpRotateSpeed*Time.deltaTime;
					_rot+=amount;
					_sprTransform.rotation = Quaternion.AngleAxis(_isFaceRight?_rot:-_rot,CoreManager.Vector3Back);
					// The spin stops when the next step would reach 360 degrees; at 720 degrees
					// per second with 0.02 s frames the step is 14.4, so it ends once _rot reaches
					// 345.6.
					if(_rot>=360f-amount)
					{
						StopDoubleJumpAnimation();
					}
				}
				else
				{
					MySprite.DoAnim(_showGun?"fall-gun":"fall");
				}
				resetWaitTimeAndStopWaitAudio();
			}
			else if(speed.y>0f)
			{
				if(_showGun)
				{
					MySprite.DoAnim("jump-gun");
				}
				else if(_mainCharacter.IsDoubleJump)
				{
					_showDoubleJump = true;
					_rot+=DoubleJumpRotateSpeed*Time.deltaTime;
					_sprTransform.rotation = Quaternion.AngleAxis(_isFaceRight?_rot:-_rot,CoreManager.Vector3Back);
					MySprite.DoAnim("double-jump");
				}
				else
				{
					MySprite.DoAnim("jump");
				}
				resetWaitTimeAndStopWaitAudio();
			}
			if(speed.x>0f)
			{
				walkAnim(speed.x);
				if(!_isFaceRight) changeDir(true);
			}
			else if(speed.x<0f)
			{
				walkAnim(-speed.x);
				if(_isFaceRight) changeDir(false);
			}
			else if(_mainCharacter.IsOnGround && _waitedTime<WaitTime)
			{
				_waitedTime+=Time.deltaTime;
				if(_waitedTime>=WaitTime)
				{
					MySprite.DoAnim(_showGun?"idle-gun":"waitFirstPart");
					_waitFirstPartAudioIndex = SoundManager.Instance.PlaySFX(38,1);
				}
				else MySprite.DoAnim(_showGun?"idle-gun":"idle");
			}
		}
	}

	void walkAnim(float xSpeed)
	{
		// In the air this does nothing, leaving the jump or fall animation that LateUpdate chose.
		if(_mainCharacter.IsOnGround)
		{
			if(_showGun)
			{
				// Switching between the gun walk and the plain walk carries on from the next frame
				// of the current cycle instead of restarting it.
				if(MySprite.GetCurAnim().name=="walk")MySprite.PlayAnim("walk-gun",MySprite.GetCurAnim().GetCurPosition()+1);
				else MySprite.DoAnim("walk-gun");
				// Framerate follows speed, with a floor: with WalkFpsRatio 5, speed 3 gives 15
				// fps, while speed 1 gives 5, which is raised to WalkFpsMin if that is higher.
				float fps = xSpeed*WalkFpsRatio;
				if(fps<WalkFpsMin) fps = WalkFpsMin;
				MySprite.SetFramerate(fps);
			}
			else if(_mainCharacter.IsBraking)
			{
				MySprite.DoAnim("brake");
			}
			else
			{
				if(MySprite.GetCurAnim().name=="walk-gun")MySprite.PlayAnim("walk",MySprite.GetCurAnim().GetCurPosition()+1);
				else MySprite.DoAnim("walk");
				float fps = xSpeed*WalkFpsRatio;
				if(fps<WalkFpsMin) fps = WalkFpsMin;
				MySprite.SetFramerate(fps);
			}
			resetWaitTimeAndStopWaitAudio();
		}
	}

	void onAnimationEnd(SpriteBase spr)
	{
		// When the first wait part ends, this reports the achievement and starts the second part
		// together with its repeating sound.
		if(spr.CurAnimIndex == WaitFirstPartAnimIndex)
		{
			SocialManager.Instance.ReportAchievementProgress(AchievementsList.ava_answerphone,100f);
			MySprite.DoAnim("waitSecondPart");
			playWaitBAudio(0);
		}
	}

	void onEachFrame(SpriteRoot sprt, int frameNum)
	{
		if(MySprite.CurAnimIndex == WalkAnimIndex || MySprite.CurAnimIndex == GunWalkAnimIndex)
		{
			// Footstep sounds play on frames 7 and 15 of either walk cycle, each at a random pitch
			// between 0.8 and 1.2.
			if(frameNum == 7)
			{
				SoundManager.Instance.SetSFXPitch(SoundManager.Instance.PlaySFX(5,1),Random.Range(0.8f,1.2f));
			}
			else if(frameNum == 15)
			{
				SoundManager.Instance.SetSFXPitch(SoundManager.Instance.PlaySFX(6,1),Random.Range(0.8f,1.2f));
			}
		}
	}

	void playWaitBAudio(int count)
	{
		// This replays the second wait sound once every animation length. After
		// resetWaitTimeAndStopWaitAudio zeroes _waitedTime, the next call finds it below WaitTime
		// and the chain ends.
		if(_waitedTime>=WaitTime)
		{
			_waitSecondPartAudioIndex = SoundManager.Instance.PlaySFX(39,1);
			WaitManager.Instance.Wait(MySprite.GetCurAnim().GetLength(),playWaitBAudio);
		}
	}

	void resetWaitTimeAndStopWaitAudio()
	{
		_waitedTime = 0f;
		if(_waitFirstPartAudioIndex>=0)
		{
			if(SoundManager.Instance.IsPlayingSFX(_waitFirstPartAudioIndex)) SoundManager.Instance.StopSFX(_waitFirstPartAudioIndex); 
			_waitFirstPartAudioIndex = -1;
		}
		if(_waitSecondPartAudioIndex>=0)
		{
			if(SoundManager.Instance.IsPlayingSFX(_waitSecondPartAudioIndex)) SoundManager.Instance.StopSFX(_waitSecondPartAudioIndex); 
			_waitSecondPartAudioIndex = -1;
		}
	}

	void changeDir(bool right)
	{
		_isFaceRight = right;
		if(_isFaceRight)
		{
			// Facing is set by the sign of the sprite width, so a negative width mirrors the
			// sprite to face left.
			MySprite.SetSize(Mathf.Abs(MySprite.width),MySprite.height);
		}
		else
		{
			MySprite.SetSize(-Mathf.Abs(MySprite.width),MySprite.height);
		}
	}

	public void StartGodMode()
	{
		_isGodMode = true;
		godModeColorChange(0);
	}

	public void StopGodMode()
	{
		MySprite.SetColor(CoreManager.ColorWhite);
		_isGodMode = false;
	}

	void godModeColorChange(int count)
	{
		if(_isGodMode)
		{
			// Colours cycle yellow, magenta, cyan, one step per GodModeColorChangeDelay, until
			// StopGodMode clears the flag.
			switch(count%3)
			{
				case 0:
					MySprite.SetColor(CoreManager.ColorYellow);
					break;
				case 1:
					MySprite.SetColor(CoreManager.ColorMagenta);
					break;
				case 2:
					MySprite.SetColor(CoreManager.ColorCyan);
					break;
			}
			WaitManager.Instance.Wait(GodModeColorChangeDelay,godModeColorChange,++count);
		}
	}

	public void StartBlink()
	{
		_blinking = true;
		blinkColorChange(_blinkCount);
	}

	public void StopBlink()
	{
		_blinking = false;
		MySprite.SetColor(_mainColor);
	}

	void blinkColorChange(int count)
	{
		// Only the call carrying the current _blinkCount continues, so starting the blink again
		// leaves a single chain; odd counts show the main colour and even counts the faded one.
		if(_blinking && count == _blinkCount)
		{
			MySprite.SetColor((count%2==1)?_mainColor:_fadeColor);
			WaitManager.Instance.Wait(BlinkDuration,blinkColorChange,++_blinkCount);
		}		
	}

	public void StopDoubleJumpAnimation()
	{
		_showDoubleJump = false;
		StartCoroutine(correctRotation());
	}

	IEnumerator correctRotation()
	{
		// The rotation reset is deferred by one frame.
		yield return null;
		_rot = 0f;
		MySprite.transform.rotation = Quaternion.identity;
	}

	public void ShowGun()
	{
		// Each ShowGun schedules its own hideGun, and the gun hides only when the hides catch up
		// with the shows. For example, with a 2 s duration and shows at 0 s and 1 s, the hide at 2
		// s leaves it showing and the hide at 3 s removes it.
		_showGunCount++;
		_showGun = true;
		resetWaitTimeAndStopWaitAudio();
		if(_showDoubleJump)
		{
			StopDoubleJumpAnimation();
		}
		WaitManager.Instance.Wait(GunShowDuration,hideGun);
	}

	void hideGun(int count)
	{
		_hideGunCount++;
		if(_showGunCount == _hideGunCount)
		{
			_showGun = false;
		}
		resetWaitTimeAndStopWaitAudio();
	}

	public override void OnPauseResume(bool e)
	{
		// The sprite's enabled state follows e only after the player has started.
		if(GameSceneManager.Instance.PlayerStart) MySprite.enabled = e;
		base.OnPauseResume (e);
	}
}
