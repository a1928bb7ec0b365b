/*
 * Plays the opening story in four phases. Panels 0–4 appear one every _longDelay, then shrink and
 * fade out one every _shortDelay; panels 5–11 then do the same. With the default delays the story
 * lasts 2 + 10 + 4 + 14 + 5 = 35 seconds. At the end it reports the movie achievement and calls
 * OnEnd, which loads the main menu unless the story was skipped.
 */
using UnityEngine;
using System.Collections;

public class StorySceneBegining : StorySceneBase
{
	public override IEnumerator iShowStory()
	{
		// Runs before the first yield, so level 1 is unlocked even if the story is skipped at
		// once.
		MainManager.Instance.UnlockLevel(1);
		
		yield return new WaitForSeconds(_longDelay);
		
		_curPannel = 0;
		PannelsArr[_curPannel].StartFade(true, _fadeDuration);
		// The panel fades in while sliding from 32 units to the left of its placed position back
		// to that position, over _fadeDuration.
		PannelsArr[_curPannel].StartMove(_pannelsTrArr[_curPannel].position + _leftOffset, _pannelsTrArr[_curPannel].position, _fadeDuration);
		
		yield return new WaitForSeconds(_longDelay);
		
		_curPannel = 1;
		PannelsArr[_curPannel].StartFade(true, _fadeDuration);
		PannelsArr[_curPannel].StartMove(_pannelsTrArr[_curPannel].position + _upOffset, _pannelsTrArr[_curPannel].position, _fadeDuration);
		
		yield return new WaitForSeconds(_longDelay);
		
		_curPannel = 2;
		PannelsArr[_curPannel].StartFade(true, _fadeDuration);
		PannelsArr[_curPannel].StartMove(_pannelsTrArr[_curPannel].position + _rightOffset, _pannelsTrArr[_curPannel].position, _fadeDuration);
		
		yield return new WaitForSeconds(_longDelay);
		
		_curPannel = 3;
		// Panel 3 only fades in and does not move.
		PannelsArr[_curPannel].StartFade(true, _fadeDuration);
		
		yield return new WaitForSeconds(_longDelay);
		
		_curPannel = 4;
		// Panel 4 appears at once, without a fade, and then shakes for _fadeDuration.
		PannelsArr[_curPannel].StopFade(true);
		PannelsArr[_curPannel].StartShake(16, _fadeDuration);
		
		yield return new WaitForSeconds(_longDelay);



		// Second phase: panels 0–4 fade out in order, each shrinking from scale 1 to 0.9, with a
		// longer pause after the last.
		_curPannel = 0;
		PannelsArr[_curPannel].StartFade(false, _fadeDuration);
		PannelsArr[_curPannel].StartSizeChange(1f, 0.9f, _fadeDuration);
		
		yield return new WaitForSeconds(_shortDelay);
		
		_curPannel = 1;
		PannelsArr[_curPannel].StartFade(false, _fadeDuration);
		PannelsArr[_curPannel].StartSizeChange(1f, 0.9f, _fadeDuration);
		
		yield return new WaitForSeconds(_shortDelay);
		
		_curPannel = 2;
		PannelsArr[_curPannel].StartFade(false, _fadeDuration);
		PannelsArr[_curPannel].StartSizeChange(1f, 0.9f, _fadeDuration);
		
		yield return new WaitForSeconds(_shortDelay);
		
		_curPannel = 3;
		PannelsArr[_curPannel].StartFade(false, _fadeDuration);
		PannelsArr[_curPannel].StartSizeChange(1f, 0.9f, _fadeDuration);
		
		yield return new WaitForSeconds(_shortDelay);
		
		_curPannel = 4;
		PannelsArr[_curPannel].StartFade(false, _fadeDuration);
		PannelsArr[_curPannel].StartSizeChange(1f, 0.9f, _fadeDuration);
		
		yield return new WaitForSeconds(_longDelay);



		// Third phase: panels 5–11 enter like the first five; panel 10 only fades in.
		_curPannel = 5;
		PannelsArr[_curPannel].StartFade(true, _fadeDuration);
		PannelsArr[_curPannel].StartMove(_pannelsTrArr[_curPannel].position + _leftOffset, _pannelsTrArr[_curPannel].position, _fadeDuration);
		
		yield return new WaitForSeconds(_longDelay);
		
		_curPannel = 6;
		PannelsArr[_curPannel].StartFade(true, _fadeDuration);
		PannelsArr[_curPannel].StartMove(_pannelsTrArr[_curPannel].position + _upOffset, _pannelsTrArr[_curPannel].position, _fadeDuration);
		
		yield return new WaitForSeconds(_longDelay);
		
		_curPannel = 7;
		PannelsArr[_curPannel].StartFade(true, _fadeDuration);
		PannelsArr[_curPannel].StartMove(_pannelsTrArr[_curPannel].position + _rightOffset, _pannelsTrArr[_curPannel].position, _fadeDuration);
		
		yield return new WaitForSeconds(_longDelay);

		_curPannel = 8;
		PannelsArr[_curPannel].StartFade(true, _fadeDuration);
		PannelsArr[_curPannel].StartMove(_pannelsTrArr[_curPannel].position + _leftOffset, _pannelsTrArr[_curPannel].position, _fadeDuration);
		
		yield return new WaitForSeconds(_longDelay);
		
		_curPannel = 9;
		PannelsArr[_curPannel].StartFade(true, _fadeDuration);
		PannelsArr[_curPannel].StartMove(_pannelsTrArr[_curPannel].position + _downOffset, _pannelsTrArr[_curPannel].position, _fadeDuration);
		
		yield return new WaitForSeconds(_longDelay);
		
		_curPannel = 10;
		PannelsArr[_curPannel].StartFade(true, _fadeDuration);
		
		yield return new WaitForSeconds(_longDelay);
		
		_curPannel = 11;
		PannelsArr[_curPannel].StartFade(true, _fadeDuration);
		PannelsArr[_curPannel].StartMove(_pannelsTrArr[_curPannel].position + _rightOffset, _pannelsTrArr[_curPannel].position, _fadeDuration);
		
		yield return new WaitForSeconds(_longDelay);



		// Fourth phase mirrors the second for panels 5–11.
		_curPannel = 5;
		PannelsArr[_curPannel].StartFade(false, _fadeDuration);
		PannelsArr[_curPannel].StartSizeChange(1f, 0.9f, _fadeDuration);
		
		yield return new WaitForSeconds(_shortDelay);
		
		_curPannel = 6;
		PannelsArr[_curPannel].StartFade(false, _fadeDuration);
		PannelsArr[_curPannel].StartSizeChange(1f, 0.9f, _fadeDuration);
		
		yield return new WaitForSeconds(_shortDelay);
		
		_curPannel = 7;
		PannelsArr[_curPannel].StartFade(false, _fadeDuration);
		PannelsArr[_curPannel].StartSizeChange(1f, 0.9f, _fadeDuration);
		
		yield return new WaitForSeconds(_shortDelay);
		
		_curPannel = 8;
		PannelsArr[_curPannel].StartFade(false, _fadeDuration);
		PannelsArr[_curPannel].StartSizeChange(1f, 0.9f, _fadeDuration);
		
		yield return new WaitForSeconds(_shortDelay);
		
		_curPannel = 9;
		PannelsArr[_curPannel].StartFade(false, _fadeDuration);
		PannelsArr[_curPannel].StartSizeChange(1f, 0.9f, _fadeDuration);
		
		yield return new WaitForSeconds(_shortDelay);
		
		_curPannel = 10;
		PannelsArr[_curPannel].StartFade(false, _fadeDuration);
		PannelsArr[_curPannel].StartSizeChange(1f, 0.9f, _fadeDuration);
		
		yield return new WaitForSeconds(_shortDelay);
		
		_curPannel = 11;
		PannelsArr[_curPannel].StartFade(false, _fadeDuration);
		PannelsArr[_curPannel].StartSizeChange(1f, 0.9f, _fadeDuration);
		
		yield return new WaitForSeconds(_longDelay);
		
		// SkipStory does not stop this coroutine; if it is still running here after a skip, OnEnd
		// returns at once because _skipped is set.
		SocialManager.Instance.ReportAchievementProgress(AchievementsList.ava_movie1, 100f);
		
		OnEnd();
	}
	
	protected override void OnEnd()
	{
		// Stops a second scene load once a skip has already ended the story.
		if(_skipped)
			return;
		
		// LastSeenStoryLevel is raised to 0 only when it is below 0, so a higher stored value is
		// kept.
		if(MainManager.Instance.LastSeenStoryLevel < 0)
		{
			MainManager.Instance.LastSeenStoryLevel = 0;
		}
		
		MainManager.Instance.LoadScene("MainMenu");
		
	}
}
