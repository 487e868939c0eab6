using System;
using System.Collections.Generic;
using System.Linq;

public static class LevelNameHelper
{
	public class Level
	{
		public bool steelAvailable;
		public bool cablesAvailable;
		public int maxTotalCost;
	}

	public static string[] levelBinding = Enumerable.Range(1, 24).Select(n => "Level" + n).ToArray();

	// Every level has the same gap; the budget shrinks as the levels go on, cables come on level 7 and steel on 15.
	public static Dictionary<string, Level> levels = levelBinding.ToDictionary(name => name, name => new Level
	{
		steelAvailable = GetLevelNumber(name) >= 15,
		cablesAvailable = GetLevelNumber(name) >= 7,
		maxTotalCost = 2260 - 10 * (GetLevelNumber(name) - 1)
	});

	public static int GetLevelNumber(string sceneName)
	{
		return Array.IndexOf(levelBinding, sceneName) + 1;
	}

	public static int HintAmountAvailableForLevel(int level)
	{
		return HintHelper.BEST_SOLUTION_STEPS.Length;
	}

	public static int GetScore(string sceneName, int cost)
	{
		return Math.Max(0, (levels[sceneName].maxTotalCost - cost) * 10);
	}
}
