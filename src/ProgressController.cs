/*
 * Keeps level progress per level and game mode in PlayerPrefsMD5, as unlock flags and best star
 * counts, and scores a simulation run when the vehicle passes this object's x. Update calls Finish
 * once per engine run number. Finish fails an over-budget bridge. Otherwise it stores the stars,
 * unlocks the next level and picks which end screen to show.
 */
using UnityEngine;

public class ProgressController : MonoBehaviour
{
	public const int ONE_STAR = 1;
	public static int currentlyPlayedLevel;

	public GameplayGUI gameplayGUI;
	public GameObject endScreen;
	public int starNumber;
	/// <summary>
	/// Run number last scored, so one run finishes only once even while the vehicle stays past the
	/// line.
	/// </summary>
	int finishedRun;

	public static void MarkLevelAsAvailable(int level, GameMode mode)
	{
		PlayerPrefsMD5.SetInt("levelAvailable_" + level + mode, 1);
	}

	public static bool IsLevelAvailable(int level, GameMode mode)
	{
		// Level 1 counts as open with no saved flag; other levels need theirs.
		return level == 1 || PlayerPrefsMD5.GetInt("levelAvailable_" + level + mode) == 1;
	}

	public static int GetStarsNumberForLevel(int level, GameMode mode)
	{
		return PlayerPrefsMD5.GetInt("stars_" + level + mode);
	}

	public void nextLevelCommand()
	{
		currentlyPlayedLevel++;
		// levelBinding is zero-based: after moving on to level 5, entry 4 is loaded.
		Loading.LoadLevel(LevelNameHelper.levelBinding[currentlyPlayedLevel - 1]);
	}

	public void restartLevelCommand()
	{
		if (gameplayGUI.isSimulation)
			gameplayGUI.RunTestTUHandler(null);
	}

	public void mainMenuCommand()
	{
		Loading.LoadLevel("menu");
	}

	void Update()
	{
		PhysicsEngine engine = Globals.engine;
		if (!engine.isRunning || finishedRun == engine.runNumber || engine.vehiclePosition.x < transform.position.x)
			return;
		finishedRun = engine.runNumber;
		Finish(engine.bridge, GameModeHelper.currentMode);
	}

	void Finish(Bridge bridge, GameMode mode)
	{
		EndGameGUI endGameGUI = endScreen.GetComponent<EndGameGUI>();
		if (bridge.cost > bridge.maxTotalCost)
		{
			endScreen.SetActive(true);
			endGameGUI.tryFailPopup();
			return;
		}
		// With maxTotalCost 2260 the bounds are 1356 and 1808: cost 1300 earns 3 stars, 1700 earns
		// 2 and 2000 earns 1.
		starNumber = bridge.cost <= bridge.maxTotalCost * 0.6f ? 3 : bridge.cost <= bridge.maxTotalCost * 0.8f ? 2 : 1;
		// Only a better result is saved, so replaying a level never lowers its stored count.
		if (starNumber > GetStarsNumberForLevel(currentlyPlayedLevel, mode))
			PlayerPrefsMD5.SetInt("stars_" + currentlyPlayedLevel + mode, starNumber);
		MarkLevelAsAvailable(currentlyPlayedLevel + 1, mode);
		if (starNumber < 3 && HintHelper.IsHintAvailable(currentlyPlayedLevel, HintHelper.EXTREME_SOLUTION_SUFIX, mode) != 1)
			gameplayGUI.ShowThreeStarsSolution();
		else
			endGameGUI.TryShowEndPopup(starNumber);
	}
}
