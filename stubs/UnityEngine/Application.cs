// Engine stand-in (UnityEngine): Application, Screen, SystemInfo, TouchScreenKeyboard, Caching.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
  public enum RuntimePlatform
  {
    OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, WindowsWebPlayer = 5, WindowsEditor = 7,
    IPhonePlayer = 8, Android = 11, LinuxEditor = 16, WebGLPlayer = 17, WP8Player = 21
  }
  public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
  public enum SystemLanguage { English, French, German, Portuguese, Russian, Spanish, Ukrainian }

  /// <summary>Device and app state; platform, reachability and language are settable; OpenURL and Quit are recorded.</summary>
  public static class Application
  {
    static string _dataPath;

    public static RuntimePlatform platform { get; set; }
    public static NetworkReachability internetReachability { get; set; }
    public static SystemLanguage systemLanguage { get; set; }
    public static bool isEditor => platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.LinuxEditor;
    public static int targetFrameRate { get; set; }
    public static string version { get; set; }
    public static string identifier { get; set; }
    public static event Action<string> deepLinkActivated;
    /// <summary>Stand-in: the app is opened by a link; brings the app back from the background
    /// (OnApplicationPause(false)) if an app that OpenURL opened had sent it there, and raises deepLinkActivated.</summary>
    public static void OpenDeepLink(string url)
    {
      if (_inBackground) { _inBackground = false; Engine.Broadcast("OnApplicationPause", false); }
      deepLinkActivated?.Invoke(url ?? "");
    }
    /// <summary>Stand-in: the URL schemes that apps on the device open (none by default). OpenURL of such a link
    /// opens that app, and the game goes to the background (OnApplicationPause(true)).</summary>
    public static readonly HashSet<string> AppSchemes = new HashSet<string>();
    /// <summary>Stand-in: raised with the link when OpenURL opens an app of AppSchemes, after the game went to the background.</summary>
    public static event Action<string> AppOpened;
    static bool _inBackground;

    /// <summary>GAME_DATA_PATH, else a folder under the system temp directory.</summary>
    public static string persistentDataPath
    {
      get
      {
        if (_dataPath == null)
        {
          var p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
          _dataPath = string.IsNullOrEmpty(p) ? Path.Combine(Path.GetTempPath(), "game-data") : Path.GetFullPath(p);
          Directory.CreateDirectory(_dataPath);
        }
        return _dataPath;
      }
    }
    public static string streamingAssetsPath => Path.Combine(persistentDataPath, "data", "StreamingAssets");

    /// <summary>URLs given to OpenURL, in order.</summary>
    public static readonly List<string> OpenedUrls = new List<string>();
    /// <summary>Set by Quit; the player stops on it.</summary>
    public static bool QuitRequested { get; set; }
    public static void OpenURL(string url)
    {
      lock (OpenedUrls) OpenedUrls.Add(url); Debug.Log("OpenURL: " + url);
      int colon = url.IndexOf(':');
      if (!_inBackground && colon > 0 && AppSchemes.Contains(url.Substring(0, colon))) { _inBackground = true; Engine.Broadcast("OnApplicationPause", true); AppOpened?.Invoke(url); }
    }
    /// <summary>Recorded; at the end of the frame every script gets OnApplicationQuit.</summary>
    public static void Quit() { if (!QuitRequested) _quitPending = true; QuitRequested = true; Debug.Log("Application.Quit"); }
    internal static bool _quitPending;

    public static int loadedLevel => SceneManager.GetActiveScene().buildIndex;
    public static string loadedLevelName => SceneManager.GetActiveScene().name;
    public static void LoadLevel(string name) => SceneManager.LoadScene(name);
    public static void LoadLevel(int index) => SceneManager.LoadScene(index);
    public static AsyncOperation LoadLevelAsync(string name) => SceneManager.LoadSceneAsync(name);

    internal static void ResetState()
    {
      platform = RuntimePlatform.Android;
      internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
      systemLanguage = SystemLanguage.English;
      version = "1.0"; identifier = "com.example.game";
      targetFrameRate = -1;
      QuitRequested = _quitPending = false;
      lock (OpenedUrls) OpenedUrls.Clear();
      _dataPath = null;
      deepLinkActivated = null; AppOpened = null;
      AppSchemes.Clear(); _inBackground = false;
    }
    static Application() => ResetState();
  }

  public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

  /// <summary>Screen size (settable, 1080x1920 by default).</summary>
  public static class Screen
  {
    public static int width { get; set; }
    public static int height { get; set; }
    public static int sleepTimeout { get; set; }
    internal static void ResetState()
    {
      width = 1080; height = 1920; sleepTimeout = SleepTimeout.SystemSetting;
    }
    static Screen() => ResetState();
  }

  public static class SystemInfo
  {
    /// <summary>Stable per data folder (persistentDataPath).</summary>
    public static string deviceUniqueIdentifier
    {
      get
      {
        var h = SHA1.HashData(Encoding.UTF8.GetBytes(Application.persistentDataPath));
        return Convert.ToHexString(h).ToLowerInvariant();
      }
    }
    public static string deviceModel { get; set; } = "Stand-in Phone";
    public static string operatingSystem { get; set; } = "Android OS 7.0 / API-24";
    public static int systemMemorySize { get; set; } = 2048;
  }

  /// <summary>The on-screen keyboard: a holder of its text; nothing is typed on it.</summary>
  public class TouchScreenKeyboard
  {
    public string text { get; set; }
    public bool active { get; set; }
    public bool done { get; set; }
    public static bool hideInput { get; set; }
    public static TouchScreenKeyboard Open(string text) => new TouchScreenKeyboard { text = text ?? "", active = true };
  }

  /// <summary>The asset bundle cache: nothing is ever cached.</summary>
  public static class Caching
  {
    public static bool IsVersionCached(string url, int version) => false;
  }
}
