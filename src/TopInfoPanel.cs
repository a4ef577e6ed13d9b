/*
 * Shows the user's coin count and rewrites the label only when the count changes. The shown value
 * is clamped to 0–9999999.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopInfoPanel : MonoBehaviour {

	public Text coinLbl;

	int lastCoin = -1;

	void Start() {
		coinLbl.text = ""+User.Instance.Coin;
		lastCoin = User.Instance.Coin;
	}

	void Update () {
		if (lastCoin != User.Instance.Coin) {
			int newCoin = Mathf.Clamp(User.Instance.Coin,0,9999999);
			coinLbl.text = ""+newCoin;
			// The raw count is stored, so clamped values still register as changes.
			lastCoin = User.Instance.Coin;
		}
	}

}
