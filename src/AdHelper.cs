/*
 * Wraps the Appodeal rewarded-video and banner SDK behind static methods. Init first restores a
 * persisted session counter, then initializes the SDK once while the device is online, and the
 * lazily created instance is registered as the rewarded-video listener. Each battle start raises
 * the counter up to 3, IsSessionReady reports when it is at 3, and granting a coin reward resets
 * it to 0 and saves it. ShowAd stores which handler gets the result in a static delegate. SDK
 * finished and closed callbacks start a coroutine on AppController that waits a second and then
 * passes true or false to that handler.
 */
using UnityEngine;
using System.Collections;
using System;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

public class AdHelper : IRewardedVideoAdListener
{
  /// <summary>
  /// Created lazily by Instance; its only role is to be the listener object passed to Appodeal.
  /// </summary>
  private static AdHelper instance;

  /// <summary>
  /// Key passed to Appodeal.initialize.
  /// </summary>
  private static string appKey = "YOUR_APPODEAL_APP_KEY";
  /// <summary>
  /// Set once initialization has run; it gates the availability checks and stops TryInitAfterStart
  /// from initializing twice.
  /// </summary>
  private static bool _adInitialized = false;
  /// <summary>
  /// Battles counted since the last coin reward, capped at 3 and persisted through
  /// PlayerPrefsSaver.
  /// </summary>
  private static int _adSessions = 0;

  public static event Action OnCoinRewardToken;
  public static event Action OnCustomRewardToken;

  /// <summary>
  /// Set by the latest ShowAd and never cleared, so every later SDK result goes to the same
  /// handler.
  /// </summary>
  private static event Action<bool> OnVideoRewardCallback;

  public static AdHelper Instance
  {
    get
    {
      if (instance == null)
      {
        instance = new AdHelper();
      }
      return instance;
    }
  }

  /// <summary>
  /// Short-circuits to false before initialization, so the SDK is only queried once it has been set
  /// up.
  /// </summary>
  public static bool IsAdsAvailable
  {
    get
    {
      return _adInitialized && Appodeal.isLoaded(Appodeal.REWARDED_VIDEO);
    }
  }

  public static bool IsBannerAvailable
  {
    get
    {
      return _adInitialized && Appodeal.isLoaded(Appodeal.BANNER);
    }
  }

  /// <summary>
  /// The counter is read before the init attempt, so it holds the saved value even when offline
  /// init is skipped.
  /// </summary>
  public static void Init()
  {
    _adSessions = PlayerPrefsSaver.ReadAdData();
    TryInitAfterStart();
  }

  /// <summary>
  /// Returns early once initialized or while offline, so calling it again later can complete
  /// initialization after connectivity returns.
  /// </summary>
  public static void TryInitAfterStart()
  {
    if (_adInitialized || Application.internetReachability == NetworkReachability.NotReachable)
    {
      Debug.Log("Advertisement already initialized or internet is not reachable");
      return;
    }

    // The Guest rule is true when the user is not logged in, and it is set before initialize runs.
    SetCustomRule(!Integration.IsLogined());

    Appodeal.disableLocationPermissionCheck();
    Appodeal.disableNetwork("cheetah");
    Appodeal.initialize(appKey, Appodeal.REWARDED_VIDEO);
    Appodeal.setRewardedVideoCallbacks(Instance);
    // Set without waiting for any ad to load; IsAdsAvailable still checks isLoaded separately.
    _adInitialized = true;

    Debug.LogWarning("Advertisement initialized!");
  }

  public static void SetCustomRule(bool guest)
  {
    Debug.Log("[AdHelper] -> SetCustomRule: guest = " + guest);
    Appodeal.setCustomRule("Guest", guest);
  }

  /// <summary>
  /// Saturates at 3: for example 2 becomes 3 and 3 stays 3. The value is written to storage even
  /// when it does not change.
  /// </summary>
  public static void ReportSessionStarted()
  {
    if (_adSessions < 3)
    {
      _adSessions++;
    }
    PlayerPrefsSaver.WriteAdData(_adSessions);
  }

  public static bool IsSessionReady()
  {
    return _adSessions == 3;
  }

  public static int GetAdSessions()
  {
    return _adSessions;
  }

  public static void ShowBanner()
  {
    Appodeal.show(Appodeal.BANNER);
  }

  /// <summary>
  /// The default branch covers Coin and every value other than CustomReward.
  /// </summary>
  public static void ShowAd(AdShowType type = AdShowType.Coin)
  {
    switch (type)
    {
      default:
        OnVideoRewardCallback = OnAdShowEndsCoin;
        break;
      case AdShowType.CustomReward:
        OnVideoRewardCallback = OnAdShowEndsCustom;
        break;
    }

    // Shows the ad whether or not one is loaded; callers are expected to check IsAdsAvailable
    // first.
    Appodeal.show(Appodeal.REWARDED_VIDEO);
  }

  /// <summary>
  /// A false result comes from the closed callback, so the method returns without granting
  /// anything.
  /// </summary>
  public static void OnAdShowEndsCoin(bool result)
  {
    if (!result)
    {
      return;
    }

    GiveCoinReward();

    if (OnCoinRewardToken != null)
    {
      OnCoinRewardToken();
    }
  }

  public static void OnAdShowEndsCustom(bool result)
  {
    if (!result)
    {
      return;
    }

    if (OnCustomRewardToken != null)
    {
      OnCustomRewardToken();
    }
  }

  /// <summary>
  /// The counter is reset and saved before SendGiveRewardEvent runs, so the event's event_count
  /// reads 0.
  /// </summary>
  public static void GiveCoinReward()
  {
    UserDataHolder.GiveAdReward();
    _adSessions = 0;
    PlayerPrefsSaver.WriteAdData(_adSessions);
    SendGiveRewardEvent();
  }

  public static string GetPluginName()
  {
    return "Appodeal";
  }

  /// <summary>
  /// Clears AnalyticsSender.AdSesstionReported before sending, and reports 50 in coin_operations
  /// with the plugin name as the screen.
  /// </summary>
  private static void SendGiveRewardEvent()
  {
    AnalyticsSender.AdSesstionReported = false;
    var evt = new AnalyticsEvent();
    evt.event_id = "10.51";
    evt.event_name = "paid ad";
    evt.event_category = "app gift";
    evt.event_label = "get coins";
    evt.event_count = AdHelper.GetAdSessions();
    evt.coin_operations = 50;
    evt.screen = GetPluginName();
    AppController.GetAnalyticsSender().SendEvent(evt);
  }

  public void onRewardedVideoLoaded()
  {
    Debug.Log("Advertisement rewarded video is loaded");
  }

  public void onRewardedVideoFailedToLoad()
  {
    Debug.Log("Advertisement fail to load");
  }

  public void onRewardedVideoShown()
  {
    Debug.Log("Advertisement video is Shown");
  }

  /// <summary>
  /// Passes true to the stored handler. It goes through AppController because AdHelper is not a
  /// MonoBehaviour and cannot start coroutines itself.
  /// </summary>
  public void onRewardedVideoFinished(int amount, string name)
  {
    Debug.Log("Advertisement video finished");

    AppController.GetInstance().StartCoroutine(CoVideoCallback(true));
  }

  /// <summary>
  /// Passes false, which both handlers ignore, so closing the ad never grants a reward by itself.
  /// </summary>
  public void onRewardedVideoClosed()
  {
    Debug.Log("Advertisement video closed");
    AppController.GetInstance().StartCoroutine(CoVideoCallback(false));
  }

  /// <summary>
  /// Waits one second of scaled game time before invoking the stored handler, if one is set.
  /// </summary>
  private IEnumerator CoVideoCallback(bool result)
  {
    yield return new WaitForSeconds(1.0f);

    if (OnVideoRewardCallback != null)
    {
      OnVideoRewardCallback(result);
    }
  }
}
