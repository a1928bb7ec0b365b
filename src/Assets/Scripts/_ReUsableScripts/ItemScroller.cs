/*
 * Scrolls a row of items by dragging and snaps to the nearest item on release. Every item is
 * shifted left by _scroll from its starting x, and _step, the gap between the first two items,
 * turns an item index into a scroll distance.
 */
using UnityEngine;

// the items are children placed in a row from left to right, item 0 where the current item is shown
public class ItemScroller : UI_BaseClass
{
	public Transform[] ItemsArr;

	private int _currentItem;
	private float _step;
	private float _scroll;
	private float _dragStartX;
	private float _dragStartScroll;
	private float[] _itemsXArr;

	public int CurrentItem
	{
		get { return _currentItem; }
		set
		{
			_currentItem = value;
			_scroll = value * _step;
			placeItems();
		}
	}

	void Awake()
	{
		_itemsXArr = new float[ItemsArr.Length];
		for (int i = 0; i < ItemsArr.Length; i++)
		{
			_itemsXArr[i] = ItemsArr[i].localPosition.x;
		}
		if (ItemsArr.Length > 1)
		{
			_step = _itemsXArr[1] - _itemsXArr[0];
		}
	}

	public override void OnMouseTouchEvent(MouseOrTouchEvent mouseOrTouchEvent)
	{
		float x = transform.InverseTransformPoint(mouseOrTouchEvent.pos).x;
		switch (mouseOrTouchEvent.type)
		{
		case MouseOrTouchType.mouseDown:
			_dragStartX = x;
			_dragStartScroll = _scroll;
			break;
		case MouseOrTouchType.mouseMove:
			// Dragging left raises the scroll, which is clamped between item 0 and the last item.
			_scroll = Mathf.Clamp(_dragStartScroll + _dragStartX - x, 0, (ItemsArr.Length - 1) * _step);
			placeItems();
			break;
		default: // released: settle on the nearest item
			// For example, step 2 and scroll 3.2 round to item 2 and a scroll of 4; with a single
			// item the step is 0 and the result is item 0.
			CurrentItem = _step > 0 ? Mathf.RoundToInt(_scroll / _step) : 0;
			break;
		}
	}

	private void placeItems()
	{
		Vector3 pos;
		for (int i = 0; i < ItemsArr.Length; i++)
		{
			pos = ItemsArr[i].localPosition;
			pos.x = _itemsXArr[i] - _scroll;
			ItemsArr[i].localPosition = pos;
		}
	}
}
