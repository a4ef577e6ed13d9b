using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Stand-in for the game services plugin (sign-in, leaderboards, achievements). There is no
/// service here: the steps and scores the game reports are kept in memory, in the public
/// dictionaries below.
/// </summary>
public class GameServicesManager : MonoBehaviour
{
	public static GameServicesManager Instance;

	// achievement id -> steps reported
	public Dictionary<string, int> achievementSteps = new Dictionary<string, int>();
	// leaderboard id -> best score submitted
	public Dictionary<string, long> scores = new Dictionary<string, long>();

	void Awake()
	{
		Instance = this;
	}

	public void increaseAchievement(string id, int steps)
	{
		int val;
		achievementSteps.TryGetValue(id, out val);
		achievementSteps[id] = val + steps;
	}

	public void unlockAchievement(string id)
	{
	}

	/// <summary>
	/// A leaderboard keeps the best score it was sent.
	/// </summary>
	public void submitScore(string boardId, long score)
	{
		long best;
		if (!scores.TryGetValue(boardId, out best) || score > best) {
			scores[boardId] = score;
		}
	}

	public void checkLogin()
	{
	}
}
