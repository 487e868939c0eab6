/*
 * Runs the vehicle over bridges on levels 1 and 6 and checks how each run ends. It covers the fail
 * screen and its easy-mode offer, stress colouring, stars from the cost against the budget, the
 * three-star and hard-mode offers, saved score and progress, the end screen's buttons and
 * unlocking the next level by video. Every test follows the same order: open a level, Build a
 * bridge, TestRun for some seconds, then tap buttons under the EndScreen prefix. Restart taps the
 * end screen's restart button, so it needs an end screen showing.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TestRunTests : GameTest
{
	/// <summary>
	/// Path prefix of the end screen's main panel; popups such as easyModePopup sit beside parent
	/// and are written out in full.
	/// </summary>
	const string EndScreen = "EndScreen(Clone)/parent/";

	void Restart()
	{
		Run("tap " + EndScreen + "restartLevelBS\nwait 1");
	}

	[Fact]
	public void WithNoBridgeOrFromADipTheVehicleFallsAndRepeatedFailsOfferEasyMode()
	{
		if (RunFresh())
			return;
		// With failCounter 1 from the remote, the easy-mode popup comes on the second fail rather
		// than the first.
		Run("remote failCounter 1");
		OpenLevel(1);
		// With no bridge the vehicle drops below y = -300 within five seconds, and the fail panel
		// shows the hint counter as 1/3.
		TestRun(5);
		Assert.True(Globals.engine.vehiclePosition.y < -300);
		Assert.NotNull(Active(EndScreen + "failLabel"));
		Assert.Equal("1/3", Text(EndScreen + "HintButton/ver1/label"));
		Assert.Null(Active(EndScreen + "succesLabel"));
		Restart();
		Assert.Null(Active("EndScreen(Clone)"));
		// This bridge, given as a saved string, also ends below -300. Being the second fail, it
		// shows the easy-mode popup in place of the panel, and cancelling the popup shows the fail
		// label.
		Build("0,0,50,-80,0;0,-120,50,-80,0;50,-80,150,-80,0;150,-80,250,-80,0;250,-80,350,-80,0;350,-80,400,-120,0;400,0,350,-80,0;50,-80,142,-117,0;0,-120,100,-120,0");
		TestRun(8);
		Assert.True(Globals.engine.vehiclePosition.y < -300);
		Assert.NotNull(Active("EndScreen(Clone)/easyModePopup"));
		Assert.Null(Active("EndScreen(Clone)/parent"));
		Assert.Contains("purchase of INAPP_EasyMode requested; not paid", LogOf("tap EndScreen(Clone)/easyModePopup/easyModeBuy"));
		Run("tap EndScreen(Clone)/easyModePopup/easyModeCancel\nwait 1");
		Assert.Null(Active("EndScreen(Clone)/easyModePopup"));
		Assert.NotNull(Active(EndScreen + "failLabel"));
	}

	[Fact]
	public void APlainDeckBreaksAndStressColoursItsGirders()
	{
		if (RunFresh())
			return;
		OpenLevel(1);
		Build(Deck);
		// At 1.2 seconds the girders are drawn with one of the first 128 constraint materials, and
		// with StressOn they all use material 128. One second after the next tap fewer than 4
		// girders remain.
		Run("tap GUI/runTestBS\nwait 1.2");
		Bridge.Girder girder = Bridge.girders.First();
		Assert.NotNull(Active("GUI/stressBS/StressOff"));
		Assert.Contains(girder.view.GetComponent<Renderer>().material, Globals.constraintMaterials.Take(128));
		Run("tap GUI/stressBS");
		Assert.NotNull(Active("GUI/stressBS/StressOn"));
		Assert.Same(Globals.constraintMaterials[128], girder.view.GetComponent<Renderer>().material);
		Run("tap GUI/stressBS\nwait 1");
		Assert.True(Bridge.girders.Count < 4);
		Assert.Contains(Bridge.girders.First().view.GetComponent<Renderer>().material, Globals.constraintMaterials.Take(128));
		Run("wait 4");
		Assert.NotNull(Active(EndScreen + "failLabel"));
		Restart();
		Assert.Equal(4, Bridge.girders.Count);
		// After a restart the 4 girders return, still drawn with material 128, and the cost label
		// reads 400 / 2260.
		Assert.Same(Globals.constraintMaterials[128], Bridge.girders.First().view.GetComponent<Renderer>().material);
		Assert.Equal("400 / 2260", Text("GUI/costLabel"));
	}

	[Fact]
	public void TheBestSolutionFinishesWithTwoStarsAfterTheThreeStarOffer()
	{
		if (RunFresh())
			return;
		OpenLevel(1);
		Build(Best);
		// Best costs 1583. Its run offers the three-star solution before any end screen, and
		// cancelling the offer gives two stars and 6770 points. The score is saved per level and
		// as the mode total, reported to the leaderboard and analytics, and level 2 is opened.
		Assert.Equal(1583, Bridge.cost);
		TestRun(8);
		Assert.NotNull(Active("GUI/ThreeStarsSolution"));
		Assert.Null(Active("EndScreen(Clone)"));
		string log = LogOf("tap GUI/ThreeStarsSolution/ThreeStarsSolutionCancel\nwait 2");
		Assert.NotNull(Active(EndScreen + "succesLabel"));
		Assert.NotNull(Active(EndScreen + "sstar2"));
		Assert.Null(Active(EndScreen + "sstar3"));
		Assert.Equal("6770", Text(EndScreen + "scoreGO"));
		Assert.Equal(2, ProgressController.GetStarsNumberForLevel(1, GameMode.NormalMode));
		Assert.Equal(6770, PlayerPrefsMD5.GetInt("Level1NormalModescore"));
		Assert.Equal(6770, PlayerPrefsMD5.GetInt("totalScore_NormalMode"));
		Assert.Contains("score 6770 reported to leaderboard_Normal", log);
		Assert.Contains("Analytics: level 1 completed in normal mode, 2 stars, score 6770", log);
		Assert.True(ProgressController.IsLevelAvailable(2, GameMode.NormalMode));
	}

	[Fact]
	public void StarsFollowTheShareOfTheBudget()
	{
		if (RunFresh())
			return;
		OpenLevel(1);
		Build(Extreme);
		// Extreme costs 1212. Budgets of 1514 and 1515 change the stars from 1 to 2, and budgets
		// of 2019 and 2020 change them from 2 to 3, because 1212/1515 = 0.8 and 1212/2020 = 0.6.
		// Tapping the run button between runs returns to editing, and the level ends with 3 stars
		// stored.
		Assert.Equal(1212, Bridge.cost);
		foreach (int[] budgetAndStars in new[] { new[] { 1514, 1 }, new[] { 1515, 2 }, new[] { 2019, 2 }, new[] { 2020, 3 } })
		{
			Bridge.maxTotalCost = budgetAndStars[0];
			TestRun(8);
			Assert.Equal(budgetAndStars[1], Active("Finish").GetComponent<ProgressController>().starNumber);
			Run("tap GUI/runTestBS");
		}
		Assert.Equal(3, ProgressController.GetStarsNumberForLevel(1, GameMode.NormalMode));
	}

	[Fact]
	public void ThreeStarWinsOfferHardModeAfterTheRemoteCount()
	{
		if (RunFresh())
			return;
		Run("remote successCounter 1");
		OpenLevel(1);
		Build(Extreme);
		TestRun(8);
		Run("wait 2");
		Assert.NotNull(Active(EndScreen + "sstar3"));
		Restart();
		TestRun(8);
		Assert.NotNull(Active("EndScreen(Clone)/hardModePopup"));
		Assert.Contains("purchase of INAPP_HardMode requested; not paid", LogOf("tap EndScreen(Clone)/hardModePopup/hardModeBuy"));
		Run("tap EndScreen(Clone)/hardModePopup/hardModeCancel\nwait 2");
		Assert.NotNull(Active(EndScreen + "sstar3"));
		Assert.Equal(0, PlayerPrefsMD5.GetInt("successCounter"));
	}

	[Fact]
	public void FinishingOverTheBudgetIsAFail()
	{
		if (RunFresh())
			return;
		OpenLevel(1);
		Build(Best);
		// The budget of 1500 is below Best's 1583, so the vehicle gets past x = 550 yet the run is
		// a fail, with no stars and level 2 still locked.
		Bridge.maxTotalCost = 1500;
		TestRun(8);
		Assert.True(Globals.engine.vehiclePosition.x > 550);
		Assert.NotNull(Active(EndScreen + "failLabel"));
		Assert.Equal(0, ProgressController.GetStarsNumberForLevel(1, GameMode.NormalMode));
		Assert.False(ProgressController.IsLevelAvailable(2, GameMode.NormalMode));
	}

	[Fact]
	public void EndScreenLeadsToTheMenusAndTheNextLevel()
	{
		if (RunFresh())
			return;
		// Level 6 is unlocked by hand. On its win screen, share and rate only leave log lines,
		// upgrade moves StoreMenu to the origin, and its back button sends it to y = -1000.
		ProgressController.MarkLevelAsAvailable(6, GameMode.NormalMode);
		OpenLevel(6);
		Build(Extreme);
		TestRun(8);
		Assert.Contains("share panel opened", LogOf("tap " + EndScreen + "shareButton"));
		Assert.Contains("store page of app", LogOf("tap " + EndScreen + "rateThisAppButton"));
		Run("tap " + EndScreen + "upgradeBS");
		Assert.Equal(Vector3.zero, Active("EndScreen(Clone)/StoreMenu").transform.position);
		Assert.Contains("purchase of INAPP_25Coins requested", LogOf("tap EndScreen(Clone)/StoreMenu/INAPP_25Coins"));
		Run("tap EndScreen(Clone)/StoreMenu/backButton");
		Assert.Equal(-1000, Active("EndScreen(Clone)/StoreMenu").transform.position.y);
		// Level select opens on level 6's page, with level 6 labelled 6*** and level 7 now showing
		// its number.
		Run("tap " + EndScreen + "levelSelectBS\nwait 1");
		Assert.True(Shown("Level6"));
		Assert.Equal("7", Text("Level7/label"));
		Assert.Equal("6***", Text("Level6/label"));
		Run("tap Level6\nwait 1");
		TestRun(8);
		Run("tap " + EndScreen + "mainMenuBS\nwait 1");
		Assert.True(Shown("MainMenu/WorldMenu/world1"));
		OpenLevel(6);
		TestRun(8);
		// After a win, nextLevesBS loads Level7.
		Run("tap " + EndScreen + "nextLevesBS\nwait 1");
		Assert.Equal("Level7", Application.loadedLevelName);
		Assert.Equal("LEVEL 7", Text("GUI/levelName"));
	}

	[Fact]
	public void AfterAFailTheLockedNextLevelOpensForAVideo()
	{
		if (RunFresh())
			return;
		OpenLevel(1);
		TestRun(5);
		// After a fail, nextLevesBS does not load level 2; it opens unlockMenu in place of the
		// panel, offering paid unlocks or a video.
		Run("tap " + EndScreen + "nextLevesBS");
		Assert.NotNull(Active("EndScreen(Clone)/unlockMenu/UnlockForVideo"));
		Assert.Null(Active("EndScreen(Clone)/parent"));
		Assert.Contains("INAPP_UnlockAllLevels requested; not paid", LogOf("tap EndScreen(Clone)/unlockMenu/UnlockAllLevels"));
		Assert.Contains("INAPP_DeluxePack requested; not paid", LogOf("tap EndScreen(Clone)/unlockMenu/UnlockAll"));
		Run("tap EndScreen(Clone)/unlockMenu/UnlockCancel");
		Assert.Null(Active("EndScreen(Clone)/unlockMenu"));
		Assert.NotNull(Active(EndScreen + "failLabel"));
		// With no video available, the video unlock shows noCoinsLabel and ok returns to the
		// choices on Level1; with videos back, the same path loads Level2 and marks it open.
		Run("remote videoAvailable 0\ntap " + EndScreen + "nextLevesBS\ntap EndScreen(Clone)/unlockMenu/UnlockForVideo\nwait 2");
		Assert.NotNull(Active("EndScreen(Clone)/unlockMenu/noCoinsLabel"));
		Run("tap EndScreen(Clone)/unlockMenu/ok");
		Assert.NotNull(Active("EndScreen(Clone)/unlockMenu/UnlockAll"));
		Assert.Equal("Level1", Application.loadedLevelName);
		Run("remote videoAvailable 1\ntap EndScreen(Clone)/unlockMenu/UnlockCancel\ntap " + EndScreen + "nextLevesBS\ntap EndScreen(Clone)/unlockMenu/UnlockForVideo\nwait 2");
		Assert.Equal("Level2", Application.loadedLevelName);
		Assert.True(ProgressController.IsLevelAvailable(2, GameMode.NormalMode));
	}

	[Fact]
	public void EasyModeCarriesALighterVehicle()
	{
		if (RunFresh())
			return;
		OpenLevel(1);
		Build(Extreme);
		TestRun(4);
		// The highest girder strain four seconds into a normal-mode run is the reference; in easy
		// mode the same bridge must stay under 70 percent of it.
		float normalStrain = Bridge.girders.Max(g => g.strain);
		Run("tap GUI/runTestBS\ntap GUI/pauseBS\nwait 1\ntap GUI/pauseMenu/backToMenuBS\nwait 1");
		IAPManager.Instance.ReportPaidPurchaseForTest("INAPP_EasyMode");
		OpenLevel(1, "easyModeButton");
		Build(Extreme);
		TestRun(4);
		Assert.InRange(Bridge.girders.Max(g => g.strain), 0, normalStrain * 0.7f);
	}
}
