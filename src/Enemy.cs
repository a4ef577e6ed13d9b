/*
 * Moves this enemy in one-unit steps across the XZ plane, each step taking half a second. Update
 * switches from Idle to Moving on the first frame and then calls updateMoving every frame. When a
 * step begins, updateMoving picks a direction from the current x position and lerps from startPos
 * to movingTarget. moveTime doubles as a phase flag: zero means a new step is chosen.
 */
using UnityEngine;

public class Enemy : RoadObject {

	enum eAiState {
		Idle,
		Moving,
	};

	eAiState aiState;

	Vector3 movingTarget;
	Vector3 startPos;

	const float eMoveTimeStamp = 0.5f;
	float moveTime;
	/// <summary>
	/// Per-axis step direction (x, z) that persists between steps; z only ever becomes -1 or 0.
	/// </summary>
	int[] moveDir = new int[2];

	void Start() {
		startPos = this.transform.position;
	}
	
	void Update() {
		switch(aiState) {
		case eAiState.Idle:
			changeAIState(eAiState.Moving);
			break;
		case eAiState.Moving:
			updateMoving();
			break;
		}
	}

	void changeAIState(eAiState newState) {
		aiState = newState;
	}

	void updateMoving() {
		if (moveTime == 0.0f) {
			startPos = this.transform.position;

			// Picking ranDice 0, 1 or 2 gives x = -1, x = 1 or z = -1 respectively.
			int[] ranArr = {-1,1,-1};

			if (this.transform.position.x > 0 && this.transform.position.x < 9f) {
				int ranDice = Random.Range(0,3);
				
				// Each axis keeps its previous direction unless it was zero or a roll of 0..40 out
				// of 0..99 comes up.
				bool[] changeMovingDir = {moveDir[0] == 0 || Random.Range(0,100) <= 40,moveDir[1] == 0 || Random.Range(0,100) <= 40};
				
				moveDir[0] = changeMovingDir[0] ? (ranDice < 2 ? ranArr[ranDice] : 0) : moveDir[0];
				moveDir[1] = changeMovingDir[1] ? (ranDice >= 2 ? -1 : 0) : moveDir[1];

				// If only one axis was rerolled, the result can be diagonal, so the z part is
				// dropped.
				if (moveDir[0] != 0 && moveDir[1] != 0) {
					moveDir[1] = 0;
				}
				// set random move
			} else if (this.transform.position.x <= 0) {
				int ranDice = Random.Range(0,2);
				
				moveDir[0] = (ranDice)==0 ? 1 : 0;
				moveDir[1] = (ranDice)>=1 ? -1 : 0;
			} else {
				// set move to center

				int ranDice = Random.Range(0,2);
				
				moveDir[0] = (ranDice)==0 ? -1 : 0;
				moveDir[1] = (ranDice)>=1 ? -1 : 0;
			}
			movingTarget = startPos + new Vector3(moveDir[0],0,moveDir[1]) * 1f;
			this.transform.LookAt(movingTarget);
		}

		moveTime += Time.deltaTime;

		// Clamping lets the lerp land exactly on the target and makes the equality check below
		// true. With deltaTime 0.2, moveTime goes 0.2, 0.4, then 0.6 is clamped to 0.5, so t = 1
		// and the step ends.
		if (moveTime > eMoveTimeStamp) {
			moveTime = eMoveTimeStamp;
		}

		Vector3 newPos = Vector3.Lerp(startPos, movingTarget,moveTime/eMoveTimeStamp);
		this.transform.position = newPos;

		if (moveTime == eMoveTimeStamp){
			moveTime = 0.0f;
		}
	}

}
