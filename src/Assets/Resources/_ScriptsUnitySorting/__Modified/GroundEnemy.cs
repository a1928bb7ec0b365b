/// <summary>
/// Snaps the enemy onto the first platform below it at Start, keeping that spot as its reset
/// position, and logs an error if no platform is found.
/// </summary>
public abstract class GroundEnemy : Enemy {

  protected bool _onGround;

  private UnityEngine.RaycastHit _hitInfo;

  protected override void Start() {
    base.Start();

    if( !_onGround ) {
      if( UnityEngine.Physics.Raycast(_transform.position, CoreManager.Vector3Down, out _hitInfo, UnityEngine.Mathf.Infinity, GameSceneManager.Instance.PlatformLayer) ) {
        _transform.Translate(0, _offset.y - _hitInfo.distance, 0);
        _resetPosition = _transform.position;
        _onGround = true;
      } else {
        UnityEngine.Debug.LogError("there is no platform collider beneath enemy!", this);
      }
    }
  }
}
