/*
 * Holds a player's saved progress and inventory and converts it to and from a JSON string through
 * the JsonObject.JSON helper. UserData keeps counters, timestamps and flags plus 48 Season
 * objects, and each Season holds 40 normal and 6 bonus Level records. ReadFormJson fills an
 * instance that is already constructed, so the nested arrays the constructor builds must exist
 * before reading. ToJsonString writes the same keys back, nesting each season's and each level's
 * JSON object inside its parent. Timestamps are kept as strings in TIME_PATTERN format rather than
 * as DateTime values.
 */
using UnityEngine;
using System;
using PlayerData;

#region RAW USER DATA

public class UserData 
{
	#region private constantes

	/// <summary>
	/// These constants are the JSON field names, and ReadFormJson and ToJsonString must use the
	/// same constant for a field, or a saved value will not load back.
	/// </summary>
	private const string LIVES_KEY = "lives";
	private const string UNLIMITED_KEY = "unlimited";
	private const string SEASONS_KEY = "seasons";
	private const string LAST_LIVE_TIME_KEY = "live_time";
	private const string COINS_KEY = "coins";
	private const string HOOP_KEY = "hoops";
	private const string DOLPHINS_KEY = "dolphins";
	private const string TORNADOS_KEY = "tornados";
	private const string VISIT_TIME_KEY = "visit_time";
	private const string CROSSPROMO_TIME_KEY = "crosspromo_time";
	private const string DAY_GIFT_KEY = "day_gift";
	private const string GIFT_TOKEN_KEY = "gift_token";
	private const string CROSSPROMO_TOKEN_KEY = "crosspromo_token";
	private const string EXTRA_MOVES_GIFT_KEY = "extra_moves_gift";
	private const string ACTION_TIME_KEY = "special_action_time";
	private const string FIRST_ACTION_PURCHASED_KEY = "frist_action_purchased";
	private const string TOTAL_PURCHASED_KEY = "total_purchased";
	/// <summary>
	/// Format for the timestamp strings set here: four-digit year, month, day, then hours on a
	/// 24-hour clock, minutes and seconds. It is public, so code outside the class can format or
	/// parse with the same pattern.
	/// </summary>
	public const string TIME_PATTERN = "yyyy.MM.dd HH:mm:ss";

	private const string TUTORIAL_SELECTION_COMPLETE_KEY = "tutorial_selection";
	private const string TUTORIAL_NORMAL_MODE_COMPLETE_KEY = "tutorial_normal";
	private const string TUTORIAL_JAR_MODE_COMPLETE_KEY = "tutorial_jar";
	private const string TUTORIAL_TIME_MODE_COMPLETE_KEY = "tutorial_time";

	private const string CROSSPROMO_GOODIES_TOKEN_KEY = "crosspromo_goodies_token";

	private const string PREV_OFFER_START = "prev_offer_time";
	private const string LAST_OFFER_PURCHASE_TIME = "last_offer_purchase_time";

	private const string DAILY_BONUS_NUMBER = "daily_bonus_number";

	private const string DAILY_BONUS_REMOTE_TIME = "daily_bonus_remote_time";
	#endregion


	#region public fields
	public int Lives;
	public string Unlimited;
	public PlayerData.Season[] Seasons;
	public string LiveTime;
	public int Hoops;
	public int Dolphins;
	public int Tornados;
	public int Coins;
	public int DayGift;
	/// <summary>
	/// PopupReady is neither read by ReadFormJson nor written by ToJsonString, so it starts true on
	/// every new instance and is not persisted.
	/// </summary>
	public bool PopupReady = true;
	public string DailyBonusVistTime;
	public string CrossPromoTime;
	public string SpecialActionTime;
	public bool FistActionPurchased;
	public bool DailyGiftToken;
	public bool CrossPromoToken;
	public bool TutorialSelectionComplete;
	public bool TutorialNormalModeComplete;
	public bool TutorialJarModeComplete;
	public bool TutorialTimeModeComplete;
	public float TotalPurchased;
	public int ExtraMovesGift;
	public bool CrossPromoGoodiesToken;

	public string PrevOfferStartTime;
	public string LastOfferPurchaseTime;

	public int DailyBonusNumber;

	public string DailyBonusRemoteTime;
	#endregion

	/// <summary>
	/// Builds the state of a new player: 5 lives, one of each of the three boosters, 150 coins, and
	/// 48 empty seasons of which only the first is opened. LiveTime and SpecialActionTime get the
	/// current local time, while PrevOfferStartTime, LastOfferPurchaseTime and DailyBonusRemoteTime
	/// stay null until loaded.
	/// </summary>
	public UserData()
	{
		this.Lives = 5;
		this.Hoops = 1;
		this.Dolphins = 1;
		this.Tornados = 1;
		this.Unlimited = string.Empty;
		this.DailyBonusVistTime = string.Empty;
		this.SpecialActionTime = DateTime.Now.ToString(TIME_PATTERN);
		this.ExtraMovesGift = 0;
		this.Seasons = new PlayerData.Season[48];

		this.LiveTime = DateTime.Now.ToString(TIME_PATTERN);
		this.Coins = 150;
		this.DayGift = 0;
		this.CrossPromoToken = false;
		this.CrossPromoTime = string.Empty;

		// Every slot needs its own Season because ReadFormJson writes into existing seasons
		// instead of creating them.
		for(int i = 0; i < Seasons.Length; i++)
		{
			this.Seasons[i] = new PlayerData.Season();
			if(i == 0)
				Seasons[i].IsOpened = true;
		}
	}

	/// <summary>
	/// Overwrites every persisted field from the given JSON text. Seasons that the text leaves out
	/// are not reset, so they keep what this instance held before, such as the constructor's
	/// defaults.
	/// </summary>
	public void ReadFormJson(string inputJson)
	{
		JsonObject.JSON jsonObject = new JsonObject.JSON(inputJson);
		
		this.Lives = jsonObject.ToInt(LIVES_KEY);
		this.LiveTime = jsonObject.ToString(LAST_LIVE_TIME_KEY);
		this.Coins = jsonObject.ToInt(COINS_KEY);
		// Negative coin counts are clamped, e.g. -20 loads as 0; the other counters are taken as
		// stored.
		if(Coins <= 0)
			Coins = 0;
		this.Unlimited = jsonObject.ToString(UNLIMITED_KEY);
		this.DailyBonusVistTime = jsonObject.ToString(VISIT_TIME_KEY);
		this.CrossPromoTime = jsonObject.ToString(CROSSPROMO_TIME_KEY);
		this.Hoops = jsonObject.ToInt(HOOP_KEY);
		this.Dolphins = jsonObject.ToInt(DOLPHINS_KEY);
		this.Tornados = jsonObject.ToInt(TORNADOS_KEY);
		this.DayGift = jsonObject.ToInt(DAY_GIFT_KEY);
		this.DailyGiftToken = jsonObject.ToBoolean(GIFT_TOKEN_KEY);
		this.CrossPromoToken = jsonObject.ToBoolean(CROSSPROMO_TOKEN_KEY);

		this.SpecialActionTime = jsonObject.ToString(ACTION_TIME_KEY);
		this.ExtraMovesGift = jsonObject.ToInt(EXTRA_MOVES_GIFT_KEY);
		this.FistActionPurchased = jsonObject.ToBoolean(FIRST_ACTION_PURCHASED_KEY);
		this.TotalPurchased = jsonObject.ToFloat(TOTAL_PURCHASED_KEY);

		this.TutorialSelectionComplete = jsonObject.ToBoolean(TUTORIAL_SELECTION_COMPLETE_KEY);
		this.TutorialNormalModeComplete = jsonObject.ToBoolean(TUTORIAL_NORMAL_MODE_COMPLETE_KEY);
		this.TutorialJarModeComplete = jsonObject.ToBoolean(TUTORIAL_JAR_MODE_COMPLETE_KEY);
		this.TutorialTimeModeComplete = jsonObject.ToBoolean(TUTORIAL_TIME_MODE_COMPLETE_KEY);

		this.PrevOfferStartTime = jsonObject.ToString(PREV_OFFER_START);
		this.LastOfferPurchaseTime = jsonObject.ToString(LAST_OFFER_PURCHASE_TIME);

		// Stored season entries are matched to local slots by position.
		JsonObject.JSON[] seasonsArray = jsonObject.ToArray<JsonObject.JSON>(SEASONS_KEY);

		for(int i = 0; i < seasonsArray.Length; i++)
		{
			// Stops at the 48 local slots: with 50 stored entries, i reaches 48, 48+1 > 48 breaks
			// the loop, and the last two entries are ignored.
			if(i+1 > Seasons.Length)
				break;
			Seasons[i].ReadFormJson(seasonsArray[i]);
		}
		CrossPromoGoodiesToken = jsonObject.ToBoolean(CROSSPROMO_GOODIES_TOKEN_KEY);
		this.DailyBonusNumber = jsonObject.ToInt(DAILY_BONUS_NUMBER);

		this.DailyBonusRemoteTime = jsonObject.ToString(DAILY_BONUS_REMOTE_TIME);
	}
	
	/// <summary>
	/// Writes every persisted field except PopupReady under the keys ReadFormJson reads. All 48
	/// seasons are written, including untouched ones.
	/// </summary>
	public string ToJsonString()
	{
		JsonObject.JSON jsonObject = new JsonObject.JSON();
		// Each season becomes a nested JSON object, which in turn nests its levels.
		JsonObject.JSON[] seasonObjects = new JsonObject.JSON[Seasons.Length];
		
		for(int i = 0; i < Seasons.Length; i++)
		{
			seasonObjects[i] = Seasons[i].ToJsonObject();
		}
		
		jsonObject.fields.Add(LIVES_KEY, Lives);
		jsonObject.fields.Add(SEASONS_KEY, seasonObjects);
		jsonObject.fields.Add(LAST_LIVE_TIME_KEY, LiveTime);
		jsonObject.fields.Add(COINS_KEY, Coins);
		jsonObject.fields.Add(UNLIMITED_KEY, Unlimited);
		jsonObject.fields.Add(HOOP_KEY, Hoops);
		jsonObject.fields.Add(DOLPHINS_KEY, Dolphins);
		jsonObject.fields.Add(TORNADOS_KEY, Tornados);
		jsonObject.fields.Add(VISIT_TIME_KEY, DailyBonusVistTime);
		jsonObject.fields.Add(CROSSPROMO_TIME_KEY, CrossPromoTime);
		jsonObject.fields.Add(DAY_GIFT_KEY, DayGift);
		jsonObject.fields.Add(GIFT_TOKEN_KEY, DailyGiftToken);
		jsonObject.fields.Add(CROSSPROMO_TOKEN_KEY, CrossPromoToken);
		jsonObject.fields.Add(EXTRA_MOVES_GIFT_KEY, ExtraMovesGift);
		jsonObject.fields.Add(ACTION_TIME_KEY, SpecialActionTime);
		jsonObject.fields.Add(FIRST_ACTION_PURCHASED_KEY, FistActionPurchased);
		jsonObject.fields.Add(TOTAL_PURCHASED_KEY, TotalPurchased);
		jsonObject.fields.Add(TUTORIAL_SELECTION_COMPLETE_KEY, TutorialSelectionComplete);
		jsonObject.fields.Add(TUTORIAL_NORMAL_MODE_COMPLETE_KEY, TutorialNormalModeComplete);
		jsonObject.fields.Add(TUTORIAL_JAR_MODE_COMPLETE_KEY, TutorialJarModeComplete);
		jsonObject.fields.Add(TUTORIAL_TIME_MODE_COMPLETE_KEY, TutorialTimeModeComplete);
		jsonObject.fields.Add(CROSSPROMO_GOODIES_TOKEN_KEY, CrossPromoGoodiesToken);
		jsonObject.fields.Add(LAST_OFFER_PURCHASE_TIME, LastOfferPurchaseTime);
		jsonObject.fields.Add(PREV_OFFER_START, PrevOfferStartTime);
		jsonObject.fields.Add(DAILY_BONUS_NUMBER, DailyBonusNumber);
		jsonObject.fields.Add(DAILY_BONUS_REMOTE_TIME, DailyBonusRemoteTime);
		return jsonObject.serialized;
	}
}
#endregion


#region User Data Classes


namespace PlayerData {
/// <summary>
/// Progress for one season: fixed-size level arrays and an opened flag. The Level records are
/// created up front so that reading can write into them by index.
/// </summary>
public class Season
{
	private const String LEVELS_KEY = "levels";
	private const String BONUS_LEVELS_KEY = "bonus_levels";
	private const string OPENED_KEY = "is_opened";
	private const string PAID_KEY = "is_paid";

	public Level[] Levels;
	public Level[] BonusLevels;
	public bool IsOpened;

	public Season()
	{
		Levels = new Level[40];
		BonusLevels = new Level[6];

		for(int i = 0; i < Levels.Length; i++)
			this.Levels[i] = new Level();
		for(int i = 0; i < BonusLevels.Length; i++)
			this.BonusLevels[i] = new Level();
	}

	/// <summary>
	/// Fills levels by position from the levels and bonus_levels arrays, so it expects at most 40
	/// and 6 entries; levels past the end of shorter arrays keep their current values. IsOpened is
	/// replaced by the stored flag.
	/// </summary>
	public void ReadFormJson(JsonObject.JSON inputJson)
	{
		JsonObject.JSON[] levelsArray = inputJson.ToArray<JsonObject.JSON>(LEVELS_KEY);
		JsonObject.JSON[] bonusLevelsArray = inputJson.ToArray<JsonObject.JSON>(BONUS_LEVELS_KEY);

		for(int i = 0; i < levelsArray.Length; i++)
		{
			Levels[i].ReadFromJsonObject(levelsArray[i]);
		}
		for(int i = 0; i < bonusLevelsArray.Length; i++)
		{
			BonusLevels[i].ReadFromJsonObject(bonusLevelsArray[i]);
		}
		IsOpened = inputJson.ToBoolean(OPENED_KEY);
	}

	/// <summary>
	/// Builds the nested object that ReadFormJson reads back: the opened flag plus one JSON object
	/// per level, always 40 normal and 6 bonus.
	/// </summary>
	public JsonObject.JSON ToJsonObject()
	{
		JsonObject.JSON jsonObject = new JsonObject.JSON();
		JsonObject.JSON[] levelsArray = new JsonObject.JSON[Levels.Length];
		JsonObject.JSON[] bonusLevelArray = new JsonObject.JSON[BonusLevels.Length];
		for(int i = 0; i < Levels.Length; i++)
		{
			levelsArray[i] = Levels[i].ToJsonObject();
		}
		for(int i = 0; i < BonusLevels.Length; i++)
		{
			bonusLevelArray[i] = BonusLevels[i].ToJsonObject();
		}
		jsonObject.fields.Add(OPENED_KEY, IsOpened);
		jsonObject.fields.Add(LEVELS_KEY, levelsArray);
		jsonObject.fields.Add(BONUS_LEVELS_KEY, bonusLevelArray);
		return jsonObject;

	}
}

/// <summary>
/// Results and attempt counts for one level. Every value starts at 0, which SyncHelper treats as no
/// result.
/// </summary>
public class Level
{
	private const string MOVES_KEY = "moves";
	private const string SCORE_KEY = "score";
	private const string STARS_KEY = "stars";
	private const string TIME_KEY = "time";
	private const string NORMAL_ATTEMPTS_KEY = "normal_att";
	private const string JAR_ATTEMPTS_KEY = "jar_att";
	private const string TIME_ATTEMPTS_KEY = "time_att";

	public int Moves;
	public int Score;
	public int Time;
	public int Stars;
	public int NormalAttempts;
	public int JarAttempts;
	public int TimeAttempts;


	public Level()
	{}
	public JsonObject.JSON ToJsonObject()
	{
		JsonObject.JSON jsonObject = new JsonObject.JSON();
		jsonObject.fields.Add(MOVES_KEY, Moves);
		jsonObject.fields.Add(SCORE_KEY, Score);
		jsonObject.fields.Add(STARS_KEY, Stars);
		jsonObject.fields.Add(TIME_KEY, Time);
		jsonObject.fields.Add(NORMAL_ATTEMPTS_KEY, NormalAttempts);
		jsonObject.fields.Add(JAR_ATTEMPTS_KEY, JarAttempts);
		jsonObject.fields.Add(TIME_ATTEMPTS_KEY, TimeAttempts);
		
		return jsonObject;
	}
	/// <summary>
	/// Replaces all seven values, reading the same keys that ToJsonObject writes.
	/// </summary>
	public void ReadFromJsonObject(JsonObject.JSON jsonObject)
	{
		Moves = jsonObject.ToInt(MOVES_KEY);
		Score = jsonObject.ToInt(SCORE_KEY);
		Stars = jsonObject.ToInt(STARS_KEY);
		Time = jsonObject.ToInt(TIME_KEY);
		NormalAttempts = jsonObject.ToInt(NORMAL_ATTEMPTS_KEY);
		JarAttempts = jsonObject.ToInt(JAR_ATTEMPTS_KEY);
		TimeAttempts = jsonObject.ToInt(TIME_ATTEMPTS_KEY);
	}

	/// <summary>
	/// Sums attempts across the three modes, e.g. 2 normal, 1 jar and 0 time attempts give 3.
	/// </summary>
	public int GetTotalAttempts()
	{
		return (NormalAttempts + JarAttempts + TimeAttempts);
	}
}

}//namespace playerdata
#endregion
