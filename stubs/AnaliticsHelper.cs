// Stand-in for the analytics service: each report writes one log line.
using UnityEngine;

public class AnaliticsHelper
{
	static AnaliticsHelper instance = new AnaliticsHelper();

	public static AnaliticsHelper Instance { get { return instance; } }

	public void ReportLevelWasCompleted(int level, string mode, int stars, int score)
	{
		Debug.Log("Analytics: level " + level + " completed in " + mode + " mode, " + stars + " stars, score " + score);
	}

	public void ReportHintObtained(int level, string mode, string type, string currency, string from, int step)
	{
		Debug.Log("Analytics: hint " + type + " step " + step + " obtained on level " + level + " in " + mode + " mode");
	}
}
