/*
 * Base class for story scenes. Start marks the player as coming from a game scene, plays MusicId,
 * rescales the camera, loads the Ice background if none is loaded, hides every panel and caches
 * its transform, then runs the subclass's iShowStory. SkipStory calls OnEnd before it sets
 * _skipped, so that call still sees _skipped as false.
 */
using UnityEngine;
using System.Collections;

public abstract class StorySceneBase : MonoBehaviour
{
	public int MusicId;
	public Effect[] PannelsArr;
	
	public abstract IEnumerator iShowStory();
	protected abstract void OnEnd();
	
	protected float _fadeDuration = 0.5f;
	protected float _shortDelay = 0.5f;
	protected float _longDelay = 2f;
	
	/// <summary>
	/// Index of the panel being animated; -1 until the story shows its first panel.
	/// </summary>
	protected int _curPannel = -1;
	
	protected Vector3 _leftOffset = new Vector3(-32, 0, 0);
	protected Vector3 _rightOffset = new Vector3(32, 0, 0);
	protected Vector3 _upOffset = new Vector3(0, 32, 0);
	protected Vector3 _downOffset = new Vector3(0, -32, 0);

	protected Transform[] _pannelsTrArr;
	
	protected bool _skipped = false;
	
	public virtual void Start ()
	{
		MainManager.Instance.IsComeFromGameScene = true;
		
		SoundManager.Instance.PlayMusic(MusicId);
		
		InputManager.Instance.InputCamera = Camera.mainCamera;
		// Scales the orthographic size by 1136 divided by the current visible world width, making
		// the visible width 1136 units. For example, a width of 960 multiplies the size by about
		// 1.18.
		Camera.main.orthographicSize *= 1136f / (Camera.main.ViewportToWorldPoint(new Vector3(1, 1, 0)) - Camera.main.ViewportToWorldPoint(new Vector3(0, 0, 0))).x;
		
		if(MainManager.Instance.LoadedBackSceneId < 0)
		{
			MainManager.Instance.LoadBackScene(BackScnenNames.Ice);
		}
		
		_pannelsTrArr = new Transform[PannelsArr.Length];
		for(int i = 0; i < PannelsArr.Length; i++)
		{
			PannelsArr[i].StopFade(false);
			_pannelsTrArr[i] = PannelsArr[i].transform;
		}
		
		StartCoroutine(iShowStory());
	}
	
	public void SkipStory()
	{
		SocialManager.Instance.ReportAchievementProgress(AchievementsList.ava_skipstory, 100f);
		OnEnd();
		_skipped = true;
	}
}
