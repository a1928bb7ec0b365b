/*
 * Runs a boss as a state machine. StartAction switches on an action id, sets speed and animation,
 * and records the id in _lastActionId, which the animation, trigger and landing code read to pick
 * the next step. Idle loops lead to a run or a ready-to-jump, and that leads to a hammer jump or a
 * slide hop. Update applies gravity and turns each landing into a hammer impact (4) or a ground
 * slide (6). Stop triggers end runs and slides, and a slide brakes to action 9. Action 9 turns the
 * boss around or, once obstacle hits have emptied its life, ends the level.
 */
using UnityEngine;

public class EmperorBoss : PauseableObject {
  /// <summary>
  /// Braking reaches action 9 only when BrakeAcc is negative, because Update adds it to a positive
  /// speed and subtracts it from a negative one.
  /// </summary>
  public float RunSpeed, JumpSpeed, SlideSpeed, SlideJumpSpeed, BrakeAcc;
  public float HurtBlinkValue, BlinkDuration;
  /// <summary>
  /// MaxHammerAnim is how many hammer landings clear _isHitInLastAttack, and MaxIdleAnim is how
  /// many finished idle loops come before an attack.
  /// </summary>
  public int MaxHammerAnim, MaxIdleAnim, MaxLife;
  public int IdleAnimIndex, RunAnimIndex, ReadyToJumpAnimIndex, FinishJumpAnimIndex;
  /// <summary>
  /// OnTriggerEnter compares these by reference against the collider entered.
  /// </summary>
  public Collider LeftSlideStopTrigger, LeftRunStopTrigger, RightSlideStopTrigger, RightRunStopTrigger;
  public ParticleSystem SlideParticle;

  private Transform _transform;
  private PackedSprite _spr;
  /// <summary>
  /// Half the collider size; y is the distance from centre to feet, used to set the boss on
  /// platforms.
  /// </summary>
  private Vector2 _offset;
  private Vector3 _speed, _resetPosition; 
  /// <summary>
  /// _isHitInLastAttack makes the next ready-to-jump become a hammer jump. _isHurt makes the boss
  /// ignore obstacles until a stop trigger clears it.
  /// </summary>
  private bool _isHitInLastAttack, _isHurt, _onGround, _isLeft = true;
  private bool _isBraking, _blinking;
  /// <summary>
  /// While _lastActionId is -1, finished idle animations just replay, so the cycle starts only
  /// after StartAction has been called.
  /// </summary>
  private int _lastActionId = -1, _numberOfHammerAnimPlayed, _numberOfIdleAnimPlayed, _curLife, _blinkCount;
  private int _slideSoundIndex = -1;
  /// <summary>
  /// _blinkColor is the main colour with alpha HurtBlinkValue.
  /// </summary>
  private Color _mainColor = Color.white, _blinkColor;

  public bool IsDead { get { return _curLife<=0; } }
  public bool IsHurt { get { return _isHurt; } }

  protected override void Start() {
    base.Start();
    _transform = transform;
    _spr = GetComponent<PackedSprite>();
    _spr.SetAnimCompleteDelegate(onAnimationEnd);
    _spr.SetAnimFrameDelegate(onEachFrame);
    _blinkColor = _mainColor;
    _blinkColor.a = HurtBlinkValue;

    _curLife = MaxLife;

    // The position is moved down by hit distance minus half height. For example, a hit 3 units
    // below with half height 1 moves it 2 down, so the feet touch the platform. _resetPosition is
    // only set when the ray hits.
    _offset = new Vector2(collider.bounds.size.x/2f, collider.bounds.size.y/2f);
    RaycastHit hitInfo;
    if( !_onGround && Physics.Raycast(_transform.position, CoreManager.Vector3Down, out hitInfo, Mathf.Infinity, GameSceneManager.Instance.PlatformLayer) ) {
      _transform.Translate(0, _offset.y - hitInfo.distance, 0);
      _resetPosition = _transform.position;
      _onGround = true;
    }
    SlideParticle.transform.position = new Vector3(SlideParticle.transform.position.x, SlideParticle.transform.position.y, GameSceneManager.Instance.ParticleLayerFront);
  }

  public override void onGameState(GameState state) {
    base.onGameState(state);
    if( state==GameState.Restarting )
      resetMe();
  }

  void resetMe() {
    _transform.position = _resetPosition;
    _spr.PlayAnim(IdleAnimIndex);
    // A positive width faces left, matching StartAction's sign convention.
    _spr.SetSize(Mathf.Abs(_spr.width), _spr.height);
    _spr.SetColor(_mainColor);

    _speed.x = _speed.y = 0;
    _isHitInLastAttack = _isHurt = _isBraking = _blinking = false; 
    _onGround= _isLeft = true;
    _numberOfHammerAnimPlayed = _numberOfIdleAnimPlayed = _blinkCount = 0;
    _lastActionId = - 1;
    _curLife = MaxLife;

    SoundManager.Instance.StopSFX(_slideSoundIndex);
    _slideSoundIndex = -1;

    LevelGUI.Instance.UpdateBossLifeBar(1f);
    SlideParticle.Stop();
    SlideParticle.Clear();

  }

  void Update() {
    // Landing is only tested while falling; rising needs no check.
    if( !_onGround ) {
      _speed.y -= GameSceneManager.Instance.G * Time.deltaTime;
      if( _speed.y<0 ) {
        if( _lastActionId == 3 && _spr.CurAnimIndex==5 ) // check for _spr.CurAnimIndex==5 (index of jump anim) to make sure _spr has played at least one frame of jump anim before changing anim!
          _spr.PlayAnim("hammer");
        // The ray starts at next frame's position and is half a height long, so it hits when the
        // feet would reach a platform next frame.
        RaycastHit[] hitInfoArr = Physics.RaycastAll(_transform.position + _speed*Time.deltaTime, CoreManager.Vector3Down, _offset.y, GameSceneManager.Instance.PlatformLayer);
        Collider hitCollider;
        for( int i=0; i<hitInfoArr.Length; i++ ) {
          hitCollider = hitInfoArr[i].collider;
          if( hitCollider.CompareTag(GameSceneManager.Instance.PlatformTag) ) {
            // Only platforms whose top is below the current feet count, so platforms passed from
            // below are ignored.
            if( _transform.position.y-_offset.y > hitCollider.bounds.max.y ) {
              _transform.Translate(0, hitCollider.bounds.max.y + _offset.y - _transform.position.y, 0);
              if( _lastActionId == 3 ) {
                SoundManager.Instance.PlaySFX(66, 0.8f);
                SoundManager.Instance.PlaySFX(66, 0.8f);
                SoundManager.Instance.PlaySFX(66, 0.8f);
                StartAction(4);
              } else if( _lastActionId == 5 ) {
                _slideSoundIndex = SoundManager.Instance.PlaySFX(32, 1f, _transform);
                SlideParticle.Play();
                StartAction(6);
              } else if( _lastActionId == 8 ) { // died in the air: land and slide to a stop
                _speed.y = 0;
                _onGround = true;
              }
              // Ends the loop after the first landing.
              i = hitInfoArr.Length;
            }
          }
        }
      }
    } else if( _isBraking ) {
      if( _speed.x>0 ) {
        _speed.x += BrakeAcc*Time.deltaTime;
        if( _speed.x<0 )
          StartAction(9);
      }
      else {
        _speed.x -= BrakeAcc*Time.deltaTime;
        if( _speed.x>0 )
          StartAction(9);
      }
    }

    _transform.Translate(_speed * Time.deltaTime);
  }

  public override void OnPauseResume(bool e) {
    base.OnPauseResume(e);
    _spr.enabled = e;
  }

  #region Hit Action
  public void StartBlink() {
    _blinking = true;
    blinkColorChange(_blinkCount);
  }
  public void StopBlink() {
    _blinking = false;
    _spr.SetColor(_mainColor);
  }

  /// <summary>
  /// Each scheduled call carries the count it was made with and proceeds only if that still equals
  /// _blinkCount. A restarted blink therefore leaves one chain, and StopBlink ends it. Odd counts
  /// show the main colour and even counts show the faded one.
  /// </summary>
  private void blinkColorChange(int count) {
    if( _blinking && count==_blinkCount ) {
      _spr.SetColor( count % 2==1 ? _mainColor : _blinkColor );
      WaitManager.Instance.Wait(BlinkDuration, blinkColorChange, ++_blinkCount);
    }
  }
  #endregion Hit Action

  void OnTriggerEnter(Collider c) {
    if( c==LeftRunStopTrigger || c==RightRunStopTrigger ) {
      // A run ends only while action 1 is active; the boss idles facing back.
      if( _lastActionId==1 ) {
        _isHurt = false;
        StopBlink();
        StartAction(0, !_isLeft);
      }
    } else if( c==LeftSlideStopTrigger || c==RightSlideStopTrigger ) {
      if( _lastActionId==6 ) {
        _isHurt = false;
        StopBlink();
        StartAction(7);
      }
    } else if( c.CompareTag(GameSceneManager.Instance.ObstacleTag) && !_isHurt ) {
      SoundManager.Instance.PlaySFX(70, 1f);
      GameSceneManager.Instance.PlayHitParticle((_transform.position+c.transform.position)/2f);
      _isHurt = _isHitInLastAttack = true;
      _curLife--;
      LevelGUI.Instance.UpdateBossLifeBar((float)_curLife / (float)MaxLife);

      StartBlink();

      if( IsDead ) {
        StartAction(8);
      }
    }
  }

  void onAnimationEnd(SpriteBase spr) {
    if( spr.CurAnimIndex==IdleAnimIndex ) {
      if( _lastActionId>=0 && !MainCharacter.Instance.IsDead ) {
        _numberOfIdleAnimPlayed++;
        if( _numberOfIdleAnimPlayed>=MaxIdleAnim ) {
          _numberOfIdleAnimPlayed = 0;
          // MaxLife/2 is integer division, so with MaxLife 5 any life of 2 or less always leads to
          // ready-to-jump.
          StartAction(_curLife<=MaxLife/2 || _isHitInLastAttack ? 2 : 1);
        } else {
          StartAction(0);
        }
      } else {
        // Replays idle before any action and after the hero dies.
        _spr.PlayAnim(IdleAnimIndex);
      }
    } else if( spr.CurAnimIndex==ReadyToJumpAnimIndex ) {
      StartAction(_isHitInLastAttack ? 3 : 5);
    } else if( spr.CurAnimIndex==FinishJumpAnimIndex ) {
      StartAction(0);
    }
  }

  void onEachFrame(SpriteRoot sprt, int frameNum) {
    if( _spr.CurAnimIndex==RunAnimIndex ) {
      // Run footsteps play on frames 0 and 3 with a random pitch between 0.8 and 1.2.
      if( frameNum==0 || frameNum==3 )
        SoundManager.Instance.SetSFXPitch(SoundManager.Instance.PlaySFX(69, 1f), Random.Range(0.8f, 1.2f));
    }
  }

  #region Action
  public void StartAction(int actionId) {
    StartAction(actionId, _isLeft);
  }

  public void StartAction(int actionId, bool left) {
    if( _isLeft != left ) {
      _isLeft = left;
      // Negative width mirrors the sprite to face right.
      _spr.SetSize((left ? 1 : -1) * Mathf.Abs(_spr.width), _spr.height);
    }
    // Every action starts from rest, so only the chosen case sets motion.
    _speed.x = _speed.y = 0;
    switch( actionId ) {
      case 0: // idle
        _spr.PlayAnim(IdleAnimIndex);
        break;
      case 1: // run
        _spr.PlayAnim("run");
        _speed.x = left ? -RunSpeed : RunSpeed;
        break;
      case 2: // ready to jump
        _spr.PlayAnim("readyToJump");
        break;
      case 3: // jump
        _spr.PlayAnim("jump");
        _speed.y = JumpSpeed;
        _onGround = false;
        break;
      case 4: // after hammer hit ground
        _spr.StopAnim();// stop hammer anim so it won't overwrite land anim before it starts!
        _spr.PlayAnim(7);
        _speed.y = 0;
        _onGround = true;
        CameraController.Instance.Shake(16f, 1);
        // drop Icicle!
        _numberOfHammerAnimPlayed++;
        // After MaxHammerAnim hammer landings the flag clears, so the next ready-to-jump leads to
        // a slide.
        if( _numberOfHammerAnimPlayed>=MaxHammerAnim ) {
          _numberOfHammerAnimPlayed = 0;
          _isHitInLastAttack = false;
        }
        EmperorScene.Instance.DropIcicles(_isLeft);
        break;
      case 5: // emperor - slide
        _spr.PlayAnim("slide");
        _speed.x = left ? -SlideSpeed : SlideSpeed;
        _speed.y = SlideJumpSpeed;
        _onGround = false;
        break;
      case 6: // after hit the ground
        // Keeps sliding on the ground until a slide stop trigger starts braking.
        _speed.x = left ? -SlideSpeed : SlideSpeed;
        _speed.y = 0;
        _onGround = true;
        CameraController.Instance.Shake(10f, 1f);
        break;
      case 7: // start braking
        SoundManager.Instance.StopSFX(_slideSoundIndex);
        _slideSoundIndex = -1;
        SoundManager.Instance.PlaySFX(33, 1f, _transform.position.x);
        _spr.PlayAnim("brake");
        _speed.x = left ? -SlideSpeed : SlideSpeed;
        _isBraking = true;
        break;
      case 8: // dead; slide to a stop
        SocialManager.Instance.ReportAchievementProgress(AchievementsList.ava_xobstaclekill, 1);
        SoundManager.Instance.StopSFX(_slideSoundIndex);
        _slideSoundIndex = -1;
        SoundManager.Instance.PlaySFX(33, 1f, _transform.position.x);
        // If the boss dies in the air, braking waits: Update brakes only while on the ground, and
        // its landing branch sets that for action 8.
        _speed.x = left ? -SlideSpeed : SlideSpeed;
        _isBraking = true;
        break;
      case 9: // after minimum speed reached - stop for a while and change dir
        _isBraking = false;

        if( SlideParticle.isPlaying )
          SlideParticle.Stop();

        if( IsDead ) {
          if( !MainCharacter.Instance.IsDead )
            GameSceneManager.Instance.EndLevel();
        }
        else
          StartAction(0, !_isLeft);
        break;
    }
    _lastActionId = actionId;
  }
  #endregion Action
}
