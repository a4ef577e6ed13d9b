using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Stand-in for the game services plugin (sign-in, leaderboards, achievements). There is no
/// service here: what the game reports is kept in memory, in the public dictionaries below.
/// </summary>
public class GameServicesManager : MonoBehaviour
{
	public static GameServicesManager Instance;

	// achievement id -> steps reported
	public Dictionary<string, int> achievementSteps = new Dictionary<string, int>();
	// achievement id -> unlocked
	public Dictionary<string, bool> unlockedAchievements = new Dictionary<string, bool>();
	// leaderboard id -> best score submitted
	public Dictionary<string, long> scores = new Dictionary<string, long>();

	// whether the user may be signed in (not logged out, not cancelled), as of the last check
	public bool isSignedIn = false;
	public int loginChecks = 0;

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
		unlockedAchievements[id] = true;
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
		loginChecks++;
		isSignedIn = User.Instance.canLoginToGS();
	}
}
