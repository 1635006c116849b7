/*
 * Collects game-wide tuning values in one place: board geometry, score awards, booster and
 * continue prices, lives and request limits, gift and offer timers, purchase amounts, link
 * templates, ad settings and the virtual screen size. The type has no behavior; each member is a
 * const or a static readonly table read by other code. Const values are copied into the code that
 * reads them when that code is compiled, so changing one takes effect everywhere only after a
 * rebuild.
 */
using System.Collections.Generic;


public class Constants
{
	/// <summary>
	/// With FIELD_SIZE cells of 80 px, the 8-cell board spans 640 px, the same as VIRTUAL_WIDTH.
	/// </summary>
	public const int CELL_SIZE = 80; //px
	/// <summary>
	/// At 750 px per second, an item crosses one 80 px cell in about 0.107 s.
	/// </summary>
	public const int ITEM_SPEED = 750; //px per sec

	public const int FIELD_SIZE = 8; //items

	public const int LONG_COUNT = 4;
	public const int SUPER_LONG_COUNT = 5;

	public const int BOOT_POINTS = 5000;
	public const int FISH_POINTS = 100;
	public const int FISH_TARGET_POINTS = 500;
	public const int JAR_POINTS = 1000;
	public const int TURTLE_POINTS = 5000;
	public const int CRAB_POINTS = 25000;
	public const int OCTOPUS_POINTS = 25000;
	public const int EEL_POINTS = 3000;
	public const int EEL2_POINTS = 4000;
	public const int PACKAGE_POINTS = 1000;

	public const int BONUS_PRICE_HOOP = 300;

	public const int BONUS_PRICE_DOLPHIN = 400;
	public const int BONUS_PRICE_TORNADO = 500;
	public const int MOVES_PRICE = 300;
	public const int ECHINUS_STEPS_PRICE = 500;
	public const int SEAWEED_POINTS = 500;

	public const int ECHINUS_STEPS_RESTORED = 5;

	public const int MOVES_RESTORED = 10;
	public const int MOVES_RESTORED_SPECIAL = 5;
	public const int TIME_RESTORED = 30;
	public const int ACTINIA_STARS_SIMPLE = 3;
	public const int ACTINIA_STARS_FORCED = 5;
	public const int MOVES_REQUEST = 5;
	public const int TIME_REQUEST = 15;
	public const int HELPER_STEPS = 3;

	//Limits
	public const int MAX_LIVES = 5;

	public const int FRIEND_RESTORE_LIVES = 1;

	public const int MAX_LEVEL_IN_SEASON = 40;
	public const int MAX_BONUS_LEVEL_COUNT = 6;
	public const int MAX_SEASON_COUNT = 48;
	public const int CONCHES_TO_BOUNS = 20;
	public const int DEFAULT_COINS = 150;
	/// <summary>
	/// Read as minutes, 1440 is one day and 2880 is two days, so the min and max are 24 and 48
	/// hours.
	/// </summary>
	public const int GIFT_MIN_MINUTES = 1440;
	public const int GIFT_MAX_MINUTES = 2880;
	public const int GIFT_DAYS = 14;
	public const int CROSSPROMO_MIN_MINUTES = 1440;
	public const int CROSSPROMO_MIN_LEVEL = 5;
	public const int SEASON_PRICE = 750;
	/// <summary>
	/// Read as minutes, 4320 is three days and the max of 15840 is eleven days.
	/// </summary>
	public const int ACTION_TIME_MINUTES = 4320;
	public const int ACTION_TIME_MINUTES_MAX = 15840;

	public const int ACTION_VIP_MONEY = 20;

	public const int AUTH_REWARD = 1000;
	public const int LIVE_RESTORE_TIME = 1800;
	public const int UNLIMITED_TIME = 86400;

	//Purchase prices
	public const int COINS_1 = 600;

	public const int COINS_2 = 1200;
	public const int COINS_3 = 7800;
	public const int COINS_4 = 26000;
	public const int ACTION_1_COINS = 2600;
	public const int ACTION_2_COINS = 4200;
	public const int ACTION_VIP = 60000;
	public const int ACTION_39 = 8000;

	public const int COINS_5 = 700;

	public const int COINS_6 = 3500;
	public const int COINS_7 = 10500;
	public const int COINS_8 = 25000;
	public const int COINS_9 = 7500;
	public const int ACTION_3 = 700;
	public const int ACTION_4 = 3500;
	public const int ACTION_VIP_2 = 25000;

	//Actions
	public const int ACTION_CRISTMAS_SALE = 5000;

	public const int ACTION_CRISTMAS_SALE_SHARED = 5500;

	public const int ACTION_VALENTINE_SALE = 4000;
	public const int ACTION_VALENTINE_SALE_SHARED = 5000;

	public const int PATRIC_SALE = 4500;
	public const int PATRIC_SALE_ADD = 1000;
	public const int PATRIC_SALE_SHARED = 5500;

	public const int LIVES_PRICE = 300;

	/* Special lives prices */
	public const int PACKAGE_1 = 3200;

	public const int PACKAGE_2 = 4300;
	public const int PACKAGE_3 = 5300;
	public const int PACKAGE_1_SIZE = 5;
	public const int PACKAGE_2_SIZE = 6;
	public const int PACKAGE_3_SIZE = 7;

	public const int PACKAGE_1_NEW = 2100;

	public const int PACKAGE_2_NEW = 2400;
	public const int PACKAGE_3_NEW = 2500;

	public const int DUMMY2_SCORE = 6000;

	public const int QUEST_COINS = 300;
	public const int REQUEST_MINUTES = 1440;
	public const int MAX_REQUESTS = 20;
	public const int REQUEST_COINS = 10;

	public const int TUTORIAL_HOOP = 5;

	public const int TUTORIAL_DOLPHIN = 8;
	public const int TUTORIAL_TORNADO = 12;

	public const int LEVEL_SPECIAL_OFFER = 38;

	/// <summary>
	/// readonly fixes only the reference. Any caller can still add to or remove from this list, and
	/// every reader sees such changes for the rest of the run.
	/// </summary>
	public static readonly List<LangType> AVALIABLE_LANGUAGES = new List<LangType>
	{
		LangType.RU,
		LangType.EN,
		LangType.PT,
		LangType.ES,
		LangType.FR,
		LangType.DE,
		LangType.UA
	};

	/// <summary>
	/// Seven names in alphabetical order, so valid indexes run from 0 to 6.
	/// </summary>
	public static readonly string[] COLOR_NAMES =
	{
		"blue",
		"green",
		"orange",
		"purple",
		"red",
		"white",
		"yellow"
	};

	public const string APP_LINK_FB = "https://apps.facebook.com/FB_APP_NAMESPACE/";
	public const string APP_LINK_VK = "http://vk.com/appVK_APP_ID";
	public const string APP_LINK_OK = "http://ok.ru/game/OK_APP_NAME";
	public const string RATE_URL = "market://details?id=ANDROID_PACKAGE_ID";
	public const string RATE_URL_IOS = "itms-apps://itunes.apple.com/app/idIOS_APP_ID";
	public const string APPLE_APP_ID = "APPLE_APP_ID";


	public const string APP_UPDATE_ANDROID_MARKET_LINK = "https://play.google.com/store/apps/details?id=ANDROID_PACKAGE_ID&referrer=utm_source%3Dcp_gp%26utm_campaign%3Dupdate-new-version%26utm_medium%3Dcrosspromo";
	public const string APP_UPDATE_IOS_MARKET_LINK = "https://itunes.apple.com/app/apple-store/idIOS_APP_ID?pt=PROVIDER_TOKEN&mt=8&ct=cp_mob2mob_update-new-version";

	public const string EngCollectionName = "Eng";
	public const string RusCollectionName = "Ru";

	public const int AD_SESSIONS = 3;
	public const int AD_REWARD = 50;
	public const string AD_ID_ANDROID = "ANDROID_AD_ID";
	public const string AD_ID_IOS = "IOS_AD_ID";

	public const int APP_REQUEST_TIMEOUT = 24;
	public const int LIVES_REQUEST_LIMIT = 5;
	public const int OFFER_SESSION = 3;
	public const int OFFER_TIMEOUT = 24;
	public const int MAX_OFFER_TIMER = 3600;
	public const int OFFER_GAMES_COUNT = 3;

	public const int SPECIAL_SEASON_LEVELS = 5;
	public const int SPECIAL_SEASON_TIMER_DAYS = 3;
	public const int SPECIAL_SEASON_MOTIVATION_TIMER = 1;
	public const int SPECIAL_SEASON_MOTIVATION_CLOSE_TIME = 4;
	public const int SPECIAL_SEASON_COINS_REWARD = 500;
	public const int SPECIAL_SEASON_BOOSTER_REWARD = 1;
	public static readonly KeyValuePair<SpecialSeasonMode, string> SPECIAL_SEASON_MODE = new KeyValuePair<SpecialSeasonMode, string>(SpecialSeasonMode.Lily2016, "turtleLily");

	/// <summary>
	/// Maps each listed network type to a display name, with None mapping to an empty string.
	/// Indexing with a type not listed throws KeyNotFoundException, and the contents are mutable
	/// like the list above.
	/// </summary>
	public static readonly Dictionary<SocialNetworkType, string> NETWORK_NAMES = new Dictionary<SocialNetworkType, string>
	{
		{SocialNetworkType.None, string.Empty},
		{SocialNetworkType.Facebook, "Facebook"},
		{SocialNetworkType.VK, "VK.com"},
		{SocialNetworkType.OK, "OK.ru"},
		{SocialNetworkType.Lanmeza, "Lanmeza"}
	};

	public const int MAKE_WORD_OPEN_CHIP_PRICE = 100;

	/// <summary>
	/// HH gives a 24-hour clock. The dots are literal characters rather than the culture's date
	/// separator, so parsing text in this format needs this exact pattern.
	/// </summary>
	public const string TIME_PATTERN = "yyyy.MM.dd HH:mm:ss";

	public const float VIRTUAL_HEIGHT = 960f;
	public const float VIRTUAL_WIDTH = 640f;
	/// <summary>
	/// 960 / 640 = 1.5, computed at compile time. It is height over width, the reverse of the usual
	/// width-to-height ratio.
	/// </summary>
	public const float VIRTUAL_ASPECT_RATIO = VIRTUAL_HEIGHT / VIRTUAL_WIDTH;
}
