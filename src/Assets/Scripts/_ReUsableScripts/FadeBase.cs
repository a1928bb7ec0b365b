using UnityEngine;
using System.Collections;

public enum FadeGroups
{
	mainMenuIn, mainMenuOut,
	chapterMenuIn, chapterMenuOut,
	chapter1In, chapter1Out,
	chapter2In, chapter2Out,
	chapter3In, chapter3Out,
	optionsMenuIn, optionsMenuOut,
	socialMenuIn, socialMenuOut,
	controlEditorIn, controlEditorOut,
	CreditsIn, CreditsOut,
	gunMenuIn, gunMenuOut,
	rateMenuIn, rateMenuOut,
	purchaseMenuIn, purchaseMenuOut,
	itemUnlockedIn, itemUnlockedOut,
	howUnlockLevelIn, howUnlockLevelOut,
	pauseMenuIn, pauseMenuOut,
	gameOverMenuIn, gameOverMenuOut,
	winMenuIn, winMenuOut,
	restoreGunOut
}

// listens to FadeManager: for its groups a fade changes its object over a duration (from 0 to 1)
public abstract class FadeBase : MonoBehaviour
{
	private bool _isEnabled = true;
	private int _fadeCount;

	protected virtual void Start()
	{
		FadeManager.Instance.OnFadeEvent += onFadeEvent;
	}

	protected virtual void OnDestroy()
	{
		FadeManager.Instance.OnFadeEvent -= onFadeEvent;
	}

	// false: hidden and deaf to fades
	public void SetEnable(bool isEnable)
	{
		_isEnabled = isEnable;
		gameObject.SetActiveRecursively(isEnable);
	}

	private void onFadeEvent(FadeGroups eventFadeGroup, ref float fadeGroupDuration)
	{
		if (_isEnabled)
		{
			OnFade(eventFadeGroup, ref fadeGroupDuration);
		}
	}

	protected abstract void OnFade(FadeGroups eventFadeGroup, ref float fadeGroupDuration);

	// raises the group's duration to this one and runs apply(rate) until rate 1; a newer fade stops an older one
	protected void StartFade(ref float fadeGroupDuration, float duration, System.Action<float> apply)
	{
		fadeGroupDuration = Mathf.Max(fadeGroupDuration, duration);
		if (duration > 0 && gameObject.active)
		{
			StartCoroutine(iFade(duration, apply, ++_fadeCount));
		}
		else
		{
			++_fadeCount;
			apply(1);
		}
	}

	private IEnumerator iFade(float duration, System.Action<float> apply, int fadeCount)
	{
		for (float time = 0; time < duration; time += Time.deltaTime)
		{
			if (fadeCount != _fadeCount)
			{
				yield break;
			}
			apply(time / duration);
			yield return null;
		}
		if (fadeCount == _fadeCount)
		{
			apply(1);
		}
	}
}
