/*
 * Fixed-camera boss scene setup: Start sizes the view collider, stops camera following and
 * particles, and sets the orthographic size; after one fixed update the camera moves to
 * CameraPosTr, keeping its z.
 */
using UnityEngine;
using System.Collections;

public class WitchScene : MonoBehaviour
{
	public float CameraSize;

	public Transform CameraTr;
	public Transform CameraPosTr;

	public WitchBoss MyWitchBoss;
	public BoxCollider ViewAreaCollider;

	private static WitchScene _reference = null;
	public static WitchScene Instance
	{
		get { return _reference; }
	}

	void Awake()
	{
		_reference = this;
	}

	void Start()
	{
		ViewAreaCollider.size = new Vector3(1500, 1000, 600);

		CameraController.Instance.IsFollowCharacter = false;
		GameSceneManager.Instance.EnvironmentParticleGo.SetActiveRecursively(false);
		
		// A world width of 600 adds 16, and 680 adds nothing.
		CameraTr.camera.orthographicSize = CameraSize + 0.2f * (680 - CoreManager.Instance.WorldResolution.x);

		StartCoroutine(iStart());
	}

	IEnumerator iStart()
	{
		yield return new WaitForFixedUpdate();

		Vector3 tPos = CameraPosTr.position;
		tPos.z = CameraTr.position.z;
		CameraTr.position = tPos;
	}
}
