using UnityEngine;

// a coin of LevelGUI.GuiMoveingCoinPool: flies from where it was picked up to the coins counter
public class GuiMovingCoin : Fish
{
	private Transform _transform;
	private Vector3 _endPos;
	private Vector3 _speed;
	private float _timeLeft;

	protected override void Awake()
	{
		base.Awake();
		_transform = transform;
	}

	private void Update()
	{
		_timeLeft -= Time.deltaTime;
		if (_timeLeft > 0)
		{
			_transform.localPosition += _speed * Time.deltaTime;
		}
		else
		{
			_transform.localPosition = _endPos;
			Free = true;
		}
	}

	// arg: start and end local positions, duration
	public override Collider Ready(params object[] arg)
	{
		Vector3 startPos = (Vector3)arg[0];
		_endPos = (Vector3)arg[1];
		// arg[2] must be a boxed float; an int or double throws on unboxing.
		_timeLeft = (float)arg[2];
		_transform.localPosition = startPos;
		// With no duration the coin stands still and jumps to the end on the first Update.
		_speed = _timeLeft > 0 ? (_endPos - startPos) / _timeLeft : CoreManager.Vector3Zero;
		// No collider; the coin only moves in the GUI.
		return null;
	}
}
