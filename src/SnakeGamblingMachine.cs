/*
 * Holds scene references to the gambling reward object and its animator.
 */
using UnityEngine;

public class SnakeGamblingMachine:MonoBehaviour {

	public GameObject		snakeRewardGO;
	public Animator			gamblingAnimator;
}
