/*
 * Checks a remote server for a newer app version, once connected and at most once a day, and
 * stores the response through ApplicationUpdateDataHolder. It raises OnUpdateAvailable when the
 * stored version is above the running bundle version. It also exposes the version, localized
 * change text and a once-a-day gate for the update window. Opening the store records the current
 * version and the reason it was opened. A later SendEventIfUpdatedFromApplication compares
 * versions and, when they differ, sends an "update completed" event and clears that record.
 */
using System.Collections;
using System.Text;
using System;
using JsonObject;
using UnityEngine;

public class AppUpdateController : MonoBehaviour
{
  private static AppUpdateController _instance;
  private ApplicationUpdateDataHolder _dataHolder = null;
  /// <summary>
  /// Prevents overlapping request coroutines; it is reset on every exit path after being set.
  /// </summary>
  private bool _isExecuting = false;
  private ServerConfig _serverConfig;

  public Action OnUpdateAvailable;

  private void Start()
  {
    _instance = this;
    _serverConfig = Resources.Load("ServerConfig", typeof(ServerConfig)) as ServerConfig;
    _dataHolder = new ApplicationUpdateDataHolder();
    TryToGetDataFromServer();
  }

  public static AppUpdateController Instance
  {
    get { return _instance; }
  }

  public bool IsUpdateAvailable
  {
    get 
    {
      // Only a version above the app's own is an update; "1.10" is above "1.9".
      Version newVersion, currentVersion;
      return Version.TryParse(NewVersion, out newVersion) && Version.TryParse(CurrentVersion, out currentVersion)
        && newVersion > currentVersion;
    }
  }
  
  public string CurrentVersion
  {
    get { return AppController.GetInstance().AnalyticsSender.bundle_version; }
  }

  public string NewVersion
  {
    get
    {
      // Returns an empty string when there is no initialized data or no version, which also makes
      // IsUpdateAvailable false because TryParse fails on it.
      if (_dataHolder.Data == null || !_dataHolder.Data.IsInitialized || string.IsNullOrEmpty(_dataHolder.Data.NewVersion))
      {
        return string.Empty;
      }
      return _dataHolder.Data.NewVersion;
    }
  }

  public string ChangesMessage
  {
    get
    {
      if (_dataHolder.Data == null 
        || !_dataHolder.Data.IsInitialized 
        || string.IsNullOrEmpty(_dataHolder.Data.NewVersion))
      {
        return string.Empty;
      }

      // Falls back to the English text when the current language has no entry.
      if (_dataHolder.Data.Changes.ContainsKey(LangManager.GetCurrentLanguage()))
      {
        return _dataHolder.Data.Changes[LangManager.GetCurrentLanguage()];
      }
      else
      {
        return _dataHolder.Data.Changes[LangType.EN];
      }
    }
  }

  public bool IsUpdateWindowAvailable
  {
    get
    {
      // Uses local time and requires at least 24 hours since the window was last shown.
      return (DateTime.Now - _dataHolder.WindowData.LastShowTime).TotalDays >= 1;
    }
  }

  public void WriteLastShowTimeForUpdateWindow()
  {
    _dataHolder.WindowData.LastShowTime = DateTime.Now;
    _dataHolder.WriteWindowData();
  }
  
  public void TryToGetDataFromServer()
  {
    StartCoroutine(WaitForInternetAndRequest());
  }

  public void OpenMarket(AppUpdateCallReason callReason)
  {
    // The reason and the version are saved before leaving the app, so they can be read on the next
    // launch after an update.
    _dataHolder.Data.WasMarketOpened = true;
    _dataHolder.Data.AppVersionWhenMarketWasOpened = CurrentVersion;
    _dataHolder.Data.UpdateCallReason = callReason;
    _dataHolder.WriteData();

    Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.app&referrer=utm_source%3Dcp_gp%26utm_campaign%3Dupdate-new-version%26utm_medium%3Dcrosspromo");
  }

  public void SendEventIfUpdatedFromApplication()
  {
    if (_dataHolder.Data == null || !_dataHolder.Data.WasMarketOpened)
    {
      return;
    }

    // An unchanged version means the store was opened but no update was installed, so the record
    // is kept for a later check.
    if (CurrentVersion == _dataHolder.Data.AppVersionWhenMarketWasOpened)
    {
      return;
    }

    SendUpdateCompletedSystemEvent();
    ResetSavedMarketData();
  }

  public void ResetSavedMarketData()
  {
    if (_dataHolder.Data == null || !_dataHolder.Data.WasMarketOpened)
    {
      return;
    }

    _dataHolder.Data.WasMarketOpened = false;
    _dataHolder.Data.AppVersionWhenMarketWasOpened = string.Empty;
    _dataHolder.Data.UpdateCallReason = AppUpdateCallReason.None;
    _dataHolder.WriteData();
  }

  private void SendUpdateCompletedSystemEvent()
  {
    var evt = new AnalyticsEvent();
    evt.event_id = "10.68";
    evt.event_name = "update completed";
    evt.event_category = "system";
    // Dots are stripped before parsing, so "1.2.3" becomes 123; int.Parse throws on any
    // non-numeric part.
    evt.value6 = ParseVersion(_dataHolder.Data.AppVersionWhenMarketWasOpened);
    
    switch (_dataHolder.Data.UpdateCallReason)
    {
      case AppUpdateCallReason.FromSwitchToMap:
        evt.screen = "exit to map";
        evt.event_label = "update window";
        break;
      case AppUpdateCallReason.FromMenuButton:
        evt.screen = "appstart";
        evt.event_label = "update label";
        break;
      case AppUpdateCallReason.FromUnpauseApp:
        evt.screen = "appstart";
        evt.event_label = "update window";
        break;
      default: 
        Debug.Log("No implementation for " + _dataHolder.Data.UpdateCallReason); 
        break;
    }

    AppController.GetInstance().AnalyticsSender.SendEvent(evt);
  }

  private int ParseVersion(string version)
  {
    return int.Parse(version.Replace(".", string.Empty));
  }

  private IEnumerator WaitForInternetAndRequest()
  {
    // A call made while a check is already running exits at once.
    if (_isExecuting)
    {
      yield break;
    }
    _isExecuting = true;

    // Polls once a second until a network is available.
    while (Application.internetReachability == NetworkReachability.NotReachable)
    {
      yield return new WaitForSeconds(1);
    }

    if (_dataHolder.Data != null)
    {
      // Skips the request when the last stored check is less than a day old.
      if ((DateTime.Now - _dataHolder.Data.CheckTime).TotalDays < 1)
      {
        _isExecuting = false;
        yield break;
      }
    }

    var requestUrl = GetRequestUrl();
    var www = new WWW(requestUrl);
    yield return www;
    
    if (!string.IsNullOrEmpty(www.error))
    {
      Debug.Log("[ApplicationUpdate] " + www.error);
      _isExecuting = false;
      yield break;
    }
    
    // The response is stored before the check below, so IsUpdateAvailable reads the new data.
    var serverResponce = new AppUpdateServerResponce(new JSON(www.text));
    _dataHolder.WriteData(serverResponce);

    if (IsUpdateAvailable && OnUpdateAvailable != null)
    {
      OnUpdateAvailable();
    }

    _isExecuting = false;
  }

  private string GetRequestUrl()
  {
    var sb = new StringBuilder();
    sb.Append(GetServerUrl());
    // The platform sent is always Android, whatever the device.
    sb.AppendFormat("platform={0}&", "Android");
    sb.AppendFormat("version={0}", CurrentVersion);
    return sb.ToString();
  }

  /// <summary>
  /// Any server type without its own case falls back to the release address.
  /// </summary>
  private string GetServerUrl()
  {
    switch (_serverConfig.ApplicationUpdateServerType)
    {
      case ServerType.Release: return "http://updates.game-service.example:3071?";
      case ServerType.Test: return "203.0.113.10:3071?";
    }

    Debug.Log("No app update url for this server type");
    return "http://updates.game-service.example:3071?";
  }
}
