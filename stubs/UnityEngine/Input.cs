// Stand-in for the Unity engine (UnityEngine): input, its state set by the host between frames.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		LeftControl = 306, Menu = 319, Mouse0 = 323, Mouse1, Mouse2
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
		public int tapCount;
	}

	public static class Input
	{
		static readonly HashSet<string> _buttons = new HashSet<string>();
		static readonly HashSet<KeyCode> _keysPending = new HashSet<KeyCode>(), _keysDown = new HashSet<KeyCode>();
		static bool _mouseHeld, _mouseHeldBefore, _mouseDown, _mouseUp;
		static Vector3 _mousePosition;

		public static Vector3 mousePosition { get { return _mousePosition; } }
		public static int touchCount { get { return 0; } }
		public static Touch GetTouch(int index) { throw new System.ArgumentException("Index out of bounds."); }

		/// <summary>
		/// Unity throws for a button name that is not set up in the input settings; here any
		/// unknown name just reads as not pressed.
		/// </summary>
		public static bool GetButton(string name) { return _buttons.Contains(name); }

		// No joystick: every axis rests at 0 (the host drives the game through buttons).
		public static float GetAxisRaw(string name) { return 0; }

		public static bool GetKeyDown(KeyCode key) { return _keysDown.Contains(key); }

		/// <summary>
		/// Unity tracks the right and middle buttons as well; here only button 0 can ever read as
		/// pressed.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && _mouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && _mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && _mouseUp; }

		internal static void SetButton(string name, bool down)
		{
			if (down) _buttons.Add(name);
			else _buttons.Remove(name);
		}

		internal static void PressKey(KeyCode key) { _keysPending.Add(key); }

		internal static void SetMouse(Vector3 position, bool down)
		{
			_mousePosition = position;
			_mouseHeld = down;
		}

		internal static void BeginFrame()
		{
			_keysDown.UnionWith(_keysPending);
			_keysPending.Clear();
			_mouseDown = _mouseHeld && !_mouseHeldBefore;
			_mouseUp = !_mouseHeld && _mouseHeldBefore;
		}

		internal static void EndFrame()
		{
			_keysDown.Clear();
			_mouseHeldBefore = _mouseHeld;
		}

		internal static void Clear()
		{
			_buttons.Clear();
			_keysPending.Clear();
			_keysDown.Clear();
			_mouseHeld = _mouseHeldBefore = _mouseDown = _mouseUp = false;
			_mousePosition = Vector3.zero;
		}
	}
}
