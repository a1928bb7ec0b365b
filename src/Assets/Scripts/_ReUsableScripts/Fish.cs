using UnityEngine;

// an element of a Pool
public abstract class Fish : PauseableObject
{
	private bool _free;

	// true: back in the pool and hidden
	public bool Free
	{
		get
		{
			return _free;
		}
		set
		{
			_free = value;
			gameObject.active = !value;
		}
	}

	protected virtual void Awake()
	{
	}

	public abstract Collider Ready(params object[] arg);
}
