/*
 * Holds the game's tuning values as static constants and tables, along with helpers that look
 * things up in them. Each helper scans a small array or a dictionary keyed by object type and
 * returns a fallback value when nothing matches, so callers get a default instead of an exception
 * for unknown keys. Random picks use UnityEngine.Random.Range in its integer form, whose upper
 * bound is exclusive. The SNAKES roster feeds the catalogue lookups, the gamble odds and the
 * reward picks, all of which compare each entry's type, cast to int, against plain int ids. The
 * milestone lengths in SNAKE_GOOD_METER_DATAS drive the text, reward and move-time lookups.
 */
using UnityEngine;
using System.Collections.Generic;

public static class GameBalance
{
    /// <summary>
    /// This field is neither const nor readonly, so code anywhere can reassign it at runtime.
    /// </summary>
    public static Constants.eGraphicsQuality defaultGraphQuality = Constants.eGraphicsQuality.High;



    public const float eMaxSnakeSpeed = 2.0f;
    public const float eSnakeMoveStep = 1.0f;

    // Snake must commit move after moveTime has passed
    public const float eBasicMoveTimeStamp = 0.35f;
    public const float eBasicCamFollowTime = 0.4f;
    /// <summary>
    /// This is the shortest move interval. getSnakeGoodMeterSpeed steps down from
    /// eBasicMoveTimeStamp toward this value and also falls back to it.
    /// </summary>
    public const float eFrenzyMoveTimeStamp = 0.2f;
    public const float eBoostTimeStamp = 0.1f;
    public const float eWaitingTimeBeforeMove = 0.2f;
    public const float NEXT_ROAD_GEN_DISTANCE = 20f;
    public const float ROAD_LENGTH = 20f;
    public const float NEXT_DISTANCE_TAG_DIST = 50f;

    public const int MAX_ARENA = 8;


    public static readonly int[] PATTERN_SIZE =
    {
        20,
        20
    };

    /// <summary>
    /// getRandomObstacle picks a row by the road object type minus two. Each row lists values that
    /// are cast to eObstacleType, and row 0 doubles as the fallback for out-of-range types.
    /// </summary>
    public static readonly int[][] OBSTACLES =
    {
        // Emtpy 
        new int[1]{0},

        new int[1]{51},

        new int[1]{151},

        new int[1]{251}
    };

    /// <summary>
    /// Maps the enum's underlying value to a row and returns a random entry from it. Types outside
    /// the table get row 0's first entry.
    /// </summary>
    public static eObstacleType getRandomObstacle(eRoadObjectType obsType)
    {
        // For example, an obsType whose underlying value is 3 reads row 1, while values below 2
        // give a negative index and take the fallback.
        int index = (int)obsType - 2;
        if (index >= 0 && index < OBSTACLES.Length)
        {
            int count = OBSTACLES[index].Length;
            // The exclusive upper bound keeps the index within 0..count-1. With one entry per row,
            // the pick is always that entry.
            return (eObstacleType)OBSTACLES[index][Random.Range(0, count)];
        }
        return (eObstacleType)OBSTACLES[0][0];
    }

    // Per game slowmotion spawn
    private static readonly int[] SLOWMO_SPAWN_TIME = { 30, 50 };

    // Powerups
    public static readonly PowerupData[] Powerups =
    {
        new PowerupData(ePowerup.Invulnerablity, 6f, "SNEK MODE", false),
        new PowerupData(ePowerup.SlowMotion, 5f, "DRUNK MODE", false),
        new PowerupData(ePowerup.ExtraLife, 0f, "EXTRA LIFE", true)
    };

    /// <summary>
    /// Because the upper bound is exclusive, the result lies in 30..49, not 30..50.
    /// </summary>
    public static int getSlowMoSpawnTime()
    {
        return Random.Range(GameBalance.SLOWMO_SPAWN_TIME[0], GameBalance.SLOWMO_SPAWN_TIME[1]);
    }

    // Per game frog spawn
    private static readonly int[] FROG_SPAWN_TIME = { 5, 15 };
    public static readonly int FROG_LIFE_TIME = 10;

    // Butterflies
    public const int BUTTERFLY_CHANCE = 10;
    public const int NEXT_BUTTER_FLY_TIME_IN_SEC = 50;
    public const int BUTTERFLY_LIFE_TIME = 20;
    public static readonly int[] BUTTERFLY_REWARDS = new int[] { 10, 20 };

    public static int getFrogSPawnTime()
    {
        // The random part lies in 5..14, so adding FROG_LIFE_TIME gives 15..24.
        return Random.Range(GameBalance.FROG_SPAWN_TIME[0], GameBalance.FROG_SPAWN_TIME[1]) + GameBalance.FROG_LIFE_TIME;
    }

    public const int DISTANCE_SCORE_VAL = 10;
    // Max combo level
    public const float COMBO_BREAK_TIME = 6f; // Seconds
    public const int MAX_COMBO_LEVEL = 40;
    public const int COMBO_STEP = 5;
    /// <summary>
    /// There are four bands. getComboColor splits MAX_COMBO_LEVEL evenly across them, so adding or
    /// removing a colour changes every band's width.
    /// </summary>
    private static readonly Color[] COMBO_COLORS =
        {
             new Color(1f, 0.517f, 0.176f),
             new Color(1f, 0.733f, 0.153f),
            new Color(1f, 1f, 0f),
          new Color(0.698f, 1f, 0f)
        };

    /// <summary>
    /// Returns the colour of the first band whose upper edge reaches comboLevel. Levels at or below
    /// zero get the first colour.
    /// </summary>
    public static Color getComboColor(int comboLevel)
    {
        // With 40 levels and 4 colours the step is 10, and integer division drops any remainder.
        int step = GameBalance.MAX_COMBO_LEVEL / COMBO_COLORS.Length;
        for (int i = 1; i <= COMBO_COLORS.Length; i++)
        {
            // Levels 0..10 give colour 0, 11..20 give colour 1, 21..30 give colour 2, and 31..40
            // give colour 3. For example, level 15 fails at i=1 (10) and matches at i=2 (20).
            if (i * step >= comboLevel)
            {
                return GameBalance.COMBO_COLORS[i - 1];
            }
        }
        // Only levels above 40 reach this line, and they keep the last colour.
        return GameBalance.COMBO_COLORS[GameBalance.COMBO_COLORS.Length - 1];
    }

    // Score 
    private static readonly Dictionary<eRoadObjectType, int[]> GAMEOBJECT_SCORES = new Dictionary<eRoadObjectType, int[]>()
    {
        { eRoadObjectType.Fruit_Apple,      new int[]{1000, 1}},
        { eRoadObjectType.Fruit_Orange,     new int[]{1000, 1}},
        { eRoadObjectType.Fruit_Pear,       new int[]{1000, 1}},

        { eRoadObjectType.FrogGreen,        new int[]{2500, 3}},
        { eRoadObjectType.FrogDesert,        new int[]{2500, 3}},
        { eRoadObjectType.FrogAsia,        new int[]{2500,  3}},
        { eRoadObjectType.FrogBattleGround,        new int[]{2500, 3}},
        { eRoadObjectType.FrogBallRoom,        new int[]{2500, 3}},

        { eRoadObjectType.ButterFly,        new int[]{5000, -2}},

        { eRoadObjectType.EggTimer,         new int[]{2000, 2}}
    };
    /// <summary>
    /// Reads slot 0 of the type's pair. Types missing from GAMEOBJECT_SCORES give 0.
    /// </summary>
    public static int getGameObjectScoreVal(eRoadObjectType ert)
    {
        return GameBalance.GAMEOBJECT_SCORES.ContainsKey(ert) ? GameBalance.GAMEOBJECT_SCORES[ert][0] : 0;
    }

    /// <summary>
    /// Reads slot 1 of the type's pair, which can be negative, as ButterFly's -2 shows. Types
    /// missing from the table give 0.
    /// </summary>
    public static int getGameObjectComboVal(eRoadObjectType ert)
    {
        return GameBalance.GAMEOBJECT_SCORES.ContainsKey(ert) ? GameBalance.GAMEOBJECT_SCORES[ert][1] : 0;
    }

    // Every game mode has a different logic.
    // Basic mode is very simple
    public static int getBasicGameScore(int dist, int sLen)
    {
        // The score grows with distance and with the square of half the length. For example, dist
        // 100 and sLen 4 give 100*10*2*2 = 4000. The cast truncates, so an odd sLen can drop a
        // fraction, as with sLen 3: 100*10*1.5*1.5 = 2250.
        return (int)((dist) * GameBalance.DISTANCE_SCORE_VAL *
                                (sLen * 0.5f) * (sLen * 0.5f));
    }

    // Gamble stuff
    public const int GAMBLING_FIRST_RARE_SNAKE_ROUND = 2;

    // Gambling price Coin
    public const int GAMBLING_PRICE = 100;

    public const int MIN_ROUND_TO_GAMBLING_UNIQUE_SNAKE = 5;
    public const int MIN_ROUND_TO_GET_FIRST_UNIQUE_SNAKE = 10;

    public const int SPECIAL_OFFER_COIN_REWARD = 300;

    /// <summary>
    /// The lookups below match entries by sType, not by position. Only getSnakeInfo's fallback
    /// depends on order, because it returns index 0. A new entry takes part in the gamble and
    /// reward logic through its sCategory alone.
    /// </summary>
    private static readonly SnakeInfo[] SNAKES =
    {
        new SnakeInfo(
            "GREEN SNAKE",
            eSnakeType.GreenSnake,
            eSnakeCategory.Common,
            eRoadTheme.Forest,
            SoundManager.eSoundClip2D.fx_HISS,
            300
        ),
        new SnakeInfo(
            "BLUE RACER",
            eSnakeType.BlueRacer,
            eSnakeCategory.Common,
            eRoadTheme.Forest,
            SoundManager.eSoundClip2D.fx_HISS,
            300
        ),
        new SnakeInfo(
            "MILK SNAKE",
            eSnakeType.MilkSnake,
            eSnakeCategory.Common,
            eRoadTheme.Desert,
            SoundManager.eSoundClip2D.fx_HISS,
            300
        ),
        new SnakeInfo(
            "RAT SNAKE",
            eSnakeType.Ratsnake,
            eSnakeCategory.Common,
            eRoadTheme.Desert,
            SoundManager.eSoundClip2D.fx_HISS,
            300
        ),
        new SnakeInfo(
            "PYTHON",
            eSnakeType.Python,
            eSnakeCategory.Common,
            eRoadTheme.Forest,
            SoundManager.eSoundClip2D.fx_HISS,
            300
        ),
        new SnakeInfo(
            "CORN SNAKE",
            eSnakeType.CornSnake,
            eSnakeCategory.Common,
            eRoadTheme.Forest,
            SoundManager.eSoundClip2D.fx_HISS,
            300
        ),
        new SnakeInfo(
            "KINGSNAKE",
            eSnakeType.KingSnake,
            eSnakeCategory.Common,
            eRoadTheme.Desert,
            SoundManager.eSoundClip2D.fx_HISS,
            300
        ),
        new SnakeInfo(
            "SALT MARSH",
            eSnakeType.SaltMarsh,
            eSnakeCategory.Common,
            eRoadTheme.Desert,
            SoundManager.eSoundClip2D.fx_HISS,
            300
        ),
        new SnakeInfo(
            "GARTER SNAKE",
            eSnakeType.Garter,
            eSnakeCategory.Common,
            eRoadTheme.Forest,
            SoundManager.eSoundClip2D.fx_HISS,
            300
        ),
        new SnakeInfo(
            "SAND BOA",
            eSnakeType.Sand_Boa,
            eSnakeCategory.Common,
            eRoadTheme.Desert,
            SoundManager.eSoundClip2D.fx_HISS,
            300
        ),
        new SnakeInfo(
            "CORAL SNAKE",
            eSnakeType.CoralSnake,
            eSnakeCategory.Common,
            eRoadTheme.Desert,
            SoundManager.eSoundClip2D.fx_HISS,
            300
        ),

        // Rare
        new SnakeInfo(
            "COBRA",
            eSnakeType.Cobra,
            eSnakeCategory.Rare,
            eRoadTheme.Desert,
            SoundManager.eSoundClip2D.fx_HISS,
            800
        ),
        new SnakeInfo(
            "TRAIN",
            eSnakeType.Train,
            eSnakeCategory.Rare,
            eRoadTheme.Desert,
            SoundManager.eSoundClip2D.fx_Train,
            800
        ),
        new SnakeInfo(
            "TRUCK",
            eSnakeType.Truck,
            eSnakeCategory.Rare,
            eRoadTheme.Desert,
            SoundManager.eSoundClip2D.fx_TruckHorn,
            800
        ),
        new SnakeInfo(
            "SUBWAY SNAKE",
            eSnakeType.Metro,
            eSnakeCategory.Rare,
            eRoadTheme.Forest,
            SoundManager.eSoundClip2D.fx_Metro,
            800
        ),
        new SnakeInfo(
            "LIMOUSINE",
            eSnakeType.Limousine,
            eSnakeCategory.Rare,
            eRoadTheme.Forest,
            SoundManager.eSoundClip2D.fx_CarHorn,
            800
        ),
        new SnakeInfo(
            "EASTER BUNNIES",
            eSnakeType.Bunnies,
            eSnakeCategory.Rare,
            eRoadTheme.Forest,
            SoundManager.eSoundClip2D.fx_Bunny,
            800
        ),

        // Unique
        new SnakeInfo(
            "DRAGON",
            eSnakeType.Dragon,
            eSnakeCategory.Unique,
            eRoadTheme.Asia,
            SoundManager.eSoundClip2D.fx_Dragon,
            1200
        ),
        new SnakeInfo(
            "CONGA LINE",
            eSnakeType.CongaLine,
            eSnakeCategory.Unique,
            eRoadTheme.BallRoom,
            SoundManager.eSoundClip2D.fx_Ovation,
            1200
        ),
         new SnakeInfo(
            "SNAKE UNKNOWN",
            eSnakeType.SnakeUnknown,
            eSnakeCategory.Unique,
            eRoadTheme.Unknown,
            SoundManager.eSoundClip2D.fx_PUBG,
            1200
        ),
    };

    /// <summary>
    /// Returns the shared static array itself, not a copy, so writing to an element changes the
    /// table for every caller.
    /// </summary>
    public static SnakeInfo[] getSnakes()
    {
        return SNAKES;
    }

    /// <summary>
    /// A linear search that returns the first entry whose type, cast to int, equals snake. An
    /// unknown id yields the first roster entry rather than null.
    /// </summary>
    public static SnakeInfo getSnakeInfo(int snake)
    {
        for (int i = 0; i < SNAKES.Length; i++)
        {
            if (((int)SNAKES[i].sType) == snake)
            {
                return SNAKES[i];
            }
        }
        return SNAKES[0];
    }

    /// <summary>
    /// Uses the same matching as getSnakeInfo, but an unknown id falls back to Forest rather than
    /// to the first entry's theme.
    /// </summary>
    public static eRoadTheme getRoadThemeBySnake(int snake)
    {
        for (int i = 0; i < SNAKES.Length; i++)
        {
            if (((int)SNAKES[i].sType) == snake)
            {
                return SNAKES[i].sTheme;
            }
        }
        return eRoadTheme.Forest;
    }

    /// <summary>
    /// getSnakeGamblingChances reads indexes 1 and 2 of this array.
    /// </summary>
    public static readonly int[] SNAKE_GAMBLING_CHANCES = new int[]
    {
        30, // Common
        20,// Rare
        5// Unique
    };

    /// <summary>
    /// Return balanced chances.
    /// [0] = Rare
    /// [1] = Unique
    /// Bool paramater for users who have already got a unique snake.
    /// </summary>
    public static int[] getSnakeGamblingChances(List<int> collectedSnakes, int roundDiff, bool _canUnique = false)
    {
        // Slot 0 starts at the rare chance. Slot 1 gets the unique chance only when _canUnique is
        // true and roundDiff is at least MIN_ROUND_TO_GAMBLING_UNIQUE_SNAKE; otherwise it is 0.
        // For example, roundDiff 4 gives 0 even when _canUnique is true.
        int[] values = new int[]
            {
                SNAKE_GAMBLING_CHANCES[1], // RARE
                (_canUnique && (roundDiff >= MIN_ROUND_TO_GAMBLING_UNIQUE_SNAKE)) ? SNAKE_GAMBLING_CHANCES[2] : 0 // UNIQUE
            };
        bool hasRare = false;
        bool colHas = false;

        // Stops at the first Rare snake missing from collectedSnakes. If every Rare type is
        // collected, hasRare stays false. An empty collection counts every Rare snake as missing.
        for (int i = 0; i < SNAKES.Length; i++)
        {
            if (SNAKES[i].sCategory != eSnakeCategory.Rare)
            {
                continue;
            }
            colHas = false;
            for (int c = 0; c < collectedSnakes.Count; c++)
            {
                if (((int)SNAKES[i].sType) == collectedSnakes[c])
                {
                    colHas = true;
                    break;
                }
            }
            if (!colHas)
            {
                hasRare = true;
                break;
            }
        }
        // Zeroing this slot means a player who owns every Rare snake is never offered a rare odd.
        if (!hasRare)
        {
            values[0] = 0;
        }

        bool hasUnique = false;

        // Uses the same scan for Unique snakes. It runs even when slot 1 is already 0, and in that
        // case it cannot raise the slot.
        for (int i = 0; i < SNAKES.Length; i++)
        {
            if (SNAKES[i].sCategory != eSnakeCategory.Unique)
            {
                continue;
            }
            colHas = false;
            for (int c = 0; c < collectedSnakes.Count; c++)
            {
                if (((int)SNAKES[i].sType) == collectedSnakes[c])
                {
                    colHas = true;
                    break;
                }
            }
            if (!colHas)
            {
                hasUnique = true;
                break;
            }
        }
        // For example, with _canUnique true, roundDiff 6 and every Unique type collected, the
        // result is [20, 0], or [0, 0] when every Rare type is also owned.
        if (!hasUnique)
        {
            values[1] = 0;
        }

        return values;
    }

    /// <summary>
    /// Gathers every roster snake of the requested category that is not in collectedSnakes and
    /// picks one of them uniformly at random. Duplicate ids in the collection have no effect on the
    /// result.
    /// </summary>
    public static eSnakeType getNextSnakeReward(List<int> collectedSnakes, eSnakeCategory sCat)
    {

        List<eSnakeType> uniqueRewards = new List<eSnakeType>();


        // Rare and Unique each have their own case. Every other category value falls to default,
        // which searches Common snakes.
        switch (sCat)
        {
            case eSnakeCategory.Rare:

                bool isColRare = false;

                for (int i = 0; i < SNAKES.Length; i++)
                {
                    if (SNAKES[i].sCategory != eSnakeCategory.Rare)
                    {
                        continue;
                    }
                    isColRare = false;
                    for (int c = 0; c < collectedSnakes.Count; c++)
                    {
                        if (((int)SNAKES[i].sType) == collectedSnakes[c])
                        {
                            isColRare = true;
                            break;
                        }
                    }
                    if (!isColRare)
                    {
                        uniqueRewards.Add(SNAKES[i].sType);
                    }
                }

                break;
            case eSnakeCategory.Unique:

                bool isColUnique = false;
                for (int i = 0; i < SNAKES.Length; i++)
                {
                    if (SNAKES[i].sCategory != eSnakeCategory.Unique)
                    {
                        continue;
                    }
                    isColUnique = false;
                    for (int c = 0; c < collectedSnakes.Count; c++)
                    {
                        if (((int)SNAKES[i].sType) == collectedSnakes[c])
                        {
                            isColUnique = true;
                            break;
                        }
                    }
                    if (!isColUnique)
                    {
                        uniqueRewards.Add(SNAKES[i].sType);
                    }
                }
                break;

            default:

                bool isColCommon = false;
                for (int i = 0; i < SNAKES.Length; i++)
                {
                    if (SNAKES[i].sCategory != eSnakeCategory.Common)
                    {
                        continue;
                    }
                    isColCommon = false;
                    for (int c = 0; c < collectedSnakes.Count; c++)
                    {
                        if (((int)SNAKES[i].sType) == collectedSnakes[c])
                        {
                            isColCommon = true;
                            break;
                        }
                    }
                    if (!isColCommon)
                    {
                        uniqueRewards.Add(SNAKES[i].sType);
                    }
                }
                break;
        }

        // When no uncollected snake of that category remains, eSnakeType.Invalid is returned, so
        // callers must check for it before using the result.
        return uniqueRewards.Count > 0 ? uniqueRewards[UnityEngine.Random.Range(0, uniqueRewards.Count)] : eSnakeType.Invalid;
    }

    // Game modes

    public static readonly string[] GAMEMODE_NAMES = { "CLASSIC" };

    // Snake Good meter stuff

    private static readonly SnakeGoodMeterData[] SNAKE_GOOD_METER_DATAS =
    {
        new SnakeGoodMeterData(25, Constants.eLocStrings.SNAKE_LENGTH_1, 50000),
        new SnakeGoodMeterData(50, Constants.eLocStrings.SNAKE_LENGTH_2, 300000),
        new SnakeGoodMeterData(75, Constants.eLocStrings.SNAKE_LENGTH_3, 500000),
        new SnakeGoodMeterData(100, Constants.eLocStrings.SNAKE_LENGTH_4, 1500000),
        new SnakeGoodMeterData(150, Constants.eLocStrings.SNAKE_LENGTH_5, 2500000)
    };

    /// <summary>
    /// Matches len exactly against the milestone lengths. For example, 50 gives SNAKE_LENGTH_2,
    /// while 49 or 51 give INVALID.
    /// </summary>
    public static Constants.eLocStrings getSnakeGoodMeterText(int len)
    {
        for (int i = 0; i < SNAKE_GOOD_METER_DATAS.Length; i++)
        {
            if (len == SNAKE_GOOD_METER_DATAS[i].minSLength)
            {
                return SNAKE_GOOD_METER_DATAS[i].textID;
            }
        }
        return Constants.eLocStrings.INVALID;
    }

    /// <summary>
    /// Uses the same exact matching. Lengths between milestones return 1000 rather than 0.
    /// </summary>
    public static int getSnakeGoodMeterReward(int len)
    {
        for (int i = 0; i < SNAKE_GOOD_METER_DATAS.Length; i++)
        {
            if (len == SNAKE_GOOD_METER_DATAS[i].minSLength)
            {
                return SNAKE_GOOD_METER_DATAS[i].reward;
            }
        }
        return 1000;
    }

    public static float getSnakeGoodMeterSpeed(int len)
    {
        // Splits the gap between the basic and frenzy move times into one share per milestone:
        // (0.35 - 0.2) / 5 = 0.03.
        float divider = (GameBalance.eBasicMoveTimeStamp - GameBalance.eFrenzyMoveTimeStamp) / GameBalance.SNAKE_GOOD_METER_DATAS.Length;

        for (int i = 0; i < GameBalance.SNAKE_GOOD_METER_DATAS.Length; i++)
        {
            if (len == SNAKE_GOOD_METER_DATAS[i].minSLength)
            {
                // Milestone i is reached after i+1 shares. For example, length 25 gives 0.35 -
                // 0.03 = 0.32, length 75 gives 0.26, and length 150 gives 0.2.
                return GameBalance.eBasicMoveTimeStamp - (i + 1) * divider;
            }
        }
        // Any length that is not exactly a milestone gets the frenzy move time.
        return GameBalance.eFrenzyMoveTimeStamp;
    }

    // Free gifts
    public const float GIFT_TIME_LIMIT_IN_MIN = 5;
    public static readonly int[] FREE_GIFT_REWARDS =
    {
        100,
        40
    };

    // Music distance Tags
    private static readonly int[] NEXT_MUSIC_DIST_LIMIT =
    {
        50,
        100,
        150
    };

    /// <summary>
    /// Returns the index of the first limit that snakeLen is below. For example, 40 gives 0, 50
    /// gives 1, and 120 gives 2.
    /// </summary>
    public static int getNextMusic(float snakeLen)
    {
        for (int i = 0; i < NEXT_MUSIC_DIST_LIMIT.Length; i++)
        {
            if (snakeLen < NEXT_MUSIC_DIST_LIMIT[i])
            {
                return i;
            }
        }
        // Values of 150 or more are clamped to the last index, 2, rather than running past the
        // table.
        return (NEXT_MUSIC_DIST_LIMIT.Length - 1);
    }

    public const int MAX_SNAKE_LEN = 50;
    public static readonly MoreGameData[] MORE_GAMES =
    {
        new MoreGameData(
            Constants.eGalnoDexGames.HTRP,
            "market://details?id=com.pelrinia.highwaytrafficracer",
            100
        ),

        new MoreGameData(
            Constants.eGalnoDexGames.BlockySnakes,
            "market://details?id=com.galnodex.sneck",
            100
        )


    };

    public const int NEXT_POWERUP_MAX_DIST = 600;
}

/// <summary>
/// Pairs a milestone length with its localised text id and reward, and is read by the
/// getSnakeGoodMeter* lookups.
/// </summary>
public struct SnakeGoodMeterData
{
    /// <summary>
    /// The lookups compare this field for equality, so it acts as an exact milestone rather than a
    /// lower bound.
    /// </summary>
    public int minSLength;
    public Constants.eLocStrings textID;
    public int reward;

    public SnakeGoodMeterData(int slen, Constants.eLocStrings tID, int rew)
    {
        this.minSLength = slen;
        this.textID = tID;
        this.reward = rew;
    }
}
