/*
 * Shows the lock icon and its children only while MainManager reports the icon's level locked; the
 * file also declares a message kind enum.
 */
using UnityEngine;

public enum messageType
{
	none,
	quit,
	googlePlayService
}

public class LevelIcon : MonoBehaviour
{
	[System.Serializable]
	public class LevelIconRef
	{
		public GameObject LockIcon;
	}

	public int LevelId;
	public string LevelName;
	public Effect MyEffect;
	public LevelIconRef MyRef = new LevelIconRef();

	void Start()
	{
		MyRef.LockIcon.SetActiveRecursively(!MainManager.Instance.IsLevelUnlocked(LevelId));
	}
}
