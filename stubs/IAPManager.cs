// Stand-in for the in-app billing service: every purchase answers unpaid. Only a test's own call to
// ReportPaidPurchaseForTest reports a paid one.
using System;
using UnityEngine;

public class IAPManager
{
	static IAPManager instance = new IAPManager();

	public static IAPManager Instance { get { return instance; } }

	public event Action<string, string> PurchaseSuccessful;

	public void InitializeIAPManger()
	{
		Debug.Log("IAPManager: initialised");
	}

	public void PurchaseProduct(string id, string payload = null)
	{
		Debug.Log("IAPManager: purchase of " + id + " requested; not paid");
	}

	public void ReportPaidPurchaseForTest(string id)
	{
		if (PurchaseSuccessful != null)
			PurchaseSuccessful(id, null);
	}
}
