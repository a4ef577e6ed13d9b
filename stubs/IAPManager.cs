using UnityEngine;

/// <summary>
/// Stand-in for the store billing plugin (in-app purchases). There is no store here: every
/// purchase answers unpaid, through onPurchaseFAILED, at once. Only a test may set payForTests;
/// then a purchase is paid and reported to Game.Instance.purchaseSucceeded as the store's success
/// callback would. Nothing in the game, the example or the README sets it.
/// </summary>
public class IAPManager : MonoBehaviour
{
	public static IAPManager Instance;

	public delegate void PurchaseFailedHandler(string item, int response);

	/// <summary>
	/// Raised with the product id and the store's response code when a purchase is not paid.
	/// </summary>
	public event PurchaseFailedHandler onPurchaseFAILED;

	// store response code for "billing unavailable"
	public const int RESPONSE_BILLING_UNAVAILABLE = 3;

	/// <summary>
	/// For tests only: purchases are paid while set.
	/// </summary>
	[HideInInspector]
	public bool payForTests = false;

	void Awake()
	{
		Instance = this;
	}

	public void purchaseItem(string item)
	{
		Debug.Log("IAPManager - purchaseItem: " + item + (payForTests ? " (paid for a test)" : " (unpaid)"));
		if (payForTests) {
			Game.Instance.purchaseSucceeded(item);
			return;
		}
		if (onPurchaseFAILED != null) {
			onPurchaseFAILED(item, RESPONSE_BILLING_UNAVAILABLE);
		}
	}
}
