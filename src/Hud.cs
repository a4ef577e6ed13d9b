using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

/// <summary>
/// The ingame HUD. Built once by GUI2D and kept, hidden between rounds, so GameMode can update it
/// at any time. It also reads the arrow keys during play and hands them to GameMode.
/// </summary>
public class Hud : MonoBehaviour
{
	private Text scoreLbl;
	private Text comboLbl;
	private Text comboTimerLbl;
	private Text[] powerupLbls;
	private Text snakeGoodMeterLbl;
	private Text countdownLbl;
	private GameObject debugBtn;
	private Transform ingameTexts;
	
	private int combo;
	private int comboInc;
	private float snakeGoodMeterTimer;
	private Coroutine countdown;
	
	private const float SNAKE_GOOD_METER_SHOW_TIME = 2f;
	private const float INGAME_TEXT_LIFE_TIME = 1f;
	
	public void build()
	{
		scoreLbl=GUI2D.addText(transform,"Score","");
		comboLbl=GUI2D.addText(transform,"Combo","");
		comboTimerLbl=GUI2D.addText(transform,"ComboTimer","");
		powerupLbls=new Text[GameBalance.Powerups.Length];
		for(int i=0;i<powerupLbls.Length;i++) {
			powerupLbls[i]=GUI2D.addText(transform,"Powerup"+i,"");
		}
		snakeGoodMeterLbl=GUI2D.addText(transform,"SnakeGoodMeter","");
		countdownLbl=GUI2D.addText(transform,"Countdown","");
		// Only its visibility is driven by the game; a click is only logged.
		debugBtn=GUI2D.addButton(transform,"Debug",onDebug).gameObject;
		ingameTexts=GUI2D.createRoot(transform,"IngameTexts").transform;
		resetHud();
	}
	
	public void resetHud()
	{
		updateScore(0);
		combo=0;
		comboInc=0;
		refreshCombo();
		updateComboBreakTimer(0);
		for(int i=0;i<powerupLbls.Length;i++) {
			setPowerupComp(i,false,0);
		}
		snakeGoodMeterTimer=0;
		setVisible(snakeGoodMeterLbl,"");
		setVisible(countdownLbl,"");
		setDebugButtonVis(false);
		for(int i=ingameTexts.childCount-1;i>=0;i--) {
			GUI2D.closeRoot(ingameTexts.GetChild(i).gameObject);
		}
	}
	
	void Update()
	{
		if(Gamelogic.isIngameState()) {
			if(Input.GetKeyDown(KeyCode.LeftArrow)) {
				Gamelogic.GM().setButton((int)eGameModeButtons.Left,true);
			}
			if(Input.GetKeyDown(KeyCode.RightArrow)) {
				Gamelogic.GM().setButton((int)eGameModeButtons.Right,true);
			}
			if(Input.GetKeyDown(KeyCode.UpArrow)) {
				Gamelogic.GM().setButton((int)eGameModeButtons.Up,true);
			}
			if(Input.GetKeyDown(KeyCode.DownArrow)) {
				Gamelogic.GM().setButton((int)eGameModeButtons.Down,true);
			}
		}
		
		if(snakeGoodMeterTimer>0) {
			snakeGoodMeterTimer-=Time.unscaledDeltaTime;
			if(snakeGoodMeterTimer<=0) {
				setVisible(snakeGoodMeterLbl,"");
			}
		}
	}
	
	private static void setVisible(Text lbl, string txt)
	{
		lbl.text=txt;
		lbl.gameObject.SetActive(txt.Length>0);
	}
	
	// pause
	public void onPause()
	{
		if(Gamelogic.GM()!=null) {
			Gamelogic.GM().pause();
		}
		GUI2D.Instance.ShowPausePopup();
	}
	
	// The 3-2-1 before play starts; used by GameMode.delayedStart.
	public void delayedStart()
	{
		start321();
	}
	
	/// <summary>
	/// Counts 3, 2, 1 over three real seconds (slow motion does not stretch it), then lets
	/// GameMode go on. Runs on GUI2D, which is always active.
	/// </summary>
	public void start321()
	{
		stopCountdown();
		countdown=GUI2D.Instance.StartCoroutine(_count321());
	}
	
	public void stopCountdown()
	{
		if(countdown!=null) {
			GUI2D.Instance.StopCoroutine(countdown);
			countdown=null;
		}
		setVisible(countdownLbl,"");
	}
	
	private IEnumerator _count321()
	{
		for(int i=3;i>0;i--) {
			setVisible(countdownLbl,""+i);
			float t=1f;
			while(t>0) {
				yield return null;
				t-=Time.unscaledDeltaTime;
			}
		}
		setVisible(countdownLbl,"");
		countdown=null;
		if(Gamelogic.GM()!=null) {
			Gamelogic.GM().onResume();
		}
	}
	
	// score and combo
	public void updateScore(int score)
	{
		setVisible(scoreLbl,"Score: "+score);
	}
	
	public void updateCombo(int val)
	{
		combo=val;
		refreshCombo();
	}
	
	public void updateComboInc(int val)
	{
		comboInc=val;
		refreshCombo();
	}
	
	private void refreshCombo()
	{
		if(combo<=0 && comboInc<=0) {
			setVisible(comboLbl,"");
		} else {
			setVisible(comboLbl,"Combo x"+combo+"  +"+comboInc+"/"+GameBalance.COMBO_STEP);
		}
	}
	
	public void updateComboBreakTimer(float time)
	{
		if(time>0) {
			setVisible(comboTimerLbl,"Combo time "+(int)Math.Ceiling(time)+"s");
		} else {
			setVisible(comboTimerLbl,"");
		}
	}
	
	// power-up bars, e.g. "SNEK MODE 80%"; hidden while the power-up is off
	public void setPowerupComp(int idx, bool on, float progress)
	{
		if(!on) {
			setVisible(powerupLbls[idx],"");
			return;
		}
		setVisible(powerupLbls[idx],GameBalance.Powerups[idx].name+" "+Mathf.RoundToInt(Mathf.Clamp01(progress)*100)+"%");
	}
	
	// the length milestone text, shown for two seconds
	public void updateSnakeGoodMeter(string txt)
	{
		setVisible(snakeGoodMeterLbl,txt);
		snakeGoodMeterTimer=SNAKE_GOOD_METER_SHOW_TIME;
	}
	
	// a floating "+N" at a world position that rises and fades out within a second
	public void setIngameText(Vector3 pos, string txt)
	{
		Text lbl=GUI2D.addText(ingameTexts,"IngameText",txt);
		lbl.transform.position=pos;
		IngameText it=lbl.gameObject.AddComponent<IngameText>();
		it.init(lbl,INGAME_TEXT_LIFE_TIME);
	}
	
	public void setDebugButtonVis(bool visible)
	{
		debugBtn.SetActive(visible);
	}
	
	private void onDebug()
	{
		Debug.Log("HUD - debug");
	}
}

/// <summary>
/// Moves its text up and fades it out, then removes it.
/// </summary>
public class IngameText : MonoBehaviour
{
	private Text lbl;
	private float lifeTime;
	private float time;
	
	public void init(Text label, float life)
	{
		lbl=label;
		lifeTime=life;
		time=0;
	}
	
	void Update()
	{
		time+=Time.unscaledDeltaTime;
		transform.position=transform.position+Vector3.up*Time.unscaledDeltaTime;
		Color c=lbl.color;
		c.a=Mathf.Clamp01(1f-time/lifeTime);
		lbl.color=c;
		if(time>=lifeTime) {
			GUI2D.closeRoot(gameObject);
		}
	}
}
