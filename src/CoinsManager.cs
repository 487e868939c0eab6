/*
 * Holds the coin balance in PlayerPrefsMD5 under "coins" and applies store purchases. The one
 * shared instance hears IAPManager's purchases only after Initialise, and a second call changes
 * nothing. Every change of the balance is stored first and then announced.
 */
using System;

public class CoinsManager
{
	static CoinsManager instance = new CoinsManager();
	bool initialised;

	public static CoinsManager Instance { get { return instance; } }

	public event Action<int> NumberOfCoinsChanged;

	public int NumberOfCoins
	{
		get { return PlayerPrefsMD5.GetInt("coins"); }
		private set
		{
			PlayerPrefsMD5.SetInt("coins", value);
			if (NumberOfCoinsChanged != null)
				NumberOfCoinsChanged(value);
		}
	}

	public bool ConsumeNumberOfCoins(int amount)
	{
		// With 10 coins and a cost of 25, nothing changes and false is returned.
		if (NumberOfCoins < amount)
			return false;
		NumberOfCoins -= amount;
		return true;
	}

	public void Initialise()
	{
		if (initialised)
			return;
		initialised = true;
		IAPManager.Instance.PurchaseSuccessful += ApplyPurchase;
	}

	void ApplyPurchase(string product, string payload)
	{
		if (product == "INAPP_25Coins")
			NumberOfCoins += 25;
		// The deluxe pack counts as all three unlocks. Unlocking all levels marks every level
		// available in every mode.
		if (product == "INAPP_EasyMode" || product == "INAPP_DeluxePack")
			PlayerPrefsMD5.SetInt("easyModeUnlocked", 1);
		if (product == "INAPP_HardMode" || product == "INAPP_DeluxePack")
			PlayerPrefsMD5.SetInt("hardModeUnlocked", 1);
		if (product == "INAPP_UnlockAllLevels" || product == "INAPP_DeluxePack")
		{
			foreach (GameMode mode in Enum.GetValues(typeof(GameMode)))
			{
				for (int level = 1; level <= LevelNameHelper.levelBinding.Length; level++)
					ProgressController.MarkLevelAsAvailable(level, mode);
			}
		}
	}
}
