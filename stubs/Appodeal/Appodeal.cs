// Stand-in for the Appodeal ads SDK (AppodealAds.Unity): once initialised for rewarded video it has one loaded, and loads the
// next after each is watched to its end; no network serves banners.
using System.Collections.Generic;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Common
{
  /// <summary>Rewarded video callbacks.</summary>
  public interface IRewardedVideoAdListener
  {
    void onRewardedVideoLoaded();
    void onRewardedVideoFailedToLoad();
    void onRewardedVideoShown();
    void onRewardedVideoFinished(int amount, string name);
    void onRewardedVideoClosed();
  }
}

namespace AppodealAds.Unity.Api
{
  /// <summary>The ads calls of the game; it keeps what it was given.</summary>
  public static class Appodeal
  {
    public const int BANNER = 4;
    public const int REWARDED_VIDEO = 128;

    public static string AppKey;
    public static int InitializedTypes;
    public static bool LocationPermissionCheckDisabled;
    public static readonly List<string> DisabledNetworks = new List<string>();
    public static readonly Dictionary<string, object> CustomRules = new Dictionary<string, object>();
    /// <summary>Every show call, with whether an ad was shown.</summary>
    public static readonly List<KeyValuePair<int, bool>> Shows = new List<KeyValuePair<int, bool>>();

    private static IRewardedVideoAdListener rewardedListener;
    private static int loadedTypes;

    static Appodeal()
    {
      UnityEngine.Engine.Resetting += () =>
      {
        AppKey = null;
        InitializedTypes = loadedTypes = 0;
        LocationPermissionCheckDisabled = false;
        rewardedListener = null;
        DisabledNetworks.Clear();
        CustomRules.Clear();
        Shows.Clear();
      };
    }

    public static void initialize(string appKey, int adTypes)
    {
      AppKey = appKey;
      InitializedTypes |= adTypes;
      loadedTypes |= adTypes & REWARDED_VIDEO;
    }

    public static void disableLocationPermissionCheck()
    {
      LocationPermissionCheckDisabled = true;
    }

    public static void disableNetwork(string network)
    {
      DisabledNetworks.Add(network);
    }

    public static void setCustomRule(string name, bool value)
    {
      CustomRules[name] = value;
    }

    public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener)
    {
      rewardedListener = listener;
    }

    public static bool isLoaded(int adTypes)
    {
      return (loadedTypes & adTypes) != 0;
    }

    /// <summary>Shows a loaded ad (a rewarded video is watched to its end, and the next one is loaded); with none loaded nothing happens.</summary>
    public static bool show(int adTypes)
    {
      bool shown = isLoaded(adTypes);
      Shows.Add(new KeyValuePair<int, bool>(adTypes, shown));
      if (!shown)
      {
        return false;
      }
      loadedTypes &= ~adTypes;
      if ((adTypes & REWARDED_VIDEO) != 0 && rewardedListener != null)
      {
        rewardedListener.onRewardedVideoShown();
        rewardedListener.onRewardedVideoFinished(1, "reward");
        rewardedListener.onRewardedVideoClosed();
      }
      loadedTypes |= InitializedTypes & adTypes & REWARDED_VIDEO;
      return true;
    }

    /// <summary>For tests only (no game file or start calls it): an ad of these types is now loaded, initialised or not.</summary>
    public static void StandInLoad(int adTypes)
    {
      loadedTypes |= adTypes;
      if ((adTypes & REWARDED_VIDEO) != 0 && rewardedListener != null)
      {
        rewardedListener.onRewardedVideoLoaded();
      }
    }
  }
}
