using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Base of the popups shown over a screen. close() hides and destroys the popup's object after
/// onClosePopup has run, and tells GUI2D it is gone.
/// </summary>
public class Popup : MonoBehaviour
{
	private bool closed=false;
	
	public virtual void close()
	{
		if(closed) {
			return;
		}
		closed=true;
		onClosePopup();
		if(GUI2D.Instance!=null) {
			GUI2D.Instance.popupClosed(this);
		}
		GUI2D.closeRoot(gameObject);
	}
	
	public virtual void onClosePopup()
	{
	}
}

/// <summary>
/// A title and a message with OK. Without the button it closes itself after a few seconds.
/// </summary>
public class InfoPopup : Popup
{
	private const float AUTO_CLOSE_TIME = 3f;
	
	public void build(string title, string text, bool needOkButton)
	{
		if(!string.IsNullOrEmpty(title)) {
			GUI2D.addText(transform,"Title",title);
		}
		if(!string.IsNullOrEmpty(text)) {
			GUI2D.addText(transform,"Text",text);
		}
		if(needOkButton) {
			GUI2D.addButton(transform,"OK",close);
		} else {
			StartCoroutine(_autoClose());
		}
	}
	
	private IEnumerator _autoClose()
	{
		yield return new WaitForSeconds(AUTO_CLOSE_TIME);
		close();
	}
}

/// <summary>
/// Shown over the HUD while GameMode is paused.
/// </summary>
public class PausePopup : Popup
{
	public void build()
	{
		GUI2D.addText(transform,"Title","Paused");
		GUI2D.addButton(transform,"Resume",onResume);
		GUI2D.addButton(transform,"Restart",onRestart);
		GUI2D.addButton(transform,"Menu",onMenu);
	}
	
	// GameMode.resume runs the HUD's 3-2-1, which then lets play go on.
	private void onResume()
	{
		close();
		Gamelogic.GM().resume();
	}
	
	private void onRestart()
	{
		close();
		Gamelogic.GM().restart();
	}
	
	private void onMenu()
	{
		close();
		Gamelogic.GM().exitToMenu((int)eGameState.MainMenu);
	}
}

/// <summary>
/// Offers a locked snake through the store. Open while GUI2D.SnakePurchaseGUI is not null; Game
/// calls onPurchaseSuccessful when the store reports the purchase, a failure shows a message.
/// </summary>
public class SnakePurchaseGUI : Popup
{
	private int snakeId;
	private string productId;
	
	public void init(int sId)
	{
		snakeId=sId;
		productId=Constants.getSnakeIAPId(sId);
		IAPManager.Instance.onPurchaseFAILED+=onPurchaseFailed;
		
		GUI2D.addText(transform,"Text","Buy "+GameBalance.getSnakeInfo(snakeId).name+"?");
		GUI2D.addButton(transform,"Buy",onBuy);
		GUI2D.addButton(transform,"Cancel",close);
	}
	
	private void onBuy()
	{
		IAPManager.Instance.purchaseItem(productId);
	}
	
	public void onPurchaseSuccessful()
	{
		User.Instance.addSnake(snakeId);
		User.Instance.saveData();
		close();
		GUI2D.Instance.refreshSnakeSelectionGUI();
	}
	
	public void onPurchaseFailed(string item, int response)
	{
		GUI2D.Instance.CreateInfoPopup(Localization.Instance.getText(Constants.eLocStrings.SNAKE_IAP_TITLE),Localization.Instance.getText(Constants.eLocStrings.PURCHASE_ERROR_MESSAGE),true);
		close();
	}
	
	public override void onClosePopup()
	{
		if(IAPManager.Instance!=null) {
			IAPManager.Instance.onPurchaseFAILED-=onPurchaseFailed;
		}
	}
}
