/*
 * Drives the menu scene: the buttons sliding in at start, the path from a world through the mode
 * menu to the level pages and back, and the store and options screens. It also covers the rate and
 * more-games buttons, and level loading, including levels and modes opened by a purchase.
 * Purchases and external pages are checked through the log lines LogOf returns for a script, such
 * as a purchase requested but not paid.
 */
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	[Fact]
	public void MainMenuSlidesInAtStart()
	{
		if (RunFresh())
			return;
		// One second after start every listed button is on screen; with no remote setting the rate
		// button is rateButton_v2 and rateButton_v1 stays inactive.
		Run("wait 1");
		foreach (string button in new[] { "WorldMenu/world1", "WorldMenu/world2", "WorldMenu/world3", "WorldMenu/world4", "storeButton", "optionsButton", "rateButton_v2", "moreGamesButton" })
			Assert.True(Shown("MainMenu/" + button), button);
		Assert.Null(Active("MainMenu/rateButton_v1"));
		Assert.False(Shown("MenuManager/levelSelect"));
	}

	[Fact]
	public void WorldAndModeLeadToTheLevelsAndBackButtonsLeadBack()
	{
		if (RunFresh())
			return;
		// With inReview set to 1, icon1 on the level page is inactive; it is active later once
		// inReview is back to 0. The easy-mode button only requests a purchase and leaves the mode
		// menu open.
		Run("remote inReview 1\nwait 1\ntap MainMenu/WorldMenu/world2\nwait 1");
		Assert.False(Shown("MainMenu/WorldMenu/world1"));
		Assert.Contains("purchase of INAPP_EasyMode requested; not paid", LogOf("tap MenuManager/modeMenu/easyModeButton\nwait 1"));
		Assert.NotNull(Active("MenuManager/modeMenu"));
		Run("tap MenuManager/modeMenu/normalModeButton\nwait 1");
		Assert.True(Shown("MenuManager/levelSelect"));
		Assert.Null(Active("MenuManager/modeMenu"));
		Assert.True(Shown("Level7"));
		Assert.Null(Active("MenuManager/levelSelect/icons/icon1"));
		// A drag of 0.001 does not turn the page, so Level7 stays shown; each arrow tap moves one
		// page, from Level7 to Level13 and back twice to Level1.
		Run("drag 0 0 0.001 0\nwait 1");
		Assert.True(Shown("Level7"));
		Run("tap MenuManager/levelSelect/slide/rightArrow\nwait 1");
		Assert.True(Shown("Level13"));
		Run("tap MenuManager/levelSelect/slide/leftArrow\nwait 1\ntap MenuManager/levelSelect/slide/leftArrow\nwait 1");
		Assert.True(Shown("Level1"));
		// Level 1 shows its number, locked level 2 reads LOCKED, and each back button goes one
		// screen back, ending on the world list.
		Assert.Equal("1", Text("Level1/label"));
		Assert.Equal("LOCKED", Text("Level2/label"));
		Run("tap MenuManager/levelSelect/backButton\nwait 1");
		Assert.False(Shown("MenuManager/levelSelect"));
		Assert.NotNull(Active("MenuManager/modeMenu"));
		Run("tap MenuManager/modeMenu/backButton\nwait 1");
		Assert.Null(Active("MenuManager/modeMenu"));
		Assert.True(Shown("MainMenu/WorldMenu/world1"));
		// World 4 opens on Level19, and no right arrow is active there.
		Run("remote inReview 0\ntap MainMenu/WorldMenu/world4\nwait 1\ntap MenuManager/modeMenu/normalModeButton\nwait 1");
		Assert.True(Shown("Level19"));
		Assert.NotNull(Active("MenuManager/levelSelect/icons/icon1"));
		Assert.Null(Active("MenuManager/levelSelect/slide/rightArrow"));
	}

	[Fact]
	public void StoreAndOptionsOpenAndGoBack()
	{
		if (RunFresh())
			return;
		// The store hides the main menu buttons until its back button; options likewise replaces
		// optionsButton and returns to the world list.
		Run("wait 1\ntap MainMenu/storeButton\nwait 1");
		Assert.False(Shown("MainMenu/storeButton"));
		Assert.Contains("purchase of INAPP_DeluxePack requested; not paid", LogOf("tap MenuManager/storeMenu/INAPP_DeluxePack"));
		Run("tap MenuManager/storeMenu/backButton\nwait 1");
		Assert.Null(Active("MenuManager/storeMenu"));
		Assert.True(Shown("MainMenu/storeButton"));
		Run("tap MainMenu/optionsButton\nwait 1");
		Assert.NotNull(Active("MenuManager/optionsMenu"));
		Assert.Null(Active("MainMenu/optionsButton"));
		Run("tap MenuManager/optionsMenu/backButton\nwait 1");
		Assert.Null(Active("MenuManager/optionsMenu"));
		Assert.True(Shown("MainMenu/WorldMenu/world1"));
	}

	[Fact]
	public void RateAndMoreGamesGoToThePlugin()
	{
		if (RunFresh())
			return;
		Run("wait 1");
		// Both buttons are checked only through the log lines they leave.
		Assert.Contains("store page of app \"\" opened", LogOf("tap MainMenu/rateButton_v2"));
		Assert.Contains("more games shown", LogOf("tap MainMenu/moreGamesButton"));
	}

	[Fact]
	public void RateButtonOffersFreeHintsWhenTheRemoteSaysSo()
	{
		if (RunFresh())
			return;
		// Setting rateMe_hint_hintAmount to 2 swaps in rateButton_v1, whose label puts that amount
		// into GET, 2 FREE, HINTS on three lines.
		Run("remote rateMe_hint_hintAmount 2\nwait 1");
		Assert.Null(Active("MainMenu/rateButton_v2"));
		Assert.Equal("GET\n2 FREE\nHINTS", Text("MainMenu/rateButton_v1/ver1/label2"));
	}

	[Fact]
	public void AnOpenLevelLoadsAndALockedOneDoesNot()
	{
		if (RunFresh())
			return;
		// Level 2 is locked after a fresh start, so tapping it keeps the menu scene. Level 1 loads
		// with its name, HINT 1/3 and a cost of 0 against its maxTotalCost.
		Run("wait 1\ntap MainMenu/WorldMenu/world1\nwait 1\ntap MenuManager/modeMenu/normalModeButton\nwait 1\ntap Level2\nwait 1");
		Assert.Equal("menu", Application.loadedLevelName);
		Run("tap Level1\nwait 1");
		Assert.Equal("Level1", Application.loadedLevelName);
		Assert.Equal("LEVEL 1", Text("GUI/levelName"));
		Assert.Equal("HINT 1/3", Text("GUI/hintBS/ver1/label"));
		Assert.Equal("0 / " + LevelNameHelper.levels["Level1"].maxTotalCost, Text("GUI/costLabel"));
	}

	[Fact]
	public void PaidLevelsAndModesOpenInTheMenus()
	{
		if (RunFresh())
			return;
		Run("wait 1");
		// With the deluxe pack reported paid, world 4 in hard mode shows Level19 with its number,
		// and loading it sets currentMode to HardMode.
		IAPManager.Instance.ReportPaidPurchaseForTest("INAPP_DeluxePack");
		Run("tap MainMenu/WorldMenu/world4\nwait 1\ntap MenuManager/modeMenu/hardModeButton\nwait 1");
		Assert.True(Shown("Level19"));
		Assert.Equal("19", Text("Level19/label"));
		Run("tap Level19\nwait 1");
		Assert.Equal(GameMode.HardMode, GameModeHelper.currentMode);
		Assert.Equal("LEVEL 19", Text("GUI/levelName"));
	}
}
