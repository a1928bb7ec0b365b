/*
 * Holds the one current game state and broadcasts every change through OnGameStateEvent. Instance
 * is the last CoreManager to wake and stays null before that. It also keeps shared vector and
 * colour constants, and screen-size measures derived from the main camera.
 */
using UnityEngine;

public enum GameState
{
	Idle,
	Playing,
	Restarting,
	Reset,
	Pause,
	Resume,
	Boss,
	ShowScorePage,
	playing,
	paused,
	gameOver
}

public class CoreManager : MonoBehaviour
{
	private static CoreManager _reference = null;
	public static CoreManager Instance
	{
		get
		{
			return _reference;
		}
	}

	public static readonly Vector3 Vector3Zero = new Vector3(0f, 0f, 0f);
	public static readonly Vector3 Vector3Up = new Vector3(0f, 1f, 0f);
	public static readonly Vector3 Vector3Down = new Vector3(0f, -1f, 0f);
	public static readonly Vector3 Vector3Left = new Vector3(-1f, 0f, 0f);
	public static readonly Vector3 Vector3Right = new Vector3(1f, 0f, 0f);
	public static readonly Vector3 Vector3Forward = new Vector3(0f, 0f, 1f);
	public static readonly Vector3 Vector3Back = new Vector3(0f, 0f, -1f);
	public static readonly Vector2 Vector2Zero = new Vector2(0f, 0f);
	public static readonly Color ColorWhite = new Color(1f, 1f, 1f, 1f);
	public static readonly Color ColorYellow = new Color(1f, 0.92f, 0.016f, 1f);
	public static readonly Color ColorMagenta = new Color(1f, 0f, 1f, 1f);
	public static readonly Color ColorCyan = new Color(0f, 1f, 1f, 1f);

	public delegate void HandlerOnGameState(GameState state);
	public event HandlerOnGameState OnGameStateEvent;

	private GameState _currentState = GameState.Idle;
	public GameState CurrentState
	{
		get
		{
			return _currentState;
		}
	}

	// world size of the main camera's view
	public Vector2 WorldResolution
	{
		get
		{
			// With orthographicSize 320 on a 1136 x 640 screen, this gives 1136 x 640 world units.
			float height = 2f * Camera.main.orthographicSize;
			return new Vector2(height * Screen.width / Screen.height, height);
		}
	}

	// screen aspect against the design aspect (1136 x 640)
	public float HorizontalPositionMultiply
	{
		get
		{
			// This is 1 at 1136 x 640; on 960 x 640 it is 1.5 / 1.775, about 0.85.
			return (Screen.width / (float)Screen.height) / (1136f / 640f);
		}
	}

	private void Awake()
	{
		_reference = this;
	}

	public void SetState(GameState state)
	{
		// The state is stored before the event fires, so listeners reading CurrentState see the
		// new state.
		_currentState = state;
		if (OnGameStateEvent != null)
		{
			OnGameStateEvent(state);
		}
	}
}
