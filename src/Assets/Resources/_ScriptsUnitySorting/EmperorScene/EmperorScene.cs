/*
 * Keeps a static handle to the most recently awakened instance, starts the Emperor's first action
 * when CoreManager reports the Boss game state, and readies one pooled icicle at each point of the
 * chosen side.
 */
using UnityEngine;

public class EmperorScene : MonoBehaviour
{
	public EmperorBoss MyEmperorBoss;
	public Pool IciclePool;
	public Transform[] LeftIciclePointsArr;
	public Transform[] RightIciclePointsArr;

	private static EmperorScene _reference = null;
	public static EmperorScene Instance
	{
		get { return _reference; }
	}

	void Awake()
	{
		// Each Awake overwrites the handle, so with two instances alive Instance gives the later
		// one.
		_reference = this;
	}

	void Start()
	{
		CoreManager.Instance.OnGameStateEvent += onGameState;
	}

	void OnDestroy()
	{
		CoreManager.Instance.OnGameStateEvent -= onGameState;
	}

	private void onGameState(GameState state)
	{
		if (state == GameState.Boss)
		{
			MyEmperorBoss.StartAction(0);
		}
	}

	// icicles fall from the points on the side the boss faces
	public void DropIcicles(bool left)
	{
		Transform[] pointsArr = left ? LeftIciclePointsArr : RightIciclePointsArr;
		for (int i = 0; i < pointsArr.Length; i++)
		{
			IciclePool.Ready(pointsArr[i].position);
		}
	}
}
