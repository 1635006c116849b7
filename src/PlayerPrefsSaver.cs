/*
 * Persists game state in Unity PlayerPrefs, one string entry per data set under a fixed or
 * composed key. The object Read methods start from a new default object and fill it only if the
 * key exists, so a missing entry yields defaults rather than null. User, social, options, viral,
 * social container and special season user data pass through Encrypt and Decrypt, while offers,
 * season text, check data, achievements, game center, offer wall, make word and generic data are
 * stored as plain JSON, and a Read must use the same path as its Write. Some writes call
 * PlayerPrefs.Save at once; others leave flushing to Unity.
 */
using UnityEngine;
using JsonObject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using LevelLoading;


public static class PlayerPrefsSaver
{
	private const string USER_DATA_KEY = "UserData";
	private const string SOCIAL_DATA_KEY = "SocialData";
	private const string USER_OPTIONS_KEY = "OptionsData";
	private const string VIRAL_DATA_KEY = "ViralData";
	private const string SOCIAL_CONTAINER_KEY = "SocialContainer";
	private const string AD_DATA = "AdData";

    private const string USER_DATA_SUFFIX = "_user_data";
    private const string OFFER_SUFFIX = "_offer_user_data";
    private const string GAME_ACHIEVEMENTS_DATA_KEY = "game_achievements_data";
    private const string GAME_CENTER_DATA = "game_center_data";

    private const string OFFER_WALL_CACHE_DATA = "offer_wall_cache";

    private const string SPECIAL_SEASON_OFFER_PREFIX = "special_season_offer_";

    private const string MAKE_WORD_2016_OFFER_DATA_KEY = "make_word_2016_offer_data";

    

    /// <summary>
    /// The XOR key used by Encrypt and Decrypt; changing it makes every previously stored encrypted
    /// entry unreadable.
    /// </summary>
    private const int SECRET_KEY = 18;

	private static readonly Dictionary<string , string> AVALIABLE_NAMES = new Dictionary<string, string>();

	//user data private methods
	private static string CheckAndGetKey(string key)
	{
		// Returns the stored string, or an empty string when the key was never set.
		if (PlayerPrefs.HasKey(key))
		{
			return PlayerPrefs.GetString(key);
		}

		return string.Empty;
	}

	// user data public
	public static void WriteUserData(UserData data)
	{
		// Encrypted before storing and saved to disk immediately; ReadUserData reverses this
		// through Decrypt.
		string rawData = data.ToJsonString();
        PlayerPrefs.SetString(USER_DATA_KEY, Encrypt(rawData));
        PlayerPrefs.Save();
	}

	public static UserData ReadUserData()
	{
		var result = new UserData();
		// Without a stored entry the new UserData is returned untouched, so callers get defaults
		// on first launch.
		if (PlayerPrefs.HasKey(USER_DATA_KEY))
		{
            result.ReadFormJson(Decrypt(PlayerPrefs.GetString(USER_DATA_KEY)));
		}
		return result;
	}


	// social data public
	public static void WriteSocialData(SocialData data)
	{
		string rawData = data.ToJsonString();
        PlayerPrefs.SetString(SOCIAL_DATA_KEY, Encrypt(rawData));
        PlayerPrefs.Save();
	}

	public static SocialData ReadSocialData()
	{
		var result = new SocialData();
		if (PlayerPrefs.HasKey(SOCIAL_DATA_KEY))
		{
            string rawData = Decrypt(PlayerPrefs.GetString(SOCIAL_DATA_KEY));
		    var jsonObject = new JSON(rawData);
			result.ReadFromJson(jsonObject);
		}
		return result;
	}

    public static UserOptions ReadUserOptions()
    {
        var result = new UserOptions();
        if (PlayerPrefs.HasKey(USER_OPTIONS_KEY))
        {
            string rawData = Decrypt(PlayerPrefs.GetString(USER_OPTIONS_KEY));
            result.ReadFromJson(new JSON(rawData));
        }
        return result;
    }

    public static void WriteUserOptions(UserOptions options)
    {
        string rawData = options.ToJsonString();
        PlayerPrefs.SetString(USER_OPTIONS_KEY, Encrypt(rawData));
        PlayerPrefs.Save();
    }

	// viral public
	public static void WriteViralData(ViralDataModel.ViralData data)
	{
		string rawData = data.ToJsonString();
        PlayerPrefs.SetString(VIRAL_DATA_KEY, Encrypt(rawData));
        PlayerPrefs.Save();
	}
	public static ViralDataModel.ViralData ReadViralData()
	{
		var result = new ViralDataModel.ViralData();
		if (PlayerPrefs.HasKey(VIRAL_DATA_KEY))
		{

			result.ReadFromJson(Decrypt(PlayerPrefs.GetString(VIRAL_DATA_KEY)));
		}
		return result;
	}


	// social data container
	public static void WriteSocialDataContainer(SocialDataContainer data)
	{
		string rawData = data.ToJsonString();
        PlayerPrefs.SetString(SOCIAL_CONTAINER_KEY, Encrypt(rawData));
        PlayerPrefs.Save();
	}

	public static SocialDataContainer ReadSocialDataContainer(SocialNetworkType type)
	{
		var result = new SocialDataContainer();
		if (PlayerPrefs.HasKey(SOCIAL_CONTAINER_KEY))
		{
            string rawData = Decrypt(PlayerPrefs.GetString(SOCIAL_CONTAINER_KEY));
			// The network type is passed through to ReadFromJson together with the decrypted text.
			result.ReadFromJson(rawData, type);
		}
		return result;
	}

	public static void ClearSocialDataContainer()
	{
		// Removes the entry without calling Save; a following ReadSocialDataContainer returns an
		// empty container.
		PlayerPrefs.DeleteKey(SOCIAL_CONTAINER_KEY);
	}


	// ad data public
	public static void WriteAdData(int adSessions)
	{
		// Stored as a plain int with no Save call, so the value reaches disk at Unity's next save
		// point, such as application quit.
		PlayerPrefs.SetInt(AD_DATA, adSessions);
	}
	public static int ReadAdData()
	{
		if (PlayerPrefs.HasKey(AD_DATA))
		{
			return PlayerPrefs.GetInt(AD_DATA);
		}
		// Zero when nothing has been written yet.
		return 0;
	}

    public static T GetUserOfferData<T>(string offerId) where T : BaseUserOfferData, new()
    {
        // The key is the offer id plus the suffix, so id "spring" gives "spring_offer_user_data".
        // The value is plain JSON, not encrypted, so it must never go through Decrypt.
        string key = offerId + OFFER_SUFFIX;
        if (PlayerPrefs.HasKey(key))
        {
            var result = new T();
            string serialized = PlayerPrefs.GetString(key);
            result.ReadFromJson(new JSON(serialized));
            return result;
        }
        return new T();
    }

    public static void WriteUserOfferData(string offerId, BaseUserOfferData data)
    {
        string key = offerId + OFFER_SUFFIX;
        PlayerPrefs.SetString(key, data.ToJsonObject().serialized);
    }

	internal static string Encrypt(string input)
	{
		// XORs each character with SECRET_KEY, then Base64-encodes the UTF-8 bytes so that the
		// result is printable text for PlayerPrefs.
		var temp = EncryptOrDecrypt(input, SECRET_KEY);
		var result = Convert.ToBase64String(Encoding.UTF8.GetBytes(temp));
		return result;
	}

	internal static string Decrypt(string input)
	{
		// Exact inverse of Encrypt: Base64-decode, read as UTF-8, then XOR again. Input that is
		// not valid Base64, such as a plain JSON entry, makes Convert.FromBase64String throw
		// FormatException.
		var temp2 = Encoding.UTF8.GetString(Convert.FromBase64String(input));
		var result = EncryptOrDecrypt(temp2, SECRET_KEY);
		return result;
	}

    /// <summary>
    /// XOR is its own inverse, so one method serves both directions: 'A' is 65, 65 ^ 18 = 83 ('S'),
    /// and 83 ^ 18 = 65 again. The key 18 only flips the bits worth 2 and 16, so ASCII input stays
    /// below 128.
    /// </summary>
    private static string EncryptOrDecrypt(string text, int key)
    {
        StringBuilder outSb = new StringBuilder(text.Length);
        for (int i = 0; i < text.Length; i++)
        {
            int c = Convert.ToInt32(text[i]);
            c = c ^ key;
            outSb.Append(char.ConvertFromUtf32(c));
        }
        return outSb.ToString(); //Resulting string
    }

    #region SpecialSeason

        public static string ReadSpecialSeason(SpecialSeasonMode type)
        {
            // None has no key of its own, so it only logs a warning and falls through to the empty
            // result.
            if (type != SpecialSeasonMode.None)
            {
                // The key is the enum member's name plus "_season"; WriteSpecialSeason builds it
                // the same way, so renaming a member orphans its stored entry.
                string key = type + "_season";
                if (PlayerPrefs.HasKey(key))
                {
                    return PlayerPrefs.GetString(key);
                }
                // A known mode with nothing stored also ends up returning an empty string, after a
                // warning.
                Debug.LogWarning("cannot find text for season: " + type);
            }
            else
                Debug.LogWarning("cannot find  key for season: "+type);
            return string.Empty;
        }

        public static void WriteSpecialSeason(SpecialSeasonMode type, string serverResponse)
        {
            // Stored as the raw server text, neither encrypted nor saved immediately.
            PlayerPrefs.SetString(type + "_season", serverResponse);
        }

        public static void WriteSpecialSeasonCheckData(SpecialSeasonMode type, SpecialSeasonCheckData data)
        {
            // The key is the mode name plus "_check"; the value is stored as plain JSON.
            PlayerPrefs.SetString(type + "_check", data.ToJson().serialized);
        }

        public static SpecialSeasonCheckData ReadSpecialSeasonCheckData(SpecialSeasonMode type)
        {
            string key = type + "_check";
            if (PlayerPrefs.HasKey(key))
            {
                JSON json = new JSON(PlayerPrefs.GetString(key));
                SpecialSeasonCheckData result = new SpecialSeasonCheckData();
                result.ReadFromJson(json);
                return result;
            }
            return new SpecialSeasonCheckData();            
        }

        #region user data

            public static void WriteSpecialSeasonUserData(SpecialSeasonUserData data, SpecialSeasonMode mode)
            {
                string serialized = data.ToJsonObject().serialized;
                // The key is the mode name plus USER_DATA_SUFFIX; the JSON is encrypted and saved
                // at once, matching the Decrypt in ReadSpecialSeasonUserData.
                string key = mode + USER_DATA_SUFFIX;
                PlayerPrefs.SetString(key, Encrypt(serialized));
                PlayerPrefs.Save();
            }

            
            public static SpecialSeasonUserData ReadSpecialSeasonUserData(SpecialSeasonMode mode)
            {
                // A new SpecialSeasonUserData already holds five empty levels, and that is what a
                // missing entry yields.
                SpecialSeasonUserData result = new SpecialSeasonUserData();
                string key = mode + USER_DATA_SUFFIX;
                if (PlayerPrefs.HasKey(key))
                {
                    result.ReadFormJson(new JSON(Decrypt(PlayerPrefs.GetString(key))));
                }
                return result;
            }

        #endregion

        #region OffersData

            public static void WriteSpecialSeasonOfferUserData(string offerId, SpecialSeasonOfferUserData data)
            {
                // Plain JSON under the special season offer prefix followed by the offer id, with
                // no immediate Save.
                string key = SPECIAL_SEASON_OFFER_PREFIX + offerId;
                PlayerPrefs.SetString(key, data.ToJsonObject().serialized);
            }

            public static SpecialSeasonOfferUserData ReadSpecialSeasonOfferData(string offerId)
            {
                SpecialSeasonOfferUserData result = new SpecialSeasonOfferUserData();
                string key = SPECIAL_SEASON_OFFER_PREFIX + offerId;
                if (PlayerPrefs.HasKey(key))
                {
                    result.ReadFromJson(new JSON(PlayerPrefs.GetString(key)));
                    
                }
                return result;
            }

        #endregion

        #endregion

        #region Achievements Data

            public static void WriteGameAchievementsData(GameAchievementsData data)
            {
                // Plain JSON, saved at once; the same pattern holds for the game center, offer
                // wall and make word data below.
                string serialized = data.ToJsonObject().serialized;
                PlayerPrefs.SetString(GAME_ACHIEVEMENTS_DATA_KEY, serialized);
                PlayerPrefs.Save();
            }
        
            public static GameAchievementsData ReadGameAchievementsData()
            {
                GameAchievementsData result = new GameAchievementsData();
                if (PlayerPrefs.HasKey(GAME_ACHIEVEMENTS_DATA_KEY))
                {
                    result.ReadFromJson(new JSON(PlayerPrefs.GetString(GAME_ACHIEVEMENTS_DATA_KEY)));
                }
                return result;
            }
            
            public static void WriteGameCenterData(GameCenterData data)
            {
                string serialized = data.ToJsonObject().serialized;
                PlayerPrefs.SetString(GAME_CENTER_DATA, serialized);
                PlayerPrefs.Save();
            }
        
            public static GameCenterData ReadGameCenterData()
            {
                GameCenterData result = new GameCenterData();
                if (PlayerPrefs.HasKey(GAME_CENTER_DATA))
                {
                    result.ReadFromJson(new JSON(PlayerPrefs.GetString(GAME_CENTER_DATA)));
                }
                return result;
            }

        #endregion

        #region offer wall

            public static void WriteOfferWallCacheData(OfferWallCacheData data)
            {
                string serialized = data.ToJsonObject().serialized;
                PlayerPrefs.SetString(OFFER_WALL_CACHE_DATA, serialized);
                PlayerPrefs.Save();
            }
        
            public static OfferWallCacheData ReadOfferWallCacheData()
            {
                OfferWallCacheData result = new OfferWallCacheData();
                if (PlayerPrefs.HasKey(OFFER_WALL_CACHE_DATA))
                {
                    result.ReadFromJson(new JSON(PlayerPrefs.GetString(OFFER_WALL_CACHE_DATA)));
                }
                return result;
            }

        #endregion

        #region make word 2016

        public static void WriteMakeWord2016OfferData(MakeWord2016OfferData data)
        {
            string serialized = data.ToJsonObject().serialized;
            PlayerPrefs.SetString(MAKE_WORD_2016_OFFER_DATA_KEY, serialized);
            PlayerPrefs.Save();
        }

        public static MakeWord2016OfferData ReadMakeWord2016OfferData()
        {
            MakeWord2016OfferData result = new MakeWord2016OfferData();
            if (PlayerPrefs.HasKey(MAKE_WORD_2016_OFFER_DATA_KEY))
            {
                result.ReadFromJson(new JSON(PlayerPrefs.GetString(MAKE_WORD_2016_OFFER_DATA_KEY)));
            }
            return result;
        }


        #endregion


        /// <summary>
        /// Generic store for IPlayerPrefsObject types: the object serializes itself, and the key
        /// defaults to the type's full name. An empty key skips storage entirely, so ReadData then
        /// returns a fresh default object.
        /// </summary>
        public static T ReadData<T>(string key = null) where T : IPlayerPrefsObject, new()
        {
            T result = new T();
            string actualKey = GetKey<T>(key);
            if (!string.IsNullOrEmpty(actualKey) && PlayerPrefs.HasKey(actualKey))
            {
                result.ReadFromSerialzed(PlayerPrefs.GetString(actualKey));
            }
            return result;
        }

    public static void WriteData<T>(T data, string key = null) where T : IPlayerPrefsObject, new()
    {
        var actualKey = GetKey<T>(key);
        if (!string.IsNullOrEmpty(actualKey))
        {
            // No Save call here, so flushing is left to Unity.
            PlayerPrefs.SetString(actualKey, data.GetSerialzed());
        }
        
    }

    /// <summary>
    /// A null key becomes the namespace-qualified type name, for example LevelLoading.Season for T
    /// = Season; any other value, including an empty string, is used as given.
    /// </summary>
    private static string GetKey<T>(string key)
    {
        string actualKey = string.Empty;
        if( key == null)
        {
            actualKey = typeof(T).FullName;
        }
        else
        {
            actualKey = key;
        }
        return actualKey;
    }

}
