/// <summary>
/// Fish that leaps from below. SetEnable turns it on facing the hero. Update slows it with
/// G_ForFish and rotates it while falling. When it falls into the Reseter it hides and waitThenFire
/// schedules the next leap after FirstDelay, then Delay. fire relaunches it only for the latest
/// scheduled wait and only while still in the area. Obstacles kill it, and a jump kill works only
/// while it falls.
/// </summary>
public class FishEnemy : Enemy, IEnableObject {
  public float RotateSpeed, Delay, FirstDelay, G_ForFish;
  public UnityEngine.Transform Reseter, ParentTransform;

  private bool _isInArea;
  private bool _firstFire;
  private int _waitCount, _fireCount;
  private UnityEngine.Collider _collider;
  private float _rot;

  void IEnableObject.SetEnable(bool isEnable) {
    // The first leap after enabling uses FirstDelay.
    _firstFire = _isInArea = _collider.enabled = isEnable;
    setActiveAll(isEnable);
    
    setDir(_mainCharacterTransform.position.x>_transform.position.x);
  }

  protected override void Start() {
    base.Start();
    _collider = collider;
    _speed.x = 0;
    // The height a leap at Speed reaches under G_ForFish is Speed²/(2·G_ForFish). For example,
    // Speed 10 and G_ForFish 20 give 2.5, which is added to DownRestrictValue, minus the collider
    // height.
    ParentTransform.position = new UnityEngine.Vector3(ParentTransform.position.x, 0.5f*Speed*Speed/G_ForFish
      + GameSceneManager.Instance.DownRestrictValue - _collider.bounds.size.y, ParentTransform.position.z);
    _resetPosition = _transform.position;
    // Puts the Reseter below DownRestrictValue by its half height plus the fish's height.
    Reseter.position = new UnityEngine.Vector3(Reseter.position.x, GameSceneManager.Instance.DownRestrictValue - Reseter.GetComponent<UnityEngine.BoxCollider>().size.y/2f - _collider.bounds.size.y
      , Reseter.position.z);
  }

  protected override void ResetMe() {
    base.ResetMe();
    _isInArea = _firstFire = false;
    _waitCount = _fireCount = 0;
    _collider.enabled = true;
    _rot = _speed.x = 0;
    _transform.rotation = UnityEngine.Quaternion.identity;
    _transform.position = _resetPosition;
    
    // Deactivating then reactivating the parent restores children hidden after death.
    ParentTransform.gameObject.SetActiveRecursively(false);
    ParentTransform.gameObject.SetActiveRecursively(true);
  }

  protected override void Update() {
    if( !_dead ) {
      _speed.y -= G_ForFish * UnityEngine.Time.deltaTime;

      // Rotation stops at 180 degrees; its sign follows facing.
      if( _speed.y<0 && _rot<180 ) {
        _spr.DoAnim("fall");
        _rot += RotateSpeed*UnityEngine.Time.deltaTime;
        _transform.rotation = UnityEngine.Quaternion.Euler(0,0,_right ? -_rot : _rot);
      }
    }

    base.Update();
  }

  protected override void OnTriggerEnter(UnityEngine.Collider c) {
    if(!_dead && enabled ) {
      if( c.CompareTag(GameSceneManager.Instance.ObstacleTag)) {
        SocialManager.Instance.ReportAchievementProgress(AchievementsList.ava_xobstaclekill, 1);

        var ohp = c.GetComponent<ObstacleHitObject>();
        Die(false, ohp.PublicTransform.position);
      
        if( ohp.MyType==ObstackleType.CannonBall )
          SocialManager.Instance.ReportAchievementProgress(AchievementsList.ava_cannonballkill, 100);
        else if( ohp.MyType==ObstackleType.FireWood )
          SocialManager.Instance.ReportAchievementProgress(AchievementsList.ava_firewoodkill, 100);

      } else if(c.CompareTag(GameSceneManager.Instance.ReseterTag) && _speed.y<0) {
        // Only a falling fish is caught; it hides, straightens and waits for its next leap.
        _collider.enabled  = false;
        _spr.PlayAnim("bite");
        setActiveAll(false);
        _rot = 0;
        _transform.rotation = UnityEngine.Quaternion.identity;
        waitThenFire();
      }
    }
    
  }

  protected override void OnTriggerExit(UnityEngine.Collider c) {
    if( c.CompareTag(GameSceneManager.Instance.ViewAreaTag) && _dead )
      _gameObject.SetActiveRecursively(false);
  }

  void waitThenFire() {
    // The next leap's upward speed is set now but applied only once fire re-enables Update.
    _speed.y = Speed;
    _waitCount++;
    if( _firstFire ) {
      _firstFire = false;
      WaitManager.Instance.Wait(FirstDelay, fire);
    } else {
      WaitManager.Instance.Wait(Delay, fire);
    }
  }

  void fire(int count) {
    _fireCount++;
    // Each wait raises _waitCount and each fire raises _fireCount, so only the last pending fire
    // matches and relaunches the fish.
    if( _fireCount == _waitCount && _isInArea ) {
      WaitManager.Instance.Wait(0.25f, playAudio);
      _collider.enabled = true;
      setActiveAll(true);
      setDir( _mainCharacterTransform.position.x>_transform.position.x );
    }
  }

  private void playAudio(int count) {
    SoundManager.Instance.PlaySFX(25, 1f, _transform);
  }

  public override void Die(bool jumpDie, UnityEngine.Vector3 otherPos) {
    // Straightens the fish before base Die flips and launches it.
    _transform.rotation = UnityEngine.Quaternion.identity;
    base.Die(jumpDie, otherPos);
  }

  public override bool OnUpHit(UnityEngine.Vector3 characterPos) {
    // Falling fish die to a jump and return false; rising fish return true.
    if( _speed.y<0 ) {
      Die(true, characterPos);
      SocialManager.Instance.ReportAchievementProgress(AchievementsList.ava_jumpkillfish, 100);
      return false;
    }
    return true;
  }
}
