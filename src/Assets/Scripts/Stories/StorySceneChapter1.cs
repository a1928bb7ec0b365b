/*
 * Plays the first chapter's comic as a timed coroutine in three groups of panels. In each group
 * the panels of PannelsArr enter one per _longDelay and then leave in _shortDelay steps, and a
 * fade of the Back2EffectsArr effects sits between the second and third groups. The run ends by
 * reporting an achievement and returning to the main menu. _curPannel is reassigned before each
 * step and indexes both PannelsArr and _pannelsTrArr, so the two arrays must line up and hold at
 * least 16 entries. Start calls StopFade(false) on the effects before the story's later
 * StartFade(true) on them.
 */
using UnityEngine;
using System.Collections;

public class StorySceneChapter1 : StorySceneBase
{
    /// <summary>
    /// Effects held back until the second panel group has left; every element must be non-null
    /// since both loops dereference it.
    /// </summary>
    public Effect[] Back2EffectsArr;
    
    public override void Start ()
    {
        // Base setup runs first, then each effect gets StopFade(false) so they start in the state
        // the later StartFade(true) call changes.
        base.Start();
        
        foreach (Effect tEffect in Back2EffectsArr)
            tEffect.StopFade (false);
    }

	public override IEnumerator iShowStory()
    {
        // Each entry below is followed by one _longDelay wait, so with _longDelay = 1 s panels 0
        // to 4 start at 1, 2, 3, 4 and 5 s and the exit group begins at 6 s.
        yield return new WaitForSeconds(_longDelay);

        // First Pannel
        _curPannel = 0;
        PannelsArr[_curPannel].StartFade(true, _fadeDuration);
        // Slides from its own position plus _leftOffset to that position, over the same
        // _fadeDuration as the fade; later entries vary only the offset direction.
        PannelsArr[_curPannel].StartMove(_pannelsTrArr[_curPannel].position + _leftOffset, _pannelsTrArr[_curPannel].position, _fadeDuration);
        
        yield return new WaitForSeconds(_longDelay);

        // Second Pannel
        _curPannel = 1;
        // Index 1 gets StopFade(true) and a shake with 16 instead of a fade and move, so it has no
        // offset.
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
        PannelsArr [_curPannel].StartFade (true, _fadeDuration);
        PannelsArr[_curPannel].StartMove(_pannelsTrArr[_curPannel].position + _leftOffset, _pannelsTrArr[_curPannel].position, _fadeDuration);
        
        yield return new WaitForSeconds(_longDelay);
        
        // Fifth Pannel
        _curPannel = 4;
        PannelsArr [_curPannel].StartFade (true, _fadeDuration);
        PannelsArr[_curPannel].StartMove(_pannelsTrArr[_curPannel].position + _rightOffset, _pannelsTrArr[_curPannel].position, _fadeDuration);
        
        yield return new WaitForSeconds(_longDelay);
        
        // previous five pannels scale down
        _curPannel = 0;
        // Exit pair: fade with false and shrink from 1.0 to 0.9, both over _fadeDuration; exits
        // are staggered by _shortDelay in the order the panels entered.
        PannelsArr[_curPannel].StartFade(false, _fadeDuration);
        PannelsArr[_curPannel].StartSizeChange(1.0f, 0.9f, _fadeDuration);
        
        yield return new WaitForSeconds(_shortDelay);
        
        _curPannel = 1;
        PannelsArr [_curPannel].StartFade (false, _fadeDuration);
        PannelsArr[_curPannel].StartSizeChange(1.0f, 0.9f, _fadeDuration);
        
        yield return new WaitForSeconds(_shortDelay);
        
        _curPannel = 2;
        PannelsArr [_curPannel].StartFade (false, _fadeDuration);
        PannelsArr[_curPannel].StartSizeChange(1.0f, 0.9f, _fadeDuration);
        
        yield return new WaitForSeconds(_shortDelay);
        
        _curPannel = 3;
        PannelsArr [_curPannel].StartFade (false, _fadeDuration);
        PannelsArr[_curPannel].StartSizeChange(1.0f, 0.9f, _fadeDuration);
        
        yield return new WaitForSeconds(_shortDelay);
        
        _curPannel = 4;
        PannelsArr [_curPannel].StartFade (false, _fadeDuration);
        PannelsArr[_curPannel].StartSizeChange(1.0f, 0.9f, _fadeDuration);
        
        // The last exit of a group is followed by _longDelay rather than _shortDelay before the
        // next group enters.
        yield return new WaitForSeconds(_longDelay);
        
        // Sixth Pannel
        _curPannel = 5;
        PannelsArr[_curPannel].StartFade(true, _fadeDuration);
        PannelsArr[_curPannel].StartMove(_pannelsTrArr[_curPannel].position + _leftOffset, _pannelsTrArr[_curPannel].position, _fadeDuration);

        yield return new WaitForSeconds(_longDelay);

        // Seventh Pannel
        _curPannel = 6;
        PannelsArr[_curPannel].StartFade(true, _fadeDuration);
        // Here the start point is offset by _downOffset, so this panel moves vertically rather
        // than sideways.
        PannelsArr[_curPannel].StartMove(_pannelsTrArr[_curPannel].position + _downOffset, _pannelsTrArr[_curPannel].position, _fadeDuration);

        yield return new WaitForSeconds(_longDelay);

        // Eighth Pannel
        _curPannel = 7;
        PannelsArr[_curPannel].StartFade(true, _fadeDuration);
        PannelsArr[_curPannel].StartMove(_pannelsTrArr[_curPannel].position + _rightOffset, _pannelsTrArr[_curPannel].position, _fadeDuration);

        yield return new WaitForSeconds(_longDelay);

        // Ninth Pannel
        _curPannel = 8;
        PannelsArr[_curPannel].StartFade(true, _fadeDuration);
        PannelsArr[_curPannel].StartMove(_pannelsTrArr[_curPannel].position + _leftOffset, _pannelsTrArr[_curPannel].position, _fadeDuration);

        yield return new WaitForSeconds(_longDelay);

        // Tenth Pannel
        _curPannel = 9;
        // Index 9 fades in with no move, and the following exit group covers only indices 5 to 8,
        // so it gets no exit calls in this method.
        PannelsArr[_curPannel].StartFade(true, _fadeDuration);

        yield return new WaitForSeconds(_longDelay);

        // previous four pannels scale down
        _curPannel = 5;
        PannelsArr[_curPannel].StartFade(false, _fadeDuration);
        PannelsArr[_curPannel].StartSizeChange(1.0f, 0.9f, _fadeDuration);

        yield return new WaitForSeconds(_shortDelay);

        _curPannel = 6;
        PannelsArr[_curPannel].StartFade(false, _fadeDuration);
        PannelsArr[_curPannel].StartSizeChange(1.0f, 0.9f, _fadeDuration);

        yield return new WaitForSeconds(_shortDelay);

        _curPannel = 7;
        PannelsArr[_curPannel].StartFade(false, _fadeDuration);
        PannelsArr[_curPannel].StartSizeChange(1.0f, 0.9f, _fadeDuration);

        yield return new WaitForSeconds(_shortDelay);

        _curPannel = 8;
        PannelsArr[_curPannel].StartFade(false, _fadeDuration);
        PannelsArr[_curPannel].StartSizeChange(1.0f, 0.9f, _fadeDuration);

        yield return new WaitForSeconds(_longDelay);

        //-------------------
        foreach(Effect tEff in Back2EffectsArr)
        {
            // Effects fade with true over _longDelay while the story waits _shortDelay and then
            // _longDelay, so index 10 enters _shortDelay + _longDelay after these fades start.
            tEff.StartFade(true, _longDelay);
        }

        yield return new WaitForSeconds(_shortDelay);
        //-------------------

        yield return new WaitForSeconds(_longDelay);

        // 11 Pannel
        _curPannel = 10;
        // The third group, indices 10 to 15, enters with the same one-per-_longDelay rhythm; index
        // 15 fades in without a move.
        PannelsArr[_curPannel].StartFade(true, _fadeDuration);
        PannelsArr[_curPannel].StartMove(_pannelsTrArr[_curPannel].position + _leftOffset, _pannelsTrArr[_curPannel].position, _fadeDuration);

        yield return new WaitForSeconds(_longDelay);

        // 12 Pannel
        _curPannel = 11;
        PannelsArr[_curPannel].StartFade(true, _fadeDuration);
        PannelsArr[_curPannel].StartMove(_pannelsTrArr[_curPannel].position + _upOffset, _pannelsTrArr[_curPannel].position, _fadeDuration);

        yield return new WaitForSeconds(_longDelay);

        // 13 Pannel
        _curPannel = 12;
        PannelsArr[_curPannel].StartFade(true, _fadeDuration);
        PannelsArr[_curPannel].StartMove(_pannelsTrArr[_curPannel].position + _rightOffset, _pannelsTrArr[_curPannel].position, _fadeDuration);

        yield return new WaitForSeconds(_longDelay);

        // 14 Pannel
        _curPannel = 13;
        PannelsArr[_curPannel].StartFade(true, _fadeDuration);
        PannelsArr[_curPannel].StartMove(_pannelsTrArr[_curPannel].position + _leftOffset, _pannelsTrArr[_curPannel].position, _fadeDuration);

        yield return new WaitForSeconds(_longDelay);

        // 15 Pannel
        _curPannel = 14;
        PannelsArr[_curPannel].StartFade(true, _fadeDuration);
        PannelsArr[_curPannel].StartMove(_pannelsTrArr[_curPannel].position + _downOffset, _pannelsTrArr[_curPannel].position, _fadeDuration);

        yield return new WaitForSeconds(_longDelay);

        // 16 Pannel
        _curPannel = 15;
        PannelsArr[_curPannel].StartFade(true, _fadeDuration);

        yield return new WaitForSeconds(_longDelay);

        // fade out
        _curPannel = 10;
        // Unlike the earlier groups, every entered index here, 10 through 15, gets the exit pair.
        PannelsArr[_curPannel].StartFade(false, _fadeDuration);
        PannelsArr[_curPannel].StartSizeChange(1.0f, 0.9f, _fadeDuration);

        yield return new WaitForSeconds(_shortDelay);

        _curPannel = 11;
        PannelsArr[_curPannel].StartFade(false, _fadeDuration);
        PannelsArr[_curPannel].StartSizeChange(1.0f, 0.9f, _fadeDuration);

        yield return new WaitForSeconds(_shortDelay);

        _curPannel = 12;
        PannelsArr[_curPannel].StartFade(false, _fadeDuration);
        PannelsArr[_curPannel].StartSizeChange(1.0f, 0.9f, _fadeDuration);

        yield return new WaitForSeconds(_shortDelay);

        _curPannel = 13;
        PannelsArr[_curPannel].StartFade(false, _fadeDuration);
        PannelsArr[_curPannel].StartSizeChange(1.0f, 0.9f, _fadeDuration);

        yield return new WaitForSeconds(_shortDelay);

        _curPannel = 14;
        PannelsArr[_curPannel].StartFade(false, _fadeDuration);
        PannelsArr[_curPannel].StartSizeChange(1.0f, 0.9f, _fadeDuration);

        yield return new WaitForSeconds(_shortDelay);

        _curPannel = 15;
        PannelsArr[_curPannel].StartFade(false, _fadeDuration);
        PannelsArr[_curPannel].StartSizeChange(1.0f, 0.9f, _fadeDuration);

        yield return new WaitForSeconds(_longDelay);

        // Reported before OnEnd checks _skipped, so within this method it does not depend on that
        // flag.
        SocialManager.Instance.ReportAchievementProgress(AchievementsList.ava_movie2, 100.0f);
        
        OnEnd();
    }

    /// <summary>
    /// Finishing step: does nothing if _skipped is set; otherwise raises LastSeenStoryLevel to at
    /// least 10 without lowering it, then loads MainMenu. For example a stored 4 becomes 10, while
    /// 15 stays 15.
    /// </summary>
    protected override void OnEnd()
    {
        // Don't execute if player skipped
        if (_skipped)
            return;

        if(MainManager.Instance.LastSeenStoryLevel < 10)
            MainManager.Instance.LastSeenStoryLevel = 10;
        
        MainManager.Instance.LoadScene("MainMenu");
    }
}
