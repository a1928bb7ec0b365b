/*
 * When a fade group fires, each matching entry turns the object about z by its angle over its
 * duration, starting from the angle the object has at that moment.
 */
using UnityEngine;

[System.Serializable]
public class RotateByData
{
	public FadeGroups MyFadeGroup;
	public float Angle; // degrees around z, added to the current angle
	public float Duration;
}

public class RotateByFade : FadeBase
{
	public RotateByData[] RotateByDataArr;

	protected override void OnFade(FadeGroups eventFadeGroup, ref float fadeGroupDuration)
	{
		for (int i = 0; i < RotateByDataArr.Length; i++)
		{
			if (RotateByDataArr[i].MyFadeGroup == eventFadeGroup)
			{
				Transform tr = transform;
				// This is read when the fade starts, so a fade started mid-turn adds its angle to
				// the partial angle.
				float startAngle = tr.eulerAngles.z;
				float endAngle = startAngle + RotateByDataArr[i].Angle;
				StartFade(ref fadeGroupDuration, RotateByDataArr[i].Duration, rate =>
				{
					tr.rotation = Quaternion.Euler(0, 0, Mathf.Lerp(startAngle, endAngle, rate));
				});
			}
		}
	}
}
