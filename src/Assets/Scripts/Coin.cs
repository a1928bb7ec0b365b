/*
 * A collectible that adds itself to CoinTotal, follows the shared CoinsPos offset, and animates
 * only while inside the view-area trigger. When the main character touches it, it awards score,
 * coin counts, achievement progress, effects and sound, then deactivates. A Playing-state event
 * reactivates coins that were collected.
 */
using UnityEngine;

public class Coin : MonoBehaviour
{
	public int Score;
	public Color PickUpColor;

	private Transform _transform;
	private GameObject _gameObject;
	private Vector3 _startPos;
	private PackedSprite _spr;
	
	// Use this for initialization
	void Start ()
	{
		CoreManager.Instance.OnGameStateEvent += onGameState;
		_transform = transform;
		_gameObject = gameObject;
		_startPos = _transform.position;
		_spr = GetComponent<PackedSprite>();
		GameSceneManager.Instance.CoinTotal++;
		// The sprite and Update stay off until the coin enters the view area.
		_spr.enabled = enabled = false;
	}

	void OnDestroy()
	{
		// Unsubscribing stops CoreManager's event from calling into this destroyed coin.
		CoreManager.Instance.OnGameStateEvent -= onGameState;
	}

	// Update is called once per frame
	void Update ()
	{
		_transform.position = _startPos+GameSceneManager.Instance.CoinsPos;
	}

	void onGameState(GameState state)
	{
		// Only collected coins, which are inactive, get reset.
		if(state == GameState.Playing && !_gameObject.active) resetMe();
	}

	void resetMe()
	{
		_gameObject.SetActiveRecursively(false);
		_gameObject.SetActiveRecursively(true);
	}
	
	void OnTriggerEnter(Collider c)
	{
		if(c.CompareTag(GameSceneManager.Instance.MainCharacterTag))
		{
			GameSceneManager.Instance.GotAnyCoin = true;
			MainCharacter.Instance.IncreaseAirCoinCount();
			SocialManager.Instance.ReportAchievementProgress(AchievementsList.ava_getfirstcoin,100f);
			SocialManager.Instance.ReportAchievementProgress(AchievementsList.ava_ycoins,0.05f);
			SocialManager.Instance.ReportAchievementProgress(AchievementsList.ava_zcoins,0.025f);
			GameSceneManager.Instance.AddCoinsCount(_transform.position-GameSceneManager.Instance.GameCameraTransform.position);
			GameSceneManager.Instance.ScorePopUpPool.Ready(_transform.position,Score.ToString(),0);
			GameSceneManager.Instance.AddInGameScore(Score);
			GameSceneManager.Instance.PlayPickUpParticle(_transform.position,PickUpColor);
			SoundManager.Instance.PlaySFX(1,1);
			_spr.StopAnim();
			_gameObject.SetActiveRecursively(false);
			_spr.enabled = enabled = false;
		}
		else if(c.CompareTag(GameSceneManager.Instance.ViewAreaTag))
		{
			_spr.enabled = enabled = true;
			_spr.PlayAnim(0);
			// The animation starts on the frame that matches global time, so visible coins animate
			// in step; framerate 10, length 1 s and Time.time 12.34 give frame 3.
			_spr.SetCurFrame(Mathf.FloorToInt(_spr.GetCurAnim().framerate*(Time.time%_spr.GetCurAnim().GetLength())));
		}
	}
	
	void OnTriggerExit(Collider c)
	{
		if(c.CompareTag(GameSceneManager.Instance.ViewAreaTag))
		{
			_spr.StopAnim();
			_spr.enabled = enabled = false;
		}
	}
}
