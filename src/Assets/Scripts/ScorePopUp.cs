/*
 * Pooled score text: Ready places and labels it, Update drifts it up, and it frees itself after
 * Duration or on the score page.
 */
using UnityEngine;

public class ScorePopUp : Fish
{
	public float Speed;
	public float Duration;
	public float PositionZ;

	private float _normalSize;
	
	private Transform _transform;
	private TextMesh _textMesh;

	protected override void Awake()
	{
		base.Awake();

		_transform = transform;
		_textMesh = GetComponent<TextMesh>();

		_normalSize = _textMesh.characterSize;
	}

	public override void onGameState(GameState state)
	{
		base.onGameState(state);
		
		if (state == GameState.ShowScorePage)
		{
			if (!Free)
				resetMe();
		}
	}

	void resetMe()
	{
		Free = true;
	}

	void Update()
	{
		_transform.Translate(0f, Speed * Time.deltaTime, 0f);
	}

	void freeMe(int count)
	{
		Free = true;
	}

	public override Collider Ready(params object[] arg)
	{
		Vector3 pos = (Vector3)arg[0];
		pos.z = PositionZ;
		
		_transform.position = pos;
		_textMesh.text = (string)arg[1];
		// Built from the Awake size each call, so 1.0 with arg[2] = 2 gives 3.0 rather than
		// growing across reuses.
		_textMesh.characterSize = _normalSize + (int)arg[2];

		WaitManager.Instance.Wait(Duration, freeMe);
		
		return null;
	}
}
