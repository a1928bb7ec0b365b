/*
 * Moves a platform back and forth. Each frame it steps along Speed, adds the path length and turns
 * back once that reaches Distance. A Restarting state puts it back where it woke.
 */
using UnityEngine;

// a moving platform: goes Distance along Speed, then back, and again
public class Elevator : PauseableObject
{
	public Vector3 Speed;
	public float Distance;

	private Transform _transform;
	private Collider _collider;
	private Vector3 _resetPosition;
	private Vector3 _resetSpeed;
	private float _lastTrMaxY;
	private float _travelled;

	public float LastTrMaxY
	{
		get { return _lastTrMaxY; }
	}

	public Transform PublicTransform
	{
		get { return _transform; }
	}

	void Awake()
	{
		_transform = transform;
		_collider = collider;
		_resetPosition = _transform.position;
		_resetSpeed = Speed;
		_lastTrMaxY = _collider.bounds.max.y;
	}

	public override void onGameState(GameState state)
	{
		base.onGameState(state);
		if (state == GameState.Restarting)
		{
			_transform.position = _resetPosition;
			Speed = _resetSpeed;
			_travelled = 0;
			_lastTrMaxY = _collider.bounds.max.y;
		}
	}

	void Update()
	{
		// This is read before the move, so LastTrMaxY gives the top as it was at the start of this
		// frame.
		_lastTrMaxY = _collider.bounds.max.y;
		_transform.Translate(Speed * Time.deltaTime, Space.World);
		_travelled += Speed.magnitude * Time.deltaTime;
		if (_travelled >= Distance)
		{
			// Overshoot is dropped: with Speed (0,60,0), Distance 100 and frames of 0.5 s, the
			// platform turns back after 120 units.
			_travelled = 0;
			Speed = -Speed;
		}
	}
}
