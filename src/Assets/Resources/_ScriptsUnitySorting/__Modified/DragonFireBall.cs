/// <summary>
/// Pooled fireball that Ready places and launches from a position and a direction flag, starting
/// its particles and a sound. Update applies gravity clamped at MaxFallSpeed, bounces on platform
/// tops with BounceSpeed, and moves it. It also fades the particle alpha and frees the ball once
/// alpha falls below 0.1. Block triggers reverse its horizontal direction. Leaving the view area or
/// a level restart also frees it and stops its sound.
/// </summary>
public class DragonFireBall : Fish {
  new public float BounceSpeed;
  public float MaxFallSpeed;
  public float FadeOutSpeed;
  new public UnityEngine.Vector2 Speed;

  private UnityEngine.Transform _transform;
  private UnityEngine.Vector3 _speed;
  private UnityEngine.Vector3 _nextFrameHitDetectPos;
  private UnityEngine.Vector3 _tVector3;

  private UnityEngine.RaycastHit[] _hitInfoArr;
  private float _groundDetectRayDistance, _groundDetectRayDistanceHalf;
  private float _g;
  private UnityEngine.Collider _hitCollider, _collider;
  private UnityEngine.Color _color;
  private UnityEngine.ParticleSystem _particleSystem;
  private int _audioIndex = -1;

  protected override void Awake() {
    base.Awake();
    // The ray is one full collider height long; the half height places it and the ball.
    _groundDetectRayDistance = collider.bounds.size.y;
    _groundDetectRayDistanceHalf = _groundDetectRayDistance / 2f;
    _particleSystem = particleSystem;
    _transform = transform;
    _collider = collider;
    _speed.x = Speed.x;
    _speed.z = 0f;
  }

  protected override void Start() {
    base.Start();
    _g = GameSceneManager.Instance.G;
    // MaxFallSpeed acts as the negative floor of vertical speed. The warning fires when falling
    // one collider height at that speed takes less than the longest frame, which could step past a
    // platform.
    if (-_groundDetectRayDistance/MaxFallSpeed<UnityEngine.Time.maximumDeltaTime)
      UnityEngine.Debug.LogWarning("small collider/high speed ... !");
  }

  public override void onGameState(GameState state) {			
		base.onGameState(state);
		if( state== GameState.Restarting && !Free ) {
      Free = true;
      SoundManager.Instance.StopSFX(_audioIndex);
      _audioIndex = -1;
    }
  }

  void Update() {
    _speed.y -= _g * UnityEngine.Time.deltaTime;
    _speed.y = UnityEngine.Mathf.Max(_speed.y, MaxFallSpeed);

    if( _speed.y<0 ) {
      _nextFrameHitDetectPos = _transform.position + _speed*UnityEngine.Time.deltaTime;
      // Starting half a height above the next-frame centre, the full-height ray reaches the
      // next-frame bottom.
      _nextFrameHitDetectPos.y += _groundDetectRayDistanceHalf;
      _hitInfoArr = UnityEngine.Physics.RaycastAll(_nextFrameHitDetectPos, CoreManager.Vector3Down, _groundDetectRayDistance, GameSceneManager.Instance.PlatformLayer);
      for( int i=0; i<_hitInfoArr.Length; i++ ) {
        _hitCollider = _hitInfoArr[i].collider;
        if( _hitCollider.CompareTag(GameSceneManager.Instance.PlatformTag) ) {
          // Only platforms below the current bottom count; the ball is set on top and bounced, and
          // the loop ends.
          if( _transform.position.y-_groundDetectRayDistanceHalf>_hitCollider.bounds.max.y ) {
            _transform.Translate(0, _hitCollider.bounds.max.y + _groundDetectRayDistanceHalf - _transform.position.y, 0); 
            _speed.y = BounceSpeed;
            i = _hitInfoArr.Length;
          }
        }
      }
    }

    _transform.Translate(_speed * UnityEngine.Time.deltaTime, UnityEngine.Space.World);

    // Example: FadeOutSpeed 0.5 takes alpha from 1 below 0.1 in about 1.8 s.
    _color.a -= FadeOutSpeed*UnityEngine.Time.deltaTime;
    _particleSystem.startColor = _color;
    if( _color.a<0.1f ) {
      SoundManager.Instance.StopSFX(_audioIndex);
      _audioIndex = -1;
      _particleSystem.Clear();
      Free = true;
    }
  }

  void OnTriggerEnter(UnityEngine.Collider c) {
    if( c.CompareTag(GameSceneManager.Instance.BlockTag) ) {
      _speed.x = -_speed.x;
    }
  }

  void OnTriggerExit(UnityEngine.Collider c) {
    if( c.CompareTag(GameSceneManager.Instance.ViewAreaTag) ) {
      SoundManager.Instance.StopSFX(_audioIndex);
      _audioIndex = -1;
      _particleSystem.Clear();
      Free = true;
    }
  }

  public override UnityEngine.Collider Ready(params object[] arg) {
    // arg[0] must be a Vector3 position and arg[1] a bool that is true for positive x speed; other
    // types make the casts throw.
    _tVector3 = (UnityEngine.Vector3)arg[0];
    _tVector3.z = GameSceneManager.Instance.ParticleLayerFront;
    _transform.position = _tVector3;
    _particleSystem.startColor = _color = CoreManager.ColorWhite;
    _speed.x = (bool)arg[1] ? Speed.x : -Speed.x;
    _speed.y = Speed.y;
    _particleSystem.Simulate(0.005f);
    _particleSystem.Play();
    _audioIndex = SoundManager.Instance.PlaySFX(41, 1f, _transform);
    return _collider;
  }
}
