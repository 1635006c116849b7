/*
 * Collects analytics events from the game, stamps each with device, level, social and session
 * metadata, and forwards the same object to every registered worker. Init must run before
 * SendEvent: it builds the worker list, which stays empty on Windows standalone, starts the
 * device-id bridge whose callback later fills device_id, and persists the install time. Running
 * counters for events, games, tries, transactions and viral actions live in PlayerPrefs so they
 * survive restarts, and each Increase method reads through its getter first. The AppsFlyer worker
 * forwards only events whose id it maps to a builder, while the custom worker sends every event as
 * JSON to the shared EventTracker.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using DG.Tweening;
using UnityEngine;


/// <summary>
/// A MonoBehaviour, so the tokens, app names, Sandbox flag and IdBridge can be assigned on a scene
/// object.
/// </summary>
public class AnalyticsSender : MonoBehaviour
{
    //Идентификатор события( любой уникальный для приложения идентификатор(12:30-boosters_shown , 13:30-len_gam_sta), Running number event id period: app runtime, Integer) 	
	private const string EVENT_ID_KEY           = "event_id";
    //Користовательский счетчик завершенных игр уровне (Running number building up player count of completed matches: app lifetime, Integer)
    private const string GAMES_COUNT_KEY        = "games_count";
    /// <summary>
    /// Backs GetNormalModeTriesCount and IncreaseNormalModeTriesCount.
    /// </summary>
    private const string NORMAL_TRIES_KEY       = "normal_tries";

    private const string JAR_TRIES_KEY          = "jar_tries";
    private const string TIME_TRIES_KEY         = "time_tries";

    private const string INNER_TRANSACTION_ID_KEY   = "inner_transaction_id";    //Внутренние транзакции(монеты за монеты, переход между сезонами и тд, этот id увеличивается только после конца транзакции, соответственно обычно событие кода locsta)("transaction_id"):Внутренняя транзакция id (Running number keeps track of internal business transactions : app lifetime, Integer)
    private const string OUT_TRANSACTION_ID_KEY     = "out_transaction_id";//Внешние транзакции(покупка за реальные деньги, обозначается как payment_start + payment_success) ("purchase_id"):Running Number ID id event transaction (Running number buildup purchase_id (NOT transaction ID)  : app lifetime, Integer)

    private const string VIRAL_ID_KEY           = "viral_id";           //Вирусные события(счетчик тырканий, приглашений)("viral_id":Running Number ID viral event, Пример: viral_post_feed_success(App + event, Running number take care viral_id: updated by app, app lifetime, Integer))
    private const string INSTALL_TIME_KEY       = "install_time";       //"install_time":Время установки приложения (Данная установка) (App install by user date and time, String epoch)
    private const string CONSUMED_RES_KEY       = "consumed_res";       //проигрываемое коллличество призов, увеличивается на них при потребление/осознанное использование

    /// <summary>
    /// Created in Init. SendEvent iterates it, so calling SendEvent before Init throws because the
    /// list is still null.
    /// </summary>
    List <IAnalyticsWorker> _workers;
    
    //Optional = Ожидаемая причина начала фиксированной транзакции(например, бустер - hammer, jar,s umbrella, gift, claim, word, shuffle (если фиксированная транзакция возникает для определенного действия конкретно на игру,
    //бустера, чейнджера = Transaction begin intentional reason ( In game actioning, hammer, jar, umbrella, gift, claim, word, shuffle), 

    // Optional = С какого игрового действия запрашивается фиксированная транзакция. И к какому поведению относится транзакция
    public FieldReplayReason    FReplayReason;    
    public static TransactionReason Reason;

    public static bool          AdSesstionReported;

    /// <summary>
    /// Must be assigned on the object. Init asks it for the Android id and registers a callback for
    /// the device id.
    /// </summary>
    public DeviceIdBridge       IdBridge;

    string                      android_id; 
    /// <summary>
    /// Stays null until OnDeviceIdToken fires. Until then AddEvaTrackerMetadata falls back to
    /// SystemInfo.deviceUniqueIdentifier.
    /// </summary>
    string                      device_id;          //A fingerprint derived from hardware and software settings, 
    public string               bundle_version;
    /// <summary>
    /// Seconds since the Unix epoch as an invariant-culture string, for example "1700000000.25".
    /// TotalSeconds is a double, so a fractional part is kept.
    /// </summary>
    string                      install_time;

    /// <summary>
    /// The profile and the three friend counts keep their defaults until AddSocialData runs. While
    /// _profile is null, no social fields are stamped.
    /// </summary>
    SocialProfile               _profile;
    int                         app_friends;
    int                         inv_friends;
    int                         all_friends;

    /// <summary>
    /// Chooses between "sandbox" and "production" for every event's environment field.
    /// </summary>
    public bool                 Sandbox;
    public string               AdjustIosToken;
    public string               AdjustAndroidToken;

    /// <summary>
    /// Passed to the custom worker as the tracker app name on the matching platform.
    /// </summary>
    public string               EventTrackerAppAndroid;
    public string               EventTrackerAppIOS;

    // [Vital]REPORT SEASON <season number> ON START
    public static OpenedLevelData OLevelData;
    public static string        TransactionPrevScreen   = "deferred transaction";
    public static string        LevelStartQuestLabel    = string.Empty;

    /// <summary>
    /// Set through SetSuperUser. It becomes device_root "rooted" when true and an empty string when
    /// false.
    /// </summary>
    bool                        _superUser;

    /// <summary>
    /// android_id is read before the AppsFlyer worker is built because that worker's constructor
    /// passes it on. The custom worker is added first, so it receives each event before the
    /// AppsFlyer worker.
    /// </summary>
    public void Init()
    {
        // The list is created before the platform check. On Windows standalone, SendEvent still
        // stamps events but reaches no worker.
        _workers        = new List<IAnalyticsWorker>();

        // not supported on windows standalone
        if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            return;
        }

        var custom      = new CustomWorkerAnalyticsInitData();

        custom.AndroidAppId = EventTrackerAppAndroid;
        custom.IosAppId = EventTrackerAppIOS;

        var customWorker    = new CustomAnalyticsWorker(custom);

        _workers.Add(customWorker);

        IdBridge.Init();
        android_id          = IdBridge.GetAndroidID();

        _workers.Add(new AppsflyerAnalyticsWorker(android_id));
        // The id comes back through the OnDeviceIdToken callback. Events stamped before the
        // callback fires use the fallback id.
        IdBridge.Getidfv_gadid(OnDeviceIdToken);

        // The install time is written once and reused afterwards, so it records the first launch
        // that ran Init.
        if (!PlayerPrefs.HasKey(INSTALL_TIME_KEY))
        {
            install_time = DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds.ToString(CultureInfo.InvariantCulture);
            PlayerPrefs.SetString(INSTALL_TIME_KEY, install_time);
        }
        else
        {
            install_time    = PlayerPrefs.GetString(INSTALL_TIME_KEY);
        }
    }

    public void SetSuperUser(bool superUser)
    {
        _superUser          = superUser;
    }

    void OnDeviceIdToken(string id)
    {
        device_id       = id;
    }

    /// <summary>
    /// Overwrites metadata fields on ev in place, just before sending. It reads AppController state
    /// at send time, so the level fields describe whatever is loaded then.
    /// </summary>
    void AddEvaTrackerMetadata(AnalyticsEvent ev)
    {
        AppController app   = AppController.GetInstance();

        ev.environment      = Sandbox ? "sandbox" : "production";       //info what application variant is running
        if (!string.IsNullOrEmpty(device_id))
        {
            ev.idfv_gadid   = device_id;                                //A fingerprint derived from hardware and software settings, which, although not guaranteed to be unique,
        }                                                               //is likely to identify a unique device.On iOS this field equivalent to identifierForVendor API.
        else
        {
            ev.idfv_gadid   = SystemInfo.deviceUniqueIdentifier;
        }
        ev.android_id       = android_id;                               //Identifies the device ID (Hardware), for Android only.
        ev.app_version      = bundle_version;                           //Indicates the application version. The string that the application supplies as its version number.This is the short,

        ev.device_language  = Application.systemLanguage.ToString();    // The language the device system is used, ISO 639 language code
        ev.device_manufacturer = SystemInfo.deviceModel;                //Device manufacturer - for Android, identifies the manufacturer for Android, for iOS device model, e.g. "Apple"
        ev.device_model     = SystemInfo.deviceModel;                   //The device model
        ev.device_network   = Application.internetReachability == NetworkReachability.NotReachable ? 0 : 1;
                                                                        // Indicates network availability:
                                                                        //0-Offline,
                                                                        //1-Reachable
        ev.screen_resolution = string.Format("{0}x{1}", Screen.width, Screen.height); // Device display resolution
        ev.os_version       = SystemInfo.operatingSystem;               // Operating system version (Family and version)

        ev.location_star_total = UserDataHolder.GetStarsForSeason(app.currentSeason);


        if (OLevelData != null) // For if user left from level without quit	release_bug_qa/events/#149
        {
            // Flattens season and level into one running number. For example, with a
            // MAX_LEVEL_IN_SEASON of 30, OpenedSeason 2 and OpenedLevel 4 give 2*30+4+1 = 65.
            ev.max_level        = OLevelData.OpenedSeason * Constants.MAX_LEVEL_IN_SEASON + OLevelData.OpenedLevel + 1;
        }
        // Level fields are filled only while the scene named "game" is loaded. In other scenes
        // they keep whatever the event already held.
        if (Application.loadedLevelName == "game")
        {
            ev.game_count       = GetGamesCount();
            // Non-bonus levels use the readable level number. Bonus levels get currentLevel + 1 in
            // the switch below instead.
            if (app.currentLevelVersion != LevelType.Bonus)
            {
                prevNotBonusLevel = app.GetCurrentReadableLevelNubmer();
                ev.level        = app.GetCurrentReadableLevelNubmer();
            }
            // Maps the level type to a one-letter label. Any type not listed falls to "z".
            switch (app.currentLevelVersion)
            {
                case LevelType.Normal:
                    ev.level_label = "a";
                    break;
                case LevelType.Jar:
                    ev.level_label = "b";
                    break;
                case LevelType.Time:
                    ev.level_label = "c";
                    break;
                case LevelType.Bonus:
                    ev.level_label      = "s";
                    ev.level            = app.currentLevel + 1;
                    break;
                default:
                    ev.level_label = "z";
                    break;
            }
        }

        ev.install_time     = install_time;

        // Social Metadata
        if (_profile != null)
        {
            ev.uid                  = _profile.Uid;
            ev.user_friends_app     = app_friends;
            ev.user_friends_invitable = inv_friends;
            ev.user_friends_total   = all_friends;
            ev.user_city_app        = _profile.City;
            ev.user_age_app         = _profile.Age;
            ev.user_country_app     = _profile.Country;
            
            // Sex values 0, 1 and 2 map to "z", "f" and "m". Any other value leaves
            // user_gender_app unchanged.
            switch (_profile.Sex)
            {
                case 0:
                    ev.user_gender_app = "z";
                    break;

                case 1:
                    ev.user_gender_app = "f";
                    break;

                case 2:
                    ev.user_gender_app = "m";
                    break;
            }
        }
        if (_superUser)
        {
            ev.device_root      = "rooted";
        }
        else
        {
            ev.device_root      = string.Empty;
        }

        // Outside special mode, bonus levels report "super" plus the one-based season, so
        // currentSeason 0 gives "super 1". Any special mode reports "special".
        if (app.SpecialMode == SpecialSeasonMode.None)
        {
            if (app.currentLevelVersion == LevelType.Bonus)
            {
                ev.location_mode = "super " + (app.currentSeason + 1);
            }
            else
            {
                ev.location_mode = "default";
            }
        }
        else
        {
            ev.location_mode = "special";
        }

        // The prefix is read from the app's SocialWorker at send time.
        ev.auth_platform      = AppController.GetInstance().SocialWorker.GetCurrentSocialPrefix();
    }

    /// <summary>
    /// all_friends is the sum of the two counts; for example, 3 in-app friends and 7 invitable
    /// friends give 10.
    /// </summary>
    public void AddSocialData(SocialProfile profile, int inAppFriendsCount, int invFriendsCount)
    {
        _profile                = profile;
        app_friends             = inAppFriendsCount;
        inv_friends             = invFriendsCount;
        all_friends             = app_friends + inv_friends;
    }

    string _socialPrefix;
    public void ChangeSocialPrefix(string prefix)
    {
        _socialPrefix = prefix;
    }

    /// <summary>
    /// Metadata is stamped once, then the same object goes to each worker in list order. If a
    /// worker throws, the workers after it do not receive the event.
    /// </summary>
    public void SendEvent(AnalyticsEvent @event)
    {
        AddEvaTrackerMetadata(@event);

        foreach (var worker in _workers)
        {
            worker.SendObject(@event);
        }
    }

    int prevNotBonusLevel;

    /// <summary>
    /// Each call consumes an id and persists it: the first call stores and returns 0, the next
    /// returns 1, and so on.
    /// </summary>
    public int GetEventID()
    {
		int event_id        = 0;
		if (!PlayerPrefs.HasKey(EVENT_ID_KEY))
        {
            event_id = 0;
		}
        else
        {
			event_id        = PlayerPrefs.GetInt(EVENT_ID_KEY) + 1;
        }
        PlayerPrefs.SetInt(EVENT_ID_KEY, event_id);
		return event_id;
	}

    //increase on start first level play in application
    public int GetGamesCount()
    {
        // Reading seeds the key with 1 when it is absent, so the count starts at 1 and even a
        // plain read can write PlayerPrefs.
        if (PlayerPrefs.HasKey(GAMES_COUNT_KEY))
        {
            return PlayerPrefs.GetInt(GAMES_COUNT_KEY);
        }
        else
        {
            PlayerPrefs.SetInt(GAMES_COUNT_KEY, 1);
            return 1;
        }
    }

    /// <summary>
    /// Goes through the getter, so a missing key becomes 1 and then 2 after the first increase.
    /// </summary>
    public void IncreaseGamesCount()
    {
        int new_value   = GetGamesCount();
        new_value++;
        PlayerPrefs.SetInt(GAMES_COUNT_KEY, new_value);
    }

    /// <summary>
    /// Same seed-with-1 read as GetGamesCount, applied to the normal tries key.
    /// </summary>
    public int GetNormalModeTriesCount()
    {
        if (PlayerPrefs.HasKey(NORMAL_TRIES_KEY))
        {
            return PlayerPrefs.GetInt(NORMAL_TRIES_KEY);
        }
        else
        {
            PlayerPrefs.SetInt(NORMAL_TRIES_KEY, 1);
            return 1;
        }
    }

    public void IncreaseNormalModeTriesCount()
    {
        int new_value   = GetNormalModeTriesCount();
        new_value++;
        PlayerPrefs.SetInt(NORMAL_TRIES_KEY, new_value);
    }

    // INNER TRANSACTIONS
    public int GetInnerTransactionId()
    {
        // Same seed-with-1 read as GetGamesCount. The id changes only when
        // IncreaseInnerTransactionId is called.
        if (PlayerPrefs.HasKey(INNER_TRANSACTION_ID_KEY))
        {
            return PlayerPrefs.GetInt(INNER_TRANSACTION_ID_KEY);
        }
        else
        {
            PlayerPrefs.SetInt(INNER_TRANSACTION_ID_KEY, 1);
            return 1;
        }
    }

    public void IncreaseInnerTransactionId()
    {
        int new_value   = GetInnerTransactionId();
        new_value++;
        PlayerPrefs.SetInt(INNER_TRANSACTION_ID_KEY, new_value);
    }

    // OUT TRANSACTIONS
    public int GetOutTransactionId()
    {
        // Same seed-with-1 read, applied to the purchase counter.
        if (PlayerPrefs.HasKey(OUT_TRANSACTION_ID_KEY))
        {
            return PlayerPrefs.GetInt(OUT_TRANSACTION_ID_KEY);
        }
        else
        {
            PlayerPrefs.SetInt(OUT_TRANSACTION_ID_KEY, 1);
            return 1;
        }
    }

    public void IncreaseOutTransactionId()
    {
        int new_value   = GetOutTransactionId();
        new_value++;
        PlayerPrefs.SetInt(OUT_TRANSACTION_ID_KEY, new_value);
    }

    // Viral
    public int GetViralId()
    {
        // Same seed-with-1 read, applied to the viral counter.
        if (PlayerPrefs.HasKey(VIRAL_ID_KEY))
        {
            return PlayerPrefs.GetInt(VIRAL_ID_KEY);
        }
        else
        {
            PlayerPrefs.SetInt(VIRAL_ID_KEY, 1);
            return 1;
        }
    }

    public void IncreaseViralId()
    {
        int new_value   = GetViralId();
        new_value++;
        PlayerPrefs.SetInt(VIRAL_ID_KEY, new_value);
    }

    /// <summary>
    /// Unlike the other getters, this one does not write the key when it is absent. It returns 1,
    /// and the key first appears when IncreaseConsumeId stores 2.
    /// </summary>
    public int GetConsumeId()
    {
        if (PlayerPrefs.HasKey(CONSUMED_RES_KEY))
            return PlayerPrefs.GetInt(CONSUMED_RES_KEY);
        else
            return 1;
    }

    public void IncreaseConsumeId()
    {
        int new_value   = GetConsumeId();
        new_value++;
        PlayerPrefs.SetInt(CONSUMED_RES_KEY, new_value);
    }

    /// <summary>
    /// Labels where a purchase started. It returns the offer's own analytics name if an offer is
    /// configured for the type, otherwise "regular offer" for Action3, Action4 and ActionVip2,
    /// otherwise "bank".
    /// </summary>
    public static string GetTransactionStart(PurchaseType type)
    {
        OfferData offerData = OfferUserDataHolder.GetOfferDataForPurchaseType(type);
        if (offerData != null)
        {
            return offerData.GetAnalyticsName();
        }
        if (type == PurchaseType.Action3 || type == PurchaseType.Action4 || type == PurchaseType.ActionVip2)
        {
            return "regular offer";
        }
        return "bank";
    }

    /// <summary>
    /// Sets value4 to the limit and value2 to the limit minus the controller's current count. Time
    /// is used on timed levels and moves otherwise; for example, a limit of 25 and a current count
    /// of 18 give 7. Nothing changes when no TaskController is in the scene.
    /// </summary>
    public void ApplyTaskValues(AnalyticsEvent aEvent)
    {
        var taskController      = (TaskController)FindObjectOfType(typeof(TaskController));
        if (taskController != null)
        {
            AppController app   = AppController.GetInstance();
            TaskData task       = taskController.GetCurrentTask();
            if (app.currentLevelVersion == LevelType.Time)
            {
                aEvent.value2   = task.Terms.Time - taskController.GetCurrentTime();
                aEvent.value4   = task.Terms.Time;
            }
            else
            {
                aEvent.value2   = task.Terms.Moves - taskController.GetCurrentMoves();
                aEvent.value4   = task.Terms.Moves;
            }
        }
    }

    /// <summary>
    /// Fixed coin prices per reason. Reasons not listed, such as UnlimitedMap, log an error and
    /// return 0, the same value Simple and Action return.
    /// </summary>
    public static int GetTransactionReasonCoinsPrice(TransactionReason reason)
    {
        switch (reason)
        {
            case TransactionReason.Hoop:        return 300;
            case TransactionReason.Dolphin:     return 400;
            case TransactionReason.Tornado:     return 500;
            case TransactionReason.Lives:       return 300;
            case TransactionReason.MakeWord:    return 100;
            case TransactionReason.Moves:       return 300;
            case TransactionReason.Season:      return 750;
            case TransactionReason.Simple:      return 0;
            case TransactionReason.Action:      return 0;
        }

        Debug.LogError("cannot find price for transaction reason: " + reason);
        return 0;
    }

    /// <summary>
    /// Hoop, Dolphin and Tornado share one label. Reasons not listed log an error and yield an
    /// empty string.
    /// </summary>
    public static string GetTransactionReasonLabel(TransactionReason reason)
    {
        switch (reason)
        {
            case TransactionReason.Hoop:
            case TransactionReason.Dolphin:
            case TransactionReason.Tornado:
                return "get coins for item";

            case TransactionReason.Lives:       return "get coins for attempts";
            case TransactionReason.Moves:       return "get coins for moves";
            case TransactionReason.Season:      return "get coins for season unlock";
            case TransactionReason.Simple:      return "get coins";
            case TransactionReason.UnlimitedMap: return "get attempts unlim - block start from map";
            case TransactionReason.UnlimitedRetry: return "get attempts unlim - block retry level";
            case TransactionReason.UnlimitedStore: return "get attempts unlim - open store click";
            case TransactionReason.Action:      return "get coins by offer";
            case TransactionReason.OfferItems:  return "get coins for items offer";
            case TransactionReason.MakeWord:    return "get coins for word";
        }

        Debug.LogError("cannot find label ror transaction reason: " + reason);
        return string.Empty;
    }

}

/// <summary>
/// Forwards only events whose event_id is a key in _avaliableEvents, converting each through its
/// builder. Tracking calls happen only on Android and iOS.
/// </summary>
public class AppsflyerAnalyticsWorker : IAnalyticsWorker
{
    const string KEY                = "YOUR_APPSFLYER_DEV_KEY";
    /// <summary>
    /// Fixed at false, so the log lines and the SDK debug flag stay off.
    /// </summary>
    bool _debug                     = false;

    delegate AppsflyerEventData PrepareEvent(AnalyticsEvent @event); 

    /// <summary>
    /// Maps an event_id string to the builder that turns the event into SDK event data.
    /// </summary>
    Dictionary<string, PrepareEvent> _avaliableEvents;

    /// <summary>
    /// The SDK is initialised and the app launch is tracked as soon as this worker is built, with
    /// the Android id from Init attached.
    /// </summary>
    public AppsflyerAnalyticsWorker(string id)
    {
        _avaliableEvents            = new Dictionary<string, PrepareEvent>();
        _avaliableEvents.Add("1.1", AppsflyerEventData.PrepareEventName); //ОЧЕНЬ ВАЖНЫЙ ЛОГ
        _avaliableEvents.Add("6.5", AppsflyerEventData.PrepareTransactionEvent); //ОЧЕНЬ ВАЖНЫЙ ЛОГ
        
        if (_debug)
        {
            Debug.Log("[AppflyerAnalyticsWorker]: init");
        }

        AppsFlyer.init(KEY);
        AppsFlyer.setIsDebug(_debug);
        AppsFlyer.setAppID("YOUR_APP_ID");
        AppsFlyer.trackAppLaunch();
        AppsFlyer.setAndroidIdData(id);
    }

    public void SendObject(IAnalycicsObject @event)
    {
        // Objects that are not an AnalyticsEvent become null and are ignored.
        AnalyticsEvent appsflyerEvent  = @event is AnalyticsEvent ? (AnalyticsEvent)@event : null;
        if (appsflyerEvent != null && _avaliableEvents.ContainsKey(appsflyerEvent.event_id))
        {
            // A builder that returns null drops the event.
            var newData         = _avaliableEvents[appsflyerEvent.event_id](appsflyerEvent);
            if (newData != null)
            {
                if (_debug)
                {
                    Debug.Log("[AppflyerAnalyticsWorker]: send" + @event.ToJsonString());
                }
                if (Application.platform == RuntimePlatform.Android ||
                         Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    AppsFlyer.trackRichEvent(newData.EventName, newData.Data);
                }
            }
        }

    }

}

/// <summary>
/// An event name plus the string parameters handed to trackRichEvent.
/// </summary>
public class AppsflyerEventData
{
    public string EventName;
    public Dictionary<string, string> Data = new Dictionary<string, string>();

    /// <summary>
    /// Forwards the event's own event_name with no parameters.
    /// </summary>
    public static AppsflyerEventData PrepareEventName(AnalyticsEvent @event)
    {
        return new AppsflyerEventData() { EventName = @event.event_name };
    }

    /// <summary>
    /// Builds a purchase event with the event's currency code, its revenue and a fixed quantity of
    /// "1".
    /// </summary>
    public static AppsflyerEventData PrepareTransactionEvent(AnalyticsEvent @event)
    {
        var returnedValue = new AppsflyerEventData();
        returnedValue.EventName = "af_purchase";
        returnedValue.Data.Add("af_currency", @event.CurrencyCode);
        // Revenue is formatted with the invariant culture, so the decimal separator is always a
        // dot.
        returnedValue.Data.Add("af_revenue", @event.RealPrice.ToString(CultureInfo.InvariantCulture));
        returnedValue.Data.Add("af_quantity", "1");
        return returnedValue;
    }
}
/// <summary>
/// Sets the configuration on the shared EventTracker singleton when constructed, then sends every
/// object serialized as JSON.
/// </summary>
public class CustomAnalyticsWorker : IAnalyticsWorker {
    public CustomAnalyticsWorker(CustomWorkerAnalyticsInitData data)
    {
        // The fields assigned below overwrite these constructor arguments, so those assignments
        // decide the final settings.
        MobileEventTracker.Configuration configuration = new MobileEventTracker.Configuration("unity_test", "1.0", 0, 10, true, "http://um2.tracker.example/packet", "http://um2.tracker.example/in", false);
        configuration.PacketUrl = "http://um2.tracker.example/packet";
        configuration.SingleUrl = "http://um2.tracker.example/in";
        configuration.SessionDuration = 600;
        configuration.MaxPackageSize = 10;
        configuration.UseSyncWebRequests = false;
        configuration.IsDebug = false;
        configuration.IsSecurityModeEnabled = false;

        // On platforms other than Android and iOS, AppName keeps the value the constructor gave
        // it.
        if (Application.platform == RuntimePlatform.Android)
        {
            configuration.AppName = data.AndroidAppId;
        } 
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            configuration.AppName = data.IosAppId;
        }

        // Assigning replaces any earlier configuration on the singleton, so the last worker
        // constructed sets the configuration.
        EventTracker.Instance.Configuration = configuration;
    }

    public void SendObject(IAnalycicsObject @object)
    {
        string json_data        = @object.ToJsonString();
        EventTracker.Instance.Send(json_data);
    }
}

/// <summary>
/// CustomAnalyticsWorker reads AndroidAppId and IosAppId from it.
/// </summary>
public class CustomWorkerAnalyticsInitData
{
    public string SingleUrl;
    public string PackageUrl;
    public int MaxPackageSize;
    public int SessionDuration;

    public string AndroidAppId;
    public string IosAppId;
}
