using UnityEngine;

/// <summary>
/// The Rotator game's data: the current level, from the progress that Level saves under
/// "RotatorLEVEL" (level 1 before any is saved).
/// </summary>
public class DataManager
{
	public static DataManager instance = new DataManager();

	public Level level;

	public void InitGameData()
	{
		level = new Level(PlayerPrefs.GetInt("RotatorLEVEL", 1));
		Debug.Log(level);
	}
}
