/*
 * Runs one round of a grid-stepping snake game: it builds the snake, advances it one unit per step
 * along a 20×20 field, turns buffered button or swipe input into turns, and moves the camera after
 * the head. Each frame, update runs input, movement, powerups, spawning, combo decay, skid marks,
 * ambient sound and music, in that order. Collisions come in through OnTriggerEnter and can end
 * the round, trigger an extra life, or cut the snake. The game-mode state gates every per-frame
 * entry point. The flow runs init, createSnake, start, ingame frames, gameOver, then results, with
 * restart rebuilding the world through coroutines run on the Gamelogic object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameMode {

    /// <summary>
    /// Static, so it keeps adding up across rounds; start resets only the per-round
    /// ingameTimeElapsed.
    /// </summary>
    public static float ingameGlobalTimeElapsed = 0;

	public enum eGameModeState {
		Invalid = -1,
		Prepare,
		Ingame,
		Pause, 
		Restarting,		
		EndGame
	}; 

	/// <summary>
	/// update, LateUpdate, fixedUpdate and OnTriggerEnter do nothing unless this is Ingame, so
	/// Pause, Restarting and EndGame freeze the round.
	/// </summary>
	public eGameModeState gmState = eGameModeState.Invalid;

    protected Gamelogic gamelogic;

    protected bool debugMode;

    public eGameModes ID;

    /// <summary>
    /// Counts completed one-unit head steps; updateNormalSnakeMode adds 1 each time a step's
    /// interpolation finishes.
    /// </summary>
    protected int distTaken;
    protected float scoreTaken;

	/// <summary>
	/// Score multiplier is comboLevel × 5 when the level is above zero; comboVal builds toward the
	/// next level in units of 5.
	/// </summary>
	protected int comboLevel;
	protected int comboVal;
	protected float comboTimer;

    protected int collectedCoins;
    protected int pickups;

	protected float ingameTimeElapsed;

	private float startZ;
	protected bool afterGhostMode;
    /// <summary>
    /// Length used for rewards, speed tiers and music choice. It grows on every feed even when no
    /// segment is added, so it can exceed snake.Count.
    /// </summary>
    private int snakeVirtualLen = 0;

	/// <summary>
	/// Only the first non-zero value is kept, until init clears it back to 0.
	/// </summary>
	private float tutorialNextObsZ;

	private RoadObject butterfly = null;
	int _butterflyTaken = 0;
	int _butterFlyGenerated = 0;

	private AudioSource musicSrc;

	public RoadObject ButterFly {
		get {
			return this.butterfly;
		}
		set {
			this.butterfly = value;
		}
	}

	public void butterFlyGenerated () {
		_butterFlyGenerated ++;
	}

	/// <summary>
	/// At most one butterfly per round: init pre-sets the counter to 1 when tutorial 1 is not
	/// completed, which blocks butterflies for that round.
	/// </summary>
	public bool CanGenerateButterFly {
		get {
			return this._butterFlyGenerated == 0;
		}
	}

	/// <summary>
	/// Duration in seconds of one head step; the setter also copies it to maxMoveTime so the camera
	/// lerp uses the new duration at once.
	/// </summary>
	protected float moveBasicTimeStamp = GameBalance.eBasicMoveTimeStamp;
	public float MoveBasicTimeStamp {
		get {
			return this.moveBasicTimeStamp;
		}
		set {
			this.moveBasicTimeStamp = value;
			this.maxMoveTime = this.moveBasicTimeStamp;
		}
	}

	public void incPickups() {
		pickups ++;
	}

	public GameMode () {
		gamelogic = Gamelogic.Instance;
		this.gmState = eGameModeState.Invalid;
	}

	/// <summary>
	/// Puts the mode in Prepare and clears every per-round value that movement, input, combo and
	/// spawning read. onRestart calls it before createSnake and start, so the snake list is empty
	/// when createSnake fills it again.
	/// </summary>
	public virtual void init() {	
		this.gmState = eGameModeState.Prepare;
		this._butterFlyGenerated = User.Instance.isTutorialCompleted (1) ? 0 : 1;
		initWorld();

		// The snake starts heading +z: index 0 is the x step, index 1 the z step.
		moveDir = new int[] {0, 1};
		nextMoveDir = new int[] {0, 1};

		for (int i = 0; i < buttons.Length; i++) {
			buttons[i] = false;
		}

		clearCommands();

		snakeSpeed = 1.0f;
		moveTime = 0;
		camMoveTime = 0;

		this.lastCamBackwardZ = 0;
		this.wasBackwardCamStop = false;

		comboLevel = 0;
		comboVal = 0;
		comboTimer = 0;

		snake.Clear ();
		this.LastPlayerPos = Gamelogic.ePlayerStartPos;
		this.startZ = 0;
		this.lastZ = 0;
		this.nextRotY = 0;
		this.actRotY = 0;
		this.lastPressed = 0;
		this.directMovements = 0;
		this.pickups = 0;
		this._butterflyTaken = 0;

		this.tutorialNextObsZ = 0;

		this.afterGhostMode = false;

		// Butterflies cannot appear in the first 10 seconds; updateObjectSpawn counts this down.
		this.butterFlyStartTimer = 10f;

		setFrogSpawnTimer ();
		setSlowMoSpawnTimer ();

		initPowerups ();
	}

	/// <summary>
	/// Keeps the first z passed in after init, ignoring later calls until init sets it back to 0.
	/// </summary>
	public void setTutorialNextObsZ (float z) {
		if (tutorialNextObsZ == 0)
			tutorialNextObsZ = z;
	}

	protected Vector3 lastPlayerPos = new Vector3(0,0,0);
	public Vector3 LastPlayerPos {
		get {
			return this.lastPlayerPos;
		}
		set {
			this.lastPlayerPos = value;
		}
	}

	protected void initWorld() {
        RoadGenerator.Instance.updateRoads(0);
	}

	/// <summary>
	/// Switches to Ingame and resets the score, coins, music and fruits, and the first move target.
	/// It needs createSnake to have run, because setNextMoveTarget reads snake[0].
	/// </summary>
	public virtual void start() {
		this.gmState = eGameModeState.Ingame;
		User.Instance.addStat((int)Constants.eUserStats.PlayCount, 1);

		distTaken = 0;
		scoreTaken = 0;

		this.LastPlayerPos = Gamelogic.ePlayerStartPos; 

		ingameTimeElapsed = 0;

        SoundManager.Instance.resetParallelMusic();
		// Clearing the last index and clip makes playNextMusic treat the round as having no music,
		// so the call below always starts a track.
		lastPlayedMusicIdx = -1;
        lastPlayedClip = null;

		collectedCoins = 0;
		coinTimer = 0;
		coinCollectToShow = 0;

        for(int i=0;i<powerupGuiState.Length; i++)
            powerupGuiState[i] = -1;

		// Every fruit slot is marked empty with row -1 before spawnFruit(-1) fills slot 0 near the
		// head and slots 1 to 4 anywhere.
		for (int i=0;i<eMaxFruitsAtTheSameTime;i++)
			fruits[i] = new FruitData (-1, -1);
		spawnFruit (-1);

		skidmarks.Clear();

		playNextMusic ();

		// When sound is off, the butterfly's own AudioSource is stopped, because that source is
		// not played through SoundManager.
		if (ButterFly != null) {
			if (!User.Instance.SoundEnabled) {
				AudioSource audio = ButterFly.GetComponent<AudioSource>();		
				if (audio != null) {
					audio.Stop();
				}
			}
		}

        // moveTime is 0 here, so this picks the first one-unit target and starts the first step.
        this.setNextMoveTarget();
	}

	public void delayedStart() {
		GUI2D.Hud.delayedStart ();
	}

	/// <summary>
	/// Runs once per frame while Ingame. The head position is sampled first so the boundary check,
	/// spawning and combo text all use this frame's position.
	/// </summary>
	public void update() {
		// Gamemode loop
		if( this.isIngame() == false ) 
			return;		

		if (Input.GetKeyUp(KeyCode.Escape)) {
			GUI2D.Hud.onPause();
			return;
		}

		// lastZ keeps the largest z the head has reached; canGeneratePowerup compares it against a
		// distance limit.
		if (snake.Count > 0) {
			LastPlayerPos = snake[0].transform.position;
			if (lastZ < LastPlayerPos.z) {
				lastZ = LastPlayerPos.z;
			}
		}

		// This safety net repeats the boundary test on the head position at frame start. It ends
		// the round before input or movement can run outside the 20-unit field, unless the
		// steer-back of an extra life or of invulnerability (the counts setDirectMovements sets)
		// is under way; the 999 of direct control does not hold it off.
		if ((directMovements == 0 || directMovements > 10) && (LastPlayerPos.z < 0.3f || LastPlayerPos.z > 19.7f || LastPlayerPos.x < 0.3f || LastPlayerPos.x > 19.7f)) {
			gameOver (eGameOverCause.LeaveGameArea);
			return;
		}

		// Input must run before movement: commands queued here are read by setNextMoveTarget when
		// a step ends in the same frame.
		updateInput ();
		updateSnakeMoving ();
        updatePowerups ();        
		updateObjectSpawn ();
		updateCombo ();
		updateSkidMarks ();
		updateAmbientSFX ();

        playNextMusic ();
	}	

	/// <summary>
	/// Moves the camera toward a point offset from the head's current target, over one step
	/// duration. The target is chosen only at the start of each camera step, when camMoveTime is 0.
	/// </summary>
	public void LateUpdate() {
		if( this.isIngame() == false ) 
			return;			

		if (camMoveTime == 0) {
			this.prevCamPos = gamelogic.CameraPos;

            // The x target is clamped to 2..19 and z to 0..14 so the camera stays over the field;
            // for example a head target of x 1 with offset 0 still gives camera x 2.
            float nextCamPosX = Mathf.Clamp(this.snake [0].moveTarget.x - gamelogic.camOffSetZ.x, 2, 19);
            float nextCamPosZ = Mathf.Clamp(this.snake [0].moveTarget.z - gamelogic.camOffSetZ.y, 0, 14);

            this.nextCamPos = new Vector3 (nextCamPosX, this.prevCamPos.y, nextCamPosZ);
		}
		// Camera time uses Time.deltaTime without snakeSpeed, so it matches the snake only while
		// snakeSpeed is 1.
		camMoveTime += Time.deltaTime;
		// The camera only lerps while the snake has a direction; the fraction is camMoveTime over
		// maxMoveTime, clamped at 1.
		if (this.moveDir [1] != 0 || this.moveDir [0] != 0) {
			if (camMoveTime > this.maxMoveTime) {
				camMoveTime = this.maxMoveTime;
			}
			Vector3 partCamPos = Vector3.Lerp (this.prevCamPos, this.nextCamPos, camMoveTime / this.maxMoveTime);
			gamelogic.CameraPos = partCamPos;
		}
		// Reaching the full duration sets the timer back to 0 so the next LateUpdate picks a new
		// target from the head's newer moveTarget.
		if (camMoveTime >= this.maxMoveTime) {
			camMoveTime = 0;
		}
	}
	#region POWERUP & SPAWN (FROG, FRUIT)
	/// <summary>
	/// Half-width, in pattern cells, of the square around the head in which fruit and frogs may
	/// spawn.
	/// </summary>
	private const int eMaxSpawnRangeFromSnakeHead = 4;
	private const int eMaxButterFlySpawnRangeFromSnakeHead = 6;
	private const int eMaxFruitsAtTheSameTime = 5;

	private float frogSpawnTimer;
	private float slowMoSpawnTimer;

	/// <summary>
	/// Spawns fruit for a slot. Slot 0 is placed near the head and slots above 0 are placed after a
	/// delay with no range; -1 fills all five slots, slot 0 near the head and 1 to 4 at once. With
	/// no current road pattern nothing spawns.
	/// </summary>
	private void spawnFruit(int slot = -1) {
		int [] tmp = null;
		RoadPattern ap = RoadGenerator.Instance.ActualRoad != null ? RoadGenerator.Instance.ActualRoad.RoadPattern : null;
		if (ap == null) {
			return;
		} 

		if (slot == -1 || slot == 0) {
			Vector3 pplp = ap.transform.InverseTransformPoint (LastPlayerPos);
			int[] currentCell = ap.getCells (pplp);
			// Spawn box is {cell0 - 4, cell1 - 4, cell0 + 4, cell1 + 4}, clamped to the pattern's
			// bounds; for a head in cell (2, 10) it becomes {0, 6, 6, 14} when the pattern is
			// large enough. Random.Range(0, 3) picks one of the three fruit types that follow
			// Fruit_Apple.
			tmp = new int[] {  Mathf.Max( currentCell [0] - eMaxSpawnRangeFromSnakeHead, 0 ), Mathf.Max( currentCell [1] - eMaxSpawnRangeFromSnakeHead, 0), Mathf.Min( currentCell [0] + eMaxSpawnRangeFromSnakeHead,  GameBalance.PATTERN_SIZE[0]- 1 ), Mathf.Min( currentCell [1] + eMaxSpawnRangeFromSnakeHead,  GameBalance.PATTERN_SIZE[1]- 1 )};
			RoadGenerator.Instance.spawnRoadObject( eRoadObjectType.Fruit_Apple + UnityEngine.Random.Range(0, 3), tmp, 0 );
		}
        // Slots 1 to 4 get no range array, so their placement is left to spawnRoadObject.
        if (slot == -1) {
			for (int i=1;i<eMaxFruitsAtTheSameTime;i++) 
				RoadGenerator.Instance.spawnRoadObject( eRoadObjectType.Fruit_Apple + UnityEngine.Random.Range(0, 3), null, i );
		} 

		if (slot > 0) {
			// there we need to delay because early creation.
			gamelogic.StartCoroutine ( _delayedFruitSpawn (slot) );
		}
	}

	/// <summary>
	/// Waits 0.4 seconds of scaled time and spawns only if the round is still Ingame, so a fruit
	/// eaten just before game over is not replaced.
	/// </summary>
	private IEnumerator _delayedFruitSpawn(int slot) {
		yield return new WaitForSeconds (0.4f);
		if (isIngame ())
			RoadGenerator.Instance.spawnRoadObject( eRoadObjectType.Fruit_Apple + UnityEngine.Random.Range(0, 3), null, slot );
	}

	/// <summary>
	/// Records the cell where a fruit landed in a slot, which isInFruitsRange then keeps other
	/// spawns away from.
	/// </summary>
	public void setFruitData( int fSlot, int r, int c ) {
		fruits [fSlot].row = r;
		fruits [fSlot].col = c;
	}

	/// <summary>
	/// A cell is reserved if it is within 1 row and 1 column of any placed fruit. Slots with row -1
	/// are empty and are skipped.
	/// </summary>
	public bool isInFruitsRange( int r, int c) {
		for (int i=0;i<fruits.Length;i++) {
			if (fruits [i].row == -1)
				continue;

			if (Mathf.Abs (fruits [i].row - r) <= 1 && Mathf.Abs (fruits [i].col - c) <= 1) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Both timers draw their next delay from GameBalance each time they are reset.
	/// </summary>
	private void setFrogSpawnTimer() {
		frogSpawnTimer =  GameBalance.getFrogSPawnTime();
	}

	private void setSlowMoSpawnTimer() {
		slowMoSpawnTimer =  GameBalance.getSlowMoSpawnTime();
	}

	/// <summary>
	/// Counts the frog, slow-motion and butterfly timers down by scaled time, so slow motion also
	/// slows spawning.
	/// </summary>
	private void updateObjectSpawn() {
		frogSpawnTimer -= Time.deltaTime;
		slowMoSpawnTimer -= Time.deltaTime;

		butterFlyStartTimer -= Time.deltaTime;

        // The frog timer is reset even when there is no road pattern, so a missed frog waits a
        // full new interval.
        if (frogSpawnTimer <= 0) {
			setFrogSpawnTimer();
			int [] tmp = null;
			RoadPattern ap = RoadGenerator.Instance.ActualRoad != null ? RoadGenerator.Instance.ActualRoad.RoadPattern : null;
			if (ap != null) {
				Vector3 pplp = ap.transform.InverseTransformPoint (LastPlayerPos);
				int[] currentCell = ap.getCells (pplp);
				tmp = new int[] {  Mathf.Max( currentCell [0] - eMaxSpawnRangeFromSnakeHead, 0 ), Mathf.Max( currentCell [1] - eMaxSpawnRangeFromSnakeHead, 0), Mathf.Min( currentCell [0] + eMaxSpawnRangeFromSnakeHead,  GameBalance.PATTERN_SIZE[0]- 1 ), Mathf.Min( currentCell [1] + eMaxSpawnRangeFromSnakeHead,  GameBalance.PATTERN_SIZE[1]- 1 )};
				RoadGenerator.Instance.spawnRoadObject( eRoadObjectType.FrogAsia, tmp );
			}

        } 

		// butterfly
		bool needButterFlySpawn = this.butterFlyStartTimer <= 0  && UnityEngine.Random.Range(0, 100) < GameBalance.BUTTERFLY_CHANCE && User.Instance.canSeeButterFly () &&  CanGenerateButterFly;
		// A butterfly needs the start delay to be over, a per-frame random roll below
		// BUTTERFLY_CHANCE out of 100, the user's own permission check and no butterfly yet this
		// round. Its spawn box uses a half-width of 6 cells instead of 4.
		if (needButterFlySpawn) {
			int [] tmp = null;
			RoadPattern ap = RoadGenerator.Instance.ActualRoad != null ? RoadGenerator.Instance.ActualRoad.RoadPattern : null;
			if (ap != null) {
				Vector3 pplp = ap.transform.InverseTransformPoint (LastPlayerPos);
				int[] currentCell = ap.getCells (pplp);
				tmp = new int[] {  Mathf.Max( currentCell [0] - eMaxButterFlySpawnRangeFromSnakeHead, 0 ), Mathf.Max( currentCell [1] - eMaxButterFlySpawnRangeFromSnakeHead, 0), Mathf.Min( currentCell [0] + eMaxButterFlySpawnRangeFromSnakeHead,  GameBalance.PATTERN_SIZE[0]- 1 ), Mathf.Min( currentCell [1] + eMaxButterFlySpawnRangeFromSnakeHead,  GameBalance.PATTERN_SIZE[1]- 1 )};
				RoadGenerator.Instance.spawnRoadObject( eRoadObjectType.ButterFly, tmp );
			}

			// The user's butterfly timer and this round's counter are updated even if no pattern
			// existed to spawn into.
			User.Instance.resetLastButterFlyTimer ();
			if( Gamelogic.GM() != null)
				Gamelogic.GM ().butterFlyGenerated ();
		} 

		// The powerup spawner is placed with no range array.
		if (slowMoSpawnTimer <= 0) {
			setSlowMoSpawnTimer ();
			RoadGenerator.Instance.spawnRoadObject( eRoadObjectType.PowerupSpawner, null );
		} 
	}
	#endregion
	#region CONTROL

	/// <summary>
	/// Per-frame button flags set from outside through setButton: 0 Left, 1 Right, 2 Up, 3 Down.
	/// updateUserControl reads and clears them every frame.
	/// </summary>
	private bool[] buttons = new bool[5];
	/// <summary>
	/// Queue of at most two turn commands, consumed one per step by setNextMoveTarget starting at
	/// actCommand.
	/// </summary>
	private List<eGameModeButtons> commands = new List<eGameModeButtons>();
	/// <summary>
	/// Two button indices pressed automatically during the steer-back set up by setDirectMovements:
	/// index 0 while directMovements is 3, index 1 while it is 2.
	/// </summary>
	private int[] controlBuffer = new int[] {1,1};
	private int actCommand = -1;
	private FruitData[] fruits = new FruitData[eMaxFruitsAtTheSameTime];
    private float butterFlyStartTimer = 10; 
	/// <summary>
	/// 0 means the player steers. 1 to 3 is an automatic steer-back that setNextMoveTarget counts
	/// down one per step. Values above 10 come from directMovementOn and block player input.
	/// </summary>
	private int directMovements;
	/// <summary>
	/// Side of the last turn: -1 for a turn to the snake's left, 1 for its right. It picks the skid
	/// mark and the side the neck is nudged toward.
	/// </summary>
	private int lastPressed;

	public void setButton(int idx, bool on) {
		buttons[idx] = on;
	}

	/// <summary>
	/// While a steer-back or direct control is active, the player's buttons are ignored.
	/// </summary>
	private void updateInput() {
		if (directMovements > 0) {
			updateDirectMovements();
		} else {
			updateUserControl();
		}
	}

	/// <summary>
	/// Turns every pressed button into a command and then clears them all, so a button held for one
	/// frame gives one command at most.
	/// </summary>
	private void updateUserControl() {
		if (buttons[0] == true) { this.addCommand(eGameModeButtons.Left); }
		if (buttons[1] == true) { this.addCommand(eGameModeButtons.Right); }
		if (buttons[2] == true) { this.addCommand(eGameModeButtons.Up); }
		if (buttons[3] == true) { this.addCommand(eGameModeButtons.Down); }
		for (int i = 0; i < buttons.Length;i++) { buttons[i] = false; }
	}

	/// <summary>
	/// Presses past the two-command buffer are dropped.
	/// </summary>
	private void addCommand(eGameModeButtons egmb) {
		if (commands.Count < 2) {
			commands.Add(egmb);
		}
	}

	/// <summary>
	/// Clears player input and the queue each frame, then presses the scripted button for the
	/// current count. The queue keeps being refilled until a step ends and setNextMoveTarget reads
	/// it.
	/// </summary>
	private void updateDirectMovements() {		
		for (int i = 0; i < buttons.Length;i++) { buttons[i] = false; }
		this.clearCommands ();
		if (directMovements > 10) {
			return;
		}
		if (directMovements > 1) {
			// 3 - directMovements maps a count of 3 to controlBuffer[0] and 2 to controlBuffer[1];
			// at 1 nothing is pressed and the snake goes straight.
			buttons [controlBuffer[3 - directMovements]] = true;
		}
		updateUserControl();
	}

	/// <summary>
	/// 999 is above the limit of 10 checked in updateDirectMovements, so input is blocked until
	/// directMovementOff, even as setNextMoveTarget counts it down.
	/// </summary>
	public void directMovementOn() {
		this.directMovements = 999;
	}

	public void directMovementOff() {
		this.directMovements = 0;
	}
	#endregion

	#region SNAKE
	/// <summary>
	/// Element 0 is the head; each element's snakeElemIdx is its 1-based position at the time it
	/// was added.
	/// </summary>
	public List<SnakeElem> snake = new List<SnakeElem>();
	/// <summary>
	/// Current step direction as {x, z} in whole units; nextMoveDir holds the direction chosen by
	/// the latest turn, applied at the next step.
	/// </summary>
	private int[] moveDir = new int[] {0, 1};
	private int[] nextMoveDir = new int[] {0, 1};

	private float snakeSpeed = 1.0f;
	private const float	eSnakeSpeedModifier = 1.025f;
	private const float offSetX = 1.0f;
	private const int fruitVal = 10;

	/// <summary>
	/// Seconds into the current step, scaled by snakeSpeed; reaching maxMoveTime completes the
	/// step.
	/// </summary>
	private float moveTime;

	private float waitingTime;
	/// <summary>
	/// Position and yaw that the last segment is leaving, saved in setNextMoveTarget; a new segment
	/// from feeding starts there.
	/// </summary>
	private Vector3 snakeTailPos;
	private float snakeTailRotY;
	public static int snakeIdx = 0;

	private bool changeMoveTarget;

	/// <summary>
	/// Builds a four-element snake in a line going back along -z from LastPlayerPos: head, body,
	/// body, then tail, or all body visuals when the head has noTail. Elements are hidden until
	/// playStartAnim shows them.
	/// </summary>
	public void createSnake() {
		int colorIdx = User.Instance.LastSelectedSnake - 1;
		int visualIdx = 0;
		for (int i=0;i<4;i++) {
			GameObject tmp = null;
			if (i == 0) {
				visualIdx = 0;
			} else {
				if (this.snake [0].noTail) {
					visualIdx = 1;
				} else {
					if (i < 3) {
						visualIdx = 1;
					} else {
						visualIdx = 2;
					}
				}
			}
			// Prefabs are chosen by the selected snake (1-based, so 1 is subtracted) and by the
			// visual index above.
			tmp = (UnityEngine.GameObject)GameObject.Instantiate( Storage.Instance.snakeElems[colorIdx][visualIdx] );
			tmp.transform.parent = gamelogic.gameWorld;
			Vector3 v = new Vector3(LastPlayerPos.x, LastPlayerPos.y, LastPlayerPos.z - i);
			tmp.transform.position = v;

			// The head goes on the player layer and element 1 on Default, so only elements from
			// index 2 on carry the SnakeElem layer that the head's trigger treats as a self-crash.
			if (i == 0) {
				tmp.layer = (int)eLayerMask.LM_Player;
			} else if (i == 1) {
				tmp.layer = (int)Constants.eLayers.Default;
			} else {
				tmp.layer = (int)Constants.eLayers.SnakeElem;
			}

			SnakeElem cse = tmp.GetComponent<SnakeElem>();
			snake.Add( cse );
			cse.snakeElemIdx = snake.Count;
			cse.setVisual();
			cse.setVisibility(false);

		}

		// The length counter starts from the snake's actual length, 4.
		snakeVirtualLen = snake.Count;

		gamelogic.StartCoroutine (playStartAnim ());
	}

	#region ANIMATION
	/// <summary>
	/// Shows the elements head first, 0.075 seconds apart, so a four-element snake appears over
	/// about 0.3 seconds.
	/// </summary>
	IEnumerator playStartAnim() {
		for (int i= 0;i<snake.Count;i++) {
			snake [i].setVisibility (true);
			snake [i].playStartAnim ();
			yield return new WaitForSeconds (0.075f);
		}
	}
	#endregion

	#region MOVE
	private void updateSnakeMoving() {
		int sCount = snake.Count;

		if (sCount == 0) {
			return;
		}

		// normal snake mode
		updateNormalSnakeMode ();
	}

	/// <summary>
	/// Moves every element a fraction moveTime / maxMoveTime of the way from its origiPos to its
	/// moveTarget. When the step completes it picks new targets for all elements.
	/// </summary>
	private void updateNormalSnakeMode() {
		int sCount = snake.Count;

		// maxMoveTime is read again from MoveBasicTimeStamp each frame, so a speed change from
		// feeding applies within the current step.
		moveTime += Time.deltaTime * snakeSpeed;
		maxMoveTime = MoveBasicTimeStamp;

		// Clamping makes the last frame of a step land exactly on the target; the Approximately
		// test catches float drift just under it.
		if (moveTime > maxMoveTime || Mathf.Approximately(moveTime, maxMoveTime)) {
			moveTime = maxMoveTime;
		}

		Vector3 oldPos = snake[0].origiPos;

        Vector3 partPos 
            = Vector3.Lerp (oldPos, snake [0].moveTarget, moveTime / maxMoveTime);
        snake[0].transform.position = partPos;

        // Yaw is only interpolated while the head is not already at actRotY, using the yaw it had
        // at the start of the step.
        float partRotY = this.actRotY;
        if (snake [0].transform.eulerAngles.y != this.actRotY) {
            partRotY = Mathf.LerpAngle (snake [0].rotPrevY, this.actRotY, moveTime / maxMoveTime);
            snake [0].transform.eulerAngles = new Vector3 (0, partRotY, 0);
		} 

        // update pattern
        RoadPattern ap = RoadGenerator.Instance.ActualRoad != null ? RoadGenerator.Instance.ActualRoad.RoadPattern : null;
        // The pattern cells for the cell being left (0) and the cell being entered (1) are updated
        // for the head here and for each body element in the loop below.
        if (ap != null) {
            ap.updateCell(ap.transform.InverseTransformPoint(snake[0].origiPos), 0);
            ap.updateCell(ap.transform.InverseTransformPoint(snake[0].moveTarget), 1);
        }

        // The field edge is 0.3 to 19.7 on both axes. Only when no steer-back is running, an extra
        // life is spent first, invulnerability starts a steer-back, and otherwise the round ends.
        if (partPos.x < 0.3f || partPos.x > 19.7f || partPos.z < 0.3f || partPos.z > 19.7f) {
			if (this.directMovements == 0) {
				if (isPowerupActive (ePowerup.ExtraLife)) {
					useExtraLife (true);
				} else if (isPowerupActive (ePowerup.Invulnerablity)) {
					setDirectMovements();
				} else {
					gameOver (eGameOverCause.LeaveGameArea);	
                    return;
                }
			}
        }

        for (int i=1;i<sCount;i++) {
            partPos = Vector3.Lerp (snake [i].origiPos, snake [i].moveTarget, moveTime / maxMoveTime);
			// Odd-indexed body elements sit at y 0.025 and even ones at the start height,
			// alternating so overlapping neighbours do not share a height.
			partPos.y = (i%2 == 1) ? 0.025f : Gamelogic.ePlayerStartPos.y;

            if (ap != null) {
                ap.updateCell(ap.transform.InverseTransformPoint(snake[i].origiPos), 0);
                ap.updateCell(ap.transform.InverseTransformPoint(snake[i].moveTarget), 1);
            }

            snake [i].transform.position = partPos;
			if (snake [i].transform.eulerAngles.y != snake [i].rotNextY) {
				partRotY = Mathf.LerpAngle (snake [i].rotPrevY, snake [i].rotNextY, moveTime / maxMoveTime);
				snake [i].transform.eulerAngles = new Vector3 (0, partRotY, 0);
			}
		}

		// A finished step sets moveTime to 0, which the check below uses to choose the next
		// targets in the same frame.
		if (moveTime > maxMoveTime || Mathf.Approximately(moveTime, maxMoveTime)) {
			moveTime = 0;

			// Track distance		
			distTaken++;
			waitingTime = 0;
		}		

		if (moveTime == 0) {
			setNextMoveTarget ();
		}
	}

    /// <summary>
    /// Resetting actCommand together with the list keeps the index pointing at the first entry of
    /// an empty buffer.
    /// </summary>
    private void clearCommands() {
		this.commands.Clear();
		actCommand = 0;
	}

	private List<SkidMark> skidmarks = new List<SkidMark>();
	private float maxMoveTime = GameBalance.eBasicMoveTimeStamp;

	/// <summary>
	/// Runs only at a step boundary. It applies at most one queued turn, sets the head's next
	/// one-unit target, drops a skid mark, and passes each body element the position and yaw of the
	/// one ahead of it.
	/// </summary>
	private void setNextMoveTarget() {
		if(moveTime == 0) {
            int sCount = snake.Count;
			// One command is consumed per step; after the second the buffer is cleared, so two
			// quick presses give two turns on consecutive steps.
			if (commands.Count > actCommand) {
				eGameModeButtons currButton = this.commands[actCommand];			
				switch (currButton) {		
				case eGameModeButtons.Left:
					handleLeftButton();
					break;
				case eGameModeButtons.Right:	
					handleRightButton();     
					break;
				case eGameModeButtons.Down:
					handleDownButton();
					break;
				case eGameModeButtons.Up:
					handleUpButton();
					break;
				}
				actCommand++;
				if ( actCommand == 2 ) {
					this.clearCommands();
				}
			}

            // Copy of the old direction, used below to tell whether this step turns and which way
            // the neck is nudged.
            int[] lastMoveDir = new int[]{moveDir[0], moveDir[1]};

            moveDir[0] = nextMoveDir[0];
			moveDir[1] = nextMoveDir[1];

			// The head target is exactly one unit (offSetX) from where it stands along the new
			// direction; origiPos is set to the same point it is leaving.
			snake [0].moveTarget = 
				  snake [0].transform.position 
				+ new Vector3 (this.moveDir [0], 0, this.moveDir [1]) * offSetX;
			snake [0].origiPos = snake [0].transform.position;
			snake [0].rotNextY = nextRotY;
            snake [0].rotPrevY = snake [0].transform.eulerAngles.y;

			this.actRotY = this.nextRotY;

            if (snake[0].skidmark.Count > 0) {
                bool changed = (lastMoveDir[0] != 0 && lastMoveDir[0] != moveDir[0]) || (lastMoveDir[1] != 0 && lastMoveDir[1] != moveDir[ 1 ]);
                // Mark 0 is used for straight steps, 1 for a turn to the left and 2 for one to the
                // right. Marks last 8 seconds before fading.
                int markIdx = changed? ((this.lastPressed == -1) ? 1 : 2) : 0;
                SkidMark curMark = (SkidMark)UnityEngine.Object.Instantiate( snake[0].skidmark[ markIdx ] );
                curMark.transform.parent = snake [0].transform.parent;
                curMark.transform.position = new Vector3(snake[0].origiPos.x, 0 , snake[0].origiPos.z);
                Vector3 euAn = new Vector3(0, snake[0].transform.eulerAngles.y, 0);
                curMark.lifeTime = 8.0f;
                curMark.transform.eulerAngles = euAn;
				this.skidmarks.Add(curMark);
            }

			// A steer-back or direct-control count drops by one per step, so a count of 3 lasts
			// three steps.
			if (directMovements > 0) {
				directMovements -= 1;
			}


			Vector3 oldPos = snake[0].origiPos;

            // moveTime is 0 here, so this lerp keeps the head where it is and the yaw lerp starts
            // from rotPrevY.
            Vector3 partPos = Vector3.Lerp (oldPos, snake [0].moveTarget, moveTime / maxMoveTime);
			snake[0].transform.position = partPos;

			float partPrevRotY = snake [0].rotPrevY;
			float partRotY = this.actRotY;
			if (snake [0].transform.eulerAngles.y != this.actRotY) {
				partRotY = Mathf.LerpAngle (snake [0].rotPrevY, this.actRotY, moveTime / maxMoveTime);
				snake [0].transform.eulerAngles = new Vector3 (0, partRotY, 0);
			}

			if (this.actRotY != partPrevRotY) {
				// The neck turns only halfway, for example LerpAngle(0, -90, 0.5) gives -45, so
				// the first body element angles across the corner; ±360 is folded to 0.
				partPrevRotY = Mathf.LerpAngle( partPrevRotY, this.actRotY, 0.5f );
				if (Mathf.Abs (partPrevRotY) == 360) { partPrevRotY = 0; }
                int[] lastMoveDir2 = new int[2];
                // Each component takes the new direction when non-zero, or else the old one.
                // Turning from (0,1) to (-1,0) gives (-1,1), which points into the corner.
                lastMoveDir2[0] = moveDir[0] != 0 ? moveDir[0] : lastMoveDir[0];
				lastMoveDir2[1] = moveDir[1] != 0 ? moveDir[1] : lastMoveDir[1];
		
				if (this.lastPressed == -1) {
					
					if( this.moveDir[0] != lastMoveDir[0] || this.moveDir[1] != lastMoveDir[1] ) {
						// For a left turn the offset is that corner vector rotated left by 90
						// degrees, scaled by 0.327. In the example above it is (-1,-1), so the
						// neck's target moves by (-0.327, 0, -0.327). Right turns use the opposite
						// rotation.
						int[] mdl = {-lastMoveDir2[1], lastMoveDir2[0]};
						oldPos += new Vector3( mdl[0] * 0.327f, 0, mdl[1] * 0.327f );
					}
				} else if (this.lastPressed == 1) {
					if( this.moveDir[0] != lastMoveDir[0] || this.moveDir[1] != lastMoveDir[1] ) {
						int[] mdl = {lastMoveDir2[1], -lastMoveDir2[0]};
						oldPos += new Vector3( mdl[0] * 0.327f, 0, mdl[1] * 0.327f );
					}
				}
			}
			// Every body element targets the position of the element ahead of it as it was before
			// this step; the first one gets the head's old position with the corner nudge.
			for (int i= 1; i < sCount ; i++) {
				Vector3 tmpPos = snake[i].transform.position;
				float tmpRotY = snake[i].transform.eulerAngles.y;

				// The tail's origiPos is saved before it is overwritten, so _feedTheSnake can
				// place a new element in the cell the tail is leaving.
				if (i == sCount - 1) {
					snakeTailPos = snake [i].origiPos;
				    snakeTailRotY = snake [i].rotPrevY;
				}
				snake[i].moveTarget = oldPos;
				oldPos = tmpPos;
				snake[i].origiPos = tmpPos;
				snake[i].rotNextY = partPrevRotY;
				partPrevRotY = tmpRotY;
				snake[i].rotPrevY = tmpRotY;
			}
		}
	}

	/// <summary>
	/// Compares the live skid-mark count with the cap for the user's graphics quality.
	/// </summary>
	private bool canAddSkidMark() {
		return (this.skidmarks.Count < Constants.getSkidMarkMax(User.Instance.GraphicsQuality));
	}

	/// <summary>
	/// Each mark lives out lifeTime, then fades with fadeTime used directly as its alpha, and is
	/// destroyed once faded; the index and count step back so the next mark is not skipped.
	/// </summary>
	private void updateSkidMarks() {
		int scCount = this.skidmarks.Count;
		for (int i = 0; i < scCount; i++) {
			if (!this.skidmarks [i].startFadeOut) {
				this.skidmarks [i].lifeTime -= Time.deltaTime;
				if (this.skidmarks [i].isOver ()) {
					this.skidmarks [i].startFadeOut = true;  
				}
			} else {
				if (!this.skidmarks [i].isFadeOut()) {
					this.skidmarks [i].fadeTime -= Time.deltaTime;
                    this.skidmarks[i].visual.material.color = new Color(
                        this.skidmarks[i].visual.material.color.r
                        , this.skidmarks[i].visual.material.color.g
                        , this.skidmarks[i].visual.material.color.b
                        , this.skidmarks[i].fadeTime);
				} else {
					GameObject.Destroy( this.skidmarks [i].gameObject );
					this.skidmarks.RemoveAt(i);
					scCount--;
					i--;
				}
			}
		}
	}

	/// <summary>
	/// In button mode, Left is an absolute direction. It is ignored while moving along x, so a
	/// press never reverses the snake, and sets heading -x with yaw -90.
	/// </summary>
	private void handleLeftButton() {

		if (User.Instance.ControlMethod == (int)Constants.eControlMethod.BUTTONS) {
			if (moveDir[0] == -1) { return; }
			if (moveDir[0] ==  1) { return; }

			if( moveDir[1] != 0 ) {
				nextMoveDir[0] = -1;
				nextMoveDir[1] =  0;
				this.nextRotY = -90;

				// Heading -z, a move to -x is a turn to the snake's right, so lastPressed is 1;
				// heading +z it is a left turn, -1.
				this.lastPressed = (moveDir[1] == -1)? 1 : -1;
			}
		} else if ( User.Instance.ControlMethod == (int)Constants.eControlMethod.SWIPE) {
			// In swipe mode Left is relative: (-dz, dx) rotates the heading 90 degrees to the
			// left, so (0,1) becomes (-1,0).
			Vector2 vLeftDir = new Vector2 (-moveDir [1], moveDir [0]);
			nextMoveDir [0] = (int)vLeftDir.x;
			nextMoveDir [1] = (int)vLeftDir.y;
			// The yaw goes down by 90 from the current one; -360 is folded to 0 so yaw stays
			// within -270..270.
			this.nextRotY = this.actRotY - 90;
			this.nextRotY = (this.nextRotY == -360) ? 0 : this.nextRotY;

			this.lastPressed = -1;
		}
	}

	/// <summary>
	/// Mirror of handleLeftButton: in button mode it goes to +x with yaw 90. In swipe mode (dz,
	/// -dx) turns right, so (0,1) becomes (1,0), and +360 is folded to 0.
	/// </summary>
	private void handleRightButton() {
		if (User.Instance.ControlMethod == (int)Constants.eControlMethod.BUTTONS) {
			if (moveDir[0] ==  1) { return; }
			if (moveDir[0] == -1) { return; }

			if( moveDir[1] != 0 ) {
				nextMoveDir[0] =  1;
				nextMoveDir[1] =  0;
				this.nextRotY = 90;

				this.lastPressed = (moveDir[1] == -1)? -1 : 1;
			}
		} else if (User.Instance.ControlMethod == (int)Constants.eControlMethod.SWIPE) {
			Vector2 vRightDir = new Vector2 (moveDir [1], -moveDir [0]);
			nextMoveDir [0] = (int)vRightDir.x;
			nextMoveDir [1] = (int)vRightDir.y;
			this.nextRotY = this.actRotY + 90;
			this.nextRotY = (this.nextRotY == 360) ? 0 : this.nextRotY;

			this.lastPressed = 1;
		}
	}

	/// <summary>
	/// Up and Down exist only in button mode; swipe control steers with Left and Right alone.
	/// </summary>
	private void handleUpButton() {
		if (User.Instance.ControlMethod != (int)Constants.eControlMethod.BUTTONS)
			return;
		
		if (moveDir[1] ==  1) { return; }
		if (moveDir[1] == -1) { return; }

		if( moveDir[0] != 0 ) {
			nextMoveDir[0] =  0;
			nextMoveDir[1] =  1;
			this.nextRotY = 0;

			// Heading -x, turning to +z is the snake's right, so lastPressed is 1; heading +x it
			// is a left turn.
			this.lastPressed = (moveDir[0] == -1)? 1 : -1;
		}
	}	
	
	/// <summary>
	/// Goes to -z with yaw 180; heading -x this is a left turn (-1), heading +x a right turn (1).
	/// </summary>
	private void handleDownButton() {
		if (User.Instance.ControlMethod != (int)Constants.eControlMethod.BUTTONS)
			return;
		
		if (moveDir[1] == -1) { return; }
		if (moveDir[1] ==  1) { return; }

		if( moveDir[0] != 0 ) {
			nextMoveDir[0] =  0;
			nextMoveDir[1] = -1;
			this.nextRotY = 180;

			this.lastPressed = (moveDir[0] == -1)? -1 : 1;
		}
	}

	/// <summary>
	/// actRotY is the yaw of the current step; nextRotY is set by a turn and copied into actRotY at
	/// the next step boundary.
	/// </summary>
	private float actRotY = 0;
	private float nextRotY = 0;

	private const float eBackwardZ = 20f;
	private Vector3 nextCamPos;
	private Vector3 prevCamPos;
	private float camMoveTime;
	private float lastCamBackwardZ;
	private bool wasBackwardCamStop;


	#endregion
	#endregion

	#region GHOST MODE

	/// <summary>
	/// Sets the ghost look on every element currently in the snake; segments added later are set
	/// separately in _feedTheSnake.
	/// </summary>
	public void setSnakeGhostMode(bool on) {
		for (int i= 0; i < snake.Count;i++) {
			snake [i].updateGhostMode (on);
		}
	}

	protected float ghostDt = 0;
	private bool enabledGhostBlinking = false;

	/// <summary>
	/// Every 0.25 seconds of scaled time it toggles the ghost look on all elements of
	/// Gamelogic.GM()'s snake, giving a blink.
	/// </summary>
	protected void updateGhostModeAnim() {
		ghostDt += Time.deltaTime;
		if (ghostDt >= 0.25f ) {
			for (int i= 0; i < snake.Count;i++) {
				Gamelogic.GM().snake [i].updateGhostMode (this.ghostBlDir == 1 );	
			}

			ghostDt = 0;
			this.ghostBlDir *= -1;
		}
	}

	private int ghostBlDir = 1;

	#endregion

	#region COMBO	
	/// <summary>
	/// When the break timer runs out the combo drops one level and, if any level is left, the timer
	/// restarts, so a level-3 combo fades to 0 over three break periods unless refreshed by
	/// addScore.
	/// </summary>
	protected void updateCombo() {
		if (comboTimer > 0) {
			comboTimer -= Time.deltaTime;
			GUI2D.Hud.updateComboBreakTimer( comboTimer );
			if (comboTimer <= 0) {
				comboLevel --;
				comboLevel = Mathf.Clamp (comboLevel, 0, GameBalance.MAX_COMBO_LEVEL);

				if (comboLevel <= 0) {
					comboTimer = 0;
				} else {
					comboTimer = GameBalance.COMBO_BREAK_TIME; 
				} 

				comboVal = 0;

				GUI2D.Hud.updateComboInc(comboVal);
				GUI2D.Hud.updateComboBreakTimer( comboTimer );
				// The HUD shows the combo as level × 5, the same figure addScore multiplies by.
				GUI2D.Hud.updateCombo( comboLevel * 5 );
			}
		}
	}
	#endregion
	#region POWERUP
	/// <summary>
	/// Indexed by (int)ePowerup, so the three slots line up with GameBalance.Powerups by type.
	/// </summary>
	private PowerupData[] powerups = new PowerupData[3];

    private int[] powerupGuiState = new int[] { -1, -1, -1 };

    /// <summary>
    /// Starts or restarts a powerup with its full lifetime from GameBalance; activating one that is
    /// already running just refills it.
    /// </summary>
    public void activatePowerup(ePowerup pt) {
		int i = (int)pt;
		powerups [i].lifeTime = GameBalance.Powerups [i].lifeTime;
		powerups [i].IsActive = true;
		switch (pt) {
		case ePowerup.Invulnerablity:
			setSnakeGhostMode (true);
			break;
		case ePowerup.SlowMotion:
			SoundManager.Instance.Play2D( SoundManager.eSoundClip2D.fx_SlowMoOn, 1);
			// Halving Time.timeScale slows the snake, camera, spawn timers and powerup timers
			// together, since all of them use Time.deltaTime.
			Time.timeScale = 0.5f;
			break;
		}
		GUI2D.Hud.setPowerupComp (i, true, 1);
	}

	/// <summary>
	/// Builds the powerup slots on the first init and only refills them on later rounds.
	/// </summary>
	private void initPowerups() {
		for( int i=0;i < GameBalance.Powerups.Length;i++) {
			if (powerups [i] == null) {
				powerups [i] = new PowerupData (GameBalance.Powerups [i].type, GameBalance.Powerups [i].lifeTime, GameBalance.Powerups [i].name, GameBalance.Powerups [i].oneShot);
			} else {
				powerups [i].reset (GameBalance.Powerups [i].lifeTime);
			}
		}
	}

	/// <summary>
	/// Counts down every timed active powerup and ends it at zero. Otherwise it shows its remaining
	/// fraction, for example 4 seconds left of 10 gives 0.4.
	/// </summary>
	private void updatePowerups() {
		for (int i=0;i<this.powerups.Length;i++) {
			// One-shot powerups never count down: they last until used. Their progress bars and
			// expiry are skipped.
			if (powerups [i].IsActive == false || powerups [i].oneShot) { continue; }
			powerups [i].lifeTime -= Time.deltaTime;
			if (powerups [i].isOver ()) {
				this.deactivatePowerup (i);
			} else {
				float progress = powerups [i].lifeTime / GameBalance.Powerups[i].lifeTime;
				GUI2D.Hud.setPowerupComp (i, true, progress);
				if (powerups [i].type == ePowerup.Invulnerablity) {
					// In the last 2 seconds of invulnerability the ghost look starts blinking;
					// feedTheSnake also checks this flag.
					if (enabledGhostBlinking == false && powerups [i].lifeTime <= 2) {	
						enabledGhostBlinking = true;
						ghostDt = 0;
						ghostBlDir = 1;
					}
				} 
			}
		}

		if (enabledGhostBlinking == true) {
			updateGhostModeAnim ();
		}
	}

	/// <summary>
	/// Only an active powerup undoes its effect. Ending invulnerability sets afterGhostMode and
	/// stops the blink, and ending slow motion restores time scale 1. The HUD slot and IsActive are
	/// always cleared.
	/// </summary>
	private void deactivatePowerup(int idx) {
		if (powerups [idx].IsActive == true) {
			switch (powerups [idx].type) {
			case ePowerup.Invulnerablity:
				setSnakeGhostMode (false);
				this.afterGhostMode = true;
				enabledGhostBlinking = false;
				break;	
			case ePowerup.SlowMotion:
				Time.timeScale = 1;
                SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.fx_SlowMoOut, 1);
                break;
			}
		}

        GUI2D.Hud.setPowerupComp(idx, false, 0);
		powerups [idx].IsActive = false;
    }

	/// <summary>
	/// Looks the powerup up by type instead of by index and reports false when none matches.
	/// </summary>
	public bool isPowerupActive(ePowerup p) {
		for (int i = 0; i < powerups.Length; i++) {
			if (powerups [i] != null && powerups [i].type == p) {
				return powerups [i].IsActive;
			}
		}
		return false;
	}

	/// <summary>
	/// New powerups are allowed only while the farthest z reached is below the GameBalance limit.
	/// </summary>
	public bool canGeneratePowerup() {
		return  lastZ < GameBalance.NEXT_POWERUP_MAX_DIST;
	}
	#endregion

	#region FIXED UPDATE
	public void fixedUpdate() {		
		// Gamemode loop
		if( isIngame() == false ) 
			return;	
	}

	private void updateDebugKey() {

	}
	#endregion

	/// <summary>
	/// Called by a snake element when its trigger meets another collider; the other collider's
	/// layer decides the outcome.
	/// </summary>
	public void OnTriggerEnter(SnakeElem go, Collider other) {
		// Gamemode loop
		if( isIngame() == false ) 
			return;		

        switch ((Constants.eLayers)other.gameObject.layer) {
		        case Constants.eLayers.Obstacle:
                // Only the head, on the player layer as set in createSnake, reacts to obstacles and
                // snake bodies. Segment 1 is on the default layer, presumably so the head doesn't
                // collide with its own neck.
                if (go.gameObject.layer == (int)eLayerMask.LM_Player) {
					EventTrigger et = other.gameObject.GetComponent<EventTrigger>();
					if (et != null) {
						et.onEnter ();
					} else {
					    RoadObject ro = other.gameObject.GetComponent<RoadObject>();
						if (!ro.isBreakAble) {
							gameOver (eGameOverCause.CrashWithObstacle);
						}
					}
				}
					
                break;
			case Constants.eLayers.SnakeElem:
				if (go.gameObject.layer == (int)eLayerMask.LM_Player) {
					if (isPowerupActive (ePowerup.ExtraLife)) {
						useExtraLife(false);
					}				
					else {
						gameOver (eGameOverCause.CrashWithSnake);
					}
				}
				break;
            // An enemy is destroyed on any contact. If it touched a body element rather than the
            // head, the snake is cut behind that element.
            case Constants.eLayers.Enemy:
                GameObject.Destroy( other.gameObject );
                if (go.gameObject.layer != (int)eLayerMask.LM_Player) {
                    this.truncateTheSnake(go.snakeElemIdx);
                }
                break;
		}
	}	

	public void useExtraLife(bool leaveGameArea = true) {
        // The extra life's slot is consumed here. Invulnerability is then granted so
        // the following collision frames and the auto-steer back into the field can't end the
        // round.
        this.deactivatePowerup((int)ePowerup.ExtraLife);
        // We need this to stop autobreaking and enable direct movements.
        this.activatePowerup(ePowerup.Invulnerablity);
        if (leaveGameArea == false) { return; }
		setDirectMovements ();	
	}

	/// <summary>
	/// Starts a three-step automatic steer-back and picks its two scripted buttons from the current
	/// heading. For example heading +x with buttons gives Up then Left, turning the snake back
	/// toward -x; with swipe it gives Left, Left.
	/// </summary>
	private void setDirectMovements() {
		this.directMovements = 3;
		if (moveDir [0] == 1 && moveDir [1] == 0) {
			if (User.Instance.ControlMethod == (int)Constants.eControlMethod.BUTTONS) {
				controlBuffer [0] = 2;
				controlBuffer [1] = 0;
			} else {
				controlBuffer [0] = 0;
				controlBuffer [1] = 0;
			}
		} else if (moveDir [0] == 1 && moveDir [1] == 1) {
			if (User.Instance.ControlMethod == (int)Constants.eControlMethod.BUTTONS) {
				controlBuffer [0] = 3;
				controlBuffer [1] = 0;
			} else {
				controlBuffer [0] = 1;
				controlBuffer [1] = 0;
			}
		} else if (moveDir [0] == 1 && moveDir [1] == 1) {
			if (User.Instance.ControlMethod == (int)Constants.eControlMethod.BUTTONS) {
				controlBuffer [0] = 3;
				controlBuffer [1] = 1;
			} else {
				controlBuffer [0] = 0;
				controlBuffer [1] = 1;
			}
		} else if (moveDir [0] == -1 && moveDir [1] == 0) {
			if (User.Instance.ControlMethod == (int)Constants.eControlMethod.BUTTONS) {
				controlBuffer [0] = 2;
				controlBuffer [1] = 1;
			} else {
				controlBuffer [0] = 1;
				controlBuffer [1] = 1;
			}
		} 
	}

    /// <summary>
    /// Handles eating the fruit in slot fSlot. It plays bite sounds and grows the snake by one
    /// element unless invulnerability is blinking. It raises the virtual length, updates the length
    /// reward text and speed, and frees and refills the slot.
    /// </summary>
    public void feedTheSnake(int fSlot) {
        SoundManager.Instance.PlayRandom2D(SoundManager.eSoundClip2D.fx_Bite1, 3);
		gamelogic.StartCoroutine (playFeedSFX ());
        if( enabledGhostBlinking == false ) {
            _feedTheSnake ();
        }

        // The virtual length rises even when no element is added, so rewards and music still
        // advance during the blink.
        snakeVirtualLen++;
		string txt = Localization.Instance.getText( GameBalance.getSnakeGoodMeterText(snakeVirtualLen) ); 
		if( txt != null ) {
			int addVal = GameBalance.getSnakeGoodMeterReward( this.snakeVirtualLen );
			txt += "  +" + addVal;
			GUI2D.Hud.updateSnakeGoodMeter( txt );
			// Speed only changes when GameBalance has a text for the new length; the setter also
			// updates maxMoveTime.
			this.MoveBasicTimeStamp = GameBalance.getSnakeGoodMeterSpeed( this.snakeVirtualLen );
		}
		// The slot is marked empty before respawning so isInFruitsRange no longer reserves cells
		// around the eaten fruit.
		fruits [fSlot].row = -1;
		fruits [fSlot].col = -1;
		spawnFruit (fSlot);
	}

	/// <summary>
	/// A caught butterfly grants an extra life on the mode returned by Gamelogic.GM().
	/// </summary>
	public void butterFlyTaken () {
		_butterflyTaken ++;
		Gamelogic.GM ().activatePowerup (ePowerup.ExtraLife);
	}

    /// <summary>
    /// Adds one element at the position and yaw the tail is leaving, heading to the current last
    /// element's old position, so it trails behind during the current step.
    /// </summary>
    private void _feedTheSnake() {
        int colorIdx = User.Instance.LastSelectedSnake - 1;
			
        GameObject tmp = (UnityEngine.GameObject)GameObject.Instantiate( Storage.Instance.snakeElems[colorIdx][1] );
        tmp.transform.parent = gamelogic.gameWorld;
        tmp.transform.position = this.snakeTailPos;
        tmp.transform.eulerAngles = new Vector3( 0, this.snakeTailRotY, 0);

        tmp.layer = (int)Constants.eLayers.SnakeElem;

        SnakeElem newElem = tmp.GetComponent<SnakeElem>();
		
        // set the visual
		if (this.snake [0].noTail == false) {
			// The visual is picked from the index the new element will have, which is the current
			// count before it is added.
			newElem.setVisual (this.snake.Count);
		}
        // With a tail visual, the new element and the current last element swap visuals and
        // material lists, so the tail visual always stays on the last element and the old last
        // becomes a body piece.
        if (this.snake[0].noTail == false) { 

            if ( this.isPowerupActive( ePowerup.Invulnerablity) ) {
                newElem.updateGhostMode( true );
            }

            // Visual objects are re-parented and zeroed locally so each one sits exactly on its
            // new owner.
            GameObject newVis = snake[snake.Count-1].actVisual;
            GameObject oldVis = newElem.actVisual;

            newVis.transform.parent = newElem.transform;
            oldVis.transform.parent = this.snake[this.snake.Count-1].transform;

            newVis.transform.localPosition = new Vector3(0,0,0);
            oldVis.transform.localPosition = new Vector3(0,0,0);

            newVis.transform.localEulerAngles = new Vector3(0,0,0);
            oldVis.transform.localEulerAngles = new Vector3(0,0,0);

            newElem.actVisual = newVis;
            snake[snake.Count-1].actVisual = oldVis;

			// Materials are swapped through a temporary list so each element's material list
			// matches the visual it now carries.
			List<Material> tmpM = new List<Material>();
			foreach( Material m in newElem.sMaterials) {
				tmpM.Add (m);
			}
			newElem.sMaterials.Clear();
			foreach( Material m in this.snake [this.snake.Count - 1].sMaterials) {
				newElem.sMaterials.Add (m);
			}
			this.snake [this.snake.Count - 1].sMaterials.Clear();
			foreach( Material m in tmpM) {
				this.snake [this.snake.Count - 1].sMaterials.Add (m);
			}

			newElem.origiPos = this.snakeTailPos;
            newElem.moveTarget = this.snake[this.snake.Count - 1].origiPos;
            newElem.rotPrevY = this.snakeTailRotY;
            newElem.rotNextY = this.snake[this.snake.Count - 1].rotPrevY;
        } else {
            newElem.origiPos = this.snakeTailPos;
            newElem.moveTarget = this.snake[this.snake.Count - 1].origiPos;
            newElem.rotPrevY = this.snakeTailRotY;
            newElem.rotNextY = this.snake[this.snake.Count - 1].rotPrevY;
        }

        // snakeElemIdx is the 1-based position in the list after adding.
        snake.Add(newElem);
		newElem.snakeElemIdx = snake.Count;
        if (this.snake[0].noTail == true) // small
        {
            newElem.setVisual();
            if ( this.isPowerupActive( ePowerup.Invulnerablity) ) {
                newElem.updateGhostMode( true );
            }
        }


    }

    /// <summary>
    /// Removes every element whose index is beyond sIdx and leaves a fruit at each one's cell. Cuts
    /// at index 4 or lower are ignored, so the snake keeps at least the head and four elements; for
    /// example an 8-element snake hit at element 6 loses 7 and 8.
    /// </summary>
    public void truncateTheSnake(int sIdx) {
		if (sIdx < 5)
			return;

        int sCount = this.snake.Count;

        for (int i = 0; i < sCount; i++)
        {
            // Removing at i and stepping i back keeps the loop from skipping the element that
            // shifts into the freed index.
            if( this.snake[i].snakeElemIdx > sIdx ) 
            {
                this.createFruits(Resources.Load("Prefabs/Fruit"), this.snake[i].origiPos);
                GameObject.Destroy(this.snake[i].gameObject);
                this.snake.RemoveAt(i);
                i--;
                sCount--;
            }
        }
    }

    /// <summary>
    /// The new fruit is linked to the current road pattern, so a road must exist when this runs.
    /// </summary>
    private void createFruits(UnityEngine.Object fruitObj, Vector3 pos)
    {
        GameObject tmp = (UnityEngine.GameObject)GameObject.Instantiate(fruitObj);
        tmp.transform.parent = gamelogic.gameWorld;
        tmp.transform.position = pos;
        tmp.GetComponent<RoadObject>().patternParent = RoadGenerator.Instance.ActualRoad.RoadPattern;
    }
    
    private void createObstacle(UnityEngine.Object obsObj, Vector3 pos, bool enemy = false) {
        GameObject tmp = (UnityEngine.GameObject)GameObject.Instantiate( obsObj ); 
        tmp.transform.parent = gamelogic.gameWorld;
        tmp.transform.position = pos;
    }

	#region GENERATE WORLD AND GAMELOGIC
	// distances
	protected float lastZ = 0;

	// ingame timers
	protected virtual void updateIngameTimers() {
		// Scaled time, so slow motion also slows both timers.
		ingameTimeElapsed += Time.deltaTime;
        ingameGlobalTimeElapsed += Time.deltaTime;
	}

	// ADDS
	public void addScore(eRoadObjectType erod, bool needGUIText = true) {
		// The multiplier uses the combo level from before this pickup; for a base value of 10 at
		// level 2 the score gain is 10 × 10 = 100.
		float val = GameBalance.getGameObjectScoreVal (erod) * ( ( this.comboLevel > 0 )? this.comboLevel * 5 : 1) ;
		scoreTaken += val;
		int comboValAdd = GameBalance.getGameObjectComboVal (erod);
		int prevCLevel = comboLevel;
		// A positive combo value accumulates toward the next level. A negative one acts as a
		// multiplier: it starts the combo at level 1, or multiplies the current level by its
		// negated value. Zero leaves the combo as it is.
		if (comboValAdd > 0) {
			this.comboVal += comboValAdd;
		} else if (comboValAdd < 0) {
			if (this.comboLevel < 1) {
				comboLevel = 1;
			} else {
				this.comboLevel *= -comboValAdd;
			}
		}
		// Every 5 accumulated points raise the level by one, using integer division. Any level
		// change sets comboVal to 0, so 7 points give one level and the extra 2 are lost.
		comboLevel += (comboVal / 5 );
		if (comboLevel != prevCLevel) {
			comboVal = 0;
		}
		// The level is clamped after the multiply, so a negative combo value can push it to
		// MAX_COMBO_LEVEL but no higher.
		comboLevel = Mathf.Clamp (comboLevel, 0, GameBalance.MAX_COMBO_LEVEL);

		if (comboLevel > prevCLevel) {
			SoundManager.Instance.Play2D (SoundManager.eSoundClip2D.fx_Combo, 1);
		}

		GUI2D.Hud.updateCombo( comboLevel * 5);
		// Any pickup at level 1 or above refills the break timer that updateCombo counts down.
		if (comboLevel >= 1) {
			comboTimer = GameBalance.COMBO_BREAK_TIME; 
		}

		GUI2D.Hud.updateComboInc(comboVal);
		GUI2D.Hud.updateComboBreakTimer( comboTimer );

		if (needGUIText) {
			GUI2D.Hud.setIngameText( LastPlayerPos, "+" + (int)val );
		}
		GUI2D.Hud.updateScore ((int) scoreTaken);
	}




	// HUD ELEMENTS    
	protected virtual void updateCollectedCoinsGUI() {
		// After coinTimer runs out, the coin count shown on the HUD is cleared.
		if (this.coinTimer > 0) {
			this.coinTimer -= Time.deltaTime;
			if (this.coinTimer <= 0) {
				this.coinCollectToShow = 0;
			}
		} 
	}

	// STATES
	public bool isPaused() {
		return gmState == eGameModeState.Pause;
	}
	
	public bool isEndgame() {
		return gmState == eGameModeState.EndGame;
	}
	
	public bool isIngame() {
		return gmState == eGameModeState.Ingame;
	}

	public bool isPrepareGame() {
		return gmState == eGameModeState.Prepare;
	}

	// GAMESTATES
	public void pause() {
		gmState = eGameModeState.Pause;
	}
	
	/// <summary>
	/// Resuming only starts the HUD countdown; the state goes back to Ingame when onResume is
	/// called.
	/// </summary>
	public void resume () {
        GUI2D.Hud.start321();
	}
	public void onResume() {
		gmState = eGameModeState.Ingame;
	}
	/// <summary>
	/// Starts a fade and rebuilds the round in coroutines; a second call while Restarting is
	/// ignored. needStart chooses between playing again and leaving to the screen given by
	/// extraParam.
	/// </summary>
	public void restart(bool needStart = true, int extraParam = -1) {
		if (gmState == eGameModeState.Restarting)
			return;

		gmState = eGameModeState.Restarting;
		GUI2D.Instance.CreateFadeGUI (true, 0.5f);
		gamelogic.StartCoroutine (this._restart (needStart, extraParam));
	}

	/// <summary>
	/// Waits 0.75 seconds so the fade can cover the screen before the world is torn down.
	/// </summary>
	private IEnumerator _restart(bool needStart, int extraParam) {
		yield return new WaitForSeconds (0.75f);
		reset ();
		gamelogic.StartCoroutine ( onRestart (needStart, extraParam));
	}

	public void reset() {
        this.gmState = eGameModeState.Restarting;
		this.resetWorld();

	}

	protected void resetWorld() {
		// Every child of the game world except roads is destroyed immediately. Because
		// DestroyImmediate removes the child at once, the index steps back to reach the one that
		// shifts into its place.
		for (int i=0;i<gamelogic.gameWorld.childCount;i++) {
			if (gamelogic.gameWorld.GetChild(i).GetComponent<Road>() == null)
			{
				GameObject.DestroyImmediate (gamelogic.gameWorld.GetChild (i).gameObject);
				i--;
			}
		}
		RoadGenerator.Instance.reset();
		skidmarks.Clear ();
	}

	public void reCreateWorld () {
		this.resetWorld ();
		gamelogic.StartCoroutine ( onReCreateWorld () );
	}

	private IEnumerator onReCreateWorld() {
		yield return new WaitForSeconds (0.05f);
		initWorld ();
	}

	/// <summary>
	/// Restores the base speed before init. It waits 0.1 seconds before building the snake and
	/// another 0.5 seconds before resetting the camera, then either starts the round with a new HUD
	/// or switches game state by extraParam, with any other value going to the main menu.
	/// </summary>
	IEnumerator onRestart(bool needStart, int extraParam) {
		this.MoveBasicTimeStamp = GameBalance.eBasicMoveTimeStamp;
		init();
		yield return new WaitForSeconds(0.1f);
        

		if (needStart) {
			createSnake ();
		}

		yield return new WaitForSeconds (0.5f);

		gamelogic.resetGameCamera();

		if (needStart) {
			GUI2D.Instance.CreateHUD();
			this.start();
			GUI2D.Instance.fadeGUI.fadeOut(0.75f);
		} else {
			switch ((eGameState)extraParam) {
				case eGameState.SnakeGambling:
					Game.Instance.changeState(eGameState.Ingame, eGameState.SnakeGambling);
				break;
				case eGameState.SnakeSelection:
					Game.Instance.changeState(eGameState.Ingame, eGameState.SnakeSelection);
				break;
				default:
					Game.Instance.changeState(eGameState.Ingame, eGameState.MainMenu);
				break;
			}
		}
	}
	#endregion
	#region RESULTS
	public virtual void finish() {
		showResults (true, 0.5f);
	}

	public void showResults(bool needToShowAd, float wTime = 0.5f) {
		this.createResults ();
		this.createResultsGUI (needToShowAd);
	}

	public void createResultsGUI(bool needToShowAd) {
		GUI2D.Instance.CreateResults(this.rData, needToShowAd);
	}

	/// <summary>
	/// Fills the results with pickups in the first two entries and the score in the third, records
	/// the arena hi-score, adds pickups as coins and saves. Achievements are checked only when the
	/// score is a new hi-score.
	/// </summary>
	protected void createResults () {
		rData.scoreVals = new int[3];
		int scoreVal = Mathf.Min( (int)scoreTaken, int.MaxValue);
        rData.scoreVals[0] = pickups;
        rData.scoreVals[1] = pickups;
		rData.scoreVals [2] = scoreVal;
        rData.wasHiScore = User.Instance.setHiScore( User.Instance.getLastSelectedArena(), scoreVal );
		User.Instance.addCoin (pickups);
		User.Instance.saveData ();		

		if (rData.wasHiScore) {
			if (Constants.isAchievementUnlocked("ACHIEVEMENT_ID_1", scoreVal)) {
				GameServicesManager.Instance.unlockAchievement("ACHIEVEMENT_ID_1");
			}
			if (Constants.isAchievementUnlocked("ACHIEVEMENT_ID_2", scoreVal)) {
				GameServicesManager.Instance.unlockAchievement("ACHIEVEMENT_ID_2");
			}
			if (Constants.isAchievementUnlocked("ACHIEVEMENT_ID_3", scoreVal)) {
				GameServicesManager.Instance.unlockAchievement("ACHIEVEMENT_ID_3");
			}
		}
	}

	protected void updateSessionDatas() {
	}

    /// <summary>
    /// restart(false) runs in coroutines, so music stops and the HUD is removed right away, before
    /// the world is rebuilt.
    /// </summary>
    public void exitToMenu(int extraParam = -1) {
		this.restart(false, extraParam);
		Gamelogic.GM().stopMusic ();
		GUI2D.Instance.DestroyHUD ();
	}
	#endregion

	#region END GAMEMODE - FAIL
    /// <summary>
    /// An obstacle crash is ignored while invulnerable; leaving the field or hitting the snake
    /// still ends the round. Every powerup is then ended, which also sets time scale back to 1
    /// after slow motion.
    /// </summary>
    public virtual void gameOver(eGameOverCause deathCause = eGameOverCause.CrashWithObstacle) {  
		if (deathCause == eGameOverCause.CrashWithObstacle && this.isPowerupActive (ePowerup.Invulnerablity)) {
			return;
		}			
		SoundManager.Instance.PlayRandom2D( SoundManager.eSoundClip2D.fx_Failed1, 2 );
		Gamelogic.GM().playParticleEffect(Constants.eParticelType.HeadHit, snake[0].deathAnimPos.transform, eRoadObjectType.Unknown);

        this.stopMusic();
        this.gmState = eGameModeState.EndGame;

		for (int i=0;i<powerups.Length;i++) {
			this.deactivatePowerup (i);
		}

        GUI2D.Hud.setDebugButtonVis(true);
        gamelogic.StartCoroutine(endGame());
    }

	/// <summary>
	/// Waits one frame before removing the HUD, then 0.5 and 0.25 seconds around the fail sound,
	/// and shows the results.
	/// </summary>
	protected IEnumerator endGame() {
		yield return null;
		GUI2D.Instance.DestroyHUD();
		yield return new WaitForSeconds (0.5f);
		SoundManager.Instance.Play2D( SoundManager.eSoundClip2D.fx_Failed3, 1);
		yield return new WaitForSeconds (0.25f);
		finish();
	}
	#endregion

	#region PARTICLE
	/// <summary>
	/// Each coin is added and saved at once. When the pickup sound is already playing, up to 5 more
	/// plays are queued and playCoinPickUps plays them back to back.
	/// </summary>
	public void coinPickedUp() {	
		collectedCoins ++;
		User.Instance.addCoin( 1 );
		User.Instance.saveData ();
		if (coinPickAudioSrc == null) {
			coinPickAudioSrc = SoundManager.Instance.Play2DWithAudio (SoundManager.eSoundClip2D.fx_CoinPickup, 0);
		} else {
			if (! coinPickAudioSrc.isPlaying) {
				coinPickAudioSrc.Play ();
			} else {
				if (coinPickUpSoundStacked < 5) {
                    coinPickUpSoundStacked += 1;
				}
				if (coinPickUpSoundStacked == 1) {
                    gamelogic.StartCoroutine (playCoinPickUps());
				}
			}
		}
	}

	/// <summary>
	/// The coroutine is started only when the queue goes from 0 to 1. Every two frames it plays the
	/// next queued sound once the previous one has finished.
	/// </summary>
	private IEnumerator playCoinPickUps() {
		while (coinPickUpSoundStacked > 0) {
			yield return 1;
			yield return 1;
			if (coinPickAudioSrc != null && coinPickAudioSrc.isPlaying == false) {
				coinPickUpSoundStacked -= 1;
				coinPickAudioSrc.Play ();
			}
		}
		yield return 1;
	}

	private AudioSource coinPickAudioSrc;
	private int coinPickUpSoundStacked = 0;

	private float coinTimer;
	private int coinCollectToShow = 0;

	private ResultsData rData;

	private const float eCoinPickUpShowTime = 1.0f;

	/// <summary>
	/// Spawns the effect under the parent of parentTrans at its position. For FruitEat and
	/// WallCrush the first particle system collides with the grandparent's plane; FruitEat's
	/// material is picked by the type that was eaten.
	/// </summary>
	public void playParticleEffect(Constants.eParticelType pt, Transform parentTrans, eRoadObjectType rt) {
		switch (pt) {
		case Constants.eParticelType.FruitEat:
			UnityEngine.Object pfResource = Resources.Load (Util.getParticleResName (pt));
			GameObject pf = (UnityEngine.GameObject)GameObject.Instantiate (pfResource);
			pf.transform.parent = parentTrans.parent;
			pf.transform.position = parentTrans.position;
			Particle part = pf.GetComponent<Particle> ();
			part.particles [0].collision.SetPlane (0, parentTrans.parent.parent);
			ParticleSystemRenderer psr = part.particles [0].gameObject.GetComponent<ParticleSystemRenderer>();

			// Frogs map to material 0, 1 or 2 by arena; the butterfly uses 0. An apple keeps the
			// prefab's material; a pear uses 1 and other fruit 2, or 4 and 5 in the Easter period.
			if (RoadObject.isFrog (rt)) {
				switch (rt) {
				case eRoadObjectType.FrogAsia:
					psr.material = part.materials [2];
					break;
				case eRoadObjectType.FrogBallRoom:
					psr.material = part.materials [1];
					break;
				case eRoadObjectType.FrogBattleGround:
					psr.material = part.materials [2];
					break;
				case eRoadObjectType.FrogDesert:
					psr.material = part.materials [0];
					break;
				case eRoadObjectType.FrogGreen:
					psr.material = part.materials [1];
					break;
					default:
					psr.material = part.materials [1];
					break;
				}
			} else if (rt == eRoadObjectType.ButterFly) {
				psr.material = part.materials [0];
			} else if (rt != eRoadObjectType.Fruit_Apple) {
				if (Util.isEasterPeriod (false)) {
					if (rt == eRoadObjectType.Fruit_Apple) {
						psr.material = part.materials [3];
					} else {
						if (rt == eRoadObjectType.Fruit_Pear) {
							psr.material = part.materials [4];
						} else  {
							psr.material = part.materials [5];
						}
					}
				} else {
					psr.material = (rt == eRoadObjectType.Fruit_Pear) ? part.materials [1] : part.materials [2];
				}
			}
			break;
		case Constants.eParticelType.WallCrush:
			UnityEngine.Object wallCrushResource = Resources.Load (Util.getParticleResName (pt));
			GameObject wallCrushPf = (UnityEngine.GameObject)GameObject.Instantiate (wallCrushResource);
			wallCrushPf.transform.parent = parentTrans.parent;
			wallCrushPf.transform.position = parentTrans.position;
			Particle wallCrushPart = wallCrushPf.GetComponent<Particle> ();
			wallCrushPart.particles [0].collision.SetPlane (0, parentTrans.parent.parent);

			break;
		case Constants.eParticelType.HeadHit:
			UnityEngine.Object hitSnakeResource = Resources.Load (Util.getParticleResName (pt));
			GameObject hitSnakePf = (UnityEngine.GameObject)GameObject.Instantiate (hitSnakeResource);
			hitSnakePf.transform.parent = parentTrans.parent;
			hitSnakePf.transform.position = parentTrans.position;
			break;

		}
	}
	#endregion

	#region SOUND
	/// <summary>
	/// The first ambient sound comes after 3 to 5 whole seconds, since Random.Range with ints
	/// excludes the upper bound.
	/// </summary>
	private float nextAmbientSFXTime = 3 + UnityEngine.Random.Range ( 0, 3);

	protected int lastPlayedMusicIdx = -1;
	private AudioSource lastPlayedClip = null;

	/// <summary>
	/// Called every frame; the virtual length picks a track index, and a new clip only starts when
	/// that index changes or none is playing yet.
	/// </summary>
	protected void playNextMusic () {
		if (!User.Instance.MusicEnabled)
			return;

        int nextMusicIdx = GameBalance.getNextMusic(this.snakeVirtualLen);

		if (this.lastPlayedClip == null || lastPlayedMusicIdx != nextMusicIdx) {
            AudioSource prevAudio = this.lastPlayedClip;
            // Music clips start at the first game track, offset by the index chosen from the
            // current length. A new clip only starts when that index changes, with a fade from the
            // previous one.
            this.lastPlayedClip = SoundManager.Instance.PlayMusic(SoundManager.eSoundClip2D.fx_Music_Game1 + nextMusicIdx, -1);
            SoundManager.Instance.ChangeTrackByFade(prevAudio, this.lastPlayedClip);
            lastPlayedMusicIdx = nextMusicIdx;
        }
	}

	/// <summary>
	/// Also stops any parallel music started through SoundManager.
	/// </summary>
	public void stopMusic() {
		if( lastPlayedClip != null)
			lastPlayedClip.Stop ();
        SoundManager.Instance.StopParallelMusics();
	}

	protected void updateAmbientSFX() {
		this.nextAmbientSFXTime -= Time.deltaTime;
		if (nextAmbientSFXTime <= 0) {
			// Later ambient sounds come every 5 to 10 whole seconds (3 plus 2..7).
			nextAmbientSFXTime = 3 + UnityEngine.Random.Range ( 2, 8);
			SoundManager.Instance.PlayRandom2D( SoundManager.eSoundClip2D.fx_Frog1, 2);
		}
	}

	IEnumerator playFeedSFX() {
		yield return new WaitForSeconds (0.1f);
		// Checked 0.1 seconds after a feed so the new element is counted: the snake's own sound
		// plays at lengths 6, 12, 18 and so on.
		if (this.snake.Count > 4 && this.snake.Count % 6 == 0) {
			SnakeInfo si = GameBalance.getSnakeInfo( User.Instance.LastSelectedSnake );
			SoundManager.Instance.Play2D (si.sound, 1);
		}
	}

	/// <summary>
	/// The delay runs in a coroutine on the Gamelogic object and counts in scaled time.
	/// </summary>
	public void playDelayedSFX (SoundManager.eSoundClip2D clip, float delay) {
		gamelogic.StartCoroutine (this._playDelaySFX(clip, delay));
	}

	private IEnumerator _playDelaySFX(SoundManager.eSoundClip2D clip, float delay) {
		yield return new WaitForSeconds (delay);
		SoundManager.Instance.Play2D ( clip, 1 );
	}
	#endregion
}
