/*
 * Keeps instances of ElementPrefab under this object and makes Count of them in Awake. Ready hands
 * out the first free element and adds a new instance when none is free, so the pool only grows.
 */
using System.Collections.Generic;
using UnityEngine;

public class Pool : MonoBehaviour
{
	public Fish ElementPrefab;
	public int Count;

	private List<Fish> _elements = new List<Fish>();
	private Transform _transform;

	private void Awake()
	{
		_transform = transform;
		for (int i = 0; i < Count; i++)
		{
			addElement();
		}
	}

	private Fish addElement()
	{
		Fish element = Instantiate(ElementPrefab) as Fish;
		element.transform.parent = _transform;
		element.Free = true;
		_elements.Add(element);
		return element;
	}

	// takes a free element, shows it and hands it the arguments
	public Collider Ready(params object[] arg)
	{
		Fish element = null;
		for (int i = 0; i < _elements.Count && element == null; i++)
		{
			if (_elements[i].Free)
			{
				element = _elements[i];
			}
		}
		if (element == null)
		{
			element = addElement();
		}
		element.Free = false;
		return element.Ready(arg);
	}

	public void FreePool()
	{
		for (int i = 0; i < _elements.Count; i++)
		{
			// Every element is returned and hidden, whether in use or not.
			_elements[i].Free = true;
		}
	}
}
