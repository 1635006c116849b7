// Stand-in for the AppsFlyer analytics SDK: a static tracker that keeps what it is given.
using System.Collections.Generic;

/// <summary>The install and event tracker; nothing is sent, the calls are kept.</summary>
public static class AppsFlyer
{
  public static string DevKey, AppId, AndroidId;
  public static bool IsDebug;
  public static int AppLaunches;
  /// <summary>Tracked events with their values.</summary>
  public static readonly List<KeyValuePair<string, Dictionary<string, string>>> Events = new List<KeyValuePair<string, Dictionary<string, string>>>();

  static AppsFlyer()
  {
    UnityEngine.Engine.Resetting += () =>
    {
      DevKey = AppId = AndroidId = null;
      IsDebug = false;
      AppLaunches = 0;
      Events.Clear();
    };
  }

  public static void init(string devKey) { DevKey = devKey; }
  public static void setIsDebug(bool isDebug) { IsDebug = isDebug; }
  public static void setAppID(string appId) { AppId = appId; }
  public static void trackAppLaunch() { AppLaunches++; }
  public static void setAndroidIdData(string androidId) { AndroidId = androidId; }

  public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
  {
    Events.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, new Dictionary<string, string>(eventValues ?? new Dictionary<string, string>())));
  }
}
