/*
 * Collects the MeshFilters below this object into CombineMeshFiltersArr, skipping its own and any
 * without a shared mesh, and sorts them by descending world z. It adds a MeshFilter to this object
 * if none exists, runs in edit mode and from the context menu, then disables itself.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CombineParent : MonoBehaviour
{
	public Transform MyTransform;
	public CombineParent MyCombineParent;
	public MeshFilter MyMeshFilter;
	public GameObject MyGameObject;
	public MeshFilter[] CombineMeshFiltersArr;

	[ContextMenu("UpdateData")]
	void Start()
	{
		MyTransform = transform;
		MyCombineParent = this;
		MyGameObject = gameObject;
		if(!GetComponent<MeshFilter>())
		{
			MyGameObject.AddComponent(typeof(MeshFilter));
		}
		MyMeshFilter = GetComponent<MeshFilter>();
		MeshFilter[] _meshFiltersArr = GetComponentsInChildren<MeshFilter>();
		// The array is sized one smaller because GetComponentsInChildren includes this object's
		// own filter; the Resize below trims it to the entries actually kept.
		CombineMeshFiltersArr = new MeshFilter[_meshFiltersArr.Length-1];
		int j=0;
		for(int i=0;i<_meshFiltersArr.Length;i++)
		{
			if(_meshFiltersArr[i].sharedMesh == null || _meshFiltersArr[i] == MyMeshFilter) continue;
			CombineMeshFiltersArr[j++] = _meshFiltersArr[i];
		}
		System.Array.Resize(ref CombineMeshFiltersArr, j);
		sortMeshFilters();
		enabled = false;
	}

	[ContextMenu("SortMeshFilters")]
	void sortMeshFilters()
	{
		MeshFilter _tempMeshFilter;
		int _pos;
		float _maxPos;
		// Selection sort: each pass moves the remaining filter with the highest z into position i.
		for(int i=0;i<CombineMeshFiltersArr.Length-1;i++)
		{
			_pos = i;
			_maxPos = CombineMeshFiltersArr[i].transform.position.z;
			for(int j=i+1;j<CombineMeshFiltersArr.Length;j++)
			{
				if(CombineMeshFiltersArr[j].transform.position.z>_maxPos)
				{
					_pos = j;
					_maxPos = CombineMeshFiltersArr[j].transform.position.z;
				}
			}
			if(_pos!=i)
			{
				_tempMeshFilter = CombineMeshFiltersArr[i];
				CombineMeshFiltersArr[i] = CombineMeshFiltersArr[_pos];
				CombineMeshFiltersArr[_pos] = _tempMeshFilter;
			}
		}
	}
}
