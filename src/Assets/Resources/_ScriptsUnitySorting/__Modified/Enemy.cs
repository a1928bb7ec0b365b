/// <summary>
/// Base for enemies that stay disabled from Start until a subclass calls setActiveAll(true). Update
/// then moves each enemy by _speed and adds gravity only after death. Die scores the kill: a jump
/// kill scores Score doubled per KillJumpCount, while other kills launch the enemy upward and score
/// LowScore. OnMainCharacterHit lets geometry settle most contacts before asking the subclass's
/// OnUpHit. On restart, only enemies that were activated are reset to their start position.
/// </summary>
public abstract class Enemy : PauseableObject, IHitObject {
  public float Speed;
  public int Score, LowScore;

  protected UnityEngine.Transform _transform;
  protected UnityEngine.Transform _mainCharacterTransform;
  protected bool _right, _dead, _activatedOnce;
  protected UnityEngine.BoxCollider _bCollider;
  protected UnityEngine.Vector3 _speed;
  protected UnityEngine.Vector3 _resetPosition, _resetOffset;
  protected UnityEngine.Vector2 _offset;
  protected PackedSprite _spr;
  protected UnityEngine.GameObject _gameObject;
  protected float _g;

  private UnityEngine.Vector3 _dieSprOffset;
  /// <summary>
  /// Shared by all enemies; counts kills made in the same frame.
  /// </summary>
  public static int SameTimeKillCount = 0;

  public bool IsDead { get { return _dead; } }
  public UnityEngine.Vector2 EnemySpeed { get { return _speed; } }
  public bool IsActive { get { return !_dead && enabled; } }
  public UnityEngine.Transform PublicTransform { get { return _transform; } }
  public bool OnMainCharacterHit(UnityEngine.Vector3 pos, UnityEngine.Bounds bounds, float minHorizontalOverlap) {
    UnityEngine.Bounds b = _bCollider.bounds; // from above with enough overlap: OnUpHit decides, else the hero is hurt
    // Example: hero x 0–1 and enemy x 0.8–2 overlap by 0.2; with a minimum of 0.3 the call returns
    // true without asking OnUpHit.
    return bounds.min.y < b.center.y || UnityEngine.Mathf.Min(bounds.max.x, b.max.x) - UnityEngine.Mathf.Max(bounds.min.x, b.min.x) < minHorizontalOverlap || OnUpHit(pos);
  }

  void Awake() {
    _transform = transform;
    _bCollider = GetComponent<UnityEngine.BoxCollider>();
    _gameObject = gameObject;
    _spr = GetComponent<PackedSprite>();
    // Uses BoxCollider.size, the unscaled local size, unlike bounds.
    _offset = new UnityEngine.Vector2(_bCollider.size.x/2f, _bCollider.size.y/2f);
    // The y offset is mirrored because Die flips the sprite vertically.
    _dieSprOffset = new UnityEngine.Vector3(_spr.offset.x, -_spr.offset.y, _spr.offset.z);
    _speed.z = 0;
  }

  protected override void Start() {
    base.Start();
    _mainCharacterTransform = MainCharacter.Instance.transform;
    _g = GameSceneManager.Instance.G;
    _speed.x = -Speed;
    _resetPosition = _transform.position;
    _resetOffset = _spr.offset;
    if( !_spr.Started )
      _spr.Start();
    // The sprite is started before being disabled so ResetMe and Die can use it later.
    enabled = _spr.enabled = false;
  }

  public override void onGameState(GameState state) {			
		base.onGameState(state);
		if( state == GameState.Restarting )
			if( _activatedOnce ) {
				_activatedOnce = false;
				ResetMe();
			}
  }

  protected virtual void ResetMe() {
    _gameObject.SetActiveRecursively(true);
    setDir(false);
    _spr.SetSize(UnityEngine.Mathf.Abs(_spr.width), UnityEngine.Mathf.Abs(_spr.height));
    _speed.x = -Speed;
    _speed.y = 0;
    _dead = false;
    _spr.enabled = true;
    _spr.SetOffset(_resetOffset);
    _spr.PlayAnim(_spr.defaultAnim);
    _transform.position = _resetPosition;
    // The default animation is set while enabled; both are then disabled again until reactivated.
    enabled = _spr.enabled = false;
  }

  protected virtual void Update() {
    if( _dead ) {
      _speed.y -= _g * UnityEngine.Time.deltaTime;
    }
    
    _transform.Translate(_speed*UnityEngine.Time.deltaTime, UnityEngine.Space.World);
  }

  protected void setActiveAll(bool active) {
    if( active ) {
      _activatedOnce = true;
      enabled = _spr.enabled = true;
    } else {
      enabled = _spr.enabled = false;
    }
    
  }

  public virtual void Die(bool jumpDie, UnityEngine.Vector3 otherPos) {
    // Does nothing while the component is disabled.
    if( enabled ) {
      SocialManager.Instance.ReportAchievementProgress(AchievementsList.ava_firstkill, 100);

      GameSceneManager.Instance.KilledAnyEnemy = true;
      
      SoundManager.Instance.SetSFXPitch(SoundManager.Instance.PlaySFX(36, 1f), UnityEngine.Random.Range(0.9f, 1.2f));
      GameSceneManager.Instance.PlayHitParticle((_transform.position+otherPos)/2f);
      _spr.DoAnim("die");
      _spr.SetSize(_spr.width, -_spr.height);
      _spr.SetOffset(_dieSprOffset);
      _dead = true;
      
      // Horizontal speed is the maximum times the cosine of the angle from the hitter to the enemy
      // against right. A hit from directly left gives full speed to the right, and a hit from
      // above gives 0.
      _speed.x = GameSceneManager.Instance.Enemy_DieMaxHorizontalSpeed * UnityEngine.Mathf.Cos(UnityEngine.Vector3.Angle( _transform.position-otherPos, CoreManager.Vector3Right ) * UnityEngine.Mathf.Deg2Rad);
      if( jumpDie ) {
        _speed.y = 0;

        // Example: KillJumpCount 3 gives multiplier 8, a popup of "8X" plus Score, and 8 times
        // Score added.
        int multiplier = (int)UnityEngine.Mathf.Pow(2, MainCharacter.Instance.KillJumpCount);
        if( multiplier>1 ) {
          if( MainCharacter.Instance.KillJumpCount==3 )
            SocialManager.Instance.ReportAchievementProgress(AchievementsList.ava_combo4enemies, 100);
          else if( MainCharacter.Instance.KillJumpCount==4 )
            SocialManager.Instance.ReportAchievementProgress(AchievementsList.ava_combo5enemies, 100);

          GameSceneManager.Instance.ScorePopUpPool.Ready( new object[] {_transform.position, multiplier.ToString()+"X"+ Score.ToString(), MainCharacter.Instance.KillJumpCount });
          GameSceneManager.Instance.AddInGameScore( multiplier*Score );
        } else {
          GameSceneManager.Instance.ScorePopUpPool.Ready( new object[] {_transform.position, Score.ToString(), 0} );
          GameSceneManager.Instance.AddInGameScore( Score );
        }
      } else {
        // Non-jump deaths are knocked upward and score LowScore.
        _speed.y = GameSceneManager.Instance.Enemy_DieVerticalSpeed;
        GameSceneManager.Instance.ScorePopUpPool.Ready( new object[] {_transform.position, LowScore.ToString(), 0} );
        GameSceneManager.Instance.AddInGameScore(LowScore);
      }

      SameTimeKillCount++;
      // Every kill in a frame increments the counter before any coroutine resumes at end of frame.
      // With two kills, the first resumed coroutine sees 2, reports it and resets; the second sees
      // 0.
      StartCoroutine(checkSameTimeKill());
    }
  }

  System.Collections.IEnumerator checkSameTimeKill() {
    yield return new UnityEngine.WaitForEndOfFrame();
    if( SameTimeKillCount>=2 )
      SocialManager.Instance.ReportAchievementProgress(AchievementsList.ava_sametimekill, 100);
    SameTimeKillCount = 0;
  }

  protected virtual void setDir(bool right) {
    if( _right != right ) {
      _right = right;
      // A negative width mirrors the sprite to face right.
      _spr.SetSize(right ? -UnityEngine.Mathf.Abs(_spr.width) : UnityEngine.Mathf.Abs(_spr.width), _spr.height);
    }
  }

  public override void OnPauseResume(bool e) {
    base.OnPauseResume(e);
    _spr.enabled = e;
  }

  protected abstract void OnTriggerEnter(UnityEngine.Collider c);
  protected abstract void OnTriggerExit(UnityEngine.Collider c);
  public abstract bool OnUpHit(UnityEngine.Vector3 characterPos);
}
