/*
 * A purchase popup for the special offer. onOk listens for purchase failure, shows a fade overlay
 * and starts the purchase after 0.25 seconds. Success activates the offer, hides the menu button
 * and closes the popup. Failure just closes it. close removes the failure listener.
 */
using UnityEngine;
using System.Collections;

public class SpecialOffer : Popup {

	public void onOk() {
		GUI2D.playTapSound ();
		// Each call to onOk adds one subscription, and close removes one.
		IAPManager.Instance.onPurchaseFAILED += onPurchaseFailed;
		GUI2D.Instance.CreateSmallFadeGUI();
		StartCoroutine(_startPurchase());
	}

	public void onPurchaseFinished() {
		onSpecialOfferActivated ();
		onCancel ();
	}

	public void onPurchaseFailed(string item, int response) {
		onCancel ();
	}

	void onSpecialOfferActivated() {
		Game.Instance.specialOfferActivated ();
		GUI2D.Instance.MainMenuGUI.hideSpecialOfferBtn ();
	}

	IEnumerator _startPurchase () {
		yield return new WaitForSeconds (0.25f);
		IAPManager.Instance.purchaseItem ("com.galnodex.special_offer_1");
	}

	public void onCancel() {
		GUI2D.Instance.destroyFadeGUI ();
		GUI2D.Instance.CloseSpecialOffer ();
	}

	public override void close() {
		IAPManager.Instance.onPurchaseFAILED -= onPurchaseFailed;
		base.close();
	}

	public override void onClosePopup() {

	}

}
