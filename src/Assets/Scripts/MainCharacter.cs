/*
 * Runs a platformer character each frame. It reads input flags that other code sets, applies
 * acceleration, friction and gravity to a velocity, and resolves contact with raycasts against the
 * platform and block layers rather than a physics body. Falling goes through checkPlatforms and
 * onPlatformCollide, which snap the body onto a platform top and may parent it to an elevator so
 * it rides along. Trigger callbacks handle obstacles, enemies and the view area. Damage flows
 * through hurt and UpdateHeart, and death follows once the heart index drops below zero. Hurt
 * recovery, god mode and its audio fade are timed by WaitManager callbacks, and ResetMe restores
 * the state captured in Awake and Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainCharacter : PauseableObject
{
	/// <summary>
	/// Assigned in Awake, so it stays null until the first instance wakes, and the last instance to
	/// wake replaces it.
	/// </summary>
	private static MainCharacter _reference = null;
	public static MainCharacter Instance
	{
		get
		{
			return _reference;
		}
	}
	
	/// <summary>
	/// Accelerations are multiplied by Time.deltaTime and added to speed. MaxFallSpeed is a floor
	/// applied with Mathf.Max, so it must be negative to cap falling, and it is also the divisor
	/// for landing volume.
	/// </summary>
	public float Acc,Friction,BrakeAcc,MaxHorizontalSpeed,JumpSpeed,MaxFallSpeed;
	/// <summary>
	/// Scales ray origins as a fraction of the half extents of the collider. For example, 0.9 with
	/// a half width of 0.5 puts the side rays at plus or minus 0.45.
	/// </summary>
	public float OverAllSmoothnessRate;
	
	/// <summary>
	/// Other code writes these flags. Jump is cleared here only when a jump or double jump is
	/// actually performed, and Shoot is never cleared here.
	/// </summary>
	[HideInInspector]
	public bool Left = false,Right = false,Jump = false,JumpHold = false,Shoot = false;
	private bool _jumping,_isBraking,_isHurt,_isEnteredHole,_dead,_decreasingGodModeAudio;
	
	/// <summary>
	/// Upward speed is divided by this once, when the jump button is released during a rise. A
	/// value of 1 keeps the full jump, and 2 turns a speed of 8 into 4.
	/// </summary>
	public float JumpDecreaseRate = 1;
	
	private bool _onGround = true,_canControl = true,_hurtJump = false,_isDoubleJump = false,_isGodMod = false;
	public float StartZ;
	/// <summary>
	/// Half the BoxCollider size; every ray origin and snap distance is derived from it.
	/// </summary>
	private Vector2 _offset;
	private Vector3 _speed = Vector3.zero;
	private Transform _transform;
	private Transform _jumpFallParticleTr;
	
	public Vector2 Speed
	{
		get
		{
			return _speed;
		}
	}
	
	public int KillJumpCount
	{
		get
		{
			return _killJumpCount;
		}
	}
	public int NumberOfLevelHearts
	{
		get
		{
			return _numberOfLevelHearts;
		}
	}
	
	private Transform _enteredHoleSafeTransform;
	
	public bool IsBraking
	{
		get
		{
			return _isBraking;
		}
	}
	public bool IsOnGround
	{
		get
		{
			return _onGround;
		}
	}
	public bool IsDoubleJump
	{
		get
		{
			return _isDoubleJump;
		}
	}
	public bool IsHurtJump
	{
		get
		{
			return _hurtJump;
		}
	}
	public bool IsFaceRight
	{
		get
		{
			return _animController.IsFaceRight;
		}
	}
	public bool HasGoldHeart
	{
		get
		{
			return _hasGoldHeart;
		}
	}
	public bool IsGodMode
	{
		get
		{
			return _isGodMod;
		}
	}
	public bool HasAllHearts
	{
		get
		{
			return _currentIndexOfHeart == _maxIndexOfHeart;
		}
	}
	public bool IsDead
	{
		get
		{
			return _dead;
		}
	}
	
	private Collider _collider;
	private BoxCollider _hitBoxCollider;
	
	public float
	MinHorizontalOverlapToHit,GunHorizontalOffset,WalkGunVerticalOffset,NonWalkGunVerticalOffset,GodModeDuration;
	
	public float
	MinSpeedToPlayFallParicle,MinSpeedToPlayRunDustParicle;
	
	private float _g,_groundDetectRayDistance;
	public int MaxPlatformToCheck;
	
	private Vector3
	_vLeftGroundRayOffset,_vRightGroundRayOffset,_particlePos,_closeAreaFreePos,_closeAreaResetPos,
	_vLeftAirRayOffset, _vRightAirRayOffset, _hDownRayOffset, _hUpRayOffset,
	_leftGunOffset,_rightGunOffset,_resetPosition;
	
	private float _decreaseGodModeAurioFinishTime,_godModeAudioVolume,_airStartTime,_godModeStartTime,_jumpPosY;
	
	public float GodModeAudioDecreaseDuration,HurtDuration;
	
	/// <summary>
	/// _godModeAudioIndex of -1 means no god mode sound is tracked. _currentIndexOfHeart is zero
	/// based, so three hearts start at 2 and any value below 0 means dead.
	/// </summary>
	private int _lastCheckedPlatformIndex,_godModeAudioIndex = -1,_maxIndexOfHeart,_currentIndexOfHeart,_killJumpCount,_airCoinCount,_numberOfLevelHearts,_bulletCount;
	/// <summary>
	/// Instance IDs of the platforms already tested during one falling frame, with room for
	/// MaxPlatformToCheck entries.
	/// </summary>
	private int[] _checkedPlatforms;
	private int _landSoundId = -1;
	
	private bool _isInViewArea = false,_isRunDustParticlePlaying = false,_hasGoldHeart,_iJumped;
	
	public Vector2 HurtJumpSpeed;
	
	private CharacterAnimController _animController;
	private Pool _wallnutPool;
	
	public Pool WallnutPoolPrefab;
	
	public ParticleSystem JumpFallParticlePrefab,RunDustParticle;
	private ParticleSystem _jumpFallParticle;
	private GameObject _gameObject;
	public Transform CloseAreaTr;
	
	private void Awake()
	{
		_reference = this;
		_gameObject = gameObject;
		_transform = transform;
		_animController = GetComponent<CharacterAnimController>();
		_collider = collider;
		_offset = new Vector2(GetComponent<BoxCollider>().size.x / 2,GetComponent<BoxCollider>().size.y / 2);
		// Ground rays start 0.75 half-heights below the center and cast 0.5 half-heights. With a
		// half height of 1, they reach from -0.75 to -1.25, which is 0.25 below the feet.
		_vLeftGroundRayOffset = new Vector3(-OverAllSmoothnessRate * _offset.x,-0.75f * _offset.y,0);
		_vRightGroundRayOffset = new Vector3(OverAllSmoothnessRate * _offset.x,-0.75f * _offset.y,0);
		_vLeftAirRayOffset = new Vector3(-OverAllSmoothnessRate * _offset.x,0,0);
		_vRightAirRayOffset = new Vector3(OverAllSmoothnessRate * _offset.x,0,0);
		_groundDetectRayDistance = 0.5f * _offset.y;
		_hDownRayOffset = new Vector3(0,-_offset.y,0);
		_hUpRayOffset = new Vector3(0, OverAllSmoothnessRate * _offset.y, 0);
		// The shot pool and the jump particle are separate instances made from prefabs, so the
		// prefabs themselves are never played.
		_wallnutPool = Instantiate(WallnutPoolPrefab) as Pool;
		_leftGunOffset.x = -GunHorizontalOffset;
		_rightGunOffset.x = GunHorizontalOffset;
		// Shots spawn one unit further along z than the character. The y offset is set per shot in
		// Update.
		_leftGunOffset.z = _rightGunOffset.z = 1;
		_checkedPlatforms = new int[MaxPlatformToCheck];
		_jumpFallParticle = Instantiate(JumpFallParticlePrefab) as ParticleSystem;
		_jumpFallParticleTr = _jumpFallParticle.transform;
		_particlePos = new Vector3(0,0,GameSceneManager.Instance.ParticleLayerBack);
		RunDustParticle.transform.position = new Vector3(RunDustParticle.transform.position.x,RunDustParticle.transform.position.y,GameSceneManager.Instance.ParticleLayerBack);
		RaycastHit hitInfo;
		// Drops the character onto the first platform below so its bottom edge touches the hit
		// point. For example, with a half height of 0.5 and a hit at distance 2, it moves down
		// 1.5.
		if(Physics.Raycast(_transform.position,CoreManager.Vector3Down,out hitInfo,Mathf.Infinity,GameSceneManager.Instance.PlatformLayer))
		{
			_transform.Translate(0,_offset.y - hitInfo.distance,0);
		}
		// Bonus levels start without the gold heart. ResetMe repeats this check.
		if(MainManager.Instance.LevelTypesArr[GameSceneManager.Instance.LevelId] == LevelType.Bonus)
		{
			_hasGoldHeart = false;
		}
		else
		{
			_hasGoldHeart = true;
		}
		
		// The close area is pushed 2000 units along z while resetting or dead, and moved back to
		// its reset position one physics step after ResetMe.
		_closeAreaFreePos = _closeAreaResetPos = CloseAreaTr.localPosition;
		_closeAreaFreePos.z += 2000;
	}
	
	protected override void Start ()
	{
		base.Start();
		// These values are read in Start rather than Awake, because they come from the scene and
		// main managers and the level data.
		_g = GameSceneManager.Instance.G;
		_maxIndexOfHeart = (int)MainManager.Instance.LevelHeartsEnum;
		if(MainManager.Instance.LevelTypesArr[GameSceneManager.Instance.LevelId] == LevelType.Bonus)
		{
			_numberOfLevelHearts = 1;
		}
		else
		{
			_numberOfLevelHearts = 3;
		}
		// The heart index starts at the count minus one: 2 for normal levels and 0 for bonus
		// levels.
		_currentIndexOfHeart = _numberOfLevelHearts - 1;
		// The z coordinate is forced to StartZ, and the result becomes the position that ResetMe
		// returns to.
		_resetPosition = _transform.position = new Vector3(_transform.position.x, _transform.position.y, StartZ);
		_bulletCount = GameSceneManager.Instance.LevelDataObject.BulletMaxCount;
	}
	
	public void ResetMe()
	{
		// The volume is set back to 1 before stopping, so a later god mode sound does not start
		// faded.
		if(_godModeAudioIndex >= 0)
		{
			SoundManager.Instance.SetSFXUserVolume(_godModeAudioIndex,1);
			SoundManager.Instance.StopSFX(_godModeAudioIndex);
			_godModeAudioIndex = -1;
		}
		if(_isGodMod)
		{
			SocialManager.Instance.ReportAchievementProgress(AchievementsList.ava_godxsec,(GameSceneManager.Instance.GameTime - _godModeStartTime)/ 0.6f);
		}
		
		RunDustParticle.Stop();
		RunDustParticle.Clear();
		
		_onGround = true;
		// The chained assignment sets every flag false, and that includes disabling the collider.
		// The collider is enabled again further down, after the object is reactivated.
		_isRunDustParticlePlaying = _isGodMod = _isDoubleJump = _hurtJump = _dead = _isEnteredHole = _isHurt = _isBraking = _jumping = _collider.enabled = _decreasingGodModeAudio = false;
		_isInViewArea = _canControl = true;
		if(MainManager.Instance.LevelTypesArr[GameSceneManager.Instance.LevelId] == LevelType.Bonus)
		{
			_hasGoldHeart = false;
		}
		else
		{
			_hasGoldHeart = true;
		}
		// Detaches the character from any elevator so it does not move with the elevator after the
		// reset.
		_transform.parent = null;
		_parentElevator = null;
		_transform.position = _resetPosition;
		_speed = CoreManager.Vector3Zero;
		_currentIndexOfHeart = _numberOfLevelHearts - 1;
		
		CloseAreaTr.localPosition = _closeAreaFreePos;
		
		// Needed because iOnDie deactivates the whole object hierarchy when the character dies.
		_gameObject.SetActiveRecursively(true);
		
		_airCoinCount = _killJumpCount = 0;
		_bulletCount = GameSceneManager.Instance.LevelDataObject.BulletMaxCount;
		_collider.enabled = true;
		StartCoroutine(iReset());
	}
	
	IEnumerator iReset()
	{
		// Waiting one physics step lets the teleport settle before the close area comes back into
		// place.
		yield return new WaitForFixedUpdate();
		CloseAreaTr.localPosition = _closeAreaResetPos;
	}
	
	private void Update ()
	{
		if(_decreasingGodModeAudio)
		{
			// Fades the volume linearly from 1 to 0. For example, with a duration of 2 and 0.5
			// left, the volume is 0.25.
			SoundManager.Instance.SetSFXUserVolume(_godModeAudioIndex,(_decreaseGodModeAurioFinishTime - GameSceneManager.Instance.GameTime)/GodModeAudioDecreaseDuration);
		}
		// Shoot is not cleared here, so one shot fires every frame it stays true while bullets
		// remain.
		if(_canControl && Shoot && _bulletCount > 0)
		{
			SoundManager.Instance.SetSFXPitch(SoundManager.Instance.PlaySFX((int)GameSounds.LifeShoot,1,_transform.position.x),Random.Range(0.8f,1.2f));
			if(_animController.IsFaceRight)
			{
			// The walking gun height is used only when the character is on the ground, with no
			// vertical speed, and moving sideways.
			_rightGunOffset.y = _speed.y == 0 && _speed.x != 0 ?  WalkGunVerticalOffset : NonWalkGunVerticalOffset;
			_wallnutPool.Ready(_transform.position + _rightGunOffset,true);
			}
			else
			{
			_leftGunOffset.y = _speed.y == 0 && _speed.x != 0 ?  WalkGunVerticalOffset : NonWalkGunVerticalOffset;
			_wallnutPool.Ready(_transform.position + _leftGunOffset,false);
			}
			_animController.ShowGun();
			// The pre-decrement sends the remaining count to the GUI, so the last shot shows 0.
			LevelGUI.Instance.UpdateBulletCountGUI(--_bulletCount);
		}
		if(_onGround)
		{
			// When both ground rays miss, the fall begins. The fall time is recorded for the
			// air-time achievement, and the character is detached from any elevator.
			if(!Physics.Raycast(_transform.position + _vLeftGroundRayOffset,CoreManager.Vector3Down,_groundDetectRayDistance,GameSceneManager.Instance.PlatformLayer)
			   && !Physics.Raycast(_transform.position + _vRightGroundRayOffset,CoreManager.Vector3Down,_groundDetectRayDistance,GameSceneManager.Instance.PlatformLayer))
			{
				_airStartTime = GameSceneManager.Instance.GameTime;
				_onGround = false;
				_transform.parent = null;
				_parentElevator = null;
			}
			else if(Jump)
			{
				PlayFallJumpParticle();
				jump(JumpSpeed);
				Jump = false;
			}
			// Run dust starts and stops only on a change of state, by comparing horizontal speed
			// with the threshold.
			if(MinSpeedToPlayRunDustParicle > Mathf.Abs(_speed.x))
			{
				if(_isRunDustParticlePlaying)
				{
					_isRunDustParticlePlaying = false;
					RunDustParticle.Stop();
				}
			}
			else if(!_isRunDustParticlePlaying)
			{
				_isRunDustParticlePlaying = true;
				RunDustParticle.Play();
			}
		}
		else
		{
			// Gravity is applied while in the air, and Mathf.Max keeps the speed from passing
			// MaxFallSpeed.
			_speed.y = Mathf.Max(_speed.y - _g * Time.deltaTime,MaxFallSpeed);
			// A dead character skips landing and ceiling checks, so it falls through platforms.
			if(!_dead)
			{
				Vector3 newPos = _transform.position + _speed * Time.deltaTime;
				if(_speed.y < 0)
				{
					// Resets the list of tested platforms for this frame. The right ray is tried
					// first, and the left ray only when the right lands on nothing.
					_lastCheckedPlatformIndex = 0;
					if(!checkPlatforms(Physics.RaycastAll(newPos + _vRightAirRayOffset,CoreManager.Vector3Down,_offset.y,GameSceneManager.Instance.PlatformLayer)))
					{
						checkPlatforms(Physics.RaycastAll(newPos + _vLeftAirRayOffset,CoreManager.Vector3Down,_offset.y,GameSceneManager.Instance.PlatformLayer));
					}
				}
				else
				{
					// Releasing the jump button while rising cuts the speed once. _jumping then
					// stops a second cut.
					if(_jumping && _canControl && !JumpHold)
					{
						_speed.y /= JumpDecreaseRate;
						_jumping = false;
					}
					RaycastHit hitInfo;
					if(Physics.Raycast(newPos + _vLeftAirRayOffset, CoreManager.Vector3Up,out hitInfo,_offset.y,GameSceneManager.Instance.BlockLayer) ||
					   Physics.Raycast(newPos + _vRightAirRayOffset, CoreManager.Vector3Up,out hitInfo,_offset.y,GameSceneManager.Instance.BlockLayer))
					{
						// Moves the character so its center sits half a height below the bottom of
						// the block, which stops the rise at the ceiling.
						_transform.Translate(0,hitInfo.collider.bounds.min.y - _offset.y - _transform.position.y,0,Space.World);
						
						_speed.y = 0;
						_jumping = false;
					}
				}
				// A double jump can happen only once in the air. onPlatformCollide clears
				// _isDoubleJump on landing.
				if(!_isDoubleJump && _canControl && Jump && !_isEnteredHole)
				{
					doubleJump();
					Jump = false;
				}
			}
			if(_isRunDustParticlePlaying)
			{
				_isRunDustParticlePlaying = false;
				RunDustParticle.Stop();
			}
		}
		
		if(_canControl)
		{
			if(Right)
			{
				// Pressing against the current motion brakes with BrakeAcc, with no speed cap
				// while braking. The brake achievement is reported on every braking frame.
				if(_speed.x < 0)
				{
					SocialManager.Instance.ReportAchievementProgress(AchievementsList.ava_brake,100);
					_isBraking = true;
					_speed.x += BrakeAcc * Time.deltaTime;
				}
				else
				{
					_isBraking = false;
					_speed.x += Acc * Time.deltaTime;
					if(_speed.x > MaxHorizontalSpeed)
					{
						_speed.x = MaxHorizontalSpeed;
					}
				}
			}
			else if(Left)
			{
				if(_speed.x > 0)
				{
					SocialManager.Instance.ReportAchievementProgress(AchievementsList.ava_brake,100);
					_isBraking = true;
					_speed.x -= BrakeAcc * Time.deltaTime;
				}
				else
				{
					_isBraking = false;
					_speed.x -= Acc * Time.deltaTime;
					if(_speed.x < -MaxHorizontalSpeed)
					{
						_speed.x = -MaxHorizontalSpeed;
					}
				}
			}
			else
			{
				_isBraking = false;
				// Friction brings the speed to exactly zero instead of overshooting. For example,
				// 0.1 minus 10 times 0.02 gives -0.1, which is clamped to 0.
				if(_speed.x < 0)
				{
					_speed.x += Friction * Time.deltaTime;
					if(_speed.x > 0)
					{
						_speed.x = 0;
					}
				}
				else if(_speed.x > 0)
				{
					_speed.x -= Friction * Time.deltaTime;
					if(_speed.x < 0)
					{
						_speed.x = 0;
					}
				}
			}
		}
		
		Vector3 newPos_x = _transform.position + _speed * Time.deltaTime;
		RaycastHit hitInfo_x;
		// Walls are also checked when a carrying elevator moves toward them with no own speed, but
		// only the character's own speed is zeroed.
		if(_speed.x > 0 || (_parentElevator && _parentElevator.Speed.x > 0))
		{
			// Bottom, upper and center rays each reach half a width from the predicted position.
			if(Physics.Raycast(newPos_x + _hDownRayOffset, CoreManager.Vector3Right,out hitInfo_x,_offset.x,GameSceneManager.Instance.BlockLayer) ||
			   Physics.Raycast(newPos_x + _hUpRayOffset, CoreManager.Vector3Right,out hitInfo_x,_offset.x,GameSceneManager.Instance.BlockLayer) ||
			   Physics.Raycast(newPos_x, CoreManager.Vector3Right,out hitInfo_x,_offset.x,GameSceneManager.Instance.BlockLayer))
			{
				// Places the center half a width from the hit point, so the side touches the wall.
				// The final translate still adds the speed, but the x part is now zero.
				_transform.Translate(newPos_x.x - _offset.x + hitInfo_x.distance - _transform.position.x,0,0);
				if(_speed.x > 0)
				{
					_speed.x = 0;
				}
			}
		}
		else if(_speed.x < 0 || (_parentElevator && _parentElevator.Speed.x < 0))
		{
			if(Physics.Raycast(newPos_x + _hDownRayOffset, CoreManager.Vector3Left,out hitInfo_x,_offset.x,GameSceneManager.Instance.BlockLayer) ||
			   Physics.Raycast(newPos_x + _hUpRayOffset, CoreManager.Vector3Left,out hitInfo_x,_offset.x,GameSceneManager.Instance.BlockLayer) ||
			   Physics.Raycast(newPos_x, CoreManager.Vector3Left,out hitInfo_x,_offset.x,GameSceneManager.Instance.BlockLayer))
			{
				_transform.Translate(newPos_x.x + _offset.x - hitInfo_x.distance - _transform.position.x,0,0);
				if(_speed.x < 0)
				{
					_speed.x = 0;
				}
			}
		}
		// On the ground, speed.y is zero, so only horizontal motion happens here.
		_transform.Translate(_speed * Time.deltaTime);
	}
	
	private void OnTriggerStay(Collider c)
	{
		if(
		   c.CompareTag(GameSceneManager.Instance.ObstacleTag) ||
		   c.CompareTag(GameSceneManager.Instance.EnemyTag)
		)
		{
			// Keeps hurting while the overlap lasts, once the blink from the previous hit ends,
			// unless god mode is on.
			if(!_isGodMod && !_isHurt)
			{
				IHitObject tObj = c.GetComponent(typeof(IHitObject)) as IHitObject;
				if(tObj.IsActive)
				{
					hurt(true,tObj.PublicTransform.position);
				}
			}
		}
	}
	
	private void OnTriggerEnter(Collider c)
	{
		if(
		   c.CompareTag(GameSceneManager.Instance.ObstacleTag) ||
		   c.CompareTag(GameSceneManager.Instance.EnemyTag)
		)
		{
			IHitObject tObj = c.GetComponent(typeof(IHitObject)) as IHitObject;
			if(tObj.IsActive)
			{
				if(_isGodMod)
				{
					// In god mode the hit is only reported to the other object, and its result is
					// ignored.
					tObj.OnMainCharacterHit(_transform.position,_collider.bounds,MinHorizontalOverlapToHit);
				}
				else if(!_hurtJump)
				{
					// A true result means the character takes damage. A false result counts a kill
					// and bounces the character, with the bounce deferred through iJump.
					if(tObj.OnMainCharacterHit(_transform.position,_collider.bounds,MinHorizontalOverlapToHit))
					{
						if(!_isHurt)
						{
							hurt(true,tObj.PublicTransform.position);
						}
					}
					else
					{
						++_killJumpCount;
						StartCoroutine(iJump(JumpSpeed));
					}
				}
			}
		} 
		else if(c.CompareTag(GameSceneManager.Instance.ViewAreaTag))
		{
			// The character is given control back only if no hurt jump is in progress. The
			// component is enabled again because checkPlatforms can disable it when the character
			// lands on an elevator outside the view area.
			if(!_hurtJump)
			{
				_canControl = true;
			}
			enabled = _isInViewArea = true;
		}
	}
	
	private void OnTriggerExit(Collider c)
	{
		if(c.CompareTag(GameSceneManager.Instance.ViewAreaTag))
		{
			_isInViewArea = false;
			// Leaving the view after falling into a hole costs a heart, unless the character is
			// already hurt or in god mode. Then it either dies or returns to the stored safe
			// position.
			if(_isEnteredHole)
			{
				if(!_isHurt && !_isGodMod)
				{
					hurt();
				}
				if(_dead)
				{
					onDie();
				}
				else
				{
					_isEnteredHole = false;
					CameraController.Instance.StopFreezeY();
					appearOnSafePos(_enteredHoleSafeTransform.position);
				}
			}
			else if(_dead)
			{
				onDie();
			}
		}
	}
	
	private Elevator _parentElevator;
	
	private bool checkPlatforms(RaycastHit[] hitInfoArr)
	{
		for(int t = 0; t < hitInfoArr.Length; ++t)
		{
			// Records the ID of this collider and searches earlier entries for it, so a platform
			// hit by both rays is tested only once per frame.
			_hitBoxCollider = hitInfoArr[t].transform.GetComponent<BoxCollider>();
			_checkedPlatforms[_lastCheckedPlatformIndex] = _hitBoxCollider.GetInstanceID();
			bool checkedBefore = false;
			for(int x = 0; x < _lastCheckedPlatformIndex; ++x)
			{
				if(_checkedPlatforms[x] == _checkedPlatforms[_lastCheckedPlatformIndex])
				{
					checkedBefore = true;
					// Setting x to the end value ends the search early.
					x = _lastCheckedPlatformIndex;
				}
			}
			if(!checkedBefore)
			{
				++_lastCheckedPlatformIndex;
				if(_hitBoxCollider.CompareTag(GameSceneManager.Instance.ElevatorTag))
				{
					_parentElevator = _hitBoxCollider.GetComponent(typeof(Elevator)) as Elevator;
					// Lands only if the bottom of the character is above the lower of the
					// elevator's last top and its current top. This catches an elevator that rose
					// past the feet during this frame.
					if(_collider.bounds.min.y > Mathf.Min(_parentElevator.LastTrMaxY,_hitBoxCollider.bounds.max.y))
					{
						onPlatformCollide(_offset.y - _transform.position.y + _hitBoxCollider.bounds.max.y - _hitBoxCollider.center.y);
						// Parenting makes the character ride the elevator until a jump, walking
						// off, or a reset clears it.
						_transform.parent = _parentElevator.PublicTransform;
						if(!_isInViewArea)
						{
							enabled = false;
						}
						return true;
					}
				}
				else if(_transform.position.y - _offset.y > _hitBoxCollider.bounds.max.y)
				{
					onPlatformCollide(_hitBoxCollider.bounds.max.y + _offset.y - _transform.position.y);
					return true;
				}
			}
		}
		return false;
	}
	
	private void onPlatformCollide(float yTranslateValue)
	{
		_transform.Translate(0,yTranslateValue,0);
		_onGround = true;
		_isDoubleJump = false;
		
		_animController.StopDoubleJumpAnimation();
		
		// Both speeds are negative, so the volume is their ratio between 0 and 1. For example, -10
		// over -20 gives 0.5.
		_landSoundId = SoundManager.Instance.PlaySFX((int)GameSounds.LifeLand,_speed.y / MaxFallSpeed);
		SoundManager.Instance.SetSFXPitch(_landSoundId,Random.Range(0.8f,1.2f));
		// Speeds below the threshold are faster falls, because the values are negative.
		if(_speed.y < MinSpeedToPlayFallParicle)
		{
			PlayFallJumpParticle();
		}
		_speed.y = 0;
		// A knockback ends on landing and gives control back, even before HurtDuration has passed.
		if(_hurtJump)
		{
			_hurtJump = false;
			_canControl = true;
			_speed.x = 0;
		}
		// Air coin and kill counts only count within one airborne stretch.
		_airCoinCount = _killJumpCount = 0;
		
		if(GameSceneManager.Instance.GameTime - _airStartTime >= 9)
		{
			SocialManager.Instance.ReportAchievementProgress(AchievementsList.ava_inairxsec,100);
		}
	}
	
	private void hurt()
	{
		_isHurt = true;
		_animController.StartBlink();
		
		// Control returns, and the blink stops, when WaitManager calls finishHurt after
		// HurtDuration.
		WaitManager.Instance.Wait(HurtDuration,finishHurt);
		_canControl = false;
		UpdateHeart(false,CoreManager.Vector3Zero);
	}
	
	private void hurt(bool hurtJump,Vector3 otherPos)
	{
		hurt();
		
		if(hurtJump)
		{
			SoundManager.Instance.PlaySFX(Random.value > 0.5f ? (int)GameSounds.LifeHit0 : (int)GameSounds.LifeHit1,1);
			GameSceneManager.Instance.PlayHitParticle((_transform.position + otherPos) / 2);
			
			_hurtJump = true;
			jump(HurtJumpSpeed.y);
			// Knocks the character horizontally away from the other object and upward by
			// HurtJumpSpeed.y.
			_speed.x = _transform.position.x > otherPos.x ? HurtJumpSpeed.x : -HurtJumpSpeed.x;
			
			_animController.StopDoubleJumpAnimation();
			
			if(_dead)
			{
				CameraController.Instance.FreezeY();
			}
		}
	}
	
	private void finishHurt(int count)
	{
		// The guard keeps StartGodMode's call from changing anything when the character is not
		// hurt.
		if(_isHurt)
		{
			_isHurt = _hurtJump = false;
			_canControl = true;
			_animController.StopBlink();
		}
	}
	
	private IEnumerator iJump(float jumpSpeed)
	{
		// Several kills in one frame each start this coroutine. The first one to resume sets
		// _iJumped and jumps, and the rest skip, so the result is a single bounce.
		_iJumped = false;
		yield return new WaitForEndOfFrame();
		if(!_iJumped)
		{
			_iJumped = true;
			jump(jumpSpeed);
		}
	}
	
	private void jump(float jumpSpeed)
	{
		if(_onGround)
		{
			_airStartTime = GameSceneManager.Instance.GameTime;
		}
		// The jump sound plays only for a normal jump with no kill bounce, and only when the
		// landing sound is not still playing.
		if(jumpSpeed == JumpSpeed && _killJumpCount == 0 && !SoundManager.Instance.IsPlayingSFX(_landSoundId))
		{	
			SoundManager.Instance.SetSFXPitch(SoundManager.Instance.PlaySFX((int)GameSounds.LifeJump,1),Random.Range(0.8f,1.2f));
		}
		
		SocialManager.Instance.ReportAchievementProgress(AchievementsList.ava_jumpxtimes,0.05f);
		_onGround = false;
		_speed.y = jumpSpeed;
		
		// The elevator's speed is added so the jump keeps the platform's momentum.
		if(_parentElevator)
		{
			_speed += _parentElevator.Speed;
			_parentElevator = null;
		}
		
		_jumping = true;
		_transform.parent = null;
	}
	
	private void doubleJump()
	{
		SocialManager.Instance.ReportAchievementProgress(AchievementsList.ava_doublejumpxtimes,0.1f);
		SoundManager.Instance.SetSFXPitch(SoundManager.Instance.PlaySFX((int)GameSounds.LifeDoubleJump,1),Random.Range(0.8f,1.2f));
		
		PlayFallJumpParticle();
		
		_isDoubleJump = true;
		_speed.y = JumpSpeed;
		
		_jumping = true;
	}
	
	public void OnHoleEnter(Transform safeTransform)
	{
		// Falling into a hole inside the view area only marks it. Damage and the return to the
		// safe position wait for OnTriggerExit. Outside the view area they happen at once.
		if(!_isEnteredHole && !_dead)
		{
			SocialManager.Instance.ReportAchievementProgress(AchievementsList.ava_holedropxtimes,2);
			if(!_isHurt)
			{
				SoundManager.Instance.PlaySFX((int)GameSounds.LifeHitHole,1);
			}
			if(_isInViewArea)
			{
				_isEnteredHole = true;
				CameraController.Instance.FreezeY();
				_enteredHoleSafeTransform = safeTransform;
				if(_isGodMod)
				{
					SocialManager.Instance.ReportAchievementProgress(AchievementsList.ava_godholedropxtimes,20);
				}
			}
			else
			{
				if(!_isHurt && !_isGodMod)
				{
					hurt();
				}
				if(_dead)
				{
					onDie();
				}
				else
				{
					appearOnSafePos(safeTransform.position);
				}
			}
		}
	}
	
	private void appearOnSafePos(Vector3 safePos)
	{
		// Keeps the current z so the character stays on its own depth layer.
		safePos.z = _transform.position.z;
		_transform.position = safePos;
		_hurtJump = false;
		_speed = CoreManager.Vector2Zero;
	}
	public void OnTeleportEnter(Vector3 destPosition)
	{
		destPosition.z = _transform.position.z;
		_transform.position = destPosition;
	}
	
	public void StartGodMode()
	{
		_godModeStartTime = GameSceneManager.Instance.GameTime;
		SoundManager.Instance.StopMusic();
		_godModeAudioIndex = SoundManager.Instance.PlaySFX((int)GameSounds.LifeGodMode,1);
		finishHurt(0);
		_isGodMod = true;
		_animController.StartGodMode();
		// The fade starts GodModeAudioDecreaseDuration before the end. For example, with values of
		// 10 and 2, the fade starts at 8 and god mode ends at 10.
		WaitManager.Instance.Wait(GodModeDuration - GodModeAudioDecreaseDuration,startDecreaseGodModeAudio);
		WaitManager.Instance.Wait(GodModeDuration,finishGodMode);
	}
	
	private void startDecreaseGodModeAudio(int count)
	{
		_decreasingGodModeAudio = true;
		_decreaseGodModeAurioFinishTime = GameSceneManager.Instance.GameTime + GodModeAudioDecreaseDuration;
	}
	
	private void finishGodMode(int count)
	{
		SocialManager.Instance.ReportAchievementProgress(AchievementsList.ava_godxsec,(GameSceneManager.Instance.GameTime - _godModeStartTime)/ 0.6f);
		SoundManager.Instance.SetSFXUserVolume(_godModeAudioIndex,1);
		SoundManager.Instance.StopSFX(_godModeAudioIndex);
		SoundManager.Instance.PlayMusic(GameSceneManager.Instance.LevelDataObject.MusicId);
		_godModeAudioIndex = -1;
		_isGodMod = _decreasingGodModeAudio = false;
		
		_animController.StopGodMode();
	}
	private void PlayFallJumpParticle()
	{
		_particlePos.x = _transform.position.x;
		// Places the particle at the character's feet, on the back particle layer set in Awake.
		_particlePos.y = _transform.position.y - _offset.y;
		_jumpFallParticleTr.position = _particlePos;
		_jumpFallParticle.Play();
	}
	
	public void TT(Vector3 t)
	{
		// Plays the jump and fall particle at the given position, with no change to its depth.
		_jumpFallParticleTr.position = t;
		_jumpFallParticle.Play();
	}
	
	private void onDie()
	{
		SocialManager.Instance.ReportAchievementProgress(AchievementsList.ava_diextimes,5);
		if(GameSceneManager.Instance.GameTime < 11 && MainManager.Instance.LevelTypesArr[GameSceneManager.Instance.LevelId] != LevelType.Bonus)
		{
			SocialManager.Instance.ReportAchievementProgress(AchievementsList.ava_gameoverunderxsec,100);
		}
		SoundManager.Instance.PlaySFX((int)GameSounds.LifeDie,1);
		SoundManager.Instance.PlaySFX((int)GameSounds.LifeDie,1);
		LevelGUI.Instance.DarkMenuBack.SetActiveRecursively(true);
		FadeManager.Instance.Fade(FadeGroups.gameOverMenuIn);
		UI_Manager.Instance.SetKeyState(KeyStates.none);
		LevelGUI.Instance.SetPlayButtonsState(false,false);
		// The close area is pushed away here, and ResetMe moves it back.
		CloseAreaTr.localPosition = _closeAreaFreePos;
		StartCoroutine(iOnDie());
	}
	IEnumerator iOnDie()
	{
		// Waits two frames before deactivating the object hierarchy.
		yield return null;
		yield return null;
		_gameObject.SetActiveRecursively(false);
	}
	
	public void DisabelCollider()
	{
		_collider.enabled = false;
	}
	
	public override void OnPauseResume(bool e)
	{
		if(GameSceneManager.Instance.PlayerStart)
		{
			base.OnPauseResume (e);
			if(e)
			{
				if(_isRunDustParticlePlaying)
				{
					RunDustParticle.Play();
				}
			}
			else
			{
				RunDustParticle.Stop();
			}
		}
	}
	
	public void IncreaseAirCoinCount()
	{
		++_airCoinCount;
		// The counter is cleared in onPlatformCollide, so the threshold applies to one airborne
		// stretch only.
		if(_airCoinCount >= 15)
		{
			SocialManager.Instance.ReportAchievementProgress(AchievementsList.ava_airgetxcoins,100);
		}
	}
	
	public bool UpdateHeart(bool addHeart,Vector3 deltaPos)
	{
		// Once dead, nothing changes, and the false return tells the caller the heart was not
		// applied.
		if(_dead)
		{
			return false;
		}
		if(addHeart)
		{
			// The index stays between -1 and the maximum. Adding at the maximum changes nothing
			// but still returns true.
			if(_currentIndexOfHeart < _maxIndexOfHeart)
			{
				++_currentIndexOfHeart;
			}
		}
		else
		{
			_hasGoldHeart = false;
			if(_currentIndexOfHeart > -1)
			{
				--_currentIndexOfHeart;
			}
		}
		LevelGUI.Instance.UpdateHeartGUI(_currentIndexOfHeart,deltaPos);
		// Damage at index 0 drops the index to -1, which sets _dead. Any loss also clears the gold
		// heart.
		_dead = _currentIndexOfHeart < 0;
		
		return true;
	}
}
