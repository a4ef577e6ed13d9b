/*
 * Picks the snake given by one gambling round and updates the user's gambling counters.
 * gamblingSnake applies its steps in order, and later steps can override or fill in earlier ones.
 * The steps are: scripted rewards on fixed rounds; an old snake after two new wins in a row
 * without the special offer; pity rewards after three or more failed rounds; a random roll over
 * rarity categories; and finally an old snake if nothing new is left. Old snakes are drawn without
 * repeats from a bag of collected non-Unique snakes, refilled when empty.
 */
using UnityEngine;
using System.Collections.Generic;
using static Constants;

public static class SnakeGambling {

	private static List<eSnakeType>		oldSnakes			= new List<eSnakeType>();
	/// <summary>
	/// Number of consecutive rounds that gave a new snake; reset to 0 whenever an old one is given.
	/// </summary>
	private static int					lastWonSnakes		= 0;

	static private void generateOldSnakes() {
		oldSnakes.Clear();
		
		eSnakeType tmp;
		for(int i=0; i<User.Instance.getCollectedSnakes(); ++i) {
			tmp = (eSnakeType) User.Instance.getSnakeByIdx(i);
			if(GameBalance.getSnakeInfo((int) tmp).sCategory == eSnakeCategory.Unique)
				continue;
			oldSnakes.Add(tmp);
		}
	}

	static public void updateOldSnakes() {
		if(oldSnakes.Count == 0)
			generateOldSnakes();
	}

	static private eSnakeType getNextOldSnake() {
		if(oldSnakes.Count <= 0)
			generateOldSnakes();

		int rndValue = UnityEngine.Random.Range(0, oldSnakes.Count);
		eSnakeType tmp = oldSnakes[rndValue];
		oldSnakes.RemoveAt(rndValue);
		
		return tmp;
	}
	
	static public SnakeGamblingReward gamblingSnake() {
		eSnakeType sType	= eSnakeType.Invalid;
		int uSCount		= User.Instance.getCollectedSnakes();
		bool isNew		= false;
		bool fixedReward	= false;
		
		if(User.Instance.GamblingRound == User.Instance.NextFixedRewardRound) {
			if(User.Instance.isSpecialOfferActivated()) {
				fixedReward = true;
				if(User.Instance.GamblingRound <= GameBalance.GAMBLING_FIRST_RARE_SNAKE_ROUND) {
					sType = GameBalance.getNextSnakeReward(User.Instance.Snakes, eSnakeCategory.Rare);
					isNew = true;
				}
			}
			else {
				if(User.Instance.GamblingRound == 1) {
					sType = GameBalance.getNextSnakeReward(User.Instance.Snakes, eSnakeCategory.Common);
					User.Instance.NextFixedRewardRound = GameBalance.GAMBLING_FIRST_RARE_SNAKE_ROUND;
					isNew = true;
				}
				else if(User.Instance.GamblingRound == GameBalance.GAMBLING_FIRST_RARE_SNAKE_ROUND) {
					sType = GameBalance.getNextSnakeReward(User.Instance.Snakes, eSnakeCategory.Rare);
					isNew = true;
				}
			}
		}
		
		// A fixed reward forces a roll of 1, so the first chance check takes the new-snake branch
		// whenever SNAKE_GAMBLING_CHANCES[0] is at least 1.
		int rndValue = !fixedReward ? UnityEngine.Random.Range(0, 100) : 1;
		
		if(!User.Instance.isSpecialOfferActivated() && lastWonSnakes >= 2) {
			isNew = false;
			sType = getNextOldSnake();
		}

		// Pity ladder: 3 failed rounds tries Common, 4 also tries Rare if no Common is left, and 5
		// also tries Unique.
		if(User.Instance.FailedRounds >= 3) {
			sType = GameBalance.getNextSnakeReward(User.Instance.Snakes, eSnakeCategory.Common);
			if(sType != eSnakeType.Invalid)
				isNew = true;
			else if (User.Instance.FailedRounds >= 4) {
				sType = GameBalance.getNextSnakeReward(User.Instance.Snakes, eSnakeCategory.Rare);
				if(sType != eSnakeType.Invalid)
					isNew = true;
				else if (User.Instance.FailedRounds >= 5) {
					sType = GameBalance.getNextSnakeReward(User.Instance.Snakes, eSnakeCategory.Unique);
					if(sType != eSnakeType.Invalid)
						isNew = true;
				}
			}
		}
		
		if(sType == eSnakeType.Invalid) {
			bool addExtraGamblingChance = false;
		
			if(rndValue <= GameBalance.SNAKE_GAMBLING_CHANCES[0]) {
				rndValue = UnityEngine.Random.Range(0, 100);
				int[] sGC = GameBalance.getSnakeGamblingChances(User.Instance.Snakes, User.Instance.GamblingRound - User.Instance.LastUniqueSnakeRewarded,
																	User.Instance.GamblingRound >= GameBalance.MIN_ROUND_TO_GET_FIRST_UNIQUE_SNAKE);
				// The second roll gives Unique for 0..sGC[1], Rare above that up to sGC[0]+sGC[1],
				// and Common above that; with sGC {20, 5} that is 0–5 Unique, 6–25 Rare and 26–99
				// Common.
				int uLimit = sGC[0] + sGC[1]; 
				
				if(rndValue > uLimit)
					sType = GameBalance.getNextSnakeReward(User.Instance.Snakes, eSnakeCategory.Common);
				else if(rndValue > sGC[1] && rndValue <= uLimit) {
					sType = GameBalance.getNextSnakeReward(User.Instance.Snakes, eSnakeCategory.Rare);
					if(!User.Instance.isSpecialOfferActivated() && User.Instance.GamblingRound < GameBalance.GAMBLING_FIRST_RARE_SNAKE_ROUND)
						User.Instance.NextFixedRewardRound = User.Instance.GamblingRound;
				}
				else {
					sType = GameBalance.getNextSnakeReward(User.Instance.Snakes, eSnakeCategory.Unique);
					addExtraGamblingChance = true;
				}
				isNew = true;
			}
			else {
				sType = getNextOldSnake();
			}
			
			// A Unique pick records this round, and the round gap since then is passed to
			// getSnakeGamblingChances.
			if(addExtraGamblingChance)
				User.Instance.LastUniqueSnakeRewarded = User.Instance.GamblingRound;
		}
		
		if(sType == eSnakeType.Invalid) {
			isNew = false;
			sType = getNextOldSnake();
		}
		
		if(isNew) {
			User.Instance.FailedRounds = 0;
			lastWonSnakes++;
		}
		else {
			lastWonSnakes = 0;
			if(User.Instance.FailedRounds < 0)
				User.Instance.FailedRounds = 0;
			User.Instance.FailedRounds++;
		}
		
		User.Instance.GamblingRound++;
		User.Instance.saveData();
		
		Debug.Log("GamblinSnake@2: " + sType + "(" + isNew + ") " + User.Instance.GamblingRound + " " + User.Instance.Coin + " OLD snakes: " + oldSnakes.Count);
		
		SnakeGamblingReward newSnake;
		newSnake.sType		= sType;
		newSnake.wasNewSnake = isNew;
		return newSnake;
	}
}
