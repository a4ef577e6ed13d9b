/// <summary>
/// Game-wide enums and lookups: store products, leaderboards, achievements and detail limits.
/// </summary>
public static class Constants
{
	public enum eEventTrigger
	{
		DirectControlOn,
		DirectControlOff
	}

	public enum eParticelType
	{
		FruitEat,
		WallCrush,
		HeadHit
	}

	/// <summary>
	/// Text keys for Localization; INVALID has no text (getText returns null).
	/// </summary>
	public enum eLocStrings
	{
		INVALID = -1,
		SNAKE_IAP_TITLE,
		PURCHASE_NEW_SNAKE,
		PURCHASE_ERROR_MESSAGE,
		PURCHASE_SPEACIAL_OFFER,
		SNAKE_LENGTH_1,
		SNAKE_LENGTH_2,
		SNAKE_LENGTH_3,
		SNAKE_LENGTH_4,
		SNAKE_LENGTH_5,
		STAT_1,
		STAT_2,
		STAT_3
	}

	public enum eGraphicsQuality
	{
		Low,
		Medium,
		High
	}

	/// <summary>
	/// SWIPE turns relative to the heading (left/right), BUTTONS steers in four directions.
	/// </summary>
	public enum eControlMethod
	{
		SWIPE = 0,
		BUTTONS = 1
	}

	public enum eRatingState
	{
		NotSet,
		Ignored,
		Rated
	}

	/// <summary>
	/// User stat ids; User creates one counter for each value below Any.
	/// </summary>
	public enum eUserStats
	{
		FruitEaten = 0,
		FroggEaten = 1,
		PowerupTaken = 2,
		PlayCount,
		Any
	}

	public enum eSupportedLangs
	{
		EN
	}

	public enum eGalnoDexGames
	{
		HTRP,
		BlockySnakes,
		FGT
	}

	public enum eLayers
	{
		Default = 0,
		SnakeElem = 11,
		Obstacle = 12,
		Enemy = 13
	}

	/// <summary>
	/// What a store product stands for; item is the snake id, or -1 when no snake belongs to it.
	/// </summary>
	public struct IAPInfo
	{
		public int item;

		public IAPInfo(int it)
		{
			item = it;
		}
	}

	/// <summary>
	/// Snake products are named SNAKE_IAP_PREFIX + snake id, e.g. "snake_7".
	/// </summary>
	public const string SNAKE_IAP_PREFIX = "snake_";

	public static string getSnakeIAPId(int snakeID)
	{
		return SNAKE_IAP_PREFIX + snakeID;
	}

	public static bool isSnakeIAP(string item)
	{
		return item != null && item.StartsWith(SNAKE_IAP_PREFIX);
	}

	/// <summary>
	/// A snake product gives its snake id when that id names a snake; anything else gives -1.
	/// </summary>
	public static IAPInfo getIAPInfo(string item)
	{
		int snakeID = -1;
		if (isSnakeIAP(item)) {
			int id;
			if (int.TryParse(item.Substring(SNAKE_IAP_PREFIX.Length), out id)
				&& id > (int)eSnakeType.Invalid && id <= (int)eSnakeType.Bunnies) {
				snakeID = id;
			}
		}
		return new IAPInfo(snakeID);
	}

	/// <summary>
	/// One leaderboard per arena.
	/// </summary>
	public static string getLeadBoardsID(int arena)
	{
		return "LEADERBOARD_ID_ARENA_" + arena;
	}

	private static readonly string[] SCORE_ACHIEVEMENTS = { "ACHIEVEMENT_ID_1", "ACHIEVEMENT_ID_2", "ACHIEVEMENT_ID_3" };
	private static readonly int[] SCORE_ACHIEVEMENT_LIMITS = { 100000, 500000, 1500000 };

	/// <summary>
	/// True when score reaches the limit of the score achievement id; unknown ids are never
	/// unlocked.
	/// </summary>
	public static bool isAchievementUnlocked(string id, int score)
	{
		for (int i = 0; i < SCORE_ACHIEVEMENTS.Length; i++) {
			if (SCORE_ACHIEVEMENTS[i] == id) {
				return score >= SCORE_ACHIEVEMENT_LIMITS[i];
			}
		}
		return false;
	}

	/// <summary>
	/// How many skid marks may lie on the ground at once for a graphics quality (eGraphicsQuality).
	/// </summary>
	public static int getSkidMarkMax(int quality)
	{
		switch ((eGraphicsQuality)quality) {
			case eGraphicsQuality.Low:
				return 0;
			case eGraphicsQuality.Medium:
				return 15;
			default:
				return 30;
		}
	}
}
