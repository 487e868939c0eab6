/*
 * Shows the coin count in its label. It sets the count on Start, follows CoinsManager's change
 * event, and unsubscribes on destroy.
 */
using System;
using UnityEngine;

public class CoinsBarMenu : MonoBehaviour
{
	public exSpriteFont label;

	public event Action unlockLevelSuccess;

	void Start()
	{
		CoinsManager.Instance.NumberOfCoinsChanged += ShowCoins;
		ShowCoins(CoinsManager.Instance.NumberOfCoins);
	}

	void OnDestroy()
	{
		CoinsManager.Instance.NumberOfCoinsChanged -= ShowCoins;
	}

	void ShowCoins(int coins)
	{
		label.text = "" + coins;
	}
}
