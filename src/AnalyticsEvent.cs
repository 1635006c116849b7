/*
 * Builds one analytics record. The constructor snapshots the player's current coin, booster and
 * lives balances from UserDataHolder. Callers or factory methods such as GetClickBuy then fill in
 * the event-specific public fields, and ToDictionary maps those fields onto fixed wire key names.
 * ToJsonString and ToStringDictionary are two views of that same dictionary, so a field reaches
 * either output only if ToDictionary adds it. GetClickBuy also writes the static
 * AnalyticsSender.Reason, so it must run before anything that reads that value for the same
 * purchase.
 */
using System.Collections.Generic;

public class AnalyticsEvent : IAnalycicsObject
{
	public const int TASK_FACTOR = 10000;
	public const int TASK_FACTOR_2 = 1000000;

	/// <summary>
	/// Wire names used by ToDictionary. Each key must stay distinct, because Dictionary.Add throws
	/// ArgumentException on a repeated key.
	/// </summary>
	private const string EVENT_NAME_KEY = "event";
	private const string EVENT_CATEGORY_KEY = "event_category";
	private const string EVENT_LABEL_KEY = "event_label";
	private const string EVENT_VALUE_KEY = "event_value";
	private const string EVENT_COUNT_KEY = "event_count";
	private const string COIN_OPERATIONS_KEY = "coin_operations";
	private const string ITEM_OPERATIONS_KEY = "item_operations";
	private const string VALUE2_KEY = "value2";
	private const string VALUE3_KEY = "value3";
	private const string VALUE4_KEY = "value4";
	private const string VALUE5_KEY = "value5";
	private const string VALUE6_KEY = "value6";
	private const string SCREEN_KEY = "screen";
	private const string BALANCE_COIN_KEY = "balance_coin";
	private const string BALANCE_ITEM_KEY = "balance_item";
	private const string BALANCE_ATTEMPTS_KEY = "balance_attempts";
	private const string LOCATION_STAR_TOTAL_KEY = "location_star_total";
	private const string LEVEL_KEY = "level";
	private const string LEVEL_LABEL_KEY = "level_label";
	private const string MAX_LEVEL_KEY = "max_level";
	private const string GAME_COUNT_KEY = "game_count";
	private const string LOCATION_CATEGORY = "location_category";
	private const string APP_VERSION_KEY = "app_version";
	private const string ENVIRONMENT_KEY = "environment";
	private const string IDFV_GADID_KEY = "idfv_gadid";
	private const string ANDROID_ID_KEY = "android_id";
	private const string DEVICE_LANGUAGE_KEY = "device_language";
	private const string DEVICE_MANUFACTURER_KEY = "device_manufacturer";
	private const string DEVICE_MODEL_KEY = "device_model";
	private const string DEVICE_NETWORK_KEY = "device_network";
	private const string UID_KEY = "uid";
	private const string USER_AGE_APP_KEY = "user_age_app";
	private const string USER_GENDER_APP_KEY = "user_gender_app";
	private const string USER_COUNTRY_APP_KEY = "user_country_app";
	private const string USER_CITY_APP_KEY = "user_city_app";
	private const string USER_FRIENDS_TOTAL_KEY = "user_friends_total";
	private const string USER_FRIENDS_APP_KEY = "user_friends_app";
	private const string USER_FRIENDS_INVITABLE_KEY = "user_friends_invitable";
	private const string INSTALL_TIME_KEY = "install_time";
	private const string SCREEN_RESOLUTION_KEY = "screen_resolution";
	private const string OS_VERSION_KEY = "os_version";
	private const string EVENT_ID_KEY = "event_id";
	private const string DEVICE_ROOT_KEY = "device_root";
	private const string LOCATION_MODE_KEY = "location_mode";
	private const string TEXT1_KEY = "text1";
	private const string TEXT2_KEY = "text2";
	private const string TEXT3_KEY = "text3";
	private const string AUTH_PLATFORM_KEY = "auth_platform";

	public string event_id;
	public string event_name;
	public string event_category;
	public string event_label;
	public int event_value;
	public int event_count;

	public int coin_operations;
	public int item_operations;

	public int value2;
	public int value3;
	public int value4;
	public int value5;
	public int value6;

	public string screen;

	public int balance_coin;
	public int balance_item;
	public int balance_attempts;

	public int location_star_total;

	public int level;
	public string level_label;
	public int max_level;

	public int game_count;

	public string app_version;
	public string environment;
	public string idfv_gadid;
	public string android_id;
	public string device_language;
	public string device_manufacturer;
	public string device_model;
	public int device_network;
	public string location_category;
	public string screen_resolution;
	public string os_version;
	public string install_time;
	public string device_type;

	public string uid;

	public int user_age_app;
	public string user_gender_app;
	public string user_country_app;
	public string user_city_app;

	public int user_friends_total;
	public int user_friends_app;
	public int user_friends_invitable;

	public string device_root;
	public string location_mode;
	public string text1;
	public string text2;
	public string text3;
	public string auth_platform;

	public string CurrencyCode;
	public double RealPrice;

	/// <summary>
	/// Balances are read once, here. An event built before a purchase or booster use reports the
	/// balances from that moment, not from when it is sent.
	/// </summary>
	public AnalyticsEvent()
	{
		balance_coin = UserDataHolder.GetCoins();

		// balance_item is the sum of three booster counts; for example, 2 Dolphin, 0 Hoop and 1
		// Tornado give 3.
		balance_item = UserDataHolder.GetBonus(BonusTypes.Dolphin) + UserDataHolder.GetBonus(BonusTypes.Hoop) + UserDataHolder.GetBonus(BonusTypes.Tornado);

		// With unlimited state on, the lives count is not read and balance_attempts is reported as
		// 999.
		if (!UserDataHolder.GetUnlimitedState())
		{
			balance_attempts = UserDataHolder.GetLives();
		}
		else
		{
			balance_attempts = 999;
		}

		// ToDictionary emits these three defaults when a caller leaves the fields untouched; every
		// other string field starts as null.
		event_label = string.Empty;

		level_label = "z";

		uid = "N/A";
	}
	
	/// <summary>
	/// Serializes the ToDictionary map by assigning it to a JsonObject.JSON's fields and reading
	/// its serialized property back.
	/// </summary>
	public string ToJsonString()
	{
		return new JsonObject.JSON
		{
			fields = ToDictionary()
		}.serialized;
	}

	/// <summary>
	/// Copies ToDictionary into string form, so int fields become decimal text; for example,
	/// event_value 450 becomes "450". Because each value's ToString is called, any string field
	/// still null here, such as screen on an event that never set it, raises
	/// NullReferenceException.
	/// </summary>
	public Dictionary<string, string> ToStringDictionary()
	{
		Dictionary<string, string> dict = new Dictionary<string, string>();
		Dictionary<string, object> inputDict = ToDictionary();

		foreach (KeyValuePair<string, object> pair in inputDict)
		{
			dict.Add(pair.Key, pair.Value.ToString());
		}

		return dict;
	}

	/// <summary>
	/// Adds each reported field under its wire key. Null string fields are stored as null values
	/// rather than skipped.
	/// </summary>
	public Dictionary<string, object> ToDictionary()
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();

		dict.Add(EVENT_NAME_KEY, event_name);
		dict.Add(EVENT_CATEGORY_KEY, event_category);
		dict.Add(EVENT_LABEL_KEY, event_label);
		dict.Add(EVENT_VALUE_KEY, event_value);
		dict.Add(EVENT_COUNT_KEY, event_count);
		dict.Add(COIN_OPERATIONS_KEY, coin_operations);
		dict.Add(ITEM_OPERATIONS_KEY, item_operations);
		dict.Add(VALUE2_KEY, value2);
		dict.Add(VALUE3_KEY, value3);
		dict.Add(VALUE4_KEY, value4);
		dict.Add(VALUE5_KEY, value5);
		dict.Add(VALUE6_KEY, value6);
		dict.Add(SCREEN_KEY, screen);
		dict.Add(BALANCE_COIN_KEY, balance_coin);
		dict.Add(BALANCE_ITEM_KEY, balance_item);
		dict.Add(BALANCE_ATTEMPTS_KEY, balance_attempts);
		dict.Add(LOCATION_STAR_TOTAL_KEY, location_star_total);
		dict.Add(LEVEL_KEY, level);
		dict.Add(LEVEL_LABEL_KEY, level_label);
		dict.Add(MAX_LEVEL_KEY, max_level);
		dict.Add(GAME_COUNT_KEY, game_count);
		dict.Add(LOCATION_CATEGORY, location_category);
		dict.Add(APP_VERSION_KEY, app_version);
		dict.Add(ENVIRONMENT_KEY, environment);
		dict.Add(IDFV_GADID_KEY, idfv_gadid);
		dict.Add(ANDROID_ID_KEY, android_id);
		dict.Add(DEVICE_LANGUAGE_KEY, device_language);
		dict.Add(DEVICE_MANUFACTURER_KEY, device_manufacturer);
		dict.Add(DEVICE_MODEL_KEY, device_model);
		dict.Add(DEVICE_NETWORK_KEY, device_network);
		dict.Add(INSTALL_TIME_KEY, install_time);
		dict.Add(UID_KEY, uid);
		dict.Add(USER_AGE_APP_KEY, user_age_app);
		dict.Add(USER_GENDER_APP_KEY, user_gender_app);
		dict.Add(USER_COUNTRY_APP_KEY, user_country_app);
		dict.Add(USER_CITY_APP_KEY, user_city_app);
		dict.Add(USER_FRIENDS_TOTAL_KEY, user_friends_total);
		dict.Add(USER_FRIENDS_APP_KEY, user_friends_app);
		dict.Add(USER_FRIENDS_INVITABLE_KEY, user_friends_invitable);
		dict.Add(SCREEN_RESOLUTION_KEY, screen_resolution);
		dict.Add(OS_VERSION_KEY, os_version);
		dict.Add(EVENT_ID_KEY, event_id);
		dict.Add(DEVICE_ROOT_KEY, device_root);
		dict.Add(LOCATION_MODE_KEY, location_mode);
		dict.Add(TEXT1_KEY, text1);
		dict.Add(TEXT2_KEY, text2);
		dict.Add(TEXT3_KEY, text3);
		dict.Add(AUTH_PLATFORM_KEY, auth_platform);

		return dict;
	}

	/// <summary>
	/// Builds the click-buy transaction event for one purchase type. The static
	/// AnalyticsSender.Reason is overwritten first, and value6 is looked up from the same reason.
	/// </summary>
	public static AnalyticsEvent GetClickBuy(string event_label, PurchaseType type, string screen, TransactionReason reason)
	{
		AnalyticsSender.Reason = reason;
		AppController app = AppController.GetInstance();
		AnalyticsEvent result = new AnalyticsEvent();
		result.event_id = "6.4";
		result.event_name = "click buy";
		result.event_category = "transaction";
		result.event_label = event_label;
		// The default price is multiplied by 100 and the int cast truncates toward zero; for
		// example, a price of 4.5 becomes 450.
		result.event_value = (int)(app.PaymentController.GetDefaultPrice(type) * 100f);
		// Unlimited purchases leave value3 at 0. Every other type records the amount returned by
		// UserDataHolder.GetCoinsFromPurchaseType.
		if (type != PurchaseType.Unlimited)
		{
			result.value3 = UserDataHolder.GetCoinsFromPurchaseType(type);
		}
		result.value6 = AnalyticsSender.GetTransactionReasonCoinsPrice(reason);
		result.text1 = app.PaymentController.GetPurchaseId(type);
		result.text2 = AnalyticsSender.GetTransactionStart(type);
		result.screen = screen;

		return result;
	}
}
