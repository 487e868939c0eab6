/*
 * Wires each product button to a purchase request and shows or hides the menu, keeping in backTo
 * where leaving should return.
 */
using UnityEngine;

// One button a product, each named after the product it asks for.
public class StoreMenu : MonoBehaviour
{
	static string[] products = { "INAPP_25Coins", "INAPP_EasyMode", "INAPP_HardMode", "INAPP_UnlockAllLevels", "INAPP_DeluxePack" };

	public ButtonScript backButton;
	public string backTo = "mainMenu";

	void Start()
	{
		// A product with no child of its name makes this line throw; the purchase uses the name of
		// the object the button reports.
		foreach (string product in products)
			transform.Find(product).GetComponent<ButtonScript>().TouchUpInside += go => IAPManager.Instance.PurchaseProduct(go.name);
	}

	public void Show(string backTo)
	{
		this.backTo = backTo;
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
