using System.Collections.Generic;

/// <summary>
/// The game's texts by key, in English (the only supported language). Texts with {0} are meant
/// for String.Format.
/// </summary>
public class Localization
{
	private static Localization _instance = null;

	private readonly Dictionary<Constants.eLocStrings, string> texts = new Dictionary<Constants.eLocStrings, string>()
	{
		{ Constants.eLocStrings.SNAKE_IAP_TITLE,			"PURCHASE" },
		{ Constants.eLocStrings.PURCHASE_NEW_SNAKE,			"{0} has joined your snakes!" },
		{ Constants.eLocStrings.PURCHASE_ERROR_MESSAGE,		"The purchase could not be completed." },
		{ Constants.eLocStrings.PURCHASE_SPEACIAL_OFFER,	"Special offer activated!" },
		{ Constants.eLocStrings.SNAKE_LENGTH_1,				"GOOD SNAKE!" },
		{ Constants.eLocStrings.SNAKE_LENGTH_2,				"GREAT SNAKE!" },
		{ Constants.eLocStrings.SNAKE_LENGTH_3,				"AWESOME SNAKE!" },
		{ Constants.eLocStrings.SNAKE_LENGTH_4,				"MEGA SNAKE!" },
		{ Constants.eLocStrings.SNAKE_LENGTH_5,				"LEGENDARY SNAKE!" },
		{ Constants.eLocStrings.STAT_1,						"You have eaten {0} fruits so far!" },
		{ Constants.eLocStrings.STAT_2,						"You have eaten {0} frogs so far!" },
		{ Constants.eLocStrings.STAT_3,						"You have taken {0} power-ups so far!" }
	};

	public static Localization Instance
	{
		get
		{
			if (_instance == null) {
				_instance = new Localization();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Null for INVALID or any key without a text.
	/// </summary>
	public string getText(Constants.eLocStrings key)
	{
		string txt;
		return texts.TryGetValue(key, out txt) ? txt : null;
	}
}
