using UnityEngine;

// an element of EmperorScene's icicle pool (an obstacle: tagged ObstacleTag, with an ObstacleHitObject):
// falls, sticks in the floor for GroundDuration (it stays there when the Emperor runs through it: while he is
// hurt he takes no harm, and on his way back it hurts him), freed when it leaves the view
public class Icicle : Fish
{
	public float MaxFallSpeed; // negative
	public float GroundDuration;

	private Transform _transform;
	private Collider _collider;
	private float _speedY;
	private float _groundTimeLeft;
	private bool _onGround;

	protected override void Awake()
	{
		base.Awake();
		_transform = transform;
		_collider = collider;
	}

	public override void onGameState(GameState state)
	{
		base.onGameState(state);
		// A restart returns every icicle in use to the pool.
		if (state == GameState.Restarting && !Free)
		{
			Free = true;
		}
	}

	void Update()
	{
		if (_onGround)
		{
			_groundTimeLeft -= Time.deltaTime;
			if (_groundTimeLeft <= 0)
			{
				Free = true;
			}
		}
		else
		{
			// MaxFallSpeed is negative, so Max caps the fall speed.
			_speedY = Mathf.Max(_speedY - GameSceneManager.Instance.G * Time.deltaTime, MaxFallSpeed);
			float halfHeight = _collider.bounds.size.y / 2f;
			// The ray length is half the height plus this frame's drop: half height 0.5, speed -10
			// and a 0.02 s frame give 0.7.
			RaycastHit[] hitInfoArr = Physics.RaycastAll(_transform.position, CoreManager.Vector3Down, halfHeight - _speedY * Time.deltaTime, GameSceneManager.Instance.PlatformLayer);
			for (int i = 0; i < hitInfoArr.Length; i++)
			{
				Collider hitCollider = hitInfoArr[i].collider;
				// Lands only on a platform top at or below the tip, then rests exactly on it. The
				// return skips this frame's fall.
				if (hitCollider.CompareTag(GameSceneManager.Instance.PlatformTag) && _transform.position.y - halfHeight >= hitCollider.bounds.max.y)
				{
					_transform.Translate(0, hitCollider.bounds.max.y + halfHeight - _transform.position.y, 0, Space.World);
					_onGround = true;
					return;
				}
			}
			_transform.Translate(0, _speedY * Time.deltaTime, 0, Space.World);
		}
	}

	void OnTriggerExit(Collider c)
	{
		if (c.CompareTag(GameSceneManager.Instance.ViewAreaTag))
		{
			Free = true;
		}
	}

	// arg: start position
	public override Collider Ready(params object[] arg)
	{
		// arg[0] must be a boxed Vector3, or the cast throws.
		_transform.position = (Vector3)arg[0];
		_speedY = 0;
		_groundTimeLeft = GroundDuration;
		_onGround = false;
		return _collider;
	}
}
