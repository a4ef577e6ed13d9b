/*
 * Keeps the player's saved progress and settings in one serializable UserData object behind a
 * singleton that is created on first use, and moves it to and from PlayerPrefs. On first access
 * Instance builds the User, runs loadData and applies the saved graphics quality. loadData
 * decrypts with RC4, unzips and parses JSON, falling back to the backup key and then to the
 * defaults from init; saveData does the same steps in reverse. Every other member changes data in
 * memory only, so changes are lost unless saveData runs afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One counter, kept as an id/value pair in a list because JsonUtility cannot serialize a
/// Dictionary.
/// </summary>
[System.Serializable]
public class UserStat
{
    public int sID;
    public int val;
}

/// <summary>
/// Holds every saved field. Flags are ints holding 0 or 1, and timers are DateTime tick counts,
/// matching how User reads and writes them.
/// </summary>
[System.Serializable]
public class UserData
{
    public List<int> hiScores = new List<int>();
    public List<int> hiScoresSent = new List<int>();
    public int coin;
    public List<int> snakes = new List<int>();
    public int lastSelectedSnake;
    public int lastSelectedArena;
    public float distanceTaken;
    public long bonusTimer;
    public int bonusTaken;
    public int graphicsQuality;
    public int controlMethod;
    public List<int> tutorialsCompleted = new List<int>();
    public int version;
    public int autoDetail;
    public int ratingState;
    public long ratingTimer;
    public long lastButterFlyTimer;
    public int sGamblingRound;
    public int sNextFixedSnakeRewardRound;
    public int sLastUniqueSnakeRewarded;
    public int sFailedRounds;
    public float soundVol;
    public float musicVol;
    public int specialOffer;
    public int batterySaveMode;
    public int premiumUser;
    public List<UserStat> stats = new List<UserStat>();
    public int supportedLang;
    public int langSetup;
    public List<int> androidGamesVisited = new List<int>();
    public List<int> iosGamesVisited = new List<int>();
    public int isUserLogoutFromGS;
    public int isUserCancelLoginToGS;
}

[System.Serializable]
public class AchiData
{
	public string achID;
	public float val;
}

public class User
{
    private static User _instance = null;

    /// <summary>
    /// Null until init or loadData fills it, and every accessor dereferences it.
    /// </summary>
    private UserData data;
    /// <summary>
    /// Tick count of the last backup write. It starts at construction time, so the backup key is
    /// written only once the saveData interval has passed since then.
    /// </summary>
    private long saveTimer;
    /// <summary>
    /// This is not part of UserData, so it is not saved and starts at zero on each run.
    /// </summary>
    private float ingameAdSession;

    //--------------------------------------
    public User()
    {
        saveTimer = Util.GetNow().Ticks;
    }
    public UserData Data { get { return data; } }

    public static User Instance
    {
        get
        {
            // _instance is assigned before loadData because loadData stores the parsed data
            // through _instance.
            if (_instance == null)
            {
                _instance = new User();
                _instance.loadData();
				
				Util.setGraphicsQuality((Constants.eGraphicsQuality)_instance.GraphicsQuality);
			}

            return _instance;
        }
        // The setter is empty, so assignments are ignored and the instance only ever comes from
        // the getter.
        private set { }
    }


    /// <summary>
    /// Replaces whatever was loaded with defaults: one high-score slot per arena, three tutorial
    /// flags and one stat per eUserStats value below Any.
    /// </summary>
    public void init()
    {
        data = new UserData();

        for (int i = 0; i < GameBalance.MAX_ARENA; ++i )
        {
            data.hiScores.Add(0);
            data.hiScoresSent.Add(0);
        }

        data.coin = 0;
        data.lastSelectedSnake = 1;
        data.lastSelectedArena = 0;
        data.distanceTaken = 0;
        data.bonusTimer = Util.GetNow().Ticks;
        data.bonusTaken = 0;
        data.lastButterFlyTimer = Util.GetNow().Ticks;
        data.graphicsQuality = (int)GameBalance.defaultGraphQuality;
        data.controlMethod = (int)Constants.eControlMethod.SWIPE;

        for (int i = 0; i < 3; ++i )
        {
            data.tutorialsCompleted.Add(0); //initial tutorials
        }
        
        data.version = 8;
        data.autoDetail = 0; //detail or simply
        data.ratingState = (int)Constants.eRatingState.NotSet;
        data.ratingTimer = Util.GetNow().Ticks;

        data.sGamblingRound = 1; //gambling reward start round
        data.sNextFixedSnakeRewardRound = 1; //fixed reward start round
        data.sLastUniqueSnakeRewarded = 0; //last unique snake has been rewarded with def id = 0
        data.sFailedRounds = 0; //rounds passed w/o reward

        // Snake 1 skips the achievement increments in addSnake, so setting up defaults reports no
        // progress.
        addSnake(1); //natural snake by default

        // Stat ids run from 0 to Any minus one, the ids getStat and addStat look for. For any
        // other id getStat returns 0 and addStat does nothing.
        for (Constants.eUserStats i = 0; i < Constants.eUserStats.Any; ++i )
        {
            UserStat us = new UserStat();
            us.sID = (int)i;
            us.val = 0;
            data.stats.Add(us);
        }

        data.soundVol = 0.5f;
        data.musicVol = 0.5f;
        data.specialOffer = 0;
        data.batterySaveMode = 0;
        data.premiumUser = 0;
        data.supportedLang = (int)Constants.eSupportedLangs.EN;
        data.langSetup = 0;
        data.isUserLogoutFromGS = 0;
        data.isUserCancelLoginToGS = 0;
    }

    public void reset()
    {
        init();
    }

    /// <summary>
    /// Example: if the primary save fails to decode, data resets to defaults and this method runs
    /// again with true. If the backup also fails, that second call does not recurse again because
    /// loadAgainFromBSave is now true, and the defaults stay.
    /// </summary>
    public void loadData(bool loadAgainFromBSave = false)
    {
        string file = string.Empty;
        bool bSave = false;

        try
        {
            file = !loadAgainFromBSave ? PlayerPrefs.GetString("PlayerData", string.Empty) : PlayerPrefs.GetString("PlayerDataB", string.Empty);

            // With no save yet, it starts from defaults and writes them out, so the next start
            // finds data.
            if (string.IsNullOrEmpty(file))
            {
                reset();
                saveData();
                return;
            }
        }
        catch (System.Exception)
        {
            // Reading the primary key threw. bSave marks that the text came from the backup, so a
            // later decode failure does not retry the backup again.
            try
            {
                file = PlayerPrefs.GetString("PlayerDataB", string.Empty);
                bSave = true;

                if (string.IsNullOrEmpty(file))
                {
                    // Unlike the empty-primary case, these defaults are not saved.
                    reset();
                    return;
                }
            }
            catch (System.Exception) { reset(); return; }
        }

        try
        {
            // Reverses saveData: RC4 decrypt, then unzip, then JSON parse.
            string decr = RC4.Decrypt("<SAVE_DATA_KEY>", file);

            string str = Zipper.UnzipString(decr);

            Debug.Log("loadData@2 - " + str.Length);

            UserData usrDat = JsonUtility.FromJson<UserData>(str);
            _instance.data = usrDat;

            checkData();
        }
        catch (System.Exception e)
        {
            // Reset comes first so data is valid even if the retry fails too; a successful retry
            // then replaces these defaults.
            reset();

            if (!bSave && !loadAgainFromBSave)
                loadData(true);

            Debug.Log("loadData - Exception - " + e.ToString());
        }
    }

    /// <summary>
    /// Encodes the whole UserData as JSON, zips it, then RC4-encrypts it, and stores the text under
    /// PlayerData on every call.
    /// </summary>
    public void saveData()
    {
        data.version = 8;

        string str = JsonUtility.ToJson(data);

        string zip = Zipper.ZipString(str);

        string cr = RC4.Encrypt("<SAVE_DATA_KEY>", zip);

        // The backup key PlayerDataB is refreshed only once the interval since saveTimer has
        // passed, so the backup may hold an older copy than the primary.
        if (Util.isTimeElapsed(saveTimer, 300))
        {
            saveTimer = Util.GetNow().Ticks;
            PlayerPrefs.SetString("PlayerData", cr);
            PlayerPrefs.SetString("PlayerDataB", cr);
        }
        else
        {
            PlayerPrefs.SetString("PlayerData", cr);
        }
    }

    public void checkData()
    {
        bool bSave = false;

        if (bSave)
            saveData();
    }

    public int GraphicsQuality
    {
        get { return data.graphicsQuality; }
        set { data.graphicsQuality = value; }
    }

    public void setLastSelectedArena(eRoadPatternType arena)
    {
        data.lastSelectedArena = (int)arena;
    }

    public int getLastSelectedArena()
    {
        return data.lastSelectedArena;
    }

    /// <summary>
    /// Only a strictly higher score is stored, marked as sent and submitted; equal or lower scores
    /// return false. gm must be below hiScores.Count, since List indexing throws otherwise.
    /// </summary>
    public bool setHiScore(int gm, int newScore)
    {
        if (newScore > data.hiScores[gm])
        {
            data.hiScores[gm] = newScore;

            setSubmittedHiScore(gm, newScore);

            GameServicesManager.Instance.submitScore(Constants.getLeadBoardsID(gm), newScore);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Overwrites an existing slot. For an index at or past the end it appends, so the value lands
    /// at index Count.
    /// </summary>
    public void setSubmittedHiScore(int gm, int newScore)
    {
        if (gm < data.hiScoresSent.Count)
            data.hiScoresSent[gm] = newScore;
        else
            data.hiScoresSent.Add(newScore);
    }

    public void checkNeedReSubmitHiScores()
    {
        // Walks only the indices both lists share, and resubmits each positive high score whose
        // sent entry is non-zero.
        for (int i = 0; i < data.hiScores.Count && i < data.hiScoresSent.Count; ++i)
            if (data.hiScores[i] > 0 && data.hiScoresSent[i] != 0)
            {
                GameServicesManager.Instance.submitScore(Constants.getLeadBoardsID(i), data.hiScores[i]);
            }
    }

    public int getHiScore(int gm)
    {
        return gm < data.hiScores.Count ? data.hiScores[gm] : 0;
    }

    public void addDistanceTaken(float dist)
    {
        data.distanceTaken += dist;
    }

    /// <summary>
    /// The theme is not stored. It follows from LastSelectedSnake through GameBalance, so changing
    /// the snake changes the theme.
    /// </summary>
    public int getRoadTheme()
    {
        return (int)GameBalance.getRoadThemeBySnake (LastSelectedSnake);
    }

    /// <summary>
    /// Snake ids are kept without duplicates, in the order they were gained, which is the order
    /// getSnakeByIdx indexes. Each new id other than 1 adds one to both achievements.
    /// </summary>
    public void addSnake(int snakeID)
    {
        bool existSnake = false;

        for (int i = 0; i < data.snakes.Count; ++i)
        {
            if (data.snakes[i] == snakeID)
            {
                existSnake = true;
                break;
            }
        }

        if (!existSnake)
        {
            if (snakeID != 1)
            {
                GameServicesManager.Instance.increaseAchievement("<ACHIEVEMENT_NEWBIE_ID>", 1);
                GameServicesManager.Instance.increaseAchievement("<ACHIEVEMENT_PRO_ID>", 1);
            }

            data.snakes.Add(snakeID);
        }
    }

    public List<int> Snakes
    {
        get { return data.snakes; }
    }

    public bool hasSnake(int snakeID)
    {
        for (int i = 0; i < data.snakes.Count; ++i)
        {
            if (data.snakes[i] == snakeID)
                return true;
        }

        return false;
    }

    public int getSnakeByIdx(int idx)
    {
        // Returns -1 for an index outside the list.
        return idx < 0 || idx >= data.snakes.Count ? -1 : data.snakes[idx];
    }

    public int LastSelectedSnake
    {
        get { return data.lastSelectedSnake; }
        set { data.lastSelectedSnake = value; }
    }

    public int getCollectedSnakes()
    {
        return data.snakes.Count;
    }

	/// <summary>
	/// Negative amounts spend coins. Example: with 30 coins, addCoin(-50) gives -20, so the balance
	/// goes back to 30 and false is returned. An int overflow that wraps below zero is refused the
	/// same way.
	/// </summary>
	public bool addCoin(int csh)
	{
		int c = data.coin;
		data.coin += csh;
	
		if (data.coin < 0)
		{
			data.coin = c;
			return false;
		}

		return true;
	}

	public int Coin
	{
		get { return data.coin; }
	}
	
	public int GamblingRound
	{
		get { return data.sGamblingRound; }
		set { data.sGamblingRound = value; }
	}

    public int FailedRounds
    {
        get { return data.sFailedRounds; }
        set { data.sFailedRounds = value; }
    }

    public int NextFixedRewardRound
    {
        get { return data.sNextFixedSnakeRewardRound; }
        set { data.sNextFixedSnakeRewardRound = value; }
    }

    public int LastUniqueSnakeRewarded
    {
        get { return data.sLastUniqueSnakeRewarded; }
        set { data.sLastUniqueSnakeRewarded = value; }
    }

    public long LastButterFlyTimer
    {
        get { return data.lastButterFlyTimer; }
    }

    public void resetLastButterFlyTimer()
    {
        data.lastButterFlyTimer = Util.GetNow().Ticks;
    }

    /// <summary>
    /// The butterfly timer uses the same Util.isTimeElapsed check that saveData uses with 300.
    /// </summary>
    public bool canSeeButterFly()
    {
        return Util.isTimeElapsed(LastButterFlyTimer, GameBalance.NEXT_BUTTER_FLY_TIME_IN_SEC);
    }
	
	public long BonusTimer
	{
		get { return data.bonusTimer; }
		set { data.bonusTimer = value; }
	}

	public bool IsBonusTaken
	{
        get { return data.bonusTaken == 1; }
	}

	public void setBonusTaken()
	{
        data.bonusTaken = 1;
	}

	/// <summary>
	/// Starts the next bonus cycle by clearing the taken flag and restarting the timer from now.
	/// </summary>
	public void setNextBonus()
	{
        data.bonusTaken = 0;
		data.bonusTimer = Util.GetNow().Ticks;
	}

	public bool PremiumUser
	{
		get { return data.premiumUser == 1; }
        set { data.premiumUser = value ? 1 : 0; }
	}
    
	public int ControlMethod
	{
		get { return data.controlMethod; }
		set { data.controlMethod = value; }
	}
	
	public bool isTutorialCompleted(int tutorial)
	{
		// Indices outside the list count as not completed.
		return tutorial >= 0 && tutorial < data.tutorialsCompleted.Count ? data.tutorialsCompleted[tutorial] == 1 : false;
	}

	/// <summary>
	/// Returns true only when a tutorial changes from not completed to completed. On a list shorter
	/// than the index, only 1 or 2 is accepted, and a 1 is appended at the end rather than at that
	/// index; with one stored flag, completing tutorial 2 sets index 1.
	/// </summary>
	public bool completeTutorial(int tutorial)
	{
		if (tutorial >= 0 && tutorial < data.tutorialsCompleted.Count)
        {
			if (data.tutorialsCompleted[tutorial] == 0)
            {
				data.tutorialsCompleted[tutorial] = 1;
				return true;
			}
        }
		else //if is dynamic tutorial
        {
			if (tutorial > 0 && tutorial < 3)
            {
				data.tutorialsCompleted.Add(1);
				return true;
			}
		}
		
		return false;
	}

	public int AutoDetail
	{
		get { return data.autoDetail; }
		set { data.autoDetail = value; }
	}

	public int RatingState
	{
		get { return data.ratingState; }
		set { data.ratingState = value; }
	}

	public bool CanRate()
	{
		// A rating request stays possible while the state is unset or was ignored; any other state
		// stops it.
		return data.ratingState == (int)Constants.eRatingState.NotSet 
            || data.ratingState == (int)Constants.eRatingState.Ignored;
	}
	
	public long RatingTimer
	{
		get { return data.ratingTimer; }
		set { data.ratingTimer = value; }
	}

	public bool SoundEnabled
	{
		// There is no separate on/off flag, so a volume of 0 means off, both here and for music.
		get { return data.soundVol > 0f; }
	}

	public bool MusicEnabled
	{
		get { return data.musicVol > 0f; }
	}

	public float SoundVolume
	{
		get { return data.soundVol; }
		set { data.soundVol = value; }
	}

	public float MusicVolume
	{
		get { return data.musicVol; }
		set { data.musicVol = value; }
	}
	
	public float IngameAdSession
	{
		get { return ingameAdSession; }
		set { ingameAdSession = value; }
	}
	
	public bool isSpecialOfferActivated()
	{
		return data.specialOffer == 1;
	}

	public void specialOfferActivated()
	{
		data.specialOffer = 1;
	}
	
	public bool BatterySaveMode
	{
		get { return data.batterySaveMode == 1; }
        set { data.batterySaveMode = value ? 1 : 0; }
	}

    public Constants.eSupportedLangs SupportedLang
    {
        get { return (Constants.eSupportedLangs)data.supportedLang; }
        set { data.supportedLang = (int)value; }
    }

    public bool isLangSet
    {
        get { return data.langSetup == 1; }
        set { data.langSetup = value ? 1 : 0; }
    }

    public bool isGameCheckedOut(Constants.eGalnoDexGames id)
    {
        // Checks only androidGamesVisited.
        for (int i = 0; i < data.androidGamesVisited.Count; ++i)
        {
            if (data.androidGamesVisited[i] == (int)id)
                return true;
        }

        return false;
    }

    public bool isAnyGameUnChecked()
    {
        // Covers the games from HTRP up to but not including FGT.
        for (Constants.eGalnoDexGames i = Constants.eGalnoDexGames.HTRP; i < Constants.eGalnoDexGames.FGT; ++i )
        {
            if (!isGameCheckedOut(i))
                return true;
        }

        return false;
    }

    public bool gameCheckedOut(Constants.eGalnoDexGames id)
    {
        // Each game id is recorded once; false means it was already there.
        if (isGameCheckedOut(id))
            return false;

        data.androidGamesVisited.Add((int)id);
        return true;
    }

    public bool isLogoutedFromGS()
    {
        return data.isUserLogoutFromGS == 1;
    }

    public void setLogoutFromGS(bool val)
    {
        data.isUserLogoutFromGS = val ? 1 : 0;
    }

    public bool isCanceledToLoginGS()
    {
        return data.isUserCancelLoginToGS == 1;
    }

    public void setCancelToGS(bool val)
    {
        data.isUserCancelLoginToGS = val ? 1 : 0;
    }

    public bool canLoginToGS()
    {
        // Login is allowed only when neither the cancel flag nor the logout flag is set.
        return !isCanceledToLoginGS() && !isLogoutedFromGS();
    }
        

    //------------------------------------------ USER STATS
    public void addStat(int stat, int val)
    {
        // Adds to the first entry with that id. An id with no entry is ignored.
        for (int i = 0; i < data.stats.Count; ++i)
        {
            if (data.stats[i].sID == stat)
            {
                data.stats[i].val += val;
                break;
            }
        }
    }

    public int getStat(int stat)
    {
        for (int i = 0; i < data.stats.Count; ++i)
        {
            if (data.stats[i].sID == stat)
                return data.stats[i].val;
        }

        return 0;
    }

    public string getStatAsString(int stat = -1)
    {
        // With no argument a random id is picked, and because Random.Range on ints excludes the
        // upper bound, it is 0, 1 or 2.
        if (stat == -1)
            stat = Random.Range(0, 3);

        for (int i = 0; i < data.stats.Count; ++i)
        {
            if (data.stats[i].sID == stat)
            {
                // Text comes back only above each threshold, otherwise null, which callers must
                // handle. Example: FruitEaten at 51 is formatted into STAT_1 and at 50 gives null;
                // the other two need more than 20.
                switch ((Constants.eUserStats)stat)
                {
                    case Constants.eUserStats.FruitEaten:
                        return data.stats[i].val > 50 ? string.Format(Localization.Instance.getText(Constants.eLocStrings.STAT_1), data.stats[i].val) : null;
                    case Constants.eUserStats.FroggEaten:
                        return data.stats[i].val > 20 ? string.Format(Localization.Instance.getText(Constants.eLocStrings.STAT_2), data.stats[i].val) : null;
                    case Constants.eUserStats.PowerupTaken:
                        return data.stats[i].val > 20 ? string.Format(Localization.Instance.getText(Constants.eLocStrings.STAT_3), data.stats[i].val) : null;
                }
            }
        }

        return null;
    }
	
}
