/*
 * Resizes the SpriteRoot on this object from its size at fade start to an entry's EndSize,
 * linearly over the entry's duration, for each entry that matches the fade group.
 */
using UnityEngine;

[System.Serializable]
public class SpriteScaleToData
{
	public FadeGroups MyFadeGroup;
	public Vector2 EndSize; // the sprite's width and height
	public float Duration;
}

public class SpriteScaleToFade : FadeBase
{
	public SpriteScaleToData[] SpriteScaleToDataArr;

	protected override void OnFade(FadeGroups eventFadeGroup, ref float fadeGroupDuration)
	{
		for (int i = 0; i < SpriteScaleToDataArr.Length; i++)
		{
			if (SpriteScaleToDataArr[i].MyFadeGroup == eventFadeGroup)
			{
				SpriteRoot spr = GetComponent<SpriteRoot>();
				// Captured for each fade, so a fade begun midway starts from the current size.
				Vector2 startSize = new Vector2(spr.width, spr.height);
				Vector2 endSize = SpriteScaleToDataArr[i].EndSize;
				StartFade(ref fadeGroupDuration, SpriteScaleToDataArr[i].Duration, rate =>
				{
					spr.SetSize(Mathf.Lerp(startSize.x, endSize.x, rate), Mathf.Lerp(startSize.y, endSize.y, rate));
				});
			}
		}
	}
}
