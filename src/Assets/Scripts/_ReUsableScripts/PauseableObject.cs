using UnityEngine;

public class PauseableObject : MonoBehaviour
{
	private bool _isPaused;
	private bool _enabledBeforePause;

	protected virtual void Start()
	{
		CoreManager.Instance.OnGameStateEvent += onGameState;
	}

	protected virtual void OnDestroy()
	{
		CoreManager.Instance.OnGameStateEvent -= onGameState;
	}

	public virtual void onGameState(GameState state)
	{
		switch (state)
		{
			case GameState.Pause:
			case GameState.paused:
				OnPauseResume(false);
				break;
			case GameState.Resume:
			case GameState.playing:
				OnPauseResume(true);
				break;
		}
	}

	// e: false pauses (the script is disabled), true resumes (the script gets back its state before the pause)
	public virtual void OnPauseResume(bool e)
	{
		if (!e)
		{
			if (!_isPaused)
			{
				_isPaused = true;
				_enabledBeforePause = enabled;
			}
			enabled = false;
		}
		else if (_isPaused)
		{
			_isPaused = false;
			enabled = _enabledBeforePause;
		}
	}
}
