using UnityEngine;

// the level's own values (GameSceneManager.LevelDataObject)
public class LevelData : MonoBehaviour
{
	/// <summary>
	/// 0 hides the bullet counter and disables the gun button.
	/// </summary>
	public int BulletMaxCount;
	public int MusicId;
	public int StoryLevelId;
}
