/*
 * Fixed-camera boss scene setup like the witch scene, plus rain audio: game-state events start the
 * sound on Boss and stop it on Idle, and the handler is removed again in OnDestroy.
 */
using UnityEngine;
using System.Collections;

public class WormScene : MonoBehaviour
{
	public float CameraSize;
	
	public Transform CameraTr;
	public Transform CameraPosTr;

	public WormBoss MyWormBoss;
	public BoxCollider ViewAreaCollider;

	private int _rainAudioId;

	private static WormScene _reference = null;
	public static WormScene Instance
	{
		get { return _reference; }
	}

	void Awake()
	{
		_reference = this;
	}

	void Start()
	{
		CoreManager.Instance.OnGameStateEvent += new CoreManager.HandlerOnGameState(onGameState);

		ViewAreaCollider.size = new Vector3(1600, 1100, 600);
		// At a world width of 928 the size is CameraSize; 828 adds 20.
		CameraTr.camera.orthographicSize = CameraSize + 0.2f * (928 - CoreManager.Instance.WorldResolution.x);

		CameraController.Instance.IsFollowCharacter = false;

        StartCoroutine(iStart());
	}

	IEnumerator iStart()
	{
		yield return new WaitForFixedUpdate();
		
		Vector3 tPos = CameraPosTr.position;
		tPos.z = CameraTr.position.z;
		CameraTr.position = tPos;
	}

	protected virtual void OnDestroy()
	{
		// A new delegate for the same method on the same instance compares equal, so this removes
		// the one added in Start.
		CoreManager.Instance.OnGameStateEvent -= new CoreManager.HandlerOnGameState(onGameState);
	}

	void onGameState(GameState state)
	{
		if (state == GameState.Boss)
			StartCoroutine(iPlayRainAudio());
		else if (state == GameState.Idle)
			SoundManager.Instance.StopSFX(_rainAudioId);
	}

	IEnumerator iPlayRainAudio()
	{
		yield return new WaitForEndOfFrame();

		_rainAudioId = SoundManager.Instance.PlaySFX(67, 1.0f);
	}
}
