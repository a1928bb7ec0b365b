/*
 * Plays the second chapter's comic as a coroutine in two groups: indices 0 to 3 enter one per
 * _longDelay and leave staggered by _shortDelay, then 4 to 6 do the same, after which an
 * achievement is reported and OnEnd returns to the main menu. _curPannel indexes both PannelsArr
 * and _pannelsTrArr, so both need at least seven aligned entries.
 */
using UnityEngine;
using System.Collections;

public class StorySceneChapter2 : StorySceneBase
{
	public override IEnumerator iShowStory()
	{
		yield return new WaitForSeconds(_longDelay);
		
		// First Pannel
		_curPannel = 0;
		PannelsArr[_curPannel].StartFade(true, _fadeDuration);
		PannelsArr[_curPannel].StartMove(_pannelsTrArr[_curPannel].position + _leftOffset, _pannelsTrArr[_curPannel].position, _fadeDuration);
		
		yield return new WaitForSeconds(_longDelay);
		
		// Second Pannel
		_curPannel = 1;
		// Index 1 appears through StopFade(true) and a shake with 16, with no move.
		PannelsArr[_curPannel].StopFade(true);
		PannelsArr[_curPannel].StartShake(16, _fadeDuration);
		
		yield return new WaitForSeconds(_longDelay);
		
		// Third Pannel
		_curPannel = 2;
		PannelsArr[_curPannel].StartFade(true, _fadeDuration);
		PannelsArr[_curPannel].StartMove(_pannelsTrArr[_curPannel].position + _rightOffset, _pannelsTrArr[_curPannel].position, _fadeDuration);
		
		yield return new WaitForSeconds(_longDelay);
		
		// Fourth Pannel
		_curPannel = 3;
		// Index 3 fades in with no move and is followed by two _longDelay waits, so the first exit
		// starts 2 × _longDelay after it; with _longDelay = 1 s that is 2 s.
		PannelsArr[_curPannel].StartFade(true, _fadeDuration);

		yield return new WaitForSeconds(_longDelay);
		yield return new WaitForSeconds(_longDelay);

		// previous four pannels scale down
		_curPannel = 0;
		// Exit pair: fade with false and shrink from 1.0 to 0.9 over _fadeDuration, each exit
		// _shortDelay after the previous one.
		PannelsArr[_curPannel].StartFade(false, _fadeDuration);
		PannelsArr[_curPannel].StartSizeChange(1.0f, 0.9f, _fadeDuration);

		yield return new WaitForSeconds(_shortDelay);

		_curPannel = 1;
		PannelsArr[_curPannel].StartFade(false, _fadeDuration);
		PannelsArr[_curPannel].StartSizeChange(1.0f, 0.9f, _fadeDuration);

		yield return new WaitForSeconds(_shortDelay);

		_curPannel = 2;
		PannelsArr[_curPannel].StartFade(false, _fadeDuration);
		PannelsArr[_curPannel].StartSizeChange(1.0f, 0.9f, _fadeDuration);

		yield return new WaitForSeconds(_shortDelay);

		_curPannel = 3;
		PannelsArr[_curPannel].StartFade(false, _fadeDuration);
		PannelsArr[_curPannel].StartSizeChange(1.0f, 0.9f, _fadeDuration);

		yield return new WaitForSeconds(_longDelay);

		// Fifth Pannel
		_curPannel = 4;
		// The second group enters from the left, the right and then below via _downOffset.
		PannelsArr[_curPannel].StartFade(true, _fadeDuration);
		PannelsArr[_curPannel].StartMove(_pannelsTrArr[_curPannel].position + _leftOffset, _pannelsTrArr[_curPannel].position, _fadeDuration);

		yield return new WaitForSeconds(_longDelay);

		// Sixth Pannel
		_curPannel = 5;
		PannelsArr[_curPannel].StartFade(true, _fadeDuration);
		PannelsArr[_curPannel].StartMove(_pannelsTrArr[_curPannel].position + _rightOffset, _pannelsTrArr[_curPannel].position, _fadeDuration);

		yield return new WaitForSeconds(_longDelay);

		// Seventh Pannel
		_curPannel = 6;
		PannelsArr[_curPannel].StartFade(true, _fadeDuration);
		PannelsArr[_curPannel].StartMove(_pannelsTrArr[_curPannel].position + _downOffset, _pannelsTrArr[_curPannel].position, _fadeDuration);

		yield return new WaitForSeconds(_longDelay);

		// fade out last three pannels
		_curPannel = 4;
		PannelsArr[_curPannel].StartFade(false, _fadeDuration);
		PannelsArr[_curPannel].StartSizeChange(1.0f, 0.9f, _fadeDuration);

		yield return new WaitForSeconds(_shortDelay);

		_curPannel = 5;
		PannelsArr[_curPannel].StartFade(false, _fadeDuration);
		PannelsArr[_curPannel].StartSizeChange(1.0f, 0.9f, _fadeDuration);

		yield return new WaitForSeconds(_shortDelay);

		_curPannel = 6;
		PannelsArr[_curPannel].StartFade(false, _fadeDuration);
		PannelsArr[_curPannel].StartSizeChange(1.0f, 0.9f, _fadeDuration);

		yield return new WaitForSeconds(_longDelay);
		
		// Reported before OnEnd looks at _skipped.
		SocialManager.Instance.ReportAchievementProgress(AchievementsList.ava_movie3, 100.0f);
		
		OnEnd();
	}

	/// <summary>
	/// Returns early when _skipped is set; otherwise raises LastSeenStoryLevel to 22 only if it is
	/// lower, so a stored 30 stays 30, then loads MainMenu.
	/// </summary>
	protected override void OnEnd()
	{
		// Don't execute if player skipped
		if (_skipped)
			return;

		if(MainManager.Instance.LastSeenStoryLevel < 22)
			MainManager.Instance.LastSeenStoryLevel = 22;

		MainManager.Instance.LoadScene("MainMenu");
	}
}
