/*
 * Keeps game-wide settings and progress, mostly in PlayerPrefs under keys built from a prefix, an
 * index and a suffix; level 3's best time sits under "level3time" and button 0's x under
 * "buttonPosition0x". Awake reads the control button positions back, falling back to
 * ButtonsPositionDefaultsArr, and Start moves on to the main menu. LoadBackScene loads a back
 * scene additively, and a coroutine keeps its root across scene loads or destroys it when it is no
 * longer wanted. UpdateNumberGUI draws a number on a row of digit sprites.
 */
using UnityEngine;
using System.Collections;

public enum LevelType
{
	Normal,
	Boss,
	Bonus
}

// back scenes, loaded additively under these scene names; the value is LoadedBackSceneId
public enum BackScnenNames
{
	Jungle,
	Ice,
	Cave
}

// the value is the hero's highest heart index
public enum LevelHearts
{
	One,
	Two,
	Three
}

public class MainManager : MonoBehaviour
{
	public const string scene_MainMenu = "MainMenu";

	private static MainManager _reference = null;
	public static MainManager Instance
	{
		get
		{
			return _reference;
		}
	}

	/// <summary>
	/// Its length is the level count used by GetTotalScore and by the unlock-all purchase.
	/// </summary>
	public LevelType[] LevelTypesArr;
	public int[] NextUnlockLevelsFullArr;
	public int[] NextUnlockLevelsDemoArr;
	public int[] NextUnlockLevelsFreeArr;
	public LevelHearts LevelHeartsEnum = LevelHearts.Three;
	// the four control buttons
	public Vector3[] ButtonsPositionDefaultsArr;
	public float ControlDefaultAlpha = 0.5f;

	[HideInInspector]
	public bool IsComeFromGameScene;
	[HideInInspector]
	public int MainMenuFocusLevel = 1;
	[HideInInspector]
	public bool IsBonusUnlocked;
	[HideInInspector]
	public bool IsGunUnlockedByPuzzles;
	[HideInInspector]
	public bool RateOpend;

	/// <summary>
	/// Stays -1 until the first back scene load; after that it holds the last requested scene, set
	/// before that scene's root is found.
	/// </summary>
	private int _loadedBackSceneId = -1;
	private GameObject _backSceneRoot;
	private Vector3[] _buttonPositionsArr;

	private string _lastSeenStoryLevelString = "lastSeenStoryLevel";
	private string _isRatedString = "isRated";
	private string _controlsAlphaString = "controlsAlpha";
	private string _buttonPositionString = "buttonPosition";
	private string _levelString = "level";

	public int LoadedBackSceneId
	{
		get
		{
			return _loadedBackSceneId;
		}
	}

	public int LastSeenStoryLevel
	{
		get
		{
			return PlayerPrefs.GetInt(_lastSeenStoryLevelString, -1);
		}
		set
		{
			PlayerPrefs.SetInt(_lastSeenStoryLevelString, value);
		}
	}

	public bool IsRated
	{
		get
		{
			return PlayerPrefs.GetInt(_isRatedString, 0) == 1;
		}
		set
		{
			PlayerPrefs.SetInt(_isRatedString, value ? 1 : 0);
		}
	}

	public float ControlsAlpha
	{
		get
		{
			return PlayerPrefs.GetFloat(_controlsAlphaString, ControlDefaultAlpha);
		}
		set
		{
			PlayerPrefs.SetFloat(_controlsAlphaString, value);
		}
	}

	public Vector3[] ButtonPositionsArr
	{
		get
		{
			return _buttonPositionsArr;
		}
		set
		{
			// Keeps the given array itself and saves each element's x, y and z under its own key.
			_buttonPositionsArr = value;
			for (int i = 0; i < value.Length; i++)
			{
				PlayerPrefs.SetFloat(_buttonPositionString + i + "x", value[i].x);
				PlayerPrefs.SetFloat(_buttonPositionString + i + "y", value[i].y);
				PlayerPrefs.SetFloat(_buttonPositionString + i + "z", value[i].z);
			}
		}
	}

	private void Awake()
	{
		_reference = this;
		// Sized by the defaults, so that many positions are read back; a key that was never saved
		// yields the default coordinate.
		_buttonPositionsArr = new Vector3[ButtonsPositionDefaultsArr.Length];
		for (int i = 0; i < _buttonPositionsArr.Length; i++)
		{
			_buttonPositionsArr[i] = new Vector3(PlayerPrefs.GetFloat(_buttonPositionString + i + "x", ButtonsPositionDefaultsArr[i].x),
			                                     PlayerPrefs.GetFloat(_buttonPositionString + i + "y", ButtonsPositionDefaultsArr[i].y),
			                                     PlayerPrefs.GetFloat(_buttonPositionString + i + "z", ButtonsPositionDefaultsArr[i].z));
		}
	}

	// the first scene holds the kept managers and goes on to the main menu
	private void Start()
	{
		Application.LoadLevel(scene_MainMenu);
	}

	/////////////////////////////////////////////////////////
	// Scenes.
	/////////////////////////////////////////////////////////

	public void LoadScene(string name)
	{
		LevelGUI.Instance.SetActive(false);
		Application.LoadLevel(name);
	}

	// the back scene's objects hang under one root object named as the scene; it is kept across loads
	public void LoadBackScene(BackScnenNames backScene)
	{
		// Asking again for the scene already requested does nothing, even while its root is still
		// loading.
		if ((int)backScene == _loadedBackSceneId)
		{
			return;
		}
		if (_backSceneRoot)
		{
			Destroy(_backSceneRoot);
		}
		// Cleared at once so that the old root is not kept if the new root has not appeared yet.
		_backSceneRoot = null;
		_loadedBackSceneId = (int)backScene;
		Application.LoadLevelAdditive(backScene.ToString());
		StartCoroutine(iKeepBackScene(backScene));
	}
	IEnumerator iKeepBackScene(BackScnenNames backScene)
	{
		// an additive load is done at the end of the frame
		GameObject root = null;
		while (!root)
		{
			yield return null;
			root = GameObject.Find(backScene.ToString());
		}
		// If another back scene was requested during the wait, this root is stale and is
		// destroyed; only the root of the latest request is kept.
		if ((int)backScene == _loadedBackSceneId)
		{
			DontDestroyOnLoad(root);
			_backSceneRoot = root;
		}
		else
		{
			Destroy(root);
		}
	}

	/////////////////////////////////////////////////////////
	// Progress.
	/////////////////////////////////////////////////////////

	public void UnlockLevel(int level)
	{
		PlayerPrefs.SetInt(_levelString + level + "unlocked", 1);
	}

	public bool IsLevelUnlocked(int level)
	{
		// Level 1 counts as unlocked with no saved key; every other level needs UnlockLevel.
		return PlayerPrefs.GetInt(_levelString + level + "unlocked", level == 1 ? 1 : 0) == 1;
	}

	public bool GetLevelTrophyState(int level, int trophy)
	{
		return PlayerPrefs.GetInt(_levelString + level + "trophy" + trophy, 0) == 1;
	}

	// trophies once won stay won
	public void SetLevelTrophyState(int level, int trophy)
	{
		PlayerPrefs.SetInt(_levelString + level + "trophy" + trophy, 1);
	}

	// best time in seconds, a large value while the level was never finished
	public float GetLevelTime(int level)
	{
		return PlayerPrefs.GetFloat(_levelString + level + "time", 9999f);
	}

	public int GetLevelScore(int level)
	{
		return PlayerPrefs.GetInt(_levelString + level + "score", 0);
	}

	// keeps the best time and the high score
	public void SetLevelResult(int level, float time, int score)
	{
		// With no saved time, any run under the 9999 default is saved; a saved 42.5 is replaced
		// only by a lower time, and a saved score only by a higher one.
		if (time < GetLevelTime(level))
		{
			PlayerPrefs.SetFloat(_levelString + level + "time", time);
		}
		if (score > GetLevelScore(level))
		{
			PlayerPrefs.SetInt(_levelString + level + "score", score);
		}
	}

	public int GetTotalScore()
	{
		int total = 0;
		// Sums the saved scores of indices 0 to LevelTypesArr.Length - 1; a level without a saved
		// score adds 0.
		for (int i = 0; i < LevelTypesArr.Length; i++)
		{
			total += GetLevelScore(i);
		}
		return total;
	}

	// 0 chapter, 1 bonus and gun unlocked, 2 bonus unlocked, 3 gun unlocked
	public int GetMainMenuMessageState()
	{
		if (IsBonusUnlocked && IsGunUnlockedByPuzzles)
		{
			return 1;
		}
		if (IsBonusUnlocked)
		{
			return 2;
		}
		if (IsGunUnlockedByPuzzles)
		{
			return 3;
		}
		return 0;
	}

	/////////////////////////////////////////////////////////
	// GUI.
	/////////////////////////////////////////////////////////

	// digitsArr: least significant digit first
	public void UpdateNumberGUI(int number, PackedSprite[] digitsArr)
	{
		// Each sprite is set to frame number % 10 and paused, then the number drops its last
		// digit. For example, 407 on four sprites gives frames 7, 0, 4, 0, while 12345 on three
		// sprites shows 345 because the extra digits are lost.
		for (int i = 0; i < digitsArr.Length; i++)
		{
			digitsArr[i].PlayAnim(0);
			digitsArr[i].SetCurFrame(number % 10);
			digitsArr[i].PauseAnim();
			number /= 10;
		}
	}
}
