/*
 * Checks game rules through their static and singleton APIs without taps: values guarded by
 * PlayerPrefsMD5, the coin balance, what each paid product grants, per-mode level unlocking and
 * the budget limit on the score.
 */
using UnityEngine;
using Xunit;

public class RulesTests : GameTest
{
	[Fact]
	public void SavedValueChangedBehindItsBackReadsZero()
	{
		if (RunFresh())
			return;
		// A value written through PlayerPrefsMD5 reads back, but after a plain PlayerPrefs write
		// to the same key it reads 0, as an unset key does.
		PlayerPrefsMD5.SetInt("coins", 7);
		Assert.Equal(7, PlayerPrefsMD5.GetInt("coins"));
		PlayerPrefs.SetInt("coins", 500);
		Assert.Equal(0, PlayerPrefsMD5.GetInt("coins"));
		Assert.Equal(0, PlayerPrefsMD5.GetInt("never set"));
	}

	[Fact]
	public void CoinsCannotGoBelowZero()
	{
		if (RunFresh())
			return;
		// With 0 coins, consuming 1 fails and leaves the balance at 0.
		Assert.False(CoinsManager.Instance.ConsumeNumberOfCoins(1));
		Assert.Equal(0, CoinsManager.Instance.NumberOfCoins);
	}

	[Fact]
	public void PaidProductsGiveWhatTheySell()
	{
		if (RunFresh())
			return;
		Run("wait 1");
		int changedTo = -1;
		// The handler records the balance passed to NumberOfCoinsChanged; 25 coins raise it to 25,
		// and consuming 1 leaves 24.
		CoinsManager.Instance.NumberOfCoinsChanged += coins => changedTo = coins;
		IAPManager.Instance.ReportPaidPurchaseForTest("INAPP_25Coins");
		IAPManager.Instance.ReportPaidPurchaseForTest("INAPP_HardMode");
		Assert.Equal(25, changedTo);
		Assert.Equal(25, CoinsManager.Instance.NumberOfCoins);
		Assert.True(CoinsManager.Instance.ConsumeNumberOfCoins(1));
		Assert.Equal(24, CoinsManager.Instance.NumberOfCoins);
		// Hard mode alone leaves easy mode locked and does not open level 24 in hard mode; the
		// deluxe pack then unlocks easy mode and level 24 in it.
		Assert.Equal(1, PlayerPrefsMD5.GetInt("hardModeUnlocked"));
		Assert.Equal(0, PlayerPrefsMD5.GetInt("easyModeUnlocked"));
		Assert.False(ProgressController.IsLevelAvailable(24, GameMode.HardMode));
		IAPManager.Instance.ReportPaidPurchaseForTest("INAPP_DeluxePack");
		Assert.Equal(1, PlayerPrefsMD5.GetInt("easyModeUnlocked"));
		Assert.True(ProgressController.IsLevelAvailable(24, GameMode.EasyMode));
	}

	[Fact]
	public void LevelsOpenPerMode()
	{
		if (RunFresh())
			return;
		// Level 1 is open even in hard mode, while level 2 unlocked in normal mode stays locked in
		// easy mode.
		Assert.True(ProgressController.IsLevelAvailable(1, GameMode.HardMode));
		Assert.False(ProgressController.IsLevelAvailable(2, GameMode.NormalMode));
		ProgressController.MarkLevelAsAvailable(2, GameMode.NormalMode);
		Assert.True(ProgressController.IsLevelAvailable(2, GameMode.NormalMode));
		Assert.False(ProgressController.IsLevelAvailable(2, GameMode.EasyMode));
	}

	[Fact]
	public void ScoreFallsToZeroOverTheBudget()
	{
		if (RunFresh())
			return;
		// 10 under the budget scores 100, and 10 over scores 0.
		int budget = LevelNameHelper.levels["Level1"].maxTotalCost;
		Assert.Equal(100, LevelNameHelper.GetScore("Level1", budget - 10));
		Assert.Equal(0, LevelNameHelper.GetScore("Level1", budget + 10));
	}
}
