using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;

/// <summary>
/// Builds every screen in code from UI Text and Button objects, one root GameObject per screen
/// under this object. The HUD and the main menu are built once and shown or hidden; the other
/// screens and the popups are created when shown and destroyed when closed.
/// </summary>
public class GUI2D : MonoBehaviour
{
	public static GUI2D Instance;
	
	private static Hud hud;
	// Never null once GUI2D has woken, even while the HUD is hidden, since GameMode calls it anywhere.
	public static Hud Hud
	{
		get { return hud; }
	}
	
	[HideInInspector]
	public FadeGUI fadeGUI;
	
	private MainMenuGUI mainMenuGUI;
	private SnakeSelectionGUI snakeSelectionGUI;
	private SnakeGamblingGUI snakeGamblingGUI;
	private SettingsGUI settingsGUI;
	private ResultsGUI resultsGUI;
	
	private SpecialOffer specialOffer;
	private SnakePurchaseGUI snakePurchaseGUI;
	private InfoPopup infoPopup;
	private PausePopup pausePopup;
	
	public MainMenuGUI MainMenuGUI
	{
		get { return mainMenuGUI; }
	}
	
	// Null unless the snake purchase popup is open.
	public SnakePurchaseGUI SnakePurchaseGUI
	{
		get { return snakePurchaseGUI!=null? snakePurchaseGUI:null; }
	}
	
	// Null unless the special offer popup is open.
	public SpecialOffer SpecialOffer
	{
		get { return specialOffer!=null? specialOffer:null; }
	}
	
	void Awake()
	{
		GUI2D.Instance=this;
		
		GameObject hudGO=createRoot(transform,"HUD");
		hud=hudGO.AddComponent<Hud>();
		hud.build();
		hudGO.SetActive(false);
		
		GameObject menuGO=createRoot(transform,"MainMenuGUI");
		mainMenuGUI=menuGO.AddComponent<MainMenuGUI>();
		mainMenuGUI.build();
		menuGO.SetActive(false);
		
		// The game starts behind a full fade; Game removes it with FadeOut once the world is built.
		CreateFadeGUI(false);
	}
	
	// UI building helpers
	public static GameObject createRoot(Transform parent, string name)
	{
		GameObject go=new GameObject(name);
		go.transform.SetParent(parent,false);
		return go;
	}
	
	public static Text addText(Transform parent, string name, string txt)
	{
		GameObject go=createRoot(parent,name);
		Text lbl=go.AddComponent<Text>();
		lbl.text=txt;
		return lbl;
	}
	
	/// <summary>
	/// A Button with a child Text holding its label. The tap sound plays before the action unless
	/// the action plays it itself.
	/// </summary>
	public static Button addButton(Transform parent, string label, UnityAction onClick, bool tapSound=true)
	{
		GameObject go=createRoot(parent,label+"Btn");
		Button btn=go.AddComponent<Button>();
		addText(go.transform,"Label",label);
		if(tapSound) {
			btn.onClick.AddListener(playTapSound);
		}
		btn.onClick.AddListener(onClick);
		return btn;
	}
	
	// Hidden at once, so a closed screen is no longer shown in the frame it is destroyed in.
	public static void closeRoot(GameObject go)
	{
		if(go!=null) {
			go.SetActive(false);
			Destroy(go);
		}
	}
	
	private T createScreen<T>(string name) where T : Component
	{
		GameObject go=createRoot(transform,name);
		return go.AddComponent<T>();
	}
	
	public static void playTapSound()
	{
		if(SoundManager.Instance!=null) {
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.fx_Tap,1);
		}
	}
	
	// fade overlays
	public void CreateFadeGUI(bool fadeIn, float time=0.75f)
	{
		if(fadeGUI==null) {
			fadeGUI=createScreen<FadeGUI>("FadeGUI");
		}
		fadeGUI.fadeIn();
	}
	
	// The half-dark overlay shown while a store purchase runs: the same overlay.
	public void CreateSmallFadeGUI()
	{
		CreateFadeGUI(true);
	}
	
	public void destroyFadeGUI()
	{
		if(fadeGUI!=null) {
			closeRoot(fadeGUI.gameObject);
		}
		fadeGUI=null;
	}
	
	public void FadeOut(float time)
	{
		if(fadeGUI!=null) {
			fadeGUI.fadeOut(time);
		}
	}
	
	public void onFadeGUIDestroyed(FadeGUI fade)
	{
		if(fadeGUI==fade) {
			fadeGUI=null;
		}
	}
	
	// main menu
	public void ShowMainMenuGUI()
	{
		mainMenuGUI.gameObject.SetActive(true);
		mainMenuGUI.refresh();
	}
	
	public void CloseMainMenuGUI()
	{
		CloseSpecialOffer();
		mainMenuGUI.gameObject.SetActive(false);
	}
	
	public void ShowSpecialOffer()
	{
		if(specialOffer!=null) {
			return;
		}
		GameObject go=createRoot(transform,"SpecialOffer");
		addText(go.transform,"Text","Special offer: "+GameBalance.SPECIAL_OFFER_COIN_REWARD+" coins and better snake rewards");
		specialOffer=go.AddComponent<SpecialOffer>();
		SpecialOffer so=specialOffer;
		// SpecialOffer.onOk plays the tap sound itself.
		addButton(go.transform,"OK",so.onOk,false);
		addButton(go.transform,"Cancel",so.onCancel);
	}
	
	public void CloseSpecialOffer()
	{
		if(specialOffer!=null) {
			specialOffer.close();
		}
		specialOffer=null;
	}
	
	// snake selection
	public void ShowSnakeSelectionGUI()
	{
		CloseSnakeSelectionGUI();
		snakeSelectionGUI=createScreen<SnakeSelectionGUI>("SnakeSelectionGUI");
		snakeSelectionGUI.build();
		// Game fades in before it switches to the menu camera and leaves the fade-out to the screen.
		FadeOut(0.75f);
	}
	
	public void CloseSnakeSelectionGUI()
	{
		CloseSnakePurchaseGUI();
		if(snakeSelectionGUI!=null) {
			closeRoot(snakeSelectionGUI.gameObject);
		}
		snakeSelectionGUI=null;
	}
	
	public void refreshSnakeSelectionGUI()
	{
		if(snakeSelectionGUI!=null) {
			snakeSelectionGUI.refresh();
		}
	}
	
	public void ShowSnakePurchaseGUI(int snakeId)
	{
		CloseSnakePurchaseGUI();
		snakePurchaseGUI=createScreen<SnakePurchaseGUI>("SnakePurchaseGUI");
		snakePurchaseGUI.init(snakeId);
	}
	
	public void CloseSnakePurchaseGUI()
	{
		if(snakePurchaseGUI!=null) {
			snakePurchaseGUI.close();
		}
		snakePurchaseGUI=null;
	}
	
	// gambling
	public void ShowSnakeGamblingGUI()
	{
		CloseSnakeGamblingGUI();
		snakeGamblingGUI=createScreen<SnakeGamblingGUI>("SnakeGamblingGUI");
		snakeGamblingGUI.build();
		FadeOut(0.75f);
	}
	
	public void CloseSnakeGamblingGUI()
	{
		if(snakeGamblingGUI!=null) {
			closeRoot(snakeGamblingGUI.gameObject);
		}
		snakeGamblingGUI=null;
	}
	
	// settings
	public void ShowSettingsGUI()
	{
		CloseSettingsGUI();
		settingsGUI=createScreen<SettingsGUI>("SettingsGUI");
		settingsGUI.build();
	}
	
	public void CloseSettingsGUI()
	{
		if(settingsGUI!=null) {
			closeRoot(settingsGUI.gameObject);
		}
		settingsGUI=null;
	}
	
	// ingame
	public void CreateHUD()
	{
		hud.gameObject.SetActive(true);
		hud.resetHud();
	}
	
	public void DestroyHUD()
	{
		ClosePausePopup();
		hud.stopCountdown();
		hud.gameObject.SetActive(false);
	}
	
	public void ShowPausePopup()
	{
		if(pausePopup!=null) {
			return;
		}
		pausePopup=createScreen<PausePopup>("PausePopup");
		pausePopup.build();
	}
	
	public void ClosePausePopup()
	{
		if(pausePopup!=null) {
			pausePopup.close();
		}
		pausePopup=null;
	}
	
	/// <summary>
	/// needToShowAd is not used: the only ad is the banner, which Game shows and hides.
	/// </summary>
	public void CreateResults(ResultsData rData, bool needToShowAd)
	{
		CloseResults();
		resultsGUI=createScreen<ResultsGUI>("ResultsGUI");
		resultsGUI.build(rData);
	}
	
	public void CloseResults()
	{
		if(resultsGUI!=null) {
			closeRoot(resultsGUI.gameObject);
		}
		resultsGUI=null;
	}
	
	// info popup; a new one replaces the open one, so only one OK button is shown at a time
	public void CreateInfoPopup(string title, string text, bool needOkButton)
	{
		if(infoPopup!=null) {
			infoPopup.close();
		}
		infoPopup=createScreen<InfoPopup>("InfoPopup");
		infoPopup.build(title,text,needOkButton);
	}
	
	// called by Popup.close, so a closed popup is no longer returned by the properties above
	public void popupClosed(Popup popup)
	{
		if(popup==specialOffer) {
			specialOffer=null;
		}
		if(popup==snakePurchaseGUI) {
			snakePurchaseGUI=null;
		}
		if(popup==infoPopup) {
			infoPopup=null;
		}
		if(popup==pausePopup) {
			pausePopup=null;
		}
	}
}

/// <summary>
/// The full-screen fade overlay. It has no text; it only tells whether the screen is covered.
/// </summary>
public class FadeGUI : MonoBehaviour
{
	private Coroutine fadeOutRoutine;
	
	// Covers the screen again: a pending fade-out is called off.
	public void fadeIn()
	{
		if(fadeOutRoutine!=null) {
			StopCoroutine(fadeOutRoutine);
			fadeOutRoutine=null;
		}
	}
	
	// Removes the overlay after the given seconds.
	public void fadeOut(float time)
	{
		if(fadeOutRoutine!=null) {
			StopCoroutine(fadeOutRoutine);
		}
		fadeOutRoutine=StartCoroutine(_fadeOut(time));
	}
	
	private IEnumerator _fadeOut(float time)
	{
		yield return new WaitForSeconds(time);
		fadeOutRoutine=null;
		if(GUI2D.Instance!=null) {
			GUI2D.Instance.onFadeGUIDestroyed(this);
		}
		GUI2D.closeRoot(gameObject);
	}
}
