/*
 * Moves the object in a straight line from where it stands when a matching fade group starts to
 * the entry's end point, over the entry's duration.
 */
using UnityEngine;

[System.Serializable]
public class MoveToData
{
	public FadeGroups MyFadeGroup;
	public Vector3 EndPosition; // world x, y; the object keeps its z
	public float Duration;
}

public class MoveToFade : FadeBase
{
	public MoveToData[] MoveToDataArr;

	protected override void OnFade(FadeGroups eventFadeGroup, ref float fadeGroupDuration)
	{
		for (int i = 0; i < MoveToDataArr.Length; i++)
		{
			if (MoveToDataArr[i].MyFadeGroup == eventFadeGroup)
			{
				Transform tr = transform;
				// Read at fade start, so a later fade continues from wherever the earlier one left
				// the object.
				Vector3 startPos = tr.position;
				Vector3 endPos = MoveToDataArr[i].EndPosition;
				endPos.z = startPos.z;
				StartFade(ref fadeGroupDuration, MoveToDataArr[i].Duration, rate => tr.position = Vector3.Lerp(startPos, endPos, rate));
			}
		}
	}
}
