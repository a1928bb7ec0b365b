using UnityEngine;

// what the hero runs into: true from OnMainCharacterHit when the hero is hurt
public interface IHitObject
{
	bool IsActive { get; }
	Transform PublicTransform { get; }
	bool OnMainCharacterHit(Vector3 pos, Bounds bounds, float minHorizontalOverlap);
}
