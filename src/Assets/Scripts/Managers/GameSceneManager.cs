/*
 * Runs one level: it counts score, coins and play time, pushes each to LevelGUI, and drives the
 * CoreManager state through starting, restarting and ending. CoreManager must have woken first,
 * since Awake sets its state to Idle. The clock starts only when PlayerStart is set true. EndLevel
 * stops it, records trophies and the result with MainManager, unlocks the next level and shows the
 * win menu.
 */
using System.Collections;
using UnityEngine;

public class GameSceneManager : MonoBehaviour
{
	private static GameSceneManager _reference = null;
	public static GameSceneManager Instance
	{
		get
		{
			return _reference;
		}
	}

	public float G;
	/// <summary>
	/// Bit masks for layers 8 and 9, the PlatformLayer and BlockLayer numbers of SceneKit.
	/// </summary>
	public int PlatformLayer = 1 << 8;
	public int BlockLayer = 1 << 9;

	public string PlatformTag = "Platform";
	public string BlockTag = "Block";
	public string ViewAreaTag = "ViewArea";
	public string ObstacleTag = "Obstacle";
	public string EnemyTag = "Enemy";
	public string ReseterTag = "Reseter";
	public string CloseAreaTag = "CloseArea";
	public string FarAreaTag = "FarArea";
	public string MainCharacterTag = "MainCharacter";
	public string ElevatorTag = "Elevator";

	public float ParticleLayerFront;
	public float ParticleLayerBack;
	public float LeftRestrictValue;
	public float RightRestrictValue;
	public float DownRestrictValue;
	public float Enemy_DieMaxHorizontalSpeed;
	public float Enemy_DieVerticalSpeed;
	public bool IsCharacterFaceRight = true;

	public int LevelId;
	public LevelData LevelDataObject;
	public int LevelTrophyTime;
	public int LevelMaxTime;
	public int TimeScore;

	public float CoinsMoveAmount;
	public float CoinsMoveSpeed;

	public GameObject EnvironmentParticleGo;
	public Transform GameCameraTransform;
	public Pool ScorePopUpPool;
	public ParticleSystem HitParticle;
	public ParticleSystem BombExplosionParticle;
	public ParticleSystem PickUpParticle;

	[HideInInspector]
	public int CoinTotal;
	[HideInInspector]
	public bool KilledAnyEnemy, GotAnyCoin, NonStopAchievement, GotDiamond, GotPuzzle;

	private int _inGameScore;
	private int _coinsCount;
	private int _lastSecond;
	private int _endTimeInt;
	private int _prevHighScore;
	private float _gameTime;
	private float _endTime;
	private float _prevLowTime;
	private bool _playerStart;
	private bool _isClockRunning;
	private Vector3 _coinsPos;

	public int InGameScore
	{
		get
		{
			return _inGameScore;
		}
	}
	public int CoinsCount
	{
		get
		{
			return _coinsCount;
		}
	}
	public Vector3 CoinsPos
	{
		get
		{
			return _coinsPos;
		}
	}
	public float GameTime
	{
		get
		{
			return _gameTime;
		}
	}
	public float EndTime
	{
		get
		{
			return _endTime;
		}
	}
	public int EndTimeInt
	{
		get
		{
			return _endTimeInt;
		}
	}
	public float PrevLowTime
	{
		get
		{
			return _prevLowTime;
		}
	}
	public int PrevHighScore
	{
		get
		{
			return _prevHighScore;
		}
	}

	// the first move starts the game
	public bool PlayerStart
	{
		get
		{
			return _playerStart;
		}
		set
		{
			// Setting false only clears the flag and leaves the clock running; setting true again
			// repeats the state changes.
			_playerStart = value;
			if (value)
			{
				_isClockRunning = true;
				// On a boss level, Boss is broadcast before playing, so listeners see both in that
				// order.
				if (MainManager.Instance.LevelTypesArr[LevelId] == LevelType.Boss)
				{
					CoreManager.Instance.SetState(GameState.Boss);
				}
				CoreManager.Instance.SetState(GameState.playing);
			}
		}
	}

	private void Awake()
	{
		_reference = this;
		// a level starts clean whatever state the previous scene left
		CoreManager.Instance.SetState(GameState.Idle);
	}

	private void Start()
	{
		StartCoroutine(iStart());
	}

	// after every level object has started (LevelGUI reads the hero's hearts)
	private IEnumerator iStart()
	{
		yield return new WaitForFixedUpdate();
		LevelGUI.Instance.SetActive(true);
		UI_Manager.Instance.SetKeyState(KeyStates.playing);
		LevelGUI.Instance.SetPlayButtonsState(true, true);
		SoundManager.Instance.PlayMusic(LevelDataObject.MusicId);
		MainManager.Instance.IsComeFromGameScene = true;
	}

	private void Update()
	{
		// Only y changes, a sine bob between -CoinsMoveAmount and CoinsMoveAmount.
		_coinsPos.y = CoinsMoveAmount * Mathf.Sin(Time.time * CoinsMoveSpeed);
		GameState state = CoreManager.Instance.CurrentState;
		// Time stops while the hero is dead or the state is either Pause or paused.
		if (_isClockRunning && !MainCharacter.Instance.IsDead && state != GameState.Pause && state != GameState.paused)
		{
			_gameTime += Time.deltaTime;
			// The timer text changes once per whole second. Going from 2.98 to 3.01 calls
			// UpdateTimerGUI(3), and a frame that skips several seconds sends only the latest.
			if ((int)_gameTime > _lastSecond)
			{
				_lastSecond = (int)_gameTime;
				LevelGUI.Instance.UpdateTimerGUI(_lastSecond);
			}
		}
	}

	public void AddInGameScore(int score)
	{
		_inGameScore += score;
		LevelGUI.Instance.UpdateInGameScoreGUI(_inGameScore);
	}

	// deltaPos: where the coin was, from the game camera
	public void AddCoinsCount(Vector3 deltaPos)
	{
		_coinsCount++;
		LevelGUI.Instance.UpdateCoinsCountGUI(_coinsCount, deltaPos);
	}

	public void PlayHitParticle(Vector3 pos)
	{
		playParticle(HitParticle, pos);
	}

	public void PlayBombExplosionParticle(Vector3 pos)
	{
		playParticle(BombExplosionParticle, pos);
	}

	public void PlayPickUpParticle(Vector3 pos, Color color)
	{
		PickUpParticle.startColor = color;
		playParticle(PickUpParticle, pos);
	}

	private void playParticle(ParticleSystem particle, Vector3 pos)
	{
		// The z is always set to the front particle layer. The one shared system is moved rather
		// than copied, so each call replays it at the new spot.
		pos.z = ParticleLayerFront;
		particle.transform.position = pos;
		particle.Play();
	}

	public void ResetGame()
	{
		// Restarting is broadcast before the counters, hero and camera are reset, and then Reset
		// and Playing follow. CoinTotal is kept, as it belongs to the level.
		CoreManager.Instance.SetState(GameState.Restarting);
		_inGameScore = _coinsCount = _lastSecond = 0;
		_gameTime = 0;
		_playerStart = _isClockRunning = false;
		KilledAnyEnemy = GotAnyCoin = NonStopAchievement = GotDiamond = GotPuzzle = false;
		MainCharacter.Instance.ResetMe();
		CameraController.Instance.ResetMe();
		CoreManager.Instance.SetState(GameState.Reset);
		CoreManager.Instance.SetState(GameState.Playing);
		UI_Manager.Instance.SetKeyState(KeyStates.playing);
		LevelGUI.Instance.SetPlayButtonsState(true, true);
	}

	public void EndLevel()
	{
		_isClockRunning = false;
		_endTime = _gameTime;
		_endTimeInt = (int)_gameTime;
		_prevLowTime = MainManager.Instance.GetLevelTime(LevelId);
		_prevHighScore = MainManager.Instance.GetLevelScore(LevelId);

		// Trophy slots by index: 0 is finishing under the trophy time; 1 is taking every coin,
		// which needs at least one coin in the level; 2 is the gold heart; 3 is the diamond; 4 is
		// the puzzle.
		bool[] trophies = new bool[]
		{
			_endTime < LevelTrophyTime,
			CoinTotal > 0 && _coinsCount == CoinTotal,
			MainCharacter.Instance.HasGoldHeart,
			GotDiamond,
			GotPuzzle
		};
		for (int i = 0; i < trophies.Length; i++)
		{
			// Only newly won trophies are set; none is cleared here.
			if (trophies[i])
			{
				MainManager.Instance.SetLevelTrophyState(LevelId, i);
			}
		}
		// as LevelGUI.FinishWinMenu counts it: the time left, then once more for each trophy held
		int score = _inGameScore + Mathf.Max(0, LevelMaxTime - _endTimeInt) * TimeScore;
		// The multiplier counts stored trophies, earlier runs included. For example, 1200 points
		// with max time 120, a finish at 90 s and TimeScore 10 give 1500; with two trophies held,
		// 1500 times 3 is 4500.
		int scoreMultiply = 1;
		for (int i = 0; i < trophies.Length; i++)
		{
			if (MainManager.Instance.GetLevelTrophyState(LevelId, i))
			{
				scoreMultiply++;
			}
		}
		MainManager.Instance.SetLevelResult(LevelId, _endTime, score * scoreMultiply);

		// The free list is the default, replaced for the Full or Lite version; a value of 0 or
		// less unlocks nothing.
		int nextLevel = MainManager.Instance.NextUnlockLevelsFreeArr[LevelId];
		if (PortalManager.MyVersionType == VersionTypes.Full)
		{
			nextLevel = MainManager.Instance.NextUnlockLevelsFullArr[LevelId];
		}
		else if (PortalManager.MyVersionType == VersionTypes.Lite)
		{
			nextLevel = MainManager.Instance.NextUnlockLevelsDemoArr[LevelId];
		}
		if (nextLevel > 0)
		{
			MainManager.Instance.UnlockLevel(nextLevel);
		}

		// The state goes to ShowScorePage, then Idle. After that the keys and play buttons are
		// turned off before the win menu runs.
		CoreManager.Instance.SetState(GameState.ShowScorePage);
		CoreManager.Instance.SetState(GameState.Idle);
		UI_Manager.Instance.SetKeyState(KeyStates.none);
		LevelGUI.Instance.SetPlayButtonsState(false, false);
		LevelGUI.Instance.RunWinMenu();
	}
}
