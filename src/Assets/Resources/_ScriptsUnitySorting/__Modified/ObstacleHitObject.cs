/*
 * Marks an obstacle the hero runs into. It counts as active while enabled, and any hit hurts the
 * hero.
 */
using UnityEngine;

public enum ObstackleType
{
	CannonBall,
	FireWood,
	FireBall,
	Icicle
}

public class ObstacleHitObject : MonoBehaviour, IHitObject
{
	public ObstackleType MyType;

	public bool IsActive
	{
		get { return enabled; }
	}

	public Transform PublicTransform
	{
		get { return transform; }
	}

	public bool OnMainCharacterHit(Vector3 pos, Bounds bounds, float minHorizontalOverlap)
	{
		return true;
	}
}
