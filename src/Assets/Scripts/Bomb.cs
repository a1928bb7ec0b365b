/*
 * A bomb that sits idle until TurnOn or SetEnable(true) arms it. Once armed it detaches from its
 * parent and runs its own drag, gravity and platform-landing physics in Update. After ExplodeDelay
 * it explodes, shakes the camera and shows BombExplosion, then hides itself after ExplodeDuration.
 * The enabled flag doubles as the armed state: Update runs only while it is set, and Explode
 * checks it. A Playing-state reset clears enabled and restores the bomb, so an Explode still
 * pending from before the reset does nothing.
 */
using UnityEngine;

public class Bomb : PauseableObject, IEnableObject
{
	public float ExplodeDelay;
	public float ExplodeDuration;

	public float SleepValue;
	public float DragRatio;
	public float CollideDecRatio;
	public float ShakeAmount;
	public float ShakeDuration;
	public float RightRotationZ;
	public float MaxFallSpeed;

	public Transform SpriteTransform;
	public ParticleSystem SparkParticle;
	public GameObject BombExplosion;

	private GameObject _gameObject;
	private float _groundDetectRayDistance,_g,_rotRatio,_groundDetectRayDistanceHalf;
	private Vector3 _speed,_nextFrameHitDetectPos;
	private Transform _transform;
	private bool _isSleep,_exploded;
	private Quaternion _resetRotation;
	private Transform _resetParent;
	private Vector3 _resetPosition;

	void IEnableObject.SetEnable(bool isEnable)
	{
		if(isEnable && !enabled)
		{
			if(!_exploded) TurnOn();
		}
	}

	public float FirstSpeedX{set{_speed.x = value;}}
	public bool IsExploded {get{return _exploded;}}

	void Awake()
	{
		// Degrees of sprite spin per unit of x travel, negative so that moving right gives a
		// negative z rotation; a collider 1 unit wide gives about -57.3*2/3.14, roughly -36.5.
		_rotRatio = -Mathf.Rad2Deg*2/(collider.bounds.size.x*Mathf.PI);
		_transform = transform;
		_gameObject = gameObject;
		_groundDetectRayDistance = collider.bounds.size.y;
		_groundDetectRayDistanceHalf = _groundDetectRayDistance/2;
		_resetRotation = SpriteTransform.rotation;
		_resetParent = _transform.parent;
		_resetPosition = _transform.localPosition;
		BombExplosion.SetActiveRecursively(false);
	}

	// Use this for initialization
	protected override void Start ()
	{
		base.Start ();
		// MaxFallSpeed is negative, so this is the time needed to fall one collider height at top
		// speed, for example height 1 at -20 gives 0.05 s; a longer frame could carry the bomb
		// past a platform between ground checks.
		if(-_groundDetectRayDistance/MaxFallSpeed<Time.maximumDeltaTime) Debug.LogWarning("small collider/high speed ... !");
		Transform tr = SparkParticle.transform;
		tr.position = new Vector3(tr.position.x,tr.position.y,GameSceneManager.Instance.ParticleLayerBack);
		_g = GameSceneManager.Instance.G;
		enabled = false;
	}

	public override void onGameState(GameState state)
	{
		base.onGameState(state);
		if(state == GameState.Playing)
		{
			SpriteTransform.rotation = _resetRotation;
			SparkParticle.Stop();
			SparkParticle.Clear();
			_speed = CoreManager.Vector3Zero;
			enabled = _isSleep = _exploded = false;
			_transform.parent = _resetParent;
			_transform.localPosition = _resetPosition;
			_gameObject.SetActiveRecursively(true);
			BombExplosion.SetActiveRecursively(false);
		}
	}

	// Update is called once per frame
	void Update ()
	{
		if (!_isSleep)
		{
			_speed-=_speed*DragRatio*Time.deltaTime;
			_speed.y -= _g*Time.deltaTime;
			_speed.y = Mathf.Max(_speed.y,MaxFallSpeed);
			if(_speed.y<0)
			{
				_nextFrameHitDetectPos = _transform.position;
				_nextFrameHitDetectPos+=_speed*Time.deltaTime;
				// The ray starts half a collider height above next frame's position and runs one
				// full height down, covering the space the bomb is about to occupy.
				_nextFrameHitDetectPos.y+=_groundDetectRayDistanceHalf;
				RaycastHit[] hits = Physics.RaycastAll(_nextFrameHitDetectPos,CoreManager.Vector3Down,_groundDetectRayDistance,GameSceneManager.Instance.PlatformLayer);
				for(int i=0;i<hits.Length;i++)
				{
					Collider col = hits[i].collider;
					if(col.CompareTag(GameSceneManager.Instance.PlatformTag))
					{
						// The bomb lands only if its bottom is still above the platform top, so
						// platforms it already overlaps are passed through; it then snaps onto the
						// top, scales vertical speed by CollideDecRatio and stops at the first
						// valid hit.
						if(_transform.position.y-_groundDetectRayDistanceHalf>col.bounds.max.y)
						{
							_transform.Translate(0f,col.bounds.max.y+_groundDetectRayDistanceHalf - _transform.position.y,0f);
							_speed.y = CollideDecRatio*_speed.y;
							// SleepValue is compared with the squared speed, so 0.01 puts the bomb
							// to sleep below 0.1 units per second.
							if(_speed.sqrMagnitude<SleepValue)
							{
								_isSleep = true;
								_speed.x = _speed.y = 0;
							}
							i = hits.Length;
						}
					}
				}
			}
			_transform.Translate(_speed*Time.deltaTime);
			SpriteTransform.Rotate(0f,0f,_rotRatio*_speed.x*Time.deltaTime);
		}
	}

	public void TurnOn()
	{
		if(!enabled)
		{
			SoundManager.Instance.PlaySFX(16,1,_transform.position.x);
			enabled = true;
			_transform.parent = null;
			SparkParticle.Play();
			// Explode runs after ExplodeDelay, but does nothing if a reset has cleared enabled in
			// the meantime.
			WaitManager.Instance.Wait(ExplodeDelay,Explode);
		}
	}

	public void Explode(int count)
	{
		if(!_exploded && enabled)
		{
			SoundManager.Instance.SetSFXPitch(SoundManager.Instance.PlaySFX(15,1,_transform.position.x),Random.Range(0.8f,1.2f));
			enabled = true;
			_exploded = true;
			SparkParticle.Stop();
			_transform.parent = null;
			CameraController.Instance.Shake(ShakeAmount,ShakeDuration);
			SparkParticle.Stop();
			GameSceneManager.Instance.PlayBombExplosionParticle(_transform.position);
			BombExplosion.SetActiveRecursively(true);
			WaitManager.Instance.Wait(ExplodeDuration,onFinish);
		}
	}

	void onFinish(int count)
	{
		_gameObject.SetActiveRecursively(false);
	}
}
