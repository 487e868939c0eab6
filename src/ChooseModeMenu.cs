using System;
using UnityEngine;

// Normal mode is always open; easy and hard open once bought, and until then their buttons ask for the purchase.
public class ChooseModeMenu : MonoBehaviour
{
	public ButtonScript backButton;
	public ButtonScript easyModeButton;
	public ButtonScript normalModeButton;
	public ButtonScript hardModeButton;

	public event Action<GameMode> modeChoosen;

	void Start()
	{
		normalModeButton.TouchUpInside += go => modeChoosen(GameMode.NormalMode);
		easyModeButton.TouchUpInside += go => ChooseBought(GameMode.EasyMode, "easyModeUnlocked", "INAPP_EasyMode");
		hardModeButton.TouchUpInside += go => ChooseBought(GameMode.HardMode, "hardModeUnlocked", "INAPP_HardMode");
	}

	void ChooseBought(GameMode mode, string unlockedKey, string product)
	{
		if (PlayerPrefsMD5.GetInt(unlockedKey) != 0)
			modeChoosen(mode);
		else
			IAPManager.Instance.PurchaseProduct(product);
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
