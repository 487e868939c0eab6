/*
 * Drives building on levels through scripted taps, drags and waits, then checks the bridge model,
 * the cost label and the cloned scene objects. Each test returns early when RunFresh gives true,
 * opens a level and feeds Run newline-separated steps. The cases cover joints, material reach and
 * price, destroy mode, undo and clear, the budget colour, input blocked by menus, and bridges
 * saved per level and mode.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BuildingTests : GameTest
{
	[Fact]
	public void DraggingFromAPointBuildsAGirder()
	{
		if (RunFresh())
			return;
		OpenLevel(1);
		Run("drag 0 0 80 0");
		// An 80-long wood girder costs 80 against a budget of 2260.
		Assert.Equal("80 / 2260", Text("GUI/costLabel"));
		// The second drag starts at the joint just made; the third, starting at (200, 200), must
		// add nothing.
		Run("drag 80 0 160 20\ndrag 200 200 260 200");
		Assert.Equal(2, Bridge.girders.Count);
		// 80 plus about 82.5 for the girder from (80, 0) to (160, 20), counted as 82, gives 162.
		Assert.Equal(162, Bridge.cost);
		Assert.Equal(2, Player.Roots.Count(go => go.name == "WoodGirder(Clone)"));
	}

	[Fact]
	public void AGirderEndsAtItsMaterialsLongest()
	{
		if (RunFresh())
			return;
		OpenLevel(1);
		// The last drag reaches 240 units, but the wood girder must stop near 100, short of x 300,
		// on a free point.
		Run("drag 0 0 80 0\ndrag 80 0 160 20\ndrag 160 20 400 0");
		Bridge.Girder last = Bridge.girders.Last();
		Assert.InRange(last.length, 98, 100);
		Assert.True(last.b.position.x < 300);
		Assert.False(last.b.isAnchor);
		Run("drag 0 -120 60 -60\ndrag 60 -60 103 0\ndrag 0 0 200 0");
		Assert.Equal(100, Bridge.girders.Last().length);
	}

	[Fact]
	public void DestroyModeRemovesTheTouchedGirder()
	{
		if (RunFresh())
			return;
		OpenLevel(1);
		// The zero-length drag at (40, 2) touches the first girder, which destroy mode removes,
		// leaving the girder that starts at x 80.
		Run("drag 0 0 80 0\ndrag 80 0 160 0\ntap GUI/modeBS\nwait 1\ndrag 40 2 40 2");
		Assert.NotNull(Active("GUI/modeBS/DestroMode"));
		Assert.Null(Active("GUI/modeBS/BuildMode"));
		Assert.Equal("80 / 2260", Text("GUI/costLabel"));
		Assert.Equal(80, Bridge.girders.Single().a.position.x);
		Run("tap GUI/modeBS\nwait 1\ndrag 160 0 200 0");
		Assert.NotNull(Active("GUI/modeBS/BuildMode"));
		Assert.Null(Active("GUI/modeBS/DestroMode"));
		Assert.Equal(2, Bridge.girders.Count);
	}

	[Fact]
	public void UndoAndClearAll()
	{
		if (RunFresh())
			return;
		OpenLevel(1);
		// Undo removes the third 80-long girder and its end point, leaving cost 160 and two built
		// points.
		Run("drag 0 0 80 0\ndrag 80 0 160 0\ndrag 160 0 240 0\ntap GUI/undoBS\nwait 1");
		Assert.Equal(160, Bridge.cost);
		Assert.Equal(3, Bridge.points.Count(p => !p.isAnchor) + 1);
		Run("tap GUI/clearAllBS\nwait 1\ntap GUI/clearMenu/clearCancel\nwait 1");
		Assert.Equal(2, Bridge.girders.Count);
		Run("tap GUI/clearAllBS\nwait 1\ntap GUI/clearMenu/clearYes\nwait 1");
		Assert.Empty(Bridge.girders);
		// Clearing keeps four points, the level's own, and leaves no ParticlePoint clone.
		Assert.Equal(4, Bridge.points.Count);
		Assert.Equal("0 / 2260", Text("GUI/costLabel"));
		Assert.Equal(0, Player.Roots.Count(go => go.name == "ParticlePoint(Clone)"));
	}

	[Fact]
	public void CablesAndSteelBuildAtTheirPricesWhereTheyAreOpen()
	{
		if (RunFresh())
			return;
		// Unlocking level 15 first lets it open without finishing the earlier levels.
		ProgressController.MarkLevelAsAvailable(15, GameMode.NormalMode);
		OpenLevel(15);
		Run("tap GUI/newMaterialPopup/newMaterialOK\ntap GUI/materialMenu/mat2BS\ndrag 0 0 100 0");
		Assert.Equal(ConstraintType.Steel, Bridge.girders.Last().type);
		// Steel costs 2 a unit (100 long, 200); the 200-long cable then adds 100, half a unit
		// each.
		Assert.Equal(200, Bridge.cost);
		Run("tap GUI/materialMenu/mat3BS\ndrag 100 0 300 0");
		Assert.Equal(ConstraintType.SteelCable, Bridge.girders.Last().type);
		Assert.Equal(300, Bridge.cost);
		Assert.NotNull(Active("SteelGirder(Clone)"));
		Assert.NotNull(Active("Cable(Clone)"));
	}

	[Fact]
	public void CostLabelTurnsRedOverTheBudgetAndWhiteBelow()
	{
		if (RunFresh())
			return;
		OpenLevel(1);
		Run("drag 0 0 80 0");
		// Lowering the budget to 100 makes the next girder push the cost to 160, over it; undo
		// brings 80 back under it.
		Bridge.maxTotalCost = 100;
		Run("drag 80 0 160 0\nwait 0.1");
		Assert.Equal(Color.red, Active("GUI/costLabel").GetComponent<exSpriteFont>().botColor);
		Run("tap GUI/undoBS\nwait 0.1");
		Assert.Equal(Color.white, Active("GUI/costLabel").GetComponent<exSpriteFont>().botColor);
	}

	[Fact]
	public void NoBuildingBehindMenusOrRightAfterAButton()
	{
		if (RunFresh())
			return;
		OpenLevel(1);
		// The drag right after tapping resume builds nothing either, so a wait must follow a
		// button before building works.
		Run("tap GUI/pauseBS\ndrag 0 0 80 0\nwait 1\ntap GUI/pauseMenu/resumeBS\ndrag 0 0 80 0");
		Assert.Empty(Bridge.girders);
		// On level 1 the second material opens the matNovAv popup, and the clear menu blocks drags
		// too.
		Run("tap GUI/materialMenu/mat2BS\nwait 1\ndrag 0 0 80 0\ntap GUI/matNovAv/cancel\ntap GUI/clearAllBS\nwait 1\ndrag 0 0 80 0");
		Assert.Empty(Bridge.girders);
		Run("tap GUI/clearMenu/clearCancel\nwait 1\ndrag 0 0 80 0");
		Assert.Single(Bridge.girders);
	}

	[Fact]
	public void TheBridgeIsKeptPerLevelAndMode()
	{
		if (RunFresh())
			return;
		OpenLevel(1);
		Run("drag 0 0 80 0\ndrag 80 0 160 20\ndrag 160 20 400 0");
		string cost = Text("GUI/costLabel");
		Run("tap GUI/pauseBS\nwait 1\ntap GUI/pauseMenu/backToMenuBS\nwait 1");
		// Reopening level 1 restores the three girders and the cost, and creates no extra
		// WoodGirder clones.
		OpenLevel(1);
		Assert.Equal(3, Bridge.girders.Count);
		Assert.Equal(cost, Text("GUI/costLabel"));
		Assert.Equal(3, Player.Roots.Count(go => go.name == "WoodGirder(Clone)"));
		Run("tap GUI/pauseBS\nwait 1\ntap GUI/pauseMenu/backToMenuBS\nwait 1");
		Run("wait 1\ntap MainMenu/WorldMenu/world1\nwait 1");
		IAPManager.Instance.ReportPaidPurchaseForTest("INAPP_HardMode");
		// Level 1 in hard mode, bought through the test purchase hook, starts empty.
		Run("tap MenuManager/modeMenu/hardModeButton\nwait 1\ntap Level1\nwait 1");
		Assert.Empty(Bridge.girders);
	}
}
