/*
 * Drives level 1 through Run scripts of taps and waits to check the hint flow. It covers the menu
 * first offered, paying with coins or with a free video, and the choice between building the next
 * solution step or showing it as ghost girders. It also checks where each cancel leads back. Each
 * test calls RunFresh first and returns at once when it is true. It then opens a level and
 * alternates scripts with assertions on active objects, labels, the saved bridge and values read
 * through PlayerPrefsMD5. The bought step count is stored per scene and mode under a key such as
 * hintOnScene_1NormalMode, so later assertions in a test depend on the steps bought earlier in it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HintTests : GameTest
{
	// The free video, then the hint-type menu's choice: "hintBuildBS" or "hintGhostBS".
	void HintByVideo(string menu, string type)
	{
		Run("tap GUI/" + menu + "\nwait 2\ntap GUI/hintTypeMenu/" + type + "\nwait 1");
	}

	/// <summary>
	/// Counts scene roots named after the ghost girder clone, so a ghost hint's girders show up as
	/// root objects, and zero means they have been removed.
	/// </summary>
	static int Ghosts
	{
		get { return Player.Roots.Count(go => go.name == "GhostWoodGirder(Clone)"); }
	}

	[Fact]
	public void AVideoBuysTheNextStepToBuildOrToSeeAsAGhost()
	{
		if (RunFresh())
			return;
		OpenLevel(1);
		// The first tap opens hintMenu2 with Icon_v1; paying with coins only logs a purchase
		// request left unpaid, so no step is given.
		Run("tap GUI/hintBS\nwait 1");
		Assert.NotNull(Active("GUI/hintMenu2/Icon_v1"));
		Assert.Contains("purchase of INAPP_25Coins requested; not paid", LogOf("tap GUI/hintMenu2/hintUse2"));
		Run("tap GUI/hintMenu2/hintFree2\nwait 2");
		Assert.NotNull(Active("GUI/hintTypeMenu/hintBuildBS"));
		Run("tap GUI/hintTypeMenu/hintBuildBS\nwait 1");
		Assert.Equal(HintHelper.BEST_SOLUTION_STEPS[0], Bridge.Save());
		// After the first step the saved bridge equals the first entry of BEST_SOLUTION_STEPS. The
		// pause and resume round trip checks that the label has moved to HINT 2/3 and that the
		// count is stored as 1.
		Run("tap GUI/pauseBS\nwait 1\ntap GUI/pauseMenu/resumeBS\nwait 1");
		Assert.Equal("HINT 2/3", Text("GUI/hintBS/ver1/label"));
		Assert.Equal(1, PlayerPrefsMD5.GetInt("hintOnScene_1NormalMode"));
		Run("tap GUI/hintBS\nwait 1");
		// The second hint, taken as a ghost, adds 12 ghost girders while the bridge keeps its 4
		// real girders from step one.
		HintByVideo("hintMenu/hintFree", "hintGhostBS");
		Assert.Equal(12, Ghosts);
		Assert.Equal(4, Bridge.girders.Count);
		// Tapping hintBS while ghosts are shown only clears them; a second tap is needed to open
		// the menu.
		Run("tap GUI/hintBS\nwait 1");
		Assert.Equal(0, Ghosts);
		Run("tap GUI/hintBS\nwait 1");
		// A new ghost purchase brings 17 ghost girders, and starting a test run removes them just
		// as clearing did.
		HintByVideo("hintMenu/hintFree", "hintGhostBS");
		Assert.Equal(17, Ghosts);
		Run("tap GUI/runTestBS\nwait 1");
		Assert.Equal(0, Ghosts);
	}

	[Fact]
	public void TheStepIsKeptForTheNextVisit()
	{
		if (RunFresh())
			return;
		OpenLevel(1);
		Run("tap GUI/hintBS\nwait 1");
		HintByVideo("hintMenu2/hintFree2", "hintBuildBS");
		// Keeps the coin label of the GUI that exists before the restart. The assertions below
		// check that a paid purchase updates the new GUI's label to 25 while this old one stays at
		// 0.
		exSpriteFont leftCoins = GameObject.Find("GUI").GetComponent<GameplayGUI>().hintCoins2;
		Run("tap GUI/pauseBS\nwait 1\ntap GUI/pauseMenu/restartLevel\nwait 1");
		Assert.Equal("HINT 2/3", Text("GUI/hintBS/ver1/label"));
		IAPManager.Instance.ReportPaidPurchaseForTest("INAPP_25Coins");
		Assert.Equal("25", GameObject.Find("GUI").GetComponent<GameplayGUI>().hintCoins2.text);
		Assert.Equal("0", leftCoins.text);
		// IsHintAvailable returns 1 here after one bought step, so 1 + 1 = 2 matches the HINT 2/3
		// label seen after the restart.
		Assert.Equal(2, HintHelper.IsHintAvailable(1, HintHelper.BEST_SOLUTION_SUFIX, GameMode.NormalMode) + 1);
	}

	[Fact]
	public void AFailedVideoShowsItsErrorAndCancelsLeadBack()
	{
		if (RunFresh())
			return;
		OpenLevel(1);
		// Setting videoAvailable to 0 through the remote makes the free-video button show
		// videoErrorPopup instead of playing.
		Run("remote videoAvailable 0\ntap GUI/hintBS\nwait 1\ntap GUI/hintMenu2/hintFree2\nwait 2");
		Assert.NotNull(Active("GUI/videoErrorPopup"));
		Run("tap GUI/videoErrorPopup/videoErrorCancel\nwait 1");
		Assert.NotNull(Active("GUI/hintMenu2/hintFree2"));
		// Cancelling the error returns to hintMenu2, and cancelling that must leave the level
		// editable: menu closed, run button shown and user interaction enabled.
		Run("tap GUI/hintMenu2/hintCancel2\nwait 1");
		Assert.Null(Active("GUI/hintMenu2"));
		Assert.NotNull(Active("GUI/runTestBS"));
		Assert.True(EngineUserInteraction.isUserInteractionEnabled);
	}

	[Fact]
	public void HintsAndHintInfoFromThePauseMenuReturnToIt()
	{
		if (RunFresh())
			return;
		OpenLevel(1);
		// Opened from the pause menu's best hint button, both a cancelled hintMenu2 and a
		// cancelled type choice lead back to the pause menu, and no end screen appears.
		Run("tap GUI/pauseBS\nwait 1\ntap GUI/pauseMenu/best hint\nwait 1");
		Assert.NotNull(Active("GUI/hintMenu2"));
		Run("tap GUI/hintMenu2/hintCancel2\nwait 1");
		Assert.NotNull(Active("GUI/pauseMenu/resumeBS"));
		Run("tap GUI/pauseMenu/best hint\nwait 1");
		HintByVideo("hintMenu2/hintFree2", "hintTypeCancel");
		Assert.NotNull(Active("GUI/pauseMenu/resumeBS"));
		Assert.Null(Active("EndScreen(Clone)"));
		// These taps run without a wait, so hintInfoMenu must replace the pause menu at once, and
		// its cancel must restore it at once.
		Run("tap GUI/pauseMenu/hintInfoPauseBS");
		Assert.NotNull(Active("GUI/hintInfoMenu"));
		Assert.Null(Active("GUI/pauseMenu"));
		Run("tap GUI/hintInfoMenu/hintInfoCancelBS");
		Assert.NotNull(Active("GUI/pauseMenu"));
		Run("tap GUI/pauseMenu/resumeBS\nwait 1\ntap GUI/hintBS\nwait 1");
		// Opened from the level, choosing hintInfoBS hides the type menu, and closing the info
		// returns to the type menu rather than the level.
		HintByVideo("hintMenu2/hintFree2", "hintInfoBS");
		Assert.Null(Active("GUI/hintTypeMenu"));
		Run("tap GUI/hintInfoMenu/hintInfoCancelBS");
		Assert.NotNull(Active("GUI/hintTypeMenu/hintBuildBS"));
	}

	[Fact]
	public void OldHintShowsTheLastStepAgain()
	{
		if (RunFresh())
			return;
		OpenLevel(1);
		Run("tap GUI/hintBS\nwait 1");
		HintByVideo("hintMenu2/hintFree2", "hintBuildBS");
		// After the whole bridge is cleared, oldHint rebuilds the step already bought: the bridge
		// again equals the first best-solution step and the count stays at 1.
		Run("tap GUI/clearAllBS\nwait 1\ntap GUI/clearMenu/clearYes\nwait 1\ntap GUI/hintBS\nwait 1\ntap GUI/hintMenu/oldHint\nwait 1\ntap GUI/hintTypeMenu/hintBuildBS\nwait 1");
		Assert.Equal(HintHelper.BEST_SOLUTION_STEPS[0], Bridge.Save());
		Assert.Equal(1, PlayerPrefsMD5.GetInt("hintOnScene_1NormalMode"));
	}

	[Fact]
	public void AfterTheThreeStepsTheHintIsTheExtremeSolution()
	{
		if (RunFresh())
			return;
		OpenLevel(1);
		Run("tap GUI/hintBS\nwait 1");
		HintByVideo("hintMenu2/hintFree2", "hintBuildBS");
		// Steps 2 and 3 come through hintMenu, and after all three the saved bridge is the full
		// Best solution.
		for (int step = 2; step <= 3; step++)
		{
			Run("tap GUI/hintBS\nwait 1");
			HintByVideo("hintMenu/hintFree", "hintBuildBS");
		}
		Assert.Equal(Best, Bridge.Save());
		// With the three best steps used, hintMenu shows Icon_v2, and the next build hint places
		// Extreme, recorded as 1 under the extreme suffix.
		Run("tap GUI/hintBS\nwait 1");
		Assert.NotNull(Active("GUI/hintMenu/Icon_v2"));
		HintByVideo("hintMenu/hintFree", "hintBuildBS");
		Assert.Equal(Extreme, Bridge.Save());
		Assert.Equal(1, HintHelper.IsHintAvailable(1, HintHelper.EXTREME_SOLUTION_SUFIX, GameMode.NormalMode));
		// Once the extreme hint is used, hintBS goes straight to the type menu with no payment in
		// between.
		Run("tap GUI/hintBS\nwait 1");
		Assert.NotNull(Active("GUI/hintTypeMenu/hintBuildBS"));
	}

	[Fact]
	public void ALevelWithAStarHintsTheExtremeSolution()
	{
		if (RunFresh())
			return;
		OpenLevel(1);
		// The run with Best brings the ThreeStarsSolution offer. Accepting it stops the engine and
		// opens hintMenu2 on Icon_v2, whose build gives Extreme and a three-star finish.
		Build(Best);
		TestRun(8);
		Run("tap GUI/ThreeStarsSolution/ThreeStarsSolutionYes\nwait 1");
		Assert.False(Globals.engine.isRunning);
		Assert.Null(Active("GUI/ThreeStarsSolution"));
		Assert.NotNull(Active("GUI/hintMenu2/Icon_v2"));
		HintByVideo("hintMenu2/hintFree2", "hintBuildBS");
		Assert.Equal(Extreme, Bridge.Save());
		TestRun(8);
		Run("wait 2");
		Assert.NotNull(Active("EndScreen(Clone)/parent/sstar3"));
	}

	[Fact]
	public void TheFailScreensHintRestartsTheLevelBeforeBuilding()
	{
		if (RunFresh())
			return;
		OpenLevel(1);
		// Deck fails within six seconds. The end screen's HintButton hides the end screen for
		// hintMenu2, and cancelling brings back the fail label.
		Build(Deck);
		TestRun(6);
		Run("tap EndScreen(Clone)/parent/HintButton\nwait 1");
		Assert.Null(Active("EndScreen(Clone)"));
		Assert.NotNull(Active("GUI/hintMenu2"));
		Run("tap GUI/hintMenu2/hintCancel2\nwait 1");
		Assert.NotNull(Active("EndScreen(Clone)/parent/failLabel"));
		Run("tap EndScreen(Clone)/parent/HintButton\nwait 1");
		// A ghost hint from the fail screen returns to editing: the engine is stopped, the bridge
		// is still Deck, 4 ghosts show and the run button reads Run.
		HintByVideo("hintMenu2/hintFree2", "hintGhostBS");
		Assert.False(Globals.engine.isRunning);
		Assert.Equal(Deck, Bridge.Save());
		Assert.Equal(4, Ghosts);
		Assert.NotNull(Active("GUI/runTestBS/Run"));
	}
}
