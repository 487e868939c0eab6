/*
 * Checks the in-level controls of level 1: the pause menu and its exits, the grid button's stored
 * cycle of states, the help overlay and the locked-material popups. It also covers the switch
 * between editing and a test run, and the one-time new-material and new-world popups. Each test
 * starts through RunFresh, drives the game with Run scripts, and asserts on active objects, the
 * loaded scene name, engine flags and PlayerPrefsMD5 values.
 */
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
	[Fact]
	public void PauseResumes()
	{
		if (RunFresh())
			return;
		OpenLevel(1);
		Run("tap GUI/pauseBS\nwait 1");
		// The pause menu shows the hint counter as 1/3, hides the run button and turns user
		// interaction off until resumeBS restores both.
		Assert.Equal("1/3", Text("GUI/pauseMenu/best hint/ver1/label"));
		Assert.Null(Active("GUI/runTestBS"));
		Assert.False(EngineUserInteraction.isUserInteractionEnabled);
		Run("tap GUI/pauseMenu/resumeBS\nwait 1");
		Assert.Null(Active("GUI/pauseMenu"));
		Assert.NotNull(Active("GUI/runTestBS"));
		Assert.True(EngineUserInteraction.isUserInteractionEnabled);
	}

	[Fact]
	public void PauseLeadsBackToTheLevelsTheMenuOrTheSameLevel()
	{
		if (RunFresh())
			return;
		OpenLevel(1);
		// backToLevels opens the menu scene on level select rather than the world list,
		// restartLevel reloads Level1, and backToMenuBS lands on the world list.
		Run("tap GUI/pauseBS\nwait 1\ntap GUI/pauseMenu/backToLevels\nwait 1");
		Assert.Equal("menu", Application.loadedLevelName);
		Assert.True(Shown("MenuManager/levelSelect"));
		Assert.False(Shown("MainMenu/WorldMenu/world1"));
		Run("tap Level1\nwait 1\ntap GUI/pauseBS\nwait 1\ntap GUI/pauseMenu/restartLevel\nwait 1");
		Assert.Equal("Level1", Application.loadedLevelName);
		Assert.NotNull(Active("GUI/runTestBS"));
		Run("tap GUI/pauseBS\nwait 1\ntap GUI/pauseMenu/backToMenuBS\nwait 1");
		Assert.Equal("menu", Application.loadedLevelName);
		Assert.True(Shown("MainMenu/WorldMenu/world1"));
		Assert.False(Shown("MenuManager/levelSelect"));
	}

	[Fact]
	public void GridStepsThroughItsStatesAndKeepsThem()
	{
		if (RunFresh())
			return;
		OpenLevel(1);
		// The renderer is taken before any tap because the grid object is later deactivated, and
		// Active then returns null for it.
		Renderer grid = Active("GUI/myGridGO").GetComponent<Renderer>();
		Run("tap GUI/gridBS");
		// The first tap stores STATE_GRID_VISIBLE_LIGHT with a material alpha of 0.2 to three
		// decimals. Three more taps reach STATE_GRID_TURNOFF_AVAILABLE, and a fifth removes the
		// grid and shows GridOn. The state is saved under gridState, so a restart keeps the grid
		// away.
		Assert.Equal((int)GridState.STATE_GRID_VISIBLE_LIGHT, PlayerPrefsMD5.GetInt("gridState"));
		Assert.Equal(0.2f, grid.materials[0].color.a, 3);
		Run("tap GUI/gridBS\ntap GUI/gridBS\ntap GUI/gridBS");
		Assert.Equal((int)GridState.STATE_GRID_TURNOFF_AVAILABLE, PlayerPrefsMD5.GetInt("gridState"));
		Run("tap GUI/gridBS");
		Assert.Equal((int)GridState.STATE_GRID_GONE, PlayerPrefsMD5.GetInt("gridState"));
		Assert.Null(Active("GUI/myGridGO"));
		Assert.NotNull(Active("GUI/gridBS/GridOn"));
		Run("tap GUI/pauseBS\nwait 1\ntap GUI/pauseMenu/restartLevel\nwait 1");
		Assert.Null(Active("GUI/myGridGO"));
	}

	[Fact]
	public void HelpShowsAndHidesItsTexts()
	{
		if (RunFresh())
			return;
		OpenLevel(1);
		// Help replaces the level name with the help texts, whose run caption is RUN TEST; after a
		// one-second wait a second tap removes them.
		Run("tap GUI/helpButton");
		Assert.Equal("RUN TEST", Text("HelpTexts(Clone)/testBS"));
		Assert.Null(Active("GUI/levelName"));
		Run("wait 1\ntap GUI/helpButton");
		Assert.Null(Active("HelpTexts(Clone)"));
		Assert.NotNull(Active("GUI/levelName"));
	}

	[Fact]
	public void LockedMaterialsOpenTheirPopup()
	{
		if (RunFresh())
			return;
		OpenLevel(1);
		// Steel and cable are locked on level 1, so each button opens matNovAv with its own
		// message, and after cancelling, wood is still the active material.
		Run("tap GUI/materialMenu/mat2BS");
		Assert.Equal("STEEL IS NOT\nAVAILABLE YET", Text("GUI/matNovAv/label"));
		Run("tap GUI/matNovAv/cancel\ntap GUI/materialMenu/mat3BS");
		Assert.Equal("CABLE IS NOT\nAVAILABLE YET", Text("GUI/matNovAv/label"));
		Run("tap GUI/matNovAv/cancel");
		Assert.Null(Active("GUI/matNovAv"));
		Assert.Equal(ConstraintType.Wood, Refs.GameplayGUI.activeConstrainType);
	}

	[Fact]
	public void RunTestAndBackToEdit()
	{
		if (RunFresh())
			return;
		OpenLevel(1);
		// Half a second into the run the vehicle is past x = -150 and the stress button replaces
		// pause; stopping puts the vehicle back at exactly -150.
		Run("tap GUI/runTestBS\nwait 0.5");
		Assert.True(Globals.engine.isRunning);
		Assert.NotNull(Active("GUI/runTestBS/BackToEdit"));
		Assert.NotNull(Active("GUI/stressBS"));
		Assert.Null(Active("GUI/pauseBS"));
		Assert.True(Globals.engine.vehiclePosition.x > -150);
		Run("tap GUI/runTestBS");
		Assert.False(Globals.engine.isRunning);
		Assert.NotNull(Active("GUI/runTestBS/Run"));
		Assert.NotNull(Active("GUI/pauseBS"));
		Assert.Equal(-150, Globals.engine.vehiclePosition.x);
	}

	[Fact]
	public void NewMaterialAndNewWorldPopupsCloseWithOk()
	{
		if (RunFresh())
			return;
		// Levels 7, 13, 15 and 19 are unlocked first so the menu can open them. Level 7's
		// new-material popup blocks building until OK, and it does not return after a restart.
		foreach (int level in new[] { 7, 13, 15, 19 })
			ProgressController.MarkLevelAsAvailable(level, GameMode.NormalMode);
		OpenLevel(7);
		Assert.NotNull(Active("GUI/newMaterialPopup"));
		Assert.False(EngineUserInteraction.isBuildingAndDestroyingAllowed);
		Run("tap GUI/newMaterialPopup/newMaterialOK");
		Assert.Null(Active("GUI/newMaterialPopup"));
		Assert.True(EngineUserInteraction.isBuildingAndDestroyingAllowed);
		Run("tap GUI/pauseBS\nwait 1\ntap GUI/pauseMenu/restartLevel\nwait 1");
		Assert.Null(Active("GUI/newMaterialPopup"));
		foreach (int level in new[] { 13, 19 })
		{
			// The level played last is level - 6, so 7 before 13 and 13 before 19, and the level
			// list opens on its page; each new world then shows its popup.
			Run("tap GUI/pauseBS\nwait 1\ntap GUI/pauseMenu/backToLevels\nwait 1");
			Assert.True(Shown("Level" + (level - 6)), "the played level's page");
			Run("tap Level" + level + "\nwait 1");
			Assert.NotNull(Active("GUI/newWorldPopup"));
			Run("tap GUI/newWorldPopup/newWorldOK");
			Assert.Null(Active("GUI/newWorldPopup"));
		}
		// Level 15 shows the new-material popup, and OK records 1 under level15NewMaterialShown.
		Run("tap GUI/pauseBS\nwait 1\ntap GUI/pauseMenu/backToLevels\nwait 1\ntap Level15\nwait 1\ntap GUI/newMaterialPopup/newMaterialOK");
		Assert.Equal(1, PlayerPrefsMD5.GetInt("level15NewMaterialShown"));
		Assert.Null(Active("GUI/newMaterialPopup"));
	}
}
