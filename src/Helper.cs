/*
 * Per-level counts use integer division and a cap; for example, level 5 gives 4 enemies and 5
 * obstacles.
 */
using UnityEngine;

[System.Serializable]
public static class Helper
{
	public static int EnemyCountForLevel(int level)
	{
		return Mathf.Min(2 + level / 2, 10);
	}

	public static int ObstacleCountForLevel(int level)
	{
		return Mathf.Min(4 + level / 3, 12);
	}
}
