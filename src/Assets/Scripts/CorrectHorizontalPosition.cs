/*
 * Scales local x by HorizontalPositionMultiply once at Start, leaving y and z unchanged.
 */
using UnityEngine;

public class CorrectHorizontalPosition : MonoBehaviour
{
	void Start()
	{
		transform.localPosition = new Vector3(
			transform.localPosition.x*CoreManager.Instance.HorizontalPositionMultiply,
			transform.localPosition.y,
			transform.localPosition.z
		);
	}
}
