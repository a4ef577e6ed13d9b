/*
 * The game's menu screens, each built from GUI2D helpers. build() lays out labels and buttons on
 * the screen's own transform and keeps the labels it rewrites later. Button handlers either change
 * User data, save it and refresh the labels from User.Instance, or move between screens through
 * Game.changeGameState, which takes the state being left and the one entered. ResultsGUI instead
 * closes itself through GUI2D and then hands over to Gamelogic.GM().
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

/// <summary>
/// The main menu: coins, Play, Snakes, Gamble, Settings and the special offer. Built once by GUI2D
/// and shown or hidden.
/// </summary>
public class MainMenuGUI : MonoBehaviour
{
	/// <summary>
	/// Set only in build, and refresh and hideSpecialOfferBtn dereference it, so neither may run
	/// before build.
	/// </summary>
	private GameObject specialOfferBtn;
	
	public void build()
	{
		addCoinPanel(transform);
		GUI2D.addButton(transform,"Play",onPlay);
		GUI2D.addButton(transform,"Snakes",onSnakes);
		GUI2D.addButton(transform,"Gamble",onGamble);
		GUI2D.addButton(transform,"Settings",onSettings);
		specialOfferBtn=GUI2D.addButton(transform,"Special offer",onSpecialOffer).gameObject;
	}
	
	/// <summary>
	/// A "Coins" caption and the count, kept up to date by TopInfoPanel.
	/// </summary>
	public static void addCoinPanel(Transform parent)
	{
		GameObject panel=GUI2D.createRoot(parent,"TopInfoPanel");
		GUI2D.addText(panel.transform,"Caption","Coins");
		// The count is the balance at build time; later changes reach the label through the
		// TopInfoPanel that holds it.
		Text coinLbl=GUI2D.addText(panel.transform,"Coin",""+User.Instance.Coin);
		TopInfoPanel tip=panel.AddComponent<TopInfoPanel>();
		tip.coinLbl=coinLbl;
	}
	
	// Called each time the menu is shown: the offer button stays hidden once the offer is active.
	public void refresh()
	{
		specialOfferBtn.SetActive(!User.Instance.isSpecialOfferActivated());
	}
	
	public void hideSpecialOfferBtn()
	{
		specialOfferBtn.SetActive(false);
	}
	
	private void onPlay()
	{
		Game.changeGameState(eGameState.MainMenu,eGameState.Ingame);
	}
	
	private void onSnakes()
	{
		Game.changeGameState(eGameState.MainMenu,eGameState.SnakeSelection);
	}
	
	private void onGamble()
	{
		Game.changeGameState(eGameState.MainMenu,eGameState.SnakeGambling);
	}
	
	private void onSettings()
	{
		Game.changeGameState(eGameState.MainMenu,eGameState.Settings);
	}
	
	private void onSpecialOffer()
	{
		GUI2D.Instance.ShowSpecialOffer();
	}
}

/// <summary>
/// The end of round screen. Any button closes it before GameMode takes over.
/// </summary>
public class ResultsGUI : MonoBehaviour
{
	public void build(ResultsData rData)
	{
		// Indexed as 0 pickups, 1 coins, 2 score, but shown as pickups, score, the hi score line,
		// then coins; an array with fewer than three entries makes indexing throw.
		int[] vals=rData.scoreVals;
		GUI2D.addText(transform,"Title","Game over");
		GUI2D.addText(transform,"Pickups","Pickups: "+vals[0]);
		GUI2D.addText(transform,"Score","Score: "+vals[2]);
		if(rData.wasHiScore) {
			GUI2D.addText(transform,"HiScore","New hi score!");
		}
		GUI2D.addText(transform,"Coins","Coins earned: "+vals[1]);
		GUI2D.addButton(transform,"Restart",onRestart);
		GUI2D.addButton(transform,"Menu",onMenu);
		GUI2D.addButton(transform,"Snakes",onSnakes);
		GUI2D.addButton(transform,"Gamble",onGamble);
	}
	
	private void onRestart()
	{
		GUI2D.Instance.CloseResults();
		Gamelogic.GM().restart();
	}
	
	private void onMenu()
	{
		exitTo(eGameState.MainMenu);
	}
	
	private void onSnakes()
	{
		exitTo(eGameState.SnakeSelection);
	}
	
	private void onGamble()
	{
		exitTo(eGameState.SnakeGambling);
	}
	
	/// <summary>
	/// Shared by the three menu targets; like onRestart, it closes the results before handing over,
	/// and exitToMenu takes the state as an int.
	/// </summary>
	private void exitTo(eGameState state)
	{
		GUI2D.Instance.CloseResults();
		Gamelogic.GM().exitToMenu((int)state);
	}
}

/// <summary>
/// Every snake as a button with its name, followed by its state. An owned snake is selected on
/// click, a locked one opens the purchase popup.
/// </summary>
public class SnakeSelectionGUI : MonoBehaviour
{
	private Text selectedLbl;
	/// <summary>
	/// Snake id to its state label. Ids come from each SnakeInfo's sType, so two snakes of one type
	/// share an entry and only the later row's label is updated.
	/// </summary>
	private Dictionary<int,Text> stateLbls=new Dictionary<int,Text>();
	
	public void build()
	{
		selectedLbl=GUI2D.addText(transform,"Selected","");
		SnakeInfo[] snakes=GameBalance.getSnakes();
		for(int i=0;i<snakes.Length;i++) {
			// A fresh local on each pass, so each button's lambda keeps its own id instead of the
			// loop's i.
			int sId=(int)snakes[i].sType;
			GameObject row=GUI2D.createRoot(transform,"Snake"+sId);
			GUI2D.addButton(row.transform,snakes[i].name,() => onSnake(sId));
			stateLbls[sId]=GUI2D.addText(row.transform,"State","");
		}
		GUI2D.addButton(transform,"Play",onPlay);
		GUI2D.addButton(transform,"Back",onBack);
		// Fills the labels only after every row exists, since refresh walks stateLbls.
		refresh();
	}
	
	public void refresh()
	{
		int selected=User.Instance.LastSelectedSnake;
		selectedLbl.text="Selected: "+GameBalance.getSnakeInfo(selected).name;
		foreach(KeyValuePair<int,Text> kv in stateLbls) {
			string category="  "+GameBalance.getSnakeInfo(kv.Key).sCategory;
			// Selection is checked before ownership. Example: selected 2 and owned {0, 2} gives 0
			// "owned", 2 "selected", and any other id "locked".
			if(kv.Key==selected) {
				kv.Value.text=category+", selected";
			} else if(User.Instance.hasSnake(kv.Key)) {
				kv.Value.text=category+", owned";
			} else {
				kv.Value.text=category+", locked";
			}
		}
	}
	
	private void onSnake(int sId)
	{
		if(User.Instance.hasSnake(sId)) {
			// An open purchase popup is closed before an owned snake is picked.
			GUI2D.Instance.CloseSnakePurchaseGUI();
			User.Instance.LastSelectedSnake=sId;
			User.Instance.saveData();
			refresh();
		} else {
			GUI2D.Instance.ShowSnakePurchaseGUI(sId);
		}
	}
	
	private void onPlay()
	{
		Game.changeGameState(eGameState.SnakeSelection,eGameState.Ingame);
	}
	
	private void onBack()
	{
		Game.changeGameState(eGameState.SnakeSelection,eGameState.MainMenu);
	}
}

/// <summary>
/// One spin costs GameBalance.GAMBLING_PRICE coins; SnakeGambling picks the reward.
/// </summary>
public class SnakeGamblingGUI : MonoBehaviour
{
	private Text messageLbl;
	
	public void build()
	{
		MainMenuGUI.addCoinPanel(transform);
		GUI2D.addText(transform,"Price","A spin costs "+GameBalance.GAMBLING_PRICE+" coins");
		messageLbl=GUI2D.addText(transform,"Message","");
		GUI2D.addButton(transform,"Spin",onSpin);
		GUI2D.addButton(transform,"Back",onBack);
	}
	
	private void onSpin()
	{
		// A false result is taken as too few coins: the method returns with only the message
		// changed.
		if(!User.Instance.addCoin(-GameBalance.GAMBLING_PRICE)) {
			messageLbl.text="Not enough coins: a spin costs "+GameBalance.GAMBLING_PRICE;
			return;
		}
		SnakeGamblingReward reward=SnakeGambling.gamblingSnake();
		// Added even when the snake was already owned; wasNewSnake only chooses the message.
		User.Instance.addSnake((int)reward.sType);
		User.Instance.saveData();
		string name=GameBalance.getSnakeInfo((int)reward.sType).name;
		messageLbl.text=reward.wasNewSnake? "New snake: "+name+"!":"You got "+name+" again";
	}
	
	private void onBack()
	{
		Game.changeGameState(eGameState.SnakeGambling,eGameState.MainMenu);
	}
}

/// <summary>
/// Each button changes one setting and saves it; the line above it shows the current value.
/// </summary>
public class SettingsGUI : MonoBehaviour
{
	private const float DEFAULT_VOLUME = 0.5f;
	
	private Text controlLbl;
	private Text soundLbl;
	private Text musicLbl;
	private Text graphicsLbl;
	private Text batteryLbl;
	
	public void build()
	{
		controlLbl=GUI2D.addText(transform,"ControlState","");
		GUI2D.addButton(transform,"Control",onControl);
		soundLbl=GUI2D.addText(transform,"SoundState","");
		GUI2D.addButton(transform,"Sound",onSound);
		musicLbl=GUI2D.addText(transform,"MusicState","");
		GUI2D.addButton(transform,"Music",onMusic);
		graphicsLbl=GUI2D.addText(transform,"GraphicsState","");
		GUI2D.addButton(transform,"Graphics",onGraphics);
		batteryLbl=GUI2D.addText(transform,"BatteryState","");
		GUI2D.addButton(transform,"Battery",onBattery);
		GUI2D.addButton(transform,"Back",onBack);
		refresh();
	}
	
	private void refresh()
	{
		User u=User.Instance;
		// Only 1 reads as four directions; any other stored value shows turn left/right.
		controlLbl.text="Control: "+(u.ControlMethod==1? "four directions":"turn left/right");
		soundLbl.text="Sound: "+(u.SoundEnabled? "on":"off");
		musicLbl.text="Music: "+(u.MusicEnabled? "on":"off");
		// Casting to the enum prints the member's name, or the bare number when the stored int
		// matches no member.
		graphicsLbl.text="Graphics: "+(Constants.eGraphicsQuality)u.GraphicsQuality;
		batteryLbl.text="Battery save: "+(u.BatterySaveMode? "on":"off");
	}
	
	/// <summary>
	/// Every handler ends here, so each change is saved before the labels are rebuilt from User.
	/// </summary>
	private void save()
	{
		User.Instance.saveData();
		refresh();
	}
	
	// 0 turns the snake left and right of its heading, 1 steers it in the four screen directions
	private void onControl()
	{
		User.Instance.ControlMethod=User.Instance.ControlMethod==1? 0:1;
		save();
	}
	
	private void onSound()
	{
		// The toggle works through the volume: 0 while sound is on, otherwise DEFAULT_VOLUME. A
		// volume set elsewhere comes back as 0.5, not as its old value.
		User.Instance.SoundVolume=User.Instance.SoundEnabled? 0:DEFAULT_VOLUME;
		save();
	}
	
	private void onMusic()
	{
		if(User.Instance.MusicEnabled) {
			User.Instance.MusicVolume=0;
			// The menu music reacts at once, not only on the next screen change.
			Game.Instance.stopMenuMusic();
		} else {
			User.Instance.MusicVolume=DEFAULT_VOLUME;
			Game.Instance.playMenuMusic();
		}
		save();
	}
	
	// steps to the next quality level, wrapping round
	private void onGraphics()
	{
		Array values=Enum.GetValues(typeof(Constants.eGraphicsQuality));
		// Stays 0 when the stored quality matches no enum value, so the first level is used.
		// Example with values 0, 1, 2: stored 1 gives idx 2, and stored 2 wraps to 0.
		int idx=0;
		for(int i=0;i<values.Length;i++) {
			if(Convert.ToInt32(values.GetValue(i))==User.Instance.GraphicsQuality) {
				idx=(i+1)%values.Length;
				break;
			}
		}
		Constants.eGraphicsQuality q=(Constants.eGraphicsQuality)values.GetValue(idx);
		User.Instance.GraphicsQuality=(int)q;
		// Applied to QualitySettings at once as well as stored.
		Util.setGraphicsQuality(q);
		save();
	}
	
	private void onBattery()
	{
		User.Instance.BatterySaveMode=!User.Instance.BatterySaveMode;
		// Takes effect at once: the frame rate is capped at 30 while on, 60 while off.
		Util.setBatterySaveMode(User.Instance.BatterySaveMode);
		save();
	}
	
	private void onBack()
	{
		Game.changeGameState(eGameState.Settings,eGameState.MainMenu);
	}
}
