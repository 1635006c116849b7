/*
 * Supplies the tk2d sprite collection for a season's map background from one of three sources. The
 * first two seasons ship in the build, and later seasons come from an asset bundle that is either
 * already in Unity's cache or downloaded. Results are delivered through events because loading
 * runs as a coroutine. A remote load first fires a dummy display event using the first season's
 * background. AdditionalCache downloads the next season's bundle ahead of time once the current
 * season is available.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text;

public class BackgroundHelper
{
  /// <summary>
  /// Passed to LoadFromCacheOrDownload and IsVersionCached; a cached bundle stored under another
  /// version does not count as cached.
  /// </summary>
  private const int ASSET_VERSION = 1;
  /// <summary>
  /// Season indexes 0 and 1 are packaged with the game.
  /// </summary>
  private const int BACKGROUND_IN_BUILD = 2;

  public event Action<tk2dSpriteCollectionData, int, BackgroundLoadSource, bool> OnBackgroundLoaded;
  public event Action<tk2dSpriteCollectionData, int> OnBackgroundDummyDisplay;

  /// <summary>
  /// When true, bundles are read from StreamingAssets and every non-build season counts as cached.
  /// </summary>
  private static readonly bool STREAMING_ASSETS_MODE = false;

  private bool _debug = false;

  /// <summary>
  /// fromStart is passed through unchanged to the OnBackgroundLoaded listeners.
  /// </summary>
  public IEnumerator LoadBackground(int seasonIndex, bool fromStart = false)
  {
    var source = GetBackgroundSource(seasonIndex);
    if (source == BackgroundLoadSource.GamePackage)
    {
      tk2dSpriteCollectionData data = tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>(GetBackgroundCollectionName(seasonIndex));
      FireOnBackgroundLoaded(data, seasonIndex, source, fromStart);
    }
    else
    {
      var needRequest = false;
      if (source == BackgroundLoadSource.AssetBundleCache)
      {
        needRequest = true;
      }
      else if (source == BackgroundLoadSource.AssetBundleRemote)
      {
        var dummyData = GetDummyBackground();
        FireOnBackgroundDummyDisplay(dummyData, seasonIndex);
        // When offline, only the dummy is shown and OnBackgroundLoaded never fires for this call.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
          needRequest = true;
        }
        else
        {
          Resources.UnloadUnusedAssets();
        }
      }

      if (needRequest)
      {
        var path = GetBackgroundPath(seasonIndex);
        var www = WWW.LoadFromCacheOrDownload(path, ASSET_VERSION);
        yield return www;
        tk2dSpriteCollectionData data = null;
        // On a download error or a missing bundle, listeners receive null data and must handle it.
        if (string.IsNullOrEmpty(www.error))
        {
          var ab = www.assetBundle;
          if (ab != null)
          {
            var request = ab.LoadAssetAsync("MapBackground" + (seasonIndex + 1));
            yield return request;
            // The asset name uses a one-based index: season index 4 loads "MapBackground5".
            data = ((GameObject)request.asset).GetComponent<tk2dSpriteCollectionData>();
            // Unload(false) releases the bundle but keeps the objects already loaded from it.
            ab.Unload(false);
          }
        }
        else
        {
          Debug.LogError(www.error);
        }

        FireOnBackgroundLoaded(data, seasonIndex, source, fromStart);
        Resources.UnloadUnusedAssets();
      }
    }
  }

  public IEnumerator AdditionalCache(int seasonIndex)
  {
    string originalPath = GetBackgroundPath(seasonIndex);
    var candidate = 0;
    var candidatePath = string.Empty;

    // Runs only when the current season is available, either cached or in the build.
    if (Caching.IsVersionCached(originalPath, ASSET_VERSION) || seasonIndex < BACKGROUND_IN_BUILD)
    {
      var additionalCacheIndex = -1;
      var path = string.Empty;
      if (STREAMING_ASSETS_MODE)
      {
        for (var i = 3; i < 48; i++)
        {
          candidate = i;
          candidatePath = GetBackgroundPath(i);
          if (!Caching.IsVersionCached(candidatePath, ASSET_VERSION))
          {
            path = candidatePath;
            additionalCacheIndex = candidate;
            break;
          }
        }
      }
      else
      {
        candidate = seasonIndex + 1;
        candidatePath = GetBackgroundPath(candidate);
        // Only indexes 3..47 are fetched: season index 2 gives candidate 3, while index 47 gives
        // 48, which is rejected.
        if (candidate > 2 && candidate < 48 && !Caching.IsVersionCached(candidatePath, ASSET_VERSION))
        {
          path = candidatePath;
          additionalCacheIndex = candidate;
        }
      }

      Log("additional cache: " + additionalCacheIndex + " " + path);
      if (additionalCacheIndex >= 0 && !string.IsNullOrEmpty(path))
      {
        var www = WWW.LoadFromCacheOrDownload(path, ASSET_VERSION);
        yield return www;
        // The download only fills the cache, so the result is disposed without loading any assets.
        www.Dispose();
      }
    }
  }

  public tk2dSpriteCollectionData GetDummyBackground()
  {
    return tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>("MapBackground1");
  }

  /// <summary>
  /// Checks sources in order: build first, then cache, then remote.
  /// </summary>
  public BackgroundLoadSource GetBackgroundSource(int seasonIndex)
  {
    if (IsAlreadyContainsBackground(seasonIndex))
    {
      return BackgroundLoadSource.GamePackage;
    }
    else if (Caching.IsVersionCached(GetBackgroundPath(seasonIndex), ASSET_VERSION) || STREAMING_ASSETS_MODE)
    {
      return BackgroundLoadSource.AssetBundleCache;
    }
    else
    {
      return BackgroundLoadSource.AssetBundleRemote;
    }
  }

  private void FireOnBackgroundLoaded(tk2dSpriteCollectionData data, int seasonIndex, BackgroundLoadSource source, bool fromStart)
  {
    if (OnBackgroundLoaded != null)
    {
      OnBackgroundLoaded(data, seasonIndex, source, fromStart);
    }
  }

  private void FireOnBackgroundDummyDisplay(tk2dSpriteCollectionData data, int seasonIndex)
  {
    if (OnBackgroundDummyDisplay != null)
    {
      OnBackgroundDummyDisplay(data, seasonIndex);
    }
  }

  private tk2dSpriteCollectionData LoadFromResources(int seasonIndex)
  {
    return tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>(GetBackgroundCollectionName(seasonIndex));
  }

  /// <summary>
  /// Negative indexes return false, so they go to the cache or remote path.
  /// </summary>
  private bool IsAlreadyContainsBackground(int seasonIndex)
  {
    if (seasonIndex >= 0 && seasonIndex < BACKGROUND_IN_BUILD)
    {
      return true;
    }
    else
    {
      return false;
    }
  }

  public static string GetBackgroundCollectionName(int seasonIndex)
  {
    return "MapBackground" + (seasonIndex + 1);
  }

  public static string GetBackgroundPath(int seasonIndex)
  {
    RuntimePlatform platform = Application.platform;
    // In the editor the Android bundle path is requested.
    if (Application.isEditor)
      platform = RuntimePlatform.Android;
    return GetBackgroundPath(seasonIndex, platform);
  }

  public static string GetBackgroundPath(int seasonIndex, RuntimePlatform platform)
  {
    if (STREAMING_ASSETS_MODE)
    {
      var prefix = string.Empty;
      // The prefix depends on Application.platform rather than on the platform parameter; other
      // devices use streamingAssetsPath without a prefix.
      if (Application.isEditor)
      {
        prefix = "file://";
      }
      else if (Application.platform == RuntimePlatform.IPhonePlayer)
      {
        prefix = "file:/";
      }

      var sb = new StringBuilder();
      sb.Append(prefix);
      sb.Append(Application.streamingAssetsPath);
      sb.AppendFormat("/map_levels/mapbackground{0}", seasonIndex + 1);
      Debug.Log(sb);
      return sb.ToString();
    }
    else
    {
      var platformName = platform.ToString();
      // Uses the enum name of the platform in the path, for example Android gives "Android", along
      // with the one-based season number.
      return string.Format("https://cdn.game-assets.example/map_levels/unity5/{0}/mapbackground{1}", platformName, (seasonIndex + 1));
    }
  }

  private void Log(string log)
  {
    if (_debug)
    {
      Debug.Log("[BackgroundHelper]: " + log);
    }
  }
}
