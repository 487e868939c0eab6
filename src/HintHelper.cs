using System.Linq;
using UnityEngine;

// Hints show a solution of the level: the best one step by step, or the extreme one at once.
public class HintHelper : MonoBehaviour
{
	public const string BEST_SOLUTION_SUFIX = "_best";
	public const string EXTREME_SOLUTION_SUFIX = "_extreme";

	// In the bridge's save form; each step adds its girders to the ones before. Wood only, as every level has it.
	public static string[] BEST_SOLUTION_STEPS =
	{
		"0,0,100,0,0;100,0,200,0,0;200,0,300,0,0;300,0,400,0,0",
		"0,0,50,-80,0;50,-80,100,0,0;100,0,150,-80,0;150,-80,200,0,0;200,0,250,-80,0;250,-80,300,0,0;300,0,350,-80,0;350,-80,400,0,0",
		"50,-80,150,-80,0;150,-80,250,-80,0;250,-80,350,-80,0;0,-120,50,-80,0;400,-120,350,-80,0"
	};
	public const string EXTREME_SOLUTION = "0,0,100,0,0;100,0,200,0,0;200,0,300,0,0;300,0,400,0,0;"
		+ "0,0,50,-40,0;50,-40,100,0,0;100,0,150,-40,0;150,-40,200,0,0;200,0,250,-40,0;250,-40,300,0,0;300,0,350,-40,0;350,-40,400,0,0;"
		+ "50,-40,150,-40,0;150,-40,250,-40,0;250,-40,350,-40,0";

	Bridge ghost;

	public static int IsHintAvailable(int level, string suffix, GameMode mode)
	{
		return PlayerPrefsMD5.GetInt("hint_" + level + suffix + mode);
	}

	public static void MarkHintAsAvailable(int level, string suffix, GameMode mode, int count)
	{
		PlayerPrefsMD5.SetInt("hint_" + level + suffix + mode, count);
	}

	// Draws the solution up to the step as ghost girders, which are not part of the bridge.
	public void DisplayGhostHint(string type, int step)
	{
		HideHint();
		ghost = new Bridge { isGhost = true };
		ghost.Load(Solution(type, step));
	}

	public void HideHint()
	{
		if (ghost != null)
			ghost.Clear();
		ghost = null;
	}

	public void CreatePlayableHint(string type, int step)
	{
		Globals.engine.bridge.Clear();
		Globals.engine.bridge.Load(Solution(type, step));
	}

	static string Solution(string type, int step)
	{
		return type == BEST_SOLUTION_SUFIX ? string.Join(";", BEST_SOLUTION_STEPS.Take(step)) : EXTREME_SOLUTION;
	}
}
