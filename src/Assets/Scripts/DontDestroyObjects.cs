/*
 * Keeps this GameObject alive across scene loads.
 */
using UnityEngine;

public class DontDestroyObjects : MonoBehaviour
{
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
}
