/// <summary>
/// Walking enemy that turns around when a block lies within half its width ahead, or when a short
/// downward ray from its leading bottom corner finds no platform. setDir moves that probe to the
/// facing side, points the block ray the same way and flips the speed sign while keeping its size.
/// </summary>
public abstract class MovingGroundEnemy : GroundEnemy {

  private UnityEngine.Vector3 _vRayOffset, _dirVector;
  private float _groundDetectRayDistance;

  protected override void Start() {
    base.Start();
    _vRayOffset = new UnityEngine.Vector3(-_offset.x, -0.99f*_offset.y, 0);
    _dirVector = CoreManager.Vector3Left;
    _groundDetectRayDistance = 0.02f * _offset.y;
  }

  protected override void setDir(bool right) {
  	if( _right != right ) {
      base.setDir(right);
  		if( right ) {
        _dirVector = CoreManager.Vector3Right;
        _vRayOffset.x = _offset.x;
  			_speed.x = UnityEngine.Mathf.Abs(_speed.x);
  		} else {
        _dirVector = CoreManager.Vector3Left;
        _vRayOffset.x = -_offset.x;
  			_speed.x = -UnityEngine.Mathf.Abs(_speed.x);
  		}
  	}
  }

  protected override void Update() {
    if( !_dead ) {
      if( UnityEngine.Physics.Raycast(_transform.position, _dirVector, _offset.x, GameSceneManager.Instance.BlockLayer) 
        || !UnityEngine.Physics.Raycast(_transform.position+_vRayOffset, CoreManager.Vector3Down, _groundDetectRayDistance, GameSceneManager.Instance.PlatformLayer) ) {
  			  setDir(!_right);
      }
    }

  	base.Update();
  }
}
