/*
 * Runs callbacks after a delay on its own clock, which advances by Time.deltaTime only while the
 * game state is neither Pause nor paused, so waits freeze during a pause. Each Update first moves
 * due items to _endedItems and then calls them, so a callback may call Wait without changing the
 * list being scanned.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaitManager : MonoBehaviour
{
	private static WaitManager _reference = null;
	public static WaitManager Instance
	{
		get
		{
			return _reference;
		}
	}

	public delegate void HandlerOnWaitEnd(int count);

	private class WaitItem
	{
		public float EndTime;
		public HandlerOnWaitEnd Callback;
		public int Count;
	}

	private List<WaitItem> _waitItems = new List<WaitItem>();
	private List<WaitItem> _endedItems = new List<WaitItem>();
	private float _time;

	private void Awake()
	{
		_reference = this;
	}

	public void Wait(float seconds, HandlerOnWaitEnd callback, int count = 0)
	{
		WaitItem item = new WaitItem();
		item.EndTime = _time + seconds;
		item.Callback = callback;
		item.Count = count;
		_waitItems.Add(item);
	}

	private void Update()
	{
		GameState state = CoreManager.Instance.CurrentState;
		if (state == GameState.Pause || state == GameState.paused)
		{
			return;
		}
		_time += Time.deltaTime;
		for (int i = 0; i < _waitItems.Count; i++)
		{
			if (_waitItems[i].EndTime <= _time)
			{
				_endedItems.Add(_waitItems[i]);
				_waitItems.RemoveAt(i--);
			}
		}
		for (int i = 0; i < _endedItems.Count; i++)
		{
			object target = _endedItems[i].Callback.Target;
			// A callback whose target is a destroyed Unity object is skipped, while static
			// callbacks and those on plain objects run.
			if (!(target is Object) || (Object)target)
			{
				_endedItems[i].Callback(_endedItems[i].Count);
			}
		}
		_endedItems.Clear();
	}
}
