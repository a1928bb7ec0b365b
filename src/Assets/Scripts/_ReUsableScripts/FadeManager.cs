/*
 * Plays a sequence of fade groups in order. Each group is announced through OnFadeEvent, whose
 * handlers report how long their part takes, and the next group starts after that time. Input is
 * off for the whole sequence, and IsShowingAnyFade stays true until it ends.
 */
using UnityEngine;
using System.Collections;

public class FadeManager : MonoBehaviour
{
    #region variables

    #region private variables
    private float   _duration;

    private bool _showingAnyFade;

    private bool _waitForStarts = true;
    #endregion    
    #endregion
    #region properties
    // a pattern to give the access of these variable to other script.
    private static FadeManager _reference = null;
    public static FadeManager Instance
    {
        get { return _reference; }
    }
    public bool IsShowingAnyFade
    {
        get { return _showingAnyFade; }
    }
    #endregion
    #region events dels
    /// <summary>
    /// a delegate for a event needing some amount of time for ending.
    /// it's pass the total time of event ending in ref fadeGruoupDuration
    /// </summary>
    public delegate void FadeEventDelegate(FadeGroups eventFadeGroup , ref float fadeGruoupDuration);
    #endregion
    #region unity functions
    void Awake()
    {
        _reference = this;
    }
    void OnLevelWasLoaded(int level)
    {
        // The first fade after each level load waits one frame before raising its event.
        _waitForStarts = true;
    }
    #endregion
    #region functions
    public void Fade(params FadeGroups[] eventFadeGroups)
    {
        _showingAnyFade = true;
        StartCoroutine(IFade(eventFadeGroups));
    }
    public IEnumerator IFade(params FadeGroups[] eventFadeGroups)
    {
        if (_waitForStarts)
        {
            _waitForStarts = false;
            yield return null;
        }
        // With no subscribers, input is left as it is and there is no wait.
        if (OnFadeEvent != null)
        {
            InputManager.Instance.enabled = false;
            foreach (FadeGroups efg in eventFadeGroups)
            {
                // _duration is reset for each group and handlers add to it through ref; the wait
                // is their total, and zero skips waiting.
                _duration = 0;
                OnFadeEvent(efg, ref _duration);
                if (_duration > 0)
                {
                    yield return new WaitForSeconds(_duration);
                }
            }
            // Input already enabled here means something else turned it back on, such as another
            // fade finishing first, so overlapping fades get a warning.
            if (InputManager.Instance.enabled == true)
            {
                Debug.LogWarning("Don't do multi fade");
            }
            InputManager.Instance.enabled = true;
        }
        _showingAnyFade = false;
    }
    #endregion
    #region events
    public event FadeEventDelegate OnFadeEvent;
    #endregion
}
