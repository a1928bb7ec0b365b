/*
 * Reads touches, or the left mouse button while no finger is down, and routes each pointer's
 * press, drag and release to the UI_BaseClass hit under it. A press raycasts into layer 5 and
 * records the hit object in _pressedDic under the pointer id, which is the finger id or -1 for the
 * mouse. Later moves and the release go to that same object, wherever the pointer has gone. send
 * hands each event to the object first and to UI_Manager after it.
 */
using UnityEngine;
using System.Collections.Generic;

public enum MouseOrTouchType
{
	mouseDown,
	mouseMove,
	mouseUp,
	touchUp
}

public struct MouseOrTouchEvent
{
	public MouseOrTouchType type;
	public Vector3 pos; // world space
}

// turns the mouse and the touches into events for the UI object under the pointer; a pressed object
// gets mouseMove each frame while held and mouseUp on release, touchUp when the release was lost
public class InputManager : MonoBehaviour
{
	public Camera InputCamera;

	private const int _mouseId = -1;
	private const int _uiLayerMask = 1 << 5;

	/// <summary>
	/// Maps a pointer id to its pressed object; an entry lives from press to release, so each
	/// pointer holds at most one object.
	/// </summary>
	private Dictionary<int, UI_BaseClass> _pressedDic = new Dictionary<int, UI_BaseClass>();
	/// <summary>
	/// One struct is reused for every event and passed on by value.
	/// </summary>
	private MouseOrTouchEvent _event;

	private static InputManager _reference = null;
	public static InputManager Instance
	{
		get { return _reference; }
	}

	void Awake()
	{
		_reference = this;
	}

	void Update()
	{
		if (!InputCamera)
		{
			return;
		}
		if (Input.touchCount > 0)
		{
			for (int i = 0; i < Input.touchCount; i++)
			{
				Touch touch = Input.GetTouch(i);
				switch (touch.phase)
				{
				case TouchPhase.Began:
					pointerDown(touch.fingerId, touch.position);
					break;
				case TouchPhase.Ended:
					pointerUp(touch.fingerId, touch.position, MouseOrTouchType.mouseUp);
					break;
				case TouchPhase.Canceled:
					pointerUp(touch.fingerId, touch.position, MouseOrTouchType.touchUp);
					break;
				default:
					pointerMove(touch.fingerId, touch.position);
					break;
				}
			}
		}
		else if (Input.GetMouseButtonDown(0))
		{
			pointerDown(_mouseId, Input.mousePosition);
		}
		else if (Input.GetMouseButton(0))
		{
			pointerMove(_mouseId, Input.mousePosition);
		}
		else if (Input.GetMouseButtonUp(0))
		{
			pointerUp(_mouseId, Input.mousePosition, MouseOrTouchType.mouseUp);
		}
		else
		{
			pointerUp(_mouseId, Input.mousePosition, MouseOrTouchType.touchUp); // released while input was off
		}
	}

	private void pointerDown(int id, Vector3 screenPos)
	{
		// Ends any press still recorded for this id, so a press whose release was missed gets
		// touchUp before the new one starts.
		pointerUp(id, screenPos, MouseOrTouchType.touchUp);
		Ray ray = InputCamera.ScreenPointToRay(screenPos);
		RaycastHit hitInfo;
		if (Physics.Raycast(ray.origin, ray.direction, out hitInfo, Mathf.Infinity, _uiLayerMask))
		{
			UI_BaseClass uObject = hitInfo.collider.GetComponent<UI_BaseClass>();
			if (uObject)
			{
				_pressedDic[id] = uObject;
				// The position sent is the ray's origin, which is the screen point placed in world
				// space on the camera's near plane.
				send(uObject, MouseOrTouchType.mouseDown, ray.origin);
			}
		}
	}

	private void pointerMove(int id, Vector3 screenPos)
	{
		UI_BaseClass uObject;
		if (_pressedDic.TryGetValue(id, out uObject))
		{
			send(uObject, MouseOrTouchType.mouseMove, InputCamera.ScreenPointToRay(screenPos).origin);
		}
	}

	private void pointerUp(int id, Vector3 screenPos, MouseOrTouchType type)
	{
		UI_BaseClass uObject;
		if (_pressedDic.TryGetValue(id, out uObject))
		{
			// The entry is removed before sending, so it goes even when send drops the event.
			_pressedDic.Remove(id);
			send(uObject, type, InputCamera.ScreenPointToRay(screenPos).origin);
		}
	}

	private void send(UI_BaseClass uObject, MouseOrTouchType type, Vector3 pos)
	{
		// Drops the event for a destroyed or inactive object, one whose collider is off, or a
		// UI_Button whose Enable is false.
		if (!uObject || !uObject.gameObject.active || !uObject.collider.enabled || (uObject is UI_Button && !(uObject as UI_Button).Enable))
		{
			return;
		}
		_event.type = type;
		_event.pos = pos;
		uObject.OnMouseTouchEvent(_event);
		UI_Manager.Instance.ReceiveMouseTouchEvent(uObject, _event);
	}
}
