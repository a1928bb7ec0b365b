/*
 * Exposes, through a static instance set in Awake, an element pool and a set of fish meshes.
 */
using UnityEngine;

public class ShareScene : MonoBehaviour
{
	public static ShareScene Instance
	{
		get { return _reference; }
	}
	
	public Pool MyElementsPool;
	public MeshFilter[] FishMeshesArr;
	
	private static ShareScene _reference = null;
	
	void Awake ()
	{
		_reference = this;
	}
}
