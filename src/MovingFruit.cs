/*
 * Runs a grid creature that repeatedly picks a neighbouring open cell, idles while turning toward
 * it, then hops there, until its lifetime runs out or it is eaten. Idle counts actionTimer down. A
 * Moving pass with actionTimer 0 picks the next step and returns to Idle, and a later Moving pass
 * interpolates the hop. The owning RoadPattern's cell grid is written as it goes, and each of the
 * three removal paths clears its current cell.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An edible creature that hops one cell at a time, waiting between hops, and disappears when its
/// lifetime runs out. Butterflies use BUTTERFLY_LIFE_TIME; frogs use FROG_LIFE_TIME.
/// </summary>
public class MovingFruit:RoadObject {

	private eAiState		aiState;
	private Vector3			startPos;
	/// <summary>
	/// At the world origin, changeToMoveState treats the target as unset, so the first Moving pass
	/// picks a direction instead of hopping.
	/// </summary>
	private Vector3			movingTarget = new Vector3(0, 0, 0);
	private float			maxMovTime = 0.35f;
	
	public float			mSpeed = 1.0f;
	public float			mIdleTime = 1.0f;
	/// <summary>
	/// actionTimer advances by deltaTime times 0.5 × mSpeed, so with mSpeed 1 a frog hop (0.35)
	/// lasts 0.7 s and a butterfly hop (0.2) lasts 0.4 s.
	/// </summary>
	private const float 	eMoveSpeedMul = 0.5f;
	private float 			moveSpeedMul;
	
	private float			lifeTime = 0;
	
	private AudioSource		src;
	
	private Vector3			localPos;

	/// <summary>
	/// Mask from getEnabledMoveTarget: 0 is the −z neighbour, 1 is +z, 2 is +x and 3 is −x; nonzero
	/// means open.
	/// </summary>
	private int[]			enabledDir;
	private int[]			moveDir = new int[2];
	
	private bool 			needToTurn = false;
	private float 			actionTimer = 0;
	
	void Start() {
		startPos = this.transform.position;
		patternParent.updateCell(this.transform.localPosition, 1);
		
		changeToIdleState();
		setMaxMoveTime();
		
		moveSpeedMul = eMoveSpeedMul * mSpeed;
		
		if(isButterFly()) {
			src = GetComponent<AudioSource>();
			if(src != null && !User.Instance.SoundEnabled)
				src.Stop();
			lifeTime = GameBalance.BUTTERFLY_LIFE_TIME;
		}
		else
			lifeTime = GameBalance.FROG_LIFE_TIME;
	}
	
	private void setMaxMoveTime() {
		maxMovTime = (objectType == eRoadObjectType.ButterFly) ? 0.2f : 0.35f;
	}
	
	void OnTriggerEnter(Collider other) {
		switch(other.gameObject.layer) {
		case (int)eLayerMask.LM_Player:
			patternParent.updateCell(this.transform.localPosition, 0);
			Gamelogic.GM().playParticleEffect(Constants.eParticelType.FruitEat, transform, objectType);
			// Unity defers Destroy to the end of the frame, so the scoring and achievement calls
			// below still run.
			Destroy(this.gameObject);
			if(isFrog()) {
				Gamelogic.GM().playDelayedSFX(SoundManager.eSoundClip2D.fx_Frog2, 0.1f);
				User.Instance.addStat((int)Constants.eUserStats.FroggEaten, 1);
				Gamelogic.GM().addScore(objectType, true);
				Gamelogic.GM().incPickups();
				
				GameServicesManager.Instance.increaseAchievement("YOUR_ACHIEVEMENT_ID_FROG_1", 1);
				GameServicesManager.Instance.increaseAchievement("YOUR_ACHIEVEMENT_ID_FROG_2", 1);
				GameServicesManager.Instance.increaseAchievement("YOUR_ACHIEVEMENT_ID_FROG_3", 1);
			}
			else if(objectType == eRoadObjectType.ButterFly) {
				SoundManager.Instance.PlayRandom2D(SoundManager.eSoundClip2D.fx_Bite1, 3, 1);
				Gamelogic.GM().addScore(objectType, true);
				Gamelogic.GM().butterFlyTaken();
				Gamelogic.GM().incPickups();
				GameServicesManager.Instance.unlockAchievement("YOUR_ACHIEVEMENT_ID_BUTTERFLY_1");
				GameServicesManager.Instance.increaseAchievement("YOUR_ACHIEVEMENT_ID_BUTTERFLY_2", 1);
				GameServicesManager.Instance.increaseAchievement("YOUR_ACHIEVEMENT_ID_BUTTERFLY_3", 1);
			}
			break;
		// Contact with the SnakeElem layer removes only frogs.
		case (int)Constants.eLayers.SnakeElem:
			RoadObject ro = this.gameObject.GetComponent<RoadObject>();
			if(ro.isFrog()) {
				patternParent.updateCell(this.transform.localPosition, 0);
				Gamelogic.GM().playParticleEffect(Constants.eParticelType.FruitEat, transform, objectType);
				destroyObject(false);
			}
			break;
		}
	}
	void Update () {
		if(!Gamelogic.GM().isIngame())
			return;
		
		lifeTime -= Time.deltaTime;
		if(lifeTime <= 0) {
			patternParent.updateCell(this.transform.localPosition, 0);
			Gamelogic.GM().playParticleEffect(Constants.eParticelType.FruitEat, transform, objectType);
			destroyObject(false);
			return;
		}
		
		switch(aiState) {
		case eAiState.Idle:
			updateIdle();
			break;
		case eAiState.Moving:
			updateMoving();
			break;
		}
	}
	
	private void changeAIState(eAiState newState) {
		aiState = newState;
	}
	
	private void updateIdle() {
		actionTimer -= Time.deltaTime;
		
		if(actionTimer <= mIdleTime*0.5f) {
			if(needToTurn) {
				needToTurn = false;
				transform.LookAt(movingTarget);	
			}
			if(actionTimer <= 0)
				changeToMoveState();
		}
	}
	
	private void changeToIdleState() {
		actionTimer = mIdleTime;
		setMaxMoveTime();
		changeAIState(eAiState.Idle);
	}
	
	private void changeToMoveState() {
		// A zero timer makes updateMoving pick a new step; a nonzero one-frame step starts the hop
		// toward movingTarget.
		actionTimer = movingTarget.sqrMagnitude == 0 ? 0 : Time.deltaTime * moveSpeedMul;
		changeAIState(eAiState.Moving);
	}
	
	private void updateMoving() {
		// A zero timer means a hop just ended or none was planned: re-mark the current cell,
		// choose a one-cell step, and go back to Idle so the turn and wait come first.
		if(actionTimer == 0) {
			startPos = transform.position;
			localPos = transform.localPosition;
			
			patternParent.updateCell(localPos, 1);
			
			List<int> tmpHDirs = new List<int>();
			List<int> tmpVDirs = new List<int>();
			enabledDir = patternParent.getEnabledMoveTarget(transform.localPosition);
			
			// 80% chance of keeping the movement direction
			bool[] keepMovDir = new bool[2] {moveDir[0] == 0 || !(UnityEngine.Random.Range(0, 100) > 20),
											moveDir[1] == 0 || !(UnityEngine.Random.Range(0, 100) > 20)};
			
			if(enabledDir[2] != 0)	tmpHDirs.Add(1);
			if(enabledDir[3] != 0)	tmpHDirs.Add(-1);
			if(enabledDir[1] != 0)	tmpVDirs.Add(1);
			if(enabledDir[0] != 0)	tmpVDirs.Add(-1);
			
			// Set horizontal movement
			int dirRnd = UnityEngine.Random.Range(0, tmpHDirs.Count);
			int chanceRnd = UnityEngine.Random.Range(0, 2); // 50% chance for the one direction to be more favored
			
			if(tmpHDirs.Count > 0) {
				// chanceRnd 0 favours the horizontal axis and 1 the vertical one. An axis with no
				// open direction yields to the other, and the chosen axis zeroes the other
				// component, so steps are never diagonal.
				if(chanceRnd == 0 || tmpVDirs.Count == 0) {
					int sDir = 0;
					
					for(int i=0; i<tmpHDirs.Count; ++i) {
						if(moveDir[0] == tmpHDirs[i]) {
							sDir = moveDir[0];
							break;
						}
						else
							sDir = tmpHDirs[i];
					}
					
					// keepMovDir is true when this axis was still or the roll is 20 or less (21 of
					// 100 values), and then a random open direction is used. Otherwise sDir is
					// used: the previous direction if it is still open, else the last open one.
					moveDir[0] = keepMovDir[0] ? tmpHDirs[dirRnd] : sDir;
					moveDir[1] = 0;
				}
			}
			else
				moveDir[0] = 0;
			
			// Set vertical movement
			dirRnd = UnityEngine.Random.Range(0, tmpVDirs.Count);
			
			if(tmpVDirs.Count > 0) {
				if(chanceRnd == 1 || tmpHDirs.Count == 0) {
					int sDir = 0;
					
					for(int i=0; i<tmpVDirs.Count; ++i) {
						if(moveDir[1] == tmpVDirs[i]) {
							sDir = moveDir[1];
							break;
						}
						else
							sDir = tmpVDirs[i];
					}
					
					moveDir[1] = keepMovDir[1] ? tmpVDirs[dirRnd] : sDir;
					moveDir[0] = 0;
				}
			}
			else
				moveDir[1] = 0;
			
			// With no open direction both components are 0, so the target is the current position
			// and the creature stays put.
			movingTarget = startPos + new Vector3(moveDir[0], 0, moveDir[1])*1;
			needToTurn = true;
			
			changeToIdleState();
			return;
		}
		
		// Clamping lets the last frame land exactly on maxMovTime, which is what the equality
		// check below needs to end the hop.
		actionTimer += Time.deltaTime * moveSpeedMul;
		if(actionTimer > maxMovTime)
			actionTimer = maxMovTime;
		
		Vector3 newPos;
		if(isButterFly())
            newPos = Vector3.Slerp(startPos, movingTarget, (actionTimer/maxMovTime));
        else
            newPos = Mathfx.Berp(startPos, movingTarget, (actionTimer/maxMovTime));

        transform.position = newPos;
		
		if(actionTimer == maxMovTime) {
			// Frees the start cell and leaves the state as Moving with a zero timer, so the next
			// frame picks a new step.
			patternParent.updateCell(localPos, 0);
			actionTimer = 0;
		}
	}
}
