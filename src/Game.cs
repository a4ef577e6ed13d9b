/*
 * Runs the app's top-level flow from one component. Awake registers the static instance and loads
 * the additive lighting scene for the user's road theme. _onStart then initialises storage, road
 * pools, game logic, music and camera one frame apart before opening the main menu. changeState
 * closes the GUI of the state being left and starts a coroutine for the state being entered; these
 * coroutines fade, swap cameras, swap lighting scenes through changeLights, and rebuild the world
 * when the selected theme or arena differs from what RoadGenerator last built. Purchase callbacks
 * grant snakes or the special offer and save the user data.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;

public class Game : MonoBehaviour
{	
	// Spieleinstellungen und Grundvariablen
	public static Game Instance;
	/// <summary>
	/// Set in Awake; changeGameState checks it so a static call made before any Game has awoken
	/// never touches the null Instance.
	/// </summary>
	private static bool wasInited=false;
	/// <summary>
	/// Gates Log; while false, Log prints nothing.
	/// </summary>
	private bool debugMode=false;
	[HideInInspector]
	public static bool debugEasterMode=false;
	
	// Spiel-Variablen
	private eGameState actState=eGameState.Invalid;
	
	public Camera menuCamera;
	public Camera gamblingCamera;
	public Transform[] menuWorlds;
	
	/// <summary>
	/// Holds the source returned by playMenuMusic so stopMenuMusic can stop it; null until music
	/// first plays.
	/// </summary>
	private AudioSource menuMusic;
	
	public const float eMenuCamOffsetX = 400;
	/// <summary>
	/// Set to the target state when leaving Ingame, and reset to Invalid by onSceneLoaded when the
	/// scene with build index 1 loads.
	/// </summary>
	private static eGameState nextGMState=eGameState.Invalid;
	
	void Log(string msg)
	{
		if(debugMode) {
			Debug.Log("GAME - "+msg);
		}
	}
	
	void Awake()
	{
		// Assigned first so isIngame, isMenuState and changeGameState can reach this object from
		// static code.
		Game.Instance=this;
		Game.wasInited=true;
		
		// Keeps the player updating while the application is not focused.
		Application.runInBackground=true;
		
		// Szene wird dynmisch geladen (Licht)
		UnityEngine.SceneManagement.SceneManager.sceneLoaded += onSceneLoaded;
				
		gameObject.AddComponent<FPSCounter>();
		
		// set light preset
		StartCoroutine(changeLights(-1,getLightPreset(User.Instance.getRoadTheme())));
				
		Log("awaken");
	}
	
	void Start()
	{
		Log("start");
		StartCoroutine(_onStart());
	}
	
	/// <summary>
	/// Each yield return null spreads the setup over separate frames. Storage is awakened before
	/// the road pools are uploaded and Gamelogic.init runs, and the theme camera is set only after
	/// init. actState stays Invalid until the end, so isMenuState returns false during startup.
	/// </summary>
	IEnumerator _onStart()
	{
		Storage.Instance.Awaken();
		
		yield return null;
		RoadGenerator.Instance.uploadPool();
		
		yield return null;
		RoadGenerator.Instance.uploadRoadObjectPool(User.Instance.getRoadTheme());
		
		yield return null;
		Gamelogic.Instance.init();
		
		yield return null;
		playMenuMusic();
		
		Gamelogic.Instance.setActGameCamera(User.Instance.getRoadTheme());
		
		// set battery save mode
		Util.setBatterySaveMode(User.Instance.BatterySaveMode);
		
		yield return null;
		GUI2D.Instance.FadeOut(0.75f);
		
		yield return null;
		// Set directly rather than through changeState, so no close or enter logic runs for this
		// first menu.
		actState=eGameState.MainMenu;
		initMainMenu();
	}
	
	public void initMainMenu(bool needToPlayMusic=true)
	{
		GUI2D.Instance.ShowMainMenuGUI();
	}

	private static void changeToMainMenu()
	{
	}
	
		
	// static functions
	public static bool isIngame()
	{
		// Returns false when no instance exists yet.
		return Instance!=null? Instance.actState==eGameState.Ingame:false;
	}
	
	public static bool isMenuState()
	{
		return Instance!=null? Instance.actState==eGameState.MainMenu:false;
	}
	
	public static void changeGameState(eGameState prevState, eGameState state)
    {
		if(Game.wasInited) {
			Instance.changeState(prevState,state);
		} else {
			Game.changeToMainMenu();
		}
    }
		
	/// <summary>
	/// actState is set before either switch, so isIngame and isMenuState already report the target
	/// while the started coroutines run. The first switch tears down the state being left and the
	/// second sets up the new one; states missing from a switch do nothing there. Example:
	/// SnakeSelection to Ingame disables the menu camera, closes the selection GUI, stops the
	/// music, starts _changeToIngamePhase1(true) and shows the banner.
	/// </summary>
	public void changeState(eGameState prevState, eGameState state, int param=-1)
	{		
		Log("changeState: "+prevState.ToString()+"->"+state.ToString());
		actState=state;
		
		switch(prevState) {
			case eGameState.MainMenu:
				GUI2D.Instance.CloseMainMenuGUI();
				break;
			
			case eGameState.SnakeSelection:
				leaveSnakeSelectionGUI();
				GUI2D.Instance.CloseSnakeSelectionGUI();
				break;
			
			case eGameState.SnakeGambling:
				leaveSnakeGambling();
				GUI2D.Instance.CloseSnakeGamblingGUI();
				break;
			
			case eGameState.Settings:
				GUI2D.Instance.CloseSettingsGUI();
				break;
			
			case eGameState.Ingame:
				// if changeState comes from eCoreState.Ingame, the state will be time-delayed from gamelogic by returnToCore (see Gamelogic.Update)
				nextGMState=state;
				AdManager.Instance.hideBanner();
				
				playMenuMusic();
				break;
		}
		
		switch(state) {
			case eGameState.MainMenu:
				// Selection and gambling loaded lighting preset 0, so returning from them goes
				// through Phase1 to restore the theme's lights; other sources go straight to
				// Phase2.
				if(prevState==eGameState.SnakeSelection || prevState==eGameState.SnakeGambling) {
					StartCoroutine(_changeToMainMenuPhase1());
				} else {
					StartCoroutine(_changeToMainMenuPhase2());
				}
				break;
			
			case eGameState.Ingame:
				stopMenuMusic();
				// True tells phase 1 to compare the road theme and restore lights; false makes it
				// compare the selected arena instead.
				StartCoroutine(_changeToIngamePhase1((prevState==eGameState.SnakeSelection || prevState==eGameState.SnakeGambling)));
				AdManager.Instance.showBanner();
				break;
			
			case eGameState.SnakeSelection:
				StartCoroutine(enterSnakeSelection(prevState));
				break;
			
			case eGameState.SnakeGambling:
				StartCoroutine(changeToSnakeGambling(prevState));
				break;
			
			case eGameState.Settings:
				GUI2D.Instance.ShowSettingsGUI();
				break;
		}
	}
	
	/* lighting management */
	// 0 = snake
	// 1 = pblack
	// 2 = tflame
	private int getLightPreset(int theme=-1)
	{
		// Themes 0, 1, 3 and 4 give preset 1, theme 2 gives preset 2, and any other value,
		// including the default -1, gives preset 0.
		switch(theme) {
			case 0:
			case 1:
			case 3:
			case 4:
				return 1;
			
			case 2:
				return 2;
			
			default:
				return 0;
		}
	}
	
	/// <summary>
	/// Unloads the scene for prevLights and waits for the unload, then waits one frame and loads
	/// the next preset additively. Preset 0 maps to build index 4, 1 to 2 and 2 to 3. A prevLights
	/// of -1, as passed from Awake, unloads nothing, and a next preset outside 0–2 loads nothing.
	/// prevLights must match the preset currently loaded so that the right scene is removed.
	/// </summary>
	private IEnumerator changeLights(int prevLights, int nextLightPreset)
	{
		// unload prev light-scene if necessary
		switch(prevLights) {
			case 0:
				yield return UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(4);
				break;
			
			case 1:
				yield return UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(2);
				break;
			
			case 2:
				yield return UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(3);
				break;
		}
		
		yield return null;
		// set new light preset
		switch(nextLightPreset) {
			case 0:
				SceneManager.LoadScene(4,LoadSceneMode.Additive);
				break;
			
			case 1:
				SceneManager.LoadScene(2,LoadSceneMode.Additive);
				break;
						
			case 2:
				SceneManager.LoadScene(3,LoadSceneMode.Additive);
				break;
		}
	}
	
	/// <summary>
	/// Removes the handler added in Awake from the static sceneLoaded event, which otherwise keeps
	/// a reference to this instance.
	/// </summary>
	public void remSceneHandler() {
		UnityEngine.SceneManagement.SceneManager.sceneLoaded-=onSceneLoaded;
	}
	private void onSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
	{
		// Only build index 1 is handled; other loads, including the lighting scenes, are ignored.
		switch(scene.buildIndex) {
			case 1:
				nextGMState=eGameState.Invalid;
				break;
		}
	}
	
	// music
	public void stopMenuMusic()
	{
		if(menuMusic!=null) {
			menuMusic.Stop();
		}
	}
	
	public void playMenuMusic()
	{
		// Stores the returned source so stopMenuMusic can stop it.
		menuMusic=SoundManager.Instance.PlayMenuMusic(SoundManager.eSoundClip2D.fx_Music_1);
	}
		
	// Coroutines
	private IEnumerator _changeToMainMenuPhase1()
	{
		int newTheme=User.Instance.getRoadTheme();
		
		// If the theme changed during selection or gambling, the camera, lights, road pool, stored
		// road objects and world are rebuilt; otherwise only the lights are restored.
		if(newTheme!=RoadGenerator.Instance.levelTheme) {
			Gamelogic.Instance.setActGameCamera(newTheme);
			// Phase 1 is only used when returning from snake selection or gambling, which loaded
			// preset 0, so 0 is unloaded here before the theme's preset is restored.
			yield return StartCoroutine(changeLights(0,getLightPreset(newTheme)));
			RoadGenerator.Instance.uploadRoadObjectPool(newTheme);
			Storage.Instance.loadRoadObjects(newTheme);
			Gamelogic.GM().reCreateWorld();
			
			yield return null;
		} else {
			yield return StartCoroutine(changeLights(0,getLightPreset(newTheme)));
		}
		
		// Phase 2 is started as its own coroutine and is not awaited.
		StartCoroutine(_changeToMainMenuPhase2());
	}

	private IEnumerator _changeToMainMenuPhase2()
	{
		// Shows the menu a frame later, then turns the game camera back on and fades out over 0.75
		// s, which the following wait matches.
		yield return null;
		initMainMenu(false);
		yield return null;
		Gamelogic.Instance.actGameCamera.gameObject.SetActive(true);
		GUI2D.Instance.FadeOut(0.75f);
						
		yield return new WaitForSeconds(0.75f);
		yield return null;
	}

	
	private IEnumerator _changeToIngamePhase1(bool needCheckTheme)
	{
		// set right landscape
		int newTheme=User.Instance.getRoadTheme();
		// With needCheckTheme, a changed theme rebuilds the world with new lights, otherwise only
		// preset 0 is swapped back. Without it, the lights are left alone and the world is rebuilt
		// only when the selected arena differs from lastArena, behind a fade held for 0.75 s.
		if(needCheckTheme) {
			if(newTheme!=RoadGenerator.Instance.levelTheme) {
				yield return StartCoroutine(_reCreateWorld(newTheme,true));
			} else {
				// change lights if necessary
				yield return StartCoroutine(changeLights(0,getLightPreset(newTheme)));
			}
		} else {
			if(User.Instance.getLastSelectedArena()!=RoadGenerator.Instance.lastArena) {
				
				GUI2D.Instance.CreateFadeGUI(true);
				yield return new WaitForSeconds(0.75f);
				yield return StartCoroutine(_reCreateWorld(newTheme,false));
			}
		}
		
		StartCoroutine(_changeToIngamePhase2());
	}

	/// <summary>
	/// The road pool is uploaded for the theme before Storage loads road objects and the world is
	/// recreated. lastArena is recorded afterwards so the next phase 1 check treats it as current.
	/// </summary>
	private IEnumerator _reCreateWorld(int newTheme, bool needChangeLights)
	{
		Gamelogic.Instance.setActGameCamera(newTheme);
		if(needChangeLights) {
			yield return StartCoroutine(changeLights(0,getLightPreset(newTheme)));
		}
			
		RoadGenerator.Instance.uploadRoadObjectPool(newTheme);
		Storage.Instance.loadRoadObjects(newTheme);
		Gamelogic.GM().reCreateWorld();
		RoadGenerator.Instance.lastArena=User.Instance.getLastSelectedArena();
		yield return null;
	}

	/// <summary>
	/// The snake is created only after the fade wait, and before startGameMode runs.
	/// </summary>
	private IEnumerator _changeToIngamePhase2()
	{	
		Gamelogic.Instance.actGameCamera.gameObject.SetActive(true);
		GUI2D.Instance.CreateHUD();
		GUI2D.Instance.FadeOut(0.75f);
						
		yield return new WaitForSeconds(0.75f);
		yield return null;
		Gamelogic.GM().createSnake();
		Gamelogic.Instance.startGameMode();
	}
	
	// handle daily bonus
	private bool checkDailyBonus()
	{
		return false;
	}
	
	/// <summary>
	/// Coming from gambling, preset 0 is already loaded, so only the cameras swap. From other
	/// states, a fade runs first unless leaving Ingame, then the cameras swap and the theme preset
	/// is replaced by preset 0.
	/// </summary>
	private IEnumerator enterSnakeSelection(eGameState prevState)
	{	
		if(prevState==eGameState.SnakeGambling) {
			Gamelogic.Instance.actGameCamera.gameObject.SetActive(false);
			menuCamera.gameObject.SetActive(true);
		} else {
			if(prevState!=eGameState.Ingame) {
				GUI2D.Instance.CreateFadeGUI(true);
				yield return new WaitForSeconds(0.75f);
			}
			
			Gamelogic.Instance.actGameCamera.gameObject.SetActive(false);
			menuCamera.gameObject.SetActive(true);
			
			// set right landscape
			yield return StartCoroutine(changeLights(getLightPreset(User.Instance.getRoadTheme()),0));
		}
		GUI2D.Instance.ShowSnakeSelectionGUI();
	}
	
	public void leaveSnakeSelectionGUI()
	{
		menuCamera.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Only coming from Ingame is the game camera hidden and the theme lights replaced by preset 0.
	/// From other states, such as SnakeSelection, which already loaded preset 0, the gambling
	/// camera is just enabled.
	/// </summary>
	private IEnumerator changeToSnakeGambling(eGameState state)
	{
		if(state==eGameState.Ingame) {
			Gamelogic.Instance.actGameCamera.gameObject.SetActive(false);
			gamblingCamera.gameObject.SetActive(true);
			yield return StartCoroutine(changeLights(getLightPreset(User.Instance.getRoadTheme()),0));
		} else {
			gamblingCamera.gameObject.SetActive(true);
		}
		yield return null;
		GUI2D.Instance.ShowSnakeGamblingGUI();
	}
	
	public void leaveSnakeGambling()
	{
		gamblingCamera.gameObject.SetActive(false);
	}
	
	// purchase callback
	public void purchaseSucceeded(string item, bool restored)
	{
		// Restored snake purchases are granted and saved without a popup. New ones go to an open
		// SnakePurchaseGUI if there is one, or are granted directly, and then a popup names the
		// snake. An item id of -1 shows an error popup only for new purchases.
		if(Constants.isSnakeIAP(item)) {
			int snakeid=Constants.getIAPInfo(item).item;
			
			if(snakeid!=-1) {
				if(restored) {
					User.Instance.addSnake(snakeid);
					User.Instance.saveData();
				} else {
					if(GUI2D.Instance!=null && GUI2D.Instance.SnakePurchaseGUI!=null) {
						GUI2D.Instance.SnakePurchaseGUI.onPurchaseSuccessful();
					} else {
						User.Instance.addSnake(snakeid);
						User.Instance.saveData();
					}
					GUI2D.Instance.CreateInfoPopup(Localization.Instance.getText(Constants.eLocStrings.SNAKE_IAP_TITLE),String.Format(Localization.Instance.getText(Constants.eLocStrings.PURCHASE_NEW_SNAKE),GameBalance.getSnakeInfo(snakeid).name),true);
				}
			} else {
				if(!restored) {
					GUI2D.Instance.CreateInfoPopup(Localization.Instance.getText(Constants.eLocStrings.SNAKE_IAP_TITLE),Localization.Instance.getText(Constants.eLocStrings.PURCHASE_ERROR_MESSAGE),true);
				}
			}
		} else {
			// Other items are matched by product id, and unmatched ids are ignored. A restored
			// special offer activates directly; a new one shows a popup and then goes to an open
			// SpecialOffer GUI, or activates here.
			switch(item) {
				//special offer
				case "com.galnodex.special_offer_1":
					if(restored) {
						specialOfferActivated();
					} else {
						GUI2D.Instance.CreateInfoPopup(Localization.Instance.getText(Constants.eLocStrings.SNAKE_IAP_TITLE),Localization.Instance.getText(Constants.eLocStrings.PURCHASE_SPEACIAL_OFFER),true);
						if(GUI2D.Instance!=null && GUI2D.Instance.SpecialOffer!=null) {
							GUI2D.Instance.SpecialOffer.onPurchaseFinished();
						} else {
							specialOfferActivated();
						}
					}
				break;
			}
			
		}
	}
	
	/// <summary>
	/// PremiumUser is set only after the check, so a repeat call, such as a later restore, skips
	/// the coin reward and the reward-round reset.
	/// </summary>
	public void specialOfferActivated()
	{
		User.Instance.specialOfferActivated();
		
		if(!User.Instance.PremiumUser) {		// only first time divide bonus
			User.Instance.addCoin(GameBalance.SPECIAL_OFFER_COIN_REWARD);
			User.Instance.NextFixedRewardRound=User.Instance.GamblingRound;
		}
		
		User.Instance.PremiumUser=true;
		User.Instance.saveData();
	}
	
	// purchase callback
	public void purchaseSucceeded(string item)
	{
		// Treats the purchase as new, not restored.
		purchaseSucceeded(item,false);
	}
	
	// exit game
	public void exitFromGame()
	{
		Application.Quit();
	}
	
	/// <summary>
	/// Runs the login check, then stops coroutines on the GUI and game logic and stops all sound
	/// clips, each null-checked, before stopping its own coroutines.
	/// </summary>
	void OnApplicationQuit()
	{
		Log("Application ending after "+Time.time+" seconds");
		GameServicesManager.Instance.checkLogin();
		if(GUI2D.Instance!=null) {
			GUI2D.Instance.StopAllCoroutines();
		}
		if(Gamelogic.Instance!=null) {
			Gamelogic.Instance.StopAllCoroutines();
		}
		if(SoundManager.Instance!=null) {
			SoundManager.Instance.stopAllClips();
		}
		StopAllCoroutines();
	}
	
	void OnApplicationPause(bool pauseStatus) {
		GameServicesManager.Instance.checkLogin();
		// Calls the HUD's onPause only on resume (pauseStatus false) while a game is running;
		// pausing does nothing beyond the login check.
		if(!pauseStatus && Gamelogic.GM()!=null && Gamelogic.GM().isIngame()) {
			GUI2D.Hud.onPause();
		}
	}
}
