// Stand-in for the in-app billing plug-in: there is no store here, so every purchase answers unpaid.
// Only a test's own call to SetPaidForTests can make it answer paid.
using UnityEngine;

public class InAppBilling
{
	private static bool paidForTests = false;

	public static void SetPaidForTests(bool paid)
	{
		paidForTests = paid;
	}

	public static void Purchase(string productId, System.Action<bool> onAnswer)
	{
		Debug.Log("InAppBilling.Purchase " + productId + ": " + (paidForTests ? "paid" : "not paid"));
		onAnswer(paidForTests);
	}
}
